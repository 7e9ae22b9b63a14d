/*
 * Draws a 50-position tray carousel, colouring each vial by its state and labelling the lifters in
 * the corners, and refreshes those states from the instrument. Setting Instrument subscribes to
 * its events. An "ES" event with code 15091 leads to RetrieveVialStates, either at once or through
 * a one-shot timer when the last check was under a second ago. RetrieveVialStates sends LIST
 * "CETrayInfo", parses the reply into m_Vials and forces a repaint, and the panel's Paint handler
 * reads m_Vials. The m_ReadingVials and m_Painting flags keep the two from overlapping: reading is
 * skipped while painting, and painting is skipped while reading.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Controls
{
  public partial class VialIdentification : UserControl
  {
    #region Private data members

    /// <summary>
    /// Backing field; the setter moves the OnEvent subscription from the old instance to the new
    /// one.
    /// </summary>
    private InstrumentInfo m_Instrument = null;
    public InstrumentInfo Instrument
    {
      get { return m_Instrument; }
      set 
      {
        // Detaching first stops a replaced instrument from still calling this control; assigning
        // the same instance removes and re-adds the handler, so it stays subscribed once.
        if (null != m_Instrument)
        {
          m_Instrument.OnEvent -= new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(OnInstrumentEvent);
        }
        m_Instrument = value;
        if (null != m_Instrument)
        {
          m_Instrument.OnEvent += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(OnInstrumentEvent);
        }
      }
    }

    // Values from "1" ... "50". At "0" there is no vial, it is always set to "Unknown" (= there is no vial)
    private VialState[] m_Vials = new VialState[NumberOfVials + 1];

    /// <summary>
    /// The same brushes fill the ring vials and the corner legend vials, so the colours match.
    /// </summary>
    private Brush m_BrushTray = Brushes.DarkBlue;
    private Brush m_BrushInlet = Brushes.Yellow;
    private Brush m_BrushOutlet = Brushes.Red;
    private Brush m_BrushReplenish = Brushes.LimeGreen;

    /// <summary>
    /// Also sizes m_Vials to 51 entries and sets the angular step: 360 / 50 = 7.2 degrees per vial.
    /// </summary>
    public const int NumberOfVials = 50;

    /// <summary>
    /// True while RetrieveVialStates talks to the instrument; the Paint handler returns early while
    /// it is set.
    /// </summary>
    private bool m_ReadingVials = false;
    /// <summary>
    /// True during painting; RetrieveVialStates does nothing while it is set.
    /// </summary>
    private bool m_Painting = false;
    /// <summary>
    /// Gates all retrieval: while false, RetrieveVialStates returns without contacting the
    /// instrument.
    /// </summary>
    private bool m_IsDisplayed = false;

    /// <summary>
    /// Indicates whether the component actively queries the vial states ( = if it is displayed and if we are online)
    /// </summary>
    public bool IsDisplayed 
    { 
      get 
      { 
        return m_IsDisplayed; 
      } 
      // Setting true reloads the states immediately when an initialized instrument is attached;
      // setting false leaves the last states in place.
      set 
      { 
        m_IsDisplayed = value;
        // reset data in case we were offline or not displayed before
        RetrieveVialStates();
      }
    }

    /// <summary>
    /// The time to wait until the next tray status to be fetched...
    /// </summary>
    private TimeSpan tsPauseUntilNextVialStateCheck = new TimeSpan(0, 0, 1);

    /// <summary>
    /// The time to wait until the next tray status to be fetched...
    /// </summary>
    private System.Windows.Forms.Timer m_TimerCheckVialState = new System.Windows.Forms.Timer();
    
    /// <summary>
    /// The tray status can be queried in intervals of "PauseUntilNextVialStateCheck".
    /// </summary>
    private DateTime m_TimeOfLastVialStateCheck = DateTime.Now;
    /// <summary>
    /// In milliseconds; used as the timer interval and matches the one-second
    /// tsPauseUntilNextVialStateCheck.
    /// </summary>
    private const int PauseUntilNextVialStateCheck = 1000;

    #endregion Private data members 

    #region Constructor
    /// <summary>
    /// Marks vials 1..50 Unknown so nothing is filled until the first successful read; the timer is
    /// configured here but only started from OnInstrumentEvent.
    /// </summary>
    public VialIdentification()
    {
      InitializeComponent();

      m_TimerCheckVialState.Interval = PauseUntilNextVialStateCheck;
      m_TimerCheckVialState.Tick += new EventHandler(m_TimerCheckVialState_Tick);

      for (int i = 1; i <= NumberOfVials; i++)
      {
        m_Vials[i] = VialState.Unknown;
      }
    }
    #endregion Constructor 

    #region   public RetrieveVialStates


    /// <summary>
    /// We regularly need to update the vial states:
    ///   - when the component is displayed
    ///   - when the instrument reports that the tray has moved
    /// </summary>
    public void RetrieveVialStates()
    {
      try
      {
        // Every condition must hold, otherwise the call is a no-op and m_TimeOfLastVialStateCheck
        // is not updated.
        if (!m_Painting &&
          m_IsDisplayed &&
          null != m_Instrument &&
          m_Instrument.IsInitialized())
        {
          m_Instrument.CheckAndSetOccupy(m_Instrument.CEModule, false);

          // Set before the command so a paint arriving during the exchange is skipped; the finally
          // block clears it even on failure.
          m_ReadingVials = true;

          Agilent.LabDeviceToolkit.IO.LCReplyData lcReply = m_Instrument.Instrument.SendCommand(m_Instrument.CEModule, "LIST \"CETrayInfo\"");

          // A reply without list data leaves the previous vial states untouched.
          if (null != lcReply.AdditionalLabDeviceData &&
            lcReply.AdditionalLabDeviceData is Agilent.LabDeviceToolkit.IO.LCListData)
          {
            Agilent.LabDeviceToolkit.IO.LCListData lcAdditionalData = lcReply.AdditionalLabDeviceData as Agilent.LabDeviceToolkit.IO.LCListData;
            foreach (Agilent.LabDeviceToolkit.IO.LCListDataRecord data in lcAdditionalData.Data)
            {
              // All 50 states are reset first, so a vial missing from the reply shows as empty
              // rather than keeping its old state.
              if (data.Item == "CETRAYINFO")
              {
                for (int i = 1; i <= NumberOfVials; i++)
                {
                  m_Vials[i] = VialState.Unknown;
                }

                int vialNumber = 0;
                int iPos = 0;
                foreach (string strValue in data.Values)
                {
                  string[] pair;
                  // Each value is split on comma, space or tab; "12,3" gives ["12","3"], so vial
                  // 12 gets (VialState)3.
                  pair = strValue.Split(new char[] { ',', ' ', '\t' });
                  if (pair.Length >= 2 && int.TryParse(pair[0], out vialNumber) && int.TryParse(pair[1], out iPos))
                  {
                    // Entries whose vial number is outside 1..50 or whose state is outside 0..4
                    // are ignored.
                    if (vialNumber >= 1 && vialNumber <= NumberOfVials && iPos >= 0 && iPos <= 4)
                    {
                      m_Vials[vialNumber] = (VialState)iPos;
                    }
                  }
                }
              }
            }
          }

          // Read by OnInstrumentEvent to decide whether to refresh now or defer to the timer.
          m_TimeOfLastVialStateCheck = DateTime.Now;

          // Toggling Dock and BackColor and then restoring them forces a layout and repaint
          // without leaving a visible change.
          DockStyle savedDock = this.Dock;
          Color savedColor = this.BackColor;

          // Invalidate the control - to make sure it is repainted
          this.Dock = (savedDock == DockStyle.Fill) ? DockStyle.None : DockStyle.Fill;
          // Blue is nudged by one and kept in 0..255: 255 becomes 254, 10 becomes 11.
          this.BackColor = Color.FromArgb(savedColor.A,
            savedColor.R,
            savedColor.G,
            (savedColor.B >= 255) ? savedColor.B - 1 : savedColor.B + 1);
          this.BackColor = savedColor;
          this.Dock = savedDock;

          this.Invalidate();

        }
      }
      catch (Exception exc)
      {
        // Failures are logged, not rethrown, so a bad reply leaves the control usable with the
        // states as far as parsed.
        CEException.LogError(exc);
      }
      finally
      {
        m_ReadingVials = false;
      }
    }

    /// <summary>
    /// Returns the localized display name of a state; any value not listed falls back to the
    /// Unknown text.
    /// </summary>
    public static string GetVialStateName(VialState vialState)
    {
      switch (vialState)
      {
        case VialState.Tray:
          return Resources.Tray;
        case VialState.Inlet:
          return Resources.Lifter_UpperCase_Inlet;
        case VialState.Outlet:
          return Resources.Lifter_UpperCase_Outlet;
        case VialState.Replenish:
          return Resources.Lifter_UpperCase_Replenish;
        case VialState.Unknown:
          return Resources.Unknown;
      }
      return Resources.Unknown; ;
    }
    #endregion public RetrieveVialStates


    #region protected override Dispose
    /// <summary>
    /// Assigning null to Instrument detaches the event handler before the timer and designer
    /// components are disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Instrument = null;
        m_TimerCheckVialState.Dispose();
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion protected override Dispose

    #region Event handlers

    #region private void panelTrayCarussel_Paint
    /// <summary>
    /// Geometry for a 200x200 panel: outerRadius = 0.5*200*0.95 = 95, dist = 2π*95 / (50*2.5 +
    /// 2π*1.2) ≈ 4.5, vial diameter ≈ 9, vial ring ≈ 89.6, text ring ≈ 80.6, inner disc ≈ 76.1.
    /// </summary>
    private void panelTrayCarussel_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        if (m_ReadingVials)
        {
          return;
        }
        m_Painting = true;
        float outerRadius = 0.5f * Math.Min(panelTrayCarussel.Width, panelTrayCarussel.Height) * 0.95f;
        int dtrayCarussel = (int)outerRadius;
        int wtrayCarussel = 2 * dtrayCarussel;
        Point ptCentertrayCarussel = new Point(panelTrayCarussel.Width / 2, panelTrayCarussel.Height / 2);
        float spaceBetweenRunnres = 0.2f;
        float spaceRadius = 0.5f;
        // Splits the circumference so that 50 vials with spacing plus a margin ring fit;
        // vialRadius, textRadius and inSideRadius are stepped inward in multiples of this unit.
        float distBetweenPtsOnperimeter = 2 * 3.1415927f * outerRadius / (NumberOfVials * (2 + spaceRadius) + 2 * 3.1415927f * (1 + spaceBetweenRunnres));
        float vialDiameter = 2.0f * distBetweenPtsOnperimeter;
        float vialRadius = outerRadius - (1 + spaceBetweenRunnres) * distBetweenPtsOnperimeter;
        float textRadius = outerRadius - (3 + spaceBetweenRunnres) * distBetweenPtsOnperimeter;
        float inSideRadius = outerRadius - (4 + spaceBetweenRunnres) * distBetweenPtsOnperimeter;
        // At -1.5π, cos is 0 and sin is 1, so vial 1 sits at the bottom centre (screen y points
        // down); the decreasing angle then numbers the vials counterclockwise.
        float angle0 = -1.5f * 3.1415927f;

        StringFormat strFmtvial = new StringFormat();
        strFmtvial.Alignment = StringAlignment.Center;
        strFmtvial.LineAlignment = StringAlignment.Center;

        Font fontVial = new Font(FontFamily.GenericSansSerif, 0.6f * distBetweenPtsOnperimeter);

        e.Graphics.FillEllipse(Brushes.LightGray,
          ptCentertrayCarussel.X - dtrayCarussel,
          ptCentertrayCarussel.Y - dtrayCarussel,
          wtrayCarussel, wtrayCarussel);

        e.Graphics.DrawEllipse(Pens.Black,
          ptCentertrayCarussel.X - dtrayCarussel,
          ptCentertrayCarussel.Y - dtrayCarussel,
          wtrayCarussel, wtrayCarussel);

        int inletVialNr = 0;
        int outletVialNr = 0;
        int replenishVialNr = 0;

        Brush brushVial = Brushes.Aqua;

        // Loop index i draws vial i+1, since m_Vials index 0 is unused.
        for (int i = 0; i < NumberOfVials; i++)
        {
          float angle = angle0 - i * 2 * 3.1415927f / NumberOfVials;

          if (m_Vials[i + 1] != VialState.Unknown)
          {
            // Get the brush for the state of the vial...
            switch(m_Vials[i + 1])
            {
              case VialState.Tray:
                brushVial = m_BrushTray;
                break;
              case VialState.Inlet:
                brushVial = m_BrushInlet;
                // If several vials report the same lifter state, the highest-numbered one is shown
                // in the legend.
                inletVialNr = i + 1;
                break;
              case VialState.Outlet:
                brushVial = m_BrushOutlet;
                outletVialNr = i + 1;
                break;
              case VialState.Replenish:
                brushVial = m_BrushReplenish;
                replenishVialNr = i + 1;
                break;
            }
            // ... and paint the vial with that brush

            e.Graphics.FillEllipse(brushVial,
                  ptCentertrayCarussel.X + vialRadius * (float)Math.Cos(angle) - distBetweenPtsOnperimeter,
                  ptCentertrayCarussel.Y + vialRadius * (float)Math.Sin(angle) - distBetweenPtsOnperimeter,
                  vialDiameter, vialDiameter);
          }

          // The outline is drawn for every slot, so Unknown positions appear as empty circles.
          e.Graphics.DrawEllipse(Pens.Black,
              ptCentertrayCarussel.X + vialRadius * (float)Math.Cos(angle) - distBetweenPtsOnperimeter,
              ptCentertrayCarussel.Y + vialRadius * (float)Math.Sin(angle) - distBetweenPtsOnperimeter,
              vialDiameter, vialDiameter);


          // The number is centred in a vial-sized box on the inner text ring.
          e.Graphics.DrawString(String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0}", i + 1),
            fontVial,
            Brushes.Black,
            new RectangleF(ptCentertrayCarussel.X + textRadius * (float)Math.Cos(angle) - distBetweenPtsOnperimeter,
                  ptCentertrayCarussel.Y + textRadius * (float)Math.Sin(angle) - distBetweenPtsOnperimeter,
                  vialDiameter, vialDiameter),
            strFmtvial);
        }

        strFmtvial.Dispose();

        // Draw the inner circle of the tray
        e.Graphics.FillEllipse(Brushes.DarkGray,
          ptCentertrayCarussel.X - inSideRadius,
          ptCentertrayCarussel.Y - inSideRadius,
          2 * inSideRadius, 2 * inSideRadius);


        // The legend font is at least 8.5 points, however small the ring font is; the ring font is
        // disposed after the swap.
        Font fontRing = fontVial;
        fontVial = new Font(FontFamily.GenericSansSerif, Math.Max(8.5f, fontRing.Size));
        fontRing.Dispose();

        // Lifters in the corners

        string strInlet = lifterString(Resources.Lifter_UpperCase_Inlet, inletVialNr);
        string strOutlet = lifterString(Resources.Lifter_UpperCase_Outlet, outletVialNr);
        string strReplenish = lifterString(Resources.Lifter_UpperCase_Replenish, replenishVialNr);

        // outerX places the Inlet and Replenish legends so that the wider of the two ends about
        // one vial gap inside the right edge of the tray square.
        SizeF szInlet = e.Graphics.MeasureString(strInlet, fontVial);
        SizeF szOutlet = e.Graphics.MeasureString(strOutlet, fontVial);
        SizeF szReplenish = e.Graphics.MeasureString(strReplenish, fontVial);

        // Upper left corner: Outlet
        float outerX = ptCentertrayCarussel.X + outerRadius - 1.1f * vialDiameter - Math.Max(szInlet.Width, szReplenish.Width);
        PaintLifter( e,
          strOutlet,
          szOutlet,
          fontVial,
          ptCentertrayCarussel.X - outerRadius,
          ptCentertrayCarussel.Y - outerRadius,
          vialDiameter,
          m_BrushOutlet);
        // Upper right corner: Inlet
        PaintLifter(e,
          strInlet,
          szInlet,
          fontVial,
          outerX,
          ptCentertrayCarussel.Y - outerRadius,
          vialDiameter,
          m_BrushInlet);
        // Lower right corner: Replenish
        PaintLifter(e,
          strReplenish,
          szReplenish,
          fontVial,
          outerX,
          ptCentertrayCarussel.Y + outerRadius - Math.Max(vialDiameter, szReplenish.Height),
          vialDiameter,
          m_BrushReplenish);
        // The legend font is disposed after its last use.
        fontVial.Dispose();

      }
      catch (Exception exc)
      {
        CEException.LogError(exc);
      }
      finally
      {
        m_Painting = false;
      }
    }

    /// <summary>
    /// Builds "lifter name, newline, vial text"; a vial of 0 (no vial found in that state) gives
    /// the empty-lifter text, so the result always has two lines.
    /// </summary>
    private string lifterString(string lifter, int vial)
    {
      string str = lifter;
      str += Environment.NewLine;
      if( vial >= 1 && vial <= NumberOfVials)
      {
        return str + String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, Resources.Vial_Number, vial);
      }
      else
      {
        return str + Resources.Lifter_Empty;
      }
    }
    
    /// <summary>
    /// Draws one legend entry: a filled and outlined vial at (x, y) with its text 1.1 vial
    /// diameters to the right.
    /// </summary>
    private void PaintLifter(
      PaintEventArgs e,
      string text,
      SizeF textSize,
      Font textFont,
      float x,
      float y,
      float vialDiameter,
      Brush vialFillBrush)
    {
      // Text shorter than the vial is centred beside it; otherwise the vial is centred against the
      // text block.
      if (textSize.Height < vialDiameter)
      {
        // One line of text only - draw the vial next to it
        e.Graphics.FillEllipse(vialFillBrush,
          x,
          y,
          vialDiameter, vialDiameter);

        e.Graphics.DrawEllipse(Pens.Black,
          x,
          y,
          vialDiameter, vialDiameter);
        e.Graphics.DrawString(text, textFont, Brushes.Black,
          x + 1.1f * vialDiameter,
          y + 0.5f * (vialDiameter - textSize.Height));
      }
      else
      {
        // Several lines of text - draw the vial in the middle
        e.Graphics.FillEllipse(vialFillBrush,
          x,
          y + 0.5f * (textSize.Height - vialDiameter),
          vialDiameter, vialDiameter);

        e.Graphics.DrawEllipse(Pens.Black,
          x,
          y + 0.5f * (textSize.Height - vialDiameter),
          vialDiameter, vialDiameter);

        e.Graphics.DrawString(text, textFont, Brushes.Black,
          x + 1.1f * vialDiameter,
          y);
      }
    }

    #endregion private void panelTrayCarussel_Paint

    #region private void OnInstrumentEvent(object sender, IO.ComponentDataEventArgs e)
    /// <summary>
    /// Needed for Invoke, which marshals an instrument event onto the UI thread.
    /// </summary>
    private delegate void OnInstrumentEventDelegate(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e);
    private void OnInstrumentEvent(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
    {
      // Events may arrive on another thread; Invoke reruns this handler on the UI thread and
      // blocks the caller until it has finished.
      if (this.InvokeRequired)
      {
        this.Invoke(new OnInstrumentEventDelegate(OnInstrumentEvent), new object[] { sender, e });
      }
      else
      {
        // Remember when the last retrieval of the vial states has taken place: We only want to fetch the vial states at 
        // certain intervals during analyses
        Agilent.LabDeviceToolkit.IO.LCEventData lcEvent = e.Data as Agilent.LabDeviceToolkit.IO.LCEventData;
        if (null != lcEvent)
        {
          // Only event type "ES" with code 15091 triggers a refresh; all other events are ignored.
          if (lcEvent.EventType == "ES" && lcEvent.CodeNumber == 15091)
          {
            // Throttle: if over a second has passed, refresh now; otherwise restart the timer, so
            // a burst collapses into one refresh. Example: events at 0.0 s (refresh), 0.3 s and
            // 0.6 s lead to one more refresh at 1.6 s.
            if (DateTime.Now - m_TimeOfLastVialStateCheck > tsPauseUntilNextVialStateCheck)
            {
              RetrieveVialStates();
            }
            else
            {
              m_TimerCheckVialState.Stop();
              m_TimerCheckVialState.Start();
            }
          }
        }
      }
    }
    #endregion private void OnInstrumentEvent(object sender, IO.ComponentDataEventArgs e)

    /// <summary>
    /// One-shot: the timer is stopped after the retrieval, so it fires only once per restart.
    /// </summary>
    private void m_TimerCheckVialState_Tick(object sender, EventArgs e)
    {
      RetrieveVialStates();
      m_TimerCheckVialState.Stop();
    }

    #endregion Event handlers


  }
}
