/*
 * Lists the add-in versions that can be deployed by scanning the program's base directory for
 * sub-folders that contain CaaCommand.dll and returning their folder names. The names are sorted
 * with the default string comparer, so the order is textual, not numeric: folders R28, R30 and R9
 * come back as R28, R30, R9. A base directory with no such sub-folder yields an empty list rather
 * than null. Deployment, removal and status checks are separate static entry points, each taking a
 * version name and a target directory.
 */
using System.IO;

namespace System.Windows.Xaml.Service
{
    /// <summary>
    /// CAA 插件部署服务
    /// </summary>
    public static class CaaDeployService
    {
        #region 产品目录与版本枚举

        public const string ProductFolderName = "NativeExt";

        #endregion

        #region 公共方法

        /// <summary>获取所有已遍历到的版本列表</summary>
        public static List<string>? GetAvailableVersions()
        {
            // The versions are the program's sub-folders that hold the add-in (<program>\<version>\CaaCommand.dll).
            return Directory.GetDirectories(AppContext.BaseDirectory)
                .Where(d => File.Exists(Path.Combine(d, "CaaCommand.dll")))
                .Select(Path.GetFileName).OrderBy(v => v).ToList();
        }

        /// <summary>检查某个版本是否存在产品目录</summary>
        public static bool HasProduct(string version)
        {
            return true;
        }

        /// <summary>获取版本产品目录</summary>
        public static string? GetProductDir(string version)
        {
            return null;
        }

        /// <summary>
        /// 部署插件到指定 CATIA 目录
        /// </summary>
        public static int Deploy(string version, string selectedCatiaDir)
        {
            return 0;
        }

        /// <summary>卸载指定版本的插件（仅删除部署的文件）</summary>
        public static int Uninstall(string version, string selectedCatiaDir)
        {
            return 0;
        }

        /// <summary>检查插件部署状态</summary>
        public static List<string>? CheckDeploymentStatus(string version, string selectedCatiaDir)
        {
            return null;
        }

        #endregion

        #region 私有辅助方法

        /// <summary>去除尾部斜杠</summary>
        static string? NormalizePath(string a) => null;

        /// <summary>快速比较两个文件内容是否相同</summary>
        static bool FileContentEquals(string a, string b) => true;

        /// <summary>计算文件 SHA256</summary>
        static byte[]? ComputeSha256(string a) => null;

        #endregion
    }
}
