using System.Threading.Tasks;

namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services
{
    internal interface IRouter
    {
        /// <summary>
        /// Routes a design request given as JSON and gives the result as JSON.
        /// </summary>
        Task<string> Route(string parameterJson);
    }
}
