/*
 * Binds BaseService to Part3DParameterModel and Part3DParameterModelDto and exposes the inherited
 * CRUD operations through IPart3DParameterModelService unchanged.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class Part3DParameterModelService : BaseService<Part3DParameterModel, Part3DParameterModelDto>, IPart3DParameterModelService
    {

        public Part3DParameterModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {

        }
    }
}
