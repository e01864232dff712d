using System.ComponentModel;

namespace CatiaAider.Modules.AboutModule.Models;

/// <summary>A module of the account's licence, as the licence server lists it.</summary>
public class AuthorizeItemModel
{
    public string Module { get; set; }

    /// <summary>Licences held for the module; below 1 means none.</summary>
    public int Count { get; set; }
}

/// <summary>The account the About page offers to register.</summary>
public class RegisterAccountItemModel
{
    public string Company { get; set; }
    public string PhoneNumber { get; set; }
}

/// <summary>How long a licence code runs.</summary>
public enum AuthorizePeriod
{
    [Description("天")] Day,
    [Description("月")] Month,
    [Description("年")] Year
}
