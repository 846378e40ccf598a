/*
 * Gives a module's short abbreviation.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Models
{
    internal interface IModuleInfo
    {
        string ModuleAbbreviation { get; }
    }
}
