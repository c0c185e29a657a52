/*
 * Modeless progress window for the long menu runs: a text line, a bar, and a Stop button. The
 * caller drives it; Stop only clears continueProcess, which the caller checks between steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActuarialExcelAddin.Forms
{
    /// <summary>
    /// Progress of a menu run, with a Stop button that asks the run to end.
    /// </summary>
    public class Progress : Form
    {
        private readonly Label lblText;
        private readonly ProgressBar progressBar;
        private readonly Button btnStop;

        /// <summary>
        /// True until Stop is pressed (or the window is closed by the user); the run checks it
        /// between steps and stops when it is false.
        /// </summary>
        public bool continueProcess = true;

        public Progress()
        {
            lblText = new Label { Name = "lblText", Text = "", AutoSize = false, Location = new Point(12, 12), Size = new Size(360, 20) };
            progressBar = new ProgressBar { Name = "progressBar", Location = new Point(12, 38), Size = new Size(360, 22), Minimum = 0, Maximum = 100, Step = 1 };
            btnStop = new Button { Name = "btnStop", Text = "Stop", Location = new Point(297, 70), Size = new Size(75, 25) };
            btnStop.Click += (s, e) => continueProcess = false;

            Text = "Processing";
            ClientSize = new Size(384, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            CancelButton = btnStop;
            Controls.Add(lblText);
            Controls.Add(progressBar);
            Controls.Add(btnStop);
        }

        /// <summary>
        /// Closing the window by hand counts as Stop; the window stays alive so that the caller
        /// can still Hide and Finish it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                continueProcess = false;
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        /// <summary>Sets the number of steps of the bar.</summary>
        public void SetMaximum(int maximum)
        {
            progressBar.Maximum = Math.Max(0, maximum);
        }

        /// <summary>Puts the bar back to its start; a pending Stop is kept.</summary>
        public void Reset()
        {
            progressBar.Value = progressBar.Minimum;
        }

        /// <summary>Shows the text of the current step.</summary>
        public void SetText(string text)
        {
            lblText.Text = text;
            Application.DoEvents();
        }

        /// <summary>Advances the bar one step, never past its maximum.</summary>
        public void Increment()
        {
            progressBar.Increment(1);
            Application.DoEvents();
        }

        /// <summary>Fills the bar.</summary>
        public void Finish()
        {
            progressBar.Value = progressBar.Maximum;
            Application.DoEvents();
        }
    }
}
