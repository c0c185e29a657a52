/*
 * Shows and saves the add-in's user settings: the host that the connection check pings and the
 * folder that Update data copies the data workbooks from.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ActuarialExcelAddin.Properties;

namespace ActuarialExcelAddin.Forms
{
    /// <summary>
    /// OK saves both settings and closes; a data folder that does not exist is refused with a
    /// message and the form stays open. Cancel closes without saving.
    /// </summary>
    public class SettingsForm : Form
    {
        private readonly TextBox txtPingHost;
        private readonly TextBox txtDataFolder;

        public SettingsForm()
        {
            Label lblPingHost = new Label { Text = "Host to ping for the connection check:", AutoSize = true, Location = new Point(12, 12) };
            txtPingHost = new TextBox { Name = "txtPingHost", Location = new Point(12, 32), Size = new Size(400, 22), Text = Settings.Default.PingHost };
            Label lblDataFolder = new Label { Text = "Folder to update the data workbooks from:", AutoSize = true, Location = new Point(12, 64) };
            txtDataFolder = new TextBox { Name = "txtDataFolder", Location = new Point(12, 84), Size = new Size(400, 22), Text = Settings.Default.DataFolder };
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(256, 120), Size = new Size(75, 25) };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(337, 120), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOK.Click += BtnOK_Click;

            Text = "Settings";
            ClientSize = new Size(424, 157);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblPingHost, txtPingHost, lblDataFolder, txtDataFolder, btnOK, btnCancel });
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            string dataFolder = txtDataFolder.Text.Trim();
            // An empty folder is allowed: it leaves Update data unset, which that command reports.
            if (dataFolder.Length > 0 && !Directory.Exists(dataFolder))
            {
                MessageBox.Show("The folder " + dataFolder + " does not exist.", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Settings.Default.PingHost = txtPingHost.Text.Trim();
            Settings.Default.DataFolder = dataFolder;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
