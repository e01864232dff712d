/*
 * Exposes two static path queries, each taking a title and returning a string that may be null.
 */
namespace System.Windows.Xaml.Service
{
    public class FileOperateService
    {
        public static string? GetSelectedFolderPath(string title)
        {
            return null;
        }

        public static string? GetSeletedSingleFileFullName(string title)
        {
            return null;
        }
    }
}
