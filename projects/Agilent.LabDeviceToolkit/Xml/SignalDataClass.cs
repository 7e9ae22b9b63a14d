/*
 * Wraps a SIGNAL as a list of chart points. The constructor copies the signal's labels, start,
 * step and color, and turns each X and Y marker's OLE color into a Color. It then calls
 * GetPointList to build the points along with the X/Y minimum and maximum. The point list is
 * derived state: changing Y_Scale rebuilds it from the stored signal through UpdateData, while the
 * two AddData overloads append to it in place. GetRawPointAt gives AddData the last point, so new
 * samples continue along the X axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.Xml {

  internal class SignalDataClass {

    #region Members

    private String _Name;

    private Double _yScale;

    private String _Unit;

    private String _X_Label;

    private Color _Color;

    private Double _X_Step;

    private Double _X_Start;

    private String _Y_Label;

    private Double _yMax;

    private Double _yMin;

    private Double _xMax;

    private Double _xMin;

    /// <summary>
    /// Marker copies whose colors are already converted from OLE integers; the list is empty rather
    /// than null when the signal defines no markers.
    /// </summary>
    private System.Collections.Generic.List<SIGNAL_MARKER_X> _xMarkers;

    private System.Collections.Generic.List<SIGNAL_MARKER_Y> _yMarkers;

    private PointPairList _Data;

    private SIGNAL _LdtSignal;

    #endregion Members

    #region Constructor

    public SignalDataClass(SIGNAL s) {
      this._LdtSignal = s;
      this._Name = s.NAME;
      // Must be set before GetPointList below, which multiplies Y-only samples by Y_Scale; left at
      // the double default of 0, every such sample would become 0.
      this._yScale = 1;
      this._Y_Label = s.Y_LABEL;
      this._X_Label = s.X_LABEL;
      this._X_Start = s.X_START;
      this._X_Step = s.X_STEP;
      this._Color = s.DrawingSignalColor;

      this._xMarkers = new System.Collections.Generic.List<SIGNAL_MARKER_X>();
      this._yMarkers = new System.Collections.Generic.List<SIGNAL_MARKER_Y>();
      if (s.SIGNAL_MARKER_X != null && s.SIGNAL_MARKER_X.Length > 0) {
        foreach (SIGNAL_MARKER_X marker in s.SIGNAL_MARKER_X)
          this._xMarkers.Add(
            new SIGNAL_MARKER_X(
              marker.NAME,
              marker.X_VALUE,
              System.Drawing.ColorTranslator.FromOle((int)marker.SIGNALCOLOR)));
      }
      if (s.SIGNAL_MARKER_Y != null && s.SIGNAL_MARKER_Y.Length > 0) {
        foreach (SIGNAL_MARKER_Y marker in s.SIGNAL_MARKER_Y)
          this._yMarkers.Add(
            new SIGNAL_MARKER_Y(
              marker.NAME,
              marker.Y_VALUE,
              System.Drawing.ColorTranslator.FromOle((int)marker.SIGNALCOLOR)));
      }

      // Runs last among the setup steps because it reads Y_Scale; it also fills all four range
      // fields through its out parameters.
      this._Data = this.GetPointList(s, out this._xMin, out this._xMax, out this._yMin, out this._yMax);
    }

    #endregion Constructor

    #region Properties

    public System.Collections.Generic.List<SIGNAL_MARKER_X> XMarkers {
      get {
        return this._xMarkers;
      }
    }

    public System.Collections.Generic.List<SIGNAL_MARKER_Y> YMarkers {
      get {
        return this._yMarkers;
      }
    }

    public SIGNAL LdtSignal {
      get {
        return this._LdtSignal;
      }
      set {
        this._LdtSignal = value;
      }
    }

    public PointPairList Data {
      get {
        return this._Data;
      }
      set {
        this._Data = value;
      }
    }

    public String Y_Label {
      get {
        return this._Y_Label;
      }
      set {
        this._Y_Label = value;
      }
    }

    public Double X_Step {
      get {
        return this._X_Step;
      }
      set {
        this._X_Step = value;
      }
    }

    public Double X_Start {
      get {
        return this._X_Start;
      }
      set {
        this._X_Start = value;
      }
    }

    public Color SignalColor {
      get {
        return this._Color;
      }
      set {
        this._Color = value;
      }
    }

    public String X_Label {
      get {
        return this._X_Label;
      }
      set {
        this._X_Label = value;
      }
    }

    public String Unit {
      get {
        return this._Unit;
      }
      set {
        this._Unit = value;
      }
    }

    public Double Y_Scale {
      get {
        return this._yScale;
      }
      set {
        // Only a real change triggers a rebuild, because UpdateData replaces the whole list with
        // what the stored signal returns; AddData writes only to _Data and never to the signal.
        if (this._yScale != value) {
          this._yScale = value;
          this.UpdateData();
        }
      }
    }

    public String Name {
      get {
        return this._Name;
      }
      set {
        this._Name = value;
      }
    }

    public double X_Min {
      get {
        return this._xMin;
      }
      set {
        this._xMin = value;
      }
    }

    public double X_Max {
      get {
        return this._xMax;
      }
      set {
        this._xMax = value;
      }
    }

    public double Y_Min {
      get {
        return this._yMin;
      }
      set {
        this._yMin = value;
      }
    }

    public double Y_Max {
      get {
        return this._yMax;
      }
      set {
        this._yMax = value;
      }
    }

    #endregion Properties

    #region Non-Public Methods

    /// <summary>
    /// Recomputes the points and the four range values together, so both reflect the current scale.
    /// </summary>
    private void UpdateData() {
      this._Data = this.GetPointList(_LdtSignal, out this._xMin, out this._xMax, out this._yMin, out this._yMax);
    }

    /// <summary>
    /// Continues the existing curve by taking the last point's X and placing the new samples after
    /// it. Throws a plain Exception when the list is empty, because GetRawPointAt(-1) reports
    /// failure.
    /// </summary>
    internal void AddData(Double[] yValues) {
      List<PointPair> newPoints = new List<PointPair>();

      // Get last X value:
      Double X_Last;
      Double Y_Last;
      if (!this.GetRawPointAt(this._Data.Count - 1, out X_Last, out Y_Last))
        throw new Exception();

      Double FirstX = X_Last;
      Double Step = (this._LdtSignal.X_STARTSpecified && this._LdtSignal.X_STEPSpecified) ? this.X_Step : 1.0;

      foreach (Double yVal in yValues) {
        // Each appended point sits one step past the previous one (X_Step, or 1 when X_START or
        // X_STEP is unspecified). With a last X of 10, a step
        // of 0.5 and three values, the new X values are 10.5, 11 and 11.5.
        FirstX = FirstX + Step;
        newPoints.Add(new PointPair(FirstX, yVal));
      }

      // The four range fields are not updated for these points, and the Y values are stored as
      // given, without Y_Scale.
      this.AddData(newPoints);
    }

    /// <summary>
    /// Returns false with x and y set to 0 for any index outside 0..Count-1, so callers can test
    /// the result instead of catching an exception.
    /// </summary>
    private bool GetRawPointAt(int pos, out double x, out double y) {

      if (pos > -1 && pos < this._Data.Count) {
        if (pos < this._Data.Count) {
          try {
            x = this._Data[pos].X;
            y = this._Data[pos].Y;
            return true;
          } catch (ArgumentOutOfRangeException) {
            // Nothing
          }
        }
      }

      x = 0;
      y = 0;
      return false;
    }

    internal void AddData(List<PointPair> points) {
      foreach (PointPair point in points) {
        this._Data.Add(point.X, point.Y);
      }
    }

    /// <summary>
    /// Uses the XY matrix when the signal provides one: row 0 holds X, row 1 holds Y, with one
    /// column per point. Otherwise Y samples are placed at Start, Start+Step and so on. Start and
    /// Step default to 0 and 1 unless both X_START and X_STEP are specified.
    /// </summary>
    private PointPairList GetPointList(SIGNAL signal, out double xmin, out double xmax, out double ymin, out double ymax) {
      PointPairList result = new PointPairList();

      // Seeded at the extremes so the first point sets all four values; with no points they stay
      // at MaxValue and MinValue.
      xmin = ymin = Double.MaxValue;
      xmax = ymax = Double.MinValue;

      // Check if there is a XY-signal
      double[,] values = signal.GetSignalDataXY();
      if (values == null) {
        // Check if there is a Starts/Step YSignal
        double[] yValues = signal.GetSignalDataY();
        Double Start = 0.0;
        Double Step = 1.0;
        if (signal.X_STARTSpecified && signal.X_STEPSpecified) {
          Start = signal.X_START;
          Step = signal.X_STEP;
        }
        Double LastX = Start;
        foreach (Double yVal in yValues) {
          if (LastX < xmin)
            xmin = LastX;
          if (LastX > xmax)
            xmax = LastX;
          if (yVal < ymin)
            ymin = yVal;
          if (yVal > ymax)
            ymax = yVal;

          // Only this branch applies Y_Scale, and the range tracks the unscaled value. With start
          // 2, step 0.5, samples 3 and 1, and scale 2, the points are (2,6) and (2.5,2), with ymin
          // 1, ymax 3, xmin 2 and xmax 2.5.
          result.Add(LastX, yVal * Y_Scale);
          LastX += Step;
        }
      } else {
        // XY-Signal

        for (int i = 0; i < values.GetLength(1); i++) {
          double xVal = values[0, i];
          double yVal = values[1, i];
          if (xVal < xmin)
            xmin = xVal;
          if (xVal > xmax)
            xmax = xVal;
          if (yVal < ymin)
            ymin = yVal;
          if (yVal > ymax)
            ymax = yVal;
          result.Add(xVal, yVal);
        }
      }
      return result;
    }

    #endregion Non-Public Methods
  }
}
