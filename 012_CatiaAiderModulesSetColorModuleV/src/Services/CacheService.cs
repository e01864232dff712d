using System.Linq;
using System.Text.Json;
using CatiaAider.Compos.Contracts.Services;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Services
{
    /// <summary>
    /// The colour page's settings in the local database (SetColorConfigModel rows, one per name), read and
    /// written as JSON. One call at a time: the page reads and saves its settings in parallel.
    /// </summary>
    public class CacheService
    {
        private readonly StorageInvoker<SetColorConfigModel, SetColorConfigModelDto> _storage;
        private readonly object _lock = new();

        public CacheService(ISetColorConfigModelService service) => _storage = new(service);

        /// <summary>The stored setting with the name of the given one, as JSON; null when none is stored.</summary>
        public string GetValueFromDb(string serializeObj)
        {
            var stored = Find(JsonSerializer.Deserialize<SetColorConfigModelDto>(serializeObj).Name);
            return stored == null ? null : JsonSerializer.Serialize(stored);
        }

        /// <summary>Stores the setting (JSON) over the one of its name, or as a new one; true when it was stored.</summary>
        public bool SaveObjectToDb(string json)
        {
            var dto = JsonSerializer.Deserialize<SetColorConfigModelDto>(json);
            lock (_lock)
            {
                var stored = Find(dto.Name);
                if (stored == null) return _storage.Add(dto).ExtendStorageSuccessfull;
                dto.SN = stored.SN;
                return _storage.Modify(dto).ExtendStorageSuccessfull;
            }
        }

        private SetColorConfigModelDto Find(string name)
        {
            lock (_lock)
            {
                return _storage.Query(e => e.Name == name).FirstOrDefault();
            }
        }
    }
}
