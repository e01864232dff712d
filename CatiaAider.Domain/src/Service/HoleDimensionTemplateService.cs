/*
 * Binds BaseService to HoleDimensionTemplateModel and HoleDimensionTemplateDto and exposes the
 * inherited CRUD operations through IHoleDimensionTemplateService with nothing added.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class HoleDimensionTemplateService : BaseService<HoleDimensionTemplateModel, HoleDimensionTemplateDto>,
        IHoleDimensionTemplateService
    {
        public HoleDimensionTemplateService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {
        }
    }
}
