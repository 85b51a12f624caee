// Stand-in for DevExpress's spreadsheet export (DevExpress.Export.Xl): the sheets, columns, rows
// and cells the code writes go into an .xlsx through the served EPPlus package.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat { Xlsx, Xls, Csv }

    public static class XlExport
    {
        /// <summary>Only .xlsx is written; other formats give no exporter.</summary>
        public static IXlExporter CreateExporter(XlDocumentFormat format)
        {
            return format == XlDocumentFormat.Xlsx ? new XlExporter() : null;
        }
    }

    public interface IXlExporter
    {
        IXlDocument CreateDocument(Stream stream);
    }

    public class XlDocumentOptions
    {
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
    }

    public interface IXlDocument : IDisposable
    {
        XlDocumentOptions Options { get; }
        IXlSheet CreateSheet();
    }

    public interface IXlSheet : IDisposable
    {
        string Name { get; set; }
        IXlColumn CreateColumn();
        IXlRow CreateRow();
    }

    public interface IXlColumn : IDisposable
    {
        float WidthInCharacters { get; set; }
    }

    public interface IXlRow : IDisposable
    {
        IXlCell CreateCell();
    }

    public interface IXlCell : IDisposable
    {
        object Value { get; set; }
        void ApplyFormatting(XlCellFormatting formatting);
    }

    public class XlColor
    {
        public Color Color { get; private set; }
        public static XlColor FromArgb(int red, int green, int blue) => new XlColor { Color = Color.FromArgb(red, green, blue) };
    }

    public class XlFill
    {
        public XlColor BackColor { get; private set; }
        public static XlFill SolidFill(XlColor color) => new XlFill { BackColor = color };
    }

    public class XlCellFormatting
    {
        public XlFill Fill { get; set; }
    }

    internal class XlExporter : IXlExporter
    {
        public IXlDocument CreateDocument(Stream stream) => new XlDocument(stream);
    }

    /// <summary>The workbook is written to the stream when the document is disposed.</summary>
    internal class XlDocument : IXlDocument
    {
        private readonly Stream stream;
        private readonly ExcelPackage package = new ExcelPackage();

        public XlDocument(Stream stream) { this.stream = stream; }

        public XlDocumentOptions Options { get; } = new XlDocumentOptions();

        public IXlSheet CreateSheet() => new XlSheet(package.Workbook.Worksheets.Add("Sheet" + (package.Workbook.Worksheets.Count + 1)));

        public void Dispose()
        {
            if (package.Workbook.Worksheets.Count > 0)
                package.SaveAs(stream);
            package.Dispose();
            stream.Dispose();
        }
    }

    internal class XlSheet : IXlSheet
    {
        private readonly ExcelWorksheet sheet;
        private int columns, rows;

        public XlSheet(ExcelWorksheet sheet) { this.sheet = sheet; }

        public string Name { get => sheet.Name; set => sheet.Name = value; }
        public IXlColumn CreateColumn() => new XlColumn(sheet.Column(++columns));
        public IXlRow CreateRow() => new XlRow(sheet, ++rows);
        public void Dispose() { }
    }

    internal class XlColumn : IXlColumn
    {
        private readonly ExcelColumn column;
        public XlColumn(ExcelColumn column) { this.column = column; }
        public float WidthInCharacters { get => (float)column.Width; set => column.Width = value; }
        public void Dispose() { }
    }

    internal class XlRow : IXlRow
    {
        private readonly ExcelWorksheet sheet;
        private readonly int row;
        private int cells;
        public XlRow(ExcelWorksheet sheet, int row) { this.sheet = sheet; this.row = row; }
        public IXlCell CreateCell() => new XlCell(sheet.Cells[row, ++cells]);
        public void Dispose() { }
    }

    internal class XlCell : IXlCell
    {
        private readonly ExcelRange cell;
        public XlCell(ExcelRange cell) { this.cell = cell; }
        public object Value { get => cell.Value; set => cell.Value = value; }

        public void ApplyFormatting(XlCellFormatting formatting)
        {
            if (formatting?.Fill?.BackColor == null)
                return;
            cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
            cell.Style.Fill.BackgroundColor.SetColor(formatting.Fill.BackColor.Color);
        }

        public void Dispose() { }
    }
}
