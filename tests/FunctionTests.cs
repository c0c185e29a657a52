using System.Globalization;
using Xunit;

namespace Tests
{
    /// <summary>The worksheet functions, evaluated through the host with the data workbooks open.</summary>
    public class FunctionTests
    {
        private static double Number(params string[] args) => double.Parse(Host.Eval(args), CultureInfo.InvariantCulture);

        [Fact]
        public void Dates_add_years_and_find_the_last_working_day()
        {
            Assert.Equal("2025-01-31", Host.Eval("AddDate", "2024-01-31", "1"));
            Assert.Equal("2024-02-29", Host.Eval("LastDayOfMonth", "2024-02-10"));
            Assert.Equal("2024-11-29", Host.Eval("LastDayOfMonth", "2024-11-15", "TRUE"));
        }

        [Fact]
        public void Texts_format_numbers_by_language_and_turn_names_around()
        {
            Assert.Equal("1\u00a0234\u00a0567,89", Host.Eval("FmtNum", "1234567.891", "2"));
            Assert.Equal("1,234,567.89", Host.Eval("FmtNum", "1234567.891", "2", "E"));
            Assert.Equal("John Smith", Host.Eval("InvName", "Smith, John"));
        }

        [Fact]
        public void BestAverageEarnings_averages_the_best_years_among_the_first_OutOf()
        {
            Assert.Equal(30.0, Number("BestAverageEarnings", "2", "3", "{10,40,20,30}"));
        }

        [Fact]
        public void Statistics_tables_are_read_from_the_data_workbooks()
        {
            Assert.Equal(68500.0, Number("CPP", "2024", "1"));
            Assert.Equal(1364.6, Number("RRQ", "2024", "2"));
            Assert.Equal(0.034, Number("AnnProxy", "2024-06-01"));
            Assert.Equal(21637.61, Number("MarketQuote", "2024-06-30"));
            Assert.Equal(4995.1, Number("MarketQuote", "2024-06-30", "2"));
        }

        [Fact]
        public void A_missing_table_row_or_date_gives_the_handlers_error_value()
        {
            Assert.Equal("#VALUE!", Host.Eval("MarketQuote", "1990-06-30"));
            Assert.Equal("#VALUE!", Host.Eval("AnnProxy"));
        }

        [Fact]
        public void Mortality_survival_and_unisex_projected_table()
        {
            Assert.Equal(0.8033876737, Number("TPX", "65", "LX(1)", "10"), 9);
            Assert.Equal(907899.1896, Number("GetLx", "65", "LX(1.5,,0,0,TRUE,,,2024)"), 3);
        }

        [Fact]
        public void Vectors_add_element_by_element()
        {
            Assert.Equal("{11,22,33}", Host.Eval("VecAdd", "{1,2,3}", "{10,20,30}"));
        }
    }
}
