// Stand-in for Excel-DNA's runtime: the members that the functions add-in calls. Excel-DNA is not rebuilt;
// the host program plays its part of loading the add-in and calling its functions.
using System;

namespace ExcelDna.Integration
{
    /// <summary>An add-in class that the runtime opens on load and closes on unload.</summary>
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }

    public delegate object UnhandledExceptionHandler(object exceptionObject);

    public static class ExcelIntegration
    {
        private static UnhandledExceptionHandler handler = ex => ExcelError.ExcelErrorValue;

        /// <summary>Sets what a worksheet function that throws gives to its cell.</summary>
        public static void RegisterUnhandledExceptionHandler(UnhandledExceptionHandler exceptionHandler) => handler = exceptionHandler;

        /// <summary>The cell value for an exception that a function threw, by the registered handler.</summary>
        public static object HandleUnhandledException(object exceptionObject) => handler(exceptionObject);
    }

    public static class ExcelDnaUtil
    {
        /// <summary>The Excel Application that loaded the add-in; the host program sets it.</summary>
        public static object Application { get; set; }
    }

    /// <summary>An error value of a cell, such as #VALUE!.</summary>
    public enum ExcelError
    {
        ExcelErrorValue = 15,
    }

    /// <summary>The value of an omitted argument.</summary>
    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();
        private ExcelMissing() { }
    }

    /// <summary>The value of an empty cell.</summary>
    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();
        private ExcelEmpty() { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name;
        public string Description;
        public string Category;
        public string HelpTopic;
        public bool IsThreadSafe;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Name;
        public string Description;
    }
}

namespace ExcelDna.IntelliSense
{
    /// <summary>The server that shows function descriptions while typing; nothing to show here.</summary>
    public static class IntelliSenseServer
    {
        public static void Install() { }
        public static void Uninstall() { }
    }
}

namespace ExcelDna.Documentation
{
    /// <summary>A worksheet function with the help text that the documentation is built from.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionDocAttribute : ExcelDna.Integration.ExcelFunctionAttribute
    {
        public string Summary;
        public string Returns;
        public string Remarks;
    }
}
