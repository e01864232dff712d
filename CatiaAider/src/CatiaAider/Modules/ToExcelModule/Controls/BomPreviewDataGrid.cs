/*
 * A read-only WPF DataGrid whose columns are rebuilt from a list of keys, with an optional
 * header-wrap flag for each position. Cells are bound by indexer to the row value under the column
 * key and pass through a converter that shows DBNull as empty. Header clicks are intercepted to
 * set a custom comparer on the items' default view. The comparer reads each row's DataRow by the
 * column's position and compares numeric strings as numbers, with null and DBNull sorting lowest.
 */
using CatiaAider.Modules.ToExcelModule.Services.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CatiaAider.Modules.ToExcelModule.Controls;

/// <summary>
/// 支持自定义列顺序（列由 ColumnKeys 决定）并可启/禁用列排序的 DataGrid。
/// </summary>
public class BomPreviewDataGrid : DataGrid
{
    #region 依赖属性

    /// <summary>
    /// Each string is both the header text and the indexer key the cells bind to. Replacing the
    /// list clears and rebuilds every column, but changing items inside the same list instance does
    /// not raise the callback.
    /// </summary>
    public static readonly DependencyProperty ColumnKeysProperty =
        DependencyProperty.Register(
            nameof(ColumnKeys),
            typeof(IList<string>),
            typeof(BomPreviewDataGrid),
            new PropertyMetadata(null, OnColumnsChanged));

    public IList<string> ColumnKeys
    {
        get => (IList<string>)GetValue(ColumnKeysProperty);
        set => SetValue(ColumnKeysProperty, value);
    }

    /// <summary>
    /// Matched to ColumnKeys by index; a missing or short list leaves the remaining headers
    /// unwrapped.
    /// </summary>
    public static readonly DependencyProperty WrapHeaderColumnsProperty =
        DependencyProperty.Register(
            nameof(WrapHeaderColumns),
            typeof(IList<bool> ),
            typeof(BomPreviewDataGrid),
            new PropertyMetadata(null, OnWrapChanged));

    public IList<bool> WrapHeaderColumns
    {
        get => (IList<bool>)GetValue(WrapHeaderColumnsProperty);
        set => SetValue(WrapHeaderColumnsProperty, value);
    }

    #endregion

    /// <summary>列键变化时重建列</summary>
    private static void OnColumnsChanged(
      DependencyObject c,
      DependencyPropertyChangedEventArgs e)
    {
        var ctrl = (BomPreviewDataGrid)c;
        // Both property callbacks do a full rebuild, so setting ColumnKeys and then
        // WrapHeaderColumns builds the columns twice.
        ctrl.RebuildColumns();
    }

    /// <summary>表头换行设置变化时重建列</summary>
    private static void OnWrapChanged(
        DependencyObject c,
        DependencyPropertyChangedEventArgs e)
    {
        var ctrl = (BomPreviewDataGrid)c;
        ctrl.RebuildColumns();
    }

    #region 构造

    public BomPreviewDataGrid()
    {
        IsReadOnly = true;               // 保证不可编辑
        CanUserReorderColumns = false;
        IsTabStop = false;
        // Generation must stay off, or columns from the data source would appear alongside the
        // ones built from ColumnKeys.
        AutoGenerateColumns = false;
        HeadersVisibility = DataGridHeadersVisibility.Column;    // 只要列头
        CanUserAddRows = false;          // 自动隐藏 NewItemPlaceholder
        SelectionMode = DataGridSelectionMode.Extended; // 支持 Ctrl / Shift 多选
        SelectionUnit = DataGridSelectionUnit.FullRow; // 整行选择（也可 Cell）
        Focusable = true; // 允许获取键盘焦点
        FocusVisualStyle = null; // 顺便去掉虚线焦点框
    }
    #endregion

    #region 覆写：创建列

    private void RebuildColumns()
    {
        // Clearing comes before the null check, so a null key list leaves the grid with no columns
        // rather than stale ones.
        Columns.Clear();
        if (ColumnKeys == null) return;

        for (int i = 0; i < ColumnKeys.Count; i++)
        {
            var key = ColumnKeys[i];
            // Example: three keys with flags [true] give wrap=true for column 0 and false for
            // columns 1 and 2, because i < Count fails for them.
            bool wrap = WrapHeaderColumns != null &&
                          i < WrapHeaderColumns.Count &&
                          WrapHeaderColumns[i];
            Columns.Add(CreateColumn(key, i, wrap));
        }
    }

   /// <summary>
   /// Each column gets its own template: its cells read the row's value under the column key.
   /// </summary>
   private static DataTemplate CreateTemplate(bool isImage, string key)
   {
       var dt   = new DataTemplate();          // 相比 XAML，省去 XamlReader.Parse 次次解析
       var tb   = new FrameworkElementFactory(typeof(TextBlock));

       if (isImage)
       {
           // The path "[key]" uses the row's indexer, so on a DataRowView it reads the column with
           // that name.
           tb.SetBinding(TextBlock.TextProperty,
               new Binding("[" + key + "]") { Converter = BoolImageConverter.Regular });
           // The same value negated by the Inverted converter drives UseLayoutRounding: a true
           // cell value sets it to false, and non-bool values pass through unchanged.
           tb.SetBinding(TextBlock.UseLayoutRoundingProperty,
               new Binding("[" + key + "]") { Converter = BoolImageConverter.Inverted });
           tb.SetValue(ToolTipService.PlacementProperty, PlacementMode.Mouse);
       }
       else
       {
           // Plain columns use only the Regular converter, which turns DBNull into null so the
           // cell shows nothing.
           tb.SetBinding(TextBlock.TextProperty, 
               new Binding("[" + key + "]") { Converter = BoolImageConverter.Regular });
       }
       dt.VisualTree = tb;
       return dt;
   }
   
    private static DataGridColumn CreateColumn(string key, int idx, bool wrap)
    {
        // SortMemberPath is what lets a template column accept header clicks for sorting; the
        // actual ordering is decided in OnSorting.
        var col = new DataGridTemplateColumn
        {
            Header      = key,
            SortMemberPath = key,
            HeaderTemplate = new DataTemplate
            {
                VisualTree = NewTbFactory(wrap, key)
            },
            CellTemplate = CreateTemplate(key == ExcelProperty.DrawingColumnKey, key)
        };
        return col;

        static FrameworkElementFactory NewTbFactory(bool? wrap, string key)
        {
            var f = new FrameworkElementFactory(typeof(TextBlock));
            // An empty Binding binds to the header's DataContext, which is the Header value, i.e.
            // the key.
            f.SetBinding(TextBlock.TextProperty, new Binding());
            f.SetValue(TextBlock.PaddingProperty, new Thickness(2));
            if (key == ExcelProperty.DrawingColumnKey)
            {
                f.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);  // 单元格内容溢出使用Ellipsis显示
            }
            else
            {
                // The wrap argument comes from a plain bool, so the null branch is never taken
                // here. The drawing column skips this and trims with an ellipsis instead.
                f.SetValue(TextBlock.TextWrappingProperty, wrap is null ? TextWrapping.NoWrap :
                    (wrap is true ? TextWrapping.Wrap : TextWrapping.NoWrap));
            }

            f.SetValue(TextBlock.FontSizeProperty, 12.0);
            f.SetValue(TextBlock.FontFamilyProperty, new FontFamily("微软雅黑"));
            f.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            return f;
        }
    }
    #endregion

    #region 表头左键单击时取消排序

    /// <summary>用自定义比较器接管列排序</summary>
    protected override void OnSorting(DataGridSortingEventArgs e)
    {
        // 拿到目标 ListCollectionView
        if (CollectionViewSource.GetDefaultView(ItemsSource) is not ListCollectionView lcv) return;

        // 用自定义 IComparer 强行指定排序语义
        var col = e.Column;
        // The position in Columns is passed on as the DataRow column index, so the comparer is
        // correct only if ColumnKeys order matches the table's column order.
        var index = this.Columns.IndexOf(col);
        // A column with no direction yet (null) or Descending becomes Ascending; only Ascending
        // flips to Descending. So the first click sorts ascending.
        var dir = col.SortDirection == ListSortDirection.Ascending
                  ? ListSortDirection.Descending
                  : ListSortDirection.Ascending;

        // 更新列头的排序方向
        col.SortDirection = col.SortDirection == ListSortDirection.Ascending
                           ? ListSortDirection.Descending
                           : ListSortDirection.Ascending;

        // 核心排序语义
        lcv.CustomSort = new ColumnSortComparer(index, dir);

        // 取消默认排序行为（否则就冲突了）
        e.Handled = true;
    }

    /// <summary>
    /// 按列排序的比较器：数值按大小比较，null（DBNull.Value）视为最小值，两个都为空时视为相等。
    /// </summary>
    private sealed class ColumnSortComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Position in the DataRow; -1 makes every row read as null, so all rows compare equal.
        /// </summary>
        private readonly int _keyIdx;
        /// <summary>升序为 1，降序为 -1</summary>
        private readonly int _dir;

        public ColumnSortComparer(int keyIdx, ListSortDirection dir)
        {
            // The sign is multiplied into every result, so descending just negates the ascending
            // order.
            _keyIdx = keyIdx; _dir = dir == ListSortDirection.Ascending ? 1 : -1;
        }

        /// <summary>对可空数值进行排序，两个空值视为相等</summary>
        /// <returns>DBNull会被当作null处理 -- 最小值 -- 类似SQL中的排序行为。两个都为null时返回 0</returns>
        public int Compare(object? x, object? y)
        {
            // Anything that is not a DataRowView reads as null and therefore sorts with the empty
            // values.
            var p1 = LibRunner(x, _keyIdx);
            var p2 = LibRunner(y, _keyIdx);

            /* ── 兜底：如果两个都是 null，直接认相等 ── */
            if ((p1 is null or DBNull) &&
                (p2 is null or DBNull))
                return 0;

            var a = (p1 is DBNull) ? null : p1;
            var b = (p2 is DBNull) ? null : p2;

            /* null 最小 —— 类似 SQL 的排序行为 */
            if (a is null && b is null) return 0;
            // Ascending (_dir=1) returns -1, so nulls come first; descending returns 1, so they
            // move to the end.
            if (a is null) return -_dir;
            if (b is null) return _dir;

            return _dir * CompareValues(a, b);
        }

        /// <summary>读取行中指定列的原始值</summary>
        private static object? LibRunner(object? row, int idx)
        {
            // A null or non-row item returns null before the indexer is touched.
            if (row is not DataRowView d || idx == -1) return null;
            // 直接读原始值（保持 DBNull / null）
            return d.Row[idx];
        }

        /// <summary>数值字符串按 double 比较，其余按文本比较</summary>
        private static int CompareValues(object a, object b)
        {
            // 数值字符串 → double 比
            if (double.TryParse(a.ToString(), NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out var da) &&
                double.TryParse(b.ToString(), NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out var db))
                return Math.Sign(da - db);

            // Numeric parsing uses the invariant culture, so "1,200" vs "950" compares 1200 to 950
            // and returns 1. If either value fails to parse, both are compared as strings with
            // Comparer.Default.
            return Comparer.Default.Compare(a.ToString(), b.ToString());
        }
    }
    #endregion

    /// <summary>单元格值转换器，DBNull 显示为空</summary>
    private sealed class BoolImageConverter : IValueConverter
    {
        /// <summary>
        /// Two shared instances: Regular only maps DBNull to null, while Inverted also negates bool
        /// values.
        /// </summary>
        public static readonly BoolImageConverter Regular = new(false), Inverted = new(true);
        private readonly bool _inverted;

        private BoolImageConverter(bool u) => _inverted = u;

        public object Convert(object c, Type e, object g, CultureInfo o)
        {
            // DBNull becomes null so the cell shows empty instead of DBNull's text; the inverted one flips a flag.
            return c is DBNull ? null : _inverted && c is bool b ? !b : c;
        }

        public object ConvertBack(object c, Type e, object g, CultureInfo o)
        {
            // Returns the value unchanged; the grid is read-only, so nothing is written back.
            return c;
        }

        /// <summary>由字节数组创建位图</summary>
        static BitmapImage CreateBitmapFromBytes(byte[] bytes)
        {
            // The property pattern rejects both null and empty arrays, and both return null.
            if (bytes is { Length: > 0 })
            {
                using var ms = new MemoryStream(bytes);
                var bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the stream can be disposed
                // when the using scope ends. Freeze then makes the bitmap usable from other
                // threads.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();
                return bi;
            }
            return null;
        }

        /// <summary>从文件路径加载位图</summary>
        static BitmapImage GetBitmapFromFile(string path)
        {
            // A missing file returns null instead of throwing; UriKind.Absolute requires the path
            // to be absolute.
            if (File.Exists(path))
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(path, UriKind.Absolute);
                bi.EndInit();
                bi.Freeze();
                return bi;
            }

            return null;
        }
    }
}
