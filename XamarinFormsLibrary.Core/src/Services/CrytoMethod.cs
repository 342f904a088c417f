/*
 * Padding choices Padding1 to Padding3, valued 1 to 3; since no member is 0, default(CrytoMethod)
 * matches none of them.
 */
namespace XamarinFormsLibrary.Services
{
    public enum CrytoMethod
    {
        Padding1 = 1,
        Padding2 = 2,
        Padding3 = 3,
    }
}
