/*
 * Severity from Info (0) to Fatal (3); created error codes begin with the level's letter.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum ErrorLevel
    {
        Info,
        Warning,
        Error,
        Fatal,
    }
}
