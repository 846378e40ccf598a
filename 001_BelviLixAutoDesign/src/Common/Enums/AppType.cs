namespace BelviLix.AutoDesign.Common.Enums
{
    /// <summary>
    /// Applications a module can run in or for; <see cref="MAD"/> is this AutoDesign API itself.
    /// </summary>
    internal enum AppType
    {
        None,
        MAD,
        Revit,
        AutoCAD,
    }
}
