/*
 * Adds lookup of MyConfigModel settings by PropName to the generic service. GetSingleAsync(string)
 * reads the first matching row untracked and returns it mapped to MyConfigModelDto, or a not-found
 * failure.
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
    public class MyConfigModelService : BaseService<MyConfigModel, MyConfigModelDto>, IMyConfigModelService
    {
        /// <summary>
        /// Separate references to the same injected context and mapper, since the base class keeps
        /// its own fields private.
        /// </summary>
        readonly CatiaAiderDataContext _context;
        readonly IMapper _mapper;

        public MyConfigModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public override async Task<ApiResponse> GetSingleAsync(string name)
        {
            try
            {
                var entity = await _context.Set<MyConfigModel>().AsNoTracking().FirstOrDefaultAsync(x => x.PropName == name);
                var retDto = _mapper.Map<MyConfigModelDto>(entity);
                if (retDto is not null)
                {
                    return new ApiResponse(true, retDto);
                }
                return new ApiResponse("未找到数据");
            }
            catch (System.Exception ex)
            {
                // Builds the same response as the base class's error path, but without logging
                // through DomainLog.
                return new ApiResponse(ex.Message, ex.StackTrace ?? "无stacktrace");
            }
        }
    }
}
