using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Services
{
    /// <summary>
    /// The colour page's settings in the local database (SetColorConfigModel rows, one per name), read and
    /// written as JSON. The page calls it from the thread pool, several at once: one call runs at a time.
    /// </summary>
    public class CacheService
    {
        private readonly ISetColorConfigModelService _service;
        private readonly object _lock = new();

        public CacheService(ISetColorConfigModelService service) => _service = service;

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
                if (stored != null) dto.SN = stored.SN;
                var response = stored == null ? _service.AddAsync(dto) : _service.UpdateAsync(dto);
                return response.GetAwaiter().GetResult().IsSuccess;
            }
        }

        private SetColorConfigModelDto Find(string name)
        {
            lock (_lock)
            {
                var all = _service.GetAllAsync().GetAwaiter().GetResult().Body as IEnumerable<SetColorConfigModelDto>;
                return all?.FirstOrDefault(e => e.Name == name);
            }
        }
    }
}
