/*
 * Holds one process-wide IServiceProvider that callers must assign before GetCatia; GetCatia
 * resolves ICatia from it and throws InvalidOperationException while no provider is set.
 */
namespace CatiaInterop.Shared;
using System;

using CatiaInterop.Shared.Interfaces;

using Microsoft.Extensions.DependencyInjection;

public static class CatiaServiceLocator
{
    private static IServiceProvider? _serviceProvider;

    public static IServiceProvider? ServiceProvider { get => _serviceProvider; set => _serviceProvider = value; }

    public static ICatia GetCatia() => ServiceProvider?.GetRequiredService<ICatia>() ?? throw new InvalidOperationException("ICatia service is not registered.");
}
