/*
 * Log destinations; MADApi only picks None or TxtFile, based on whether a log file is given.
 */
namespace BelviLix.AutoDesign.Common.Enums
{
    internal enum LogType
    {
        None,
        TxtFile,
        EncryptedTxtFile,
        JsonFile,
        EncryptedJsonFile,
        Telemetry,
    }
}
