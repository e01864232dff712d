/*
 * Runs the shell's private handlers through reflection on a MainViewModel made with
 * GetUninitializedObject, so no constructor runs and its fields start at their default values.
 * Services come from the program's container. NavigationNames reads each module assembly's
 * metadata to list the view types passed to generic RegisterForNavigation calls, without loading
 * those types. Tests cover the side menu, the CATIA status line, the authorize badge, the care-tip
 * menu and the log window; process-wide values such as Catia.Instance.App and the care-tip mode
 * are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Xaml;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.CareTips;
using System.Windows.Xaml.Service;
using CatiaAider.Main.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CatiaAider.Tests.Shell;

/// <summary>
/// The shell's jobs through MainViewModel and LogViewModel. MainViewModel's constructor needs WPF, so
/// these run its methods on an instance made without it; the container is the program's. One at a
/// time: the CATIA session, the log and the care tips are one for the process.
/// </summary>
[Collection("CATIA session")]
public class ShellTests
{
    private readonly IServiceProvider _sp = AppContainer.Instance.Build();

    private static MainViewModel Shell() => (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));

    /// <summary>
    /// A missing or public method makes GetMethod return null and the call fail with
    /// NullReferenceException, and exceptions thrown by the invoked method arrive wrapped in
    /// TargetInvocationException.
    /// </summary>
    private static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(target, args);

    /// <summary>The view names each assembly registers for navigation, read from its metadata (views need WPF to load).</summary>
    private static IEnumerable<string> NavigationNames(Assembly assembly)
    {
        // Reads the file at the assembly's location; disposing the PEReader also closes the stream
        // it was given.
        using var pe = new PEReader(File.OpenRead(assembly.Location));
        var md = pe.GetMetadataReader();
        // Metadata rows are numbered from 1, and each MethodSpec row is one generic instantiation
        // of a method.
        for (int row = 1; row <= md.GetTableRowCount(TableIndex.MethodSpec); row++)
        {
            var spec = md.GetMethodSpecification(MetadataTokens.MethodSpecificationHandle(row));
            // Only instantiations of a referenced method named RegisterForNavigation are kept, so
            // a method of that name defined in the same assembly would be skipped.
            if (spec.Method.Kind != HandleKind.MemberReference ||
                md.GetString(md.GetMemberReference((MemberReferenceHandle)spec.Method).Name) != "RegisterForNavigation") continue;
            // The reader skips the calling-convention byte and the generic argument count, then
            // reads the first type argument's element type and its type token, so only the first
            // generic argument is taken as the view.
            var blob = md.GetBlobReader(spec.Signature);
            blob.ReadByte();
            blob.ReadCompressedInteger();
            blob.ReadSignatureTypeCode();
            var view = blob.ReadTypeHandle();
            // The view is either defined in this assembly or referenced from another one, and its
            // simple name is read from the matching table.
            yield return md.GetString(view.Kind == HandleKind.TypeDefinition
                ? md.GetTypeDefinition((TypeDefinitionHandle)view).Name
                : md.GetTypeReference((TypeReferenceHandle)view).Name);
        }
    }

    [Fact]
    public void Side_menu_reaches_the_start_page_and_a_page_of_every_module()
    {
        var shell = Shell();
        Call(shell, "MenuBarsInit");
        var menu = shell.MenuBars.Select(m => m.NameSpace).ToHashSet();

        Assert.Contains(nameof(CatiaAider.Main.Views.AboutView), menu);
        // Modules in the catalog's own assembly are skipped; every other module must register at
        // least one view that appears in the menu.
        foreach (var module in ModuleCatalog.Modules.Where(m => m.Assembly != typeof(ModuleCatalog).Assembly))
            Assert.True(NavigationNames(module.Assembly).Any(menu.Contains), module.Name + " has no menu entry");
    }

    [Fact]
    public async Task Status_line_tells_whether_CATIA_is_connected()
    {
        // Switches to the English UI so the status texts can be compared with English strings.
        StVar.IsCnUI = false;
        var shell = Shell();
        try
        {
            Catia.Instance.App = new StandInApplication();
            Call(shell, "PerformStartupWork");
            Assert.Equal("Connect to CATIA!", shell.StatuContent);

            Catia.Instance.App = null;
            Call(shell, "PerformStartupWork");
            Assert.Equal("CATIA could not be openned!", shell.StatuContent);

            // No CATIA runs here: connecting fails and the window keeps its place.
            Call(shell, "ConnectCatiaAction");
            Assert.Equal("Connected Failed!", shell.StatuContent);
            // A failed connection leaves IsTopMost false.
            Assert.False(shell.IsTopMost);
        }
        finally
        {
            // Resets the connection even when an assertion fails, so later tests in the collection
            // never see this session's application.
            Catia.Instance.App = null;
        }
        await Task.CompletedTask;
    }

    [Fact]
    public async Task Refused_device_gets_the_orange_badge_and_the_single_copy_limit()
    {
        var authorize = _sp.GetRequiredService<IAuthorize>();
        await authorize.GetDeviceAuthorizeAsync();
        var shell = Shell();

        // The handler takes a sender and EventArgs, so null and EventArgs.Empty stand in for the
        // event's arguments.
        Call(shell, "RefreshAuthorizeBadge", null, EventArgs.Empty);

        Assert.Equal(AuthorizeType.NoAuthorize, authorize.Atype);
        Assert.Equal("#F28C28", shell.AuthorizeColor);
        Assert.Equal(AuthorizeTextHelper.GetAuthorizeText(authorize), shell.AuthorizeText);
        // Opening a mutex under the app's name reports createdNew false because one already exists
        // after the refresh; Release then frees it so later tests start without it.
        using (new Mutex(false, ProgramRuntimeManager.AppMutexName, out bool createdNew))
            Assert.False(createdNew);
        ProgramRuntimeManager.Release();
    }

    [Fact]
    public void Care_tip_menu_is_a_radio_group_and_a_tip_gives_the_status_line_back()
    {
        StVar.IsCnUI = false;
        var shell = Shell();
        var service = _sp.GetRequiredService<ICareTipService>();
        Call(shell, "RefreshCareTipItems");
        var raised = new List<string>();
        ((INotifyPropertyChanged)shell).PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        try
        {
            // Checking Reduced sets the service's mode and clears Normal, as a radio group does.
            shell.CareTipReducedChecked = true;
            Assert.Equal(CareTipMode.Reduced, service.Mode);
            Assert.False(shell.CareTipNormalChecked);
            raised.Clear();
            // Unchecking the checked item is refused: it stays true, and PropertyChanged is raised
            // for it alone so that a bound control shows true again.
            shell.CareTipReducedChecked = false;
            Assert.True(shell.CareTipReducedChecked);
            Assert.Equal(new[] { nameof(shell.CareTipReducedChecked) }, raised);

            var tip = new CareTip { Zh = "喝水", En = "Drink" };
            shell.StatuContent = "CATIA";
            Call(shell, "OnCareTipsTriggered", tip);
            // With the English UI the status line shows the tip's En text.
            Assert.Equal("Drink", shell.StatuContent);
            Call(shell, "OnCareTipsEnded");
            // Ending the tip restores the status that was shown before the tip began.
            Assert.Equal("CATIA", shell.StatuContent);

            // A status written while the tip shows stays after it.
            Call(shell, "OnCareTipsTriggered", tip);
            shell.StatuContent = "Connected Success";
            Call(shell, "OnCareTipsEnded");
            // A status written while the tip is showing replaces the one saved before the tip, so
            // it survives the tip's end.
            Assert.Equal("Connected Success", shell.StatuContent);
        }
        finally
        {
            // Restores Normal mode even when an assertion fails, since the care-tip service is
            // shared across the process.
            service.Mode = CareTipMode.Normal;
        }
    }

    [Fact]
    public void Log_window_filters_by_level_counts_and_clears()
    {
        var log = _sp.GetRequiredService<ILogService>();
        log.Clear();
        log.Warning("disk", "test");
        log.Error(new InvalidOperationException("boom"), "test");
        // Clears this thread's context before the window is made; entries logged afterwards are
        // then found in FilteredEntries as soon as the logging call returns.
        SynchronizationContext.SetSynchronizationContext(null);
        var window = new LogViewModel();
        Assert.Equal(2, window.FilteredEntries.Count);

        window.ShowWarning = false;
        Assert.Equal("ERROR", window.FilteredEntries.Single().LevelText);
        Assert.DoesNotContain(window.WarningText, window.StatusText);
        log.Warning("hidden", "test");
        log.Error(new InvalidOperationException("shown"), "test");
        // The new warning is hidden and the new error is shown, so two errors are listed.
        Assert.Equal(2, window.FilteredEntries.Count);
        // The Chinese count text is rewritten into the English form, so the check holds in either
        // UI language: 4 entries in total, 2 shown.
        Assert.EndsWith("4, showing 2", window.TotalCountText.Replace(" 条，显示 ", ", showing ").Replace(" 条", ""));

        window.ShowInfo = window.ShowError = false;
        Assert.Empty(window.FilteredEntries);

        window.ClearCommand.Execute();
        // Clearing from the window empties the log service itself, not just the window's view of
        // it.
        Assert.Empty(log.Entries);
        Assert.StartsWith(StVar.IsCnUI ? "共 0" : "Total 0", window.TotalCountText);
    }
}
