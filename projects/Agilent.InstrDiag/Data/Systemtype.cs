using System;
using System.Collections.Generic;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Data
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Serializable()]
	public class SystemType : System.ComponentModel.INotifyPropertyChanged, ILabSystem
	{
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		internal event EventHandler<InstrumentEventArgs> InstrumentAdded;
		internal event EventHandler<InstrumentEventArgs> InstrumentRemoved;
		private string sysNameField;
		private string sysGroupField;
		private string sysStatusStrField;
		private System.DateTime sysStatusSinceField;
		private string selectedInstrStrField;
		private List<string> instrumentsRefField = new List<string>();
		private List<string> expandedInstrField = new List<string>();
		private string description;
		private List<InstrumentType> instruments = new List<InstrumentType>();

		public SystemType()
		{
			this.sysNameField = "";
			this.sysGroupField = "";
			this.sysStatusSinceField = new System.DateTime(630822816000000000L);
            this.selectedInstrStrField = "";
		}

		public string SysName
		{
			get
			{
				return this.sysNameField;
			}
			set
			{
                if ((this.sysNameField != value))
                {
                    this.sysNameField = value;
                    this.RaisePropertyChanged("SysName");
                }
			}
		}

		public string SysGroup
		{
			get
			{
				return this.sysGroupField;
			}
			set
			{
                if ((this.sysGroupField != value))
                {
                    this.sysGroupField = value;
                    this.RaisePropertyChanged("SysGroup");
                }
			}
		}

		public string SysStatusStr
		{
			get
			{
				return this.sysStatusStrField;
			}
			set
			{
				if ((this.sysStatusStrField != value))
				{
					this.sysStatusStrField = value;
					this.RaisePropertyChanged("SysStatusStr");
				}
			}
		}

		public string SelectedInstrStr
		{
			get {
				return this.selectedInstrStrField;
			}
			set
			{
				if ((this.selectedInstrStrField != value))
				{
					this.selectedInstrStrField = value;
					this.RaisePropertyChanged("SelectedInstrStr");
				}
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("Instrument", IsNullable = false)]
		public List<string> InstrumentsRef
		{
			get
			{
				return this.instrumentsRefField;
			}
			set
			{
                if ((this.instrumentsRefField != value))
                {
                    this.instrumentsRefField = value;
                    this.RaisePropertyChanged("InstrumentsRef");
                }
			}
		}
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ILabInstrument SelectedInstr
		{
			get
			{
				InstrumentType retInstr =
					instruments.Find(delegate(InstrumentType instr) { return instr.InstrName == selectedInstrStrField; });
				if (retInstr == null && instruments.Count > 0)
				{
					retInstr = instruments[0];
					selectedInstrStrField = retInstr.InstrName;
				}

				return retInstr;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string SysInfo
		{
			get
			{
				string info = string.Empty;

				foreach (InstrumentType inst in instruments)
				{
					string instrType =
						inst.InstrType;
					info += instrType + " / " + inst.InstrAddress + "\r\n";
				}
				return info.TrimEnd('\r', '\n');
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("Instrument", IsNullable = false)]
		public List<string> ExpandedInstr
		{
			get
			{
				return this.expandedInstrField;
			}
			set
			{
                if ((this.expandedInstrField != value))
                {
                    this.expandedInstrField = value;
                    this.RaisePropertyChanged("ExpandedInstr");
                }
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.Collections.ObjectModel.ReadOnlyCollection<ILabInstrument> SysInstruments
		{
			get
			{
				System.Collections.Generic.List<ILabInstrument> instrList = new System.Collections.Generic.List<ILabInstrument>(instruments.ToArray());
				return instrList.AsReadOnly();
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public Status SysStatus
		{
			get
			{
                try
                {
                    return (Status)System.Enum.Parse(typeof(Status), this.sysStatusStrField);
                }
                catch (Exception)
                {
                    FileLogger.Write(LogCategory.Error, LogLevel.Verbose, Definitions.TRACE_NAME, "Unknown Status " + this.sysStatusStrField);

                    return Status.UNKNOWN;
                }
			}
			set
			{
                if (this.sysStatusStrField != value.ToString())
                {
                    FileLogger.Write(LogCategory.Info, LogLevel.Verbose, Definitions.TRACE_NAME, "Changed System Status: " + sysNameField + " -> " + value.ToString());

                    this.sysStatusStrField = value.ToString();
                    this.RaisePropertyChanged("SysStatus");
                }
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(ElementName="SysStatusSince", DataType="dateTime")]
		public System.DateTime SysStatusSince
		{
			get
			{
				if (instruments != null)
				{
					DateTime afterThan = DateTime.MinValue;

					foreach (ILabInstrument instr in instruments)
					{
						if (instr.InstrStatusSince > afterThan)
						{
							afterThan = instr.InstrStatusSince;
						}
					}

					return afterThan;
				}
				return DateTime.MinValue;
			}
			set
			{
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		internal string Description
		{
			get { return description; }
			set { description = value; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		internal bool ConnectOnStartup
		{
			get { return connectOnStartup; }
			set { connectOnStartup = value; }
		}
		private bool connectOnStartup = default(bool);

		internal void AddInstr(InstrumentType instr)
		{
			if (instrumentsRefField == null)
			{
				instrumentsRefField = new List<string>();
			}

			if (!instrumentsRefField.Contains(instr.InstrName))
			{
				instrumentsRefField.Add(instr.InstrName);
			}

            instr.InstrDescription = description;
			instr.InstrReconnect = connectOnStartup;
			instr.StatusChanged += Instr_StatusChanged;
			instr.PropertyChanged += Instr_PropertyChanged;
			instruments.Add(instr);

			Instr_StatusChanged(this, new EventArgs());
			OnInstrumentAdded(instr);
			RaisePropertyChanged("InstrumentAdded");
		}

		internal void RemoveInstr(string instrName)
		{
			InstrumentType removedInstr = null;
			instruments.RemoveAll(delegate(InstrumentType delInstr)
			{
				if (delInstr.InstrName == instrName)
				{
					delInstr.StatusChanged -= Instr_StatusChanged;
					delInstr.PropertyChanged -= Instr_PropertyChanged;
					removedInstr = delInstr;
					return true;
				}
				return false;
			});
			instrumentsRefField.Remove(instrName);
			if (removedInstr != null)
			{
				OnInstrumentRemoved(removedInstr);
				RaisePropertyChanged("InstrumentRemoved");
			}
		}

		private void OnInstrumentAdded(InstrumentType instr)
		{
			if (InstrumentAdded != null)
			{
				InstrumentAdded(this, new InstrumentEventArgs(instr));
			}
		}

		private void OnInstrumentRemoved(InstrumentType instr)
		{
			if (InstrumentRemoved != null)
			{
				InstrumentRemoved(this, new InstrumentEventArgs(instr));
			}
		}

		private void Instr_StatusChanged(object sender, EventArgs e)
		{
			Status newStatus = Status.UNKNOWN;
			foreach (ILabInstrument item in SysInstruments)
			{
				if (item.InstrStatus > Status.UNKNOWN)
				{
					newStatus = item.InstrStatus;
					break;
				}

				if (newStatus == Status.UNKNOWN)
				{
					newStatus = item.InstrStatus;
				}
				if ((item.InstrStatus < Status.UNKNOWN) && (item.InstrStatus > newStatus))
				{
					newStatus = item.InstrStatus;
				}
			}
			SysStatus = newStatus;
		}

		private void Instr_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "InstrName":
					instrumentsRefField.Clear();
					foreach (InstrumentType instr in instruments)
					{
						instrumentsRefField.Add(instr.InstrName);
					}
					break;

				case "InstrType":
				case "InstrAddress":
				case "InstrSerial":
					RaisePropertyChanged("SysInfo");
					break;

				default:
					break;
			}
		}

	}

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Serializable()]
	public class Systems : System.ComponentModel.INotifyPropertyChanged
	{
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		private List<SystemType> systemField = new List<SystemType>();

		[System.Xml.Serialization.XmlElementAttribute("System")]
		public List<SystemType> System
		{
			get
			{
				return this.systemField;
			}
			set
			{
                if ((this.systemField != value))
                {
                    this.systemField = value;
                    this.RaisePropertyChanged("System");
                }
			}
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Serializable()]
	public class InstrumentsRef : System.ComponentModel.INotifyPropertyChanged
	{
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		private List<string> instrumentField = new List<string>();

		[System.Xml.Serialization.XmlElementAttribute("Instrument")]
		public List<string> Instrument
		{
			get
			{
				return this.instrumentField;
			}
			set
			{
                if ((this.instrumentField != value))
                {
                    this.instrumentField = value;
                    this.RaisePropertyChanged("Instrument");
                }
			}
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Serializable()]
	public class Instruments : System.ComponentModel.INotifyPropertyChanged
	{
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		private List<InstrumentType> instrumentField = new List<InstrumentType>();

		[System.Xml.Serialization.XmlElementAttribute("Instrument")]
		public List<InstrumentType> Instrument
		{
			get
			{
				return this.instrumentField;
			}
			set
			{
                if ((this.instrumentField != value))
                {
                    this.instrumentField = value;
                    this.RaisePropertyChanged("Instrument");
                }
			}
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Serializable()]
	public class DevicesRef : System.ComponentModel.INotifyPropertyChanged
	{
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		private List<string> deviceField = new List<string>();

		[System.Xml.Serialization.XmlElementAttribute("Device")]
		public List<string> Device
		{
			get
			{
				return this.deviceField;
			}
			set
			{
                if ((this.deviceField != value))
                {
                    this.deviceField = value;
                    this.RaisePropertyChanged("Device");
                }
			}
		}
	}


}
