namespace CatiaInterop.Shared;

using System;
using System.IO;

/// <summary>
/// The temporary folder of the CATIA connection (macro files handed to the native connector).
/// </summary>
public static class Utils
{
    public static string TmpFolder { get; } = Path.Combine(Path.GetTempPath(), "CatiaInterop");

    /// <summary>
    /// Deletes what earlier sessions left in the temporary folder; files still in use are kept.
    /// </summary>
    public static void CleanTmp()
    {
        if (!Directory.Exists(TmpFolder)) return;
        foreach (var file in Directory.GetFiles(TmpFolder))
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
            }
        }
    }
}
