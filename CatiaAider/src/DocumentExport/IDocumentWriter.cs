using System;
using System.Collections.Generic;

namespace DocumentExport
{
    /// <summary>
    /// 表格数据写入接口
    /// </summary>
    internal interface IDocumentWriter
    {
        /// <summary>
        /// 文件名
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// 获取各工作表的数据
        /// </summary>
        /// <returns>工作表名称及其行数据</returns>
        List<Tuple<string, List<Dictionary<string, object>>>> GetEntries();

        /// <summary>
        /// 设置各工作表的数据
        /// </summary>
        /// <param name="entries">工作表名称及其行数据</param>
        void SetEntries(List<Tuple<string, List<Dictionary<string, object>>>> entries);

        /// <summary>
        /// 保存数据
        /// </summary>
        void Save();
    }
}
