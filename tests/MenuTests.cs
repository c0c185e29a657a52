using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;

namespace Tests
{
    /// <summary>The menu add-in's ribbon commands, pressed through the host on a model workbook.</summary>
    public class MenuTests
    {
        private readonly string folder = Host.NewFolder();

        private string Press(string path, string button, params string[] answers) =>
            Host.Run(folder, answers.SelectMany(a => new[] { "--answer", a }).Concat(new[] { path, "--press", button }).ToArray());

        [Fact]
        public void CreateInputSheet_lays_out_one_member_with_names_and_lookups()
        {
            string path = Host.Model(folder);
            string output = Press(path, "CreateInputSheet");
            Assert.Contains("saved", output);
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet input = book.Worksheet("Input");
                Assert.Equal("Salary", input.Cell("A3").GetValue<string>());
                Assert.Equal(50000.0, input.Cell("B3").GetValue<double>());
                Assert.Equal("=VLOOKUP(Id,Data,ROW(),FALSE)", "=" + input.Cell("B4").FormulaA1);
                Assert.True(book.DefinedNames.Contains("SALARY"));
                Assert.Equal("Data!$A$1:$D$4", book.DefinedNames.Single(n => n.Name == "Data").RefersTo);
            }
        }

        [Fact]
        public void CreateInputSheet_shows_its_message_without_Data_or_when_it_fails()
        {
            string path = Host.Model(folder, withData: false);
            string output = Press(path, "CreateInputSheet", "Data|OK");
            Assert.Contains("[window] Data Sheet Missing", output);
            path = Host.Model(folder);
            using (var book = new XLWorkbook(path)) { book.Worksheet("Data").Cell("D1").Value = "2024 Salary"; book.Save(); }
            Assert.Contains("[window] Create Input Sheet: Processing stopped", Press(path, "CreateInputSheet", "Processing stopped|OK"));
        }

        [Fact]
        public void CreateResultSheet_writes_one_Output_row_per_selected_member()
        {
            string path = Host.Model(folder);
            Press(path, "CreateInputSheet");
            string output = Press(path, "CreateResultSheet", "IDs|txtIDs=1,3|OK");
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet result = book.Worksheet("Res.Base (1,3)");
                Assert.Equal(new[] { 1.0, 100000, 3, 140000 }, new[] { "A2", "B2", "A3", "B3" }.Select(a => result.Cell(a).GetValue<double>()));
                Assert.True(result.Cell("A4").IsEmpty());
            }
            // A sheet name past Excel's 31 characters is cut.
            using (var book = new XLWorkbook(path)) { book.Worksheet("Prm").Cell("A1").Value = "Early retirement at age 60"; book.Save(); }
            Press(path, "CreateResultSheet", "IDs|txtIDs=1,3|OK");
            using (var book = new XLWorkbook(path))
                Assert.Equal(140000.0, book.Worksheet("Res.Earlyretirementatage60 (1,3").Cell("B3").GetValue<double>());
        }
    
        [Fact]
        public void CreateResultSheet_stops_with_a_message_for_each_missing_part_and_a_failed_run()
        {
            string path = Host.Model(folder);
            Assert.Contains("'INPUT' sheet cannot be found", Press(path, "CreateResultSheet", "INPUT|OK"));
            Press(path, "CreateInputSheet");
            using (var book = new XLWorkbook(path)) { book.DefinedNames.Delete("ID"); book.Save(); }
            Assert.Contains("'ID' Variable cannot be found", Press(path, "CreateResultSheet", "ID|OK"));
            Press(path, "CreateInputSheet");
            using (var book = new XLWorkbook(path)) { book.Worksheet("Data").Cell("A3").Value = "B2"; book.Save(); }
            Assert.Contains("[window] Create Results Sheet: Processing stopped", Press(path, "CreateResultSheet", "IDs|txtIDs=1-3|OK", "Processing stopped|OK"));
        }

        [Fact]
        public void PrintStatements_merges_one_PDF_page_per_selected_member()
        {
            string path = Host.Model(folder);
            Press(path, "CreateInputSheet");
            // Mono cannot hand the merged PDF to a viewer ("Access denied"), which the command reports as a failed print.
            Press(path, "PrintStatements", "IDs|txtIDs=1-2|OK", "Print failed|OK");
            string merged = Assert.Single(Directory.GetFiles(folder, "Model_*.pdf"));
            Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(merged, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
            Assert.Empty(Directory.GetDirectories(folder, "statement_*"));
        }

        [Fact]
        public void PrintStatements_exports_the_members_of_each_statement_type_and_lists_them()
        {
            string path = Host.Model(folder);
            Press(path, "CreateInputSheet");
            using (var book = new XLWorkbook(path))
            {
                book.Worksheet("Statement").Name = "StatementA";
                IXLWorksheet prm = book.Worksheet("Prm");
                prm.Cell("B1").FormulaA1 = "=IF(ID>2,\"B\",\"A\")";
                prm.Cell("C1").Value = 2025;
                prm.Cell("D1").FormulaA1 = "=ID";
                book.DefinedNames.Add("_statement_type", prm.Range("B1"));
                book.DefinedNames.Add("_statement_year", prm.Range("C1"));
                book.DefinedNames.Add("_statement_no", prm.Range("D1"));
                book.Save();
            }
            Assert.Contains("saved", Press(path, "PrintStatements", "IDs|txtIDs=1-3|OK", "Print failed|OK"));
            string kept = Assert.Single(Directory.GetDirectories(folder, "statement_*"));
            Assert.Equal(new[] { "statement_1_2025_", "statement_2_2025_" }, Directory.GetFiles(kept).Select(f => Path.GetFileName(f).Substring(0, 17)).OrderBy(f => f));
            string merged = Assert.Single(Directory.GetFiles(folder, "Model_*.pdf"));
            Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(merged, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet list = book.Worksheet("PDF_list");
                Assert.Equal(new[] { "1A", "2A", "3B" }, Enumerable.Range(2, 3).Select(r => list.Cell(r, 1).GetString() + list.Cell(r, 2).GetString()));
            }
        }

        [Fact]
        public void ColorTab_colours_tabs_by_their_name()
        {
            string path = Host.Model(folder);
            Press(path, "ColorTab");
            using (var book = new XLWorkbook(path))
            {
                Assert.Equal(XLColor.FromIndex(6), book.Worksheet("Data").TabColor);
                Assert.Equal(XLColor.FromIndex(26), book.Worksheet("Output").TabColor);
                Assert.Equal(XLColor.FromIndex(5), book.Worksheet("Statement").TabColor);
            }
        }

        [Fact]
        public void ColorLine_shades_the_block_below_the_selection_every_other_row()
        {
            string path = Host.Model(folder);
            using (var book = new XLWorkbook(path))
            {
                book.Worksheet("Prm").TabActive = false;
                book.Worksheet("Data").TabActive = true;
                book.Worksheet("Data").Cell("B3").Select();
                book.Save();
            }
            Press(path, "ColorLine");
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet data = book.Worksheet("Data");
                Assert.Equal(new[] { 64, 64, 36, 35, 64 }, Enumerable.Range(1, 5).Select(r => data.Cell(r, 2).Style.Fill.BackgroundColor.Indexed));
            }
        }

        [Fact]
        public void PrintPivotDescr_pastes_the_description_at_the_selection()
        {
            string path = Host.Model(folder);
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet statement = book.Worksheet("Statement");
                statement.Cell("C1").Value = "Pivot of salaries";
                statement.Cell("D1").Value = 5;
                statement.Cell("C2").FormulaA1 = "=\"Scenario \"&Prm!A1";
                statement.Cell("D2").FormulaA1 = "=D1*2";
                book.DefinedNames.Add("PivotDescr", statement.Range("C1:D2"));
                book.Worksheet("Output").Cell("C4").Select();
                book.Worksheet("Prm").TabActive = false;
                book.Worksheet("Output").TabActive = true;
                book.Save();
            }
            Press(path, "PrintPivotDescr");
            using (var book = new XLWorkbook(path))
            {
                IXLWorksheet output = book.Worksheet("Output");
                Assert.Equal(new[] { "Pivot of salaries", "5", "Scenario Base", "10" }, new[] { "C4", "D4", "C5", "D5" }.Select(a => output.Cell(a).GetString()));
            }
        }

        [Fact]
        public void openDoc_opens_the_help_document_that_ships_with_the_add_in()
        {
            // Mono's shell execute refuses to hand a document to xdg-open here ("Access denied"); a missing document is "Cannot find".
            Assert.DoesNotContain("Cannot find", Press(Host.Model(folder), "openDoc"));
            File.Move(Path.Combine(Host.Bin, "ActuarialExcelAddin-Help.html"), Path.Combine(folder, "help.html"));
            try { Assert.Contains("Cannot find", Press(Host.Model(folder), "openDoc")); }
            finally { File.Move(Path.Combine(folder, "help.html"), Path.Combine(Host.Bin, "ActuarialExcelAddin-Help.html")); }
        }

        [Fact]
        public void RegistrationProcess_refuses_an_entered_key_and_Cancel_ends_silently()
        {
            string path = Host.Model(folder);
            Assert.Contains("Key is invalid", Press(path, "RegistrationProcess", "Registration|txtKey=ABCD-1234|OK", "Key is invalid|OK"));
            Assert.DoesNotContain("Key is invalid", Press(path, "RegistrationProcess", "Registration|Cancel"));
        }

        [Fact]
        public void Settings_and_UpdateData_copy_newer_data_workbooks_from_the_chosen_folder()
        {
            string path = Host.Model(folder);
            string source = Host.NewFolder();
            Assert.Contains("does not exist", Press(path, "Settings", "Settings|txtDataFolder=" + source + "/missing|OK", "does not exist|OK", "Settings|Cancel"));
            Assert.Contains("No data folder is set", Press(path, "UpdateData", "No data folder|OK"));
            File.Copy(Path.Combine(Host.Bin, "Belvevel Stocks.xlsm"), Path.Combine(source, "Belvevel Stocks.xlsm"));
            File.SetLastWriteTime(Path.Combine(source, "Belvevel Stocks.xlsm"), System.DateTime.Now.AddMinutes(1));
            Press(path, "Settings", "Settings|txtDataFolder=" + source + "|OK");
            Assert.Contains("Belvevel Stocks.xlsm", Press(path, "UpdateData", "Stocks|OK"));
        }

        [Fact]
        public void CheckForInternetConnection_answers_whether_the_set_host_replies()
        {
            Assert.Equal("True", Host.Run(folder, "--call", "CheckForInternetConnection").Trim());
        }
    }
}
