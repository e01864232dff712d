using System.Diagnostics.CodeAnalysis;
using AutoMapper;
using CatiaAider.Domain.Database;
using CatiaAider.Domain.Domain.Book;
using CatiaAider.Domain.MappingProfile;
using CatiaAider.Shared.Helpers;
using CatiaAider.Shared.Interfaces;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml;

/// <summary>
///     应用程序依赖注入及获取类
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class AppContainer
{
    #region 获取单例实例

    /// <summary>
    /// Built once by the type initializer, so every caller shares one container and one set of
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
    /// Assigned only in the private constructor. The service collection is local to it, so no
    /// registration can be added after the provider is built.
    /// </summary>
    private readonly ServiceProvider _sp;

    /// <summary>
    ///     当前程序的服务提供者
    /// </summary>
    public ServiceProvider Services
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _sp;
    }

    /// <summary>
    ///     无参构造方法
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private AppContainer()
    {
        // 创建容器
        var container = new ServiceCollection();

        // 注入数据库上下文
        container.AddDbContext<BookContext>(option =>
        {
            // 使用 Sqlite 数据库
            option.UseSqlite(Constants.DB_CONNECTION);
        });
        // 注入 AutoMapper
        container.AddTransient(_ => new MapperConfiguration(config =>
        {
            // 导入映射规则
            config.AddProfile<MapperProfile>();
        }).CreateMapper());

        // 注入 CATIA
        container.AddSingleton(typeof(ICatia), sp => Catia.Instance);

        // 创建服务提供者
        _sp = container.BuildServiceProvider();
    }
}
