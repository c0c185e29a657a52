/*
 * Update data: copies the data workbooks that the functions add-in reads from the folder set in
 * Settings (DataFolder) into the add-in's own folder, then lists what it copied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ActuarialExcelAddin.Properties;

namespace ActuarialExcelAddin.Forms
{
    /// <summary>
    /// Refresh does the copy and then shows this form modally with the list of copied files.
    /// </summary>
    public class Update_Form : Form
    {
        /// <summary>The data workbooks that Update data keeps up to date.</summary>
        private static readonly string[] DataFiles = { "Belvevel Qx.xlsm", "Belvevel Stat.xlsm", "Belvevel Stocks.xlsm" };

        private readonly ListBox lstCopied;

        public Update_Form()
        {
            Label lblTitle = new Label { Text = "Files updated:", AutoSize = true, Location = new Point(12, 12) };
            lstCopied = new ListBox { Name = "lstCopied", Location = new Point(12, 32), Size = new Size(400, 100) };
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(337, 140), Size = new Size(75, 25), DialogResult = DialogResult.OK };

            Text = "Update data";
            ClientSize = new Size(424, 177);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = btnOK;
            CancelButton = btnOK;
            Controls.AddRange(new Control[] { lblTitle, lstCopied, btnOK });
        }

        /// <summary>
        /// Copies each data workbook from DataFolder that is newer than its copy in the add-in's
        /// folder, or missing there, and shows what was copied. An unset or missing DataFolder is
        /// reported and nothing is copied.
        /// </summary>
        public new void Refresh()
        {
            string source = Settings.Default.DataFolder;
            if (String.IsNullOrWhiteSpace(source))
            {
                MessageBox.Show("No data folder is set. Choose one in Settings.", "Update data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!Directory.Exists(source))
            {
                MessageBox.Show("The data folder " + source + " does not exist. Choose another one in Settings.", "Update data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string destination = Path.GetDirectoryName(typeof(Update_Form).Assembly.Location);
            List<string> copied = new List<string>();
            foreach (string name in DataFiles)
            {
                string from = Path.Combine(source, name);
                string to = Path.Combine(destination, name);
                if (!File.Exists(from))
                {
                    continue;
                }
                if (!File.Exists(to) || File.GetLastWriteTimeUtc(from) > File.GetLastWriteTimeUtc(to))
                {
                    File.Copy(from, to, true);
                    copied.Add(name);
                }
            }
            lstCopied.Items.Clear();
            if (copied.Count == 0)
            {
                lstCopied.Items.Add("Nothing to update");
            }
            else
            {
                lstCopied.Items.AddRange(copied.ToArray());
            }
            ShowDialog();
        }
    }
}
