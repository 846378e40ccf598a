/*
 * Adds or replaces one key in a JSON object that is kept in memory-mapped storage under a share
 * id.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;
using System.Collections.Generic;
using BelviLix.AutoDesign.Common.Utils;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Extensions;
using System.Text.Json;
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.Common.Services
{
    internal class DataSharingService : IDataSharingService
    {
        private MemoryMappedFileStorage _mmfs = new MemoryMappedFileStorage();

        public void ShareProperty(DataShareId id, string key, string propertyValue)
        {
            // Each call reads the whole stored object, changes one entry and writes everything
            // back, so other keys survive and an existing key is overwritten.
            _mmfs.InitStorage(id.Id, true);
            var sharedData = _mmfs.ReadDataAsJSON(id.Id);
            var dictionary = JsonSerializer.Deserialize<Dictionary<string, object>>(sharedData);
            dictionary[key] = propertyValue;
            sharedData = JsonSerializer.Serialize(dictionary);
            _mmfs.WriteDataFromJSON(id.Id, sharedData);
        }
    }
}
