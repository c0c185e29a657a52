// Stand-in for Excel as the host program: Excel is not rebuilt. It opens workbooks, loads both add-ins as Excel
// does, then presses one ribbon button or evaluates one worksheet function, and answers dialogs as told.
//   ExcelHost [--answer "text|Control=value|Button"]... [workbook...] (--press ID | --eval FUNCTION arg... | --call METHOD)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelDna.Integration;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    internal static class Program
    {
        private static readonly Queue<string> answers = new Queue<string>();
        private static readonly List<Form> seen = new List<Form>();

        [STAThread]
        private static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var files = new List<string>();
            int i = 0;
            for (; i < args.Length && !new[] { "--press", "--eval", "--call" }.Contains(args[i]); i++)
            {
                if (args[i] == "--answer") answers.Enqueue(args[++i]);
                else files.Add(args[i]);
            }
            if (i >= args.Length - 1)
            {
                Console.Error.WriteLine("usage: ExcelHost [--answer \"text|Control=value|Button\"]... [workbook...] (--press ID | --eval FUNCTION arg... | --call METHOD)");
                return 2;
            }
            string verb = args[i], name = args[i + 1];
            string[] rest = args.Skip(i + 2).ToArray();

            var main = new Form { Text = "Excel", Width = 400, Height = 200 };
            var application = new Excel.Application { Hwnd = (int)main.Handle };
            foreach (string file in files) application.Workbooks.Open(file);

            var addIn = new ActuarialExcelAddin.ThisAddIn(application);
            addIn.Startup();
            IRibbonExtensibility ribbon = addIn.CreateRibbonExtensibilityObject();
            ExcelDnaUtil.Application = application;
            var functions = new ActuarialFunctions.ActuarialFunctions();
            functions.AutoOpen();

            int code = 0;
            var answerer = new Timer { Interval = 200 };
            answerer.Tick += (s, e) => Answer(main);
            answerer.Start();
            main.Shown += (s, e) => main.BeginInvoke((Action)(() =>
            {
                try
                {
                    if (verb == "--press") Press(ribbon, name, application);
                    else if (verb == "--eval") Console.WriteLine(Show(Evaluate(name, rest)));
                    else Console.WriteLine(typeof(ActuarialExcelAddin.ThisAddIn).Assembly.GetType("ActuarialExcelAddin.Menus.MenuFunctions")
                        .GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
                    code = 1;
                }
                functions.AutoClose();
                // Disposed here, the latest first, as a window that the finalizer disposes after the loop ends crashes Mono.
                for (int k = seen.Count - 1; k >= 0; k--) seen[k].Dispose();
                main.Close();
            }));
            Application.Run(main);
            return code;
        }

        /// <summary>Presses the ribbon button of that id, as Office does, then saves the active workbook, also when the command fails.</summary>
        private static void Press(IRibbonExtensibility ribbon, string id, Excel.Application application)
        {
            XElement button = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Descendants()
                .FirstOrDefault(e => e.Name.LocalName == "button" && (string)e.Attribute("id") == id)
                ?? throw new ArgumentException("No ribbon button " + id);
            try
            {
                ribbon.GetType().GetMethod((string)button.Attribute("onAction")).Invoke(ribbon, new object[] { new Control(id) });
            }
            finally
            {
                // Excel keeps a command's changes in the open workbook however the command ends.
                if (application.ActiveWorkbook != null)
                {
                    application.ActiveWorkbook.Save();
                    Console.WriteLine("saved " + application.ActiveWorkbook.FullName);
                }
            }
        }

        /// <summary>Calls a worksheet function with its arguments turned into its parameter types, as Excel-DNA does.</summary>
        private static object Evaluate(string name, string[] args)
        {
            MethodInfo method = typeof(ActuarialFunctions.ActuarialFunctions).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No worksheet function " + name);
            ParameterInfo[] parameters = method.GetParameters();
            var values = new object[parameters.Length];
            try
            {
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = Convert(i < args.Length ? args[i] : "", parameters[i].ParameterType);
                return method.Invoke(null, values);
            }
            catch (TargetInvocationException ex)
            {
                return ExcelIntegration.HandleUnhandledException(ex.InnerException);
            }
            catch (Exception)
            {
                // An argument that cannot be passed as its parameter's type: Excel-DNA does not call the function.
                return ExcelError.ExcelErrorValue;
            }
        }

        /// <summary>
        /// An argument as typed in a cell: a number, TRUE/FALSE, a date (yyyy-mm-dd), a text, or a list {a,b;c,d}.
        /// An empty argument is an omitted one; NAME(a,b) is the value of another function.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            int open = text.IndexOf('(');
            object[][] rows;
            if (open > 0 && text.EndsWith(")") && text.Take(open).All(char.IsLetter))
            {
                var inner = new List<string> { "" };
                int depth = 0;
                foreach (char c in text.Substring(open + 1, text.Length - open - 2))
                {
                    depth += c == '(' || c == '{' ? 1 : c == ')' || c == '}' ? -1 : 0;
                    if (c == ',' && depth == 0) inner.Add("");
                    else inner[inner.Count - 1] += c;
                }
                object result = Evaluate(text.Substring(0, open), inner.ToArray());
                if (!type.IsArray) return result is Array ? result : To(result, type);
                // Excel hands an array parameter the values of an array, and a single value as an array of one.
                Array values = result as Array ?? new[] { result };
                int columns = values.Rank == 2 ? values.GetLength(1) : values.Length;
                rows = Enumerable.Range(0, values.Length / columns).Select(r => values.Cast<object>().Skip(r * columns).Take(columns).ToArray()).ToArray();
            }
            else if (type.IsArray) rows = text.Trim('{', '}').Split(';').Select(r => r.Split(',').Select(Cell).ToArray()).ToArray();
            else return To(Cell(text), type);
            Type element = type.GetElementType();
            if (type.GetArrayRank() == 2)
            {
                Array block = Array.CreateInstance(element, rows.Length, rows[0].Length);
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) block.SetValue(To(rows[r][c], element), r, c);
                return block;
            }
            object[] items = rows.SelectMany(r => r).ToArray();
            Array list = Array.CreateInstance(element, items.Length);
            for (int k = 0; k < items.Length; k++) list.SetValue(To(items[k], element), k);
            return list;
        }

        /// <summary>A value turned into a parameter's type, as Excel-DNA does.</summary>
        private static object To(object value, Type type)
        {
            if (type == typeof(object)) return value is DateTime date ? date.ToOADate() : value;
            if (value is ExcelError) throw new InvalidCastException("An error value is passed to an object parameter only.");
            if (value is ExcelMissing) return type == typeof(string) ? "" : Activator.CreateInstance(type);
            if (type == typeof(DateTime)) return value is DateTime d ? d : DateTime.FromOADate(System.Convert.ToDouble(value));
            if (value is DateTime day) value = day.ToOADate();
            if (type == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(int) || type == typeof(long)) return System.Convert.ChangeType(Math.Truncate(System.Convert.ToDouble(value)), type);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static object Cell(string text)
        {
            if (text == "") return ExcelMissing.Value;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) return number;
            if (text.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (text.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)) return date;
            return text;
        }

        private static string Show(object value)
        {
            switch (value)
            {
                case DateTime date: return date.ToString("yyyy-MM-dd");
                case bool flag: return flag ? "TRUE" : "FALSE";
                case ExcelError _: return "#VALUE!";
                case double number: return number.ToString("R", CultureInfo.InvariantCulture);
                case Array array when array.Rank == 2:
                    return "{" + string.Join(";", Enumerable.Range(0, array.GetLength(0)).Select(r =>
                        string.Join(",", Enumerable.Range(0, array.GetLength(1)).Select(c => Show(array.GetValue(r, c)))))) + "}";
                case Array array: return "{" + string.Join(",", array.Cast<object>().Select(Show)) + "}";
                default: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Prints each window that the add-ins open, and answers it with the next answer whose text it shows:
        /// "text|Control=value|Button" fills the named controls and clicks the button of that caption.
        /// </summary>
        private static void Answer(Form main)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList())
            {
                string text = form.Text + ": " + Text(form);
                if (!seen.Contains(form))
                {
                    seen.Add(form);
                    Console.WriteLine("[window] " + text);
                }
                if (answers.Count == 0 || !text.Contains(answers.Peek().Split('|')[0])) continue;
                string[] parts = answers.Dequeue().Split('|');
                foreach (string setting in parts.Skip(1).Take(parts.Length - 2))
                {
                    string[] pair = setting.Split(new[] { '=' }, 2);
                    form.Controls.Find(pair[0], true).First().Text = pair[1];
                }
                // Clicked once this tick returns, so that a window the click opens is answered in its turn.
                Button button = Buttons(form).First(b => b.Text == parts[parts.Length - 1]);
                form.BeginInvoke((Action)button.PerformClick);
            }
        }

        /// <summary>The text a window shows; Mono's message box keeps its text and buttons in fields of its own.</summary>
        private static string Text(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null) return (string)field.GetValue(form);
            return string.Join(" ", All(form).Where(c => !(c is Button)).Select(c => c is ListBox list ? string.Join(" ", list.Items.Cast<object>()) : c.Text));
        }

        private static IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control parent) =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static IEnumerable<Button> Buttons(Form form)
        {
            FieldInfo field = form.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? ((Button[])field.GetValue(form)).Where(b => b != null) : All(form).OfType<Button>();
        }

        private class Control : IRibbonControl
        {
            public Control(string id) { Id = id; }
            public string Id { get; }
            public object Context => null;
            public string Tag => "";
        }
    }
}
