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
		private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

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
			double firstRow = 0.0;
			double row = 0.0;
			double rowCount = 0.0;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			// Takes the row number of the current selection. It is kept as a double because the
			// later row arithmetic uses doubles.
			firstRow = application.Selection.row;
			application.Range[firstRow.ToString() + ":" + firstRow.ToString(), Type.Missing].Select();
			// End(xlDown) extends the selection to the last filled row before a gap. If the rows
			// below are empty, it runs to the bottom of the sheet.
			application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlDown]].Select();
			rowCount = ((Range)application.Selection).Rows.Count;
			// Skips the shading when the block reaches row 65536 or beyond. For example, starting
			// at row 10, a 5-row block passes because 5 < 65536 - 9.
			if (rowCount < 65536.0 - (firstRow - 1.0))
			{
				((Range)application.Selection).Interior.ColorIndex = 35;
				row = firstRow;
				// Steps by two. For a block from row 5 with 4 rows, rows 5 and 7 get index 36,
				// while rows 6 and 8 keep index 35.
				while (row <= firstRow + rowCount - 1.0)
				{
					application.Rows[Convert.ToString(row) + ":" + Convert.ToString(row), Type.Missing].Interior.ColorIndex = 36;
					row += 2.0;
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
			long dataRowCount = 0L;
			long resultRow = 0L;
			string scenario = null;
			string sheetName = null;
			Progress progress = null;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			Workbook activeWorkbook = application.ActiveWorkbook;
			Utilities.Logging logger = Globals.ThisAddIn.Logger;
			try
			{
				// Keeps the display and system awake during a long run. The finally block clears
				// this again with ES_CONTINUOUS alone.
				SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_AWAYMODE_REQUIRED | EXECUTION_STATE.ES_DISPLAY_REQUIRED);
				application.ScreenUpdating = false;
				application.StatusBar = "Processing...";
				// The Output, Input and Data sheets and the "ID" name must all exist. Each missing
				// one shows a message and returns, and the finally block still runs.
				Worksheet outputSheet = MenuFunctionsUtilities.FindWorksheet("Output");
				if (outputSheet == null)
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
					scenario = MenuFunctionsUtilities.CleanString(Convert.ToString(application.Range["Scenario"].Value));
				}
				else
				{
					scenario = "";
				}
				string ids = null;
				bool allIds = false;
				// An empty Preselected_IDs means the user chooses the IDs. If SelectIDS leaves its
				// type as All, the sheet name says "(All)", and an empty selection ends the run.
				if (Preselected_IDs.Equals(""))
				{
					MenuFunctionsUtilities.ID_Type idType = MenuFunctionsUtilities.ID_Type.All;
					ids = MenuFunctionsUtilities.SelectIDS(ref idType);
					if (idType == MenuFunctionsUtilities.ID_Type.All)
					{
						allIds = true;
					}
					if (ids.Equals(""))
					{
						application.ScreenUpdating = true;
						return;
					}
				}
				else
				{
					ids = Preselected_IDs;
				}
				// Turns the ID text into a dictionary keyed by ID. The loop below only checks its
				// keys, and CountIDs gives the progress bar's maximum.
				Dictionary<int, bool> selectedIds = MenuFunctionsUtilities.DecomposeList(ids);
				int idCount = MenuFunctionsUtilities.CountIDs(selectedIds);
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				progress = new Progress();
				progress.SetMaximum(idCount);
				progress.Reset();
				// Wraps Excel's main window handle. In this method the wrapper is not passed to
				// the progress form, and it is released once the form shows.
				NativeWindow nativeWindow = new NativeWindow();
				nativeWindow.AssignHandle((IntPtr)application.Hwnd);
				application.ScreenUpdating = false;
				progress.Show();
				nativeWindow.ReleaseHandle();
				if (!allIds)
				{
					// For example, scenario "Base" with IDs "1-5" gives the sheet name "Res.Base
					// (1-5)", and selecting All gives "Res.Base(All)".
					sheetName = "Res." + scenario + " (" + ids + ")";
				}
				else
				{
					sheetName = "Res." + scenario + "(All)";
				}
				// Excel refuses sheet names of more than 31 characters, so a longer name is cut.
				sheetName = sheetName.Substring(0, Math.Min(31, sheetName.Length));
				// A sheet with the same name is replaced. Alerts are off only around the Delete,
				// so Excel does not ask for confirmation.
				if (MenuFunctionsUtilities.FindWorksheet(sheetName) != null)
				{
					application.StatusBar = "Processing ... deleting sheet." + sheetName;
					application.DisplayAlerts = false;
					application.ActiveWorkbook.Worksheets[sheetName].Delete();
					application.DisplayAlerts = true;
				}
				// Sheets.Add activates the new sheet, which is why ActiveSheet is then renamed and
				// coloured.
				application.Sheets.Add();
				application.ActiveSheet.Tab.ColorIndex = 4;
				application.ActiveSheet.Name = sheetName;
				application.Sheets["Output"].Select();
				application.Range["A1"].Select();
				// Copies Output's header row from A1 to the last filled cell on its right. The
				// paste below keeps only values and number formats.
				application.Range[(Range)application.Selection, ((Range)application.Selection).End[XlDirection.xlToRight]].Select();
				((Range)application.Selection).Copy(Type.Missing);
				Worksheet resultSheet = application.Worksheets[sheetName];
				resultSheet.Range["A1"].PasteSpecial(XlPasteType.xlPasteValuesAndNumberFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				Range header = resultSheet.Range["A1"];
				header = header.Range[header, header.End[XlDirection.xlToRight]];
				header.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				header.VerticalAlignment = Microsoft.Office.Interop.Excel.Constants.xlBottom;
				header.WrapText = true;
				header.Font.FontStyle = "Bold";
				header.Font.ColorIndex = 5;
				header.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				header.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
				header.Interior.ColorIndex = 6;
				header.Interior.Pattern = XlPattern.xlPatternSolid;
				// Counts the rows in the "Data" block, including the header, so the loop starts at
				// row 2.
				dataRowCount = application.Range["Data"].Rows.Count;
				resultRow = 2L;
				int memberNo = 1;
				string previousId = "";
				// Walks Output row 1 to its first empty cell. That cell's column number sets how
				// wide each copied result row is.
				Range firstEmptyHeader = outputSheet.Range["A1"];
				while (firstEmptyHeader.Value != null)
				{
					firstEmptyHeader = firstEmptyHeader.Offset[0, 1];
				}
				Stopwatch stopwatch = Stopwatch.StartNew();
				// Visits Data rows in sheet order, so result rows follow the order of the Data
				// sheet and not the order of the ID list.
				for (int i = 2; i <= dataRowCount; i++)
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
					if (selectedIds.ContainsKey(id))
					{
						progress.SetText("Processing row " + memberNo.ToString() + " on " + idCount.ToString());
						progress.Increment();
						memberNo++;
						// Writing the ID drives the whole model. With automatic calculation,
						// Output row 2 reflects this member by the next line.
						application.Range["ID"].Value = id;
						application.ScreenUpdating = false;
						// Warns when Output A2 still equals the ID of the member processed just
						// before.
						if (Convert.ToString(outputSheet.Range["A2"].Value).Equals(previousId))
						{
							MessageBox.Show("Same ID twice");
						}
						// Spans from A2 to the last header's column. For example, if headers fill
						// A:E, the first empty cell is F (column 6), so the range is A2:E2.
						Range outputRow = outputSheet.Range[outputSheet.Range["A2"].get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing) + ":" + outputSheet.Range["A2"].Offset[0, firstEmptyHeader.Column - 2].get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing)];
						outputRow.Copy(Type.Missing);
						string address = "A" + resultRow.ToString();
						// Assigns values directly. The result sheet gets numbers, not formulas
						// that would change on the next ID.
						resultSheet.Range[resultSheet.Range[address], resultSheet.Range[address].Offset[0, firstEmptyHeader.Column - 2]].Value = outputRow.Value;
						resultRow++;
						// Remembers this Data ID for the repeat check on the next matching row.
						previousId = Convert.ToString(application.Range["Data!A" + Convert.ToString(i)].Value);
						application.StatusBar = i.ToString() + "/" + idCount.ToString();
					}
				}
				// Selects the filled block of the result sheet and gives it a workbook name made
				// from the cleaned sheet name.
				application.StatusBar = "En traitement...Autofit " + sheetName;
				application.Sheets[sheetName].Select();
				application.Range["A1"].Select();
				application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlToRight]].Select();
				application.Range[application.Selection, ((Range)application.Selection).End[XlDirection.xlDown]].Select();
				application.ActiveWorkbook.Names.Add(MenuFunctionsUtilities.CleanString(sheetName), application.Selection);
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
				MiseEnPage(resultSheet, XlPageOrientation.xlLandscape, "", null);
				string footerScenario = "";
				if (MenuFunctionsUtilities.RangeNameExists("Scenario"))
				{
					footerScenario = Convert.ToString(application.Range["Scenario"].Value);
				}
				dynamic pageSetup = application.ActiveSheet.PageSetup;
				pageSetup.RightFooter = "&\"Arial,Bold\"&28" + footerScenario;
				pageSetup.HeaderMargin = application.InchesToPoints(0.25);
				pageSetup.BottomMargin = application.InchesToPoints(0.75);
				pageSetup.FooterMargin = application.InchesToPoints(0.25);
				pageSetup.FirstPageNumber = 1;
				stopwatch.Stop();
				double totalSeconds = stopwatch.Elapsed.TotalSeconds;
				// Splits the elapsed seconds into minutes and seconds. For example, 135.4 s gives
				// 2 and 15.4, shown as "Time: 2:15.40".
				int minutes = Convert.ToInt32(Math.Floor(totalSeconds / 60.0));
				double seconds = totalSeconds - minutes * 60;
				activeWorkbook.Activate();
				MenuFunctionsUtilities.InsertComment(resultSheet, "Time: " + minutes.ToString() + ":" + seconds.ToString("00.00"));
				resultSheet.Activate();
				resultSheet.Range["A1"].Activate();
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
				SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS);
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
			int index = 0;
			string name = null;
			Microsoft.Office.Interop.Excel.Application application = Globals.ThisAddIn.Application;
			index = 1;
			while (index <= application.ActiveWorkbook.Worksheets.Count)
			{
				name = application.ActiveWorkbook.Worksheets[index].Name.ToUpper();
				// Prefixes are tested in this order and the first match wins. For example,
				// "Data_2" becomes "DATA_2" and gets 6, and "Res.Base" gets 4.
				if (name.StartsWith("DATA", StringComparison.Ordinal) || name.StartsWith("INPUT", StringComparison.Ordinal) || name.StartsWith("PRM", StringComparison.Ordinal) || name.StartsWith("PARAM", StringComparison.Ordinal) || name.StartsWith("HYP", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[index].Tab.ColorIndex = 6;
				}
				else if (name.StartsWith("CALC", StringComparison.Ordinal) || name.StartsWith("FACT", StringComparison.Ordinal) || name.StartsWith("STATEMENT", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[index].Tab.ColorIndex = 5;
				}
				else if (name == "OUTPUT")
				{
					application.ActiveWorkbook.Sheets[index].Tab.ColorIndex = 26;
				}
				else if (name.StartsWith("RES.", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[index].Tab.ColorIndex = 4;
				}
				else if (name.StartsWith("TABL.", StringComparison.Ordinal))
				{
					application.ActiveWorkbook.Sheets[index].Tab.ColorIndex = 3;
				}
				// Worksheets is 1-based, so the index runs from 1 to Count.
				index++;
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
				bool dataFound = false;
				bool inputFound = false;
				Worksheet dataSheet = null;
				Worksheet inputSheet = null;
				// Screen updating is on here, but MiseEnPage turns it off when it returns.
				application.ScreenUpdating = true;
				application.StatusBar = Mess.EnTraitement;

				dataSheet = MenuFunctionsUtilities.FindWorksheet("Data");
				if (dataSheet != null)
				{
					dataFound = true;
				}
				inputSheet = MenuFunctionsUtilities.FindWorksheet("Input");
				if (inputSheet != null)
				{
					inputFound = true;
				}
				if (!dataFound)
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
				MiseEnPage(dataSheet, XlPageOrientation.xlLandscape, "", progress);
				dataSheet.Tab.ColorIndex = (XlColorIndex)6;
				// Any existing Input sheet is deleted without a prompt and built again from
				// scratch.
				if (inputFound)
				{
					inputSheet.Select();
					application.DisplayAlerts = false;
					inputSheet.Delete();
					application.DisplayAlerts = true;
				}
				progress.Reset();
				progress.SetText("Ajout de la page");
				application.Sheets.Add();
				inputSheet = application.ActiveSheet;
				inputSheet.Name = "Input";
				inputSheet.Tab.ColorIndex = (XlColorIndex)6;
				// Data is selected so that the unqualified application.Range calls in the column
				// loop below refer to Data cells.
				dataSheet.Select();
				if (MenuFunctionsUtilities.RangeNameExists("Data"))
				{
					application.ActiveWorkbook.Names.Item("Data", Type.Missing, Type.Missing).Delete();
				}
				// Formats Data's header row from A1 to the last filled header cell.
				Range range = dataSheet.Range["A1"];
				range = dataSheet.Range[range, range.End[XlDirection.xlToRight]];
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				range.VerticalAlignment = Microsoft.Office.Interop.Excel.Constants.xlBottom;
				range.WrapText = true;
				range.Font.FontStyle = "Bold";
				range.Font.ColorIndex = 5;
				range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				range.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
				range.Interior.ColorIndex = 6;
				range.Interior.Pattern = XlPattern.xlPatternSolid;
				// The number of header columns sets the loop counts and the size of the Input
				// column.
				int count = range.Cells.Count;
				Range dataRange = MenuFunctionsUtilities.SelectDownRight(dataSheet, "A1");
				// The maximum is 3 * (count - 1) + 15, which matches 2 * count loop steps plus the
				// 14 steps of the final MiseEnPage call.
				progress.SetMaximum(3 * (count - 1) + 15);
				progress.Reset();
				application.ActiveWorkbook.Names.Add("Data", dataRange);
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
					Range columnTop = application.Range[MenuFunctionsUtilities.RowToCol(i) + "1"];
					// Covers column i from row 1 down to the last row of the Data block.
					Range columnBottom = columnTop.Offset[dataRange.Rows.Count - 1, Type.Missing];
					Range dataColumn = application.Range[columnTop, columnBottom];
					string header = MenuFunctionsUtilities.CleanString(application.Range[MenuFunctionsUtilities.RowToCol(i) + "1"].Value).ToUpper();
					// Tests run in order on the cleaned, upper-cased header. AGE or the prefixes
					// SERV, PART and CS get two decimals. DT or DATE get a date format. NOQPP,
					// NOARC, NOCRA and ID get "#". NAS and SIN get 000-000-000. SAL and EAR get
					// currency. Anything else gets "#,##0". For example, "SERVICE" takes 4
					// letters, "SERV", and gets two decimals.
					if (header == "AGE" || TakeIsEqual(header.Take(4), "SERV") || TakeIsEqual(header.Take(4), "PART") || TakeIsEqual(header.Take(2), "CS"))
					{
						dataColumn.NumberFormat = "#,##0.00";
					}
					else if (TakeIsEqual(header.Take(2), "DT") || TakeIsEqual(header.Take(4), "DATE"))
					{
						dataColumn.NumberFormat = "yyyy mmm dd;@";
					}
					else if (header == "NOQPP" || header == "NOARC" || header == "NOCRA" || header == "ID")
					{
						dataColumn.NumberFormat = "#";
					}
					else if (header == "NAS" || header == "SIN")
					{
						dataColumn.NumberFormat = "000-000-000";
					}
					else if (TakeIsEqual(header.Take(3), "SAL") || TakeIsEqual(header.Take(3), "EAR"))
					{
						dataColumn.NumberFormat = "$* #,##0.00";
					}
					else
					{
						dataColumn.NumberFormat = "#,##0";
					}
				}
				// Fills column A of Input with formulas that point back to the Data headers,
				// turning the header row into a column.
				int firstRow = 1;
				int firstColumn = 1;
				int k = 0;
				while (k <= count - 1)
				{
					Range cell = inputSheet.Range[MenuFunctionsUtilities.RowToCol(firstColumn) + (firstRow + k).ToString()];
					// The relative R1C1 reference leads from row 1 + k of the column back to Data
					// row 1, k columns to the right. For example, at k = 2 the cell in row 3 gets
					// R[-2]C[2], which is the third header along.
					cell.FormulaR1C1 = "=Data!R[" + (-k).ToString() + "]C[" + k.ToString() + "]";
					progress.SetText("Transposition #" + k.ToString());
					progress.Increment();
					System.Windows.Forms.Application.DoEvents();
					k++;
				}
				// The name "Id" matches the "ID" checks elsewhere, since Excel names ignore case.
				range = inputSheet.Range["B1"];
				application.ActiveWorkbook.Names.Add("Id", range);
				// R[1]C[-1] from B1 is Data!A2, the first member's ID. It is then pasted over
				// itself as a value, so B1 stays a plain ID the user can change.
				range.FormulaR1C1 = "=Data!R[1]C[-1]";
				range.Copy(Type.Missing);
				range.PasteSpecial(XlPasteType.xlPasteValues, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
				range = inputSheet.Range["B2"];
				// ROW() is used as the column index. For example, B5 returns column 5 of the Data
				// row whose first cell equals Id, which matches the header shown in A5.
				range.FormulaR1C1 = "=VLOOKUP(Id,Data,ROW(),FALSE)";
				Range fillRange = inputSheet.Range["B2:B" + Convert.ToString(count)];
				// Copies the lookup down to row count, one row per header.
				range.AutoFill(fillRange);
				// Gives the whole Input block a default format of "#,##0", right-aligned. Fields
				// the loop below does not match keep this format.
				range = MenuFunctionsUtilities.SelectDownRight(inputSheet, "A1");
				range.NumberFormat = "#,##0";
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlRight;
				range.EntireColumn.AutoFit();
				// Styles the header labels in column A, from A1 down to the last filled cell, as a
				// bordered, bold, coloured block.
				range = inputSheet.Range["A1"];
				range = range.Range[range, range.End[XlDirection.xlDown]];
				range.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlLeft;
				Border leftBorder = range.Borders[XlBordersIndex.xlEdgeLeft];
				leftBorder.LineStyle = XlLineStyle.xlContinuous;
				leftBorder.Weight = XlBorderWeight.xlMedium;
				Border topBorder = range.Borders[XlBordersIndex.xlEdgeTop];
				topBorder.LineStyle = XlLineStyle.xlContinuous;
				topBorder.Weight = XlBorderWeight.xlMedium;
				Border bottomBorder = range.Borders[XlBordersIndex.xlEdgeBottom];
				bottomBorder.LineStyle = XlLineStyle.xlContinuous;
				bottomBorder.Weight = XlBorderWeight.xlMedium;
				Border rightBorder = range.Borders[XlBordersIndex.xlEdgeRight];
				rightBorder.LineStyle = XlLineStyle.xlContinuous;
				rightBorder.Weight = XlBorderWeight.xlMedium;
				Interior interior = range.Interior;
				interior.ColorIndex = 6;
				interior.Pattern = XlPattern.xlPatternSolid;
				Microsoft.Office.Interop.Excel.Font font = range.Font;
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
					Range cell = range.Range["A" + Convert.ToString(i)];
					string fieldName = MenuFunctionsUtilities.CleanString(Convert.ToString(cell.Value).ToUpper());
					Range valueCell = inputSheet.Range["B" + Convert.ToString(i)];
					// Names.Add points a name at the new cell even if that name is already
					// defined.
					application.ActiveWorkbook.Names.Add(fieldName, valueCell);
					progress.SetText("Formattage #" + i.ToString());
					progress.Increment();
					System.Windows.Forms.Application.DoEvents();
					cell = range.Range["B" + Convert.ToString(i)];
					if (TakeIsEqual(fieldName.Take(2), "DT") || TakeIsEqual(fieldName.Take(4), "DATE"))
					{
						cell.NumberFormat = "yyyy mmm dd;@";
					}
					else if (fieldName == "AGE" || TakeIsEqual(fieldName.Take(4), "SERV") || TakeIsEqual(fieldName.Take(4), "PART") || TakeIsEqual(fieldName.Take(2), "CS"))
					{
						cell.NumberFormat = "#,##0.00";
					}
					else if (fieldName == "NOQPP" || fieldName == "NOARC" || fieldName == "NOCRA" || fieldName == "ID")
					{
						cell.NumberFormat = "#";
					}
					else if (fieldName == "NAS" || fieldName == "SIN")
					{
						cell.NumberFormat = "000-000-000";
					}
					else if (TakeIsEqual(fieldName.Take(3), "SAL") || TakeIsEqual(fieldName.Take(3), "EAR"))
					{
						cell.NumberFormat = "$* #,##0.00";
					}
					application.StatusBar = Mess.EnTraitement + " " + Convert.ToString(i) + "/" + Convert.ToString(count);
				}
				// Puts Input into portrait layout. This uses the last 14 steps of the progress
				// maximum.
				MiseEnPage(inputSheet, XlPageOrientation.xlPortrait, "", progress);
				inputSheet.Activate();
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
			string address = application.ActiveCell.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
			// "$B$5" gives the column letters "B"; Shift moves the last letter along.
			address = address.Substring(1, address.IndexOf("$", 1) - 1);
			return address.Substring(0, address.Length - 1) + Convert.ToChar(address[address.Length - 1] + Shift).ToString();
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
				long row = 0L;
				long dataRowCount = 0L;
				string statementType = null;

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
				MenuFunctionsUtilities.ID_Type idType = MenuFunctionsUtilities.ID_Type.All;
				string ids = MenuFunctionsUtilities.SelectIDS(ref idType);
				if (ids.Equals(""))
				{
					application.StatusBar = false;
					application.ScreenUpdating = true;
					return;
				}
				Workbook activeWorkbook = application.ActiveWorkbook;
				Dictionary<int, bool> selectedIds = MenuFunctionsUtilities.DecomposeList(ids);
				// Relative folder and file names below are created in the workbook's own folder.
				Directory.SetCurrentDirectory(application.ActiveWorkbook.Path);
				// For example, with "_statement_folder" set to "A" the folder is "statement_A_"
				// followed by the date and time. An existing folder with the same name is deleted
				// with its contents.
				string folder = "statement_" + DateTime.Now.ToString("yyyyMMdd_HHmm");
				if (MenuFunctionsUtilities.RangeNameExists("_statement_folder"))
				{
					string folderName = Convert.ToString(application.Range["_statement_folder"].Value);
					folder = "statement_" + folderName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm");
				}
				if (Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
				// PDF_list is rebuilt on every run. Column A holds the member ID and column B the
				// statement type.
				Worksheet pdfList = MenuFunctionsUtilities.FindWorksheet("PDF_list");
				if (pdfList != null)
				{
					application.DisplayAlerts = false;
					pdfList.Delete();
					application.DisplayAlerts = true;
				}
				pdfList = activeWorkbook.Worksheets.Add();
				pdfList.Name = "PDF_list";
				pdfList.Range["A1"].Value = "ID";
				pdfList.Range["B1"].Value = "Statement Type";
				Directory.CreateDirectory(folder);
				int memberCount = 0;
				dataRowCount = application.Range["Data"].Rows.Count;
				progress = new Progress();
				progress.SetMaximum(Convert.ToInt32(dataRowCount - 1L));
				progress.Reset();
				NativeWindow nativeWindow = new NativeWindow();
				nativeWindow.AssignHandle((IntPtr)application.Hwnd);
				progress.Show();
				nativeWindow.ReleaseHandle();
				DateTime now = DateTime.Now;
				// The statement year defaults to the previous calendar year unless
				// "_statement_year" holds a value.
				string statementYear = (now.Year - 1).ToString();
				if (MenuFunctionsUtilities.RangeNameExists("_statement_year"))
				{
					statementYear = Convert.ToString(application.Range["_statement_year"].Value);
				}
				string statementNo = "";
				if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
				{
					statementNo = Convert.ToString(application.Range["_statement_no"].Value);
				}
				// Starts at row 2, below the Data header. The Data rows are walked in sheet order.
				row = 2L;
				while (row <= dataRowCount)
				{
					application.StatusBar = "Processing ... " + Convert.ToString(memberCount) + " out of " + Convert.ToString(selectedIds.Count - 1);
					int id = Convert.ToInt32(application.Range["Data!A" + Convert.ToString(row)].Value);
					if (selectedIds.ContainsKey(id))
					{
						memberCount++;
						string memberId = application.Range["Data!A" + Convert.ToString(row)].Value.ToString();
						application.Range["ID"].Value = memberId;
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
								statementType = application.Range["RelvType"].Value;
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
								statementType = application.Range["_statement_type"].Value;
							}
							catch (Exception)
							{
								statementType = "";
							}
						}
						else
						{
							statementType = "";
						}
						// Read again for each member, because "_statement_no" may depend on the ID
						// just written.
						statementNo = "";
						if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
						{
							statementNo = Convert.ToString(application.Range["_statement_no"].Value);
						}
						// memberCount counts the members processed, so member n goes to row n + 1 under
						// the PDF_list header.
						pdfList.Range["A1"].Offset[memberCount, Type.Missing].Value = memberId;
						pdfList.Range["A1"].Offset[memberCount, 1].Value = statementType;
						// Members with no matching Statement sheet are listed in PDF_list but get
						// no PDF.
						Worksheet statementSheet = MenuFunctionsUtilities.FindWorksheet("Statement" + statementType);
						if (statementSheet != null)
						{
							// Without "_statement_no" the Data row number leads the file name, so
							// names differ per member. With it, the name is built from the number,
							// the year and today's date.
							string filename = Path.Combine(folder, row.ToString() + "statement_" + statementNo + statementYear + "." + DateTime.Now.ToString("yyyyMMdd"));
							if (MenuFunctionsUtilities.RangeNameExists("_statement_no"))
							{
								filename = Path.Combine(folder, "statement_" + statementNo + "_" + statementYear + "_" + DateTime.Now.ToString("yyyyMMdd"));
							}
							// The sheet is exported at standard quality, without opening the PDF
							// after each export.
							statementSheet.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, filename, XlFixedFormatQuality.xlQualityStandard, true, false, Type.Missing, Type.Missing, false, Type.Missing);
							progress.SetText(memberCount.ToString() + " statements completed out of " + (dataRowCount - 1L).ToString() + " (" + ((double)memberCount / (dataRowCount - 1L) * 100.0).ToString("N0") + "%)");
							progress.Increment();
						}
					}
					row++;
				}
				application.StatusBar = "";
				progress.Finish();
				progress.Hide();
				// Merges the per-member PDFs in order of creation time, which follows the export
				// order, and copies each page in turn.
				DirectoryInfo directoryInfo = new DirectoryInfo(folder);
				FileInfo[] files = (from p in directoryInfo.GetFiles()
									orderby p.CreationTime
									select p).ToArray();
				PdfDocument merged = new PdfDocument();
				foreach (FileInfo fileInfo in files)
				{
					// Import mode is required for copying pages into another document.
					PdfDocument memberPdf = PdfReader.Open(Path.Combine(folder, fileInfo.Name), PdfDocumentOpenMode.Import);
					int pageCount = memberPdf.PageCount;
					for (int j = 0; j < pageCount; j++)
					{
						PdfPage page = memberPdf.Pages[j];
						merged.AddPage(page);
					}
					// Files whose name contains "null" are deleted after their pages are copied.
					if (fileInfo.Name.Contains("null"))
					{
						File.Delete(fileInfo.FullName);
					}
				}
				string mergedFile = application.ActiveWorkbook.Name;
				// For example, "Model.xlsx" gives "Model", and the merged file becomes "Model_"
				// followed by the date, the 24-hour time and ".pdf".
				mergedFile = Path.GetFileNameWithoutExtension(mergedFile);
				mergedFile = mergedFile + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf";
				// Without "_statement_no" the per-member folder is removed, so only the merged
				// file is kept. With it, the separate PDFs are kept as well.
				if (!MenuFunctionsUtilities.RangeNameExists("_statement_no"))
				{
					if (File.Exists(mergedFile))
					{
						File.Delete(mergedFile);
					}
					Directory.Delete(folder, true);
				}
				merged.Save(mergedFile);
				// Opens the merged PDF with the default handler for that file type.
				Process.Start(mergedFile);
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
