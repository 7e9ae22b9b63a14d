using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    public class UIInstruments : UserControl, Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        public event EventHandler<InstrumentsEventArgs> InstrumentConfigChanged;

        public event EventHandler<IsValidEventArgs> SelectedInstrumentsValid;

        public event EventHandler ConfigurationMode;

        public event EventHandler ConfigurationDone;

        private Xml.INSTRUMENTSET selectionMode;

        private DataSet confDataSet;

        private Xml.LDT_CONFIG ldtConf;

        private Thread lookupThread;

        private bool isSimpleInstrumentGrid;


        public UIInstruments()
        {
            InitializeComponent();
            buttonOneTextConfigure = buttonOne.Text;
        }

        public void StartPlugInLookup()
        {
            lookupThread = new Thread(PluginLookup);
            lookupThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            lookupThread.IsBackground = true;
            lookupThread.Name = "PlugInLookupThread";
            lookupThread.Start();
        }

        public bool SimpleInstrumentGrid
        {
            get => isSimpleInstrumentGrid;
            set
            {
                if (value != isSimpleInstrumentGrid)
                {
                    isSimpleInstrumentGrid = value;
                    if (value)
                    {
                        ConfigureSimpleInstrumentGrid();
                    }
                    else
                    {
                        ConfigureStandardInstrumentGrid();
                    }
                }
            }
        }

        public void InitInstruments(Xml.LDT_CONFIG config, DataSet dsConfig, bool simpleView)
        {
            confDataSet = dsConfig;
            ldtConf = config;
            if (simpleView)
            {
                ConfigureSimpleInstrumentGrid();
            }
            else
            {
                ConfigureStandardInstrumentGrid();
            }
        }

        private bool isSingleInstrumentSpecified;

        private Xml.INSTRUMENT singleDefinedInstrument;

        public void InitInstruments(string instrumentConnString, string typeOfLabDevice, string connectionProtocol)
        {
            isSingleInstrumentSpecified = true;
            singleDefinedInstrument = new Xml.INSTRUMENT();
            singleDefinedInstrument.INSTRUMENT_NAME = Strings.Instrument;
            singleDefinedInstrument.CONNECTION_STRING = instrumentConnString;
            singleDefinedInstrument.INSTRUMENT_TYPE = typeOfLabDevice;
            singleDefinedInstrument.INSTRUMENT_PROTOCOL = connectionProtocol;
            panelShowInstruments.Visible = false;
        }

        private Xml.INSTRUMENTCONTEXT currentInstrumentFilter;

        public void SetInstrumentFilter(Xml.INSTRUMENTCONTEXT filters)
        {
            var instrType = false;
            var filterEqualsSelection = false;
            if (!isSingleInstrumentSpecified)
            {
                if (filters != null)
                {
                    currentInstrumentFilter = filters;
                    InstrumentSelectionMode = filters.INSTRUMENTSET;
                    viewInstruments.ClearSelection();
                    viewInstruments.CurrentCell = null;
                    if (filters.INSTRUMENTFILTER != null)
                    {
                        if (confDataSet != null)
                        {
                            if (confDataSet.Tables["INSTRUMENTS"] != null)
                            {
                                foreach (DataGridViewRow row in viewInstruments.Rows)
                                {
                                    foreach (Xml.INSTRUMENTFILTER filter in filters.INSTRUMENTFILTER)
                                    {
                                        if (filter.INSTRUMENT_TYPEFILTER != null)
                                        {
                                            if (!filters.INSTRUMENTFILTER.Any(f => f.INSTRUMENT_TYPEFILTER == Convert.ToString(row.Cells["INSTRUMENT_TYPE"].Value, System.Globalization.CultureInfo.InvariantCulture)))
                                            {
                                                row.Visible = false;
                                                if (row.Index < ldtConf.INSTRUMENTS.Length)
                                                {
                                                    if (ldtConf.INSTRUMENTS[row.Index].SELECTED)
                                                    {
                                                        ldtConf.INSTRUMENTS[row.Index].SELECTED = false;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                row.Visible = true;
                                                if (row.Index < ldtConf.INSTRUMENTS.Length)
                                                {
                                                    if (ldtConf.INSTRUMENTS[row.Index].SELECTED)
                                                    {
                                                        row.Selected = true;
                                                        filterEqualsSelection = true;
                                                    }
                                                }

                                                instrType = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (instrType)
                                {
                                    panelShowInstruments.Visible = true;
                                    if (!filterEqualsSelection)
                                    {
                                        foreach (DataGridViewRow row in viewInstruments.Rows)
                                        {
                                            if (row.Visible)
                                            {
                                                row.Selected = true;
                                                if (row.Index >= ldtConf.INSTRUMENTS.Length)
                                                {
                                                    break;
                                                }

                                                ldtConf.INSTRUMENTS[row.Index].SELECTED = true;
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    labelNoInstruments.Visible = true;
                                    panelShowInstruments.Visible = false;
                                    labelNoInstruments.Text = Strings.ErrorNoInstrumentFitTestsetSelection;
                                    SelectedInstrumentsValid?.Invoke(this, new IsValidEventArgs(currentInstrumentFilter.INSTRUMENTSET == Xml.INSTRUMENTSET.NONE));
                                }
                            }
                            else if (InstrumentSelectionMode == Xml.INSTRUMENTSET.NONE)
                            {
                                labelNoInstruments.Visible = true;
                                panelShowInstruments.Visible = false;
                                labelNoInstruments.Text = Strings.NoInstrumentsNeeded;
                                SelectedInstrumentsValid?.Invoke(this, new IsValidEventArgs(true));
                            }
                            else if (InstrumentSelectionMode == Xml.INSTRUMENTSET.SINGLE)
                            {
                                labelNoInstruments.Visible = true;
                                panelShowInstruments.Visible = false;
                                labelNoInstruments.Text = Strings.ErrorNoInstrumentFitTestsetSelection;
                                SelectedInstrumentsValid?.Invoke(this, new IsValidEventArgs(false));
                            }
                        }
                    }
                    else
                    {
                        foreach (DataGridViewRow row in viewInstruments.Rows)
                        {
                            row.Visible = filters.INSTRUMENTSET != Xml.INSTRUMENTSET.NONE;
                        }

                        if (filters.INSTRUMENTSET == Xml.INSTRUMENTSET.NONE)
                        {
                            labelNoInstruments.Visible = true;
                            panelShowInstruments.Visible = false;
                            labelNoInstruments.Text = Strings.NoInstrumentsNeeded;
                            SelectedInstrumentsValid?.Invoke(this, new IsValidEventArgs(true));
                        }
                        else
                        {
                            labelNoInstruments.Visible = false;
                            panelShowInstruments.Visible = true;
                        }
                    }
                }
                else
                {
                    InstrumentSelectionMode = Xml.INSTRUMENTSET.SINGLE;
                }
            }
        }

        public Xml.INSTRUMENTSET InstrumentSelectionMode
        {
            get => selectionMode;

            set
            {
                if (value != selectionMode)
                {
                    selectionMode = value;
                    if (value == Xml.INSTRUMENTSET.SINGLE)
                    {
                        viewInstruments.MultiSelect = false;
                    }
                    else if (value == Xml.INSTRUMENTSET.MULTI)
                    {
                        viewInstruments.MultiSelect = true;
                    }
                }
            }
        }

        internal Xml.INSTRUMENT[] GetSelectedInstruments()
        {
            var selectedIndex = 0;
            var instrumentSelect = new Xml.INSTRUMENT[1];
            if (isSingleInstrumentSpecified)
            {
                instrumentSelect[0] = singleDefinedInstrument;
                return instrumentSelect;
            }

            if (viewInstruments.SelectedRows.Count > 0 && viewInstruments.SelectedRows[0].Index < ldtConf.INSTRUMENTS.Length)
            {
                selectedIndex = viewInstruments.SelectedRows[0].Index;
                instrumentSelect[0] = ldtConf.INSTRUMENTS[selectedIndex];
                return instrumentSelect;
            }

            return null;
        }


        private void buttonOne_ClickEventHandler(object sender, EventArgs e)
        {
            if (buttonOne.Text == buttonOneTextConfigure)
                Button1_ConfigurationEventHandler(sender, e);
            else if (buttonOne.Text == Strings.Save)
                Button1_SaveEventHandler(sender, e);
        }

        private string buttonOneTextConfigure;

        private void Button1_ConfigurationEventHandler(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            buttonOne.Enabled = false;
            buttonOne.Refresh();
            if (confDataSet != null && confDataSet.Tables["INSTRUMENTS"] != null)
            {
                gridEditInstruments.DataSource = confDataSet.Tables["INSTRUMENT"];
                if (!confDataSet.Tables["INSTRUMENT"].Columns.Contains("INSTRUMENT_PROTOCOL"))
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_PROTOCOL");
                }

                if (!confDataSet.Tables["INSTRUMENT"].Columns.Contains("INSTRUMENT_GROUP"))
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_GROUP");
                }
            }
            else
            {
                ConfigureEmptyInstrumentGrid();
            }

            confDataSet.AcceptChanges();

            if (gridEditInstruments.Columns.Contains("INSTRUMENT_PROTOCOL"))
            {
                gridEditInstruments.Columns.Remove("INSTRUMENT_PROTOCOL");
            }

            if (gridEditInstruments.Columns.Contains("INSTRUMENT_TYPE"))
            {
                gridEditInstruments.Columns.Remove("INSTRUMENT_TYPE");
            }

            var cmbProtocol = new DataGridViewComboBoxColumn();
            var cmbType = new DataGridViewComboBoxColumn();
            if (lookupThread is null)
            {
                StartPlugInLookup();
            }

            lookupThread.Join();
            lookupThread = null;

            if (connectPlugins is null || connectPlugins.Length == 0)
            {
                Globals.ShowMessageBox(FindForm(), Strings.ErrorNoConnectionPluginAvailable, Windows.Forms.UIMessageDialog.Icons.ErrorIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
                buttonOne.Enabled = true;
                Cursor = Cursors.Arrow;
                return;
            }
            if (typePlugins is null)
            {
                Globals.ShowMessageBox(FindForm(), Strings.ErrorNoInstrumentPluginAvailable, Windows.Forms.UIMessageDialog.Icons.ErrorIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
                buttonOne.Enabled = true;
                Cursor = Cursors.Arrow;
                return;
            }

            foreach (var p in typePlugins)
                cmbType.Items.Add(p.Name);
            cmbType.Name = "INSTRUMENT_TYPE";
            cmbType.DataPropertyName = "INSTRUMENT_TYPE";
            gridEditInstruments.Columns.Insert(2, cmbType);
            foreach (var p in connectPlugins)
                cmbProtocol.Items.Add(p.Name);
            cmbProtocol.Name = "INSTRUMENT_PROTOCOL";
            cmbProtocol.DataPropertyName = "INSTRUMENT_PROTOCOL";
            gridEditInstruments.Columns.Insert(3, cmbProtocol);
            if (ConfigurationMode != null)
            {
                ConfigurationMode(sender, e);
            }

            ConfigureEditGrid();
            panelShowInstruments.Visible = false;
            labelNoInstruments.Visible = false;
            panelEditInstrument.Visible = true;
            buttonOne.Text = Strings.Save;
            buttonOne.Enabled = false;
            buttonTwo.Text = Strings.Cancel;
            buttonTwo.Visible = true;
            Cursor = Cursors.Arrow;
        }

        private void Button1_SaveEventHandler(object sender, EventArgs e)
        {
            Xml.INSTRUMENT[] myInstruments = null;
            if (confDataSet.HasChanges())
            {
                confDataSet.AcceptChanges();
                if (confDataSet.Tables["INSTRUMENT"].Rows.Count == 0)
                {
                    panelShowInstruments.Visible = false;
                    labelNoInstruments.Visible = true;
                    labelNoInstruments.Text = Strings.NoInstrumentsDefined;
                    panelEditInstrument.Visible = false;
                }
                else
                {
                    myInstruments = new Xml.INSTRUMENT[confDataSet.Tables["INSTRUMENT"].Rows.Count];
                    for (int i = 0; i < confDataSet.Tables["INSTRUMENT"].Rows.Count; i++)
                    {
                        myInstruments[i] = new Xml.INSTRUMENT();
                        myInstruments[i].INSTRUMENT_NAME = Convert.ToString(confDataSet.Tables["INSTRUMENT"].Rows[i]["INSTRUMENT_NAME"], System.Globalization.CultureInfo.InvariantCulture);
                        myInstruments[i].INSTRUMENT_TYPE = Convert.ToString(confDataSet.Tables["INSTRUMENT"].Rows[i]["INSTRUMENT_TYPE"], System.Globalization.CultureInfo.InvariantCulture);
                        myInstruments[i].INSTRUMENT_PROTOCOL = Convert.ToString(confDataSet.Tables["INSTRUMENT"].Rows[i]["INSTRUMENT_PROTOCOL"], System.Globalization.CultureInfo.InvariantCulture);
                        myInstruments[i].CONNECTION_STRING = Convert.ToString(confDataSet.Tables["INSTRUMENT"].Rows[i]["CONNECTION_STRING"], System.Globalization.CultureInfo.InvariantCulture);
                        myInstruments[i].SELECTED = false;
                        if (confDataSet.Tables["INSTRUMENT"].Rows[i]["INSTRUMENT_GROUP"].GetType() != typeof(DBNull))
                        {
                            myInstruments[i].INSTRUMENT_GROUP = Convert.ToString(confDataSet.Tables["INSTRUMENT"].Rows[i]["INSTRUMENT_GROUP"], System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    myInstruments[myInstruments.Length - 1].SELECTED = true;
                    panelShowInstruments.Visible = true;
                    labelNoInstruments.Visible = false;
                    panelEditInstrument.Visible = false;
                    SetInstrumentFilter(currentInstrumentFilter);
                }
            }

            if (InstrumentConfigChanged != null)
            {
                InstrumentConfigChanged(sender, new InstrumentsEventArgs(myInstruments));
            }

            if (ConfigurationDone != null)
            {
                ConfigurationDone(sender, e);
            }

            buttonOne.Text = buttonOneTextConfigure;
            buttonOne.Enabled = true;
            buttonTwo.Text = Strings.Two;
            buttonTwo.Visible = false;
        }

        private void buttonTwo_ClickEventHandler(object sender, EventArgs e)
        {
            if (buttonTwo.Text == Strings.Cancel)
            {
                confDataSet.RejectChanges();
                if (confDataSet.Tables["INSTRUMENT"].Rows.Count > 0)
                {
                    panelShowInstruments.Visible = true;
                    labelNoInstruments.Visible = false;
                    panelEditInstrument.Visible = false;
                    SetInstrumentFilter(currentInstrumentFilter);
                }
                else
                {
                    panelShowInstruments.Visible = false;
                    labelNoInstruments.Visible = true;
                    labelNoInstruments.Text = Strings.NoInstrumentsDefined;
                    panelEditInstrument.Visible = false;
                }

                if (ConfigurationDone != null)
                {
                    ConfigurationDone(sender, e);
                }

                buttonOne.Text = buttonOneTextConfigure;
                buttonOne.Enabled = true;
                buttonTwo.Text = Strings.Two;
                buttonTwo.Visible = false;
            }
        }

        private void gridEditInstruments_CellBeginEditEventHandler(object sender, DataGridViewCellCancelEventArgs e)
        {
            var foundError = false;
            foreach (DataGridViewCell cell in gridEditInstruments.Rows[e.RowIndex].Cells)
            {
                if (cell.ColumnIndex != e.ColumnIndex)
                {
                    if (!string.IsNullOrEmpty(cell.ErrorText))
                    {
                        foundError = true;
                        break;
                    }
                }
                else
                {
                    cell.ErrorText = Strings.EmptyString;
                }
            }

            if (foundError)
            {
                buttonOne.Enabled = false;
            }
            else
            {
                gridEditInstruments_CellValueChangedEventHandler(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
            }
        }

        private int errorCounter;

        private void gridEditInstruments_CellErrorTextChangedEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            if (string.IsNullOrEmpty(gridEditInstruments.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText))
            {
                errorCounter -= 1;
            }
            else
            {
                errorCounter += 1;
            }

            buttonOne.Enabled = errorCounter == 0;
        }

        private void gridEditInstruments_CellValueChangedEventHandler(object sender, DataGridViewCellEventArgs e)
        {

            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                var index = 0;
                var myFieldsOk = true;
                for (index = 0; index < gridEditInstruments.Rows[e.RowIndex].Cells.Count; index++)
                {
                    if (gridEditInstruments.Rows[e.RowIndex].Cells[index].Value.GetType() == typeof(DBNull) && gridEditInstruments.Columns[index].Name != "INSTRUMENT_GROUP")
                    {
                        if (gridEditInstruments.Columns[index].Name == "SELECTED")
                        {
                            gridEditInstruments.Rows[e.RowIndex].Cells[index].Value = false;
                        }
                        else
                        {
                            gridEditInstruments.Rows[e.RowIndex].Cells[index].ErrorText = Strings.ValueIsInvalid;
                            myFieldsOk = false;
                        }
                    }
                    else
                    {
                        gridEditInstruments.Rows[e.RowIndex].Cells[index].ErrorText = Strings.EmptyString;
                    }
                }

                buttonOne.Enabled = myFieldsOk & errorCounter == 0;
            }
        }

        private void gridEditInstruments_DataErrorEventHandler(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                gridEditInstruments.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
            }
            else if (e.ColumnIndex == 3)
            {
                gridEditInstruments.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
            }

            buttonOne.Enabled = false;
        }

        private void gridEditInstruments_RowsRemovedEventHandler(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            buttonOne.Enabled = true;
        }

        private void ConfigureEditGrid()
        {
            gridEditInstruments.Columns["INSTRUMENT_NAME"].HeaderText = Strings.InstrumentNameReq;
            gridEditInstruments.Columns["INSTRUMENT_NAME"].MinimumWidth = 155;
            gridEditInstruments.Columns["INSTRUMENT_NAME"].Width = Convert.ToInt32(gridEditInstruments.Width / 5);
            gridEditInstruments.Columns["SELECTED"].Visible = false;
            gridEditInstruments.Columns["CONNECTION_STRING"].HeaderText = Strings.ConnectionAddressReq;
            gridEditInstruments.Columns["CONNECTION_STRING"].MinimumWidth = 155;
            gridEditInstruments.Columns["CONNECTION_STRING"].Width = Convert.ToInt32(gridEditInstruments.Width / 5);
            gridEditInstruments.Columns["INSTRUMENT_TYPE"].HeaderText = Strings.InstrumentTypeReq;
            gridEditInstruments.Columns["INSTRUMENT_TYPE"].MinimumWidth = 155;
            gridEditInstruments.Columns["INSTRUMENT_TYPE"].Width = Convert.ToInt32(gridEditInstruments.Width / 5);
            gridEditInstruments.Columns["INSTRUMENT_PROTOCOL"].HeaderText = Strings.ConnectionProtocolReq;
            gridEditInstruments.Columns["INSTRUMENT_PROTOCOL"].MinimumWidth = 155;
            gridEditInstruments.Columns["INSTRUMENT_PROTOCOL"].Width = Convert.ToInt32(gridEditInstruments.Width / 5);
            gridEditInstruments.Columns["INSTRUMENT_GROUP"].HeaderText = Strings.InstrumentGroupOpt;
            gridEditInstruments.Columns["INSTRUMENT_GROUP"].MinimumWidth = 155;
            gridEditInstruments.Columns["INSTRUMENT_GROUP"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        private void viewInstruments_ClickEventHandler(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in viewInstruments.Rows)
            {
                if (row.Index < ldtConf.INSTRUMENTS.Length)
                {
                    ldtConf.INSTRUMENTS[row.Index].SELECTED = row.Selected;
                }
            }
        }

        private void viewInstruments_SelectionChangedEventHandler(object sender, EventArgs e)
        {
            if (currentInstrumentFilter is null)
            {
                return;
            }
            if (currentInstrumentFilter.INSTRUMENTSET == Xml.INSTRUMENTSET.NONE)
            {
                if (viewInstruments.SelectedRows.Count == 0)
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(true));
                }
                else
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(false));
                }
            }
            else if (currentInstrumentFilter.INSTRUMENTSET == Xml.INSTRUMENTSET.SINGLE)
            {
                if (viewInstruments.SelectedRows.Count == 1)
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(true));
                }
                else
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(false));
                }
            }
            else if (currentInstrumentFilter.INSTRUMENTSET == Xml.INSTRUMENTSET.MULTI)
            {
                if (viewInstruments.SelectedRows.Count == 0)
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(false));
                }
                else
                {
                    SelectedInstrumentsValid?.Invoke(sender, new IsValidEventArgs(true));
                }
            }
        }

        private void PluginLookup()
        {
            string pluginPath = Globals.gApplicationPath + "\\" + Globals.gAppConf.DriverDirectory;
            var mePlugins = new PlugInService(new System.IO.DirectoryInfo(pluginPath), typeof(Agilent.LabDeviceToolkit.IO.IConnect));
            connectPlugins = mePlugins.FindPlugIns();
            mePlugins = new PlugInService(new System.IO.DirectoryInfo(pluginPath), typeof(Agilent.LabDeviceToolkit.IO.IInstrument));
            typePlugins = mePlugins.FindPlugIns();
        }

        private PlugInInfo[] connectPlugins, typePlugins;


        private void ConfigureSimpleInstrumentGrid()
        {
            if (confDataSet != null && confDataSet.Tables["INSTRUMENTS"] != null)
            {
                viewInstruments.DataSource = confDataSet.Tables["INSTRUMENT"];
                viewInstruments.Columns["SELECTED"].Visible = false;
                viewInstruments.Columns["INSTRUMENT_TYPE"].Visible = false;
                if (viewInstruments.Columns["INSTRUMENT_PROTOCOL"] is null)
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_PROTOCOL");
                }

                viewInstruments.Columns["INSTRUMENT_PROTOCOL"].Visible = false;
                if (viewInstruments.Columns["INSTRUMENT_GROUP"] is null)
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_GROUP");
                }

                viewInstruments.Columns["INSTRUMENT_GROUP"].Visible = false;
                viewInstruments.Columns["INSTRUMENT_NAME"].HeaderText = Strings.InstrumentName;
                viewInstruments.Columns["INSTRUMENT_NAME"].MinimumWidth = 250;
                viewInstruments.Columns["INSTRUMENT_NAME"].Width = Convert.ToInt32(viewInstruments.Width / 4);
                viewInstruments.Columns["CONNECTION_STRING"].HeaderText = Strings.ConnectionAddress;
                viewInstruments.Columns["CONNECTION_STRING"].MinimumWidth = 250;
                viewInstruments.Columns["CONNECTION_STRING"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            else
            {
                ConfigureEmptyInstrumentGrid();
            }
        }

        private void ConfigureStandardInstrumentGrid()
        {
            if (confDataSet != null && confDataSet.Tables["INSTRUMENTS"] != null)
            {
                viewInstruments.DataSource = confDataSet.Tables["INSTRUMENT"];
                viewInstruments.Columns["INSTRUMENT_NAME"].HeaderText = Strings.InstrumentName;
                viewInstruments.Columns["INSTRUMENT_NAME"].MinimumWidth = 155;
                viewInstruments.Columns["INSTRUMENT_NAME"].Width = Math.Max(155, Convert.ToInt32(viewInstruments.Width / 5));
                viewInstruments.Columns["SELECTED"].Visible = false;
                viewInstruments.Columns["CONNECTION_STRING"].HeaderText = Strings.ConnectionAddress;
                viewInstruments.Columns["CONNECTION_STRING"].MinimumWidth = 155;
                viewInstruments.Columns["CONNECTION_STRING"].Width = Math.Max(155, Convert.ToInt32(viewInstruments.Width / 5));
                viewInstruments.Columns["INSTRUMENT_TYPE"].HeaderText = Strings.InstrumentType;
                viewInstruments.Columns["INSTRUMENT_TYPE"].MinimumWidth = 155;
                viewInstruments.Columns["INSTRUMENT_TYPE"].Width = Math.Max(155, Convert.ToInt32(viewInstruments.Width / 5));
                if (viewInstruments.Columns["INSTRUMENT_PROTOCOL"] is null)
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_PROTOCOL");
                }

                viewInstruments.Columns["INSTRUMENT_PROTOCOL"].HeaderText = Strings.ConnectionProtocol;
                viewInstruments.Columns["INSTRUMENT_PROTOCOL"].MinimumWidth = 155;
                viewInstruments.Columns["INSTRUMENT_PROTOCOL"].Width = Math.Max(155, Convert.ToInt32(viewInstruments.Width / 5));
                if (viewInstruments.Columns["INSTRUMENT_GROUP"] is null)
                {
                    confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_GROUP");
                }

                viewInstruments.Columns["INSTRUMENT_GROUP"].HeaderText = Strings.InstrumentGroup;
                viewInstruments.Columns["INSTRUMENT_GROUP"].MinimumWidth = 155;
                viewInstruments.Columns["INSTRUMENT_GROUP"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            else
            {
                ConfigureEmptyInstrumentGrid();
            }
        }

        private void ConfigureEmptyInstrumentGrid()
        {
            confDataSet = new DataSet();
            confDataSet.Locale = System.Globalization.CultureInfo.CurrentUICulture;
            confDataSet.Tables.Add("INSTRUMENT");
            confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_NAME").Caption = Strings.COL_INSTRUMENT_NAME;
            confDataSet.Tables["INSTRUMENT"].Columns.Add("SELECTED").Caption = Strings.COL_SELECTED;
            confDataSet.Tables["INSTRUMENT"].Columns.Add("CONNECTION_STRING").Caption = Strings.COL_CONNECTION_STRING;
            confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_TYPE").Caption = Strings.COL_INSTRUMENT_TYPE;
            confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_PROTOCOL").Caption = Strings.COL_INSTRUMENT_PROTOCOL;
            confDataSet.Tables["INSTRUMENT"].Columns.Add("INSTRUMENT_GROUP").Caption = Strings.COL_INSTRUMENT_GROUP;
            gridEditInstruments.DataSource = confDataSet.Tables["INSTRUMENT"];
            for (int i = 0; i < confDataSet.Tables["INSTRUMENT"].Columns.Count; i++)
            {
                gridEditInstruments.Columns[i].HeaderText = confDataSet.Tables["INSTRUMENT"].Columns[i].Caption;
            }
        }

        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            _ = visualStyle ?? throw new ArgumentNullException("visualStyle");

            _visualStyle = visualStyle;

            BackColor = _visualStyle.Global.BackColor;
            panelInstrButtons.BackColor = _visualStyle.Global.BackColor;

            labelNoInstruments.Font = _visualStyle.Global.Font;
            gridEditInstruments.Font = _visualStyle.Global.Font;
            gridEditInstruments.ColumnHeadersHeight = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 23);
            gridEditInstruments.RowTemplate.Height = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 22);
            foreach (DataGridViewRow row in gridEditInstruments.Rows)
            {
                row.Height = gridEditInstruments.RowTemplate.Height;
            }

            viewInstruments.Font = _visualStyle.Global.Font;
            viewInstruments.ColumnHeadersHeight = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 23);
            viewInstruments.RowTemplate.Height = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 22);
            foreach (DataGridViewRow row in viewInstruments.Rows)
            {
                row.Height = viewInstruments.RowTemplate.Height;
            }
        }


        private Windows.Forms.VisualStyles.LdtVisualStyle _visualStyle;

        public Windows.Forms.VisualStyles.LdtVisualStyle VisualStyle
        {
            get { return _visualStyle; }
        }

        // UserControl overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private Panel panelInstrButtons;

        private Panel Panel3;

        private Button buttonThree;

        private Panel Panel2;

        private Button buttonTwo;

        private Panel Panel1;

        private Button buttonOne;

        private Panel panelEditInstrument;

        private Panel panelShowInstruments;

        private Label labelNoInstruments;

        private DataGridView gridEditInstruments;

        private DataGridView viewInstruments;

        private Panel panelNoInstruments;

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UIInstruments));
            panelInstrButtons = new Panel();
            Panel3 = new Panel();
            buttonThree = new Button();
            Panel2 = new Panel();
            buttonTwo = new Button();
            Panel1 = new Panel();
            buttonOne = new Button();
            panelEditInstrument = new Panel();
            gridEditInstruments = new DataGridView();
            panelShowInstruments = new Panel();
            viewInstruments = new DataGridView();
            labelNoInstruments = new Label();
            panelNoInstruments = new Panel();
            panelInstrButtons.SuspendLayout();
            Panel3.SuspendLayout();
            Panel2.SuspendLayout();
            Panel1.SuspendLayout();
            panelEditInstrument.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridEditInstruments).BeginInit();
            panelShowInstruments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)viewInstruments).BeginInit();
            panelNoInstruments.SuspendLayout();
            SuspendLayout();
            // 
            // panelInstrButtons
            // 
            panelInstrButtons.Controls.Add(Panel3);
            panelInstrButtons.Controls.Add(Panel2);
            panelInstrButtons.Controls.Add(Panel1);
            resources.ApplyResources(panelInstrButtons, "panelInstrButtons");
            panelInstrButtons.Name = "panelInstrButtons";
            // 
            // Panel3
            // 
            Panel3.BackColor = Color.Transparent;
            Panel3.Controls.Add(buttonThree);
            resources.ApplyResources(Panel3, "Panel3");
            Panel3.Name = "Panel3";
            // 
            // buttonThree
            // 
            resources.ApplyResources(buttonThree, "buttonThree");
            buttonThree.Name = "buttonThree";
            // 
            // Panel2
            // 
            Panel2.BackColor = Color.Transparent;
            Panel2.Controls.Add(buttonTwo);
            resources.ApplyResources(Panel2, "Panel2");
            Panel2.Name = "Panel2";
            // 
            // buttonTwo
            // 
            resources.ApplyResources(buttonTwo, "buttonTwo");
            buttonTwo.Name = "buttonTwo";
            buttonTwo.Click += buttonTwo_ClickEventHandler;
            // 
            // Panel1
            // 
            Panel1.BackColor = Color.Transparent;
            Panel1.Controls.Add(buttonOne);
            resources.ApplyResources(Panel1, "Panel1");
            Panel1.Name = "Panel1";
            // 
            // buttonOne
            // 
            resources.ApplyResources(buttonOne, "buttonOne");
            buttonOne.Name = "buttonOne";
            buttonOne.Click += buttonOne_ClickEventHandler;
            // 
            // panelEditInstrument
            // 
            panelEditInstrument.Controls.Add(gridEditInstruments);
            resources.ApplyResources(panelEditInstrument, "panelEditInstrument");
            panelEditInstrument.Name = "panelEditInstrument";
            // 
            // gridEditInstruments
            // 
            gridEditInstruments.AllowUserToResizeRows = false;
            gridEditInstruments.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            gridEditInstruments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(gridEditInstruments, "gridEditInstruments");
            gridEditInstruments.MultiSelect = false;
            gridEditInstruments.Name = "gridEditInstruments";
            gridEditInstruments.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            gridEditInstruments.VirtualMode = true;
            gridEditInstruments.CellErrorTextChanged += gridEditInstruments_CellErrorTextChangedEventHandler;
            gridEditInstruments.CellBeginEdit += gridEditInstruments_CellBeginEditEventHandler;
            gridEditInstruments.CellValueChanged += gridEditInstruments_CellValueChangedEventHandler;
            gridEditInstruments.DataError += gridEditInstruments_DataErrorEventHandler;
            gridEditInstruments.RowsRemoved += gridEditInstruments_RowsRemovedEventHandler;
            // 
            // panelShowInstruments
            // 
            panelShowInstruments.Controls.Add(viewInstruments);
            resources.ApplyResources(panelShowInstruments, "panelShowInstruments");
            panelShowInstruments.Name = "panelShowInstruments";
            // 
            // viewInstruments
            // 
            viewInstruments.AllowUserToAddRows = false;
            viewInstruments.AllowUserToDeleteRows = false;
            viewInstruments.AllowUserToResizeRows = false;
            viewInstruments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(viewInstruments, "viewInstruments");
            viewInstruments.MultiSelect = false;
            viewInstruments.Name = "viewInstruments";
            viewInstruments.ReadOnly = true;
            viewInstruments.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            viewInstruments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            viewInstruments.SelectionChanged += viewInstruments_SelectionChangedEventHandler;
            viewInstruments.Click += viewInstruments_ClickEventHandler;
            // 
            // labelNoInstruments
            // 
            resources.ApplyResources(labelNoInstruments, "labelNoInstruments");
            labelNoInstruments.ForeColor = SystemColors.ControlDarkDark;
            labelNoInstruments.Name = "labelNoInstruments";
            // 
            // panelNoInstruments
            // 
            panelNoInstruments.BorderStyle = BorderStyle.FixedSingle;
            panelNoInstruments.Controls.Add(labelNoInstruments);
            resources.ApplyResources(panelNoInstruments, "panelNoInstruments");
            panelNoInstruments.Name = "panelNoInstruments";
            // 
            // UIInstruments
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelShowInstruments);
            Controls.Add(panelEditInstrument);
            Controls.Add(panelNoInstruments);
            Controls.Add(panelInstrButtons);
            Name = "UIInstruments";
            panelInstrButtons.ResumeLayout(false);
            Panel3.ResumeLayout(false);
            Panel2.ResumeLayout(false);
            Panel1.ResumeLayout(false);
            panelEditInstrument.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridEditInstruments).EndInit();
            panelShowInstruments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)viewInstruments).EndInit();
            panelNoInstruments.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
