/*
 * Button sets a dialog can show, numbered 0 to 2 in declared order.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum DialogButtons
    {
        OK,
        OKCancel,
        YesNo,
    }
}
