/*
 * Hands Excel the ribbon markup read from an embedded resource and sends each button click to the
 * MenuFunctions command that matches the control's id.
 */
using System.IO;
using ActuarialExcelAddin.Menus;
using Microsoft.Office.Core;

namespace ActuarialExcelAddin
{
    /// <summary>
    /// The add-in's ribbon tab, described in Ribbon.xml: each button calls OnAction, which runs the
    /// MenuFunctions command of the button's id.
    /// </summary>
    public class Ribbon : IRibbonExtensibility
    {
        public string GetCustomUI(string ribbonID)
        {
            // GetManifestResourceStream gives null for a name that is not embedded, and the
            // StreamReader constructor then throws ArgumentNullException, so the ribbon does not
            // load.
            using (var reader = new StreamReader(typeof(Ribbon).Assembly.GetManifestResourceStream("ActuarialExcelAddin.Ribbon.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public void OnAction(IRibbonControl control)
        {
            // A new MenuFunctions is made for every click, so this class keeps no instance from
            // one command to the next.
            var menuFunctions = new MenuFunctions();
            // An id with no case here is ignored without any message, so a button added to
            // Ribbon.xml does nothing until its case is added.
            switch (control.Id)
            {
                case "CreateInputSheet": menuFunctions.CreateInputSheet(); break;
                case "CreateResultSheet": menuFunctions.CreateResultSheet(); break;
                case "PrintStatements": menuFunctions.PrintStatements(); break;
                case "ColorTab": menuFunctions.ColorTab(); break;
                case "ColorLine": menuFunctions.ColorLine(); break;
                case "PrintPivotDescr": menuFunctions.PrintPivotDescr(); break;
                case "RegistrationProcess": menuFunctions.RegistrationProcess(); break;
                case "Settings": menuFunctions.Settings(); break;
                case "openDoc": menuFunctions.openDoc(); break;
                case "UpdateData": menuFunctions.UpdateData(); break;
            }
        }
    }
}
