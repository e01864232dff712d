/*
 * Binds BaseService to BomItemModel and BomItemModelDto and exposes the inherited CRUD operations
 * through IBomItemModelService unchanged.
 */
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;

namespace CatiaAider.Domain.Service
{
    public class BomItemModelService : BaseService<BomItemModel, BomItemModelDto>, IBomItemModelService
    {

        public BomItemModelService(CatiaAiderDataContext context, IMapper mapper) : base(context, mapper)
        {

        }
    }
}
