/*
 * Dialog outcomes; an unset value equals None, the zero member.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum DialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
    }
}
