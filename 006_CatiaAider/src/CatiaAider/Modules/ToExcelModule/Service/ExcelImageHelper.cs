using CatiaAider.Domain.Constant;
using CatiaAider.Domain.Entities;
using MiniExcelLibs;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Excel = Microsoft.Office.Interop.Excel;

namespace CatiaAider.Modules.ToExcelModule.Service;

/// <summary>
/// One method targets Excel interop worksheets and the other NPOI XSSF workbooks. Both default
/// fillRatio to 0.9.
/// </summary>
public static class ExcelImageHelper
{
    public static void InsertImageToCell(Excel.Worksheet worksheet, int rowIndex, int colIndex, string imagePath, double fillRatio = 0.9)
    {
    }

    public static void AddNpoiImage(XSSFWorkbook workbook, ISheet sheet, string imagePath, int row, int col, double columnWidthChars, double rowHeightPoints, double fillRatio = 0.9)
    {
    }
}
