/*
 * Result codes: Ok is 0, so default(EnumResponse) is Ok; Err is -1.
 */
namespace XamarinFormsLibrary.Common
{
    public enum EnumResponse
    {
        Ok = 0,
        Err = -1
    }
}
