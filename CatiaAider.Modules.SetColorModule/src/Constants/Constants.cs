/*
 * Plain string constants for the colour page: the names of its notices, the names of its two hole
 * runs, and the Chinese texts it shows the user.
 */
namespace CatiaAider.Modules.SetColorModule.Constants
{
    /// <summary>Names of the notices the colour page publishes (XamlEventArgs).</summary>
    public static class Common
    {
        public const string Initialization = "Initialization";

        public const string ProgressUpdate = "ProgressUpdate";
    }

    public static class ProgressBar
    {
        /// <summary>The hole runs the colour page confirms before it runs them.</summary>
        public static class Constants
        {
            public const string HoleColor = "HoleColor";

            /// <summary>
            /// ProgressAction checks the pending job against this name only, so any other value,
            /// HoleColor included, runs the colouring by hole type.
            /// </summary>
            public const string HoleColorByDiameter = "HoleColorByDiameter";
        }
    }

    public static class Messages
    {
        public const string AttachTargetFolder = "对当前CATIA文档设置";

        /// <summary>
        /// ShowMessage uses this as the title of every message box the page opens.
        /// </summary>
        public const string Hint = "提示";

        public const string HoleDiameterColorConfigsEmpty = "按直径设置孔颜色的表为空，请先添加一行";

        public const string HoleDiameterColorConfigDuplicateTip = "表中有相同的孔直径，请修改后再试";

        public const string AddHoleDiameterColorRowTip = "表中已有直径为8的行，请先修改它的直径再添加";

        public const string Initializing = "正在初始化…";

        public const string Initialized = "初始化完成";

        public const string NoSelection = "请先在CATIA中选择要设置颜色的对象";

        public const string NoDocument = "请先在CATIA中打开零件或产品";
    }

    public static class ResourceIds
    {
        /// <summary>
        /// This is the same text as Messages.Hint.
        /// </summary>
        public const string Notice = "提示";

        public const string ActionHasBeenCancelled = "操作已取消";
    }
}
