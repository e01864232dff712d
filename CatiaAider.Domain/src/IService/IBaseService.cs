/*
 * Declares the data-service contract for one local table. Each operation is asynchronous and
 * reports its outcome as an ApiResponse rather than throwing, with any data carried in Body. One
 * named interface per table fixes the entity and DTO types, so callers such as StorageInvoker can
 * depend on a single table's service. Database import is a separate, synchronous contract.
 */
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CatiaAider.Domain.IService
{
    /// <summary>
    /// CRUD over one local table; every call returns an ApiResponse instead of throwing.
    /// </summary>
    public interface IBaseService<TEntity, TEntityDto>
    {
        Task<ApiResponse> AddAsync(TEntityDto entityDto);

        /// <summary>
        /// StorageInvoker.Remove passes the DTO's SN as this id.
        /// </summary>
        Task<ApiResponse> RemoveAsync(int id);

        /// <summary>
        /// StorageInvoker reads Body as a List&lt;TDto&gt;; any other Body, including a failed
        /// call's, counts as no rows.
        /// </summary>
        Task<ApiResponse> GetAllAsync();

        Task<ApiResponse> GetSingleAsync(int id);

        /// <summary>
        /// StorageInvoker calls this both for Modify and for a filtered Update, after changing the
        /// row in memory.
        /// </summary>
        Task<ApiResponse> UpdateAsync(TEntityDto entityDto);

        Task<ApiResponse> GetSingleAsync(string name);

        Task<ApiResponse> DeleteAllAsync();

        Task<ApiResponse> AddMultiAsync(IEnumerable<TEntityDto> dtos);
    }

    public interface IBomItemModelService : IBaseService<BomItemModel, BomItemModelDto> { }

    public interface IHoleColorModelService : IBaseService<HoleColorModel, HoleColorModelDto> { }

    public interface IHoleDimensionTemplateService : IBaseService<HoleDimensionTemplateModel, HoleDimensionTemplateDto> { }

    public interface IMatchInfoModelService : IBaseService<MatchInfoModel, MatchInfoModelDto> { }

    public interface IMyConfigModelService : IBaseService<MyConfigModel, MyConfigModelDto> { }

    public interface IPart3DParameterModelService : IBaseService<Part3DParameterModel, Part3DParameterModelDto> { }

    public interface IPropertyModelService : IBaseService<PropertyModel, PropertyModelDto> { }

    public interface ISetColorConfigModelService : IBaseService<SetColorConfigModel, SetColorConfigModelDto> { }

    public interface IDatabaseImportService
    {
        ApiResponse ImportFromOldDatabase(string oldDbPath, string newDbPath);
    }
}
