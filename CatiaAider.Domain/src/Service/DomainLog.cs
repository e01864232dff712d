/*
 * Static hook through which domain services report errors; Error forwards source and exception to
 * the OnError handler the host assigns, and does nothing while it is unset.
 */
using System;

namespace CatiaAider.Domain.Service;

/// <summary>
/// 领域层通用日志（由上层注入实现）。
/// </summary>
public static class DomainLog
{
    /// <summary>领域层错误日志写入委托；默认为空（静默跳过）。</summary>
    public static Action<string, Exception>? OnError { get; set; }

    public static void Error(string source, Exception ex) => OnError?.Invoke(source, ex);
}
