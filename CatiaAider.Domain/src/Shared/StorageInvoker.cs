namespace CatiaAider.Compos.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Threading.Tasks;
    using CatiaAider.Domain.Context;
    using CatiaAider.Domain.IService;
    using CatiaAider.Shared;
    using Newtonsoft.Json;

    /// <summary>
    /// Synchronous calls into a table's service, for view models: reads with a filter, and writes that report
    /// the row before and after. The service runs on the thread pool, so a UI thread waiting here does not block it.
    /// </summary>
    public class StorageInvoker<TEntity, TDto> where TDto : BaseModel
    {
        private readonly IBaseService<TEntity, TDto> _service;

        public StorageInvoker(IBaseService<TEntity, TDto> service) => _service = service;

        /// <summary>The stored rows that pass the filter; none when the table cannot be read.</summary>
        public List<TDto> Query(Func<TDto, bool> predicate) =>
            Run(s => s.GetAllAsync()).Body is List<TDto> rows ? rows.Where(predicate).ToList() : new List<TDto>();

        public StorageResult<TDto> Add(TDto dto) => Write(default, dto, s => s.AddAsync(dto));

        /// <summary>Stores the row under its SN.</summary>
        public StorageResult<TDto> Modify(TDto dto) =>
            Write(Query(m => m.SN == dto.SN).FirstOrDefault(), dto, s => s.UpdateAsync(dto));

        public StorageResult<TDto> Remove(TDto dto) => Write(dto, default, s => s.RemoveAsync(dto.SN));

        /// <summary>
        /// Changes the first stored row that passes the filter as the builder says and stores it; null when no row
        /// passes.
        /// </summary>
        public StorageResult<TDto> Update(Func<TDto, bool> predicate, Func<StorageUpdate<TDto>, StorageUpdate<TDto>> update)
        {
            var row = Query(predicate).FirstOrDefault();
            if (row == null) return null;
            var before = JsonConvert.DeserializeObject<TDto>(JsonConvert.SerializeObject(row));
            update(new StorageUpdate<TDto>()).Apply(row);
            return Write(before, row, s => s.UpdateAsync(row));
        }

        private StorageResult<TDto> Write(TDto before, TDto after, Func<IBaseService<TEntity, TDto>, Task<ApiResponse>> call)
        {
            var response = Run(call);
            return new StorageResult<TDto>(before, after, response.IsSuccess, response.Message);
        }

        private ApiResponse Run(Func<IBaseService<TEntity, TDto>, Task<ApiResponse>> call) =>
            Task.Run(() => call(_service)).GetAwaiter().GetResult();
    }

    /// <summary>The property changes of an update: each property with the value it gets from the row.</summary>
    public class StorageUpdate<TDto>
    {
        private readonly List<Action<TDto>> _setters = new();

        public StorageUpdate<TDto> WithUpdate<TValue>(Expression<Func<TDto, TValue>> property, Func<TDto, TValue> value)
        {
            var member = (PropertyInfo)((MemberExpression)property.Body).Member;
            _setters.Add(row => member.SetValue(row, value(row)));
            return this;
        }

        internal void Apply(TDto row) => _setters.ForEach(set => set(row));
    }

    /// <summary>A write: the row before and after it, and whether the storage took it.</summary>
    public class StorageResult<TDto>(TDto beforeData, TDto afterData, bool extendStorageSuccessfull, string message)
    {
        public TDto BeforeData { get; } = beforeData;

        public TDto AfterData { get; } = afterData;

        public bool ExtendStorageSuccessfull { get; } = extendStorageSuccessfull;

        public string Message { get; } = message;
    }
}

namespace CatiaAider.Shared.Contracts
{
    using System;

    /// <summary>Hands the program's storage writes on to a remote storage, when one listens.</summary>
    public static class MediatorStorageExtend
    {
        /// <summary>Raised with the row before and after a write and what the write was; no remote storage listens in this program.</summary>
        public static event Action<object, object, string> RemoteStorageOperation;

        public static void NotifyRemoteStorageOperationInfo(object before, object after, string actionDesp) =>
            RemoteStorageOperation?.Invoke(before, after, actionDesp);
    }
}

namespace CatiaAider.Shared.Aw
{
    using CatiaAider.Domain.Dtos;

    /// <summary>Settings the whole program shares.</summary>
    public static class GlobalEnvironments
    {
        /// <summary>The hole-dimension template last selected on any hole group.</summary>
        public static HoleDimensionTemplateDto SelectedHoleTemplate { get; private set; }

        public static void OnHoleTemplateSelected(HoleDimensionTemplateDto template) => SelectedHoleTemplate = template;
    }
}
