/*
 * Extension methods over CATIA COM objects. Most are thin pass-throughs on a Selection. Others
 * read a product's part number, read the active workbench id, turn a measured centre of gravity
 * into a Vector3, and switch workbench with retries. The reading helpers catch exceptions, write
 * them to the console, and return an empty string or a zero vector instead of throwing.
 * StartCommandEx relies on GetWorkbenchIdEx to confirm that a switch took effect.
 */
using INFITF;
using ProductStructureTypeLib;
using Vanara.PInvoke;
using System;
using System.Numerics;
using System.Threading;

namespace CatiaInterop.Shared.Helpers
{
    /// <summary>
    /// CATIA扩展方法类
    /// </summary>
    public static class CATIAObjectEx
    {
        #region Selection相关扩展方法（无返回值）
        /// <summary>
        /// 清除选择器中的所有选择项（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        public static void ClearEx(this Selection selection) => selection.Clear();

        /// <summary>
        /// 向选择器添加指定元素（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <param name="element">要添加的CATIA对象元素（如Product、Part等，支持object类型兼容）</param>
        public static void AddEx(this Selection selection, object element)
            => selection.Add((AnyObject)element);

        /// <summary>
        /// 从选择器中移除指定索引的元素（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <param name="index">要移除的元素索引（从1开始，CATIA约定）</param>
        public static void RemoveEx(this Selection selection, object index)
            => selection.Remove(Convert.ToInt32(index));

        /// <summary>
        /// 复制选择器中当前选中的元素（扩展方法，对应Ctrl+C）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        public static void CopyEx(this Selection selection) => selection.Copy();

        /// <summary>
        /// 删除选择器中当前选中的元素（扩展方法，对应Delete键）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        public static void DeleteEx(this Selection selection) => selection.Delete();

        /// <summary>
        /// 粘贴剪贴板中的元素到当前选择位置（扩展方法，对应Ctrl+V）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        public static void PasteEx(this Selection selection) => selection.Paste();

        /// <summary>
        /// 按指定格式粘贴元素到当前选择位置（扩展方法，对应Ctrl+Alt+V）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <param name="format">粘贴格式（如"CATPart"、"CATProduct"等）</param>
        public static void PasteSpecialEx(this Selection selection, string format)
            => selection.PasteSpecial(format);

        /// <summary>
        /// 按指定查询条件快速选择元素（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <param name="query">CATIA查询语句（如"Type='Part' and Default!='Product'"）</param>
        public static void SearchEx(this Selection selection, string query)
            => selection.Search(query);
        #endregion

        #region Selection相关扩展方法（带返回值）
        /// <summary>
        /// 获取选择器中当前选中的元素数量（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <returns>选中元素的数量（int类型）</returns>
        public static int GetCountEx(this Selection selection) => selection.Count;

        /// <summary>
        /// 获取选择器中指定索引的选中元素（扩展方法）
        /// </summary>
        /// <param name="selection">CATIA选择器对象</param>
        /// <returns>指定索引的CATIA选中元素（SelectedElement类型）</returns>
        public static SelectedElement ItemEx(this Selection selection, int index)
            => selection.Item(index);
        #endregion
        #region 其他实用扩展方法
        /// <summary>
        /// 获取Product的零件编号（扩展方法，简化读取逻辑）
        /// </summary>
        /// <param name="product">CATIA产品对象</param>
        /// <returns>零件编号（如"Part_001"）；异常时返回空字符串</returns>
        public static string GetPartNumberEx(this Product product)
        {
            // A failure reading PartNumber is written to standard error and becomes an empty
            // string, so callers cannot tell a failure from a blank part number.
            try
            {
                return product.PartNumber;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"获取零件编号失败：{ex.Message}");
                return "";
            }
        }

        /// <summary>
        /// 获取CATIA应用（Application）当前活动工作台的ID（扩展方法，简化获取逻辑）
        /// </summary>
        /// <param name="application">CATIA应用对象（INFITF.Application）</param>
        /// <returns>工作台ID（如"CATAssemblyBench"表示当前处于装配工作台）；
        /// 若未激活任何工作台或调用失败，返回空字符串""</returns>
        public static string GetWorkbenchIdEx(this INFITF.Application application)
        {
            // A null application or a null id both short-circuit to "" through ?. and ??; only an
            // exception thrown by GetWorkbenchId reaches the catch.
            try
            {
                // 获取当前活动工作台的ID
                return application?.GetWorkbenchId() ?? "";
            }
            catch (Exception ex)
            {
                Console.WriteLine("[CATIAObjectEx.GetWorkbenchIdEx] 获取工作台ID失败: " + ex.Message);
                return ""; // 异常时返回空字符串，避免崩溃
            }
        }
        /// <summary>
        /// 提取测量对象的COG并转换为Vector3
        /// </summary>
        /// <param name="measurable">测量对象</param>
        /// <returns>转换后的浮点型坐标向量</returns>
        public static System.Numerics.Vector3 GetCOGEx(this SPATypeLib.Measurable measurable)
        {
            object[] centerOfGravity = new object[3];
            measurable.GetCOG(centerOfGravity);
            return VectorFromObject(centerOfGravity);
        }

        /// <summary>
        /// 从对象数组创建Vector3
        /// </summary>
        /// <param name="objects">对象数组</param>
        /// <returns>转换后的向量</returns>
        public static System.Numerics.Vector3 VectorFromObject(object[] objects, int initIndex = 0)
        {
            // Reads the three consecutive elements starting at initIndex and narrows each double
            // to float; for example, {1.5, 2.0, 3.25} with initIndex 0 gives (1.5, 2, 3.25). A
            // short array, an index past the end or an element that cannot convert lands in the
            // catch and yields the zero vector, which looks the same as a real origin.
            try
            {
                return new System.Numerics.Vector3((float)Convert.ToDouble(objects[initIndex]), (float)Convert.ToDouble(objects[initIndex+1]), (float)Convert.ToDouble(objects[initIndex+2]));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Object数组转换Vector3失败{ex.Message}");
                return new System.Numerics.Vector3();
            }
        }

        /// <summary>
        /// 通过CATIA COM接口打开指定工作台（扩展方法）
        /// </summary>
        /// <param name="app">CATIA Application实例</param>
        /// <param name="command">打开工作台命令（如"CATAssemblyBench"）</param>
        public static void StartCommandEx(this INFITF.Application app, string command)
        {
            // The post-decrement test runs the loop body exactly 10 times, printing remaining
            // counts 9 down to 0.
            int Retry_Times = 10;
            bool isStartCatiaWBSuccess = false;
            // 循环尝试加载工作台（最多10次）
            while (Retry_Times-- > 0)
            {
                Console.WriteLine($"正在加载工作台：{command}，剩余尝试次数: {Retry_Times}...");
                // A try where StartCommand returns sleeps about 2 s in total (0.5 s before, 1 s to
                // settle, 0.5 s after). A try where it throws sleeps about 1 s, because the settle
                // wait is skipped. Ten failed tries therefore sleep between 10 s and 20 s.
                Thread.Sleep(500);
                try
                {
                    // 启动工作台命令
                    app.StartCommand(command);
                    // 等待工作台切换完成（CATIA切换模块需要时间）
                    Thread.Sleep(1000);

                    // 检查当前工作台是否为目标工作台
                    if (app.GetWorkbenchIdEx() == command)
                    {
                        // The id must equal the command string exactly, so success is detected
                        // only for commands whose text is also the workbench id.
                        Console.WriteLine($"成功切换到工作台:{command}");
                        isStartCatiaWBSuccess = true;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"加载工作台失败: {ex.Message}");
                }

                Thread.Sleep(500);
            }

            // 加载失败则输出错误信息

            if (!isStartCatiaWBSuccess)
            {
                // Failure is only reported on standard error and the method returns normally;
                // callers who need to know must check GetWorkbenchIdEx themselves.
                Console.Error.WriteLine($"工作台{command}加载失败，无法继续操作！");
            }
        }

        #endregion
    }
}
