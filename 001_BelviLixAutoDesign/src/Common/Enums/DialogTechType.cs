/*
 * UI technology used for a dialog; the zero member None is the default.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum DialogTechType
    {
        None,
        Forms,
        Wpf,
        Console,
    }
}
