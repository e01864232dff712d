using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CatiaInterop.Shared;

namespace CatiaAider.Extensions;

/// <summary>The program's shared CATIA session.</summary>
public static class Globals
{
    /// <summary>The connected CATIA; null while none is connected.</summary>
    public static INFITF.Application Application => CatiaApp.Application;
}

/// <summary>Facts about the running program.</summary>
public static class Port
{
    public static string AssemblyName => Assembly.GetEntryAssembly()?.GetName().Name ?? "CatiaAider";
}

public static class FileHelper
{
    /// <summary>Deletes the file or folder (with its content); one that is gone or in use is left as it is.</summary>
    public static void SafeDelete(string path)
    {
        try
        {
            if (Directory.Exists(path)) Directory.Delete(path, true);
            else File.Delete(path);
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
    }
}

/// <summary>Small helpers on values, strings and lists.</summary>
public static class ValueExtensions
{
    public static bool IsNull(this object value) => value == null;

    public static bool IsNotNull(this object value) => value != null;

    /// <summary>The text without surrounding blanks; "" for null.</summary>
    public static string GetValue(this string text) => (text ?? "").Trim();

    public static bool IsFileNotExist(this string path) => !File.Exists(path);

    /// <summary>Whether the text is one of the values, ignoring case.</summary>
    public static bool IsInCase(this string text, params string[] values) =>
        values.Any(value => string.Equals(text, value, StringComparison.OrdinalIgnoreCase));

    /// <summary>ifTrue when the flag is true, else ifFalse (null counts as false).</summary>
    public static T To<T>(this bool? flag, T ifTrue, T ifFalse) => flag == true ? ifTrue : ifFalse;

    public static IEnumerable<T> CodeCast<T>(this IList list) => list?.Cast<T>();

    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items) =>
        items == null ? null : new ObservableCollection<T>(items);

    public static bool NotContainsAny(this string text, params string[] values) => !values.Any(text.Contains);

    public static bool NotContains(this string text, string value) => !text.Contains(value);

    public static int ToInt(this object value) => Convert.ToInt32(value);
}
