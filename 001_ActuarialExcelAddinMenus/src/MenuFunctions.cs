/*
 * Builds and formats the sheets of an actuarial workbook through Excel Interop: it lays out an
 * Input sheet from the Data sheet, then runs the model once per selected member ID to fill a
 * result sheet or to export one PDF statement per member. Each run writes the member's ID into the
 * "ID" named cell, lets Excel recalculate, and then reads the Output sheet back or exports a
 * Statement sheet. CreateInputSheet and CreateResultSheet redefine the "Data" name over the Data
 * sheet's block. CreateResultSheet and PrintStatements walk Data column A and keep only the IDs
 * picked in MenuFunctionsUtilities.SelectIDS. MiseEnPage holds the shared print layout, and the
 * remaining methods colour rows or tabs, handle registration, settings and help, and check the
 * network.
 */
using ActuarialExcelAddin.Forms;
using ActuarialExcelAddin.Resources;
using Microsoft.Office.Interop.Excel;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ActuarialExcelAddin.Menus
{
    /// <summary>
    /// Every method works on the active workbook of Globals.ThisAddIn.Application, so changing the
    /// active workbook or sheet partway through a run changes which cells the unqualified Range
    /// calls reach.
    /// </summary>
    internal class MenuFunctions
    {
        /// <summary>
        /// Set back to false when a result run is stopped from the progress window; no other shown
        /// code reads it.
        /// </summary>
        private bool m_stopRequired;
        /// <summary>
        /// Win32 SetThreadExecutionState: with ES_CONTINUOUS the requested flags stay in force
        /// until the next call, so each call that raises them needs a matching call with
        /// ES_CONTINUOUS alone.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern MenuFunctions.EXECUTION_STATE SetThreadExecutionState(MenuFunctions.EXECUTION_STATE esFlags);

		/// <summary>
		/// Applies one print layout to toSheet: a repeated header row, a three-line left footer,
		/// fixed margins, the chosen orientation, and fitting to one page wide. When progBar is
		/// given it advances 14 times, so callers size the bar for that.
		/// </summary>
		private void MiseEnPage(Worksheet toSheet, XlPageOrientation orientation, string zRightFooter = "", Progress progBar = null)
		{
			// Screen updating is on during the layout and off when the method returns, so callers
			// that want the screen refreshed must turn it back on themselves.
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			application.ScreenUpdating = true;
			PageSetup pageSetup = toSheet.PageSetup;
			pageSetup.PrintArea = "";
			// Repeats row 1, the header row, at the top of every printed page.
			pageSetup.PrintTitleRows = "$1:$1";
			// DoEvents between groups of PageSetup writes lets the progress form repaint, because
			// each write is a slow cross-process call to Excel.
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.PrintTitleColumns = "";
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			// These are Excel header and footer codes: &8 and &12 set font sizes, &Z&F print the
			// file path and name, &D (&T) print the date and time, and &P / &N print the page and
			// the page count. Char 10 breaks the footer into three lines.
			pageSetup.LeftFooter = string.Concat(new string[]
			{
				"&8&Z&F&12",
				Convert.ToChar(10).ToString(),
				"&D (&T)",
				Convert.ToChar(10).ToString(),
				"Page &P / &N"
			});
			pageSetup.CenterFooter = "";
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.RightFooter = zRightFooter;
			// 0.7874 inches times 2.54 is 2.0 cm for the side margins. In the same way, 0.9843
			// inches below is 2.5 cm and 0.5118 inches is 1.3 cm.
			pageSetup.LeftMargin = application.InchesToPoints(0.787401574803150);
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.RightMargin = application.InchesToPoints(0.787401574803150);
			pageSetup.TopMargin = application.InchesToPoints(0.984251968503937);
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.BottomMargin = application.InchesToPoints(0.984251968503937);
			pageSetup.HeaderMargin = application.InchesToPoints(0.511811023622047);
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.FooterMargin = application.InchesToPoints(0.511811023622047);
			pageSetup.PrintHeadings = false;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.PrintGridlines = false;
			pageSetup.PrintComments = XlPrintLocation.xlPrintNoComments;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.CenterHorizontally = false;
			pageSetup.CenterVertically = false;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.Orientation = orientation;
			pageSetup.Draft = false;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.FirstPageNumber = 0;
			pageSetup.Order = XlOrder.xlDownThenOver;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.BlackAndWhite = false;
			// With Zoom false, FitToPagesWide 1 and FitToPagesTall false, Excel scales every
			// column onto one page width and lets the rows run onto as many pages as they need.
			pageSetup.Zoom = false;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.FitToPagesWide = 1;
			pageSetup.FitToPagesTall = false;
			System.Windows.Forms.Application.DoEvents();
			if (progBar != null)
			{
				progBar.Increment();
			}
			pageSetup.PrintErrors = XlPrintErrors.xlPrintErrorsDisplayed;
			application.ScreenUpdating = false;
		}

		/// <summary>
		/// Shades the contiguous block that runs down from the selected row, with colour index 35
		/// on every row and then index 36 on every second row starting from the first.
		/// </summary>
		public void ColorLine()
		{
			double num = 0.0;
			double num2 = 0.0;
			double num3 = 0.0;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			// Takes the row number of the current selection. It is kept as a double because the
			// later row arithmetic uses doubles.
			num = application.Selection.row;
			application.Range[num.ToString() + ":" + num.ToString(), Type.Missing].Select();
			// End(xlDown) extends the selection to the last filled row before a gap. If the rows
			// below are empty, it runs to the bottom of the sheet.
			application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlDown]].Select();
			num3 = ((Range)application.Selection).Rows.Count;
			// Skips the shading when the block reaches row 65536 or beyond. For example, starting
			// at row 10, a 5-row block passes because 5 < 65536 - 9.
			if (num3 < 65536.0 - (num - 1.0))
			{
				((Range)application.Selection).Interior.ColorIndex = 35;
				num2 = num;
				// Steps by two. For a block from row 5 with 4 rows, rows 5 and 7 get index 36,
				// while rows 6 and 8 keep index 35.
				while (num2 <= num + num3 - 1.0)
				{
					application.Rows[Convert.ToString(num2) + ":" + Convert.ToString(num2), Type.Missing].Interior.ColorIndex = 36;
					num2 += 2.0;
				}
			}
		}

        public void BatchClick()
        {

        }

        /// <summary>
        /// Registration needs administrator rights, presumably because the registration data lives
        /// where only an administrator may write. Without them the method shows a message and stops
        /// before the form opens.
        /// </summary>
        public void RegistrationProcess()
        {
            if (!Utilities.RegistryExtractor.hasAdminRights())
            {
                MessageBox.Show("You need to run Excel as an Administrator to perform this action.", "Admin Privileges needed");
                return;
            }

            Registration registration = Registration.Instance;

            // Cancel ends the method silently. Any other result of the form is checked with
            // VerifyRegistration, and the user is told either to restart Excel or that the key was
            // rejected.
            if (registration.ShowRegistrationForm() != DialogResult.Cancel)
            {
                if (registration.VerifyRegistration())
                {
                    MessageBox.Show(ActuarialExcelAddin.Resources.Mess.PleaseRestart, "Restart Excel", MessageBoxButtons.OK);
                }
                else
                {
                    MessageBox.Show("Key is invalid, has expired or date on computer has been tampered with", "Invalid key", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

		/// <summary>
		/// Runs the model for each selected ID and collects Output row 2 for each one into a new
		/// "Res." sheet, one row per member, under a copy of Output's header row. When
		/// Preselected_IDs is empty the IDs are picked interactively and a sound plays at the end.
		/// Errors are logged and shown, not rethrown, and the finally block always restores Excel's state.
		/// </summary>
		public void CreateResultSheet(string Preselected_IDs = "")
		{
			long num = 0L;
			long num2 = 0L;
			string text = null;
			string text2 = null;
			Progress progress = null;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			Workbook activeWorkbook = application.ActiveWorkbook;
			Utilities.Logging logger = Globals.ThisAddIn.Logger;
			try
			{
				// Keeps the display and system awake during a long run. The finally block clears
				// this again with ES_CONTINUOUS alone.
				MenuFunctions.SetThreadExecutionState(MenuFunctions.EXECUTION_STATE.ES_CONTINUOUS | MenuFunctions.EXECUTION_STATE.ES_AWAYMODE_REQUIRED | MenuFunctions.EXECUTION_STATE.ES_DISPLAY_REQUIRED);
				application.ScreenUpdating = false;
				application.StatusBar = "Processing...";
				// The Output, Input and Data sheets and the "ID" name must all exist. Each missing
				// one shows a message and returns, and the finally block still runs.
				Worksheet worksheet = MenuFunctionsUtilities.FindWorksheet("Output");
				if (worksheet == null)
				{
					MessageBox.Show("'OUTPUT' sheet cannot be found. Processing will stop.", "Create Result Sheet");
					application.ScreenUpdating = true;
					return;
				}
				application.ActiveWorkbook.Sheets["Output"].Tab.ColorIndex = 26;
				if (MenuFunctionsUtilities.FindWorksheet("Input") == null)
				{
					MessageBox.Show("'INPUT' sheet cannot be found. Processing will stop.", "Create Results Sheet");
					application.ScreenUpdating = true;
					return;
				}
				if (!MenuFunctionsUtilities.RangeNameExists("ID"))
				{
					MessageBox.Show("'ID' Variable cannot be found. Processing will stop.", "Create Results Sheet");
					application.ScreenUpdating = true;
					return;
				}
				if (MenuFunctionsUtilities.FindWorksheet("Data") == null)
				{
					MessageBox.Show("'DATA' sheet cannot be found. Processing will stop.", "Create Results Sheet");
					application.ScreenUpdating = true;
					return;
				}
				// Automatic calculation makes each later write to "ID" recalculate the workbook
				// before Output row 2 is read back.
				application.Calculation = XlCalculation.xlCalculationAutomatic;
				// The "Data" name is deleted and added again so that it covers the Data sheet's
				// current block from A1 down and to the right, including rows added since the last
				// run.
				if (MenuFunctionsUtilities.RangeNameExists("Data"))
				{
					application.ActiveWorkbook.Names.Item("Data", Type.Missing, Type.Missing).Delete();
				}
				Range dataRange = MenuFunctionsUtilities.SelectDownRight(application.Sheets["Data"], "A1");
				application.ActiveWorkbook.Names.Add("Data", dataRange);
				if (MenuFunctionsUtilities.RangeNameExists("Scenario"))
				{
					// The scenario text goes into the result sheet name, so it passes through
					// CleanString first.
					text = MenuFunctionsUtilities.CleanString(Convert.ToString(application.Range["Scenario"].Value));
				}
				else
				{
					text = "";
				}
				string text4 = null;
				bool flag = false;
				// An empty Preselected_IDs means the user chooses the IDs. If SelectIDS leaves its
				// type as All, the sheet name says "(All)", and an empty selection ends the run.
				if (Preselected_IDs.Equals(""))
				{
					MenuFunctionsUtilities.ID_Type value = MenuFunctionsUtilities.ID_Type.All;
					text4 = MenuFunctionsUtilities.SelectIDS(ref value);
					if (value == MenuFunctionsUtilities.ID_Type.All)
					{
						flag = true;
					}
					if (text4.Equals(""))
					{
						application.ScreenUpdating = true;
						return;
					}
				}
				else
				{
					text4 = Preselected_IDs;
				}
				// Turns the ID text into a dictionary keyed by ID. The loop below only checks its
				// keys, and CountIDs gives the progress bar's maximum.
				Dictionary<int, bool> dictionary = MenuFunctionsUtilities.DecomposeList(text4);
				int num4 = MenuFunctionsUtilities.CountIDs(dictionary);
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				progress = new Progress();
				progress.SetMaximum(num4);
				progress.Reset();
				// Wraps Excel's main window handle. In this method the wrapper is not passed to
				// the progress form, and it is released once the form shows.
				NativeWindow nativeWindow = new NativeWindow();
				nativeWindow.AssignHandle((IntPtr)application.Hwnd);
				application.ScreenUpdating = false;
				progress.Show();
				nativeWindow.ReleaseHandle();
				if (!flag)
				{
					// For example, scenario "Base" with IDs "1-5" gives the sheet name "Res.Base
					// (1-5)", and selecting All gives "Res.Base(All)".
					text2 = "Res." + text + " (" + text4 + ")";
				}
				else
				{
					text2 = "Res." + text + "(All)";
				}
				// Excel refuses sheet names of more than 31 characters, so a longer name is cut.
				text2 = text2.Substring(0, Math.Min(31, text2.Length));
				// A sheet with the same name is replaced. Alerts are off only around the Delete,
				// so Excel does not ask for confirmation.
				if (MenuFunctionsUtilities.FindWorksheet(text2) != null)
				{
					application.StatusBar = "Processing ... deleting sheet." + text2;
					Microsoft.Office.Interop.Excel.Application application2 = Globals.ThisAddIn.Application;
					application2.DisplayAlerts = false;
					application.ActiveWorkbook.Worksheets[text2].Delete();
					application2.DisplayAlerts = true;
				}
				// Sheets.Add activates the new sheet, which is why ActiveSheet is then renamed and
				// coloured.
				application.Sheets.Add();
				application.ActiveSheet.Tab.ColorIndex = 4;
				application.ActiveSheet.Name = text2;
				application.Sheets["Output"].Select();
				application.Range["A1"].Select();
				// Copies Output's header row from A1 to the last filled cell on its right. The
				// paste below keeps only values and number formats.
				application.Range[(Range)application.Selection, ((Range)application.Selection).End[XlDirection.xlToRight]].Select();
				((Range)application.Selection).Copy(Type.Missing);
				Worksheet worksheet4 = worksheet;
				Worksheet worksheet5 = application.Worksheets[text2];
				worksheet5.Range["A1"].PasteSpecial(XlPasteType.xlPasteValuesAndNumberFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				Range source = worksheet5.Range["A1"];
				source = source.Range[source, source.End[XlDirection.xlToRight]];
				source.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				source.VerticalAlignment = Microsoft.Office.Interop.Excel.Constants.xlBottom;
				source.WrapText = true;
				Range range = source;
				range.Font.FontStyle = "Bold";
				range.Font.ColorIndex = 5;
				range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				range.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
				range.Interior.ColorIndex = 6;
				range.Interior.Pattern = XlPattern.xlPatternSolid;
				// Counts the rows in the "Data" block, including the header, so the loop starts at
				// row 2.
				num = application.Range["Data"].Rows.Count;
				num2 = 2L;
				int num3 = 1;
				string leftSide = "";
				// Walks Output row 1 to its first empty cell. That cell's column number sets how
				// wide each copied result row is.
				Range range2 = worksheet.Range["A1"];
				while (range2.Value != null)
				{
					range2 = range2.Offset[0, 1];
				}
				Stopwatch stopwatch = Stopwatch.StartNew();
				// Visits Data rows in sheet order, so result rows follow the order of the Data
				// sheet and not the order of the ID list.
				for (int i = 2; i <= num; i++)
				{
					// Stop was pressed in the progress window. The method restores Excel and
					// returns, and the finally block also runs.
					if (!progress.continueProcess)
					{
						application.StatusBar = false;
						application.ScreenUpdating = true;
						application.Calculation = XlCalculation.xlCalculationAutomatic;
						m_stopRequired = false;
						if (progress != null)
						{
							progress.Hide();
						}
						return;
					}
					// Column A of Data holds the member ID. Rows whose ID is not in the selection
					// are skipped.
					int id = Convert.ToInt32(application.Range["Data!A" + Convert.ToString(i)].Value);
					if (dictionary.ContainsKey(id))
					{
						progress.SetText("Processing row " + num3.ToString() + " on " + num4.ToString());
						progress.Increment();
						num3++;
						// Writing the ID drives the whole model. With automatic calculation,
						// Output row 2 reflects this member by the next line.
						application.Range["ID"].Value = id;
						application.ScreenUpdating = false;
						// Warns when Output A2 still equals the ID of the member processed just
						// before.
						if (Convert.ToString(worksheet.Range["A2"].Value).Equals(leftSide))
						{
							MessageBox.Show("Same ID twice");
						}
						// Spans from A2 to the last header's column. For example, if headers fill
						// A:E, the first empty cell is F (column 6), so the range is A2:E2.
						Range range3 = worksheet.Range[worksheet4.Range["A2"].get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing) + ":" + worksheet4.Range["A2"].Offset[0, range2.Column - 2].get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing)];
						range3.Copy(Type.Missing);
						string address = "A" + num2.ToString();
						// Assigns values directly. The result sheet gets numbers, not formulas
						// that would change on the next ID.
						worksheet5.Range[worksheet5.Range[address], worksheet5.Range[address].Offset[0, range2.Column - 2]].Value = range3.Value;
						num2++;
						// Remembers this Data ID for the repeat check on the next matching row.
						leftSide = Convert.ToString(application.Range["Data!A" + Convert.ToString(i)].Value);
						application.StatusBar = i.ToString() + "/" + num4.ToString();
					}
				}
				// Selects the filled block of the result sheet and gives it a workbook name made
				// from the cleaned sheet name.
				application.StatusBar = "En traitement...Autofit " + text2;
				application.Sheets[text2].Select();
				application.Range["A1"].Select();
				application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlToRight]].Select();
				application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlDown]].Select();
				application.ActiveWorkbook.Names.Add(MenuFunctionsUtilities.CleanString(text2), application.Selection);
				application.Cells.EntireColumn.AutoFit();
				application.Range["A2"].Select();
				// Freezing at A2 keeps the header row in view, and the AutoFilter is placed on row
				// 1.
				application.ActiveWindow.FreezePanes = true;
				application.Rows["1:1", Type.Missing].Select();
				application.Selection.AutoFilter();
				// Applies the shared layout, then overrides parts of it. The right footer shows
				// the scenario in large bold Arial, the top and bottom margins are narrower, and
				// page numbering starts at 1.
				MiseEnPage(worksheet5, XlPageOrientation.xlLandscape, "", null);
				string text5 = "";
				if (MenuFunctionsUtilities.RangeNameExists("Scenario"))
				{
					text5 = Convert.ToString(application.Range["Scenario"].Value);
				}
				dynamic value2 = application.ActiveSheet.PageSetup;
				value2.RightFooter = "&\"Arial,Bold\"&28" + text5;
				value2.HeaderMargin = application.InchesToPoints(0.25);
				value2.BottomMargin = application.InchesToPoints(0.75);
				value2.FooterMargin = application.InchesToPoints(0.25);
				value2.FirstPageNumber = 1;
				stopwatch.Stop();
				double totalSeconds = stopwatch.Elapsed.TotalSeconds;
				// Splits the elapsed seconds into minutes and seconds. For example, 135.4 s gives
				// 2 and 15.4, shown as "Time: 2:15.40".
				int num5 = Convert.ToInt32(Math.Floor(totalSeconds / 60.0));
				double num6 = totalSeconds - num5 * 60;
				activeWorkbook.Activate();
				MenuFunctionsUtilities.InsertComment(worksheet5, "Time: " + num5.ToString() + ":" + num6.ToString("00.00"));
				worksheet5.Activate();
				worksheet5.Range["A1"].Activate();
				application.StatusBar = false;
				application.ScreenUpdating = true;
				// The sound plays only for interactive runs, so a caller passing its own IDs gets
				// no sound.
				if (Preselected_IDs.Equals(""))
				{
					SystemSounds.Asterisk.Play();
				}
			}
			catch (Exception ex)
			{
				// The message is logged and shown, and the finally block restores Excel.
				logger.WriteLog("Error in create menu:" + ex.Message);
				MessageBox.Show("Processing stopped: " + ex.Message, "Create Results Sheet");
			}
			finally
			{
				application.StatusBar = "";
				application.ScreenUpdating = true;
				if (progress != null)
				{
					progress.Finish();
					progress.Hide();
				}
				// Clears the stay-awake request that was made at the start of the run.
				MenuFunctions.SetThreadExecutionState(MenuFunctions.EXECUTION_STATE.ES_CONTINUOUS);
				application.Calculation = XlCalculation.xlCalculationAutomatic;
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Colours every worksheet tab by the upper-cased name: data and parameter prefixes get 6,
		/// calculation and statement prefixes get 5, OUTPUT gets 26, RES. gets 4 and TABL. gets 3.
		/// Other tabs are left unchanged.
		/// </summary>
		public void ColorTab()
		{
			int num = 0;
			string text = null;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			num = 1;
			while (num <= application.ActiveWorkbook.Worksheets.Count)
			{
				text = application.ActiveWorkbook.Worksheets[num].Name.ToUpper();
				// Prefixes are tested in this order and the first match wins. For example,
				// "Data_2" becomes "DATA_2" and gets 6, and "Res.Base" gets 4.
				if (text.StartsWith("DATA", StringComparison.Ordinal) || text.StartsWith("INPUT", StringComparison.Ordinal) || text.StartsWith("PRM", StringComparison.Ordinal) || text.StartsWith("PARAM", StringComparison.Ordinal) || text.StartsWith("HYP", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[num].Tab.ColorIndex = 6;
				}
				else if (text.StartsWith("CALC", StringComparison.Ordinal) || text.StartsWith("FACT", StringComparison.Ordinal) || text.StartsWith("STATEMENT", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[num].Tab.ColorIndex = 5;
				}
				else if (text == "OUTPUT")
				{
					application.ActiveWorkbook.Sheets[num].Tab.ColorIndex = 26;
				}
				else if (text.StartsWith("RES.", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[num].Tab.ColorIndex = 4;
				}
				else if (text.StartsWith("TABL.", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[num].Tab.ColorIndex = 3;
				}
				// Worksheets is 1-based, so the index runs from 1 to Count.
				num++;
			}
		}

		/// <summary>
		/// Rebuilds the Input sheet as a vertical view of one Data row. Column A lists the Data
		/// headers, and column B looks up each field for the ID in B1 and gets a workbook name
		/// taken from its header. It first sets number formats on the Data columns by header name.
		/// A missing Data sheet stops the method with a message.
		/// </summary>
		public void CreateInputSheet()
		{
			Progress progress = new Progress();
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			Utilities.Logging logger = Globals.ThisAddIn.Logger;
			try
			{
				bool flag = false;
				bool flag2 = false;
				Worksheet worksheet = null;
				Worksheet worksheet2 = null;
				// Screen updating is on here, but MiseEnPage turns it off when it returns.
				application.ScreenUpdating = true;
				application.StatusBar = Mess.EnTraitement;

				worksheet = MenuFunctionsUtilities.FindWorksheet("Data");
				if (worksheet != null)
				{
					flag = true;
				}
				worksheet2 = MenuFunctionsUtilities.FindWorksheet("Input");
				if (worksheet2 != null)
				{
					flag2 = true;
				}
				if (!flag)
				{
					MessageBox.Show(Mess.FeuilleDataNonPresente, "Data Sheet Missing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					application.ScreenUpdating = true;
					application.StatusBar = "";
					return;
				}
				// The progress form is shown owned by Excel's window. Its first maximum of 15
				// covers the 14 steps of MiseEnPage.
				progress = new Progress();
				NativeWindow nativeWindow = new NativeWindow();
				nativeWindow.AssignHandle((IntPtr)application.Hwnd);
				progress.Show(nativeWindow);
				progress.SetText("Formattage");
				progress.SetMaximum(15);
				MiseEnPage(worksheet, XlPageOrientation.xlLandscape, "", progress);
				worksheet.Tab.ColorIndex = (XlColorIndex)6;
				// Any existing Input sheet is deleted without a prompt and built again from
				// scratch.
				if (flag2)
				{
					worksheet2.Select();
					application.DisplayAlerts = false;
					worksheet2.Delete();
					application.DisplayAlerts = true;
				}
				progress.Reset();
				progress.SetText("Ajout de la page");
				application.Sheets.Add();
				worksheet2 = application.ActiveSheet;
				worksheet2.Name = "Input";
				worksheet2.Tab.ColorIndex = (XlColorIndex)6;
				// Data is selected so that the unqualified application.Range calls in the column
				// loop below refer to Data cells.
				worksheet.Select();
				if (MenuFunctionsUtilities.RangeNameExists("Data"))
				{
					application.ActiveWorkbook.Names.Item("Data", Type.Missing, Type.Missing).Delete();
				}
				// Formats Data's header row from A1 to the last filled header cell.
				Range range = worksheet.Range["A1"];
				range = worksheet.Range[range, range.End[XlDirection.xlToRight]];
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				range.VerticalAlignment = Microsoft.Office.Interop.Excel.Constants.xlBottom;
				range.WrapText = true;
				Range range2 = range;
				range2.Font.FontStyle = "Bold";
				range2.Font.ColorIndex = 5;
				range2.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				range2.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
				range2.Interior.ColorIndex = 6;
				range2.Interior.Pattern = XlPattern.xlPatternSolid;
				// The number of header columns sets the loop counts and the size of the Input
				// column.
				int count = range.Cells.Count;
				Range range3 = MenuFunctionsUtilities.SelectDownRight(worksheet, "A1");
				// The maximum is 3 * (count - 1) + 15, which matches 2 * count loop steps plus the
				// 14 steps of the final MiseEnPage call.
				progress.SetMaximum(3 * (count - 1) + 15);
				progress.Reset();
				application.ActiveWorkbook.Names.Add("Data", range3);
				// Sets a number format on each Data column according to its header text.
				for (int i = 1; i <= count; i++)
				{
					// Stop was pressed. The method restores Excel and returns, leaving the Data
					// sheet partly formatted.
					if (!progress.continueProcess)
					{
						application.StatusBar = "";
						application.ScreenUpdating = true;
						if (progress != null)
						{
							progress.Hide();
						}
						application.Calculation = XlCalculation.xlCalculationAutomatic;
						return;
					}
					progress.SetText("Formattage de colonnes #" + i.ToString());
					progress.Increment();
					System.Windows.Forms.Application.DoEvents();
					Range range5 = application.Range[MenuFunctionsUtilities.RowToCol(i) + "1"];
					// Covers column i from row 1 down to the last row of the Data block.
					Range range6 = range5.Offset[range3.Rows.Count - 1, Type.Missing];
					Range destination = application.Range[range5, range6];
					string text3 = MenuFunctionsUtilities.CleanString(application.Range[MenuFunctionsUtilities.RowToCol(i) + "1"].Value).ToUpper();
					// Tests run in order on the cleaned, upper-cased header. AGE or the prefixes
					// SERV, PART and CS get two decimals. DT or DATE get a date format. NOQPP,
					// NOARC, NOCRA and ID get "#". NAS and SIN get 000-000-000. SAL and EAR get
					// currency. Anything else gets "#,##0". For example, "SERVICE" takes 4
					// letters, "SERV", and gets two decimals.
					if (text3 == "AGE" || TakeIsEqual(text3.Take(4), "SERV") || TakeIsEqual(text3.Take(4), "PART") || TakeIsEqual(text3.Take(2), "CS"))
					{
						destination.NumberFormat = "#,##0.00";
					}
					else if (TakeIsEqual(text3.Take(2), "DT") || TakeIsEqual(text3.Take(4), "DATE"))
					{
						destination.NumberFormat = "yyyy mmm dd;@";
					}
					else if (text3 == "NOQPP" || text3 == "NOARC" || text3 == "NOCRA" || text3 == "ID")
					{
						destination.NumberFormat = "#";
					}
					else if (text3 == "NAS" || text3 == "SIN")
					{
						destination.NumberFormat = "000-000-000";
					}
					else if (TakeIsEqual(text3.Take(3), "SAL") || TakeIsEqual(text3.Take(3), "EAR"))
					{
						destination.NumberFormat = "$* #,##0.00";
					}
					else
					{
						destination.NumberFormat = "#,##0";
					}
				}
				// Fills column A of Input with formulas that point back to the Data headers,
				// turning the header row into a column.
				Worksheet worksheet3 = worksheet2;
				int num3 = 1;
				int num2 = 1;
				int num4 = 0;
				while (num4 <= count - 1)
				{
					Range cell = worksheet3.Range[MenuFunctionsUtilities.RowToCol(num2) + (num3 + num4).ToString()];
					// The relative R1C1 reference leads from row 1 + k of the column back to Data
					// row 1, k columns to the right. For example, at k = 2 the cell in row 3 gets
					// R[-2]C[2], which is the third header along.
					cell.FormulaR1C1 = "=Data!R[" + (-num4).ToString() + "]C[" + num4.ToString() + "]";
					progress.SetText("Transposition #" + num4.ToString());
					progress.Increment();
					System.Windows.Forms.Application.DoEvents();
					num4++;
				}
				// The name "Id" matches the "ID" checks elsewhere, since Excel names ignore case.
				range = worksheet2.Range["B1"];
				application.ActiveWorkbook.Names.Add("Id", range);
				// R[1]C[-1] from B1 is Data!A2, the first member's ID. It is then pasted over
				// itself as a value, so B1 stays a plain ID the user can change.
				range.FormulaR1C1 = "=Data!R[1]C[-1]";
				range.Copy(Type.Missing);
				range.PasteSpecial(XlPasteType.xlPasteValues, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				range = worksheet2.Range["B2"];
				// ROW() is used as the column index. For example, B5 returns column 5 of the Data
				// row whose first cell equals Id, which matches the header shown in A5.
				range.FormulaR1C1 = "=VLOOKUP(Id,Data,ROW(),FALSE)";
				string text = "B2:B" + Convert.ToString(count);
				Range fillRange = worksheet2.Range[text];
				// Copies the lookup down to row count, one row per header.
				range.AutoFill(fillRange);
				// Gives the whole Input block a default format of "#,##0", right-aligned. Fields
				// the loop below does not match keep this format.
				range = MenuFunctionsUtilities.SelectDownRight(worksheet2, "A1");
				range.NumberFormat = "#,##0";
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				range.EntireColumn.AutoFit();
				// Styles the header labels in column A, from A1 down to the last filled cell, as a
				// bordered, bold, coloured block.
				range = worksheet2.Range["A1"];
				range = range.Range[range, range.End[XlDirection.xlDown]];
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlLeft;
				Range range7 = range;
				Border leftBorder = range.Borders[XlBordersIndex.xlEdgeLeft];
				leftBorder.LineStyle = XlLineStyle.xlContinuous;
				leftBorder.Weight = XlBorderWeight.xlMedium;
				Border topBorder = range7.Borders[XlBordersIndex.xlEdgeTop];
				topBorder.LineStyle = XlLineStyle.xlContinuous;
				topBorder.Weight = XlBorderWeight.xlMedium;
				Border bottomBorder = range7.Borders[XlBordersIndex.xlEdgeBottom];
				bottomBorder.LineStyle = XlLineStyle.xlContinuous;
				bottomBorder.Weight = XlBorderWeight.xlMedium;
				Border rightBorder = range7.Borders[XlBordersIndex.xlEdgeRight];
				rightBorder.LineStyle = XlLineStyle.xlContinuous;
				rightBorder.Weight = XlBorderWeight.xlMedium;
				Interior interior = range7.Interior;
				interior.ColorIndex = 6;
				interior.Pattern = XlPattern.xlPatternSolid;
				Microsoft.Office.Interop.Excel.Font font = range7.Font;
				font.Name = "Comic Sans MS";
				font.FontStyle = "Bold";
				font.Size = 12;
				font.ColorIndex = 5;
				// Makes each cleaned header a workbook name for its value cell in column B, so
				// model formulas can use field names. It then sets that cell's format with the
				// same rules as above, except that the date test comes first and there is no
				// default case.
				for (int i = 1; i <= count; i++)
				{
					// range starts at A1, so range.Range["A" + i] is the same as sheet cell A{i}.
					Range range8 = range.Range["A" + Convert.ToString(i)];
					string text4 = MenuFunctionsUtilities.CleanString(Convert.ToString(range8.Value).ToUpper());
					Range range9 = worksheet2.Range["B" + Convert.ToString(i)];
					// Names.Add points a name at the new cell even if that name is already
					// defined.
					application.ActiveWorkbook.Names.Add(text4, range9);
					progress.SetText("Formattage #" + i.ToString());
					progress.Increment();
					System.Windows.Forms.Application.DoEvents();
					range8 = range.Range["B" + Convert.ToString(i)];
					string text5 = text4.ToUpper();
					if (TakeIsEqual(text5.Take(2), "DT") || TakeIsEqual(text5.Take(4), "DATE"))
					{
						range8.NumberFormat = "yyyy mmm dd;@";
					}
					else if (text5 == "AGE" || TakeIsEqual(text5.Take(4), "SERV") || TakeIsEqual(text5.Take(4), "PART") || TakeIsEqual(text5.Take(2), "CS"))
					{
						range8.NumberFormat = "#,##0.00";
					}
					else if (text5 == "NOQPP" || text5 == "NOARC" || text5 == "NOCRA" || text5 == "ID")
					{
						range8.NumberFormat = "#";
					}
					else if (text5 == "NAS" || text5 == "SIN")
					{
						range8.NumberFormat = "000-000-000";
					}
					else if (TakeIsEqual(text5.Take(3), "SAL") || TakeIsEqual(text5.Take(3), "EAR"))
					{
						range8.NumberFormat = "$* #,##0.00";
					}
					application.StatusBar = Mess.EnTraitement + " " + Convert.ToString(i) + "/" + Convert.ToString(count);
				}
				// Puts Input into portrait layout. This uses the last 14 steps of the progress
				// maximum.
				MiseEnPage(worksheet2, XlPageOrientation.xlPortrait, "", progress);
				worksheet2.Activate();
				application.StatusBar = "";
				application.ScreenUpdating = true;
			}
			catch (Exception ex)
			{
				logger.WriteLog("Error in create input: " + ex.Message);
				MessageBox.Show("Processing stopped: " + ex.Message, "Create Input Sheet");
			}
			finally
			{
				// Runs on success, on stop and on error, so the status bar and screen updating are
				// always restored.
				application.StatusBar = "";
				application.ScreenUpdating = true;
				if (progress != null)
				{
					progress.Hide();
					progress.Dispose();
				}
			}
		}

		/// <summary>
		/// Compares the leading characters taken from a string with toCompare, exactly and
		/// case-sensitively. For example, "CS".Take(4) is "CS", which equals "CS" but not "SERV".
		/// </summary>
		public bool TakeIsEqual(IEnumerable<char> source, string toCompare)
		{
			return new string(source.ToArray()).Equals(toCompare);
		}

		/// <summary>
		/// Does nothing unless the "PivotDescr" name exists. Otherwise it copies that range to the
		/// current selection, pasting values and then formats, and right-aligns the result.
		/// </summary>
		public void PrintPivotDescr()
		{
			if (MenuFunctionsUtilities.RangeNameExists("PivotDescr"))
			{
				Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
				application.Range["PivotDescr"].Copy(Type.Missing);
				((Range)application.Selection).PasteSpecial(XlPasteType.xlPasteValues, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				((Range)application.Selection).PasteSpecial(XlPasteType.xlPasteFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				((Range)application.Selection).HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				application.Columns[FindCol(0) + ":" + FindCol(0), Type.Missing].EntireColumn.AutoFit();
				application.Columns[FindCol(1) + ":" + FindCol(1), Type.Missing].EntireColumn.AutoFit();
			}
		}

		public string FindCol(int Shift = 0)
		{
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			string text = null;
			text = application.ActiveCell.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
			// "$B$5" gives the column letters "B"; Shift moves the last letter along.
			text = text.Substring(1, text.IndexOf("$", 1) - 1);
			return text.Substring(0, text.Length - 1) + Convert.ToChar(text[text.Length - 1] + Shift).ToString();
		}

		/// <summary>
		/// Exports one PDF per selected member from the "Statement" + type sheet, lists each member
		/// in a PDF_list sheet, and merges the PDFs into one file that is then opened. An
		/// UnauthorizedAccessException only shows a message, while other errors show a message and
		/// are rethrown.
		/// </summary>
		public void PrintStatements()
		{
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			Progress progress = null;
			try
			{
				long num = 0L;
				long num2 = 0L;
				string text = null;

				application.ScreenUpdating = false;
				application.StatusBar = "Processing...";
				if (MenuFunctionsUtilities.FindWorksheet("Input") == null)
				{
					MessageBox.Show("'INPUT' is missing. Processing will stop.", "Print");
					application.ScreenUpdating = true;
					return;
				}
				if (!MenuFunctionsUtilities.RangeNameExists("ID"))
				{
					MessageBox.Show("'ID' variable is missing. Processing will stop.", "Print");
					application.ScreenUpdating = true;
					return;
				}
				if (MenuFunctionsUtilities.FindWorksheet("Data") == null)
				{
					MessageBox.Show("'DATA' is missing. Processing will stop.", "Print");
					application.ScreenUpdating = true;
					return;
				}
				MenuFunctionsUtilities.ID_Type iDType = MenuFunctionsUtilities.ID_Type.All;
				string text2 = MenuFunctionsUtilities.SelectIDS(ref iDType);
				if (text2.Equals(""))
				{
					application.StatusBar = false;
					application.ScreenUpdating = true;
					return;
				}
				Workbook activeWorkbook = application.ActiveWorkbook;
				Dictionary<int, bool> sequences = MenuFunctionsUtilities.DecomposeList(text2);
				// Relative folder and file names below are created in the workbook's own folder.
				Directory.SetCurrentDirectory(application.ActiveWorkbook.Path);
				string text3 = "statement_";
				// For example, with "_statement_folder" set to "A" the folder is "statement_A_"
				// followed by the date and time. An existing folder with the same name is deleted
				// with its contents.
				string text4 = text3 + DateTime.Now.ToString("yyyyMMdd_HHmm");
				if (MenuFunctionsUtilities.RangeNameExists("_statement_folder"))
				{
					string str = Convert.ToString(application.Range["_statement_folder"].Value);
					text4 = "statement_" + str + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm");
				}
				if (Directory.Exists(text4))
				{
					Directory.Delete(text4, true);
				}
				// PDF_list is rebuilt on every run. Column A holds the member ID and column B the
				// statement type.
				Worksheet worksheet = MenuFunctionsUtilities.FindWorksheet("PDF_list");
				if (worksheet != null)
				{
					application.DisplayAlerts = false;
					worksheet.Delete();
					application.DisplayAlerts = true;
				}
				worksheet = activeWorkbook.Worksheets.Add();
				worksheet.Name = "PDF_list";
				worksheet.Range["A1"].Value = "ID";
				worksheet.Range["B1"].Value = "Statement Type";
				Directory.CreateDirectory(text4);
				int num3 = 0;
				num2 = application.Range["Data"].Rows.Count;
				progress = new Progress();
				progress.SetMaximum(Convert.ToInt32(num2 - 1L));
				progress.Reset();
				NativeWindow nativeWindow = new NativeWindow();
				nativeWindow.AssignHandle((IntPtr)application.Hwnd);
				progress.Show();
				nativeWindow.ReleaseHandle();
				DateTime now = DateTime.Now;
				// The statement year defaults to the previous calendar year unless
				// "_statement_year" holds a value.
				string text5 = (now.Year - 1).ToString();
				if (MenuFunctionsUtilities.RangeNameExists("_statement_year"))
				{
					text5 = Convert.ToString(application.Range["_statement_year"].Value);
				}
				string text6 = "";
				if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
				{
					text6 = Convert.ToString(application.Range["_statement_no"].Value);
				}
				// Starts at row 2, below the Data header. The Data rows are walked in sheet order.
				num = 2L;
				while (num <= num2)
				{
					application.StatusBar = "Processing ... " + Convert.ToString(num3) + " out of " + Convert.ToString(sequences.Count - 1);
					int num4 = Convert.ToInt32(application.Range["Data!A" + Convert.ToString(num)].Value);
					if (sequences.ContainsKey(num4))
					{
						num3++;
						string text7 = application.Range["Data!A" + Convert.ToString(num)].Value.ToString();
						application.Range["ID"].Value = text7;
						// Recalculates explicitly after writing the ID, because the workbook's
						// calculation mode is not set in this method.
						application.Calculate();
						// The type comes from "RelvType" if that name exists, and a failure
						// reading it aborts the run. Otherwise it comes from "_statement_type",
						// where a failure gives an empty type. Without either name the type is
						// empty, which selects the sheet named just "Statement".
						if (MenuFunctionsUtilities.RangeNameExists("RelvType"))
						{
							try
							{
								text = application.Range["RelvType"].Value;
							}
							catch (Exception)
							{
								MessageBox.Show("Range RelvType is invalid");
								application.StatusBar = false;
								application.ScreenUpdating = true;
								throw;
							}
						}
						else if (MenuFunctionsUtilities.RangeNameExists("_statement_type"))
						{
							try
							{
								text = application.Range["_statement_type"].Value;
							}
							catch (Exception)
							{
								text = "";
							}
						}
						else
						{
							text = "";
						}
						// Read again for each member, because "_statement_no" may depend on the ID
						// just written.
						text6 = "";
						if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
						{
							text6 = Convert.ToString(application.Range["_statement_no"].Value);
						}
						// num3 counts the members processed, so member n goes to row n + 1 under
						// the PDF_list header.
						worksheet.Range["A1"].Offset[num3, Type.Missing].Value = text7;
						worksheet.Range["A1"].Offset[num3, 1].Value = text;
						// Members with no matching Statement sheet are listed in PDF_list but get
						// no PDF.
						Worksheet worksheet2 = MenuFunctionsUtilities.FindWorksheet("Statement" + text);
						if (worksheet2 != null)
						{
							// Without "_statement_no" the Data row number leads the file name, so
							// names differ per member. With it, the name is built from the number,
							// the year and today's date.
							string filename = Path.Combine(text4, num.ToString() + "statement_" + text6 + text5 + "." + DateTime.Now.ToString("yyyyMMdd"));
							if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
							{
								filename = Path.Combine(text4, "statement_" + text6 + "_" + text5 + "_" + DateTime.Now.ToString("yyyyMMdd"));
							}
							// The sheet is exported at standard quality, without opening the PDF
							// after each export.
							worksheet2.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, filename, XlFixedFormatQuality.xlQualityStandard, true, false, Type.Missing, Type.Missing, false, Type.Missing);
							progress.SetText(num3.ToString() + " statements completed out of " + (num2 - 1L).ToString() + " (" + ((double)num3 / (double)(num2 - 1L) * 100.0).ToString("N0") + "%)");
							progress.Increment();
						}
					}
					num++;
				}
				application.StatusBar = "";
				progress.Finish();
				progress.Hide();
				// Merges the per-member PDFs in order of creation time, which follows the export
				// order, and copies each page in turn.
				DirectoryInfo directoryInfo = new DirectoryInfo(text4);
				FileInfo[] array = (from p in directoryInfo.GetFiles()
									orderby p.CreationTime
									select p).ToArray();
				PdfDocument pdfDocument = new PdfDocument();
				FileInfo[] array2 = array;
				foreach (FileInfo fileInfo in array2)
				{
					// Import mode is required for copying pages into another document.
					PdfDocument pdfDocument2 = PdfReader.Open(Path.Combine(text4, fileInfo.Name), PdfDocumentOpenMode.Import);
					int pageCount = pdfDocument2.PageCount;
					for (int j = 0; j < pageCount; j++)
					{
						PdfPage page = pdfDocument2.Pages[j];
						pdfDocument.AddPage(page);
					}
					// Files whose name contains "null" are deleted after their pages are copied.
					if (fileInfo.Name.Contains("null"))
					{
						File.Delete(fileInfo.FullName);
					}
				}
				string text8 = application.ActiveWorkbook.Name;
				// For example, "Model.xlsx" gives "Model", and the merged file becomes "Model_"
				// followed by the date, the 24-hour time and ".pdf".
				text8 = Path.GetFileNameWithoutExtension(text8);
				text8 = text8 + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf";
				// Without "_statement_no" the per-member folder is removed, so only the merged
				// file is kept. With it, the separate PDFs are kept as well.
				if (!MenuFunctionsUtilities.RangeNameExists("_statement_no"))
				{
					if (File.Exists(text8))
					{
						File.Delete(text8);
					}
					Directory.Delete(text4, true);
				}
				pdfDocument.Save(text8);
				// Opens the merged PDF with the default handler for that file type.
				Process.Start(text8);
			}
			catch (UnauthorizedAccessException)
			{
				// Typically raised when the merged file or a statement file is still open in a
				// viewer.
				MessageBox.Show("Please close the pdf and export again");
			}
			catch (Exception ex)
			{
				MessageBox.Show("Print failed" + ex.Message);
				throw;
			}
			finally
			{
				if (progress != null)
				{
					progress.Finish();
					progress.Hide();
				}
				application.StatusBar = "";
				// Alerts are turned back on here, because the PDF_list deletion may have been
				// interrupted.
				application.DisplayAlerts = true;
				application.ScreenUpdating = true;
			}
			application.StatusBar = false;
			application.ScreenUpdating = true;
		}

        internal void UpdateData()
        {
            Update_Form update = new Update_Form();
            update.Refresh();
        }

        internal void UpdateSoftware()
        {
        }

        /// <summary>
        /// Opens the settings form modally and blocks until the user closes it.
        /// </summary>
        internal void Settings()
        {
            SettingsForm settingsForm = new SettingsForm();
            settingsForm.ShowDialog();
        }

        /// <summary>
        /// Opens the help document at Constants.DocPath with its associated application.
        /// </summary>
        internal void openDoc()
        {
            var source = Constants.DocPath;
            Process.Start(source);
        }

        /// <summary>
        /// Sends a single ping with a one-second timeout. It returns true only on a Success reply,
        /// and exceptions thrown by Send reach the caller.
        /// </summary>
        public static bool CheckForInternetConnection()
        {

            using Ping myPing = new Ping();
            String host = ActuarialExcelAddin.Properties.Settings.Default.PingHost;
            byte[] buffer = new byte[32];
            int timeout = 1000;
            PingOptions pingOptions = new PingOptions();
            PingReply reply = myPing.Send(host, timeout, buffer, pingOptions);
            return (reply.Status == IPStatus.Success);
        }

        /// <summary>
        /// Flags for SetThreadExecutionState. These are combined with a bitwise OR in
        /// CreateResultSheet.
        /// </summary>
        public enum EXECUTION_STATE : uint
        {
            ES_AWAYMODE_REQUIRED = 64u,
            ES_CONTINUOUS = 2147483648u,
            ES_DISPLAY_REQUIRED = 2u,
            ES_SYSTEM_REQUIRED = 1u,
        }
    }
}
