using CatiaAider.Domain.Constant;
using MiniExcelLibs;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace CatiaAider.Modules.ToExcelModule.Service;

/// <summary>
/// One method targets Excel interop worksheets and the other NPOI XSSF workbooks. Both default
/// fillRatio to 0.9.
/// </summary>
public static class ExcelImageHelper
{
    /// <summary>The picture takes fillRatio of the cell's width and height, centred in it.</summary>
    public static void InsertImageToCell(Excel.Worksheet worksheet, int rowIndex, int colIndex, string imagePath, double fillRatio = 0.9)
    {
        var cell = worksheet.Cells[rowIndex, colIndex];
        double width = cell.Width * fillRatio, height = cell.Height * fillRatio;
        worksheet.Shapes.AddPicture(imagePath, Excel.MsoTriState.msoFalse, Excel.MsoTriState.msoTrue,
            (float)(cell.Left + (cell.Width - width) / 2), (float)(cell.Top + (cell.Height - height) / 2), (float)width, (float)height);
    }

    /// <summary>
    /// Sizes the cell (row and col are 0-based) and anchors the picture in it, fillRatio of its width and height,
    /// centred. A .jpg/.jpeg file is stored as JPEG, anything else as PNG.
    /// </summary>
    public static void AddNpoiImage(XSSFWorkbook workbook, ISheet sheet, string imagePath, int row, int col, double columnWidthChars, double rowHeightPoints, double fillRatio = 0.9)
    {
        sheet.SetColumnWidth(col, (int)(columnWidthChars * 256));
        (sheet.GetRow(row) ?? sheet.CreateRow(row)).HeightInPoints = (float)rowHeightPoints;
        var type = Path.GetExtension(imagePath).ToLowerInvariant() is ".jpg" or ".jpeg" ? PictureType.JPEG : PictureType.PNG;
        int picture = workbook.AddPicture(File.ReadAllBytes(imagePath), type);

        // Offsets inside the cell are in EMU: 9525 a pixel (a character is about 7 pixels), 12700 a point.
        int width = (int)(columnWidthChars * 7 * 9525), height = (int)(rowHeightPoints * 12700);
        int dx = (int)(width * (1 - fillRatio) / 2), dy = (int)(height * (1 - fillRatio) / 2);
        var anchor = new XSSFClientAnchor(dx, dy, width - dx, height - dy, col, row, col, row);
        sheet.CreateDrawingPatriarch().CreatePicture(anchor, picture);
    }
}
