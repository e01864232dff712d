/*
 * Sets the authorization badge color and text from the resolved IAuthorize, then calls
 * ProgramRuntimeManager.Release for formal authorization and Initialize for any other type.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows.Xaml;
using System.Windows.Xaml.Authorize;

namespace CatiaAider.Main.ViewModels;

public partial class MainViewModel
{
    private void RefreshAuthorizeBadge(object? sender, EventArgs e)
    {
        IAuthorize authorize = AppContainer.Instance!.SP!.GetRequiredService<IAuthorize>();
        AuthorizeColor = authorize.Atype == AuthorizeType.FormalAuthorize ? "#0FA615" : "#F28C28";
        AuthorizeText = AuthorizeTextHelper.GetAuthorizeText(authorize);

        // This runs once after the startup check and again on every AuthorizeTypeChanged event, so
        // each type change reaches ProgramRuntimeManager.
        if (authorize.Atype == AuthorizeType.FormalAuthorize)
        {
            ProgramRuntimeManager.Release();
        }
        else
        {
            ProgramRuntimeManager.Initialize();
        }
    }
}
