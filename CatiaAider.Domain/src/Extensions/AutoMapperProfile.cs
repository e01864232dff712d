/*
 * Registers AutoMapper maps between each cached entity and its DTO. All pairs but one map member
 * by member in both directions through ReverseMap. PropertyModel gets two explicit maps, because
 * its Properties column is JSON text while the dto holds a dictionary.
 */
using System.Collections.Generic;
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using Newtonsoft.Json;

namespace CatiaAider.Domain.Extensions
{
 public class AutoMapperProfile : Profile
 {
  public AutoMapperProfile()
  {
   CreateMap<MatchInfoModel, MatchInfoModelDto>().ReverseMap();
   CreateMap<BomItemModel, BomItemModelDto>().ReverseMap();
   CreateMap<HoleColorModel, HoleColorModelDto>().ReverseMap();
   CreateMap<HoleDimensionTemplateModel, HoleDimensionTemplateDto>().ReverseMap();
   CreateMap<SetColorConfigModel, SetColorConfigModelDto>().ReverseMap();
   CreateMap<MyConfigModel, MyConfigModelDto>().ReverseMap();
   CreateMap<Part3DParameterModel, Part3DParameterModelDto>().ReverseMap();

   CreateMap<PropertyModel, PropertyModelDto>()
    .ForMember(dest => dest.Properties, opt =>
     opt.MapFrom(src => src.Properties == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(src.Properties)));

   CreateMap<PropertyModelDto, PropertyModel>()
    .ForMember(dest => dest.Properties, opt =>
     opt.MapFrom(src => JsonConvert.SerializeObject(src.Properties)));
  }
 }
}
