/*
 * Holds one library entry's file name, type, specification, thickness and position as settable
 * properties, with no validation, so Position may be null or of any length.
 */
using System;

namespace CatiaAider.Modules.BoltInsertModule.Models
{
    public class NutWasherLibraryRecord
    {
        public string FileName { get; set; }            //文件名

        public string Type { get; set; }                //类型

        public string Specification { get; set; }       //规格

        public double Thickness { get; set; }           //厚度

        public double[] Position { get; set; }          //位置信息
    }
}
