/*
 * Read-only view of one license: its identifier, product and product level, allowance count,
 * validity, removability, and an expiry date alongside HasExpiryDate.
 */
namespace Agilent.InstrDiag.Controller.Licensing
{
    using Agilent.InstrDiag.Common;
    using System;

    public interface ILicense
    {
        int Allowances { get; }

        System.DateTime ExpiryDate { get; }

        bool HasExpiryDate { get; }

        string Identifier { get; }

        ProductLevel ProductLevel { get; }

        string Product { get; }

        bool Removable { get; }

        bool Valid { get; }
    }
}
