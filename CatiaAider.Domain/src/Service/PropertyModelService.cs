/*
 * Adds lookup of PropertyModel rows by Name to the generic service. GetSingleAsync(string) reads
 * the first matching row untracked and returns a success or a not-found failure.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Shared;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace CatiaAider.Domain.Service
{
    public class PropertyModelService : BaseService<PropertyModel, PropertyModelDto>, IPropertyModelService
    {
        /// <summary>
        /// Separate references to the same injected context and mapper, since the base class keeps
        /// its own fields private.
        /// </summary>
        readonly CatiaAiderDataContext _context;
        readonly IMapper _mapper;

        public PropertyModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public override async Task<ApiResponse> GetSingleAsync(string name)
        {
            try
            {
                var entity = await _context.Set<PropertyModel>().AsNoTracking().FirstOrDefaultAsync(x => x.Name == name);
                if (entity is not null)
                {
                    // Unlike the MyConfigModel lookup, this returns the entity itself rather than
                    // a PropertyModelDto.
                    return new ApiResponse(true, entity);
                }
                return new ApiResponse("未找到数据");
            }
            catch (System.Exception ex)
            {

                // Same response as the base error path, without the DomainLog call.
                return new ApiResponse(ex.Message, ex.StackTrace ?? "无stacktrace");
            }
        }
    }
}
