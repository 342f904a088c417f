/*
 * Activated or Deactivated; Activated is 0 and is therefore the default value.
 */
namespace XamarinFormsLibrary.Common
{
    public enum HabilitatedType
    {
        Activated = 0,
        Deactivated = 1
    }
}
