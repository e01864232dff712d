/*
 * Holds the state a drawing view binds to: settings for balloon leader lines, a drawing table's
 * height and column widths, and a grid of BOM rows, plus slots for the commands that act on them.
 * Every property wraps a backing field, and each setter stores through the base class Set method
 * rather than assigning directly. FinalAction calls CreateGridCommands before the base
 * FinalAction, so that setup happens ahead of the base step. PartRecord is a private holder that
 * pairs a part number with an attribute map and a count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using Prism.Commands;

namespace CatiaAider.Modules.DrawingModule.ViewModels
{
    public partial class  ModifyDrawingViewModel : MyBindableBase
    {
        /// <summary>
        /// None of these commands is initialized in its declaration, and each has a public setter.
        /// The DelegateCommand&lt;DataGrid&gt; ones receive a DataGrid as their parameter, while
        /// the plain DelegateCommand ones take no parameter.
        /// </summary>
        public DelegateCommand CreateCADBalloonCommand { get; set; }
        public DelegateCommand OpenBallonTemplateCommand { get; set; }
        public DelegateCommand<DataGrid> ResortIndexCommand { get; set; }
        public DelegateCommand DrawGridCommand { get; set; }
        public DelegateCommand <DataGrid >RemoveItemFromGridCommand { get; set; }
        public DelegateCommand<DataGrid> GetGridDataFromTreeCommand { get; set; }
        public DelegateCommand CreateDrawingTableCommand { get; set; }
        public DelegateCommand ExportTableToActiveExcelCommand { get; set; }
        public DelegateCommand ExportTableToFileCommand { get; set; }
        public DelegateCommand<DataGrid> SelectBomForDataGridCommand { get; set; }
        public DelegateCommand<DataGrid> ReadBomFromActiveExcelCommand { get; set; }
        public DelegateCommand<DataGrid> ClearBomCommand { get; set; }
        public DelegateCommand ResortComponentCommand { get; set; }
        public DelegateCommand ScaleComponentCommand { get; set; }
        public DelegateCommand CreateBalloonCommand { get; set; }
        public DelegateCommand<DataGrid> UpdateBomCommand { get; set; }


        /// <summary>
        /// Defaults to true, so a freshly created view model starts with this option on.
        /// </summary>
        bool _isForwardDetailTable = true;

        public bool IsForwardDetailTable
        {
            get => _isForwardDetailTable;
            set => Set(ref _isForwardDetailTable, value);
        }

        /// <summary>
        /// Starts with five format labels: two .mcr block-table kinds, .xlsx, .xls and .txt. The
        /// setter replaces the whole collection, so a binding sees the new list only through the
        /// Set notification, not through item changes.
        /// </summary>
        ObservableCollection<string> _gridTypes = new ObservableCollection<string>
        {
            "二维机械图块表格（.mcr）",
            "二维标题块表格（.mcr）",
            "Excel表格（.xlsx）",
            "Excel表格（.xls）",
            "文本表（.txt）"
        };

        public ObservableCollection<string> GridTypes
        {
            get => _gridTypes;
            set => Set(ref _gridTypes, value);
        }

        int _carLineCircleRadius = 5; //默认半径5
        /// <summary>
        /// 引线与实体相交处的圆圈半径
        /// </summary>
        public int CarLineCircleRadius
        {
            get => _carLineCircleRadius;
            set => Set(ref _carLineCircleRadius, value);
        }

        string _selectedCarLineStyle="自动偏离";
        public string SelectedCarLineStyle
        {
            get => _selectedCarLineStyle;
            set => Set(ref _selectedCarLineStyle, value);
        }

        /// <summary>
        /// R, G and B each default to 30, which is 1E in hex, so together they match the default
        /// CarLineColor "#1E1E1E". Nothing in this class keeps the four values in step when one of
        /// them changes.
        /// </summary>
        int _carLineColorR=30;

        public int CarLineColorR
        {
            get => _carLineColorR;
            set => Set(ref _carLineColorR, value);
        }
        int _carLineColorG=30;

        public int CarLineColorG
        {
            get => _carLineColorG;
            set => Set(ref _carLineColorG, value);
        }
        int _carLineColorB=30;

        public int CarLineColorB
        {
            get => _carLineColorB;
            set => Set(ref _carLineColorB, value);
        }




        string _carLineColor = "#1E1E1E";
        /// <summary>
        /// 气泡线颜色
        /// </summary>
        public string CarLineColor
        {
            get => _carLineColor;
            set => Set(ref _carLineColor, value);
        }

        int _carLineFontSize=6;  //气泡内字体大小
        public int CarLineFontSize
        {
            get => _carLineFontSize;
            set => Set(ref _carLineFontSize, value);
        }

        /// <summary>
        /// Defaults to 0 and is an int, so only whole-number offsets can be held.
        /// </summary>
        int _outerDistanceOfView;
        /// <summary>
        /// 气泡外侧线段偏离实体边框（越大越远）
        /// </summary>
        public int OuterDistanceOfView
        {
            get => _outerDistanceOfView;
            set => Set(ref _outerDistanceOfView, value);
        }



        /// <summary>
        /// Held as a string and left null by default, so any code that uses it must handle null and
        /// parse the text to a number.
        /// </summary>
        string _distanceBeishu ;
        /// <summary>
        /// 气泡之间间距倍数（气泡大小的倍数）
        /// </summary>
        public string DistanceBeishu
        {
            get => _distanceBeishu;
            set => Set(ref _distanceBeishu, value);
        }


    /// <summary>
    /// Each entry is one row as a string-to-string map. The collection starts empty, and assigning
    /// a new collection through the setter swaps the instance the grid is bound to rather than
    /// editing the old rows.
    /// </summary>
    ObservableCollection<IDictionary<string, string>> _gridList = new ObservableCollection<IDictionary<string, string>>();

        public ObservableCollection<IDictionary<string, string>> GridList
        {
            get => _gridList;
            set => Set(ref _gridList, value);
        }
        /// <summary>
        /// Both layout flags default to true and are stored separately, so nothing here stops both
        /// being on or both being off.
        /// </summary>
        bool _isBallLineLayout = true;

        public bool IsBallLineLayout
        {
            get => _isBallLineLayout;
            set => Set(ref _isBallLineLayout, value);
        }

        bool _isBallCircleLayout = true;

        public bool IsBallCircleLayout
        {
            get => _isBallCircleLayout;
            set => Set(ref _isBallCircleLayout, value);
        }

        /// <summary>
        /// 零件气泡标记比例
        /// </summary>
        int _componentScale = 150;

        /// <summary>
        /// Defaults to 150.
        /// </summary>
        public int ComponentScale
        {
            get => _componentScale;
            set => Set(ref _componentScale, value);
        }

        /// <summary>
        /// Starts null until a path is assigned.
        /// </summary>
        string _excelPath;

        public string ExcelPath
        {
            get => _excelPath;
            set => Set(ref _excelPath, value);
        }


        /// <summary>
        /// Defaults to false and is not derived from GridList, so it changes only when something
        /// assigns it.
        /// </summary>
        bool _isHaveBOMData;

        public bool IsHaveBOMData
        {
            get => _isHaveBOMData;
            set => Set(ref _isHaveBOMData, value);
        }

        /// <summary>
        /// Defaults to true, while IsHeaderFromSelectedCell defaults to false. They are separate
        /// fields, so any either-or behaviour between them comes from the bindings, not from this
        /// class.
        /// </summary>
        bool _isHeaderFromFirstRow=true;
        /// <summary>
        /// 关键字从第1行开始
        /// </summary>
        public bool IsHeaderFromFirstRow
        {
            get => _isHeaderFromFirstRow;
            set => Set(ref _isHeaderFromFirstRow, value);
        }
        bool _isHeaderFromSelectedCell;

        public bool IsHeaderFromSelectedCell
        {
            get => _isHeaderFromSelectedCell;
            set => Set(ref _isHeaderFromSelectedCell, value);
        }

        /// <summary>
        /// The table height and the seven column widths are strings tagged with NumberRule and
        /// NotEmptyRule, each built with null. All of them start null, and code that uses them must
        /// still parse the text to numbers.
        /// </summary>
        string _drawingTableMinHight;
        [NumberRule(null), NotEmptyRule(null)]
        public string DrawingTableMinHight
        {
            get => _drawingTableMinHight;
            set => Set(ref _drawingTableMinHight, value);
        }

        /// <summary>
        /// Widths 1 through 7 repeat the same pattern. The order of the two rule attributes differs
        /// between properties, but each one still declares the same pair of rules.
        /// </summary>
        string _drawingTableColumnWidth1;
        [NotEmptyRule(null), NumberRule(null)]
        public string DrawingTableColumnWidth1
        {
            get => _drawingTableColumnWidth1;
            set => Set(ref _drawingTableColumnWidth1, value);
        }
        string _drawingTableColumnWidth2;
        [NotEmptyRule(null), NumberRule(null)]
        public string DrawingTableColumnWidth2
        {
            get => _drawingTableColumnWidth2;
            set => Set(ref _drawingTableColumnWidth2, value);
        }
        string _drawingTableColumnWidth3;
        [NumberRule(null), NotEmptyRule(null)]
        public string DrawingTableColumnWidth3
        {
            get => _drawingTableColumnWidth3;
            set => Set(ref _drawingTableColumnWidth3, value);
        }
        string _drawingTableColumnWidth4;
        [NumberRule(null), NotEmptyRule(null)]
        public string DrawingTableColumnWidth4
        {
            get => _drawingTableColumnWidth4;
            set => Set(ref _drawingTableColumnWidth4, value);
        }
        string _drawingTableColumnWidth5;
        [NotEmptyRule(null), NumberRule(null)]
        public string DrawingTableColumnWidth5
        {
            get => _drawingTableColumnWidth5;
            set => Set(ref _drawingTableColumnWidth5, value);
        }
        string _drawingTableColumnWidth6;
        [NotEmptyRule(null), NumberRule(null)]
        public string DrawingTableColumnWidth6
        {
            get => _drawingTableColumnWidth6;
            set => Set(ref _drawingTableColumnWidth6, value);
        }
        string _drawingTableColumnWidth7;
        [NumberRule(null), NotEmptyRule(null)]
        public string DrawingTableColumnWidth7
        {
            get => _drawingTableColumnWidth7;
            set => Set(ref _drawingTableColumnWidth7, value);
        }


        /// <summary>
        /// CreateGridCommands runs first, so its setup is finished before the base FinalAction
        /// runs. Swapping the two calls would run the base step before that setup.
        /// </summary>
        public override void FinalAction()
        {
            CreateGridCommands();
            base.FinalAction();
        }

        /// <summary>
        /// The constructor does not set Count, so a new record starts at 0 until someone assigns
        /// it. The attributes dictionary is kept as the same reference that was passed in, so later
        /// changes to that map show up through Attributes.
        /// </summary>
        private class PartRecord
        {
            public PartRecord(string partNumber, Dictionary<string, string> attributes)
            {
                PartNumber = partNumber;
                Attributes = attributes;
            }

            public int Count { get; set; }

            public string PartNumber { get; set; }

            public Dictionary<string, string> Attributes { get; set; }
        }
    }
}
