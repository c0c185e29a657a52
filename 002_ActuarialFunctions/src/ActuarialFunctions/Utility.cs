/*
 * Static helpers for the annuity code: survivor-count interpolation, piecewise rate lookups and
 * discount factors, plus small numeric, string and sheet-reference helpers. JSClass relies on
 * interpolateLx, VT and IsIndexed. Rate arrays hold a rate at each even position and the number of
 * years it lasts at the next odd one, and a final rate covers anything beyond the listed
 * durations.
 */
using ExcelDna.Integration;
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace ActuarialFunctions
{
    internal static class Utility
    {
        internal static void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Keeps the sign of the input: 2.3 gives 0.3 and -2.3 gives -0.3.
        /// </summary>
        internal static double Frac(double num)
        {
            if (num >= 0)
                return num - System.Convert.ToInt32(Math.Floor(num));
            else
                return -1 * (Math.Abs(num) - Convert.ToInt32(Math.Floor(Math.Abs(num))));
        }

        /// <summary>
        /// Rounds toward negative infinity through decimal, so -2.5 gives -3.
        /// </summary>
        internal static double Tronque(double N)
        {
            return Convert.ToDouble(Math.Floor(Convert.ToDecimal(N)));
        }


        /// <summary>
        /// Returns the first element, or 0 when the array is empty.
        /// </summary>
        internal static double GetFirstTaux(double[] Taux)
        {
            double GetFirstTauxRetour = 0;
            int NBounds = 0;

            try
            {
                foreach (var zValue in Taux)
                {
                    NBounds += 1;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (NBounds > 0)
                {
                    GetFirstTauxRetour = Taux[0];
                }
                else
                {
                    GetFirstTauxRetour = 0;
                }
            }
            return GetFirstTauxRetour;
        }

        /// <summary>
        /// Extension method that returns min when val is below it, max when val is above it, and
        /// val otherwise; min is checked first.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }

        /// <summary>
        /// Looks only at even positions, which hold the rates; the array counts as indexed when any
        /// rate is nonzero, whatever the durations.
        /// </summary>
        internal static Boolean IsIndexed(double[] Indexation)
        {
            int r = 0;
            try
            {
                for (r = 0; r < Indexation.Length; r += 2)
                {
                    if (Indexation[r] != 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }


        /// <summary>
        /// Multiplies (1 + rate) for t = First, First + 1, … up to Last, with each rate taken from
        /// FindTaux. First 1 and Last 3 give three factors, and Last below First gives 1.
        /// </summary>
        internal static double FindIndex(double First, double Last, double[] Indexation)
        {
            double t;
            double FindIndexInflationRetour;

            FindIndexInflationRetour = 1;
            if (Last >= First)
            {
                for (t = First; t <= Last; t++)
                {
                    FindIndexInflationRetour *= (1 + FindTaux(t, Indexation));
                }
            }
            return FindIndexInflationRetour;


        }

        /// <summary>
        /// Adds up the durations and returns the rate of the segment whose span (previous total,
        /// total] contains Dur. Example Taux {0.03, 5, 0.02}: Dur 3 or 5 gives 0.03, Dur 6 gives
        /// the last element 0.02, and Dur 0 keeps the default Taux[0]. An empty array gives 0.
        /// </summary>
        internal static double FindTaux(double Dur, double[] Taux)
        {
            double FindTauxRetour = 0;
            int Bounds = 0;
            int zValue;
            double somme = 0;
            double Last = 0;

            Bounds = Taux.Length;
            if (Bounds > 0)
            {
                FindTauxRetour = Taux[0];
                for (zValue = 2; zValue <= Bounds; zValue += 2)
                {
                    somme += Taux[zValue - 1];
                    if ((Dur <= somme) & (Dur > Last))
                    {
                        FindTauxRetour = Taux[zValue - 2];
                    }
                    Last = somme;
                }
                if (Dur > somme)
                {
                    FindTauxRetour = Taux[Bounds - 1];
                }
            }
            else
            {
                FindTauxRetour = 0;
            }
            return FindTauxRetour;
        }


        /// <summary>
        /// Returns 1988, 1993, 2005 or 2009: the latest value whose cutoff month the date has
        /// reached. Each cutoff falls inside the year it returns, so the early months of 1993, 2005
        /// and 2009 still map to the previous value; every year after 2009 gives 2009.
        /// </summary>
        internal static int CIAStandard(DateTime Dt)
        {
            int CIAStandardRetour = 0;
            double year;
            double month;

            year = Dt.Year;
            month = Dt.Month;
            if (year < 1993)
            {
                CIAStandardRetour = 1988;
            }
            else if (year == 1993)
            {
                if (month < 9)
                {
                    CIAStandardRetour = 1988;
                }
                else
                {
                    CIAStandardRetour = 1993;
                }
            }
            else if (year < 2005)
            {
                CIAStandardRetour = 1993;
            }
            else if (year == 2005)
            {
                if (month < 2)
                {
                    CIAStandardRetour = 1993;
                }
                else
                {
                    CIAStandardRetour = 2005;
                }
            }
            else if (year <= 2008)
            {
                CIAStandardRetour = 2005;
            }
            else if (year == 2009)
            {
                if (month < 4)
                {
                    CIAStandardRetour = 2005;
                }
                else
                {
                    CIAStandardRetour = 2009;
                }
            }
            else
            {
                CIAStandardRetour = 2009;
            }
            return CIAStandardRetour;
        }

        /// <summary>
        /// Prepends Filler until the length reaches Lon: FillGrid("7", "0", 3) gives "007", and a
        /// string that is already long enough comes back unchanged.
        /// </summary>
        internal static string FillGrid(string St, string Filler, int Lon)
        {
            string FillGridRetour = null;
            FillGridRetour = St;
            while (FillGridRetour.Length < Lon)
                FillGridRetour = Filler + FillGridRetour;
            return FillGridRetour;

        }

        /// <summary>
        /// On a tie, both MAX and MIN return a.
        /// </summary>
        internal static T MAX<T>(T a, T b) where T : System.IComparable
        {
            if (a.CompareTo(b) < 0) return b;
            else return a;
        }
        internal static T MIN<T>(T a, T b) where T : System.IComparable
        {
            if (a.CompareTo(b) > 0) return b;
            else return a;
        }




       



        /// <summary>
        /// Linear interpolation between lx1[age_int + 1] and lx1[age_int + 2], so table position k
        /// + 1 holds the count at age k. Example age 65.25: 0.75 × lx1[66] + 0.25 × lx1[67]. Ages
        /// from CstLenQx + 1 upward, or a table of at most one entry, give 0.
        /// </summary>
        internal static double interpolateLx(double[] lx1, double age)
        {
            // LX is interpolated at the beginning of the month
            if (age >= Globals.CstLenQx+1 || lx1.Length <= 1)
            {
                return 0;
            }
            int age_int = (int)Math.Floor(age);
            double frac = age - age_int;
            return (1 - frac) * lx1[age_int + 1] + frac * lx1[age_int + 2];  
        }





        /// <summary>
        /// Builds a table name from NomQx (or Globals.CstNomQx when NomQx is empty), then "Q", then
        /// "1" or "2" for Sexe 1 or 2; any other Sexe adds no digit.
        /// </summary>
        internal static string zzNomQx(double Sexe, string NomQx = "")
        {
            string zzNomQxRetour = null;
            zzNomQxRetour = NomQx;
            if (NomQx.Length == 0)
            {
                zzNomQxRetour = Globals.CstNomQx; // "UP94ICA";
            }
            zzNomQxRetour += "Q";
            if (Sexe == 1)
            {
                zzNomQxRetour += "1";
            }
            else if (Sexe == 2)
            {
                zzNomQxRetour += "2";
            }
            return zzNomQxRetour;
        }

        /// <summary>
        /// Equal Starting and Ending, including the defaults, give the fixed Qx sheet reference and
        /// ignore ScaleName. Otherwise the result is the scale workbook prefix, then ScaleName,
        /// then the closing quote and exclamation mark of a sheet reference.
        /// </summary>
        internal static string FindScaleTab(string ScaleName, int Starting = 0, int Ending = 0)
        {
            string FindScaleTabRetour = null;
            if (Starting == Ending)
            {
                            
                FindScaleTabRetour = Globals.CstQxWS;
            }
            else
            {
                FindScaleTabRetour = Globals.CstScaleWS + ScaleName + "'!";
            }

            return FindScaleTabRetour;

        }




        /// <summary>
        /// Discount factor over d_zDur years. With more than two entries, each rate d[r] covers up
        /// to d[r + 1] years of the remaining duration and the last entry covers whatever is left.
        /// With one or two entries, d[0] applies to the whole duration. Example {0.03, 5, 0.02}
        /// over 7 years: 1 / 1.03^5 / 1.02^2.
        /// </summary>
        internal static double VT(double[] d_interet, double d_zDur)
        {
            double VTRetour = 0;
            double df = 1;
            double dsize = 0;
            double dVT = 0;
            double dDuration = 0;

            dDuration = d_zDur;

            if (d_interet.Length > 2)  // Valeur temporaire and rate valide
            {
                for (int r = 0; r < d_interet.Length - 2; r += 2)
                {

                    dsize = Utility.MIN(dDuration, d_interet[r + 1]);
                    df = df / Math.Pow(1 + d_interet[r], (dsize));
                    dDuration = Utility.MAX(0d, dDuration - d_interet[r + 1]);
                }


                dVT = df / Math.Pow((1 + d_interet[d_interet.Length - 1]), dDuration);
            }
            else
            {
                dVT = df / Math.Pow(1 + d_interet[0], dDuration);
            }

            VTRetour = dVT;
            return VTRetour;
        }
    }
}
