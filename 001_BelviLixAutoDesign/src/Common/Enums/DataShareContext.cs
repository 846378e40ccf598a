namespace BelviLix.AutoDesign.Common.Enums
{
    /// <summary>
    /// Who publishes a data share; the name prefixes the share's id (see DataShareId).
    /// </summary>
    internal enum DataShareContext
    {
        None,
        RoutingService,
    }
}
