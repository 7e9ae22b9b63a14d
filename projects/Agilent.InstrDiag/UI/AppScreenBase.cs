using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Base of the main window's screens: a headline, an icon, the help file and topic, and a
    /// bottom panel for the screen's buttons. The main window hands itself over in Initialize and
    /// tells the screen of changes through UpdateScreen.
    /// </summary>
    public class AppScreenBase : UserControl, ICoreScreen
    {
        protected DaidalosMainForm mApp;
        protected string mHeadline = string.Empty;
        protected string mHelpName = "LabAdvisorUI";
        protected string mHelpID = string.Empty;
        protected Panel BottomPanel;
        private Image icon;

        public event PropertyChangedEventHandler PropertyChanged;

        public AppScreenBase()
        {
            BottomPanel = new Panel();
            BottomPanel.Name = "BottomPanel";
            BottomPanel.Dock = DockStyle.Bottom;
            BottomPanel.Height = 40;
            Controls.Add(BottomPanel);
            Size = new Size(800, 600);
        }

        /// <summary>
        /// The screen's headline; the main window shows it above the screen.
        /// </summary>
        public string Headline
        {
            get { return mHeadline; }
            set
            {
                mHeadline = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Headline"));
            }
        }

        public Image Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Icon"));
            }
        }

        public virtual string HelpFileName
        {
            get { return mHelpName; }
        }

        public virtual string HelpID
        {
            get { return mHelpID; }
        }

        public virtual void Initialize(DaidalosMainForm App)
        {
            mApp = App;
        }

        public virtual void UpdateScreen(ChangeType type)
        {
        }

        public virtual void BackClick()
        {
        }
    }
}
