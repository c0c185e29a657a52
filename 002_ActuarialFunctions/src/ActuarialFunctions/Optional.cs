/*
 * Converts arguments received by Excel-DNA worksheet functions into typed values, substituting a
 * caller-given default when the argument is ExcelMissing or null.
 */
using ExcelDna.Integration;
using System;
using System.Runtime.InteropServices;

namespace ActuarialFunctions
{
    /// <summary>
    /// This cass permits to catch the optional argument from the Exceldna function
    /// This is needed beacuse the IsMissing is not working anymore
    /// </summary>
    static class Optional
    {
        /// <summary>
        /// Strings pass through unchanged and missing or null gives the default; anything else,
        /// such as a number, becomes its ToString text.
        /// </summary>
        internal static string Check(Object arg, string defaultValue)
        {
            if (arg is String) return (String)arg;
            else if ( (arg is ExcelDna.Integration.ExcelMissing) || (arg == null) ) return defaultValue;
            else return arg.ToString();
        }


        /// <summary>
        /// The boxed value must already be of type T, and no conversion is tried, so a double with
        /// T = int yields the default just as a missing argument does.
        /// </summary>
        internal static T Check<T>(Object arg, T defaultValue)
        {
            if (arg is T) return (T)arg;
            else if (arg is ExcelDna.Integration.ExcelMissing) return defaultValue;
            else return defaultValue;  // errore

        }

        /// <summary>
        /// A null array or a missing first element gives a one-element array holding default(T).
        /// Otherwise each element is cast to T, which throws if any element's boxed type differs.
        /// </summary>
        internal static T[] Check<T>(Object[] arg)
        {
            if ((arg != null) && (!(arg[0] is ExcelDna.Integration.ExcelMissing)))
                return Array.ConvertAll(arg, new Converter<object, T>(delegate (Object o) { return (T)o; }));
            else if ((arg == null) || (arg[0] is ExcelDna.Integration.ExcelMissing))
                return new T[1];
            else
                throw new ArgumentException();

        }

        internal static T[] Check<T>(Object[] arg, T[] defaultValue)
        {
            if ((arg != null) && (!(arg[0] is ExcelDna.Integration.ExcelMissing)))
                return Array.ConvertAll(arg, new Converter<object, T>(delegate (Object o) { return (T)o; }));
            else if ((arg == null) || (arg[0] is ExcelDna.Integration.ExcelMissing))
                return defaultValue;
            else
                throw new ArgumentException();

        }

        /// <summary>
        /// A double is read as an OLE Automation date serial and a string is parsed with
        /// DateTime.Parse; any other type throws ArgumentException.
        /// </summary>
        internal static DateTime Check(Object arg, DateTime defaultValue)
        {
            if (arg is Double) return DateTime.FromOADate((Double)arg);
            else if (arg is String) return DateTime.Parse((String)arg);
            else if ((arg is ExcelDna.Integration.ExcelMissing) || (arg == null))
                return defaultValue;
            else throw new ArgumentException();
        }


    }
}
