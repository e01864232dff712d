/*
 * Holds one static bitmap lookup by file path whose result may be null.
 */
using System.Windows.Media.Imaging;

namespace System.Windows.Xaml.Service
{
    public static class BitmapService
    {
        public static BitmapImage? GetBtImageByFile(string filePath)
        {
            return null;
        }
    }
}
