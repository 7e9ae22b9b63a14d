/*
 * Two choices, number or text, for which form to show.
 */
namespace Agilent.JALTERIX.Utilities.UI
{
    public enum TextOrNumberReplacementItemToShow
    {   
        Number,
        Text
    }



    
}
