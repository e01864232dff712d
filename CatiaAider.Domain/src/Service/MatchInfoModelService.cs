/*
 * Binds BaseService to MatchInfoModel and MatchInfoModelDto and exposes the inherited CRUD
 * operations through IMatchInfoModelService unchanged.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class MatchInfoModelService : BaseService<MatchInfoModel, MatchInfoModelDto>, IMatchInfoModelService
    {

        public MatchInfoModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {

        }
    }
}
