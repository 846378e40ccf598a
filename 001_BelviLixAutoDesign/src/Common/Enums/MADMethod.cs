namespace BelviLix.AutoDesign.Common.Enums
{
    /// <summary>
    /// Methods the routing service runs; sent by name in a method-invoke request.
    /// </summary>
    public enum MADMethod
    {
        None,
        Status,
        RouteRadiatorConnections,
        RouteUnderfloorHeating,
    }
}
