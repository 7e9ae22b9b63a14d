/*
 * Lets the user choose the seat and loop capillaries for a sampler's metering needle and send the
 * choice to the device. When the base control reports an Instrument or Item change, it builds a
 * new HoudiniDevice from the driver and module. It then fills the needle list, which is only shown
 * for dual-needle devices, loads the possible capillaries and preselects the ones the device
 * reports for the chosen needle. Picking a capillary enables Send, which sends a METER:CAP command
 * for the left or right needle synchronously and reports the reply through RaiseCommandSent.
 * Device and driver events may arrive on other threads and are marshalled to the UI thread before
 * they touch controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;


namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  public class ControlScreenHoudiniLoopConfig : LCCustomControlBase
  {
    private ErrorProvider errorProvider;
    private ToolTip toolTip;
    private Panel panel7;
    private GroupBox groupBox2;
    private Panel panel8;
    private Panel panel9;
    private Label label7;
    private Label label8;
    private ComboBox loopCapillaryComboBox;
    private ComboBox seatCapillaryComboBox;
    private Button sendButton;
    private ComboBox meteringNeedleComboBox;
  
    /// <summary>
    /// Null until both driver and module are known; it is replaced on each Instrument or Item
    /// change, and every handler checks it for null first.
    /// </summary>
    private HoudiniDevice houdiniDevice = null;

    private IContainer components = null;
   
    public ControlScreenHoudiniLoopConfig()
    {
      InitializeComponent();

      // Send stays disabled until the user changes a capillary selection; each capillary refresh
      // disables it again.
      sendButton.Enabled = false;

      base.PropertyChanged += new PropertyChangedEventHandler(this.ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged);
      sendButton.Click += new EventHandler(this.sendButton_Click);

      // All three lists widen their drop-down to fit the longest item text.
      seatCapillaryComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
      loopCapillaryComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
      meteringNeedleComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
    }

    /// <summary>
    /// Each click flips the palette's in-use flag.
    /// </summary>
    private void samplerPaletteControl1_PaletteClicked(object sender, SamplerPaletteTrayControl.PaletteClickedEventArgs e)
    {
      e.PaletteInformation.IsInUse = !e.PaletteInformation.IsInUse;
    }

    private void ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "Instrument":
        case "Item":
          // If either the driver or the module is missing, the existing device and subscriptions
          // are left as they are.
          if (this._deviceDriver != null && this._module != null)
          {
            // The old device's driver handler is removed and the device disposed before a new one
            // is built.
            if (this.houdiniDevice != null)
            {
              this.houdiniDevice.DeviceDriver.DataReceived -= deviceDriver_DataReceived;
              this.houdiniDevice.Dispose();
            }
            this.houdiniDevice = new HoudiniDevice(this._deviceDriver, this._module);
            // Gives the device the SynchronizationContext of the thread that raised this property
            // change.
            this.houdiniDevice.SynchronizationContext = SynchronizationContext.Current;

            this._deviceDriver.DataReceived += deviceDriver_DataReceived;
            // The lists are filled before the NeedlesInformation and device events are subscribed.
            this.InitializeComboBoxes();
            this.houdiniDevice.NeedlesInformation.PropertyChanged += new PropertyChangedEventHandler(NeedlesInformation_PropertyChanged);
            this.houdiniDevice.DeviceError += new EventHandler<DeviceEventEventArgs>(houdiniDevice_DeviceError);
            this.houdiniDevice.DeviceCommandSucceeded += new EventHandler<DeviceEventEventArgs>(houdiniDevice_DeviceCommandSucceeded);
          }
          break;

        case "CurrentProductLevel":
          bool isUpgradeProduct = this.IsSufficientProductLevel("IS") | this.IsSufficientProductLevel("DEV");
          
          // The group box is shown for every product level, and the control height is then
          // recalculated from it.
          this.groupBox2.Visible = true;

          bool isStandardProduct = this.IsSufficientProductLevel("FSE");
         
          CaluculateHeight();
          break;

        default:
          break;
      }
    }
   

    /// <summary>
    /// Sets the control height to the group box height while it is visible and to 0 while it is
    /// hidden.
    /// </summary>
    private void CaluculateHeight()
    {
      int height1 = this.groupBox2.Visible ? groupBox2.Height : 0;
      
      this.Height = height1;
    }

    private void NeedlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A disposed control, or one with no handle yet, ignores the event, because marshalling to
      // the UI thread needs a live handle.
      if (this.IsDisposed || !this.IsHandleCreated)
      {
        return;
      }

      if (this.InvokeRequired) // background thread
      {
        // Re-enters this handler on the UI thread, so the list rebuild below always runs there.
        this.DoInvokeMethod(delegate () { this.NeedlesInformation_PropertyChanged(sender, e); });
      }
      else // UI thread
      {
        switch (e.PropertyName)
        {
          case "Needle1Exists":
          case "Needle2Exists":
           InitializeComboBoxes();

            break;

          default:
            break;
        }
      }
    }
     
    private void deviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
    {
      if (this.IsDisposed || !this.IsHandleCreated)
      {
        return;
      }

      if (this.InvokeRequired) // background thread
      {
        // Marshals synchronously with Invoke, so the driver thread waits until the UI thread has
        // handled the data.
        this.Invoke((MethodInvoker)delegate () { this.deviceDriver_DataReceived(sender, e); });
      }
      else // UI thread
      {
        LCEventData ed = e.Data as LCEventData;
        if (((Object)ed) == null) return;

        // On code 129 the handler detaches itself, so further driver data is ignored until the
        // next Instrument or Item change subscribes it again.
        if (ed.CodeNumber == 129)
        {
            _deviceDriver.DataReceived -= deviceDriver_DataReceived;
        }
      }
    }

    /// <summary>
    /// Nothing is queried here; the current capillaries are read while the lists are initialized.
    /// </summary>
    public override void PerformQuerySetpoint()
    {
    }

    private void InitializeCapillaryComboBoxes(ComboBox seatComboBox, ComboBox loopComboBox)
    {
      this.sendButton.Enabled = false;
      if (this.houdiniDevice == null)
      {
        return;
      }

      // The needle defaults to 2 (right) when the needle list has at most one entry, as on
      // single-needle devices. With two entries a selection is needed, and Tag 1 picks the left
      // needle.
      int needle = 2;
      if (this.meteringNeedleComboBox.Items.Count > 1)
      {
        if (this.meteringNeedleComboBox.SelectedIndex < 0)
        {
          return;
        }
        needle = (int)(((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag);
      }

      // The selection handlers are detached so that filling and preselecting do not enable Send.
      // Both exits of the second DoInvoke attach them again. The earlier returns come before this
      // point, so they leave the handlers attached.
      seatComboBox.SelectedIndexChanged -= capillaryComboBox_SelectedIndexChanged;
      loopComboBox.SelectedIndexChanged -= capillaryComboBox_SelectedIndexChanged;

      // The outer key names a group ("seat", "loopLeft", "loopRight"). The inner key is the
      // capillary code stored as the item Tag, and the inner value is the display text.
      Dictionary<string, Dictionary<string, string>> possibleCapillaries = this.houdiniDevice.QueryPossibleCapillaries();

      string command = string.Empty;

      // Any exception while filling is swallowed, which can leave a list partly filled.
      DoInvoke(delegate ()
      {
        try
        {
          seatComboBox.Items.Clear();
          if (possibleCapillaries.ContainsKey("seat"))
          {
            foreach (string key in possibleCapillaries["seat"].Keys)
            {
              seatComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["seat"][key], key));
            }
          }

          loopComboBox.Items.Clear();
          // A needle other than 1 or 2 leaves the loop list empty and the query command empty.
          switch (needle)
          {
            case 1:
              command = "METER:CAP:LEFT?";
              if (possibleCapillaries.ContainsKey("loopLeft"))
              {
                foreach (string key in possibleCapillaries["loopLeft"].Keys)
                {
                  loopComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["loopLeft"][key], key));
                }
              }
              break;

            case 2:
              command = "METER:CAP:RIGHT?";
              if (possibleCapillaries.ContainsKey("loopRight"))
              {
                foreach (string key in possibleCapillaries["loopRight"].Keys)
                {
                  loopComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["loopRight"][key], key));
                }
              }
              break;
          }
        }
        catch (Exception)
        {
        }
      });

      DoInvoke(delegate ()
      {
        // The reply holds the seat code in parameter 0 and the loop code in parameter 1. Each code
        // is compared with the item Tags, and a code with no match leaves that cleared list
        // without a selection.
        LCReplyData data = this.houdiniDevice.SendCommandSynchronously(command);
        // With no reply, the handlers are restored and nothing is preselected.
        if (data == null)
        {
          seatComboBox.SelectedIndexChanged += capillaryComboBox_SelectedIndexChanged;
          loopComboBox.SelectedIndexChanged += capillaryComboBox_SelectedIndexChanged;
          return;
        }

        if (data.IsAcceptedCommand)
        {
          string seatCapillary = data.GetStringParam(0);
          for (int i = 0; i < seatComboBox.Items.Count; i++)
          {
            TaggedComboBoxItem item = seatComboBox.Items[i] as TaggedComboBoxItem;
            if (Convert.ToString(item.Tag) == seatCapillary)
            {
              seatComboBox.SelectedIndex = i;
              break;
            }
          }

          string loopCapillary = data.GetStringParam(1);
          for (int i = 0; i < loopComboBox.Items.Count; i++)
          {
            TaggedComboBoxItem item = loopComboBox.Items[i] as TaggedComboBoxItem;
            if (Convert.ToString(item.Tag) == loopCapillary)
            {
              loopComboBox.SelectedIndex = i;
              break;
            }
          }
        }

        seatComboBox.SelectedIndexChanged += capillaryComboBox_SelectedIndexChanged;
        loopComboBox.SelectedIndexChanged += capillaryComboBox_SelectedIndexChanged;

      });
    }

    /// <summary>
    /// Runs the delegate synchronously on the UI thread. It creates the handle first so Invoke also
    /// works before the control is shown. A disposed control or a null delegate does nothing, and
    /// an ObjectDisposedException raised during the call is swallowed.
    /// </summary>
    private void DoInvoke(MethodInvoker methodInvoker)
    {
      if (base.IsDisposed || ((Object)methodInvoker) == null)
      {
        return;
      }

      try
      {
        if (!base.IsHandleCreated)
        {
          base.CreateControl();
        }
        base.Invoke(methodInvoker);
      }
      catch (ObjectDisposedException)
      {
      }


    }

    private void InitializeMeteringNeedleComboBox()
    {
      // Clearing also drops the placeholder items loaded from resources by InitializeComponent.
      this.meteringNeedleComboBox.Items.Clear();

      if (this.houdiniDevice == null)
      {
        return;
      }

      if (this.houdiniDevice.IsDualNeedle)
      {
        // The tags 1 and 2 select the LEFT and RIGHT command variants when the lists are loaded
        // and when the capillaries are set.
        this.meteringNeedleComboBox.Items.Add(new TaggedComboBoxItem(Strings.ControlScreenNeedle1Left, 1));
        this.meteringNeedleComboBox.Items.Add(new TaggedComboBoxItem(Strings.ControlScreenNeedle2Right, 2));
      }

      if (this.meteringNeedleComboBox.Items.Count > 0)
      {
        // Selecting an entry raises SelectedIndexChanged, which loads the capillary lists. For
        // dual-needle devices they are therefore loaded once from that event and again by
        // InitializeComboBoxes.
        this.meteringNeedleComboBox.SelectedIndex = 0;
      }

      this.meteringNeedleComboBox.Visible = this.meteringNeedleComboBox.Items.Count > 1;
    }

    private void InitializeMeteringComboBoxes()
    {
      InitializeCapillaryComboBoxes(this.seatCapillaryComboBox, this.loopCapillaryComboBox);
     }
        
    private void InitializeComboBoxes()
    {
      // The needle list must come first, because the capillary refresh reads its selection.
      this.InitializeMeteringNeedleComboBox();
      this.InitializeMeteringComboBoxes();
    }

    private void sendButton_Click(object sender, EventArgs e)
    {
      if (this.houdiniDevice == null)
      {
        return;
      }

      // SetCapillaries replaces this caption with a needle-specific name for needle 1 or 2.
      this.InstructionUserFriendlyName = this.groupBox2.Text;

      if (SetCapillaries())
      {
           // Send is disabled only after an accepted reply, so a rejected or missing reply leaves
           // it enabled for another try.
           this.sendButton.Enabled = false;
      }
    }

   
    /// <summary>
    /// Each needle button sets the instruction name first and then changes the matching existence
    /// flag on NeedlesInformation.
    /// </summary>
    private void needle1OnButton_Click(object sender, EventArgs e)
    {
      if (this.houdiniDevice == null)
      {
        return;
      }

      this.InstructionUserFriendlyName = Strings.ControlScreenNeedle1On;
      this.houdiniDevice.NeedlesInformation.Needle1Exists = true;
    }

    private void needle1OffButton_Click(object sender, EventArgs e)
    {
      if (this.houdiniDevice == null)
      {
        return;
      }

      this.InstructionUserFriendlyName = Strings.ControlScreenNeedle1Off;
      this.houdiniDevice.NeedlesInformation.Needle1Exists = false;
    }

    private void needle2OnButton_Click(object sender, EventArgs e)
    {
      if (this.houdiniDevice == null)
      {
        return;
      }

      this.InstructionUserFriendlyName = Strings.ControlScreenNeedle2On;
      this.houdiniDevice.NeedlesInformation.Needle2Exists = true;
    }

    private void needle2OffButton_Click(object sender, EventArgs e)
    {
      if (this.houdiniDevice == null)
      {
        return;
      }

      this.InstructionUserFriendlyName = Strings.ControlScreenNeedle2Off;
      this.houdiniDevice.NeedlesInformation.Needle2Exists = false;
    }

    private void houdiniDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
    {
      if (this.IsDisposed || !this.IsHandleCreated)
      {
        return;
      }

      if (this.InvokeRequired) // background thread
      {
        this.DoInvokeMethod(delegate () { this.houdiniDevice_DeviceCommandSucceeded(sender, e); });
      }
      else // UI thread
      {
        // The reply is passed on through RaiseCommandSent, the same path the error handler uses.
        this.RaiseCommandSent(e.ReplyData);
      }
    }

    private void houdiniDevice_DeviceError(object sender, DeviceEventEventArgs e)
    {
      if (this.IsDisposed || !this.IsHandleCreated)
      {
        return;
      }

      if (this.InvokeRequired) // background thread
      {
        // Unlike the success handler, this marshals with Invoke, which blocks the raising thread
        // until the UI thread is done.
        this.Invoke((MethodInvoker)delegate () { this.houdiniDevice_DeviceError(sender, e); });
      }
      else // UI thread
      {
        this.RaiseCommandSent(e.ReplyData);
      }
    }

    private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
    {
      InitializeMeteringComboBoxes();
    }

    /// <summary>
    /// Grows DropDownWidth to the widest single-line item text in the control's font and never
    /// shrinks it. For example, items of 180 and 240 px with a width of 121 give 240.
    /// </summary>
    private void comboBox_DropDown(object sender, EventArgs e)
    {
      ComboBox comboBox = sender as ComboBox;
      if (comboBox == null)
      {
        return;
      }
      foreach (object item in comboBox.Items)
      {
        Size size = TextRenderer.MeasureText(item.ToString(), this.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);
        if (comboBox.DropDownWidth < size.Width)
        {
          comboBox.DropDownWidth = size.Width;
        }
      }
    }

    private void capillaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Any selection change enables Send. Changes made while the lists are refreshed do not
      // count, because the handler is detached then.
      this.sendButton.Enabled = true;
    }

    /// <summary>
    /// Builds the command from the Tags of both selected items. For example, needle 1 with seat
    /// code S1 and loop code L2 gives METER:CAP:LEFT "S1","L2". Returns true only for a non-null,
    /// accepted reply, although the reply, even a null one, is always passed to RaiseCommandSent.
    /// </summary>
    private bool SetCapillaries()
    {
      if (this.seatCapillaryComboBox.SelectedItem == null || this.loopCapillaryComboBox.SelectedItem == null)
      {
        return false;
      }

      string seatCapillaryCode = Convert.ToString(((TaggedComboBoxItem)this.seatCapillaryComboBox.SelectedItem).Tag);
      string loopCapillaryCode = Convert.ToString(((TaggedComboBoxItem)this.loopCapillaryComboBox.SelectedItem).Tag);

      string command = string.Empty;
      int needle = 2;
      if (this.meteringNeedleComboBox.Items.Count > 1)
      {
        if (this.meteringNeedleComboBox.SelectedIndex < 0)
        {
          return false;
        }
        needle = (int)(((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag);
      }
      switch (needle)
      {
        case 1:
          command = string.Format("METER:CAP:LEFT \"{0}\",\"{1}\"", seatCapillaryCode, loopCapillaryCode);
          this.InstructionUserFriendlyName = Strings.ControlScreenSetLeftNeedleCapillaries;
          break;
        case 2:
          command = string.Format("METER:CAP:RIGHT \"{0}\",\"{1}\"", seatCapillaryCode, loopCapillaryCode);
          this.InstructionUserFriendlyName = Strings.ControlScreenSetRightNeedleCapillaries;
          break;
      }
      LCReplyData data = this.houdiniDevice.SendCommandSynchronously(command);
      this.RaiseCommandSent(data);

      return data != null && data.IsAcceptedCommand;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
      // After the base dispose, the device is disposed and the driver handler removed, so driver
      // data no longer reaches this control.
      if (((Object)this.houdiniDevice) != null)
      {
        this.houdiniDevice.Dispose();
      }
      if (((Object)this._deviceDriver) != null)
      {
        this._deviceDriver.DataReceived -= deviceDriver_DataReceived;
      }
     }

    /// <summary>
    /// The SelectedIndexChanged handlers for the needle and capillary lists are wired here, not in
    /// the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenHoudiniLoopConfig));
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.panel7 = new System.Windows.Forms.Panel();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.sendButton = new System.Windows.Forms.Button();
      this.meteringNeedleComboBox = new System.Windows.Forms.ComboBox();
      this.panel8 = new System.Windows.Forms.Panel();
      this.panel9 = new System.Windows.Forms.Panel();
      this.loopCapillaryComboBox = new System.Windows.Forms.ComboBox();
      this.seatCapillaryComboBox = new System.Windows.Forms.ComboBox();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.panel7.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.panel8.SuspendLayout();
      this.panel9.SuspendLayout();
      this.SuspendLayout();
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // panel7
      // 
      this.panel7.Controls.Add(this.groupBox2);
      resources.ApplyResources(this.panel7, "panel7");
      this.panel7.Name = "panel7";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.sendButton);
      this.groupBox2.Controls.Add(this.meteringNeedleComboBox);
      this.groupBox2.Controls.Add(this.panel8);
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // sendButton
      // 
      resources.ApplyResources(this.sendButton, "sendButton");
      this.sendButton.Name = "sendButton";
      this.sendButton.UseVisualStyleBackColor = true;
      // 
      // meteringNeedleComboBox
      // 
      this.meteringNeedleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.meteringNeedleComboBox.FormattingEnabled = true;
      this.meteringNeedleComboBox.Items.AddRange(new object[] {
            resources.GetString("meteringNeedleComboBox.Items"),
            resources.GetString("meteringNeedleComboBox.Items1"),
            resources.GetString("meteringNeedleComboBox.Items2"),
            resources.GetString("meteringNeedleComboBox.Items3"),
            resources.GetString("meteringNeedleComboBox.Items4")});
      resources.ApplyResources(this.meteringNeedleComboBox, "meteringNeedleComboBox");
      this.meteringNeedleComboBox.Name = "meteringNeedleComboBox";
      this.meteringNeedleComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox7_SelectedIndexChanged);
      // 
      // panel8
      // 
      this.panel8.BackColor = System.Drawing.Color.Gray;
      this.panel8.Controls.Add(this.panel9);
      resources.ApplyResources(this.panel8, "panel8");
      this.panel8.Name = "panel8";
      // 
      // panel9
      // 
      this.panel9.BackColor = System.Drawing.SystemColors.Control;
      this.panel9.Controls.Add(this.loopCapillaryComboBox);
      this.panel9.Controls.Add(this.seatCapillaryComboBox);
      this.panel9.Controls.Add(this.label7);
      this.panel9.Controls.Add(this.label8);
      resources.ApplyResources(this.panel9, "panel9");
      this.panel9.Name = "panel9";
      // 
      // loopCapillaryComboBox
      // 
      this.loopCapillaryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.loopCapillaryComboBox.FormattingEnabled = true;
      resources.ApplyResources(this.loopCapillaryComboBox, "loopCapillaryComboBox");
      this.loopCapillaryComboBox.Name = "loopCapillaryComboBox";
      this.loopCapillaryComboBox.SelectedIndexChanged += new System.EventHandler(this.capillaryComboBox_SelectedIndexChanged);
      // 
      // seatCapillaryComboBox
      // 
      this.seatCapillaryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.seatCapillaryComboBox.FormattingEnabled = true;
      resources.ApplyResources(this.seatCapillaryComboBox, "seatCapillaryComboBox");
      this.seatCapillaryComboBox.Name = "seatCapillaryComboBox";
      this.seatCapillaryComboBox.SelectedIndexChanged += new System.EventHandler(this.capillaryComboBox_SelectedIndexChanged);
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // ControlScreenHoudiniLoopConfig
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel7);
      this.Name = "ControlScreenHoudiniLoopConfig";
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.panel7.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.panel8.ResumeLayout(false);
      this.panel9.ResumeLayout(false);
      this.panel9.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Pairs display text with a tag. ToString returns the text, which the ComboBox shows and
    /// comboBox_DropDown measures, while the Tag holds the needle number or capillary code.
    /// </summary>
    private class TaggedComboBoxItem
    {
      public TaggedComboBoxItem(string text, object tag)
      {
        this.text = text;
        this.tag = tag;
      }

      public string Text
      {
        get
        {
          return this.text;
        }
        set
        {
          this.text = value;
        }
      }

      public object Tag
      {
        get
        {
          return this.tag;
        }
        set
        {
          this.tag = value;
        }
      }

      public override string ToString()
      {
        return this.text;
      }

      private string text;

      private object tag;
    }
  }
}
