/*
 * Flags for how navigation shows a target; Page takes the implicit value 0x0001.
 */
using System;

namespace XamarinFormsLibrary.Services
{
    [Flags]
    public enum TypeOfShowForNavigating
    {
        All = 0x0000,
        Page,
        Modal = 0x0002,
        Popup = 0x0004
    };
}
