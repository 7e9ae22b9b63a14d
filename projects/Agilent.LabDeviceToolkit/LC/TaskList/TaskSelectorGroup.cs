/*
 * Provides a group control with an optional title header that notifies listeners through
 * INotifyPropertyChanged when the title changes.
 */
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    public partial class TaskSelectorGroup : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TaskSelectorGroup()
        {
            this.InitializeComponent();
        }

        public string Title
        {
            get { return this.titleLabel.Text; }
            set
            {
                // An unchanged value returns early, so PropertyChanged is not raised for it. A
                // null or empty title hides the label and moves the content panel up from 12 to 4
                // pixels.
                if (this.titleLabel.Text == value)
                    return;
                this.titleLabel.Text = value;
                this.titleLabel.Visible = !string.IsNullOrEmpty(value);
                this.panel8.Top = string.IsNullOrEmpty(this.titleLabel.Text) ? 4 : 12;
                this.RaisePropertyChanged("Title");
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
