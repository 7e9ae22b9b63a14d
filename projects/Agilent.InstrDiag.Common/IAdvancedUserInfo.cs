/*
 * Extends IUser with an e-mail address and a phone number.
 */
namespace Agilent.InstrDiag.Common
{
    public interface IAdvancedUserInfo : IUser
    {
        string EMail { get; }
        string Phone { get; }
    }
}
