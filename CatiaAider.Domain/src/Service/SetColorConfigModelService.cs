/*
 * Binds BaseService to SetColorConfigModel and SetColorConfigModelDto and exposes the inherited
 * CRUD operations through ISetColorConfigModelService with nothing added.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class SetColorConfigModelService : BaseService<SetColorConfigModel, SetColorConfigModelDto>, ISetColorConfigModelService
    {

        public SetColorConfigModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {

        }
    }
}
