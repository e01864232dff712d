using CatiaAider.Domain.Dtos;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace CatiaAider.Modules.ToExcelModule.Services;

/// <summary>Property templates kept in JSON files.</summary>
public class FileIOService
{
    public static FileIOService Instance { get; } = new();

    /// <summary>The templates file opened last; empty until one is opened.</summary>
    public string LastOpenedPath_Components { get; set; }

    public List<PropertyModelDto> DeserializeJsonToPropertyModelDto(string path) =>
        JsonConvert.DeserializeObject<List<PropertyModelDto>>(File.ReadAllText(path));
}
