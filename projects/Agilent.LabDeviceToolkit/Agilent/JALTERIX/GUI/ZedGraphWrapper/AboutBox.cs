using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    /// <summary>
    /// About dialog of the graph control (context menu "About..."): names the graph wrapper and
    /// the ZedGraph library with their versions.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            var wrapper = typeof(LanviMexControl).Assembly.GetName();
            var zedGraph = typeof(ZedGraph.ZedGraphControl).Assembly.GetName();
            var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(typeof(ZedGraph.ZedGraphControl).Assembly, typeof(AssemblyCopyrightAttribute));

            // The title reuses the menu caption with its trailing periods removed.
            Text = Resources.Strings.MNU_About.TrimEnd('.');
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 130);

            var info = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(336, 72),
                Text = string.Format("{0} {1}\r\nZedGraph {2}\r\n{3}", wrapper.Name, wrapper.Version, zedGraph.Version, copyright?.Copyright)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 95) };
            Controls.Add(info);
            Controls.Add(ok);
            // OK serves as both the accept and the cancel button, so Enter and Escape both close
            // the dialog with DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
