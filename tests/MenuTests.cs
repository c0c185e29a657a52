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
        public void CreateInputSheet_without_Data_shows_its_message()
        {
            string path = Host.Model(folder, withData: false);
            string output = Press(path, "CreateInputSheet", "Data|OK");
            Assert.Contains("[window] Data Sheet Missing", output);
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
        }
    }
}
