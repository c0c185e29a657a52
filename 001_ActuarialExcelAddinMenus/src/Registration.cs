/*
 * The add-in's registration: asks the user for a licence key and has the licensing service check
 * it.
 */
using System.Windows.Forms;
using ActuarialExcelAddin.Forms;

namespace ActuarialExcelAddin
{
    /// <summary>
    /// One instance for the add-in; it keeps the last key entered in the registration form.
    /// </summary>
    public sealed class Registration
    {
        private static readonly Registration instance = new Registration();

        private string key = "";

        private Registration()
        {
        }

        public static Registration Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Shows the registration form modally; on OK the entered key is kept for
        /// VerifyRegistration. Returns the form's result.
        /// </summary>
        public DialogResult ShowRegistrationForm()
        {
            using (RegistrationForm form = new RegistrationForm())
            {
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    key = form.Key;
                }
                return result;
            }
        }

        /// <summary>
        /// True when the licensing service accepts the kept key.
        /// </summary>
        public bool VerifyRegistration()
        {
            return Licensing.LicenseService.Validate(key);
        }
    }
}
