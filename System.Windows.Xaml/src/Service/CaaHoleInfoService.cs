using System.Numerics;
using System.Windows.Xaml.Models;
using System.Text.Json;
using System.Text.Json.Serialization;
using INFITF;

namespace System.Windows.Xaml.Service
{
    /// <summary>
    /// CAA 插件孔信息读取服务
    ///
    /// 通过调用已部署的 CAA 插件读取 CATIA 孔特征。
    /// </summary>
    public static class CaaHoleInfoService
    {
        private static string _commandHeader = string.Empty;

        /// <summary>
        /// Const values are compiled into callers, so renaming this id needs dependent code
        /// rebuilt.
        /// </summary>
        public const string CommandHeaderId = "CAAGetHoleInfoHdr";
        public static string? ExchangeDirectory { get; }
        /// <summary>
        /// The setter is private, so only this class can change the last result path.
        /// </summary>
        public static string? LastResultPath { get; private set; }

        /// <summary>
        /// 通过 CAA 插件采集孔信息
        /// </summary>
        public static CaaHoleInfoResponse? InvokeCommand(INFITF.Application app, TimeSpan? timeout = null)
        {
            return null;
        }

        /// <summary>
        /// 采集孔信息，返回 HoleInfo 列表
        /// </summary>
        public static List<HoleInfo>? GetHoleInfos(INFITF.Application app, TimeSpan? timeout = null)
        {
            return null;
        }

        #region 内部方法

        /// <summary>配置命令输入头文件</summary>
        static void ConfigureCommandHeader(string a)
        {
        }

        /// <summary>在 CATIA 菜单中查找命令头</summary>
        static void TryFindCommandHeader(string a)
        {
        }

        #endregion
    }

    /// <summary>
    /// CAA 插件返回的顶层 JSON 响应。
    /// </summary>
    public class CaaHoleInfoResponse
    {
        /// <summary>
        /// The property names stay lower camel case to match the JSON keys. System.Text.Json
        /// matches names case-sensitively by default, so renaming a property breaks
        /// deserialization.
        /// </summary>
        public string? schemaVersion { get; set; }
        public string? command { get; set; }
        public string? status { get; set; }
        public List<CaaHoleInfoDto>? holes { get; set; }
    }

    /// <summary>
    /// CAA 插件返回的单孔 JSON 数据传输对象。
    /// </summary>
    public class CaaHoleInfoDto
    {
        // Identity
        public string? partNumber { get; set; }
        public string? instanceName { get; set; }

        // Direction & geometry
        public double[]? direction { get; set; }
        /// <summary>
        /// The coordinate arrays are nullable and have no fixed size, so check for null and check
        /// the length before indexing.
        /// </summary>
        public double[]? cog { get; set; }
        public double[]? pt1 { get; set; }
        public double[]? pt2 { get; set; }
        /// <summary>
        /// A key missing from the JSON leaves these non-nullable doubles at 0, which looks the same
        /// as a real zero.
        /// </summary>
        public double radius { get; set; }
        public double height { get; set; }
        public double edgeArcAngle { get; set; }

        // Counterbore
        public bool isCounterbored { get; set; }

        /// <summary>
        /// 转换为 HoleInfo 模型。
        /// </summary>
        public HoleInfo? ToHoleInfo()
        {
            return null;
        }
    }
}
