/*
 * Excel-DNA add-in that turns Excel into a calculator for Canadian pension work: date arithmetic,
 * earnings averages, annuity and insurance values, mortality vectors, statistic lookups, and small
 * string and vector helpers. The statistic functions (AWE, CPI, CPP, QPP, OAS, CIA, AnnProxy,
 * TaxStat, MarketQuote, MaxTransfer) build a numeric key and do an exact-match VLOOKUP into named
 * ranges on workbook sheets whose names start with Globals prefixes. LX builds a survivorship
 * vector and caches it in a static dictionary. TPX, TQX, GetLx, JS, LifeIns and CERTAIN read that
 * vector and discount with VT. AutoOpen must run before any function that touches the cache.
 * Several functions are aliases under a second name that only forward to another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ExcelDna.Integration;
using ExcelDna.IntelliSense;
using ExcelDna.Documentation;
using Excel = Microsoft.Office.Interop.Excel;

namespace ActuarialFunctions
{

	public partial class ActuarialFunctions : IExcelAddIn
	{
		/// <summary>
		/// Cache of survivorship vectors built by LX, keyed by the hash of all LX arguments. Only
		/// LX adds entries and only AutoOpen replaces the dictionary, so a vector stays cached for
		/// the whole session once computed.
		/// </summary>
		private static Dictionary<string, double[]> LXParamsDic;

		/// <summary>
		/// Set in AutoOpen. The worksheet functions are static and cannot read an instance field,
		/// so each one that needs Excel fetches ExcelDnaUtil.Application itself.
		/// </summary>
		private Excel.Application xlapp;

		/// <summary>
		/// Excel-DNA calls this once when the add-in loads, before any worksheet function runs, so
		/// the cache and the error handler set up here are in place for every call.
		/// </summary>
		public void AutoOpen()
		{
			// Any exception that escapes a worksheet function, such as a failed VLOOKUP or the
			// explicit throws in AWE and CPI, is shown in the cell as #VALUE! instead of an
			// Excel-DNA error.
			ExcelIntegration.RegisterUnhandledExceptionHandler(ex => { return ExcelError.ExcelErrorValue; });
			IntelliSenseServer.Install();
			// A new empty dictionary on each load, so vectors computed before an add-in reload are
			// rebuilt on demand.
			LXParamsDic = new Dictionary<string, double[]>();
			xlapp = (Excel.Application)ExcelDnaUtil.Application;
		}

		/// <summary>
		/// Called when the add-in unloads; it removes the IntelliSense server installed in
		/// AutoOpen.
		/// </summary>
		public void AutoClose()
		{
			IntelliSenseServer.Uninstall();
		}

		/// <summary>
		/// Moves a date by a signed, possibly fractional, number of years: first whole calendar
		/// years, then the fraction turned into days at 365.25 days per year. Example: Add1 = 2.5
		/// from 1 Jan gives two years via AddYears, then 0.5 × 365.25 = 182.625, which
		/// Convert.ToInt32 rounds to 183 days.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "AddDate",
		Description = "Date calculation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/adddate.html",
		Category = "Actuarial - Date",
		Summary = "Calculates a date that is \u00abt-Years\u00bb away from \u00abDate\u00bb",
		Returns = "the date that is \u00abt-Years\u00bb away from \u00abDate\u00bb",
		Remarks = "remarks on usage and / or possible errors")]

		public static DateTime AddDate(

			[ExcelArgument(
			Name = "Date",
			Description = "The date at time=0")] DateTime Dt,

			[ExcelArgument(
			Name = "t-Years",
			Description = "Number of years added/subtracted to \u00abDate\u00bb")] double Add1

		)
		{
			DateTime AddDate = Dt;

			// Whole years keep the sign of Add1 because the floor is taken on the absolute value
			// and the sign is put back afterwards; for -1.5 this moves back one year.
			AddDate = AddDate.AddYears(Convert.ToInt32(Math.Floor(Math.Abs(Add1))) * Math.Sign(Add1));
			// Only the fractional part from Utility.Frac is left to convert into days; AddYears
			// has already handled the whole years.
			Add1 = Utility.Frac(Add1);
			// Convert.ToInt32 rounds to the nearest day, with ties going to the even number,
			// rather than truncating, so the day count can be one higher than a plain cast would
			// give.
			AddDate = AddDate.AddDays(Convert.ToInt32(Add1 * 365.25));
			return (AddDate);
		}

		/// <summary>
		/// Returns a fixed version string and takes no arguments.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "version_aea",
		Description = "Actuarial Excel Addin version (string function).  Takes mo parameter.",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/versionaea.html",
		Category = "Actuarial - String",
		Summary = "Return the Actuarial Excel Addin version (string)",
		Returns = "the Actuarial Excel Addin version",
		Remarks = "remarks on usage and / or possible errors")]

		public static string version_aea()
		{
			return ("4.5.4");
		}

		/// <summary>
		/// Returns one value from the ProxyStat table for a given date. Code selects the column:
		/// codes 11 and 13 come back as text, code 12 as a boolean, and every other code as a
		/// number. The lookup is an exact match on the full date.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "AnnProxy",
		Description = "CIA -  Pension Plan Financial Reporting - Guidance for Assumptions for Hypothetical Wind-Up and Solvency Valuations Update",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/annproxy.html",
		Category = "Actuarial - Canada",
		Summary = "CIA Guidance for Assumptions for Hypothetical Wind-Up and Solvency Valuations Update",
		Returns = "the recommended assumptions at a given date",
		Remarks = "remarks on usage and / or possible errors")]

		public static object AnnProxy(

			[ExcelArgument(
			Name = "Dt",
			Description = "Date of the assumptions")] DateTime Dt,

			[ExcelArgument(
			Name = "Code",
			Description = @"1: V39062 for Unindexed pensions, 2: Interest rate adjustment for unindexed pension SHORT duration, 3: Interest rate adjustment for unindexed pension MID duration, 4: Interest rate adjustment for unindexed pension LONG duration, 6: SHORT duration (years), 7: MID duration (years), 8: LONG duration (years), 9: V39057 for Fully indexed pensions, 10: Interest rate adjustment for fully indexed pension, 11: Mortality Table, 12: Projection (True/False), 13: Proj. scale, 14: Proj. base year, 15: Proj. valuation year, 16: 1 or 2 D projection, 17: CIA document #, 18: CIA document date")] int Code_Opt = 1

		)
		{

			// Code 0, which is what an omitted integer argument gives, is treated as code 1.
			int Code0 = (Code_Opt == 0) ? 1 : Code_Opt;
			dynamic AnnProxy = 0;
			double Dt1;
			// Globals.CstStatWS is the prefix for the sheet reference; the suffix closes the sheet
			// name and names the range, so the lookup runs against the named range ProxyStat.
			string zzRangeProxyStat = Globals.CstStatWS + "ProxyStat'!ProxyStat";

			// The key is the date as a yyyymmdd number: 30 June 2020 becomes 20200630. Because the
			// lookup is exact, the table's first column must hold that exact date, or VLookup
			// fails and the cell shows #VALUE!.
			Dt1 = Dt.Year * 10000 + Dt.Month * 100 + Dt.Day;

			// The column read is always Code0 + 1 because column 1 holds the date key. Only the
			// conversion of the cell value depends on the code.
			switch (Code0)
			{
				case 11:
				{
					AnnProxy = lookupAsString(Dt1, zzRangeProxyStat, Code0 + 1, false);
					break;
				}
				case 12:
				{
					AnnProxy = lookupAsBool(Dt1, zzRangeProxyStat, Code0 + 1, false);
					break;
				}
				case 13:
				{
					AnnProxy = lookupAsString(Dt1, zzRangeProxyStat, Code0 + 1, false);
					break;
				}
				default:
				{
					// Every code not listed above, including codes the table may not have, goes to
					// a numeric lookup in column Code0 + 1.
					AnnProxy = lookup(Dt1, zzRangeProxyStat, Code0 + 1, false);
					break;
				}
			}

			return (AnnProxy);
		}

		/// <summary>
		/// Projects earnings from Age to AgeFut with the salary scale, merges them with past
		/// earnings (most recent first), and averages the best or the most recent NbYears of
		/// service. Each year carries a service fraction; partial years are annualised before
		/// ranking and are then weighted by their fraction, so a half year counts as half a year in
		/// the average.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FutureAverageEarnings",
		Description = "Average Earnings calculation - With salary projection",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/futureaverageearnings.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the average of the best years of earnings at \u00abAgeFut\u00bb",
		Returns = "the average of the best years of earnings at \u00abAgeFut\u00bb",
		Remarks = "Best earnings may not be consecutives")]

		public static double FutureAverageEarnings(

			[ExcelArgument(
			Name = "Salary",
			Description = "Current Salary (from \u00abAge\u00bb to \u00abAge\u00bb+1)")] double SalCourant,

			[ExcelArgument(
			Name = "Increase",
			Description = "Rate of annual salary increase (can be a vector)")] double[] TxSal,

			[ExcelArgument(
			Name = "Age",
			Description = "Age at time 0")] double Age,

			[ExcelArgument(
			Name = "Age Fut",
			Description = "Future age at which we calculate the average earnings")] double AgeFut,

			[ExcelArgument(
			Name = "Nb Years",
			Description = "Number of years considered for the average.  Must be an integer.")] double NbYears,

			[ExcelArgument(
			Name = "Earnings History",
			Description = "Vector of historical earnings before \u00abAge\u00bb.  From most recent to oldest.")] object[] Salaires_Opt = null,

			[ExcelArgument(
			Name = "Service History",
			Description = "Vector of historical service associated with \u00abEarnings History\u00bb.")] object[] Part_Opt = null,

			[ExcelArgument(
			Name = "Best Earnings",
			Description = "True/False if Best/Last earnings used (default is False.")] object BestEarnings_Opt = null,

			[ExcelArgument(
			Name = "Out Of",
			Description = "Number of years of earnings history considered (e.g. best 5 years out of last 10 years)")] int OutOf_Opt = 0
		)
		{
			double AverageEarnings = 0.0;
			// The history and service vectors go through Optional.Check. Service falls back to
			// {1}, and BestEarnings falls back to true when omitted, so omitting it ranks salaries
			// best first.
			double[] Salaires = Optional.Check<double>(Salaires_Opt);
			double[] Part = Optional.Check(Part_Opt, new double[] { 1 });
			bool BestEarnings = Optional.Check(BestEarnings_Opt, true);
			int OutOf = OutOf_Opt;
			double FutSal0;
			int i;
			double AgeDif;
			double NbYearsTemp;
			double NbYearsAjoud = 0.0;
			double TotalEarnings;
			// k is the number of whole history slots needed to cover NbYears: 4.5 years gives k =
			// 5.
			int k = (int)Math.Ceiling(NbYears);

			try
			{

				int NbSal = Salaires.Length;
				// A history that is a single zero is taken as "no history", which triggers the
				// synthetic back-projection below.
				bool Salaires0 = (NbSal == 1) && (Salaires[0] == 0);

				int NbPart = Part.Length;

				// Service is forced to the history's length: extra entries are dropped and missing
				// ones are added as zero by Array.Resize.
				if (NbPart != NbSal)
					Array.Resize(ref Part, NbSal);

				// The slots added by the resize are set to full years (1.0), so service not
				// supplied defaults to full-time.
				if (NbPart < NbSal)
				{
					for (i = NbPart; i < NbSal; i++)
						Part[i] = 1.0;
				}

				// With no history, k past salaries are created by deflating the current salary
				// with the first rate from Utility.GetFirstTaux. Example: salary 50000 at 3% gives
				// 48543.69, 47129.80, 45757.09 for k = 3, most recent first.
				if ((k > 0) & Salaires0)
				{
					FutSal0 = Utility.GetFirstTaux(TxSal);
					Array.Resize(ref Salaires, k);
					Array.Resize(ref Part, k);
					for (i = 0; i < k; i++)
					{
						Part[i] = 1.0;
						Salaires[i] = SalCourant / Math.Pow(1 + FutSal0, (i + 1));
					}
				}
				else if (!Salaires0)
				{
					// Real history is cleaned. Service is clamped to [0, 1] and earnings made
					// positive. A year with zero earnings or zero service is zeroed on both sides.
					// Partial-year earnings are annualised: 20000 earned over 0.5 of a year
					// becomes 40000, so it ranks against full-year salaries on equal terms.
					for (i = 0; i < NbSal; i++)
					{
						Part[i] = Math.Max(0.0, Math.Min(1.0, Part[i]));
						Salaires[i] = Math.Abs(Salaires[i]);
						if ((Salaires[i] == 0.0) || (Part[i] == 0.0))
						{
							Salaires[i] = 0.0;
							Part[i] = 0.0;
						}
						if ((Part[i] > 0.0) && (Part[i] != 1.0))
							Salaires[i] /= Part[i];
					}
				}

				// Each year between Age and AgeFut adds one projected salary, SalCourant /
				// VT(TxSal, i), that is the current salary grown i years. Its service is the
				// remaining gap capped at 1, so the last step can be a partial year. Example: a
				// gap of 2.5 adds service 1, 1 and 0.5.
				AgeDif = AgeFut - Age;
				i = 0;
				while (AgeDif > 0)
				{
					// Prepending puts the latest projected year at index 0, keeping the whole
					// array ordered from most recent to oldest, the same order the history uses.
					Part = Part.Prepend(Math.Min(1.0, AgeDif)).ToArray();
					Salaires = Salaires.Prepend(SalCourant / VT(TxSal, i)).ToArray();
					AgeDif -= 1.0;
					i++;
				}

				// The window of recent years is cut to OutOf only in best-earnings mode, and only
				// when OutOf is at least k and shorter than the array. Otherwise every year stays
				// eligible.
				if ((OutOf > 0) && (OutOf >= k) && (OutOf < Salaires.Length) && (BestEarnings))
				{
					Array.Resize(ref Salaires, OutOf);
					Array.Resize(ref Part, OutOf);
				}
				// Array.Sort orders salaries ascending and moves each service value with its
				// salary; reversing both gives highest first. Without this the most recent years
				// are used.
				if (BestEarnings)
				{
					Array.Sort(Salaires, Part);
					Array.Reverse(Salaires);
					Array.Reverse(Part);
				}

				i = 0;
				TotalEarnings = 0;
				// Years are taken in order until NbYears of service is used up; the last year
				// taken may be only partly used. NbYearsAjoud counts the service actually taken
				// and can be less than NbYears when history is short.
				while ((NbYears > 0) && (i < Salaires.Length))
				{
					NbYearsTemp = Math.Min(NbYears, Part[i]);
					NbYears -= NbYearsTemp;
					TotalEarnings += NbYearsTemp * Salaires[i];
					NbYearsAjoud += NbYearsTemp;
					i++;
				}

				// The total is divided by the service actually taken rather than by the requested
				// NbYears, so a short history still gives an average per year of service.
				AverageEarnings = TotalEarnings / NbYearsAjoud;
			}
			catch (Exception ex)
			{
				throw (ex);
			}

			return (AverageEarnings);
		}

		/// <summary>
		/// Alias that forwards to FutureAverageEarnings with BestEarnings omitted, which means best
		/// years, and with no OutOf window.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "AverageSal",
		Description = "Average Earnings calculation - With Projection",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/futureaverageearnings.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the average of the best years of earnings at \u00abAgeFut\u00bb",
		Returns = "the average of the best years of earnings at \u00abAgeFut\u00bb",
		Remarks = "Best earnings may not be consecutives")]

		public static double AverageSal(

			[ExcelArgument(
			Name = "Salary",
			Description = "Current Salary (from \u00abAge\u00bb to \u00abAge\u00bb+1)")] double SalCourant,

			[ExcelArgument(
			Name = "Increase",
			Description = "Rate of annual salary increase (may be a vector)")] double[] TxSal,

			[ExcelArgument(
			Name = "Age",
			Description = "Age at time 0")] double Age,

			[ExcelArgument(
			Name = "AgeFut",
			Description = "Future age at which we calculate the average earnings")] double AgeFut,

			[ExcelArgument(
			Name = "NbYears",
			Description = "Number of years considered for the average.  Must be an integer.")] double NbYears,

			[ExcelArgument(
			Name = "SalHist",
			Description = "Vector of historical earnings before \u00abAge\u00bb.  From oldest to most recent.")] object[] Salaires_Opt = null,

			[ExcelArgument(
			Name = "PartHist",
			Description = "Vector of historical participation associated with \u00abSalHist\u00bb.")] object[] Part_Opt = null
		)
		{

			// The null fourth-to-last argument lets FutureAverageEarnings apply its fallback of
			// true for BestEarnings.
			return (FutureAverageEarnings(SalCourant, TxSal, Age, AgeFut, NbYears, Salaires_Opt, Part_Opt, null, 0));

		}

		/// <summary>
		/// Alias that forwards every argument unchanged to AWE.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "SIM",
		Description = "Average Weekly Earnings (Statistics Canada)",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/awe.html",
		Category = "Actuarial - Canada",
		Summary = "Returns of the index of the Average Weekly Earnings in Canada",
		Returns = "Code = 1: Index of the month; 2: Ratio of the month index over prior year index; 3: Average of the 12-month indices; 4:Ratio of the 12-month average indices over prior year 12-month ...",
		Remarks = "remarks on usage and / or possible errors")]

		public static double SIM(

			[ExcelArgument(
			Name = "Year",
			Description = "Year of the index (starting in 1983 for Canada and 1991 for provinces)")] int An,

			[ExcelArgument(
			Name = "Month",
			Description = "month of the index (1 to 12, or 13 if average of the year needed)")] int Mois = 13,

			[ExcelArgument(
			Name = "code",
			Description = "Code = 1: Index of the month; 2: Ratio of the month index over prior year index; 3: Average of the 12-month indices; 4:Ratio of the 12-month average indices over prior year 12-month ...")] int Code_opt = 1,

			[ExcelArgument(
			Name = "increase",
			Description = "true = increase of year/year-1, false = ratio of year/year-1.  relevant with code 2 and 4.")] bool Augmentation = false,

			[ExcelArgument(
			Name = "province",
			Description = "CA, AL, BC, MA, NB, NF, NS, ON, PEI, QC, SA (default value is CA - Canada)")] string Region = ""
		)
		{

			return (AWE(An, Mois, Code_opt, Augmentation, Region));
		}

		/// <summary>
		/// Reads the Average Weekly Earnings tables for Canada or a province. Code 1 returns a
		/// monthly index; code 2 a year-over-year monthly ratio; code 3 a trailing 12-month
		/// average; code 4 the ratio of that average to the one a year earlier; code 5 a fixed
		/// column. Returns 0 for years before the tables start.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "AWE",
		Description = "Average Weekly Earnings (Statistics Canada)",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/awe.html",
		Category = "Actuarial - Canada",
		Summary = "Returns of the index of the Average Weekly Earnings in Canada",
		Returns = "Code = 1: Index of the month; 2: Ratio of the month index over prior year index; 3: Average of the 12-month indices; 4:Ratio of the 12-month average indices over prior year 12-month ...",
		Remarks = "remarks on usage and / or possible errors")]

		public static double AWE(

			[ExcelArgument(
			Name = "Year",
			Description = "Year of the index (starting in 1983 for Canada and 1991 for provinces)")] int An,

			[ExcelArgument(
			Name = "Month",
			Description = "month of the index (1 to 12, or 13 if average of the year needed)")] int Mois = 13,

			[ExcelArgument(
			Name = "code",
			Description = "Code = 1: Index of the month; 2: Ratio of the month index over prior year index; 3: Average of the 12-month indices; 4:Ratio of the 12-month average indices over prior year 12-month ...")] int Code_Opt = 1,

			[ExcelArgument(
			Name = "increase",
			Description = "true = increase of year/year-1, false = ratio of year/year-1.  relevant with code 2 and 4.")] bool Augmentation = false,

			[ExcelArgument(
			Name = "province",
			Description = "CA, AL, BC, MA, NB, NF, NS, ON, PEI, QC, SA (default value is CA - Canada)")] string Region = ""
		)
		{

			int Code0;
			double AWE = 0;
			int j = 0;
			double A = 0, B = 0;
			string zzRangeAWESta = null;
			string zzReg = null;

			// Zero means omitted for both Code and Month: code becomes 1 and month becomes 13, the
			// annual column.
			Code0 = (Code_Opt == 0) ? 1 : Code_Opt;
			Mois = (Mois == 0) ? 13 : Mois;

			// Since & binds tighter than |, this reads: before 1983 for any region, or before 1991
			// when a region is given. Both cases return 0 without any lookup.
			if (An < 1983 | An < 1991 & !String.IsNullOrEmpty(Region))
			{
				AWE = 0.0;
			}
			else
			{

				// Region codes are upper-cased and mapped to the suffix used in range names. CA
				// and CAN map to no suffix, which is the national table; four provinces have their
				// own suffixes, and any other code is used as typed.
				Region = Region.ToUpper();
				zzReg = Region;
				switch (Region)
				{
					case "CAN":
						zzReg = "";
						break;
					case "CA":
						zzReg = "";
						break;
					case "BC":
						zzReg = "CB";
						break;
					case "NS":
						zzReg = "NE";
						break;
					case "PEI":
						zzReg = "IPE";
						break;
					case "NF":
						zzReg = "TN";
						break;
				}

				// Builds the sheet-and-range reference for the chosen region, for example
				// AWEONStat for ON. The region code appears twice: once in the sheet name and once
				// in the range name.
				zzRangeAWESta = Globals.CstStatWS + "AWE" + zzReg + "Stat'!AWE" + zzReg + "Stat";
				// The averaging codes walk back over months 1 to 12, so month 13 is capped to 12
				// to start from December.
				if (Code0 > 2) Mois = Math.Min(Mois, 12);

				switch (Code0)
				{

					// Column 1 holds the year, so month m is read from column m + 1, and month 13
					// reads column 14.
					case 1:
						AWE = lookup(An, zzRangeAWESta, Mois + 1, false);
						break;

					// The same month is divided by the previous year's value. With Augmentation, 1
					// is subtracted to give a growth rate: 105 over 100 gives 1.05, or 0.05.
					case 2:
						A = lookup(An, zzRangeAWESta, Mois + 1, false) / lookup(An - 1, zzRangeAWESta, Mois + 1, false);
						if (Augmentation)
							AWE = A - 1.0;
						else
							AWE = A;
						break;

					// Trailing 12 months ending at Mois. Example: Mois = 4 adds April back to
					// January of An (j = 4), then the loop below adds December back to May of An -
					// 1, eight more months, for twelve in total.
					case 3:
						while (Mois > 0)
						{
							AWE += lookup(An, zzRangeAWESta, Mois + 1, false);
							Mois -= 1;
							j += 1;
						}
						// Moves to the previous year to finish the window from December; j carries
						// the count of months already added.
						An -= 1;
						Mois = 12;
						while (j < 12)
						{
							AWE += lookup(An, zzRangeAWESta, Mois + 1, false);
							Mois -= 1;
							j += 1;
						}
						AWE /= 12.0;
						break;

					// Same 12-month window as code 3, with B summing the window one year earlier.
					// The result is the ratio of the two sums, or that ratio minus 1 when
					// Augmentation is set.
					case 4:

						while (Mois > 0)
						{
							AWE += lookup(An, zzRangeAWESta, Mois + 1, false);
							B += lookup(An - 1, zzRangeAWESta, Mois + 1, false);
							Mois -= 1;
							j += 1;
						}

						An -= 1;
						Mois = 12;
						while (j < 12)
						{
							AWE += lookup(An, zzRangeAWESta, Mois + 1, false);
							B += lookup(An - 1, zzRangeAWESta, Mois + 1, false);
							Mois -= 1;
							j += 1;
						}

						if (Augmentation)
						{
							AWE = AWE / B - 1;
						}
						else
						{
							AWE /= B;
						}
						break;

					// Code 5 reads column 15, which lies past the 14 columns used by months 1 to
					// 13.
					case 5:
						AWE = lookup(An, zzRangeAWESta, 15, false);
						break;

					// Codes above 5 or below 1 throw. The handler registered in AutoOpen turns
					// this into #VALUE! in the cell.
					default:
						throw (new Exception());
				}
			}

			return (AWE);

		}

		/// <summary>
		/// Chooses between best or last years anywhere in the history and the best run of
		/// consecutive years. Consecutive falls back to false, so by default the non-consecutive
		/// method is used.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "AverageEarnings",
		Description = "Average Earnings calculation - No projection",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/averageearnings.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the average of the best years of earnings",
		Returns = "the average of the best years of earnings",
		Remarks = "best earnings may not be consecutive")]

		public static double AverageEarnings(

			[ExcelArgument(
			Name = "Nb Years",
			Description = "Number of years considered for the average")] double NbYears,

			[ExcelArgument(
			Name = "Earnings History",
			Description = "Annual earnings history (a vector)")] double[] EarningsHistory,

			[ExcelArgument(
			Name = "Service History",
			Description = "Annual service history (a vector, each element between 0 and 1)")] object[] ServiceHistory_Opt = null,

			[ExcelArgument(
			Name = "Best Earnings",
			Description = "True/False if Best/Last earnings used (default is False.")] object BestEarnings_Opt = null,

			[ExcelArgument(
			Name = "Out Of",
			Description = "Number of years of earnings history considered (e.g. best 5 years out of last 10 years)")] int OutOf_Opt = 0,

			[ExcelArgument(
			Name = "Consecutive",
			Description = "Earnings must be consecutive (default is false)")] object Consecutive_Opt = null
		)
		{
			// Consecutive mode ignores BestEarnings: the consecutive method always looks for the
			// highest average over a run of years.
			bool Consecutive = Optional.Check(Consecutive_Opt, false);
			if (Consecutive == false)
				return (BestAverageEarnings(NbYears, OutOf_Opt, EarningsHistory, ServiceHistory_Opt, BestEarnings_Opt));
			else
				return (BestConsecutiveAverageEarnings(NbYears, OutOf_Opt, EarningsHistory, ServiceHistory_Opt));
		}

		/// <summary>
		/// Averages the best, or the first listed, NbYears of service from an earnings history.
		/// Each entry is weighted by its service fraction in [0, 1]. OutOf limits the search to the
		/// first OutOf entries. Returns 0 when NbYears is not positive or when no entry has both
		/// earnings and service.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "BestAverageEarnings",
		Description = "Average Earnings calculation - No projection",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/bestaverageearnings.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the average of the best years of earnings",
		Returns = "the average of the best years of earnings",
		Remarks = "best earnings may not be consecutive")]

		public static double BestAverageEarnings(

			[ExcelArgument(
			Name = "Nb Years",
			Description = "Number of years considered for the average")] double NbYears,

			[ExcelArgument(
			Name = "Out Of",
			Description = "Number of years of earnings history considered (e.g. best 5 years out of last 10 years)")] int OutOf,

			[ExcelArgument(
			Name = "Earnings History",
			Description = "Annual earnings history (a vector)")] double[] EarningsHistory,

			[ExcelArgument(
			Name = "Service History",
			Description = "Annual service history (a vector, each element between 0 and 1)")] object[] ServiceHistory_Opt = null,

			[ExcelArgument(
			Name = "Best Earnings",
			Description = "True/False if Best/Last earnings used (default is False.")] object BestEarnings_Opt = null
		)
		{
			// A non-positive NbYears returns 0 before any argument is converted.
			if (NbYears <= 0.0)
				return (0.0);

			bool BestEarnings = Optional.Check(BestEarnings_Opt, true);
			double[] ServiceHistory = Optional.Check(ServiceHistory_Opt, new double[] { 1 });

			// An OutOf window shorter than NbYears is widened to cover it: NbYears 5 with OutOf 3
			// becomes OutOf 5. 4.5 years becomes 5.
			if (OutOf < NbYears && OutOf != 0)
				OutOf = (int)Math.Ceiling(NbYears);

			// Only the first OutOf entries are kept, so the history must list the entries the
			// window is meant to cover first.
			if (OutOf != 0 && EarningsHistory.Length > OutOf)
				Array.Resize(ref EarningsHistory, OutOf);

			// Service is matched to the earnings length: extra entries are cut off and missing
			// entries become full years.
			if (ServiceHistory.Length > EarningsHistory.Length)
			{
				Array.Resize(ref ServiceHistory, EarningsHistory.Length);
			}
			else if (ServiceHistory.Length < EarningsHistory.Length)
			{
				int j = ServiceHistory.Length;
				Array.Resize(ref ServiceHistory, EarningsHistory.Length);
				for (int i = j; i <= EarningsHistory.GetUpperBound(0); i++)
				{
					ServiceHistory[i] = 1.0;
				}
			}

			double TotalServices = 0.0;
			double TotalEarnings = 0.0;
			// Each entry is normalised. Service is clamped to [0, 1], and an entry with zero
			// earnings or zero service is zeroed on both sides. Otherwise the raw amount goes into
			// the totals and the stored value becomes an annual rate: 30000 for 0.5 of a year
			// becomes 60000.
			for (int i = 0; i <= EarningsHistory.Length - 1; i++)
			{
				ServiceHistory[i] = Math.Min(1.0, Math.Max(0.0, ServiceHistory[i]));
				if (EarningsHistory[i] == 0.0 | ServiceHistory[i] == 0.0)
				{
					ServiceHistory[i] = 0.0;
					EarningsHistory[i] = 0.0;
				}
				else
				{
					EarningsHistory[i] = Math.Abs(EarningsHistory[i]);
					TotalServices += ServiceHistory[i];
					TotalEarnings += EarningsHistory[i];
					EarningsHistory[i] /= ServiceHistory[i];
				}
			}

			// No usable service at all returns 0 instead of dividing by zero.
			if (TotalServices == 0.0)
				return (0.0);

			// When all the service fits within NbYears, everything is used. The average is raw
			// earnings over service: 30000 (0.5) plus 60000 (1.0) gives 90000 / 1.5 = 60000.
			if (TotalServices <= NbYears)
				return (TotalEarnings / TotalServices);

			// Sorting with ServiceHistory as the key companion keeps each annual rate paired with
			// its own service fraction.
			if (BestEarnings)
			{
				Array.Sort(EarningsHistory, ServiceHistory);
				Array.Reverse(EarningsHistory);
				Array.Reverse(ServiceHistory);
			}

			double MaxTotalEarnings = 0.0;
			double MaxTotalDuration = 0.0;
			double TempDura;
			double TempEarn;
			// Entries are consumed until NbYears is filled, and zeroed entries are skipped.
			// Example: rates 70000 (1.0), 65000 (0.5), 60000 (1.0) with NbYears 2 take 1 + 0.5 +
			// 0.5 years, giving (70000 + 32500 + 30000) / 2 = 66250.
			for (int i = 0; MaxTotalDuration < NbYears && i < EarningsHistory.Length; i++)
			{
				if (EarningsHistory[i] > 0.0)
				{
					TempDura = Math.Min(ServiceHistory[i], NbYears - MaxTotalDuration);
					TempEarn = EarningsHistory[i] * TempDura;
					MaxTotalEarnings += TempEarn;
					MaxTotalDuration += TempDura;
				}
			}

			// MaxTotalDuration is positive here whenever TotalServices was, so the zero branch
			// only guards the division.
			if (MaxTotalDuration > 0.0)
				return (MaxTotalEarnings / MaxTotalDuration);
			else
				return (0.0);
		}

		/// <summary>
		/// Finds the highest average over any run of consecutive history entries whose service adds
		/// up to at least NbYears. Within a run, the highest annual rates fill NbYears first, which
		/// only matters when the last entry of the run overshoots. Uses the same OutOf, service
		/// alignment and normalisation rules as BestAverageEarnings.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "BestConsecutiveAverageEarnings",
		Description = "Average Earnings calculation - No projection",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/bestconsecutiveaverageearnings.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the average of the best consecutive years of earnings",
		Returns = "the average of the best consecutive years of earnings",
		Remarks = "best average must be with consecutive earnings")]

		public static double BestConsecutiveAverageEarnings(

			[ExcelArgument(
			Name = "NbYears",
			Description = "Number of years considered for the average")] double NbYears,

			[ExcelArgument(
			Name = "OutOf",
			Description = "Number of years of earnings history considered (e.g. best 5 years out of last 10 years)")] int OutOf,

			[ExcelArgument(
			Name = "EarningsHistory",
			Description = "Annual earnings history (a vector)")] double[] EarningsHistory,

			[ExcelArgument(
			Name = "ServiceHistory",
			Description = "Annual service history (a vector, each element between 0 and 1)")] object[] ServiceHistory_Opt = null
		)
		{

			double BestAverageEarnings = 0;
			if (NbYears <= 0.0)
				return (0.0);

			double[] ServiceHistory = Optional.Check(ServiceHistory_Opt, new double[] { 1 });

			// Same OutOf widening and truncation as in BestAverageEarnings; the window counts
			// entries from the start of the array.
			if (OutOf < NbYears && OutOf != 0)
				OutOf = (int)Math.Ceiling(NbYears);

			if (OutOf != 0 && EarningsHistory.Length > OutOf)
				Array.Resize(ref EarningsHistory, OutOf);

			if (ServiceHistory.Length > EarningsHistory.Length)
			{
				Array.Resize(ref ServiceHistory, EarningsHistory.Length);
			}
			else if (ServiceHistory.Length < EarningsHistory.Length)
			{
				int start = ServiceHistory.Length;
				Array.Resize(ref ServiceHistory, EarningsHistory.Length);
				for (int k = start; k <= EarningsHistory.GetUpperBound(0); k++)
				{
					ServiceHistory[k] = 1.0;
				}
			}

			double TotalServices = 0;
			int i;
			double TempValue;
			double TempDura;
			double TempEarn;
			double RunningService;

			double TotalEarnings = 0;
			// Same normalisation as BestAverageEarnings: zeroed pairs keep their place in the
			// array, so runs stay consecutive in the original order.
			for (i = 0; i <= EarningsHistory.Length - 1; i++)
			{
				ServiceHistory[i] = Math.Min(1.0, Math.Max(0.0, ServiceHistory[i]));
				if (EarningsHistory[i] == 0.0 | ServiceHistory[i] == 0.0)
				{
					ServiceHistory[i] = 0.0;
					EarningsHistory[i] = 0.0;
				}
				else
				{
					EarningsHistory[i] = Math.Abs(EarningsHistory[i]);
					TotalServices += ServiceHistory[i];
					TotalEarnings += EarningsHistory[i];
					EarningsHistory[i] /= ServiceHistory[i];
				}
			}

			if (TotalServices == 0)
				return (0.0);

			// When the whole history fits within NbYears there is only one possible run, and its
			// raw average is returned.
			if (TotalServices <= NbYears)
				return (TotalEarnings / TotalServices);

			// j is the first entry of the current run. RunningService is the service from j to the
			// end. A run is tried only while enough service remains from j onward, which also
			// keeps the inner loop within the array. Example: rates 50, 60, 70, 40 with full years
			// and NbYears 2 try three runs averaging 55, 65 and 55, and return 65.
			int j = 0;
			RunningService = TotalServices;
			while (RunningService >= NbYears)
			{
				var tmpSHist = new List<double>();
				var tmpEaHist = new List<double>();

				TempValue = 0.0;
				i = j;
				// Collects entries from j until their service reaches NbYears. Entries with zero
				// service are included but add no duration.
				while (TempValue < NbYears)
				{
					TempDura = ServiceHistory[i];
					tmpSHist.Add(TempDura);
					tmpEaHist.Add(EarningsHistory[i]);
					TempValue += TempDura;
					i++;
				}
				double[] aSHist = tmpSHist.ToArray();
				double[] aEaHist = tmpEaHist.ToArray();

				// Sorting the run best first means an overshooting last entry is trimmed from the
				// lowest rate and not from the end of the run.
				Array.Sort(aEaHist, aSHist);
				Array.Reverse(aEaHist);
				Array.Reverse(aSHist);

				TempValue = 0;
				TempEarn = 0;
				i = 0;
				// Fills exactly NbYears from the sorted run, so the run average is always divided
				// by NbYears.
				while (TempValue < NbYears)
				{
					TempDura = Math.Min(aSHist[i], NbYears - TempValue);
					TempEarn += aEaHist[i] * TempDura;
					TempValue += TempDura;
					i++;
				}

				// Keeps the largest run average; BestAverageEarnings starts at 0, so negative
				// averages cannot win.
				if (TempEarn / NbYears > BestAverageEarnings)
					BestAverageEarnings = TempEarn / NbYears;

				// Slides the start forward one entry and removes its service from what remains.
				RunningService -= ServiceHistory[j];
				j++;
			}

			return (BestAverageEarnings);

		}

		/// <summary>
		/// Values an annuity certain of 1 per year, paid Freq times a year for zDur years after a
		/// deferral. Payments can be indexed with a rate vector, and each payment can be weighted
		/// by survival, paying Reversion after death. Each payment is discounted with VT and the
		/// sum is divided by Freq.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CERTAIN",
		Description = "Annuity Certain calculation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/certain.html",
		Category = "Actuarial",
		Summary = "Calculates the value at time = 0 of an annuity certain paying $1 per year during \u00abDur\u00bb year(s)",
		Returns = "the value at time = 0 of an annuity certain paying $1 per year during \u00abDur\u00bb year(s)",
		Remarks = "remarks on usage and / or possible errors")]

		public static double CERTAIN(

			[ExcelArgument(
			Name = "Interest",
			Description = "Interest rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] Interet,

			[ExcelArgument(
			Name = "Duration",
			Description = "Duration of payment of the pension expressed in year(s)")] double zDur,

			[ExcelArgument(
			Name = "Deferred",
			Description = "Deferment period, expressed in years, for the first instalment payment")] object Differe_Opt = null,

			[ExcelArgument(
			Name = "Freq",
			Description = "Number of instalment(s) in a year (default value is 12)")] object Freq_Opt = null,

			[ExcelArgument(
			Name = "Due",
			Description = "TRUE when first instalment made at « Deferred ».  FALSE when first instalment is made at « Deferred » + 1 / « Freq »")] object Due_Opt = null,

			[ExcelArgument(
			Name = "Indexation",
			Description = "Rate of indexation of the pension (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] object[] Indexation_Opt = null,

			[ExcelArgument(
			Name = "FirstDurIndex",
			Description = "Period after which indexation starts (default value is 1 year).  Afterward, the annuity is indexed yearly")] object FirstDurIndex_Opt = null,

			[ExcelArgument(
			Name = "CertainReduced",
			Description = "Indicates if the annuity is reduced after the death of the annuitant. FALSE, if the annuity is not reduced and TRUE otherwise, in which case, it is reduced according to « Reversion »."
	)] object CertainReduced_Opt = null,

			[ExcelArgument(
			Name = "Age",
			Description = "Age of the annuitant at time 0. Relevant only when the variable « CertainReduced » is TRUE."
	)] object Age_Opt = null,

			[ExcelArgument(
			Name = "Reversion",
			Description = "Reduced annuity after the death of annuitant, e.g. 0,6 or 60% if continuation of 60% of the annuity. Relevant only when the variable « CertainReduced » is TRUE"
	)] object Reversion_Opt = null,

			[ExcelArgument(
			Name = "Lx",
			Description = "Vector of Lx associated to the annuitant and calculated with the function Lx.  Relevant only when the variable « CertainReduced » is TRUE."
	)] object[] Lx_Opt = null)
		{

			// Optional arguments fall back to the Globals defaults for timing and frequency, to no
			// deferral, to indexation starting after 1 year, and to no reduction.
			bool Due = Optional.Check(Due_Opt, Globals.CstIsDue);
			double Differe = Optional.Check(Differe_Opt, 0.0);
			double Freq = Optional.Check(Freq_Opt, Globals.CstFreq);
			double[] Indexation = new double[1];
			// Indexation stays {0} when its first cell is empty; otherwise the supplied vector is
			// used.
			if (!(Indexation_Opt[0] is ExcelEmpty))
			{
				Indexation = Optional.Check<double>(Indexation_Opt);
			}
			double FirstDurIndex = Optional.Check(FirstDurIndex_Opt, 1.0);
			bool CertainReduced = Optional.Check(CertainReduced_Opt, false);
			double Age = Optional.Check(Age_Opt, 0.0);
			double Reversion = Optional.Check(Reversion_Opt, 0.0);
			double[] Lx = Optional.Check<double>(Lx_Opt);
			double CERTAIN_temp = 0.0;
			double IndexTemp = 0.0;
			double TPX1 = 0.0;
			bool IsIndexed = false;
			double DurPmt = 0.0;
			double DurPmtFin = 0.0;
			// Payments are numbered in units of 1/Freq years. Due payments run from the deferral
			// point to one step before the end. Example: Freq 12, zDur 1, no deferral gives times
			// 0, 1/12, …, 11/12, twelve payments.
			if (Due)
			{
				DurPmt = Differe * Freq;
				DurPmtFin = (Differe + zDur) * Freq - 1;
			}
			else
			{
				// Payments in arrears start one step after the deferral and include the end point,
				// so the same example pays at 1/12, …, 12/12.
				DurPmt = 1 + Differe * Freq;
				DurPmtFin = (Differe + zDur) * Freq;
			}
			IndexTemp = 1.0;
			// Indexation is tested once outside the loop; when it is off, IndexTemp stays 1 for
			// every payment.
			IsIndexed = Utility.IsIndexed(Indexation);
			while (DurPmt <= DurPmtFin)
			{
				if (IsIndexed)
				{
					// The index factor for each payment comes from Utility.FindIndex, given the
					// payment time in years and the year after which indexation starts.
					IndexTemp = Utility.FindIndex(FirstDurIndex, DurPmt / Freq, Indexation);
				}
				if (!CertainReduced)
				{
					TPX1 = 1.0;
				}
				else
				{
					// The weight is the full payment while alive plus the Reversion share after
					// death: tPx + tQx × Reversion. Reversion 0.6 with tPx 0.9 gives 0.9 + 0.1 ×
					// 0.6 = 0.96.
					TPX1 = TPX(Age, Lx, DurPmt / Freq) + TQX(Age, Lx, DurPmt / Freq) * Reversion;
				}
				// Each payment adds weight × discount × index for its time DurPmt / Freq.
				CERTAIN_temp = CERTAIN_temp + TPX1 * VT(Interet, DurPmt / Freq) * IndexTemp;
				DurPmt = DurPmt + 1;
			}
			// Dividing by Freq turns a sum of unit payments into the value of 1 per year.
			return CERTAIN_temp / Freq;
		}

		/// <summary>
		/// Returns commuted-value assumptions from the CIAStat table, or fixed values, for a given
		/// month. The result depends on the code and on which standard applies: 1988, 1993, 2005 or
		/// 2009. Codes 20 and up, 11–12 and 13–17 are read directly whatever the standard. Any
		/// result left at the marker -99 is returned as an empty string.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CIA",
		Description = "CIA - Standards of Practice - Pension Commuted Values (Section 3500)",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cia.html",
		Category = "Actuarial - Canada",
		Summary = "Returns the interest and mortality assumptions prescribed by the Canadian Institute of Actuaries (CIA) for the calculation of commuted value of pension",
		Returns = "the interest and mortality assumptions prescribed by the Canadian Institute of Actuaries (CIA) for the calculation of commuted value of pension",
		Remarks = "Only year and month are relevant.  The day of the month does not influence the result.")]

		public static object CIA(

			[ExcelArgument(
			Name = "Date",
			Description = "Date for which we look for the information (from January 1, 1988).")] DateTime Date0,

			[ExcelArgument(
			Name = "Code",
			Description = @"1: Select interest rate (rounded), unindexed pension
2: Ultimate interest rate (rounded), unindexed pension
3: Select interest rate (rounded), indexed pension
4: Ultimate interest rate (rounded), indexed pension
5: Select period (i.e. 15 or 10 years)
6: Mortality table (i.e. GAM83, UP94ICA, UP94G, CPM2014G, ...)
7: Select interest rate (not rounded), unindexed pension
8: Ultimate interest rate (not rounded), unindexed pension, 9: Select interest rate (not rounded), indexed pension
10: Ultimate interest rate (not rounded), indexed pension
11: Select indexation rate for the additional pension benefit (QC SPPA, 60.1)
12: Ultimate indexation rate for the additional pension benefit (QC SPPA, 60.1)")] int Code_Opt = 1,

			[ExcelArgument(
			Name = "Standard",
			Description = "Year of coming into force of the standards which we want to use (e.g. 1988, 1993 or 2005) independently of «Date».  If the parameter «Standard» is not used, the function chooses the standards effective at the given «Date»."
	)] int Standard = 0)
		{

			// -99 marks "no value". It is turned into an empty string at the end for every code
			// except the text codes 13 and 15.
			dynamic CIA = -99;

			int Code0 = (Code_Opt == 0) ? 1 : Code_Opt;
			double Date1 = 0;
			double A = 0;
			string zzRangeCIA = Globals.CstStatWS + "CIAStat'!CIAStat";

			// The key is year × 100 + month, so July 2010 becomes 201007; the day never affects
			// the lookup.
			A = Date0.Year;
			Date1 = A * 100 + Date0.Month;

			// Dates before 1988 keep the marker and end up as an empty string.
			if (A < 1988)
			{
				CIA = -99;
			}
			else if (Code0 >= 20)
			{
				// Codes 20 and up read column Code0 + 24 directly, with no standard logic.
				CIA = lookup(Date1, zzRangeCIA, Code0 + 24, false);
			}
			else if (Code0 == 11 || Code0 == 12)
			{
				// Indexation rates for codes 11 and 12 come from columns 31 and 32. A stored -99
				// becomes an empty string right away.
				CIA = lookup(Date1, zzRangeCIA, Code0 + 20, false);
				if (Convert.ToInt32(CIA) == -99)
				{
					CIA = "";
				}
			}
			else
			{
				// Codes 13 to 17 read column Code0 + 25, with 13 and 15 as text, 14 as a boolean
				// and 16–17 as numbers.
				if (Code0 <= 17 && Code0 >= 13)
				{
					switch (Code0)
					{
						case 13:
							{
								CIA = lookupAsString(Date1, zzRangeCIA, Code0 + 25, false);
								break;
							}
						case 14:
							{
								CIA = lookupAsBool(Date1, zzRangeCIA, Code0 + 25, false);
								break;
							}
						case 15:
							{
								CIA = lookupAsString(Date1, zzRangeCIA, Code0 + 25, false);
								break;
							}
						case 16:
							{
								CIA = lookup(Date1, zzRangeCIA, Code0 + 25, false);
								break;
							}
						case 17:
							{
								CIA = lookup(Date1, zzRangeCIA, Code0 + 25, false);
								break;
							}
					}
				}
				else
				{
					// With no standard given, Utility.CIAStandard picks the one in force at the
					// date, so the same date can give different values when Standard is set on
					// purpose.
					if (Standard == 0)
					{
						Standard = Utility.CIAStandard(Date0);
					}

					// A standard year not listed below leaves CIA at -99, which returns an empty
					// string. Within each standard, a code that has no case also stays at -99.
					switch (Standard)
					{
						// 1988 standard: select rates from columns 10 and 11, fixed ultimate
						// rates, a 15-year select period and the GAM83 table.
						case 1988:
							{
								switch (Code0)
								{
									case 1:
										{
											CIA = lookup(Date1, zzRangeCIA, 10, false);
											break;
										}
									case 2:
										{
											CIA = 0.06;
											break;
										}
									case 3:
										{
											CIA = lookup(Date1, zzRangeCIA, 11, false);
											break;
										}
									case 4:
										{
											CIA = 0.03;
											break;
										}
									case 5:
										{
											CIA = 15;
											break;
										}
									case 6:
										{
											CIA = "GAM83";
											break;
										}
								}

								break;
							}
						// 1993 standard: same shape as 1988 but with columns 13 and 14 and a
						// different indexed ultimate rate. It is refused for dates before 1992.
						case 1993:
							{
								if (A < 1992)
								{
									CIA = -99;
								}
								else
								{
									switch (Code0)
									{
										case 1:
											{
												CIA = lookup(Date1, zzRangeCIA, 13, false);
												break;
											}
										case 2:
											{
												CIA = 0.06;
												break;
											}
										case 3:
											{
												CIA = lookup(Date1, zzRangeCIA, 14, false);
												break;
											}
										case 4:
											{
												CIA = 0.0325;
												break;
											}
										case 5:
											{
												CIA = 15;
												break;
											}
										case 6:
											{
												CIA = "GAM83";
												break;
											}
									}
								}

								break;
							}
						// 2005 standard: codes 1–4 read columns 16–19, with a 10-year select
						// period and the UP94ICA table.
						case 2005:
							{
								if (A < 1992)
								{
									CIA = -99;
								}
								else
								{
									switch (Code0)
									{
										case 1:
										case 2:
										case 3:
										case 4:
											{
												CIA = lookup(Date1, zzRangeCIA, Code0 + 15, false);
												break;
											}
										case 5:
											{
												CIA = 10;
												break;
											}
										case 6:
											{
												CIA = "UP94ICA";
												break;
											}
									}
								}

								break;
							}
						// 2009 standard: codes 1–4 read columns 21–24 and codes 7–10 read columns
						// 26–29. Code 6 has no fixed table and returns the marker.
						case 2009:
							{
								if (A < 1992)
								{
									CIA = -99;
								}
								else if (Code0 >= 20)
								{
									CIA = lookup(Date1, zzRangeCIA, Code0 + 24, false);
								}
								else
								{
									switch (Code0)
									{
										case 1:
										case 2:
										case 3:
										case 4:
											{
												CIA = lookup(Date1, zzRangeCIA, Code0 + 20, false);
												break;
											}
										case 5:
											{
												CIA = 10;
												break;
											}
										case 6:
											{
												CIA = -99;
												break;
											}
										case 7:
										case 8:
										case 9:
										case 10:
											{
												CIA = lookup(Date1, zzRangeCIA, Code0 + 19, false);
												break;
											}
										case 11:
										case 12:
											{
												CIA = lookup(Date1, zzRangeCIA, Code0 + 20, false);
												if (Convert.ToInt32(CIA) == -99)
												{
													CIA = "";
												}
												break;
											}
										case 13:
											{
												CIA = lookupAsString(Date1, zzRangeCIA, Code0 + 25, false);
												break;
											}
										case 14:
											{
												CIA = lookupAsBool(Date1, zzRangeCIA, Code0 + 25, false);
												break;
											}
										case 15:
											{
												CIA = lookupAsString(Date1, zzRangeCIA, Code0 + 25, false);
												break;
											}
										case 16:
										case 17:
											{
												CIA = lookup(Date1, zzRangeCIA, Code0 + 25, false);
												break;
											}

									}
								}

								break;
							}
					}

				}
			}
			// Read as (code not 13 and not 15) or before 1988. The is-string guard keeps text
			// results such as GAM83 from being passed to Convert.ToInt32, and a boolean converts
			// to 0 or 1, so it is never taken for the marker.
			if (Code0 != 13 && Code0 != 15 || A < 1988)
			{
				if (!(CIA is string) && Convert.ToInt32(CIA) == -99)
				{
					CIA = "";
				}
			}

			return CIA;
		}

		/// <summary>
		/// Alias that forwards to CIA with the same arguments.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ICA",
		Description = "ICA - Standards of Practice - Pension Commuted Values (Section 3500)",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cia.html",
		Category = "Actuarial - Canada",
		Summary = "Returns the interest rates and other parameters prescribed by the Canadian Institute of Actuaries (CIA) for the calculation of commuted value of pension",
		Returns = "the interest rates and other parameters prescribed by the Canadian Institute of Actuaries (CIA) for the calculation of commuted value of pension",
		Remarks = "Only year and month are relevant.  The day of the month does not influence the result.")]

		public static object ICA(

			[ExcelArgument(
			Name = "Date",
			Description = "Date for which we look for the information (from January 1, 1988).")] DateTime Date0,

			[ExcelArgument(
			Name = "Code",
			Description = @"1: Select interest rate (rounded), unindexed pension
2: Ultimate interest rate (rounded), unindexed pension
3: Select interest rate (rounded), indexed pension
4: Ultimate interest rate (rounded), indexed pension
5: Select period (i.e. 15 or 10 years)
6: Mortality table (i.e. GAM83, UP94ICA, UP94G, CPM2014G, ...)
7: Select interest rate (not rounded), unindexed pension
8: Ultimate interest rate (not rounded), unindexed pension, 9: Select interest rate (not rounded), indexed pension
10: Ultimate interest rate (not rounded), indexed pension
11: Select indexation rate for the additional pension benefit (QC SPPA, 60.1)
12: Ultimate indexation rate for the additional pension benefit (QC SPPA, 60.1)")] int Code_Opt = 1,

			[ExcelArgument(
			Name = "Standard",
			Description = "Year of coming into force of the standards which we want to use (e.g. 1988, 1993 or 2005) independently of «Date».  If the parameter «Standard» is not used, the function chooses the standards effective at the given «Date»."
	)] int Standard = 0)
		{

			return (CIA(Date0, Code_Opt, Standard));
		}

		/// <summary>
		/// Keeps ASCII letters and digits, replaces accented Latin-1 vowels with their plain vowel,
		/// and drops every other character. Characters outside the listed ranges, such as ç, spaces
		/// and punctuation, are removed.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CleanString",
		Description = "String function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cleanstring.html",
		Category = "Actuarial - String",
		Summary = "Removes all the non-alphabets and non-numbers characters, removes accents",
		Returns = "the string with only alphabets and numbers",
		Remarks = "remarks on usage and / or possible errors")]

		public static string CleanString(

			[ExcelArgument(
			Name = "String",
			Description = "String of characters")] string Nom

		)
		{
			string CleanString = "";

			// The numeric ranges are the accented lower-case vowels followed by the accented
			// upper-case vowels, each mapped to its base vowel in the same case.
			foreach (char x in Nom)
			{
				if (x >= '0' && x <= '9')
				{
					CleanString += x.ToString();
				}
				else if (x >= 'A' && x <= 'Z')
				{
					CleanString += x.ToString();
				}
				else if (x >= 'a' && x <= 'z')
				{
					CleanString += x.ToString();
				}
				else if (x >= (char)224 && x <= (char)228)
				{
					CleanString += "a";
				}
				else if (x >= (char)232 && x <= (char)235)
				{
					CleanString += "e";
				}
				else if (x >= (char)236 && x <= (char)239)
				{
					CleanString += "i";
				}
				else if (x >= (char)242 && x <= (char)246)
				{
					CleanString += "o";
				}
				else if (x >= (char)249 && x <= (char)252)
				{
					CleanString += "u";
				}
				else if (x >= (char)192 && x <= (char)196)
				{
					CleanString += "A";
				}
				else if (x >= (char)200 && x <= (char)203)
				{
					CleanString += "E";
				}
				else if (x >= (char)204 && x <= (char)207)
				{
					CleanString += "I";
				}
				else if (x >= (char)210 && x <= (char)214)
				{
					CleanString += "O";
				}
				else if (x >= (char)217 && x <= (char)220)
				{
					CleanString += "U";
				}
			}

			return CleanString;
		}

		/// <summary>
		/// Reads the Consumer Price Index tables for Canada or a province. Code 1 returns a monthly
		/// index; code 2 a year-over-year ratio; code 3 a trailing 12-month average; code 4 the
		/// ratio of two trailing 12-month averages. It follows AWE step for step, but with CPI
		/// range names, no code 5, and a monthly fallback for early years.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CPI",
		Description = "Canadian Consumer Price Index",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cpi.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on the CPI for the «Year & Month» in Canada or Province",
		Returns = "Code = 1: Month index; 2: Ratio of month index year/year-1; 3: Average 12-month index; 4: Ratio of 12-month average index year/year-1 (default value is 1)",
		Remarks = "When Month = 13, returns average 12-month index for the year")]

		public static double CPI(

			[ExcelArgument(
			Name = "Year",
			Description = "Year")] int An,

			[ExcelArgument(
			Name = "Month",
			Description = "Month")] int Mois_Opt = 13,

			[ExcelArgument(
			Name = "Code",
			Description = "1: Month index; 2: Ratio of month index year/year-1; 3: Average 12-month index; 4: Ratio of 12-month average index year/year-1 (default value is 1)")] int Code_Opt = 1,

			[ExcelArgument(
			Name = "Increase",
			Description = "True or False")] bool Augmentation = false,

			[ExcelArgument(
			Name = "Province",
			Description = "CA, AL, BC, MA, NB, NF, NS, ON, PEI, QC, SA (default value is CA - Canada)")] string Region = ""
		)
		{
			double CPI = 0;
			int Code0 = (Code_Opt == 0) ? 1 : Code_Opt;
			int mois = (Mois_Opt == 0) ? 13 : Mois_Opt;
			int j = 0;
			double A = 0, B = 0;
			string zzRangeCPISta = null;
			string zzReg = null;


			// Years before 1914 nationally, or before 1979 for a region, return 0; & binds tighter
			// than |, as in AWE.
			if (An < 1914 | An < 1979 & !String.IsNullOrEmpty(Region))
			{
				CPI = 0;
			}
			else
			{

				// Years before 1961 are forced to month 13, the annual column, so any month asked
				// for in those years returns the annual value.
				if (An < 1961)
					mois = 13;

				Region = Region.ToUpper();
				zzReg = Region;
				switch (Region)
				{
					case "CAN":
						zzReg = "";
						break;
					case "CA":
						zzReg = "";
						break;
					case "BC":
						zzReg = "CB";
						break;
					case "NS":
						zzReg = "NE";
						break;
					case "PEI":
						zzReg = "IPE";
						break;
					case "NF":
						zzReg = "TN";
						break;
				}

				// The range is CPI plus the mapped region suffix, built the same way as the AWE
				// ranges.
				zzRangeCPISta = Globals.CstStatWS + "CPI" + zzReg + "Stat'!CPI" + zzReg + "Stat";
				if (Code0 > 2) mois = Math.Min(mois, 12);

				switch (Code0)
				{

					case 1:
						CPI = lookup(An, zzRangeCPISta, mois + 1, false);
						break;

					case 2:
						A = lookup(An, zzRangeCPISta, mois + 1, false) / lookup(An - 1, zzRangeCPISta, mois + 1, false);
						if (Augmentation)
							CPI = A - 1;
						else
							CPI = A;
						break;

					// Trailing 12 months ending at mois, finishing in the previous year. With mois
					// = 12 every month comes from An, and the second loop adds nothing.
					case 3:
						while (mois > 0)
						{
							CPI += lookup(An, zzRangeCPISta, mois + 1, false);
							mois -= 1;
							j += 1;
						}
						An -= 1;
						mois = 12;
						while (j < 12)
						{
							CPI += lookup(An, zzRangeCPISta, mois + 1, false);
							mois -= 1;
							j += 1;
						}
						CPI /= 12.0;
						break;

					// Compares the 12-month window ending at mois with the window a year earlier.
					// With Augmentation the result is a growth rate instead of a ratio.
					case 4:
						while (mois > 0)
						{
							CPI += lookup(An, zzRangeCPISta, mois + 1, false);
							B += lookup(An - 1, zzRangeCPISta, mois + 1, false);
							mois -= 1;
							j += 1;
						}
						An -= 1;
						mois = 12;
						while (j < 12)
						{
							CPI += lookup(An, zzRangeCPISta, mois + 1, false);
							B += lookup(An - 1, zzRangeCPISta, mois + 1, false);
							mois -= 1;
							j += 1;
						}
						if (Augmentation)
						{
							CPI = CPI / B - 1;
						}
						else
						{
							CPI = CPI / B;
						}
						break;
					// Codes outside 1–4 throw, which shows #VALUE! in the cell.
					default:
						throw (new Exception());
				}
			}

			return (CPI);
		}

		/// <summary>
		/// Alias that forwards every argument to CPI.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "IPC",
		Description = "Canadian Consumer Price Index",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cpi.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on the CPI for the «Year & Month» in Canada or Province",
		Returns = "Code = 1: Month index; 2: Ratio of month index year/year-1; 3: Average 12-month index; 4: Ratio of 12-month average index year/year-1 (default value is 1)",
		Remarks = "When Month = 13, returns average 12-month index for the year")]

		public static double IPC(

			[ExcelArgument(
			Name = "Year",
			Description = "Year")] int An,

			[ExcelArgument(
			Name = "Month",
			Description = "Month")] int Mois_Opt = 13,

			[ExcelArgument(
			Name = "Code",
			Description = "1: Month index; 2: Ratio of month index year/year-1; 3: Average 12-month index; 4: Ratio of 12-month average index year/year-1 (default value is 1)")] int Code_Opt = 1,

			[ExcelArgument(
			Name = "Increase",
			Description = "True or False")] bool Augmentation = false,

			[ExcelArgument(
			Name = "Province",
			Description = "CA, AL, BC, MA, NB, NF, NS, ON, PEI, QC, SA (default value is CA - Canada)")] string Region = ""
		)
		{

			return (CPI(An, Mois_Opt, Code_Opt, Augmentation, Region));
		}

		/// <summary>
		/// Reads one column of the CPPStat table for a year; years before 1966 return 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CPP",
		Description = "Canada Pension Plan statistics»",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cpp.html",
		Category = "Actuarial - Canada",
		Summary = "Returns the statistics for Canada Pension Plan for «Year»",
		Returns = "Code = 1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee; 5: Maximum contribution; 6: Enhanced YMPE (2024+); 7: Additional contr. rate for employee (2019+); 8: Additional contr. rate for employee (2024+); 9: Indexation Rate on Jan.1st",
		Remarks = "Default value of Code is 1: YMPE")]

		public static double CPP(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistics (from 1966)")] int An,

			[ExcelArgument(
			Name = "Code",
			Description = "1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee; 5: Maximum contribution; 6: Enhanced YMPE (2024+); 7: Additional contr. rate for employee (2019+); 8: Additional contr. rate for employee (2024+); 9: Indexation Rate on Jan.1st")] object Code_Opt
		)
		{
			double CPP = 0;

			string zzRangeCPPStat = Globals.CstStatWS + "CPPStat'!CPPStat";
			// The code falls back to 1 and is converted to an integer, so 2.0 passed from a cell
			// selects column 3.
			int Code0 = Convert.ToInt32(Optional.Check(Code_Opt, 1.0));

			if (An < 1966)
			{
				CPP = 0;
			}
			else
			{
				CPP = lookup(An, zzRangeCPPStat, Code0 + 1, false);
			}

			return (CPP);
		}

		/// <summary>
		/// Turns a date into an Excel serial number. Non-string input is converted straight to an
		/// integer. A string is split on runs of non-digits, and the positions of Y, M and D in
		/// Format choose which part is the year, month and day. Any failure returns 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "CleanDate",
		Description = "Date, either in string or Excel format, is returned in Excel format",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/cleandate.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date in the Excel format",
		Returns = "a date in the Excel format",
		Remarks = "remarks on usage and / or possible errors")]

		public static int CleanDate(

			[ExcelArgument(
				Name = "Date",
				Description = "Date")] object Date_in = null,

			[ExcelArgument(
				Name = "Format",
				Description = "either: YMD, YDM, MYD, MDY, YMD, YDM")] string Format = "YMD"

		)
		{
			try
			{
				// Numbers, including Excel dates that arrive as serial numbers, skip parsing.
				// Convert.ToInt32 rounds away a time fraction instead of truncating it.
				if (!(Date_in is string))
					return (Convert.ToInt32(Date_in));
				Format = string.IsNullOrEmpty(Format) ? "YMD" : Format.ToUpper();
				// Example: "15/03/2021" splits into 15, 03, 2021. Empty pieces from leading or
				// trailing separators are removed, so the part indexes match the letter positions
				// in Format.
				string[] Parts = System.Text.RegularExpressions.Regex.Split((string)Date_in, "[^0-9]+").Where(x => x != "").ToArray();
				// With Format DMY, Y is at index 2, M at 1 and D at 0, giving 15 March 2021. A
				// two-digit year is used as written, so 21 means year 21.
				DateTime Date_out = new DateTime(Convert.ToInt32(Parts[Format.IndexOf('Y')]), Convert.ToInt32(Parts[Format.IndexOf('M')]), Convert.ToInt32(Parts[Format.IndexOf('D')]));
				return ((int)Date_out.ToOADate());
			}
			catch (Exception)
			{
				// Too few parts, an unknown letter or an invalid date all end here and return 0,
				// which Excel shows as its zero date.
				return (0);
			}
		}

		/// <summary>
		/// Finds the first date, or with Meet All the last, at which each eligibility test is met.
		/// The tests are a minimum time after Date1, a minimum time after Date2, and a points total
		/// that adds the time since both dates. The result can then be moved to the first of the
		/// next month. Tests that are not used keep the first test's date, so they never shift the
		/// minimum or maximum.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "EligDate",
		Description = "Eligibity Date calculation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/eligdate.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date which satisfies the eligibility criteria",
		Returns = "the date which satisfies the eligibility criteria",
		Remarks = "remarks on usage and / or possible errors")]

		public static DateTime EligDate(

			[ExcelArgument(
			Name = "Date 1",
			Description = "First date used (e.g. date of birth)")] DateTime Date1,

			[ExcelArgument(
			Name = "Min 1",
			Description = "Condition 1: Minimum duration after «Date 1», expressed in year(s)")] double Min1,

			[ExcelArgument(
			Name = "Date 2",
			Description = "Second date used (e.g. a date of employment / membership).")] DateTime Date2,

			[ExcelArgument(
			Name = "Min 2",
			Description = "Condition 2: Minimum duration after «Date 2», expressed in year(s).")] double Min2 = 0,

			[ExcelArgument(
			Name = "Min 1-2",
			Description = "Condition on 1 and 2: The sum of points (e.g. age + service), expressed in year(s), calculated according to « Date 1 » and « Date 2 »")] double Min12 = 0,

			[ExcelArgument(
			Name = "Meet All",
			Description = "If FALSE, returns the first date which meets one of the conditions (Min 1, Min 2 or Min 1-2).  If TRUE, returns the first date which meets all the conditions (default is FALSE)")] bool Last = false,

			[ExcelArgument(
			Name = "Next Month",
			Description = "If TRUE, returns the date for the first day of the month which follows or coincides with the first date at which the conditions are met.  Otherwise, returns the exact date (nearest day) (default value is TRUE)")] object Nextt_Opt = null

		)
		{

			bool Nextt = Optional.Check(Nextt_Opt, true);

			// The first test is always computed. Its date is also the starting value for the other
			// two, so a test that is not used ties with it.
			DateTime EligDate = AddDate(Date1, Min1);
			DateTime EligDate1 = EligDate;
			DateTime EligDate12 = EligDate;

			// Excel's own MIN and MAX functions are called through the Application object and
			// return serial numbers, which are converted back with FromOADate.
			Excel.Application xlapp = (Excel.Application)ExcelDnaUtil.Application;

			// The second and points tests are computed only when Date2 is set, meaning later than
			// DateTime.MinValue.
			if (Date2 > DateTime.MinValue)
			{
				if (Min2 > 0.0)
				{
					EligDate1 = AddDate(Date2, Min2);
				}

				if (Min12 > 0.0)
				{
					// Points grow by 2 per year once both dates are past, so the target lies after
					// the later date by half the points still missing. Example: 30 years between
					// birth and hire with Min12 = 85 gives (85 − 30) / 2 = 27.5 years after the
					// hire date.
					var workFuncMin = xlapp.WorksheetFunction.Min(Date1, Date2);
					var datetimeMin = System.DateTime.FromOADate(workFuncMin);

					var workFuncMax = xlapp.WorksheetFunction.Max(Date1, Date2);
					var datetimeMax = System.DateTime.FromOADate(workFuncMax);
					EligDate12 = AddDate(datetimeMax, (Min12 - zDur(datetimeMin, datetimeMax)) / 2);
				}
			}

			// With Meet All, the latest of the three dates is used; otherwise the earliest.
			if (Last)
			{
				var workFuncMax = xlapp.WorksheetFunction.Max(EligDate, EligDate1, EligDate12);
				var datetimeMax = System.DateTime.FromOADate(workFuncMax);
				EligDate = datetimeMax;
			}
			else
			{
				var workFuncMin = xlapp.WorksheetFunction.Min(EligDate, EligDate1, EligDate12);
				var datetimeMin = System.DateTime.FromOADate(workFuncMin);
				EligDate = datetimeMin;
			}

			// A date already on the 1st stays; any other date moves to the 1st of the following
			// month.
			if (Nextt && EligDate.Day != 1)
			{
				EligDate = FirstDayOfMonth(EligDate);
			}

			return (EligDate);
		}

		/// <summary>
		/// Alias that forwards every argument to EligDate.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "DateAdmis",
		Description = "Eligibity Date calculation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/eligdate.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date which satisfies the eligibility criteria",
		Returns = "the date which satisfies the eligibility criteria",
		Remarks = "remarks on usage and / or possible errors")]

		public static DateTime DateAdmis(

			[ExcelArgument(
			Name = "Date 1",
			Description = "First date used (e.g. date of birth)")] DateTime Date1,

			[ExcelArgument(
			Name = "Min 1",
			Description = "Condition 1: Minimum duration after «Date 1», expressed in year(s)")] double Min1,

			[ExcelArgument(
			Name = "Date 2",
			Description = "Second date used (e.g. a date of employment / membership).")] DateTime Date2,

			[ExcelArgument(
			Name = "Min 2",
			Description = "Condition 2: Minimum duration after «Date 2», expressed in year(s).")] double Min2 = 0,

			[ExcelArgument(
			Name = "Min 1-2",
			Description = "Condition on 1 and 2: The sum of points (e.g. age + service), expressed in year(s), calculated according to « Date 1 » and « Date 2 »")] double Min12 = 0,

			[ExcelArgument(
			Name = "Meet All",
			Description = "If FALSE, returns the first date which meets one of the conditions (Min 1, Min 2 or Min 1-2).  If TRUE, returns the first date which meets all the conditions (default is FALSE)")] bool Last = false,

			[ExcelArgument(
			Name = "Next Month",
			Description = "If TRUE, returns the date for the first day of the month which follows or coincides with the first date at which the conditions are met.  Otherwise, returns the exact date (nearest day) (default value is TRUE)")] object Nextt_Opt = null

		)
		{

			return (EligDate(Date1, Min1, Date2, Min2, Min12, Last, Nextt_Opt));
		}

		/// <summary>
		/// Works like EligDate when only a calculation date and the durations already built up at
		/// that date are known. Each test's date is the calculation date plus the time still
		/// missing, never less than zero. The points test again needs half the missing points,
		/// since both durations keep growing.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "EligDate2",
		Description = "Eligibity Date calculation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/eligdate2.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date which satisfies the eligibility criteria",
		Returns = "the date which satisfies the eligibility criteria",
		Remarks = "This function is used when the only date known is the calculation date")]

		public static DateTime EligDate2(

			[ExcelArgument(
			Name = "Date",
			Description = "Date of calculation at which the periods «Dur 1» and «Dur 2» are calculated")] DateTime Date1,

			[ExcelArgument(
			Name = "Dur 1",
			Description = "Duration (in years) accrued at «Date».  «Dur 1» may represent an age, a period of service, …")] double Dur1,

			[ExcelArgument(
			Name = "Min 1",
			Description = "Condition 1: Minimum duration after « Date0 » which relates to « Dur 1 »")] double Min1,

			[ExcelArgument(
			Name = "Dur 2",
			Description = "Duration (in years) accrued at «Date».  «Dur 2» may represent an age, a period of service, …")] double Dur2 = 0,

			[ExcelArgument(
			Name = "Min 2",
			Description = "Condition 2: Minimum duration after «Date» which relates to «Dur 2»")] double Min2 = 0,

			[ExcelArgument(
			Name = "Min 1-2",
			Description = "Condition 1 and 2: The sum of points (e.g. age + service), expressed in year(s), calculated according to «Date», «Dur 1»  and «Dur 2»")] double Min12 = 0,

			[ExcelArgument(
			Name = "Meet All",
			Description = "If FALSE, returns the first date which meets one of the conditions (Min 1, Min 2 or Min 1-2).  If TRUE, returns the first date which meets all the conditions (default is FALSE)")] bool Last = false,

			[ExcelArgument(
			Name = "Next Month",
			Description = "If TRUE, returns the date for the first day of the month which follows or coincides with the first date at which the conditions are satisfied.  Otherwise, returns the exact date (nearest day) (default value is TRUE)")] object Nextt_Opt = null

		)
		{

			bool Nextt = Optional.Check(Nextt_Opt, true);
			DateTime EligDate = default(System.DateTime);
			DateTime EligDate1 = default(System.DateTime);
			DateTime EligDate2 = default(System.DateTime);

			// max(0, Min1 − Dur1): a test already met gives the calculation date itself.
			EligDate = AddDate(Date1, Math.Max(0.0, Min1 - Dur1));
			EligDate1 = EligDate;
			EligDate2 = EligDate;
			if (Min2 > 0.0)
			{
				EligDate1 = AddDate(Date1, Math.Max(0.0, Min2 - Dur2));
			}
			if (Min12 > 0.0)
			{
				// Example: age 55 and service 25 against 85 points leave 5 points, or 2.5 years.
				EligDate2 = AddDate(Date1, Math.Max(0.0, (Min12 - Dur1 - Dur2) / 2));
			}
			// The maximum and minimum are found with plain comparisons here, without calling
			// Excel.
			if (Last)
			{
				DateTime EligDate3temp = EligDate;
				if (EligDate1 > EligDate3temp)
				{
					EligDate3temp = EligDate1;
				}

				if (EligDate2 > EligDate3temp)
				{
					EligDate3temp = EligDate2;
				}

				EligDate = EligDate3temp;
			}
			else
			{
				DateTime EligDate3temp = EligDate;
				if (EligDate1 < EligDate3temp)
				{
					EligDate3temp = EligDate1;
				}

				if (EligDate2 < EligDate3temp)
				{
					EligDate3temp = EligDate2;
				}

				EligDate = EligDate3temp;
			}
			// Same rounding to the next 1st of the month as in EligDate.
			if (Nextt && EligDate.Day != 1)
			{
				EligDate = FirstDayOfMonth(EligDate);
			}
			return (EligDate);
		}

		/// <summary>
		/// Returns the trimmed text after the first separator. When a one-character separator is
		/// missing, IndexOf returns −1, the substring starts at 0, and the whole string comes back
		/// trimmed.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FindFirstName",
		Description = "Last name, First name",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/findfirstname.html",
		Category = "Actuarial - String",
		Summary = "Retrieves the First name from a « Last name, First name » string",
		Returns = "the First name from a « Last name, First name » string",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FindFirstName(

			[ExcelArgument(
			Name = "Name",
			Description = "«Last name, First name» character string")] string Str,

			[ExcelArgument(
			Name = "Separator",
			Description = "The separator between the «First name» and «Last name» (default value is comma «,»)")] string Sep = ",")
		{

			Sep = Sep.Equals("") ? "," : Sep;
			// The start is one past the separator; the length is everything that remains after it.
			Str = Str.Substring(Str.IndexOf(Sep) + Sep.Length, Str.Length - Str.IndexOf(Sep) - Sep.Length);
			return (Str.Trim());
		}

		/// <summary>
		/// Returns the trimmed text before the first separator, or the input as given when the
		/// separator is missing.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FindLastName",
		Description = "Last name, First name",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/findlastname.html",
		Category = "Actuarial - String",
		Summary = "Retrieves the Last name from a « Last name, First name » string",
		Returns = "the Last name from a « Last name, First name » string",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FindLastName(

			[ExcelArgument(
			Name = "Name",
			Description = "«Last name, First name» character string")] string Str,

			[ExcelArgument(
			Name = "Separator",
			Description = "The separator between the «First name» and «Last name» (default value is comma «,»)")] string Sep = ",")
		{

			Sep = Sep.Equals("") ? "," : Sep;
			try
			{
				// A missing separator makes IndexOf −1, so Substring throws and the catch returns
				// the string untrimmed.
				Str = Str.Substring(0, Str.IndexOf(Sep));
				return (Str.Trim());
			}
			catch (Exception)
			{
				return (Str);
			}
		}

		/// <summary>
		/// Snaps a date to the 1st of its month, then by default moves one month ahead, and can
		/// then roll forward past Saturday and Sunday. A date already on the 1st also moves a month
		/// ahead when Next Month is true: 1 March becomes 1 April.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FirstDayOfMonth",
		Description = "First Day of the Month",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/firstdayofmonth.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date which is the first day of the current month or of the next month",
		Returns = "the date which is the first day of the current month or of the next month",
		Remarks = "remarks on usage and / or possible errors")]

		public static DateTime FirstDayOfMonth(

			[ExcelArgument(
				Name = "Date",
				Description = "Date")] DateTime Dt,

				[ExcelArgument(
				Name = "Next Month",
				Description = "TRUE if we want 1st of the following month.  FALSE if we want 1st of the current month.  (default value is TRUE)")] object Prochain_Opt = null,

				[ExcelArgument(
				Name = "Working Day",
				Description = "TRUE if we want the first working day of the month (i.e. from Monday to Friday).  FALSE if we want 1st of the month, whether it is a working day or not. (default value is FALSE)")] object Ouvrable_Opt = null)
		{
			bool Prochain = Optional.Check(Prochain_Opt, true);
			bool Ouvrable = Optional.Check(Ouvrable_Opt, false);

			// Only dates after the 1st are rebuilt; this also drops any time of day.
			if (Dt.Day > 1)
			{
				Dt = new DateTime(Dt.Year, Dt.Month, 1);
			}
			// Next Month falls back to true when omitted.
			if (Prochain)
			{
				Dt = Dt.AddMonths(1);
			}
			// Moves forward at most two days, to the Monday, when the 1st is a weekend day.
			if (Ouvrable)
			{
				while (Dt.DayOfWeek == System.DayOfWeek.Sunday || Dt.DayOfWeek == System.DayOfWeek.Saturday)
					Dt = Dt.AddDays(1.0);
			}
			return (Dt);
		}

		/// <summary>
		/// Writes a date in words from the month names in Globals. Any language whose first letter
		/// is not F is treated as English, and an empty language means French.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FmtDate",
		Description = "Format a Date",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/fmtdate.html",
		Category = "Actuarial - Date",
		Summary = "Returns a string of characters representing the «Date» either in French or English",
		Returns = "a string of characters representing the Date either in French or English",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FmtDate(

			[ExcelArgument(
			Name = "Date",
			Description = "Date")] DateTime D,

			[ExcelArgument(
			Name = "Language",
			Description = "Language.  Must be either «F» for French or «E» for English (default value is F)")] string L = "F")
		{

			// Only the first letter counts, in lower case, so "French", "fr" and "F" all select
			// French.
			L = (L.Length > 0) ? L.Substring(0, 1).ToLower() : "";
			L = (L.Equals("")) ? "f" : L;
			int Mois = 0;
			int Jours = 0;
			int Annee = 0;

			Annee = D.Year;
			Mois = D.Month;
			Jours = D.Day;

			// French is written day, month, year; English is written month day, comma, year. Month
			// names come from the Globals arrays indexed by month − 1.
			if (L == "f")
			{
				return (Jours.ToString() + " " + Globals.gFrench[Mois - 1] + " " + Annee.ToString());
			}
			else
			{
				return (Globals.gEnglish[Mois - 1] + " " + Jours.ToString() + ", " + Annee.ToString());
			}
		}

		/// <summary>
		/// Returns the month name from the French or English list in Globals, with the same
		/// language rules as FmtDate.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FmtMonth",
		Description = "Format the Month of a Date",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/fmtmonth.html",
		Category = "Actuarial - Date",
		Summary = "Returns a string of character representing the month of «Date» either in French or English",
		Returns = "a string of character representing the month of «Date» either in French or English",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FmtMonth(

			[ExcelArgument(
			Name = "Date",
			Description = "Date")] DateTime D,

			[ExcelArgument(
			Name = "Language",
			Description = "Language.  Must be either «F» for French or «E» for English (default value is F)")] string L = "F")
		{

			L = (L.Length > 0) ? L.Substring(0, 1).ToLower() : "";
			L = (L.Equals("")) ? "f" : L;
			int Mois = D.Month;

			if (L == "f")
			{
				// The French name is rebuilt from its first character and the rest, which gives
				// back the stored name unchanged.
				return (Globals.gFrench[Mois - 1].Substring(0, 1) + Globals.gFrench[Mois - 1].Substring(1, Globals.gFrench[Mois - 1].Length - 1));
			}
			else
			{
				return (Globals.gEnglish[Mois - 1]);
			}
		}

		/// <summary>
		/// Formats a number with fr-CA or en-CA culture, N for plain numbers or C for currency,
		/// with Dec decimals. A negative Dec rounds to tens, hundreds and so on. The text of DSign
		/// is not used; only whether it is empty matters, and the currency symbol comes from the
		/// culture.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FmtNum",
		Description = "Format a Number into a string of characters",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/fmtnum.html",
		Category = "Actuarial - String",
		Summary = "Format a number into a string of characters",
		Returns = "a number as a string of characters",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FmtNum(

			[ExcelArgument(
			Name = "Number",
			Description = "Number that is being formatted")] double Num,

			[ExcelArgument(
			Name = "Decimal",
			Description = "Number of decimal wanted (default value is 0)")] int Dec = 0,

			[ExcelArgument(
			Name = "Language",
			Description = "Language.  Must be either «F» for French or «E» for English (default value is F)")] string Langue = "f",

			[ExcelArgument(
			Name = "Currency sign",
			Description = "Currency sign (default value is none)")] string DSign = "")
		{

			// Empty or "f" means French; otherwise the first letter in lower case decides, so "E"
			// gives English and "F" still gives French.
			Langue = (Langue == "f" || string.IsNullOrEmpty(Langue)) ? "f" : Langue.Substring(0, 1).ToLower();
			string Format = null;
			System.Globalization.CultureInfo CI = null;

			if (Langue == "f")
				CI = System.Globalization.CultureInfo.CreateSpecificCulture("fr-CA");
			else
				CI = System.Globalization.CultureInfo.CreateSpecificCulture("en-CA");

			if (string.IsNullOrEmpty(DSign))
				Format = "N";
			else
				Format = "C";

			// Dec −2 rounds to hundreds: 12345.6 is floored to 12345, 123.45 rounds to 123 (ties
			// go to even), and the result is 12300 shown with no decimals.
			if (Dec < 0)
			{
				Num = Math.Floor(Num);
				Num = Math.Round(Num / Math.Pow(10, -Dec)) * Math.Pow(10, -Dec);
				Dec = 0;
			}

			Format += Dec.ToString();
			return (Num.ToString(Format, CI));
		}

		/// <summary>
		/// Returns the quarter of a date as a French or English label, with the same language rules
		/// as FmtDate.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FmtQuarter",
		Description = "Format the Quarter of a Date",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/fmtquarter.html",
		Category = "Actuarial - Date",
		Summary = "Retrieves the Quarter of «Date»",
		Returns = "the Quarter of «Date» as a string of characters",
		Remarks = "remarks on usage and / or possible errors")]

		public static string FmtQuarter(

			[ExcelArgument(
			Name = "Date",
			Description = "Date")] DateTime D,

			[ExcelArgument(
			Name = "Language",
			Description = "Language.  Must be either «F» for French or «E» for English (default value is F)")] string L = "F")
		{

			string FmtQuarter = null;
			L = (L.Length > 0) ? L.Substring(0, 1).ToLower() : "";
			L = (L.Equals("")) ? "f" : L;
			int Mois = D.Month;

			if (L == "f")
			{
				switch (Mois)
				{
					case 1:
					case 2:
					case 3:
						FmtQuarter = "1er trimestre";
						break;
					case 4:
					case 5:
					case 6:
						FmtQuarter = "2e trimestre";
						break;
					case 7:
					case 8:
					case 9:
						FmtQuarter = "3e trimestre";
						break;
					case 10:
					case 11:
					case 12:
						FmtQuarter = "4e trimestre";
						break;
				}
			}
			else
			{
				switch (Mois)
				{
					case 1:
					case 2:
					case 3:
						FmtQuarter = "1st Quarter";
						break;
					case 4:
					case 5:
					case 6:
						FmtQuarter = "2nd Quarter";
						break;
					case 7:
					case 8:
					case 9:
						FmtQuarter = "3rd Quarter";
						break;
					case 10:
					case 11:
					case 12:
						FmtQuarter = "4th Quarter";
						break;
				}
			}

			return (FmtQuarter);
		}

		/// <summary>
		/// Approximate rate of return for a period. Net income is halved against the average fund:
		/// 2(I − E) / (A + B − (I − E)). Example: A 100, B 110, I 12, E 2 gives 20 / 200 = 10%.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "FundReturn",
		Description = "Performance of assets during a period",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/fundreturn.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the performance of assets during a period",
		Returns = "the performance of assets during a period",
		Remarks = "remarks on usage and / or possible errors")]

		public static double FundReturn(

			[ExcelArgument(
			Name = "Starting value",
			Description = "Value of assets at the beginning of the period")] double A,

			[ExcelArgument(
			Name = "Ending value",
			Description = "Value of assets at the end of the period")] double B,

			[ExcelArgument(
			Name = "Investment incomes",
			Description = "Investment incomes during the period")] double I,

			[ExcelArgument(
			Name = "Expenses",
			Description = "Expenses during the period")] double Depenses = 0
		)
		{

			if (Depenses < 0)
			{
				Depenses = -Depenses;
			}

			// Expenses always reduce income, whatever sign they are given with, because a negative
			// value is flipped first.
			return (2 * (I - Depenses) / (A + B - (I - Depenses)));
		}

		/// <summary>
		/// Returns the survivorship value at any age by interpolating in an LX vector with
		/// Utility.interpolateLx.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "GetLx",
		Description = "Lx value at age x",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/getlx.html",
		Category = "Actuarial",
		Summary = "Return the Lx value at age x",
		Returns = "Lx value at age x",
		Remarks = "remarks on usage and / or possible errors")]

		public static double GetLx(

			[ExcelArgument(
			Name = "Age",
			Description = "Age at which we want the Lx value")] double Age,

			[ExcelArgument(
			Name = "Lx",
			Description = "Vector of Lx produced by the LX function")] double[] Lx
		)
		{
			return Utility.interpolateLx(Lx, Age);
		}

		/// <summary>
		/// Returns a text label such as "_20-24" for the bracket that holds Number. The first
		/// bracket holds everything below Minimum. Each later bracket spans Spread integers
		/// starting at Minimum. The last bracket, NbSpread, is open-ended. Numbers are padded to
		/// one width by Utility.FillGrid so the labels sort as text.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "Grid",
		Description = "Range builder",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/grid.html",
		Category = "Actuarial - String",
		Summary = "Returns a character string indicating the range to which « Number » belongs",
		Returns = "A range, formatted as a character string",
		Remarks = "remarks on usage and / or possible errors")]

		public static string Grid(

			[ExcelArgument(
			Name = "Number",
			Description = "Figure for which we want to obtain « Grid »")] double Number,

			[ExcelArgument(
			Name = "Minimum",
			Description = "Starting number of the second bracket (default is 0)")] int Minimum = 0,

			[ExcelArgument(
			Name = "Spread",
			Description = "Spread within each bracket (default is 5)")] object Spread_Opt = null,

			[ExcelArgument(
			Name = "NbSpread",
			Description = "Number of brackets considered (default is 10)")] object NbSpread_Opt = null
		)
		{

			int Spread = Convert.ToInt32(Optional.Check(Spread_Opt, 5.0));
			int NbSpread = Convert.ToInt32(Optional.Check(NbSpread_Opt, 10.0));

			int Cb = 0;
			int hbr = 0;
			int lbr = 0;
			string lbrStr = null;
			string hbrStr = null;
			int FindLen = 0;

			// The width is the digit count of the start of the last bracket: Minimum 20, Spread 5,
			// NbSpread 10 gives 20 + 8 × 5 = 60, two digits.
			FindLen = findLen((Minimum + ((NbSpread - 2) * Spread)));

			// Example with Minimum 20 and Spread 5: 32 gives 1 + floor(17 / 5) = 4, the bracket
			// 30–34. 20 gives bracket 2. 70 would give 12 and is capped at 10.
			if (Number < Minimum)
			{
				Cb = 1;
			}
			else
			{
				Cb = Math.Min(NbSpread, 1 + (int)Math.Floor(((double)Spread + Number - Minimum) / Spread));
			}

			// By the code, lbr ends up as the bracket's upper bound and hbr as its lower bound:
			// bracket 4 gives 34 and 30.
			lbr = Minimum + (Cb - 1) * Spread - 1;
			hbr = lbr - Spread + 1;

			// The first bracket is written as dots followed by Minimum − 1, such as "_..-19". The
			// last is written as its lower bound followed by dots, such as "_60-..".
			if (Cb == 1)
			{
				lbrStr = new string('.', FindLen);
				hbrStr = Utility.FillGrid(Convert.ToString(Minimum - 1), " ", FindLen);
			}
			else if (Cb == NbSpread)
			{
				lbrStr = Utility.FillGrid(Convert.ToString(hbr), " ", FindLen);
				hbrStr = new string('.', FindLen);
			}
			else
			{
				lbrStr = Utility.FillGrid(Convert.ToString(hbr), "_", FindLen);
				hbrStr = Utility.FillGrid(Convert.ToString(lbr), " ", FindLen);
			}

			return ("_" + lbrStr + "-" + hbrStr);
		}

		/// <summary>
		/// Turns "Last, First" into "First Last". It uses the same split rules as FindFirstName and
		/// FindLastName: "B, A" becomes "A B".
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "InvName",
		Description = "Last Name, First Name function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/invname.html",
		Category = "Actuarial - String",
		Summary = "Returns a string of character with first name first followed by last name",
		Returns = "first name first followed by last name",
		Remarks = "remarks on usage and / or possible errors")]

		public static string InvName(

			[ExcelArgument(
			Name = "Name",
			Description = "Character string  of type «Last name, First name»")] string Str,

			[ExcelArgument(
			Name = "Separator",
			Description = "A single character that separates the Last name from the First name in Name (default is comma)")] string Sep = ","
		)
		{

			Sep = Sep.Equals("") ? "," : Sep;

			// The text after the separator; when a one-character separator is missing, this is the
			// whole string.
			string S1 = Str.Substring(Str.IndexOf(Sep) + Sep.Length, Str.Length - Str.IndexOf(Sep) - Sep.Length);

			string S2;
			try
			{
				// When the separator is missing, Substring throws and the last-name part becomes
				// empty, so the result is the name followed by a space.
				S2 = Str.Substring(0, Str.IndexOf(Sep));
			}
			catch (Exception)
			{
				S2 = "";
			}

			return (S1.Trim() + " " + S2.Trim());

		}

		/// <summary>
		/// Returns the characters of the string in reverse order.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "InvString",
		Description = "String function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/invstring.html",
		Category = "Actuarial - String",
		Summary = "Returns a string of character having the same length as String0 but with all characters inverted (the first character becomes the last, …)",
		Returns = "Inverted string",
		Remarks = "remarks on usage and / or possible errors")]

		public static string InvString(

			[ExcelArgument(
				Name = "String",
				Description = "Any character string")] string Str
		)
		{
			int i = 0;
			string S1 = null;
			string InvString = "";

			i = Str.Length - 1;

			while (i >= 0)
			{
				S1 = Str.Substring(i, 1);
				InvString += S1;
				i--;
			}

			return (InvString);
		}

		/// <summary>
		/// Values a life annuity of 1 per year on one life, or on two lives with a reversion share.
		/// It supports a guarantee, a deferral, a payment term, indexation, a payment frequency,
		/// due or arrears timing, a share of married members and a partial first indexation.
		/// JSClass does the payment-by-payment sum; this method sets the number of payments, scales
		/// the sum to a yearly amount and applies survival over the deferral.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "JS",
		Description = "Lifetime annuity function on 1 or 2 lives",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/js.html",
		Category = "Actuarial",
		Summary = "Returns the value at « Age1 » of the $1 of annual lifetime annuity",
		Returns = "The value at « Age1 » of the $1 of annual lifetime annuity",
		Remarks = "remarks on usage and / or possible errors",
		IsThreadSafe = true
		)]

		public static double JS(

			[ExcelArgument(
			Name = "age1",
			Description = "Age of the first annuitant")] double age1,

			[ExcelArgument(
			Name = "lx1",
			Description = "Vector of Lx related to the first annuitant and calculated with the Lx function")] double[] lx1,

			[ExcelArgument(
			Name = "interest",
			Description = "Interest rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] interet,

			[ExcelArgument(
			Name = "age2",
			Description = "Age of the secondary annuitant.  Relevant only if « Reversion » > 0")] double age2 = 0,

			[ExcelArgument(
			Name = "lx2",
			Description = "Vector of Lx related to the co-annuitant and calculated with the Lx function.  Relevant only if « Reversion » > 0")] object[] lx2_Opt = null,

			[ExcelArgument(
			Name = "reversion",
			Description = "Reversion of the annuity to the secondary annuitant after the death of the first annuitant, e.g. 0.6 or 60% if continuation of 60% of the annuity.  No reduction during the « Guarantee »")] double reversion = 0,

			[ExcelArgument(
			Name = "guarantee",
			Description = "Certain period of the annuity expressed in year(s) and starting after deferment period")] double garantie = 0,

			[ExcelArgument(
			Name = "deferred",
			Description = "Deferment period, expressed in year(s), for the payment of the first of annuity instalment")] double differe = 0,

			[ExcelArgument(
			Name = "years paid",
			Description = "Period of payment of annuity, expressed in year(s), and starting after the deferment period « Deferred  » (default value is payable during whole lifetime)")] object annpaye_Opt = null,

			[ExcelArgument(
			Name = "indexation",
			Description = "Indexation rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] object[] indexation_Opt = null,

			[ExcelArgument(
			Name = "first age index",
			Description = "Age of the first annuitant at which the indexation starts (default is Age1 + 1 + deferred)")] object first_age_index_Opt = null,

			[ExcelArgument(
			Name = "frequency",
			Description = "Frequency of annual instalment(s) (default is 12)")] object freq_Opt = null,

			[ExcelArgument(
			Name = "due",
			Description = "TRUE if annuity payments are made at the beginning of each period « Frequency », FALSE otherwise (default is TRUE)")] object due_Opt = null,

			[ExcelArgument(
			Name = "qx-pre",
			Description = "TRUE if there is a mortality discount during the deferment period « Deferred ».  FALSE otherwise (default is TRUE)")] object qxpre_Opt = null,

			[ExcelArgument(
			Name = "certain reduced",
			Description = "Indicates if the annuity certain is reduced after the death of the first annuitant.  FALSE, if the annuity is not reduced and TRUE otherwise, in which case it is reduced according to « Reversion » (default is FALSE)"
	)] bool certain_reduced = false,

			[ExcelArgument(
			Name = "percentage married",
			Description = "Probability that the first annuitant has a spouse at retirement (default is 100%)"
	)] object pcmar_Opt = null,

			[ExcelArgument(
			Name = "fraction first indexation",
			Description = "Fraction, between 0 and 1, applied to first indexation (default is 1)"
	)] object fraction_first_index_Opt = null)
		{

			// Defaults: 120 years paid, which in effect means for life; −1 as the fallback for the
			// first indexation age; 100% married; a full first indexation. Frequency, timing and
			// the qx-pre flag come from Globals.
			double[] lx2 = Optional.Check<double>(lx2_Opt);
			double annpaye = Optional.Check(annpaye_Opt, 120.0);
			double first_age_index = Optional.Check(first_age_index_Opt, -1.0);
			double freq = Optional.Check(freq_Opt, Globals.CstFreq);
			bool due = Optional.Check(due_Opt, Globals.CstIsDue);
			bool qxpre = Optional.Check(qxpre_Opt, Globals.CstIsQxPre);
			double pcmar = Optional.Check(pcmar_Opt, 1.0);
			double fraction_first_index = Optional.Check(fraction_first_index_Opt, 1.0);
			double[] indexation = new double[1];

			// As in CERTAIN, indexation stays {0} when its first cell is empty.
			if (!(indexation_Opt[0] is ExcelEmpty))
				indexation = Optional.Check<double>(indexation_Opt);

			double nbdur;

			// The number of payments is capped at the end of the mortality table for the younger
			// life when a reversion applies, and for the first life otherwise. A due annuity gets
			// one extra payment because it starts at time 0.
			if (reversion > 0)
				nbdur = freq * (1.0 + Globals.CstLenQx - Math.Min(age1, age2));
			else
				nbdur = freq * (1.0 + Globals.CstLenQx - age1);

			if (due)
				nbdur += 1.0;

			// The paid term in payments is the smaller of the requested years × freq and that cap,
			// then truncated to a whole count n.
			annpaye = Math.Min(freq * annpaye, nbdur);
			int n = (int)annpaye;

			if (n <= 0)
				return (0.0);

			// JSClass gets every setting plus both the count n and the unrounded annpaye.
			JSClass JSclass = new JSClass(age1, lx1, interet, age2, lx2, reversion, garantie, differe, annpaye, indexation, first_age_index, freq, due, qxpre, certain_reduced, pcmar, fraction_first_index, n);

			// The sum is in units of single payments; dividing by freq gives the value of 1 per
			// year.
			double J_S = JSclass.getSum();
			J_S = J_S / freq;

			// With the qx-pre flag and a deferral, the value is multiplied by the first life's
			// survival over the deferral, lx(age1 + differe) / lx(age1). This is skipped when lx
			// at age1 is 0, to avoid dividing by zero.
			if (qxpre && differe > 0)
			{
				double tPxMal1 = Utility.interpolateLx(lx1, age1);
				if (tPxMal1 > 0)
				{
					double tPxMal2 = Utility.interpolateLx(lx1, age1 + differe);
					J_S = J_S * tPxMal2 / tPxMal1;
				}
			}

			return (J_S);
		}

		/// <summary>
		/// Returns the last day of the month, optionally moved back to the last weekday. It goes to
		/// the 1st of the next month through FirstDayOfMonth's defaults and steps back one day: 10
		/// Feb 2024 → 1 Mar 2024 → 29 Feb 2024.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "LastDayOfMonth",
		Description = "Date function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/lastdayofmonth.html",
		Category = "Actuarial - Date",
		Summary = "Returns the date which corresponds to the last day of the month for a given « Date »",
		Returns = "The date which corresponds to the last day of the month for a given « Date »",
		Remarks = "remarks on usage and / or possible errors")]

		public static DateTime LastDayOfMonth(

			[ExcelArgument(
			Name = "Date",
			Description = "A date")] DateTime Dt,

			[ExcelArgument(
			Name = "Working Day",
			Description = "Whether we want the last working day of the month (i.e. from Monday to Friday) or not (default is FALSE)")] bool Ouvrable = false
		)
		{

			// FirstDayOfMonth moves to the next month even when Dt is already on the 1st, so 1
			// March still gives 31 March.
			Dt = FirstDayOfMonth(Dt);
			Dt = Dt.Subtract(new TimeSpan(1, 0, 0, 0));
			if (Ouvrable)
			{
				// Steps back at most two days, to the Friday.
				while (Dt.DayOfWeek == System.DayOfWeek.Sunday || Dt.DayOfWeek == System.DayOfWeek.Saturday)
					Dt = Dt.Subtract(new TimeSpan(1, 0, 0, 0));
			}

			return (Dt);
		}

		/// <summary>
		/// Values 1 payable at death for cover that starts at AgeIns and lasts zzDur years. For
		/// each year of cover from Age on, the deaths in that year (the drop in lx) are multiplied
		/// by the year's weight and discounted to mid-year, then the total is divided by lx at the
		/// valuation age.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "LifeIns",
		Description = "Life Insurance function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/lifeins.html",
		Category = "Actuarial",
		Summary = "Returns the value at « Age » of the $1 of payable on the death on and after « Age » but before « AgeIns + Dur »",
		Returns = "The value at « Age » of the $1 of payable on the death on and after « Age » but before « AgeIns + Dur »",
		Remarks = "remarks on usage and / or possible errors")]

		public static double LifeIns(

			[ExcelArgument(
			Name = "Age",
			Description = "Age at which the life insurance value is calculated")] double Age,

			[ExcelArgument(
			Name = "AgeIns",
			Description = "Age at which the insurance coverage starts")] double AgeIns,

			[ExcelArgument(
			Name = "Lx",
			Description = "Vector of Lx related to the person covered by the life insurance (must use LX function)")] double[] Lx,

			[ExcelArgument(
			Name = "Interest",
			Description = "Interest rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] Interest,

			[ExcelArgument(
			Name = "Duration",
			Description = "Duration of the insurance coverage in years starting at AgeIns (default is lifetime)")] double zzDur = 0,

			[ExcelArgument(
			Name = "Qx-Pre",
			Description = "TRUE if there is a mortality discount during the period  from « Age » to « AgeIns ».  FALSE otherwise (default is TRUE)")] object QxPre_Opt = null,

			[ExcelArgument(
			Name = "Weight",
			Description = "Vector of weights applied on life insurance volume after « AgeIns ».  Default is 1)")] object[] Weight_Opt = null
		)
		{
			double LifeIns = 0;
			double APV = 0;
			double j = 0;
			int i = 0;
			int n = 0;
			double step = 0;
			double w = 1.0;
			double tDecr = 0.0;
			double[] Weight = Optional.Check(Weight_Opt, new double[] { 1 });
			bool QxPre = Optional.Check(QxPre_Opt, Globals.CstIsQxPre);

			// A zero duration means cover to the end of the mortality table. Any duration is
			// capped there.
			if (zzDur == 0)
			{
				zzDur = Globals.CstLenQx - AgeIns;
			}
			else
			{
				zzDur = Math.Min(zzDur, Globals.CstLenQx - AgeIns);
			}
			n = Weight.Length;
			j = AgeIns;
			// Years are stepped from AgeIns one at a time; i is the weight index and moves forward
			// even for skipped years.
			while (j < AgeIns + zzDur)
			{
				// Past the end of the weight vector, the last weight is kept for every remaining
				// year.
				if (i < n)
					w = Weight[i];
				// A year that ends by Age is skipped. With Age 60 and AgeIns 55, years 55 to 59
				// are skipped, and the year starting at 60 is the first counted. With a fractional
				// Age such as 60.5, the year from 60 to 61 is counted in full.
				if (j + 1 <= Age)
					i += 1;
				else
				{
					// The last year can be partial. Deaths are discounted to the middle of the
					// step, measured from Age: the year from 60 to 61 with Age 60 is discounted
					// 0.5 years.
					step = Math.Min(1, AgeIns + zzDur - j);
					tDecr = (GetLx(j, Lx) - GetLx(j + step, Lx));
					APV = APV + tDecr * w * VT(Interest, (j + step / 2 - Age));
					i += 1;
				}
				j += 1;
			}

			// With the qx-pre flag, the value allows for death between Age and AgeIns by dividing
			// by lx at Age; otherwise survival to AgeIns is assumed.
			if (QxPre)
			{
				LifeIns = APV / GetLx(Age, Lx);
			}
			else
			{
				LifeIns = APV / GetLx(Math.Max(Age, AgeIns), Lx);
			}

			return (LifeIns);
		}

		/// <summary>
		/// Builds the vector of lx values from a mortality table for a sex or a blend of sexes.
		/// Optional changes are applied in a fixed order: mortality improvement (static or by age
		/// at valuation), then a load on qx, then an age shift. The radix is 1,000,000, and a 0 is
		/// put in front, so lx at age a sits at index a + 1. The result is cached on the full set
		/// of arguments.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "LX",
		Description = "Returns a vector of Lx for age = 0 to 120 years.  The function « Lx » cannot be used by itself.  Is used as a parameter to the actuarial functions: JS, tPx, tQx, LifeIns, ...",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/lx.html",
		Category = "Actuarial",
		Summary = "Returns a vector of Lx for age = 0 to 120 years",
		Returns = "A vector of Lx for age = 0 to 120 years.",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] LX(

			[ExcelArgument(
				Name = "Sex",
				Description = "1 for a man, 2 for a woman.  In between for unisex rates mortality rates (linear interpolation)")] double Sexe,

			[ExcelArgument(
				Name = "Qx Table",
				Description = "Mortality table used (default is « UP94ICA »)")] object NomQx_Opt = null,

			[ExcelArgument(
				Name = "Age Move",
				Description = "When positive, qx is made older by « AgeMove » year(s).  When negative, qx is made younger by « AgeMove » year(s) (must be an integer)")] int AgeMove = 0,

			[ExcelArgument(
				Name = "Load",
				Description = "qx rates are increased by multiplying them by (1 + « Load »).  Thus, if « Load » is negative, qx rates will be reduced (default is 0)")] double Load = 0,

			[ExcelArgument(
				Name = "Projection",
				Description = "Indicates if a projection scale is applied to qx rates (default is FALSE)")] bool Projection = false,

			[ExcelArgument(
				Name = "Projection Scale",
				Description = "Projection scale used (default is « ECH_AA »)")] object ProjectionScale_Opt = null,

			[ExcelArgument(
				Name = "Projection Base Year",
				Description = "Basic year of the mortality table (default is 1994)")] object ProjectionBaseYear_Opt = null,

			[ExcelArgument(
				Name = "Year of valuation",
				Description = "Year of valuation.  Used to calculate the number of years of projection")] int AnEval = 0,

			[ExcelArgument(
				Name = "Age at valuation",
				Description = "Age at the valuation date.  Used only for dynamic projection of mortality rates (when set to 0, no dynamic projection is done)")] int AgeEval = 0
		)
		{
			string NomQx = Optional.Check(NomQx_Opt, Globals.CstNomQx);
			string ProjectionScale = Optional.Check(ProjectionScale_Opt, "ECH_AA");
			int ProjectionBaseYear = Convert.ToInt32(Optional.Check(ProjectionBaseYear_Opt, 1994.0));

			LXParams ThisLXParams = new LXParams(Sexe, NomQx, AgeMove, Load, Projection,
				ProjectionScale, ProjectionBaseYear, AnEval, AgeEval);

			// A cache hit returns the stored array object itself; every caller with the same
			// arguments gets that same instance.
			var ThisHash = ThisLXParams.hash();
			if (LXParamsDic.ContainsKey(ThisHash))
			{
				double[] Lx = null;
				LXParamsDic.TryGetValue(ThisHash, out Lx);
				return (Lx);
			}

			Array QxAge1 = null;
			Array QxAge2 = null;
			Array QxAge3 = null;
			Array QAmelio = null;
			Array QxAmelio1 = null;
			Array QxAmelio2 = null;
			Array Qx = null;
			int i = 0;
			int j = 0;
			int i1 = 0;
			int phas1 = 0;
			int valfin1 = 0;
			string tabQx;
			// 122 slots: the radix plus one lx per table row. Slots after Globals.CstLenQx stay 0.
			double[] Lx1 = new double[122];
			for (var k = 0; k < Lx1.Length; k++)
				Lx1[k] = 0.0;

			double P1 = 0.0;
			double P2 = 0.0;
			int tabStart;
			int tabEnd;
			string ageTable;
			double C1 = 0.0;
			bool isMonoTable = false;

			tabQx = Utility.zzNomQx(Sexe, NomQx);

			// Sex 1 or 2 reads one table column. A value strictly between them blends two tables
			// row by row.
			if (Sexe == 1 | Sexe == 2)
			{
				QxAge1 = getRangeValues(Globals.CstQxWS + tabQx, false);
			}
			else if (Sexe > 1 & Sexe < 2)
			{
				// The weights come from the fractional part of Sexe: 1.3 gives 0.7 on table 1 and
				// 0.3 on table 2. The blend is written into QxAge1 row by row.
				P1 = (1 - Utility.Frac(Sexe));
				P2 = 1 - P1;
				QxAge1 = getRangeValues(Globals.CstQxWS + tabQx + "1", false);
				QxAge2 = getRangeValues(Globals.CstQxWS + tabQx + "1", false);
				QxAge3 = getRangeValues(Globals.CstQxWS + tabQx + "2", false);
				for (i = 1; i <= Globals.CstLenQx; i++)
					QxAge1.SetValue(P1 * (double)QxAge2.GetValue(i, 1) + P2 * (double)QxAge3.GetValue(i, 1), i, 1);
			}

			// Qx and QxAge1 are the same array object, so every later step changes the table
			// values in place. The projection formulas read each row before writing it.
			Qx = QxAge1;

			// The projection scale's first and last years come from named ranges.
			// Utility.FindScaleTab picks the sheet prefix for the scale's improvement ranges.
			if (Projection)
			{
				ProjectionScale = ProjectionScale.ToUpper();
				tabStart = getRangeValue<int>(Globals.CstQxWS + ProjectionScale + "Start");
				tabEnd = getRangeValue<int>(Globals.CstQxWS + ProjectionScale + "End");
				ageTable = Utility.FindScaleTab(ProjectionScale, tabStart, tabEnd);
				// Equal first and last years mean a one-column scale and isMonoTable false; tabEnd
				// is then reset to 1 or 0. Different years mean one column per calendar year and
				// isMonoTable true.
				if (tabStart == tabEnd)
				{
					tabEnd = Convert.ToInt32(tabStart == 1);
					isMonoTable = false;
				}
				else
				{
					isMonoTable = true;
				}

				if (Sexe == 1)
				{
					QAmelio = getRangeValues(ageTable + ProjectionScale + "1", false);
				}

				if (Sexe == 2)
				{
					QAmelio = getRangeValues(ageTable + ProjectionScale + "2", false);
				}

				// Blended sexes also blend the improvement rates, for one column or for every year
				// column.
				if (Sexe > 1 & Sexe < 2)
				{
					QAmelio = getRangeValues(ageTable + ProjectionScale + "1", false);
					QxAmelio1 = getRangeValues(ageTable + ProjectionScale + "1", false);
					QxAmelio2 = getRangeValues(ageTable + ProjectionScale + "2", false);
					if (!isMonoTable)
					{
						for (i = 1; i <= Globals.CstLenQx; i++)
							QAmelio.SetValue(P1 * (double)QxAmelio1.GetValue(i, 1) + P2 * (double)QxAmelio2.GetValue(i, 1), i, 1);
					}
					else
					{
						for (i = 1; i <= Globals.CstLenQx; i++)
						{
							for (j = 1; j <= tabEnd - tabStart + 1; j++)
								QAmelio.SetValue(P1 * (double)QxAmelio1.GetValue(i, j) + P2 * (double)QxAmelio2.GetValue(i, j), i, j);
						}
					}
				}

				// One-column scale: every qx is multiplied by (1 − AA) to the power of the years
				// from the base year. qx 0.01 with AA 0.02 over 10 years becomes 0.01 × 0.98^10 ≈
				// 0.00817.
				if (!isMonoTable)
				{
					if (AgeEval == 0)
					{
						for (i = 1; i <= Globals.CstLenQx; i++)
							Qx.SetValue((double)QxAge1.GetValue(i, 1) * Math.Pow(1 - (double)QAmelio.GetValue(i, 1), (AnEval - ProjectionBaseYear)), i, 1);
					}
					else
					{
						// By age at valuation: row i is age i − 1, projected to the year that age
						// is reached, AnEval + (i − 1 − AgeEval). Example: AgeEval 60, AnEval
						// 2020, base 2014 gives 16 years of improvement for age 70.
						for (i = 1; i <= Globals.CstLenQx; i++)
							Qx.SetValue((double)QxAge1.GetValue(i, 1) * Math.Pow(1 - (double)QAmelio.GetValue(i, 1), (AnEval - ProjectionBaseYear + i - AgeEval - 1)), i, 1);
					}
				}
				else
				{
					if (AgeEval == 0)
					{
						// Year-by-year scale: each qx is multiplied by (1 − rate) for each year
						// from base + 1 to AnEval. Column c holds year tabStart + c − 1, so phas1
						// is the column for base + 1. Columns are clamped to the table and to the
						// valuation year, so the last rate repeats past the end of the table.
						valfin1 = AnEval - ProjectionBaseYear;
						phas1 = ProjectionBaseYear - tabStart + 2;
						for (i = 1; i <= Globals.CstLenQx; i++)
						{
							C1 = 1.0;
							for (i1 = 0; i1 <= valfin1 - 1; i1++)
							{
								C1 = C1 * (1 - (double)QAmelio.GetValue(i, Math.Max(1, Math.Min(phas1 + i1, Math.Min(tabEnd - tabStart + 1, AnEval - tabStart + 1)))));
							}
							Qx.SetValue((double)QxAge1.GetValue(i, 1) * C1, i, 1);
						}
					}
					else
					{
						// The same per-year product by age at valuation. Each row runs to the year
						// its age is reached, and the column cap moves forward one year for each
						// row.
						phas1 = ProjectionBaseYear - tabStart + 2;
						for (i = 1; i <= Globals.CstLenQx; i++)
						{
							C1 = 1;
							valfin1 = AnEval - ProjectionBaseYear + i - AgeEval - 1;
							for (i1 = 0; i1 <= valfin1 - 1; i1++)
							{
								C1 = C1 * (1 - (double)QAmelio.GetValue(i, Math.Max(1, Math.Min(phas1 + i1, Math.Min(tabEnd - tabStart + 1, AnEval + i - AgeEval - tabStart)))));
							}
							Qx.SetValue((double)QxAge1.GetValue(i, 1) * C1, i, 1);
						}
					}
				}
			}

			// The load multiplies every qx by 1 + Load, with Load held at −1 or above and the
			// result clamped to [0, 1]: 0.012 with a 10% load becomes 0.0132.
			if (Load != 0)
			{
				Load = Math.Max(-1.0, Load);
				for (i = 1; i <= Globals.CstLenQx; i++)
				{
					double _tmp;
					_tmp = (double)Qx.GetValue(i, 1) * (1.0 + Load);
					_tmp = Utility.Clamp(_tmp, 0.0, 1.0);
					Qx.SetValue(_tmp, i, 1);
				}
			}

			// A positive shift makes each age take the qx of an older age. The loop goes upward,
			// so each row reads a row not yet overwritten. The last ages repeat the table's final
			// qx.
			if (AgeMove > 0)
			{
				for (i = 1; i <= Globals.CstLenQx; i++)
				{
					double _tmp;
					_tmp = (double)Qx.GetValue(Math.Max(1, Math.Min(i + AgeMove, Globals.CstLenQx)), 1);
					_tmp = Utility.Clamp(_tmp, 0.0, 1.0);
					Qx.SetValue(_tmp, i, 1);
				}
			}

			// A negative shift takes the qx of a younger age. The loop goes downward for the same
			// reason, and the first ages repeat row 1.
			if (AgeMove < 0)
			{
				for (i = Globals.CstLenQx; i >= 1; i += -1)
				{
					double _tmp;
					_tmp = (double)Qx.GetValue(Math.Max(1, Math.Min(i + AgeMove, Globals.CstLenQx)), 1);
					_tmp = Utility.Clamp(_tmp, 0.0, 1.0);
					Qx.SetValue(_tmp, i, 1);
				}
			}

			// The radix is 1,000,000, and each lx is the previous one times 1 − qx for that row.
			Lx1[0] = 1e+06;

			for (i = 1; i <= Globals.CstLenQx; i++)
				Lx1[i] = Lx1[i - 1] * (1 - (double)Qx.GetValue(i, 1));

			// Putting a 0 in front makes the vector 123 long. TPX relies on this offset when it
			// reads lx at age a from index a + 1.
			Lx1 = insertZeroAtIndex0(Lx1);
			// Stored only after the full build, under the hash checked at the start.
			LXParamsDic.Add(ThisHash, Lx1);

			return (Lx1);
		}

		/// <summary>
		/// Alias that forwards every argument to LX, so both names share one cache.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "LX_aea",
		Description = "Returns a vector of Lx for age = 0 to 120 years.  The function « Lx » cannot be used by itself.  Is used as a parameter to the actuarial functions: JS, tPx, tQx, LifeIns, ...",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/lx.html",
		Category = "Actuarial",
		Summary = "Returns a vector of Lx for age = 0 to 120 years",
		Returns = "A vector of Lx for age = 0 to 120 years.",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] LX_aea(

			[ExcelArgument(
				Name = "Sex",
				Description = "1 for a man, 2 for a woman.  In between for unisex rates mortality rates (linear interpolation)")] double Sexe,

			[ExcelArgument(
				Name = "Qx Table",
				Description = "Mortality table used (default is « UP94ICA »)")] object NomQx_Opt = null,

			[ExcelArgument(
				Name = "Age Move",
				Description = "When positive, qx is made older by « AgeMove » year(s).  When negative, qx is made younger by « AgeMove » year(s) (must be an integer)")] int AgeMove = 0,

			[ExcelArgument(
				Name = "Load",
				Description = "qx rates are increased by multiplying them by (1 + « Load »).  Thus, if « Load » is negative, qx rates will be reduced (default is 0)")] double Load = 0,

			[ExcelArgument(
				Name = "Projection",
				Description = "Indicates if a projection scale is applied to qx rates (default is FALSE)")] bool Projection = false,

			[ExcelArgument(
				Name = "Projection Scale",
				Description = "Projection scale used (default is « ECH_AA »)")] object ProjectionScale_Opt = null,

			[ExcelArgument(
				Name = "Projection Base Year",
				Description = "Basic year of the mortality table (default is 1994)")] object ProjectionBaseYear_Opt = null,

			[ExcelArgument(
				Name = "Year of valuation",
				Description = "Year of valuation.  Used to calculate the number of years of projection")] int AnEval = 0,

			[ExcelArgument(
				Name = "Age at valuation",
				Description = "Age at the valuation date.  Used only for dynamic projection of mortality rates (when set to 0, no dynamic projection is done)")] int AgeEval = 0
		)
		{

			return (LX(Sexe, NomQx_Opt, AgeMove, Load, Projection, ProjectionScale_Opt, ProjectionBaseYear_Opt, AnEval, AgeEval));
		}

		/// <summary>
		/// Returns an end-of-month quote from the Quotes table on the market statistics sheet. The
		/// key is year × 100 + month, and Code selects the column.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "MarketQuote",
		Description = "Market quotes: stock markets, bond markets.  End of month value returned",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/marketquote.html",
		Category = "Actuarial - Markets",
		Summary = "Return a market quote",
		Returns = "A market quote»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double MarketQuote(

			[ExcelArgument(
			Name = "Date",
			Description = "Date of the needed market quote (end of month value)")] DateTime Dt,

			[ExcelArgument(
			Name = "Code",
			Description = "Code of the quote needed")] object Code_Opt = null
		)
		{
			double MarketQuote = 0;
			string zzRange = Globals.CstStatWSBourse + "Quotes'!Quotes";
			int Code0 = Convert.ToInt32(Optional.Check(Code_Opt, 1.0));
			// March 2020 becomes 202003.
			double TD1 = 100 * Dt.Year + Dt.Month;

			// Months before January 1919 return 0, except the key 190001, which is still looked
			// up.
			if (TD1 < 191901 & (TD1 != 190001))
			{
				MarketQuote = 0;
			}
			else
			{
				MarketQuote = lookup(TD1, zzRange, Code0 + 1, false);
			}

			return MarketQuote;
		}

		/// <summary>
		/// Returns the transfer factor for an age from the TransferMax table. Ages are clamped to
		/// 49–96. A fractional age is interpolated between its whole age and the next one, but only
		/// when the next factor is larger.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "MaxTransfer",
		Description = "Canada - Returns the factor for the maximum transfer from a registered DB pension plan to a RRSP as per paragraph 8517 of the Income Tax Regulation",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/maxtransfer.html",
		Category = "Actuarial - Canada",
		Summary = "Canada - Returns the factor for the maximum transfer from a registered DB pension plan",
		Returns = "Canada - The factor for the maximum transfer from a registered DB pension plan",
		Remarks = "remarks on usage and / or possible errors")]

		public static double MaxTransfer(

			[ExcelArgument(
				Name = "Age",
				Description = "Age at the date of the transfer")] double Age
		)
		{

			double MaxTransfer = 0;
			string zzRangeImpotStat = Globals.CstImpotWS + "TransferMax";

			double Fac1 = 0.0;
			double Fac2 = 0.0;
			int Age1 = 0;

			// Ages outside the table's range use the nearest end instead of failing the lookup.
			if (Age < 49)
			{
				Age = 49;
			}
			else if (Age > 96)
			{
				Age = 96;
			}

			Age1 = Convert.ToInt32(Math.Floor(Age));

			Fac1 = lookup(Age1, zzRangeImpotStat, 2, false);

			// The next age is looked up only for a fractional age; Fac2 stays 0 otherwise.
			if (Age1 != Age)
			{
				Fac2 = lookup(Age1 + 1, zzRangeImpotStat, 2, false);
			}

			// Example: factors 10 at 60 and 10.4 at 61 give 10.1 at 60.25. If the next factor is
			// not larger, the whole-age factor is used unchanged.
			if (Fac2 > Fac1 & Age1 != Age)
			{
				MaxTransfer = Utility.Frac(Age) * Fac2 + (1 - Utility.Frac(Age)) * Fac1;
			}
			else
			{
				MaxTransfer = Fac1;
			}

			return (MaxTransfer);
		}

		/// <summary>
		/// Turns an English or French month name into 1–12. It matches the first three letters, or
		/// four letters to tell juin from juillet, without regard to case, accepting accented and
		/// unaccented French forms. Anything it does not recognise returns 1.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "MonthNum",
		Description = "Conversion of a month from string to number",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/monthnum.html",
		Category = "Actuarial - Date",
		Summary = "Returns 1 to 12 for the months of «Jan» to «Dec»",
		Returns = "Returns 1 to 12 for the months of «Jan» to «Dec»",
		Remarks = "remarks on usage and / or possible errors")]

		public static int MonthNum(

			[ExcelArgument(
			Name = "Month string",
			Description = "Value of assets at the beginning of the period")] string S)
		{

			string S1 = S.ToLower();
			string S2 = "";
			string S3 = "";

			// Strings shorter than three letters leave S2 empty, match nothing and return 1.
			if (S1.Length >= 3) { S2 = S1.Substring(0, 3); }
			if (S1.Length >= 4) { S3 = S1.Substring(0, 4); }

			if (S2.Equals("jan")) { return (1); }
			if (S2.Equals("feb") | S2.Equals("fev") | S2.Equals("fév")) { return (2); }
			if (S2.Equals("mar")) { return (3); }
			if (S2.Equals("apr") | S2.Equals("avr")) { return (4); }
			if (S2.Equals("may") | S2.Equals("mai")) { return (5); }
			// "juin" and "juil" share the prefix "jui", so their four-letter forms are checked
			// against S3.
			if (S2.Equals("jun") | S3.Equals("juin")) { return (6); }
			if (S2.Equals("jul") | S3.Equals("juil")) { return (7); }
			if (S2.Equals("aug") | S2.Equals("aou") | S2.Equals("aoû")) { return (8); }
			if (S2.Equals("sep")) { return (9); }
			if (S2.Equals("oct")) { return (10); }
			if (S2.Equals("nov")) { return (11); }
			if (S2.Equals("dec") | S2.Equals("déc")) { return (12); }
			// Unknown or empty input gives January instead of an error.
			return (1);

		}

		/// <summary>
		/// Reads one column of the OASStat table for a year; years before 1952 return 0, and code 0
		/// means code 1.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "OAS",
		Description = "Canadian Old Age Security statistics",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/oas.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on the OAS pension during the «Year»",
		Returns = "Code = 1: Max. pension 1st Quarter, 2: Max. pension 2nd Quarter, 3: Max. pension 3rd Quarter, 4: Max. pension 4th Quarter, 5: Minimum annual income recovery threshold",
		Remarks = "Default value of Code is 1: Max. pension 1st Quarter")]

		public static double OAS(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistics (from 1952)")] int Year0,

			[ExcelArgument(
			Name = "Code",
			Description = "Code 1: Max. pension 1st Quarter, 2: Max. pension 2nd Quarter, 3: Max. pension 3rd Quarter, 4: Max. pension 4th Quarter, 5:  Minimum annual income recovery threshold")] int Code_Opt = 1
		)
		{
			string zzRangePensSta = Globals.CstStatWS + "OASStat'!OASStat";
			int Code0 = (Code_Opt == 0) ? 1 : Code_Opt;

			if (Year0 < 1952)
				return 0.0;
			else
				return (lookup(Year0, zzRangePensSta, Code0 + 1, false));
		}

		/// <summary>
		/// Alias that forwards to OAS.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "PSV",
		Description = "Canadian Old Age Security statistics",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/oas.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on the OAS pension during the «Year»",
		Returns = "Code = 1: Max. pension 1st Quarter, 2: Max. pension 2nd Quarter, 3: Max. pension 3rd Quarter, 4: Max. pension 4th Quarter, 5: Minimum annual income recovery threshold",
		Remarks = "Default value of Code is 1: Max. pension 1st Quarter")]

		public static double PSV(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistics (from 1952)")] int Year0,

			[ExcelArgument(
			Name = "Code",
			Description = "Code 1: Max. pension 1st Quarter, 2: Max. pension 2nd Quarter, 3: Max. pension 3rd Quarter, 4: Max. pension 4th Quarter, 5:  Minimum annual income recovery threshold")] int Code_Opt = 1
		)
		{

			return (OAS(Year0, Code_Opt));
		}

		/// <summary>
		/// Present value at Ag1 of salary paid from Ag1 to Ag2, mid-year. Year j pays Sal grown j −
		/// 1 years, discounted j − 0.5 years. A fractional last year pays its share, grown k years
		/// and discounted to its own midpoint. Example: 2.5 years gives terms v^0.5, (1+s)v^1.5 and
		/// 0.5(1+s)^2 v^2.25.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "PVSal",
		Description = "Calculates the present value at age «Age1» of the future salaries paid between «Age1» and «Age2»",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/pvsal.html",
		Category = "Actuarial - Numbers",
		Summary = "Calculates the present value at age «Age1» of the future salaries paid between «Age1» and «Age2»»",
		Returns = "The present value at age «Age1» of the future salaries paid between «Age1» and «Age2»»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double PVSal(

			[ExcelArgument(
			Name = "Sal",
			Description = "Salary payable salary from «Age1» to «Age1 + 1»)")] double Sal,

			[ExcelArgument(
			Name = "Age1",
			Description = "Age at time 0)")] double Ag1,

			[ExcelArgument(
			Name = "Age2",
			Description = "Last age considered.  The last salary is paid from «Age2 - 1» to «Age2»")] double Ag2,

			[ExcelArgument(
			Name = "Sal increases",
			Description = "Salary increase rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] TxSal,

			[ExcelArgument(
			Name = "Interest",
			Description = "Interest rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] TxInt
		)
		{

			double PVSal = 0.0;
			int j = 0;
			int k = 0;
			double l = 0.0;

			// k counts the whole years and l is the part of a year left over.
			k = (int)(Ag2 - Ag1);
			l = Utility.Frac((Ag2 - Ag1));

			// Dividing by VT(TxSal, j − 1) grows the salary, because VT returns a discount factor.
			for (j = 1; j <= k; j++)
			{
				PVSal += VT(TxInt, j - 0.5) / VT(TxSal, (j - 1));
			}

			// When l is 0 this term adds nothing.
			PVSal += l * VT(TxInt, (k + l / 2)) / VT(TxSal, k);

			return (Sal * PVSal);
		}

		/// <summary>
		/// Reads one column of the QPPStat table for a year; years before 1966 return 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "QPP",
		Description = "Quebec Pension Plan statistics»",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/qpp.html",
		Category = "Actuarial - Canada",
		Summary = "Returns the statistics for Quebec Pension Plan for «Year»",
		Returns = "Code = 1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee; 5: Maximum contribution; 6: Enhanced YMPE (2024+); 7: Additional contr. rate for employee (2019+); 8: Additional contr. rate for employee (2024+); 9: Indexation Rate on Jan.1st",
		Remarks = "Default value of Code is 1: YMPE")]

		public static double QPP(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistics (from 1966)")] int An,

			[ExcelArgument(
			Name = "Code",
			Description = "1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee; 5: Maximum contribution; 6: Enhanced YMPE (2024+); 7: Additional contr. rate for employee (2019+); 8: Additional contr. rate for employee (2024+); 9: Indexation Rate on Jan.1st")] object Code_Opt)
		{

			string zzRangeQPPStat = Globals.CstStatWS + "QPPStat'!QPPStat";
			int Code0 = Convert.ToInt32(Optional.Check(Code_Opt, 1.0));

			if (An < 1966)
				return 0.0;
			else
				return (lookup(An, zzRangeQPPStat, Code0 + 1, false));
		}

		/// <summary>
		/// Alias for QPP that takes the code as an integer.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "RRQ",
		Description = "Quebec Pension Plan statistics»",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/qpp.html",
		Category = "Actuarial - Canada",
		Summary = "Returns the statistics for Quebec Pension Plan for «Year»",
		Returns = "Code = 1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee; 5: Maximum contribution; 6: Enhanced YMPE (2024+); 7: Additional contr. rate for employee (2019+); 8: Additional contr. rate for employee (2024+); 9: Indexation Rate on Jan.1st",
		Remarks = "Default value of Code is 1: YMPE")]

		public static double RRQ(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistics (from 1966)")] int An,

			[ExcelArgument(
			Name = "Code",
			Description = "1: YMPE; 2: Maximum retirement pension at age 65; 3: Basic exemption for the purposes of calculating the contribution; 4: Contribution rate for employee / employer; 5: Maximum contribution")] int Code_Opt = 1)
		{

			// The code is boxed as a double, so QPP's Optional.Check gets a number, and 0 is
			// mapped to 1 first.
			return (QPP(An, (double)((Code_Opt == 0) ? 1 : Code_Opt)));
		}

		/// <summary>
		/// Turns an Excel serial date into its quarter, 1 to 4.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "Quarter",
		Description = "Date function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/quarter.html",
		Category = "Actuarial - Date",
		Summary = "Returns the quarter of a date (1, 2, 3 or 4)",
		Returns = "The quarter of a date (1, 2, 3 or 4)",
		Remarks = "remarks on usage and / or possible errors")]

		public static int Quarter(

			[ExcelArgument(
			Name = "Date",
			Description = "Date for which we need the quarter")] double Dt
		)
		{
			int Quarter = 0;
			// The argument is the raw serial number, changed to a date with FromOADate.
			DateTime DtDA = DateTime.FromOADate(Dt);

			switch (DtDA.Month)
			{
				case 1:
				case 2:
				case 3:
					Quarter = 1;
					break;
				case 4:
				case 5:
				case 6:
					Quarter = 2;
					break;
				case 7:
				case 8:
				case 9:
					Quarter = 3;
					break;
				case 10:
				case 11:
				case 12:
					Quarter = 4;
					break;
			}
			return (Quarter);
		}

		/// <summary>
		/// Returns the largest retiring allowance that can be rolled over: 2000 per year of
		/// employment up to the end of 1995, plus 1500 per year before 1989 in which the person was
		/// not yet a plan member. Both counts run from January 1 of the hire year and are rounded
		/// to whole years.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "RetAllowance",
		Description = "Canada - Returns the maximum amount of retiring allowance that can be transferred to a RRSP or RPP free of tax following a cessation of employment as per paragraph 60.j.1 of the Canadian Income Tax Act.",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/retallowance.html",
		Category = "Actuarial - Canada",
		Summary = "Calculates the maximum amount of retiring allowance",
		Returns = "The maximum amount of retiring allowance",
		Remarks = "remarks on usage and / or possible errors")]

		public static double RetAllowance(

			[ExcelArgument(
			Name = "Date of Hire",
			Description = "Date of employment")] DateTime DtEmploi,

			[ExcelArgument(
			Name = "Date of Termination",
			Description = "Date of termination of employment")] DateTime DtCess,

			[ExcelArgument(
			Name = "Date Joined Plan",
			Description = "Date of membership in the pension plan of the employer")] DateTime DtAdh
		)
		{

			double RetAllowance = 0.0;
			double MaxVal = 0.0;

			// Counting from January 1 of the hire year makes the hire year count in full.
			DtEmploi = new DateTime(DtEmploi.Year, 1, 1);
			DateTime dt1995 = new DateTime(1995, 12, 31);
			// The end is January 1 of the year after termination, so the termination year counts
			// in full, but never later than 31 Dec 1995.
			DateTime dtCess = new DateTime(DtCess.Year + 1, 1, 1);

			if (dt1995 < dtCess)
			{
				DtCess = dt1995;
			}
			else
			{
				DtCess = dtCess;
			}

			// Example: hired 1980, terminated 2000. The span from 1 Jan 1980 to 31 Dec 1995 gives
			// zDur ≈ 15.997, rounded to 16, so 32000.
			MaxVal = 2000 * Math.Round(zDur(DtEmploi, DtCess), 0);
			// The 1500 years stop at 1 Jan 1989, or earlier if the end date comes first.
			DateTime dtStart = (DtCess < new DateTime(1989, 1, 1)) ? DtCess : new DateTime(1989, 1, 1);

			// With no membership date, every year from hire to that stop counts. In the example
			// this adds 9 × 1500 = 13500, for a total of 45500.
			if (DtAdh == System.DateTime.MinValue)
			{
				MaxVal += 1500 * Math.Round(zDur(DtEmploi, dtStart), 0);
			}
			else
			{
				DtAdh = new DateTime(DtAdh.Year, 1, 1);

				// Membership before the stop ends the 1500 years at the membership year.
				// Membership before the hire year gives 0 years, because zDur clamps negative
				// spans to 0.
				if (dtStart > DtAdh)
				{
					MaxVal += 1500 * Math.Round(zDur(DtEmploi, DtAdh), 0);
				}
				else
				{
					MaxVal += 1500 * Math.Round(zDur(DtEmploi, dtStart), 0);
				}

			}

			RetAllowance = MaxVal;
			return RetAllowance;
		}

		/// <summary>
		/// Returns a new vector with scal added to each element; the input is not changed.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ScalAdd",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/scaladd.html",
		Category = "Actuarial - Vector",
		Summary = "Add a constant to each element of a vector",
		Returns = "A vector with each element incremented by «constant»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] ScalAdd(

			[ExcelArgument(
			Name = "Vector",
			Description = "Vector")] double[] V1,

			[ExcelArgument(
			Name = "Constant",
			Description = "Constant to be added to each element of the «Vector»")] double scal
		)
		{

			double[] ScalAdd = null;
			ScalAdd = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				ScalAdd[i] = scal + V1[i];
			}

			return (ScalAdd);
		}

		/// <summary>
		/// Returns a new vector with each element divided by scal. A zero divisor gives infinities
		/// or NaN, following double arithmetic.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ScalDiv",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/scaldiv.html",
		Category = "Actuarial - Vector",
		Summary = "Divide each element of a vector «Vector» by the value «Divider»",
		Returns = "A vector with each element divided by «Divider»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] ScalDiv(

			[ExcelArgument(
			Name = "Vector",
			Description = "Vector")] double[] V1,

			[ExcelArgument(
			Name = "Divider",
			Description = "Divider")] double scal
		)
		{

			double[] ScalDiv = null;

			ScalDiv = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				ScalDiv[i] = V1[i] / scal;
			}

			return (ScalDiv);
		}

		/// <summary>
		/// Returns a new vector with each element multiplied by scal.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ScalMul",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/scalmul.html",
		Category = "Actuarial - Vector",
		Summary = "Multiply each element of a vector «Vector» by the value «Multiplier»",
		Returns = "A vector with each element multiplied by «Multiplier»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] ScalMul(

			[ExcelArgument(
			Name = "Vector",
			Description = "Vector")] double[] V1,

			[ExcelArgument(
			Name = "Multiplier",
			Description = "Multiplier")] double scal
		)
		{

			double[] ScalMul = null;
			ScalMul = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				ScalMul[i] = scal * V1[i];
			}

			return (ScalMul);
		}

		/// <summary>
		/// Returns a new vector with scal subtracted from each element.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ScalSub",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/scalsub.html",
		Category = "Actuarial - Vector",
		Summary = "Subtract a «Constant» from each element of a vector «Vector»",
		Returns = "A vector with each element reduced by «Constant»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] ScalSub(

			[ExcelArgument(
				Name = "Vector",
				Description = "Vector")] double[] V1,

			[ExcelArgument(
				Name = "Constant",
				Description = "Constant")] double scal)
		{

			double[] ScalSub = null;

			ScalSub = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				ScalSub[i] = V1[i] - scal;
			}

			return (ScalSub);
		}

		/// <summary>
		/// Adds contributions from Ag1 to Ag2, with interest to Ag2. Each year's contribution is a
		/// rate on the projected salary; when a YMPE is given, the salary is split at the projected
		/// YMPE between rate 1 and rate 2. Each contribution earns interest from its point inside
		/// the year, and the opening balance earns interest over the whole span. Example: 5% of
		/// 50000 growing 3%, at 4% interest over two years, gives about 2500 × 1.04^1.5 + 2575 ×
		/// 1.04^0.5 ≈ 5277.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "SumContrib",
		Description = "Where Age1 ≤ Age2, returns the value at Age2 of the contributions made from Age1 to Age2 accumulated with interest until Age2 according to the given contribution formula and the initial contributions",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/sumcontrib.html",
		Category = "Actuarial - Numbers",
		Summary = "Returns the value at Age2 of the contributions made from Age1 to Age2 accumulated with interest",
		Returns = "The value at Age2 of the contributions made from Age1 to Age2 accumulated with interest",
		Remarks = "remarks on usage and / or possible errors")]

		public static double SumContrib(

			[ExcelArgument(
			Name = "Age1",
			Description = "Age at time 0")] double Ag1,

			[ExcelArgument(
			Name = "Age2",
			Description = "Age at which we want to accumulate the contributions with interest")] double Ag2,

			[ExcelArgument(
			Name = "Contribution rate 1",
			Description = "Rate of contributions on the salary.  If « Contribution rate 2 » is > 0, then « Contribution rate 1 » is only applied on the portion of the salary lower than the « YMPE »")] double Tx1,

			[ExcelArgument(
			Name = "Salary",
			Description = "Salary during the first year, payable from « Age1 » to « Age1 + 1 »")] double Sal,

			[ExcelArgument(
			Name = "Salary increases",
			Description = "Salary increase rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] TxSal,

			[ExcelArgument(
			Name = "Interest",
			Description = "Interest rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] double[] TxInt,

			[ExcelArgument(
			Name = "Contribution rate 2",
			Description = "Rate of contributions on the portion of salary in excess of the « YMPE ».")] double Tx2 = 0.0,

			[ExcelArgument(
			Name = "YMPE",
			Description = "« YMPE » during the first year, from « Age1 » to « Age1 + 1 »")] double MAGA = 0.0,

			[ExcelArgument(
			Name = "YMPE increases",
			Description = "YMPE increase rate (may be a vector rate1,dur1,rate2,dur2, ... rateN)")] object[] TxMAGA_Opt = null,

			[ExcelArgument(
			Name = "Starting contributions",
			Description = "Contributions accumulated with interests at « Age1 »")] double CotIni = 0.0,

			[ExcelArgument(
			Name = "InterestFirstYear",
			Description = "Interest on new contribution (from 0 to 1), default 0.5 for half-year")] object IndexFirstYear_Opt = null
		)
		{
			double MA1 = 0.0;
			double MA2 = 0.0;
			double ContrVal1 = 0.0;
			double ContrVal2 = 0.0;
			double SumContrib = 0.0;
			// IndexFirstYear is the share of its own year for which a new contribution earns
			// interest: 0.5 means paid mid-year, 1 means paid at the start of the year.
			double IndexFirstYear = Optional.Check(IndexFirstYear_Opt, 0.5);
			double[] TxMAGA = Optional.Check(TxMAGA_Opt, new double[] { 1 });

			// The span is split into whole years Durr and a leftover part Durf: 2.75 years gives 2
			// and 0.75.
			double Dur = Ag2 - Ag1;
			int Durr = (int)Dur;
			double Durf = Utility.Frac(Dur);
			int i;
			// Year i uses the salary and YMPE grown i years, because dividing by VT turns a
			// discount factor into growth.
			for (i = 0; i < Durr; i++)
			{
				// A zero YMPE means one rate on the whole salary; ContrVal2 then stays 0 for the
				// whole call.
				if (MAGA == 0.0)
				{
					ContrVal1 = Tx1 * Sal / VT(TxSal, i);
				}
				else
				{
					// Rate 1 applies to salary up to the YMPE and rate 2 to the part above it:
					// salary 70000 with YMPE 60000 gives Tx1 × 60000 + Tx2 × 10000.
					MA1 = MAGA / VT(TxMAGA, i);
					MA2 = Sal / VT(TxSal, i);
					ContrVal1 = Tx1 * Math.Min(MA2, MA1);
					ContrVal2 = Tx2 * Math.Max(0.0, MA2 - MA1);
				}
				// A contribution made in year i earns interest for Dur − i − (1 − IndexFirstYear)
				// years, which is Dur − i − 0.5 with the default.
				SumContrib = SumContrib + (ContrVal1 + ContrVal2) / VT(TxInt, Dur - i - (1.0 - IndexFirstYear));
			}
			// The leftover part of a year adds Durf of a full year's contribution, on salary grown
			// Durr years.
			if (MAGA == 0.0)
			{
				ContrVal1 = Durf * Tx1 * Sal / VT(TxSal, Durr);
			}
			else
			{
				MA1 = MAGA / VT(TxMAGA, Durr);
				MA2 = Sal / VT(TxSal, Durr);
				ContrVal1 = Durf * Tx1 * Math.Min(MA2, MA1);
				ContrVal2 = Durf * Tx2 * Math.Max(0.0, MA2 - MA1);
			}
			// The last part earns interest only for Durf × IndexFirstYear, its share of its own
			// partial year.
			SumContrib = SumContrib + (ContrVal1 + ContrVal2) / VT(TxInt, Durf * IndexFirstYear);
			// The opening balance earns interest over the full span Ag2 − Ag1.
			return SumContrib + CotIni / VT(TxInt, Dur);
		}

		/// <summary>
		/// Reads one column of the RPPLimits table for a year from 1990. Codes outside 1–6 and
		/// earlier years return 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "TaxStat",
		Description = "Returns statistics on certain limits of the Canadian Income Tax Act for year «Year» since 1990",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/taxstat.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on certain limits of the Canadian Income Tax Act for year «Year»",
		Returns = "Code = 1: DB pension; 2: DC contribution; 3: RRSP contributionx; 4: DPSP contribution, 5: Pension Adjustment (PA), 6: deduction in the PA calculation for the year (that is $1,000 before 1997 and $600 since 1997)",
		Remarks = "remarks on usage and / or possible errors")]

		public static double TaxStat(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistic (from 1990)")] int Year,

			[ExcelArgument(
			Name = "Code",
			Description = "1: DB pension; 2: DC contribution; 3: RRSP contributionx; 4: DPSP contribution, 5: Pension Adjustment (PA), 6: deduction in the PA calculation for the year (that is $1,000 before 1997 and $600 since 1997)")] int Code_Opt = 1
		)
		{

			int Code0 = (Code_Opt == 0) ? 1 : Code_Opt;
			string zzRangeImpotStat = Globals.CstImpotWS + "RPPLimits";
			double TaxStat = 0;


			// Invalid input is caught before the lookup, so it gives 0 instead of #VALUE!.
			if (Year < 1990 | Code0 < 1 | Code0 > 6)
			{
				TaxStat = 0;
			}
			else
			{
				TaxStat = lookup(Year, zzRangeImpotStat, Code0 + 1, false);
			}

			return (TaxStat);
		}

		/// <summary>
		/// Alias that forwards to TaxStat.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "ImpotStat",
		Description = "Returns statistics on certain limits of the Canadian Income Tax Act for year «Year» since 1990",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/taxstat.html",
		Category = "Actuarial - Canada",
		Summary = "Returns statistics on certain limits of the Canadian Income Tax Act for year «Year»",
		Returns = "Code = 1: DB pension; 2: DC contribution; 3: RRSP contributionx; 4: DPSP contribution, 5: Pension Adjustment (PA), 6: deduction in the PA calculation for the year (that is $1,000 before 1997 and $600 since 1997)",
		Remarks = "remarks on usage and / or possible errors")]
		public static double ImpotStat(

			[ExcelArgument(
			Name = "Year",
			Description = "Year for which we need a statistic (from 1990)")] int Year,

			[ExcelArgument(
			Name = "Code",
			Description = "1: DB pension; 2: DC contribution; 3: RRSP contributionx; 4: DPSP contribution, 5: Pension Adjustment (PA), 6: deduction in the PA calculation for the year (that is $1,000 before 1997 and $600 since 1997)")] int Code_Opt = 1
		)
		{
			return (TaxStat(Year, Code_Opt));
		}

		/// <summary>
		/// Survival probability from Age to Age + zDur, found by linear interpolation in an LX
		/// vector, so fractional ages work. Returns 0 past age 121, or when either interpolated lx
		/// is 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "TPX",
		Description = "Survival probability",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/tpx.html",
		Category = "Actuarial",
		Summary = "Calculates a survival probability between «Age» and «Age+NbYears»",
		Returns = "the survival probability between «Age» and «Age+NbYears»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double TPX(

			[ExcelArgument(
			Name = "Age",
			Description = "Age of the person at time 0")] double Age,

			[ExcelArgument(
			Name = "Lx",
			Description = "Vector of Lx produced by the LX function")] double[] Lx,

			[ExcelArgument(
			Name = "Nb Years",
			Description = "Period in year(s) considered since «Age» (default value is 1)")] object zDur_Opt = null
		)
		{

			int AgeMax = 121;
			double zDur = Optional.Check(zDur_Opt, 1.0);

			// Any period that ends after age 121 counts as certain death.
			if ((Age > AgeMax) || (Age + zDur > AgeMax))
			{
				return 0.0;
			}

			double fract1 = 0;
			double fract2 = 0;
			int a1 = 0;
			int a2 = 0;

			// Each end point is split into a whole age and a fraction for interpolation.
			a1 = Convert.ToInt32(Math.Floor(Age));
			fract1 = Age - a1;
			a2 = Convert.ToInt32(Math.Floor(Age + zDur));
			fract2 = Age + zDur - a2;

			// Because LX puts a 0 in front, lx at whole age a is Lx[a + 1]. Age 65.25 gives 0.75 ×
			// lx(65) + 0.25 × lx(66). Indexes are capped at 122, the last slot of an LX vector.
			double lxStart = fract1 * Lx[Math.Min(a1 + 2, AgeMax + 1)] + (1 - fract1) * Lx[Math.Min(a1 + 1, AgeMax + 1)];
			if (lxStart == 0)
			{
				return (0.0);
			}

			double lxEnd = fract2 * Lx[Math.Min(a2 + 2, AgeMax + 1)] + (1 - fract2) * Lx[Math.Min(a2 + 1, AgeMax + 1)];
			if (lxEnd == 0)
			{
				return 0.0;
			}

			// The probability is the ratio of lx at the end to lx at the start.
			return (lxEnd) / lxStart;
		}

		/// <summary>
		/// Death probability over the same period, 1 − TPX. Past age 121 TPX returns 0, so this
		/// returns 1.
		/// </summary>
		[
		ExcelFunctionDoc(
			Name = "TQX",
			Description = "Mortality probability",
			HelpTopic = "https://www.docs.example/assets/help_on_functions/tqx.html",
			Category = "Actuarial",
			Summary = "Calculates a mortality probability between «Age» and «Age+NbYears»",
			Returns = "a mortality probability between «Age» and «Age+NbYears»",
			Remarks = "remarks on usage and / or possible errors"
		)]

		public static double TQX(
			[ExcelArgument(
			Name = "Age",
			Description = "Age of the person at time 0")] double Age,

			[ExcelArgument(
			Name = "Lx",
			Description = "Vector of Lx produced by the LX function")] double[] Lx,

			[ExcelArgument(
			Name = "Nb Years",
			Description = "Period in year(s) considered since «Age» (default value is 1)")] object zDur_Opt = null
		)
		{
			double zDur = Optional.Check(zDur_Opt, 1.0);
			return (1 - TPX(Age, Lx, zDur));
		}

		/// <summary>
		/// Element-wise sum. The length of V1 sets the result length: a shorter V2 throws, and
		/// extra elements in V2 are ignored.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecAdd",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecadd.html",
		Category = "Actuarial - Vector",
		Summary = "Add the corresponding elements of two vectors having the same length",
		Returns = "A vector»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] VecAdd(

			[ExcelArgument(
			Name = "Vector 1",
			Description = "Vector")] double[] V1,

			[ExcelArgument(
			Name = "Vector 2",
			Description = "Vector")] double[] V2
		)
		{
			double[] VecAdd = null;
			VecAdd = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				VecAdd[i] = V1[i] + V2[i];
			}

			return (VecAdd);
		}

		/// <summary>
		/// Element-wise division with the same length rules as VecAdd. Dividing by zero gives
		/// infinity or NaN.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecDiv",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecdiv.html",
		Category = "Actuarial - Vector",
		Summary = "Divide each element of «Vector 1» by the corresponding elements «Vector 2».  Both vectors must have the same length",
		Returns = "A vector»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] VecDiv(

			[ExcelArgument(
			Name = "Vector 1",
			Description = "Vector")] double[] V1,

			[ExcelArgument(
			Name = "Vector 2",
			Description = "Vector")] double[] V2
		)
		{
			double[] VecDiv = null;

			VecDiv = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				VecDiv[i] = V1[i] / V2[i];
			}

			return (VecDiv);
		}

		/// <summary>
		/// Returns a new vector with the elements in reverse order.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecInv",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecinv.html",
		Category = "Actuarial - Vector",
		Summary = "Inverse all the elements of a vector.  First becomes last, ...",
		Returns = "A vector with all the elements inverted»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] VecInv(

			[ExcelArgument(
			Name = "Vector",
			Description = "Vector")] double[] V1
		)
		{
			double[] VecInv = null;
			VecInv = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				VecInv[V1.Length - i - 1] = V1[i];
			}

			return (VecInv);
		}

		/// <summary>
		/// Element-wise product, with the same length rules as VecAdd.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecMul",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecmul.html",
		Category = "Actuarial - Vector",
		Summary = "Multiply each element of «Vector 1» by the corresponding elements «Vector 2».  Both vectors must have the same length",
		Returns = "A vector»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] VecMul(

			[ExcelArgument(
				Name = "Vector 1",
				Description = "Vector")] double[] V1,

			[ExcelArgument(
				Name = "Vector 2",
				Description = "Vector")] double[] V2
		)
		{
			double[] VecMul = null;

			VecMul = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				VecMul[i] = V1[i] * V2[i];
			}

			return (VecMul);
		}

		/// <summary>
		/// Multiplies all elements together; an empty vector returns 1.
		/// </summary>
		[ExcelFunctionDoc(
		Name = "VecProduct",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecproduct.html",
		Category = "Actuarial - Vector",
		Summary = "Calculate the product of each element of a single vector",
		Returns = "A scalar equal to the product of each element of a single vector",
		Remarks = "remarks on usage and / or possible errors")]

		public static double VecProduct(

			[ExcelArgument(
				Name = "Vector",
				Description = "Vector")] double[] V1
		)
		{
			double vecproduct = 1;
			foreach (double i in V1)
			{
				vecproduct = vecproduct * i;
			}
			return (vecproduct);
		}

		/// <summary>
		/// Adds all elements with LINQ Sum; an empty vector returns 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecSum",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecsum.html",
		Category = "Actuarial - Vector",
		Summary = "Calculate the sum of each element of a single vector",
		Returns = "A scalar equal to the sum of each element of a single vector",
		Remarks = "remarks on usage and / or possible errors")]

		public static double VecSum(

			[ExcelArgument(
				Name = "Vector",
				Description = "Vector")] double[] V1)
		{
			return (V1.Sum());
		}

		/// <summary>
		/// Element-wise difference V1 − V2, with the same length rules as VecAdd.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VecSub",
		Description = "Vector function",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vecsub.html",
		Category = "Actuarial - Vector",
		Summary = "Subtract each element of «Vector 2» from the corresponding elements of «Vector 1».  Both vectors must have the same length",
		Returns = "A vector»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double[] VecSub(

			[ExcelArgument(
				Name = "Vector 1",
				Description = "Vector")] double[] V1,

			[ExcelArgument(
				Name = "Vector 2",
				Description = "Vector")] double[] V2)
		{

			double[] VecSub = null;
			VecSub = new double[V1.Length];

			for (int i = 0; i <= V1.Length - 1; i++)
			{
				VecSub[i] = V1[i] - V2[i];
			}

			return (VecSub);
		}

		/// <summary>
		/// Discount factor for Dur years under a flat rate or a step rate vector (rate1, dur1,
		/// rate2, dur2, …, rateN). Each pair's rate applies for its duration, and the final rate
		/// covers the rest. Example: {0.05, 10, 0.04} for 15 years gives 1 / (1.05^10 × 1.04^5).
		/// Many functions divide by this to grow amounts instead of discounting them.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "VT",
		Description = "Commuted Value",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/vt.html",
		Category = "Actuarial",
		Summary = "Returns the discounted value at time = 0 of $1 payable at time «Duration» according to the rate of interest («Interest»)",
		Returns = "the discounted value at time = 0 of $1 payable at time «Duration»",
		Remarks = "remarks on usage and / or possible errors")]

		public static double VT(

			[ExcelArgument(
			Name = "Interest",
			Description = "Rate of interest.  May be a vector (rate1, dur1, rate2, dur2, ..., rateN.")] double[] Interest,

			[ExcelArgument(
			Name = "Duration",
			Description = "Time, expressed in year(s), used to discount with interest.")] double Dur
		)
		{

			double VT = 0;
			int n = 0;
			int i = 0;
			double VT_Tmp = 0;

			// Vectors of length 1 or 2 leave n at 0, so only the first rate is used; the second
			// element is ignored.
			if (Interest.Length > 2)
			{
				n = Interest.Length;
			}

			VT_Tmp = 1;
			// Each pair discounts for the smaller of the time left and its duration, then takes
			// that duration off the time left.
			for (i = 1; i <= n - 2; i += 2)
			{
				VT_Tmp /= Math.Pow((1.0 + Interest[i - 1]), Math.Min(Dur, Interest[i]));
				Dur = Math.Max(0.0, Dur - Interest[i]);
			}

			// The final rate covers whatever time is left; it is 0 when the pairs already cover
			// Dur, which leaves a factor of 1.
			if (n > 0)
			{
				VT = VT_Tmp / Math.Pow(1.0 + Interest[n - 1], Dur);
			}
			else
			{
				VT = VT_Tmp / Math.Pow(1.0 + Interest[0], Dur);
			}

			return (VT);
		}

		/// <summary>
		/// Years between two dates: whole anniversaries plus the leftover days over 365. Without
		/// Negative Allowed, a result below 0 becomes 0.
		/// </summary>
		[
		ExcelFunctionDoc(
		Name = "zDur",
		Description = "Time elapsed between two dates",
		HelpTopic = "https://www.docs.example/assets/help_on_functions/zdur.html",
		Category = "Actuarial - Date",
		Summary = "Returns the time elapsed (in years) between Date 1 and Date 2",
		Returns = "the time elapsed (in years) between «Date 1» and «Date 2»",
		Remarks = "Will return 0 if «Date 2» is before «Date 1» and NegAllowed is FALSE")]

		public static double zDur(

			[ExcelArgument(
			Name = "Date 1",
			Description = "Date")] DateTime Date1,

			[ExcelArgument(
			Name = "Date 2",
			Description = "Date")] DateTime Date2,

			[ExcelArgument(
			Name = "Negative Allowed",
			Description = "TRUE if we want to allow negative results.  FALSE otherwise. (default value is FALSE)")] bool AccepteNegatif = false
		)
		{
			double Dur = 0;
			double Val = 0;
			int Annee1 = Date1.Year;
			int Mois1 = Date1.Month;
			int Jours1 = Date1.Day;
			int Annee2 = Date2.Year;
			int Mois2 = Date2.Month;
			int Jours2 = Date2.Day;
			// If Date2's month and day come before Date1's, the last anniversary fell in the
			// previous year.
			if (100 * Mois2 + Jours2 < 100 * Mois1 + Jours1)
			{
				Val = Annee2 - 1 - Annee1;
				// The day is capped to the month's length, so a 29 February anniversary falls on
				// 28 February in other years.
				Date1 = new DateTime(Annee2 - 1, Mois1, Math.Min(Jours1, DateTime.DaysInMonth(Annee2 - 1, Mois1)));
			}
			else
			{
				Val = Annee2 - Annee1;
				Date1 = new DateTime(Annee2, Mois1, Math.Min(Jours1, DateTime.DaysInMonth(Annee2, Mois1)));
			}
			TimeSpan slpTemp = Date2.Subtract(Date1);
			// Example: 15 Mar 2000 to 10 Jan 2005 gives 4 whole years plus 301 days from 15 Mar
			// 2004, or 4 + 301 / 365 ≈ 4.8247.
			Val += slpTemp.Days / ((float)365);

			if (AccepteNegatif)
				Dur = Val;
			else
				Dur = Math.Max(0.0, Val);

			return (Dur);
		}

		/// <summary>
		/// Exact-match VLOOKUP of key in the named range through Excel, returned as a number. A key
		/// that is not found or a text cell makes the call throw, and the cell shows #VALUE!.
		/// </summary>
		private static double lookup(double key, string range, int column_index, bool range_lookup)
		{
			Excel.Application xlapp = ExcelDnaUtil.Application as Excel.Application;
			return xlapp.WorksheetFunction.VLookup(key, xlapp.Range[range], column_index, range_lookup);

		}

		/// <summary>
		/// Same exact-match lookup with the cell value converted to a boolean.
		/// </summary>
		private static bool lookupAsBool(double key, string range, int column_index, bool range_lookup)
		{
			Excel.Application xlapp = ExcelDnaUtil.Application as Excel.Application;
			return Convert.ToBoolean(xlapp.WorksheetFunction.VLookup(key, xlapp.Range[range], column_index, range_lookup));
		}

		/// <summary>
		/// Same exact-match lookup with the cell value joined to an empty string, so numbers come
		/// back as text.
		/// </summary>
		private static string lookupAsString(double key, string range, int column_index, bool range_lookup)
		{
			Excel.Application xlapp = ExcelDnaUtil.Application as Excel.Application;
			return "" + xlapp.WorksheetFunction.VLookup(key, xlapp.Range[range], column_index, range_lookup);
		}

		/// <summary>
		/// Returns a copy one element longer, with a 0 in front and the input moved up one index.
		/// </summary>
		internal static double[] insertZeroAtIndex0(double[] array)
		{
			var newArray = new double[array.Length + 1];

			Array.Copy(array, 0, newArray, 1, array.Length);

			return newArray;
		}

		/// <summary>
		/// Counts decimal digits of the integer part of a number: 60 gives 2 and 100 gives 3.
		/// Anything below 10, including negatives, gives 1.
		/// </summary>
		private static int findLen(double number)
		{
			int n = 1;
			while (number >= 10)
			{
				number /= 10;
				n++;
			}
			return n;
		}
	}
}
