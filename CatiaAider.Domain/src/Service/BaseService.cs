/*
 * Generic CRUD service that maps between an entity and its DTO with AutoMapper and reads and
 * writes the entity's table through one EF Core context kept for the instance's lifetime, with
 * rows keyed by SN. Each async operation catches exceptions and returns an ApiResponse instead of
 * throwing. Read-only queries use AsNoTracking, and write paths clear the change tracker after a
 * successful save, so the shared context is left tracking nothing.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.IService;
using CatiaAider.Shared;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CatiaAider.Domain.Service
{
    public class BaseService<TEntity, TEntityDto> : IBaseService<TEntity, TEntityDto>
        where TEntity : BaseModel
        where TEntityDto : BaseModel
    {
        readonly CatiaAiderDataContext _context;
        readonly IMapper _mapper;

        public BaseService(CatiaAiderDataContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        /// <summary>
        /// Logs through DomainLog with a source built from the caller's name (supplied by
        /// CallerMemberName) and the entity type. For example, a failure in AddAsync on
        /// BaseService&lt;BomItemModel, BomItemModelDto&gt; is logged as
        /// "BaseService.AddAsync&lt;BomItemModel&gt;". The response holds the exception message and
        /// its stack trace, or a fixed placeholder when there is no stack trace.
        /// </summary>
        private ApiResponse ReturnError(System.Exception e, [CallerMemberName] string methodName = "")
        {
            DomainLog.Error($"BaseService.{methodName}<{typeof(TEntity).Name}>", e);
            return new ApiResponse(e.Message, e.StackTrace ?? "无stacktrace");
        }

        public virtual async Task<ApiResponse> AddAsync(TEntityDto entityDto)
        {
            try
            {
                // SaveChangesAsync returns the number of affected rows, so a result of zero
                // becomes a failure response.
                var entity = _mapper.Map<TEntity>(entityDto);
                await _context.Set<TEntity>().AddAsync(entity);
                if (await _context.SaveChangesAsync() > 0)
                {
                    // Copies the saved entity's SN onto the caller's DTO, so the returned DTO
                    // identifies the stored row.
                    entityDto.SN = entity.SN;
                    // Detaching keeps this instance out of the shared context; otherwise a later
                    // Update with the same SN would clash, because EF Core will not track two
                    // instances with one key.
                    _context.ChangeTracker.Clear();
                    return new ApiResponse(true, entityDto);
                }
                return new ApiResponse("添加数据时，更新条数为0");
            }
            catch (System.Exception ex)
            {
                // Discards the pending Added entry so the next SaveChangesAsync on this context
                // does not retry it.
                _context.ChangeTracker.Clear();
                return ReturnError(ex);
            }
        }

        public virtual async Task<ApiResponse> RemoveAsync(int id)
        {
            try
            {
                // Loads the row with tracking and removes that same instance; an unknown id
                // returns not-found before any write.
                var exsitOne = await _context.Set<TEntity>().FirstOrDefaultAsync(t => t.SN == id);
                if (exsitOne is null)
                {
                    return new ApiResponse("未找到数据");
                }
                _context.Set<TEntity>().Remove(exsitOne);
                if (await _context.SaveChangesAsync() > 0)
                {
                   _context.ChangeTracker.Clear();
                    return new ApiResponse(true, "");
                }
                return new ApiResponse("删除数据时，更新条数为0");

            }
            catch (System.Exception ex)
            {
                _context.ChangeTracker.Clear();
                return ReturnError(ex);
            }
        }


        public virtual async Task<ApiResponse> GetAllAsync()
        {
            try
            {
                // An empty table gives a successful response with an empty list.
                var entitys = await _context.Set<TEntity>().AsNoTracking().ToListAsync();
                var entityDtos = _mapper.Map<List<TEntityDto>>(entitys);
                return new ApiResponse(true, entityDtos);
            }
            catch (System.Exception ex)
            {

                return ReturnError(ex);
            }
        }

        public virtual async Task<ApiResponse> GetSingleAsync(int id)
        {
            try
            {
                var entity = await _context.Set<TEntity>().AsNoTracking().FirstOrDefaultAsync(x => x.SN == id);
                var retDto = _mapper.Map<TEntityDto>(entity);
                if (entity is not null)
                {
                    return new ApiResponse(true, retDto);
                }
                return new ApiResponse("未找到数据");
            }
            catch (System.Exception ex)
            {
                return ReturnError(ex);
            }
        }

        public virtual async Task<ApiResponse> UpdateAsync(TEntityDto entityDto)
        {
            try
            {
                // Loads untracked, so Update below can attach the merged instance without a second
                // tracked copy of the key.
                var exsitOne = await _context.Set<TEntity>().AsNoTracking().FirstOrDefaultAsync(x => x.SN == entityDto.SN);
                if (exsitOne is null)
                {
                    return new ApiResponse($"未找到要更新的数据（SN={entityDto.SN}），可能已被删除，请重试");
                }
                // Overwrites the loaded values with the DTO's; Update then marks every property
                // modified.
                exsitOne = MergeDto(exsitOne, entityDto);

                _context.Set<TEntity>().Update(exsitOne!);


                if (await _context.SaveChangesAsync() >= 0)
                {
                    _context.ChangeTracker.Clear();
                    return new ApiResponse(true, entityDto);
                }
                return new ApiResponse("更新数据时，更新条数为0");
            }
            catch (System.Exception ex)
            {
                _context.ChangeTracker.Clear();
                return ReturnError(ex);
            }
        }


        /// <summary>
        /// Copies each public property of the DTO's runtime type onto the entity property with the
        /// same name and skips names the entity lacks. A Dictionary&lt;string,string&gt; is stored
        /// as JSON text and a bool as its ToString text, so true becomes "True"; those entity
        /// properties must be strings or SetValue throws. Any other value, including null, is
        /// copied as is.
        /// </summary>
        public TEntity MergeDto(TEntity entity, TEntityDto entityDto)
        {
            foreach (var item in entityDto.GetType().GetProperties())
            {
                var specialId = item.Name;
                var value = item.GetValue(entityDto);
                if (value is Dictionary<string, string>)
                {
                    entity.GetType().GetProperty(specialId)?.SetValue(entity, JsonConvert.SerializeObject(value));
                }
                else if (value is bool)
                {
                    entity.GetType().GetProperty(specialId)?.SetValue(entity, value.ToString());
                }
                else
                {
                    entity.GetType().GetProperty(specialId)?.SetValue(entity, value);
                }
            }

            return entity;
        }

        /// <summary>
        /// Throws synchronously instead of returning a failed ApiResponse, so name lookups need an
        /// override, as in the MyConfigModel and PropertyModel services.
        /// </summary>
        public virtual Task<ApiResponse> GetSingleAsync(string name)
        {
            throw new System.NotSupportedException();
        }

        public async Task<ApiResponse> DeleteAllAsync()
        {
            try
            {
                // RemoveRange attaches the untracked rows as Deleted; an empty table returns
                // success without saving.
                var oldValues = await _context.Set<TEntity>().AsNoTracking().ToListAsync();
                if (oldValues.Count > 0)
                {
                    _context.Set<TEntity>().RemoveRange(oldValues);
                    if (await _context.SaveChangesAsync() > 0)
                    {
                        _context.ChangeTracker.Clear();
                        return new ApiResponse(true, "");
                    }
                    return new ApiResponse("删除数据时，更新条数为0");
                }
                return new ApiResponse(true, "");

            }
            catch (System.Exception ex)
            {

                return ReturnError(ex);
            }
        }

        public async Task<ApiResponse> AddMultiAsync(IEnumerable<TEntityDto> dtos)
        {
            try
            {
                // Saves the batch in one call and returns the input DTOs as passed, without
                // copying SN values back as AddAsync does.
                var entites = _mapper.Map<IEnumerable<TEntity>>(dtos);
                _context.Set<TEntity>().AddRange(entites);
                if (await _context.SaveChangesAsync() > 0)
                {
                    _context.ChangeTracker.Clear();
                    return new ApiResponse(true, dtos);
                }
                return new ApiResponse("添加数据时，更新条数为0");
            }
            catch (System.Exception ex)
            {

                return ReturnError(ex);
            }
        }



    }

}
