/*
 * Binds BaseService to HoleColorModel and HoleColorModelDto and exposes the inherited CRUD
 * operations through IHoleColorModelService unchanged.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class HoleColorModelService : BaseService<HoleColorModel, HoleColorModelDto>, IHoleColorModelService
    {

        public HoleColorModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {

        }
    }
}
