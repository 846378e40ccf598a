/*
 * Publishes a string value under a key in the share named by a DataShareId; the launcher reads
 * HostAddress and Port from such a share.
 */
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface IDataSharingService
    {
        void ShareProperty(DataShareId id, string key, string propertyValue);
    }
}
