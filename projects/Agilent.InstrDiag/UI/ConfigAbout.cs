/*
 * Builds a fixed about page once in the constructor: a logo, the application name with its version
 * below it, and a list of the assemblies loaded into the current application domain at that
 * moment.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// The about page of the configuration: the program, its version and the libraries it uses.
    /// </summary>
    public class ConfigAbout : UserControl
    {
        public ConfigAbout()
        {
            PictureBox logo = new PictureBox { Image = Properties.Resources.Agilent_Lab_Advisor, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(12, 12), Size = new Size(64, 64) };
            Label name = new Label { Text = AppSet.Settings.AppName + Environment.NewLine + Globals.AppVersion, Location = new Point(90, 12), AutoSize = true, Font = new Font(Font.FontFamily, 11f, FontStyle.Bold), Name = "lblVersion" };
            Label uses = new Label { Text = Strings.ThisApplicationUses, Location = new Point(12, 90), AutoSize = true };
            ListBox libraries = new ListBox { Location = new Point(12, 112), Size = new Size(560, 200), Name = "lbLibraries" };
            // Dynamic assemblies are skipped and the rest are sorted by simple name; assemblies
            // loaded after this page is built do not appear.
            foreach (AssemblyName assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetName()).OrderBy(a => a.Name))
            {
                // Each entry is the assembly name, a space and its version.
                libraries.Items.Add(assembly.Name + " " + assembly.Version);
            }
            Controls.AddRange(new Control[] { logo, name, uses, libraries });
        }
    }
}
