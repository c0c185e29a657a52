// Stand-in for Excel's Application, Workbooks, Workbook, Sheets, Worksheet and Names: Excel itself is not
// rebuilt; each workbook is a ClosedXML workbook held in memory and saved back to its file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        internal Range Clipboard;

        public Application() { Workbooks = new Workbooks(this); WorksheetFunction = new WorksheetFunction(this); }

        public Workbooks Workbooks { get; }
        public WorksheetFunction WorksheetFunction { get; }
        public Workbook ActiveWorkbook { get; internal set; }
        public dynamic ActiveSheet => ActiveWorkbook?.ActiveSheet;
        public dynamic Selection => ActiveWorkbook?.ActiveSheet.Selection;
        /// <summary>
        /// Gives the top-left cell of the selection, unlike Excel, whose active cell can be any
        /// cell inside the selection.
        /// </summary>
        public Range ActiveCell => ActiveWorkbook?.ActiveSheet.Selection.Cell(1, 1);
        public Window ActiveWindow => new Window(this);
        public Sheets Sheets => ActiveWorkbook.Sheets;
        public Sheets Worksheets => ActiveWorkbook.Worksheets;
        public Range Cells => ActiveWorkbook.ActiveSheet.Cells;
        public Accessor Range => new Accessor((a, b) => ActiveWorkbook.ActiveSheet.Resolve(a, b));
        public Accessor Rows => new Accessor((a, b) => ActiveWorkbook.ActiveSheet.Resolve(a, b));
        public Accessor Columns => new Accessor((a, b) => ActiveWorkbook.ActiveSheet.Resolve(a, b));
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public bool ScreenUpdating { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        /// <summary>False gives the status bar back to Excel; a text shows that text.</summary>
        public object StatusBar { get; set; } = false;
        /// <summary>The handle of the host's main window.</summary>
        public int Hwnd { get; set; }

        public double InchesToPoints(double inches) => inches * 72.0;

        public void Calculate()
        {
            foreach (Workbook workbook in Workbooks) workbook.Book.RecalculateAllFormulas();
        }

        /// <summary>Finds a range by an address that may name its workbook: '[Book.xlsm]Sheet'!Name.</summary>
        internal Range Resolve(string address, Worksheet context)
        {
            string text = address.Trim();
            Workbook workbook = context.Parent;
            int bang = text.LastIndexOf('!');
            if (bang > 0)
            {
                string sheetPart = text.Substring(0, bang).Trim('\'');
                text = text.Substring(bang + 1);
                if (sheetPart.StartsWith("["))
                {
                    int close = sheetPart.IndexOf(']');
                    string bookName = sheetPart.Substring(1, close - 1);
                    workbook = Workbooks.FirstOrDefault(w => string.Equals(w.Name, bookName, StringComparison.OrdinalIgnoreCase))
                        ?? throw new ExcelException("No open workbook named " + bookName);
                    sheetPart = sheetPart.Substring(close + 1);
                }
                context = workbook.Sheets.Find(sheetPart) ?? throw new ExcelException("No sheet named " + sheetPart);
            }
            if (context.Sheet.DefinedNames.TryGetValue(text, out IXLDefinedName local) && local.Ranges.Any())
                return new Range(workbook.Sheets.Find(local.Ranges.First().Worksheet.Name), local.Ranges.First());
            if (workbook.Book.DefinedNames.TryGetValue(text, out IXLDefinedName name) && name.Ranges.Any())
                return new Range(workbook.Sheets.Find(name.Ranges.First().Worksheet.Name), name.Ranges.First());
            try
            {
                return new Range(context, context.Sheet.Range(text.Replace("$", "")));
            }
            catch (Exception)
            {
                throw new ExcelException("Unable to get the Range: " + address);
            }
        }
    }

    /// <summary>What Excel raises to a caller whose request fails (a COM error there).</summary>
    public class ExcelException : System.Runtime.InteropServices.COMException
    {
        public ExcelException(string message) : base(message, unchecked((int)0x800A03EC)) { }
    }

    /// <summary>An indexed property of Excel, such as Range[...] or Offset[...].</summary>
    public class Accessor
    {
        private readonly Func<object, object, Range> get;
        internal Accessor(Func<object, object, Range> get) { this.get = get; }
        public Range this[object Cell1, object Cell2 = null] => get(Cell1, Cell2);
    }

    public class Window
    {
        private readonly Application application;
        internal Window(Application application) { this.application = application; }

        /// <summary>Freezes the panes above and to the left of the active cell.</summary>
        public bool FreezePanes
        {
            // Always reads false in this stub, unlike Excel, which reports whether the window's
            // panes are frozen.
            get => false;
            set
            {
                Range cell = application.ActiveCell;
                if (value) cell.Worksheet.Sheet.SheetView.Freeze(cell.Row - 1, cell.Column - 1);
                else cell.Worksheet.Sheet.SheetView.FreezeRows(0);
            }
        }
    }

    public class Workbooks : IEnumerable<Workbook>
    {
        private readonly Application application;
        private readonly List<Workbook> items = new List<Workbook>();
        internal Workbooks(Application application) { this.application = application; }

        public int Count => items.Count;

        public Workbook Open(string Filename)
        {
            var workbook = new Workbook(application, new XLWorkbook(Filename), Path.GetFullPath(Filename));
            // Excel calculates on opening, so formulas saved without their values read as computed.
            workbook.Book.RecalculateAllFormulas();
            items.Add(workbook);
            application.ActiveWorkbook = workbook;
            return workbook;
        }

        public IEnumerator<Workbook> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Workbook
    {
        private Worksheet active;
        internal readonly Application Application;
        internal readonly XLWorkbook Book;
        private readonly string fullName;

        internal Workbook(Application application, XLWorkbook book, string fullName)
        {
            Application = application;
            Book = book;
            this.fullName = fullName;
            Sheets = new Sheets(this);
            Names = new Names(this);
        }

        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;
        public Names Names { get; }
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.GetDirectoryName(fullName);
        public string FullName => fullName;

        public Worksheet ActiveSheet
        {
            get => active != null && Sheets.Contains(active) ? active : Sheets.Opened();
            internal set => active = value;
        }

        public void Activate() => Application.ActiveWorkbook = this;

        public void Save() => Book.SaveAs(fullName);
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> cache = new List<Worksheet>();
        internal Sheets(Workbook workbook) { this.workbook = workbook; }

        public int Count => workbook.Book.Worksheets.Count;

        /// <summary>A sheet by its name or its 1-based position.</summary>
        public dynamic this[object Index] => Index is string name
            ? Find(name) ?? throw new ExcelException("No sheet named " + name)
            : At(Convert.ToInt32(Index));

        /// <summary>Adds a new sheet before the active one and activates it.</summary>
        public dynamic Add()
        {
            int position = workbook.ActiveSheet.Sheet.Position;
            int n = Count + 1;
            while (Find("Sheet" + n) != null) n++;
            Worksheet sheet = Wrap(workbook.Book.Worksheets.Add("Sheet" + n, position));
            sheet.Activate();
            return sheet;
        }

        internal Worksheet At(int position) => Wrap(workbook.Book.Worksheet(position));

        /// <summary>The sheet that the workbook was saved on, as Excel opens it.</summary>
        internal Worksheet Opened() => Wrap(workbook.Book.Worksheets.FirstOrDefault(s => s.TabActive) ?? workbook.Book.Worksheet(1));

        internal Worksheet Find(string name) =>
            workbook.Book.TryGetWorksheet(name, out IXLWorksheet sheet) ? Wrap(sheet) : null;

        internal bool Contains(Worksheet sheet) => workbook.Book.Worksheets.Contains(sheet.Sheet);

        private Worksheet Wrap(IXLWorksheet sheet)
        {
            Worksheet found = cache.FirstOrDefault(w => w.Sheet == sheet);
            if (found == null) cache.Add(found = new Worksheet(workbook, sheet));
            return found;
        }

        public IEnumerator<Worksheet> GetEnumerator() => workbook.Book.Worksheets.Select(Wrap).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Sheet;
        internal Range Selection;

        internal Worksheet(Workbook parent, IXLWorksheet sheet)
        {
            Parent = parent;
            Sheet = sheet;
            // The selection the sheet was saved with, else its active cell, else A1.
            Selection = new Range(this, sheet.SelectedRanges.FirstOrDefault() ?? (sheet.ActiveCell ?? sheet.Cell(1, 1)).AsRange());
        }

        public Workbook Parent { get; }
        public string Name { get => Sheet.Name; set => Sheet.Name = value; }
        public Tab Tab => new Tab(Sheet);
        public PageSetup PageSetup { get; } = new PageSetup();
        public Accessor Range => new Accessor(Resolve);
        public Range Cells => new Range(this, Sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

        internal Range Resolve(object cell1, object cell2)
        {
            Range first = cell1 as Range ?? Parent.Application.Resolve(Convert.ToString(cell1), this);
            if (cell2 == null || cell2 is Missing) return first;
            Range second = cell2 as Range ?? Parent.Application.Resolve(Convert.ToString(cell2), this);
            return first.Span(second);
        }

        public void Activate()
        {
            Parent.Activate();
            Parent.ActiveSheet = this;
        }

        public void Select() => Activate();

        /// <summary>
        /// Deletes without the confirmation prompt that Excel shows when DisplayAlerts is true;
        /// this stub never reads DisplayAlerts.
        /// </summary>
        public void Delete() => Sheet.Delete();

        /// <summary>
        /// Exports the sheet as a PDF at the name given (".pdf" added when it has no extension). The
        /// renderer is not rebuilt: the file holds one plain page.
        /// </summary>
        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null,
            object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null,
            object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
        {
            // Only Filename is used; Quality, IgnorePrintAreas, From, To and OpenAfterPublish are
            // ignored, so unlike Excel no page range is applied and the file is never opened after
            // export.
            string path = Convert.ToString(Filename);
            if (System.IO.Path.GetExtension(path).ToLowerInvariant() != ".pdf") path += ".pdf";
            var document = new PdfSharp.Pdf.PdfDocument();
            document.Info.Title = Name;
            document.AddPage();
            document.Save(path);
        }
    }

    public class Tab
    {
        private readonly IXLWorksheet sheet;
        internal Tab(IXLWorksheet sheet) { this.sheet = sheet; }
        /// <summary>
        /// Reading ColorIndex gives null in this stub, unlike Excel, which returns the tab's colour
        /// index; setting it maps the number through ClosedXML's indexed colours.
        /// </summary>
        public object ColorIndex { get => null; set => sheet.TabColor = XLColor.FromIndex(Convert.ToInt32(value)); }
    }

    /// <summary>Print settings, kept as set: printing is the renderer's part.</summary>
    public class PageSetup
    {
        public object PrintArea { get; set; }
        public object PrintTitleRows { get; set; }
        public object PrintTitleColumns { get; set; }
        public object LeftHeader { get; set; }
        public object CenterHeader { get; set; }
        public object RightHeader { get; set; }
        public object LeftFooter { get; set; }
        public object CenterFooter { get; set; }
        public object RightFooter { get; set; }
        public object LeftMargin { get; set; }
        public object RightMargin { get; set; }
        public object TopMargin { get; set; }
        public object BottomMargin { get; set; }
        public object HeaderMargin { get; set; }
        public object FooterMargin { get; set; }
        public object PrintHeadings { get; set; }
        public object PrintGridlines { get; set; }
        public object PrintComments { get; set; }
        public object CenterHorizontally { get; set; }
        public object CenterVertically { get; set; }
        public object Orientation { get; set; }
        public object Draft { get; set; }
        public object FirstPageNumber { get; set; }
        public object Order { get; set; }
        public object BlackAndWhite { get; set; }
        public object Zoom { get; set; }
        public object FitToPagesWide { get; set; }
        public object FitToPagesTall { get; set; }
        public object PrintErrors { get; set; }
    }

    public class Names
    {
        private readonly Workbook workbook;
        internal Names(Workbook workbook) { this.workbook = workbook; }

        /// <summary>Defines a workbook name over a range, replacing one of the same name.</summary>
        public Name Add(object Name, object RefersTo)
        {
            string name = Convert.ToString(Name);
            if (workbook.Book.DefinedNames.Contains(name)) workbook.Book.DefinedNames.Delete(name);
            // RefersTo must be a Range here; Excel also accepts a formula text, which this cast
            // rejects with InvalidCastException.
            workbook.Book.DefinedNames.Add(name, ((Range)RefersTo).XlRange);
            return new Name(workbook, name);
        }

        public Name Item(object Index, object IndexLocal = null, object RefersTo = null)
        {
            // Index is always taken as a name, unlike Excel, which also accepts a 1-based
            // position; IndexLocal and RefersTo are ignored.
            string name = Convert.ToString(Index);
            if (!workbook.Book.DefinedNames.Contains(name)) throw new ExcelException("No name " + name);
            return new Name(workbook, name);
        }
    }

    public class Name
    {
        private readonly Workbook workbook;
        internal Name(Workbook workbook, string name) { this.workbook = workbook; this.NameLocal = name; }
        public string NameLocal { get; }
        public void Delete() => workbook.Book.DefinedNames.Delete(NameLocal);
    }
}
