// Stand-in for Excel's Range, its formats and WorksheetFunction: the cells are those of a ClosedXML worksheet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Holds Range's own Range[...] property, which C# cannot declare on the class of that name.</summary>
    public abstract class RangeBase
    {
        public Accessor Range => new Accessor((a, b) => ((Range)this).Relative(a, b));
    }

    public class Range : RangeBase
    {
        internal readonly Worksheet Worksheet;
        internal readonly IXLRange XlRange;

        /// <summary>Set on the Range that Rows gives, whose Count is its number of rows.</summary>
        private bool byRows;

        internal Range(Worksheet worksheet, IXLRange range)
        {
            Worksheet = worksheet;
            XlRange = range;
        }

        private IXLRangeAddress Address => XlRange.RangeAddress;
        public int Row => Address.FirstAddress.RowNumber;
        /// <summary>Late-bound calls reach members whatever their case, as they do through COM.</summary>
        public int row => Row;
        public int Column => Address.FirstAddress.ColumnNumber;
        public Range Rows => new Range(Worksheet, XlRange) { byRows = true };
        public Range Cells => this;
        public int Count => byRows ? XlRange.RowCount() : XlRange.RowCount() * XlRange.ColumnCount();
        public Range EntireColumn => new Range(Worksheet, Worksheet.Sheet.Range(1, Column, XLHelper.MaxRowNumber, Address.LastAddress.ColumnNumber));
        public Worksheet Parent => Worksheet;

        /// <summary>Rows[...] and Columns[...]: an address on the sheet, or a cell by its position.</summary>
        public Range this[object RowIndex, object ColumnIndex = null] => RowIndex is string
            ? Worksheet.Resolve(RowIndex, null)
            : Cell(Convert.ToInt32(RowIndex), ColumnIndex == null || ColumnIndex is Missing ? 1 : Convert.ToInt32(ColumnIndex));

        internal Range Cell(int row, int column) => new Range(Worksheet, Worksheet.Sheet.Cell(Row + row - 1, Column + column - 1).AsRange());

        internal Range Span(Range other) => new Range(Worksheet, Worksheet.Sheet.Range(
            Math.Min(Row, other.Row), Math.Min(Column, other.Column),
            Math.Max(Address.LastAddress.RowNumber, other.Address.LastAddress.RowNumber),
            Math.Max(Address.LastAddress.ColumnNumber, other.Address.LastAddress.ColumnNumber)));

        /// <summary>An address taken relative to this range's top-left cell, as Range.Range does.</summary>
        internal Range Relative(object cell1, object cell2)
        {
            Range Shift(object cell)
            {
                if (cell is Range given) return given;
                IXLRange local = Worksheet.Sheet.Range(Convert.ToString(cell).Replace("$", ""));
                return new Range(Worksheet, Worksheet.Sheet.Range(
                    local.RangeAddress.FirstAddress.RowNumber + Row - 1, local.RangeAddress.FirstAddress.ColumnNumber + Column - 1,
                    local.RangeAddress.LastAddress.RowNumber + Row - 1, local.RangeAddress.LastAddress.ColumnNumber + Column - 1));
            }
            Range first = Shift(cell1);
            return cell2 == null || cell2 is Missing ? first : first.Span(Shift(cell2));
        }

        public Accessor Offset => new Accessor((r, c) => new Range(Worksheet, Worksheet.Sheet.Range(
            Row + ToInt(r), Column + ToInt(c), Address.LastAddress.RowNumber + ToInt(r), Address.LastAddress.ColumnNumber + ToInt(c))));

        private static int ToInt(object value) => value == null || value is Missing ? 0 : Convert.ToInt32(value);

        /// <summary>Ctrl+arrow from the first cell: to the edge of the filled block, or to the next filled cell.</summary>
        public EndAccessor End => new EndAccessor(this);

        public class EndAccessor
        {
            private readonly Range range;
            internal EndAccessor(Range range) { this.range = range; }

            public Range this[XlDirection Direction]
            {
                get
                {
                    int dr = Direction == XlDirection.xlDown ? 1 : Direction == XlDirection.xlUp ? -1 : 0;
                    int dc = Direction == XlDirection.xlToRight ? 1 : Direction == XlDirection.xlToLeft ? -1 : 0;
                    IXLWorksheet sheet = range.Worksheet.Sheet;
                    int r = range.Row, c = range.Column;
                    bool Inside(int row, int column) => row >= 1 && column >= 1 && row <= XLHelper.MaxRowNumber && column <= XLHelper.MaxColumnNumber;
                    bool Filled(int row, int column) => !sheet.Cell(row, column).IsEmpty();
                    if (Filled(r, c) && Inside(r + dr, c + dc) && Filled(r + dr, c + dc))
                    {
                        while (Inside(r + dr, c + dc) && Filled(r + dr, c + dc)) { r += dr; c += dc; }
                    }
                    else
                    {
                        int lastRow = sheet.LastRowUsed()?.RowNumber() ?? 0, lastColumn = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
                        do { r += dr; c += dc; }
                        while (Inside(r + dr, c + dc) && !Filled(r, c) && (r <= lastRow || dr <= 0) && (c <= lastColumn || dc <= 0));
                        if (!Filled(r, c)) { r = dr > 0 ? XLHelper.MaxRowNumber : dr < 0 ? 1 : r; c = dc > 0 ? XLHelper.MaxColumnNumber : dc < 0 ? 1 : c; }
                    }
                    return new Range(range.Worksheet, sheet.Cell(r, c).AsRange());
                }
            }
        }

        /// <summary>One cell's value, or a 1-based object[,] for a block, as Excel gives them.</summary>
        public dynamic Value
        {
            get
            {
                if (Count == 1) return ToObject(XlRange.FirstCell());
                int rows = XlRange.RowCount(), columns = XlRange.ColumnCount();
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                for (int r = 1; r <= rows; r++)
                    for (int c = 1; c <= columns; c++)
                        values[r, c] = ToObject(XlRange.Cell(r, c));
                return values;
            }
            set
            {
                if (value is object[,] block)
                {
                    int r0 = block.GetLowerBound(0), c0 = block.GetLowerBound(1);
                    for (int r = 0; r < Math.Min(XlRange.RowCount(), block.GetLength(0)); r++)
                        for (int c = 0; c < Math.Min(XlRange.ColumnCount(), block.GetLength(1)); c++)
                            SetCell(XlRange.Cell(r + 1, c + 1), block[r + r0, c + c0]);
                }
                else
                {
                    foreach (IXLCell cell in XlRange.Cells()) SetCell(cell, value);
                }
            }
        }

        /// <summary>
        /// Value2 is the same as Value here, so a date cell reads back as a DateTime, while Excel's
        /// Value2 gives dates as serial numbers.
        /// </summary>
        public dynamic Value2 { get => Value; set => Value = value; }

        internal static object ToObject(IXLCell cell)
        {
            XLCellValue value = cell.Value;
            switch (value.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return value.GetBoolean();
                case XLDataType.Number: return value.GetNumber();
                case XLDataType.Text: return value.GetText();
                case XLDataType.DateTime: return value.GetDateTime();
                case XLDataType.TimeSpan: return value.GetTimeSpan().TotalDays;
                // Every error kind gives this one code here, while Excel gives each error, such as
                // #N/A or #DIV/0!, its own code.
                default: return -2146826273; // Excel's error value, as CVErr(xlErrValue)
            }
        }

        private static void SetCell(IXLCell cell, object value)
        {
            switch (value)
            {
                case null: cell.Clear(XLClearOptions.Contents); break;
                case string text when text.StartsWith("="): cell.FormulaA1 = text; break;
                // Excel stores a text that reads as a number as that number.
                case string text when double.TryParse(text, System.Globalization.NumberStyles.Float, null, out double number): cell.Value = number; break;
                case string text: cell.Value = text; break;
                case bool flag: cell.Value = flag; break;
                case DateTime date: cell.Value = date; break;
                default: cell.Value = Convert.ToDouble(value); break;
            }
        }

        public string FormulaR1C1
        {
            get => XlRange.FirstCell().FormulaR1C1;
            set { foreach (IXLCell cell in XlRange.Cells()) cell.FormulaR1C1 = value; }
        }

        public object NumberFormat
        {
            get => XlRange.FirstCell().Style.NumberFormat.Format;
            set => XlRange.Style.NumberFormat.Format = Convert.ToString(value);
        }

        /// <summary>
        /// Reading gives null here, unlike Excel, which gives the alignment constant; on setting,
        /// any value but xlRight or xlCenter means left.
        /// </summary>
        public object HorizontalAlignment
        {
            get => null;
            set => XlRange.Style.Alignment.Horizontal = (Constants)Convert.ToInt32(value) == Constants.xlRight ? XLAlignmentHorizontalValues.Right
                : (Constants)Convert.ToInt32(value) == Constants.xlCenter ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left;
        }

        /// <summary>
        /// Reading gives null, unlike Excel; on setting, any value but xlTop or xlCenter means
        /// bottom.
        /// </summary>
        public object VerticalAlignment
        {
            get => null;
            set => XlRange.Style.Alignment.Vertical = (Constants)Convert.ToInt32(value) == Constants.xlTop ? XLAlignmentVerticalValues.Top
                : (Constants)Convert.ToInt32(value) == Constants.xlCenter ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
        }

        public object WrapText { get => XlRange.Style.Alignment.WrapText; set => XlRange.Style.Alignment.WrapText = Convert.ToBoolean(value); }
        public Interior Interior => new Interior(XlRange);
        public Font Font => new Font(XlRange);
        public Borders Borders => new Borders(XlRange);

        /// <summary>
        /// ReferenceStyle, External and RelativeTo are ignored, so the address is always a plain A1
        /// one, while Excel honours them.
        /// </summary>
        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1,
            object External = null, object RelativeTo = null)
        {
            bool rowAbsolute = RowAbsolute == null || RowAbsolute is Missing || Convert.ToBoolean(RowAbsolute);
            bool columnAbsolute = ColumnAbsolute == null || ColumnAbsolute is Missing || Convert.ToBoolean(ColumnAbsolute);
            string Cell(IXLAddress a) => (columnAbsolute ? "$" : "") + a.ColumnLetter + (rowAbsolute ? "$" : "") + a.RowNumber;
            return Count == 1 ? Cell(Address.FirstAddress) : Cell(Address.FirstAddress) + ":" + Cell(Address.LastAddress);
        }

        public object Select()
        {
            Worksheet.Activate();
            Worksheet.Selection = this;
            return true;
        }

        public object Activate() => Select();

        /// <summary>
        /// Destination is ignored: the range only goes to the application's clipboard, whereas
        /// Excel, given a destination, copies straight to it.
        /// </summary>
        public object Copy(object Destination = null)
        {
            Worksheet.Parent.Application.Clipboard = this;
            return true;
        }

        /// <summary>Pastes the copied range's values or formats at this range's top-left cell.</summary>
        public object PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone,
            object SkipBlanks = null, object Transpose = null)
        {
            Range source = Worksheet.Parent.Application.Clipboard ?? throw new ExcelException("Nothing was copied");
            IXLRange target = Worksheet.Sheet.Range(Row, Column, Row + source.XlRange.RowCount() - 1, Column + source.XlRange.ColumnCount() - 1);
            // Here xlPasteAll and xlPasteValues both copy values alone, where Excel's xlPasteAll
            // also brings formulas and formats; Operation, SkipBlanks and Transpose are ignored,
            // where Excel applies them.
            if (Paste == XlPasteType.xlPasteFormats)
            {
                for (int r = 1; r <= source.XlRange.RowCount(); r++)
                    for (int c = 1; c <= source.XlRange.ColumnCount(); c++)
                        target.Cell(r, c).Style = source.XlRange.Cell(r, c).Style;
            }
            else
            {
                for (int r = 1; r <= source.XlRange.RowCount(); r++)
                    for (int c = 1; c <= source.XlRange.ColumnCount(); c++)
                    {
                        target.Cell(r, c).Value = source.XlRange.Cell(r, c).Value;
                        if (Paste == XlPasteType.xlPasteValuesAndNumberFormats)
                            target.Cell(r, c).Style.NumberFormat = source.XlRange.Cell(r, c).Style.NumberFormat;
                    }
            }
            return true;
        }

        /// <summary>Fills the destination from this range, formulas keeping their relative references.</summary>
        public object AutoFill(Range Destination, object Type = null)
        {
            // Type is ignored and no series is extended, as Excel's fill can; each destination
            // cell copies the source's first-row cell in the same column, e.g. source from C, cell
            // in E: Cell(1, 5 - 3 + 1) is the source's third column, E.
            foreach (IXLCell cell in Destination.XlRange.Cells())
            {
                IXLCell from = XlRange.Cell(1, cell.Address.ColumnNumber - Column + 1);
                if (from.HasFormula) cell.FormulaR1C1 = from.FormulaR1C1;
                else cell.Value = from.Value;
                cell.Style = from.Style;
            }
            return true;
        }

        /// <summary>
        /// The filter always starts at sheet column 1 and never toggles off, whereas Excel takes
        /// the region around the range and removes an existing filter.
        /// </summary>
        public object AutoFilter()
        {
            int last = Worksheet.Sheet.LastRowUsed()?.RowNumber() ?? Row;
            int lastColumn = Worksheet.Sheet.Row(Row).LastCellUsed()?.Address.ColumnNumber ?? Column;
            Worksheet.Sheet.Range(Row, 1, Math.Max(last, Row), lastColumn).SetAutoFilter();
            return true;
        }

        /// <summary>
        /// Text is added to any comment already there, and true comes back, where Excel fails on a
        /// cell that has a comment and gives the Comment object.
        /// </summary>
        public object AddComment(object Text = null)
        {
            XlRange.FirstCell().GetComment().AddText(Convert.ToString(Text));
            return true;
        }

        public void ClearComments() => XlRange.Clear(XLClearOptions.Comments);

        public object AutoFit()
        {
            Worksheet.Sheet.Columns(Column, Address.LastAddress.ColumnNumber).AdjustToContents();
            return true;
        }
    }

    public class Interior
    {
        private readonly IXLRange range;
        internal Interior(IXLRange range) { this.range = range; }
        /// <summary>
        /// Reading ColorIndex or Pattern gives null here, unlike Excel, which gives the current
        /// value.
        /// </summary>
        public object ColorIndex { get => null; set => range.Style.Fill.BackgroundColor = XLColor.FromIndex(Convert.ToInt32(value)); }
        public object Pattern { get => null; set => range.Style.Fill.PatternType = (XlPattern)Convert.ToInt32(value) == XlPattern.xlPatternSolid ? XLFillPatternValues.Solid : XLFillPatternValues.None; }
    }

    public class Font
    {
        private readonly IXLRange range;
        internal Font(IXLRange range) { this.range = range; }
        public object Name { get => range.Style.Font.FontName; set => range.Style.Font.FontName = Convert.ToString(value); }
        public object Size { get => range.Style.Font.FontSize; set => range.Style.Font.FontSize = Convert.ToDouble(value); }
        public object Bold { get => range.Style.Font.Bold; set => range.Style.Font.Bold = Convert.ToBoolean(value); }
        public object ColorIndex { get => null; set => range.Style.Font.FontColor = XLColor.FromIndex(Convert.ToInt32(value)); }

        /// <summary>"Bold", "Italic", "Bold Italic" or "Regular".</summary>
        public object FontStyle
        {
            // Reading gives "" for a plain font and "Bold " with a trailing space for bold alone,
            // where Excel gives the style names above.
            get => (range.Style.Font.Bold ? "Bold " : "") + (range.Style.Font.Italic ? "Italic" : "");
            set
            {
                string style = Convert.ToString(value);
                range.Style.Font.Bold = style.Contains("Bold");
                range.Style.Font.Italic = style.Contains("Italic");
            }
        }
    }

    public class Borders
    {
        private readonly IXLRange range;
        internal Borders(IXLRange range) { this.range = range; }
        public Border this[XlBordersIndex Index] => new Border(range, Index);
    }

    public class Border
    {
        private readonly IXLRange range;
        private readonly XlBordersIndex index;
        internal Border(IXLRange range, XlBordersIndex index) { this.range = range; this.index = index; }

        /// <summary>
        /// Reading LineStyle or Weight gives null here, unlike Excel, which gives the current
        /// setting.
        /// </summary>
        public object LineStyle { get => null; set => Set((XlLineStyle)Convert.ToInt32(value) == XlLineStyle.xlContinuous ? XLBorderStyleValues.Thin : XLBorderStyleValues.None); }
        public object Weight { get => null; set => Set((XlBorderWeight)Convert.ToInt32(value) == XlBorderWeight.xlThin ? XLBorderStyleValues.Thin : (XlBorderWeight)Convert.ToInt32(value) == XlBorderWeight.xlMedium ? XLBorderStyleValues.Medium : XLBorderStyleValues.Thick); }

        private void Set(XLBorderStyleValues style)
        {
            switch (index)
            {
                case XlBordersIndex.xlEdgeLeft: range.Style.Border.LeftBorder = style; break;
                case XlBordersIndex.xlEdgeTop: range.Style.Border.TopBorder = style; break;
                case XlBordersIndex.xlEdgeBottom: range.Style.Border.BottomBorder = style; break;
                default: range.Style.Border.RightBorder = style; break;
            }
        }
    }

    /// <summary>Excel's worksheet functions that the add-ins call.</summary>
    public class WorksheetFunction
    {
        private readonly Application application;
        internal WorksheetFunction(Application application) { this.application = application; }

        /// <summary>
        /// With no number among the arguments these throw, as Enumerable.Min and Max do, where
        /// Excel's MIN and MAX give 0.
        /// </summary>
        public double Min(params object[] Args) => Numbers(Args).Min();
        public double Max(params object[] Args) => Numbers(Args).Max();

        private static IEnumerable<double> Numbers(IEnumerable<object> args)
        {
            foreach (object arg in args)
            {
                switch (arg)
                {
                    case null: case Missing _: break;
                    case DateTime date: yield return date.ToOADate(); break;
                    case Range range: foreach (IXLCell cell in range.XlRange.CellsUsed()) if (Range.ToObject(cell) is double d) yield return d; break;
                    case string _: break;
                    default: yield return Convert.ToDouble(arg); break;
                }
            }
        }

        /// <summary>
        /// Looks the key up in the first column of the table and gives the column asked for: an equal key
        /// for an exact match, else the last key not above it in a sorted column. Not found raises, as Excel does.
        /// </summary>
        public dynamic VLookup(object Arg1, object Arg2, object Arg3, object Arg4 = null)
        {
            var table = (Range)Arg2;
            int column = Convert.ToInt32(Arg3);
            bool approximate = Arg4 == null || Arg4 is Missing || Convert.ToBoolean(Arg4);
            int rows = table.XlRange.RowCount();
            if (column < 1 || column > table.XlRange.ColumnCount()) throw new ExcelException("Unable to get the VLookup property of the WorksheetFunction class");
            int found = 0;
            for (int r = 1; r <= rows; r++)
            {
                int order = Compare(Range.ToObject(table.XlRange.Cell(r, 1)), Arg1);
                if (order == 0) { found = r; if (!approximate) break; }
                else if (approximate && order < 0) found = r;
                else if (approximate && order > 0) break;
            }
            if (found == 0) throw new ExcelException("Unable to get the VLookup property of the WorksheetFunction class");
            return Range.ToObject(table.XlRange.Cell(found, column));
        }

        private static int Compare(object cell, object key)
        {
            if (cell is DateTime date) cell = date.ToOADate();
            if (key is DateTime keyDate) key = keyDate.ToOADate();
            if (cell is double a && (key is double || key is int || key is long || key is float || key is decimal))
                return a.CompareTo(Convert.ToDouble(key));
            if (cell is string text && key is string keyText) return string.Compare(text, keyText, StringComparison.OrdinalIgnoreCase);
            return cell == null ? -1 : 2;
        }
    }
}
