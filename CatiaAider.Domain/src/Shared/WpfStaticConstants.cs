using System;

namespace CatiaAider.Shared
{
    /// <summary>
    /// Addresses of the web APIs. They are settings: the environment variables of the same name,
    /// else this machine (where the stand-ins in stubs/Servers listen).
    /// </summary>
    public static class WpfStaticConstants
    {
        public static string MY_CONFIG_API_URL { get; set; } =
            Environment.GetEnvironmentVariable("MY_CONFIG_API_URL") ?? "http://localhost:5080/api/MyConfig";

        public static string AUTHORIZE_API_URL { get; set; } =
            Environment.GetEnvironmentVariable("AUTHORIZE_API_URL") ?? "http://localhost:5080/api/Authorize";
    }
}
