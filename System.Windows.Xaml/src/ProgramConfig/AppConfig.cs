/*
 * Keeps a list of configuration records loaded from a web API's Gets endpoint, with deleted
 * records left out. The constructor starts the load without waiting for it, and each read of
 * IsAlready tries the load again until one succeeds. Reads come from the in-memory list, except
 * GetValueInDB, which fetches again. SetValue changes or adds an entry and starts SaveToFileAsync.
 * That method posts new records to Creates and the rest to Updates, then ReloadAsync copies the
 * server ids back onto local entries by PropName.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CatiaAider.Domain;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Shared;

namespace System.Windows.Xaml.ProgramConfig;

public class AppConfig : IAppConfig
{
    private readonly IMyConfigModelService myConfigModelService;
    private List<MyConfigModelDto> Configs;
    private bool _IsAlready = false;
    private bool _isLoading;
    /// <summary>
    /// Count of one, so SaveToFileAsync calls run one after another.
    /// </summary>
    private readonly SemaphoreSlim _saving = new(1, 1);


    public List<MyConfigModelDto> AppConfigs { get; set; }

    public bool IsAlready
    {
        get
        {
            // The getter does not wait for the load, so a load started here shows only on a later
            // read.
            GetPropertiesFromDb();
            return _IsAlready;
        }

        set { _IsAlready = value; }
    }


    /// <summary>
    /// Starts loading the settings; IsAlready tells when they are loaded.
    /// </summary>
    public AppConfig()
    {
        GetPropertiesFromDb();
    }

    /// <summary>
    /// Loads once: until a load succeeds, each read of IsAlready tries again (one load at a time).
    /// </summary>
    private async void GetPropertiesFromDb()
    {
        if (_IsAlready || _isLoading) return;
        _isLoading = true;

        // Set before the request, so GetValue and SetValue see an empty list rather than null
        // while loading, and after a failed load.
        this.AppConfigs = new List<MyConfigModelDto>();
        var response =
            await MyHttpHelperService.Instance.GetAsync<List<MyConfigModelDto>>(
                $"{WpfStaticConstants.MY_CONFIG_API_URL}/Gets");
        if (response.IsSuccess)
        {
            var resultAll = (List<MyConfigModelDto>)response.Body;
            this.AppConfigs = resultAll.FindAll(x => x.IsDeleted == false);
            _IsAlready = true;
        }
        // Cleared even on failure, so the next IsAlready read starts a new attempt.
        _isLoading = false;
    }

    /// <summary>
    /// Prefers the selected entry of that name, then the first one, then "". Example: "A" (not
    /// selected) and "B" (selected) give "B".
    /// </summary>
    public string GetValue(string propName)
    {
        string result = "";

        var matchedElements = AppConfigs.Where(x => x.PropName == propName).ToList();
        var selectedElement = matchedElements.FirstOrDefault(x => x.IsSelected == true);

        if (selectedElement is null)
        {
            var firstElement = matchedElements.FirstOrDefault();
            result = firstElement is null ? "" : firstElement.PropValue;
        }
        else result = selectedElement.PropValue;

        return result;
    }


    /// <summary>
    /// Fetches afresh and returns only a selected, non-deleted entry, with no fallback to an
    /// unselected one; gives "" on a failed request.
    /// </summary>
    public async Task<string> GetValueInDB(string propName)
    {
        string result = "";

        var response =
            await MyHttpHelperService.Instance.GetAsync<List<MyConfigModelDto>>(
                $"{WpfStaticConstants.MY_CONFIG_API_URL}/Gets");

        if (response.IsSuccess)
        {
            var resultAll = (List<MyConfigModelDto>)response.Body;
            var list = resultAll.FindAll(x => x.IsDeleted == false);
            var element = list.FirstOrDefault(x => x.IsSelected == true && x.PropName == propName);

            result = element is null ? "" : element.PropValue;
        }

        return result;
    }


    /// <summary>
    /// propName defaults to the calling member's name; value must not be null, since ToString is
    /// called on it.
    /// </summary>
    public void SetValue(object value, [CallerMemberName] string propName = null)
    {
        // setter is executed after view is fully loaded
        // thus db also initialized previously
        var matchedElements = AppConfigs.Where(x => x.PropName == propName).ToList();

        var selectedElement = matchedElements.FirstOrDefault(x => x.IsSelected == true) ?? matchedElements.FirstOrDefault();
        // 1. front end
        if (selectedElement is not null)
        {
            selectedElement.PropValue = value.ToString();
            selectedElement.UpdatedDate = DateTime.Now;
        }
        else
        {
            // Id is not set, so SaveToFileAsync treats the entry as a new record.
            var newTagKeyWordDto = new MyConfigModelDto { PropName = propName, PropValue = value.ToString() };
            AppConfigs.Add(newTagKeyWordDto);
        }

        // Not awaited: SetValue returns before the save ends.
        _ = SaveToFileAsync();
    }


    public async Task SaveToFileAsync()
    {
        // One save at a time, so a new record (Id 0) is created once and has its id before the next save.
        await _saving.WaitAsync();
        try
        {
            // New records go to Creates, the others to Updates; an empty list is not posted.
            var createList = AppConfigs.FindAll(x => x.Id == 0);
            var updateList = AppConfigs.FindAll(x => x.Id != 0);
            var response = createList.Count == 0 ? null
                : await MyHttpHelperService.Instance.PostAsync(createList, $"{WpfStaticConstants.MY_CONFIG_API_URL}/Creates");
            // True when creates were skipped (null) or succeeded, so a failed create also skips
            // the updates.
            if (response?.IsSuccess != false && updateList.Count != 0)
                response = await MyHttpHelperService.Instance.PostAsync(updateList, $"{WpfStaticConstants.MY_CONFIG_API_URL}/Updates");
            // When both lists are empty, response stays null and no reload happens.
            if (response?.IsSuccess == true) await ReloadAsync();
        }
        finally { _saving.Release(); }
    }


    /// <summary>
    /// Gives each local entry the Id of the server record with the same PropName, but skips names
    /// held by more than one non-deleted server record.
    /// </summary>
    public async Task ReloadAsync()
    {
        var sameList = new List<string>();
        var dic = new Dictionary<string, MyConfigModelDto>();
        if (AppConfigs is null) AppConfigs = new List<MyConfigModelDto>();

        // 1. get all appConfigs in db
        var response =
            await MyHttpHelperService.Instance.GetAsync<List<MyConfigModelDto>>(
                $"{WpfStaticConstants.MY_CONFIG_API_URL}/Gets");

        // 2. filter out deleted and count is 1
        if (response.IsSuccess)
        {
            var resultAll = (List<MyConfigModelDto>)response.Body;
            var list = resultAll.FindAll(x => x.IsDeleted == false);
            foreach (var dbTag in list)
            {
                // Example: server names "A", "A", "B" put "A" into sameList twice, so only "B"
                // entries get an Id.
                var count = list.Count(x => x.PropName == dbTag.PropName);
                if (count > 1) sameList.Add(dbTag.PropName);

                // Keeps the first record per name; later duplicates are dropped.
                dic.TryAdd(dbTag.PropName, dbTag);
            }
        }

        foreach (var elem in AppConfigs)
        {
            var same = sameList.Find(x => x == elem.PropName);
            if (same is not null) continue;

            var temp = dic.GetValueOrDefault(elem.PropName);
            if (temp is null) continue;

            // Only Id is copied; local values stay as they are.
            elem.Id = temp.Id;
        }
    }
}
