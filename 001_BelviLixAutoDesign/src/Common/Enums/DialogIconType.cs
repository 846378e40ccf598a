/*
 * Icon choices for a dialog; None is the zero member and so the default.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum DialogIconType
    {
        None,
        Information,
        Warning,
        Error,
    }
}
