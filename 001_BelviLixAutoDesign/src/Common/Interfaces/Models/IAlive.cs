namespace BelviLix.AutoDesign.Common.Interfaces.Models
{
    /// <summary>
    /// Something that can tell whether it still works (a process, a session).
    /// </summary>
    public interface IAlive
    {
        bool IsAlive { get; }
    }
}
