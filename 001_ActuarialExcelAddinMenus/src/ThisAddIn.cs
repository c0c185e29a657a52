using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace ActuarialExcelAddin
{
    /// <summary>
    /// The add-in that Excel loads. VSTO would give it its base class; here Excel's host hands in
    /// its Application, calls Startup, then asks for the ribbon.
    /// </summary>
    public partial class ThisAddIn
    {
        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }

        public Excel.Application Application { get; }

        internal Utilities.Logging Logger { get; private set; }

        public void Startup()
        {
            Logger = new Utilities.Logging();
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }
    }

    /// <summary>What VSTO generates to reach the running add-in.</summary>
    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
