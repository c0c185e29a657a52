/*
 * Shared constants: month names in two languages, sheet-reference prefixes in the
 * workbook-and-sheet form used inside formula strings, and default payment frequency, timing and
 * table name that Utility falls back to.
 */
using System;


namespace ActuarialFunctions
{

    public class Globals

    // All globals to export use the capital CST since they read from the name

    {
        /// <summary>
        /// Utility.interpolateLx returns 0 for any age at or above CstLenQx + 1, so this bounds the
        /// usable ages of every survivor table.
        /// </summary>
        public const int CstLenQx = 120;

        public  static readonly String[] gFrench = { "janvier", "février", "mars", "avril", "mai", "juin", "juillet", "août", "septembre", "octobre", "novembre", "décembre" };
        public static readonly String[] gEnglish = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        // Path of the working files

        public static string CstQxWS = "'[Belvevel Qx.xlsm]Qx'!";
        public static string CstScaleWS = "'[Belvevel Qx.xlsm]";
        public static string CstImpotWS = "'[Belvevel Stat.xlsm]RPPLimits'!";
        public const string CstStatWS = "'[Belvevel Stat.xlsm]";
        public static string CstStatWSBourse = "'[Belvevel Stocks.xlsm]";
        public const double CstFreq = 12;
        public const bool CstIsDue = true;
        public const bool CstIsQxPre = true;
        public const string CstNomQx = "UP94ICA";


       


    }


}
