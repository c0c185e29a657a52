using System;
using ExcelDna.Integration;
using Excel = Microsoft.Office.Interop.Excel;

namespace ActuarialFunctions
{
	public partial class ActuarialFunctions
	{
		/// <summary>
		/// Reads the block at a reference such as "'[Belvevel Qx.xlsm]Qx'!UP94ICAQ1" as Excel gives it: a
		/// 1-based array of rows and columns. With refresh, Excel recalculates first.
		/// </summary>
		private static Array getRangeValues(string name, bool refresh)
		{
			Excel.Application xlapp = (Excel.Application)ExcelDnaUtil.Application;
			if (refresh)
				xlapp.Calculate();
			return (Array)xlapp.Range[name].Value;
		}

		/// <summary>Reads the single cell at a reference, converted to T.</summary>
		private static T getRangeValue<T>(string name)
		{
			Excel.Application xlapp = (Excel.Application)ExcelDnaUtil.Application;
			return (T)Convert.ChangeType(xlapp.Range[name].Value, typeof(T));
		}
	}
}
