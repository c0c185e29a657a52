using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace ActuarialExcelAddin.Menus
{
    /// <summary>Helpers that MenuFunctions uses on the active workbook of Globals.ThisAddIn.Application.</summary>
    internal static class MenuFunctionsUtilities
    {
        /// <summary>How the member IDs of a run were chosen.</summary>
        internal enum ID_Type
        {
            All,
            List
        }

        /// <summary>The worksheet of that name in the active workbook, whatever its case, or null.</summary>
        internal static Worksheet FindWorksheet(string name)
        {
            foreach (Worksheet worksheet in Globals.ThisAddIn.Application.ActiveWorkbook.Worksheets)
            {
                if (string.Equals(worksheet.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return worksheet;
                }
            }
            return null;
        }

        /// <summary>Whether the active workbook defines that name.</summary>
        internal static bool RangeNameExists(string name)
        {
            try
            {
                Globals.ThisAddIn.Application.ActiveWorkbook.Names.Item(name, Type.Missing, Type.Missing);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The block that starts at the cell and runs down and right to its last filled row and column.</summary>
        internal static Range SelectDownRight(Worksheet sheet, string cell)
        {
            Range start = sheet.Range[cell];
            int lastRow = start.End[XlDirection.xlDown].Row;
            int lastColumn = start.End[XlDirection.xlToRight].Column;
            return sheet.Range[start, sheet.Cells[lastRow, lastColumn]];
        }

        /// <summary>Keeps the letters, digits, underscores and periods of a text, so that it can name a range.</summary>
        internal static string CleanString(string text)
        {
            var cleaned = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '.')
                {
                    cleaned.Append(c);
                }
            }
            return cleaned.ToString();
        }

        /// <summary>The column letters of a column number: 1 gives "A", 28 gives "AB".</summary>
        internal static string RowToCol(int column)
        {
            string letters = "";
            for (; column > 0; column = (column - 1) / 26)
            {
                letters = (char)('A' + (column - 1) % 26) + letters;
            }
            return letters;
        }

        /// <summary>
        /// Asks which member IDs to run: a list such as "1-5,7", or All, which gives every ID of the
        /// Data sheet's column A. Cancel gives "".
        /// </summary>
        internal static string SelectIDS(ref ID_Type type)
        {
            using (var form = new Form { Text = "Select IDs", Width = 320, Height = 140, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var label = new Label { Text = "IDs to run (for example 1-5,7):", Left = 10, Top = 10, Width = 280 };
                var box = new TextBox { Name = "txtIDs", Left = 10, Top = 32, Width = 280 };
                var all = new Button { Text = "All", Left = 10, Top = 62, DialogResult = DialogResult.Yes };
                var ok = new Button { Text = "OK", Left = 110, Top = 62, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 210, Top = 62, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { label, box, all, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                switch (form.ShowDialog())
                {
                    case DialogResult.Yes:
                        type = ID_Type.All;
                        Range ids = SelectDownRight(FindWorksheet("Data"), "A1");
                        return string.Join(",", Enumerable.Range(2, ids.Rows.Count - 1)
                            .Select(row => Convert.ToString(ids.Cells[row, 1].Value)));
                    case DialogResult.OK:
                        type = ID_Type.List;
                        return box.Text.Trim();
                    default:
                        return "";
                }
            }
        }

        /// <summary>Turns an ID list such as "1-5,7" into a dictionary keyed by each ID.</summary>
        internal static Dictionary<int, bool> DecomposeList(string list)
        {
            var ids = new Dictionary<int, bool>();
            foreach (string part in list.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] bounds = part.Split('-');
                int first = int.Parse(bounds[0].Trim());
                int last = int.Parse(bounds[bounds.Length - 1].Trim());
                for (int id = first; id <= last; id++)
                {
                    ids[id] = true;
                }
            }
            return ids;
        }

        internal static int CountIDs(Dictionary<int, bool> ids)
        {
            return ids.Count;
        }

        /// <summary>Puts a note on the sheet's A1 cell, replacing the one there.</summary>
        internal static void InsertComment(Worksheet sheet, string text)
        {
            Range cell = sheet.Range["A1"];
            cell.ClearComments();
            cell.AddComment(text);
        }
    }
}
