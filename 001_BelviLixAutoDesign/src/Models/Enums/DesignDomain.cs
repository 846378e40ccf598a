namespace BelviLix.AutoDesign.Models.Enums
{
    /// <summary>
    /// What a design request designs; each domain maps to one routing method.
    /// </summary>
    public enum DesignDomain
    {
        Undefined,
        RadiatorHeating,
        Underfloor
    }
}
