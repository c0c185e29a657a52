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
        public void Texts_and_dates_keep_accented_capitals_large_numbers_given_spreads_and_read_dates_in_any_order()
        {
            Assert.Equal("COTENord2", Host.Eval("CleanString", "C\u00d4T\u00c9-Nord 2"));
            Assert.Equal("3,000,000,000", Host.Eval("FmtNum", "3000000000", "-6", "E"));
            Assert.Equal("_40-49", Host.Eval("Grid", "47", "20", "10", "5"));
            Assert.Equal("45306", Host.Eval("CleanDate", "2024/01/15", "YMD"));
            Assert.Equal("45306", Host.Eval("CleanDate", "01-15-2024", "MDY"));
            Assert.Equal("45306", Host.Eval("CleanDate", "45306"));
            Assert.Equal("0", Host.Eval("CleanDate", "abc"));
        }

        [Fact]
        public void BestAverageEarnings_averages_the_best_years_among_the_first_OutOf()
        {
            Assert.Equal(30.0, Number("BestAverageEarnings", "2", "3", "{10,40,20,30}"));
        }

        [Fact]
        public void Earnings_keep_the_last_OutOf_years_and_drop_years_of_negative_service()
        {
            Assert.Equal(57166.666666666664, Number("FutureAverageEarnings", "50000", "0.03", "60", "62", "3", "{70000,40000,45000,60000}", "", "TRUE", "3"), 8);
            Assert.Equal(250.0, Number("BestAverageEarnings", "2", "0", "{100,200,300,400}", "{1,1,1,-1}"));
            Assert.Equal(350.0, Number("BestConsecutiveAverageEarnings", "2", "0", "{100,300,200,400,500}", "{1,1,1,-1,1}"));
        }

        [Fact]
        public void Statistics_tables_are_read_from_the_data_workbooks()
        {
            Assert.Equal(68500.0, Number("CPP", "2024", "1"));
            Assert.Equal(1364.6, Number("RRQ", "2024", "2"));
            Assert.Equal(0.034, Number("AnnProxy", "2024-06-30"));
            Assert.Equal(21637.61, Number("MarketQuote", "2024-06-30"));
            Assert.Equal(4995.1, Number("MarketQuote", "2024-06-30", "2"));
        }

        [Fact]
        public void Statistics_tables_default_to_the_years_average_of_twelve_months_and_to_YMPE()
        {
            Assert.Equal(1261.3, Number("AWE", "2024"));
            Assert.Equal(1118.84, Number("SIM", "2020", "13", "3"), 2);
            Assert.Equal(153.3083333333333, Number("CPI", "2024", "", "3"), 10);
            Assert.Equal(68500.0, Number("RRQ", "2024"));
            Assert.Equal("UP94ICA", Host.Eval("CIA", "2006-06-01", "6"));
            Assert.Equal("TRUE", Host.Eval("AnnProxy", "2024-12-31", "12"));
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
        public void Mortality_and_annuities_blend_every_scale_year_and_count_indexed_guaranteed_and_allowance_years_right()
        {
            Assert.Equal(902037.29, Number("GetLx", "65", "LX(1.5,,0,0,TRUE,ECH_2D,2014,2031)"), 2);
            Assert.Equal(8.613590185713159, Number("CERTAIN", "0.05", "10", "0", "12", "TRUE", "{0.02}"), 10);
            Assert.Equal(11.557149974237005, Number("JS", "65", "LX(1)", "0.05", "0", "", "0", "5"), 10);
            Assert.Equal(32000.0, Number("RetAllowance", "1980-01-01", "1995-12-31", "1980-01-01"));
            Assert.Equal(28000.0, Number("RetAllowance", "1985-01-01", "2005-01-01", "1992-01-01"));
            Assert.Equal(24500.0, Number("RetAllowance", "1980-06-01", "1986-03-31"));
        }

        [Fact]
        public void Nested_calls_hand_on_lists_arrays_and_single_values_to_list_parameters()
        {
            Assert.Equal(10.0, Number("VecSum", "VecAdd({1,2},{3,4})"));
            Assert.Equal(13.469621247361978, Number("JS", "65", "LX(1)", "0.05", "62", "LX(2)", "0.6"), 8);
            Assert.Equal(0.9582019192018214, Number("VT", "CPI(2025,2,2,TRUE,qc)", "2"), 12);
        }

        [Fact]
        public void A_text_given_for_a_number_gives_VALUE()
        {
            Assert.Equal("#VALUE!", Host.Eval("TPX", "abc", "LX(1)", "10"));
        }

        [Fact]
        public void Vectors_add_element_by_element()
        {
            Assert.Equal("{11,22,33}", Host.Eval("VecAdd", "{1,2,3}", "{10,20,30}"));
        }
    }
}
