/*
 * Shows what LicenseController reports and lets the user add or remove licences. FillList rebuilds
 * the level label and the list from the controller's current state; it runs on construction, on
 * entering the screen and after each add or remove. Each row keeps its licence in Tag, which
 * SelectedLicense reads back to drive the Remove button. Adding passes a duplicate check and a
 * validity check, and a failure is shown as an error icon beside the key box.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.Licensing;
using Props = Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// The licence page of the configuration: the product level and module allowances the
    /// licences give, the licences held, and a box to enter a licence key. A key that is not
    /// valid is refused; a removable licence can be removed.
    /// </summary>
    public class ConfigLicenses : UserControl, IConfigScreen
    {
        private readonly DaidalosMainForm app;
        private readonly Label lblLevel = new Label { Location = new Point(12, 12), AutoSize = true, Name = "lblLevel" };
        private readonly ListView lvLicenses = new ListView { Location = new Point(12, 40), Size = new Size(560, 200), View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false, Name = "lvLicenses" };
        private readonly TextBox tbKey = new TextBox { Location = new Point(12, 252), Width = 400, Name = "tbKey" };
        private readonly Button btnAdd = new Button { Location = new Point(420, 250), Width = 72, Text = Strings.Licenses01, Name = "btnAdd" };
        private readonly Button btnRemove = new Button { Location = new Point(500, 250), Width = 72, Text = "Remove", Name = "btnRemove", Enabled = false };
        private readonly ErrorProvider error = new ErrorProvider();

        public ConfigLicenses(DaidalosMainForm app)
        {
            this.app = app;
            lvLicenses.Columns.Add("Product", 160);
            lvLicenses.Columns.Add("Level", 120);
            lvLicenses.Columns.Add("Expiry", 120);
            lvLicenses.Columns.Add("State", 140);
            Controls.AddRange(new Control[] { lblLevel, lvLicenses, tbKey, btnAdd, btnRemove });
            btnAdd.Click += Add_Click;
            btnRemove.Click += Remove_Click;
            // Remove is enabled only for a selected licence that reports itself removable; with no
            // selection SelectedLicense is null.
            lvLicenses.SelectedIndexChanged += (s, e) => btnRemove.Enabled = SelectedLicense != null && SelectedLicense.Removable;
            FillList();
        }

        private ILicense SelectedLicense
        {
            get { return lvLicenses.SelectedItems.Count == 0 ? null : lvLicenses.SelectedItems[0].Tag as ILicense; }
        }

        private void FillList()
        {
            LicenseController licenses = LicenseController.Instance;
            // The label joins the product level with either the unlimited text or the numeric
            // allowance count, formatted for the current culture.
            lblLevel.Text = string.Format(CultureInfo.CurrentCulture, "{0}: {1}    {2}", "Product level", licenses.ProductLevel,
                licenses.IsUnlimitedAllowances ? Strings.KeyUnlimited : licenses.Allowances.ToString(CultureInfo.CurrentCulture));
            lvLicenses.Items.Clear();
            foreach (ILicense license in licenses.Licenses)
            {
                // Validity is tested first, so an invalid licence shows as not valid even if also
                // expired; a valid one whose expiry lies before now shows as expired, and any
                // other gets an empty state.
                string state = !license.Valid ? Strings.KeyNotValid
                    : license.HasExpiryDate && license.ExpiryDate < DateTime.Now ? Strings.ConfigLicensesEXPIRED
                    : string.Empty;
                ListViewItem item = new ListViewItem(new[] { license.Product, license.ProductLevel.ToString(), license.HasExpiryDate ? license.ExpiryDate.ToShortDateString() : string.Empty, state }) { Tag = license };
                lvLicenses.Items.Add(item);
            }
        }

        private void Add_Click(object sender, EventArgs e)
        {
            // Clearing first removes the error icon of an earlier attempt, so only this click's
            // outcome shows.
            error.Clear();
            string key = tbKey.Text.Trim();
            // The comparison with held keys uses the trimmed, upper-cased key, so a key typed in
            // lower case matches a held one; AddKey below receives the trimmed text as typed.
            LicenseKey licenseKey = new LicenseKey(key.ToUpperInvariant());
            if (LicenseController.Instance.Licenses.OfType<LicenseKey>().Any(k => k.Equals(licenseKey)))
            {
                error.SetError(tbKey, Strings.KeyAlreadyActive);
                return;
            }
            // An empty box is refused here as invalid.
            if (key.Length == 0 || !licenseKey.KeyIsValid)
            {
                error.SetError(tbKey, Props.Resources.ErrLicenseKeyInvalid);
                return;
            }
            LicenseController.Instance.AddKey(key);
            tbKey.Clear();
            FillList();
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            ILicense license = SelectedLicense;
            // The removable test is made here as well as in the button's enabled state.
            if (license != null && license.Removable)
            {
                LicenseController.Instance.RemoveLicense(license);
                FillList();
            }
        }

        public void EnteringScreen()
        {
            FillList();
        }

        public void LeavingScreen(ref bool canLeave)
        {
        }
    }
}
