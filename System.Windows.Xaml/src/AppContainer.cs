using System.Diagnostics.CodeAnalysis;
using AutoMapper;
using CatiaAider.Domain.Constant;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Extensions;
using CatiaAider.Domain.IService;
using CatiaAider.Domain.Service;
using CatiaAider.Shared.Caa;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Connection;
using CatiaInterop.Shared.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Prism;
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.CareTips;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.ProgramConfig;
using System.Windows.Xaml.Service;
using System.Windows.Xaml.Using;

namespace System.Windows.Xaml;

/// <summary>
///     应用程序依赖注入及获取类
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class AppContainer
{
    #region 获取单例实例

    /// <summary>
    /// Created once by the type initializer, so every caller shares one container and one set of
    /// registrations.
    /// </summary>
    private static readonly AppContainer _instance = new AppContainer();

    /// <summary>
    ///     当前应用程序的单例对象
    /// </summary>
    public static AppContainer Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _instance;
    }

    #endregion

    /// <summary>
    /// Null until <see cref="Build"/>; callers that may run earlier wait for it.
    /// </summary>
    private ServiceProvider _sp;

    /// <summary>
    ///     当前程序的服务提供者
    /// </summary>
    public ServiceProvider SP
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _sp;
    }

    /// <summary>
    /// Prism's view of the same container: the start and every module register here before
    /// <see cref="Build"/>, and resolve through it after. Each view model it builds runs FinalAction
    /// once, as the last step of being built.
    /// </summary>
    public PrismContainer Container { get; }

    /// <summary>
    ///     无参构造方法
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private AppContainer()
    {
        // 创建容器
        var container = new ServiceCollection();

        // 注入数据库上下文
        container.AddDbContext<CatiaAiderDataContext>(option =>
        {
            // 使用 Sqlite 数据库
            option.UseSqlite(Constants.DB_CONNECTION);
        });
        // 注入 AutoMapper
        container.AddTransient(_ => new MapperConfiguration(config =>
        {
            // 导入映射规则
            config.AddProfile<AutoMapperProfile>();
        }).CreateMapper());

        // 注入 CATIA
        container.AddSingleton(typeof(ICatia), sp => Catia.Instance);

        container.AddSingleton<ILogService, LogService>();
        container.AddSingleton<IPopupService, PopupService>();
        container.AddSingleton<IAppConfig, AppConfig>();
        container.AddSingleton<IAuthorize, AuthorizeService>();
        container.AddSingleton<ICareTipService, CareTipService>();
        container.AddSingleton<ICaaAssemblyInjector, CaaAssemblyInjector>();
        container.AddSingleton<ICatiaConfigurator, CatiaConfigurator>();
        container.AddSingleton<Services.Abstractions.IDialogService, Services.DialogService>();

        container.AddTransient<IBomItemModelService, BomItemModelService>();
        container.AddTransient<IHoleColorModelService, HoleColorModelService>();
        container.AddTransient<IHoleDimensionTemplateService, HoleDimensionTemplateService>();
        container.AddTransient<IMatchInfoModelService, MatchInfoModelService>();
        container.AddTransient<IMyConfigModelService, MyConfigModelService>();
        container.AddTransient<IPart3DParameterModelService, Part3DParameterModelService>();
        container.AddTransient<IPropertyModelService, PropertyModelService>();
        container.AddTransient<ISetColorConfigModelService, SetColorConfigModelService>();
        container.AddTransient<IDatabaseImportService, DatabaseImportService>();

        Container = new PrismContainer(container, built => (built as MyBindableBase)?.FinalAction());

        // The data layer's errors go to the program's log.
        DomainLog.OnError = (source, exception) => _sp?.GetService<ILogService>()?.Error(exception, source);
    }

    /// <summary>
    /// Builds the service provider once every registration is in, and publishes it under each
    /// name the code reads it by.
    /// </summary>
    public ServiceProvider Build()
    {
        if (_sp != null) return _sp;
        _sp = Container.Build();
        Global.CurrentServiceProvider = _sp;
        CatiaServiceLocator.ServiceProvider = _sp;
        return _sp;
    }
}
