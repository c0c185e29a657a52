/*
 * Asks for the licence key. The key is checked afterwards by Registration.VerifyRegistration.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ActuarialExcelAddin.Forms
{
    /// <summary>
    /// Modal key entry: OK closes with DialogResult.OK, Cancel with DialogResult.Cancel.
    /// </summary>
    public class RegistrationForm : Form
    {
        private readonly TextBox txtKey;

        public RegistrationForm()
        {
            Label lblKey = new Label { Text = "Registration key:", AutoSize = true, Location = new Point(12, 12) };
            txtKey = new TextBox { Name = "txtKey", Location = new Point(12, 32), Size = new Size(400, 22) };
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(256, 68), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(337, 68), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };

            Text = "Registration";
            ClientSize = new Size(424, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblKey, txtKey, btnOK, btnCancel });
        }

        /// <summary>The key as typed, without surrounding spaces.</summary>
        public string Key
        {
            get { return txtKey.Text.Trim(); }
        }
    }
}
