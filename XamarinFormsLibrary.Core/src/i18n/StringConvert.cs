/*
 * Conversion kinds Equal, Int, Double and Float, numbered 0 to 3.
 */
namespace XamarinFormsLibrary.i18n
{
    public enum StringConvert
    {
        Equal = 0,
        Int = 1,
        Double = 2,
        Float = 3
    }
}
