using Agilent.LabDeviceToolkit.Instruments;
using System;
using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	/// <summary>
	/// Tool for doing spectral spectral scans on the FD.
	/// </summary>
	public class SpectralScan : LCToolBase
	{
    /// <summary>
    /// Creates a new SpectralScan LC tool. LCToolBase mapping is done here.
    /// </summary>
    public SpectralScan()
    {
      // Module numbers are pipe-separated; each group picks the screen class for those detector
      // types.
      this.MapModuleTypeNamesToUserControl("1314|4284|7114", typeof(SpectralScanUIG1314A));
      this.MapModuleTypeNamesToUserControl("1315|1365|4285|4212|7115|7117|7165", typeof(SpectralScanUIG1315A));
      this.MapModuleTypeNamesToUserControl("1321", typeof(SpectralScanUIG1321A));
    }
	}

  /// <summary>
  /// Event args for event on marker tag on graph
  /// </summary>
  public class TagChangedEventArgs : EventArgs
  {
    private bool m_available = false;

    /// <summary>
    /// Carries whether a marker tag is available; the value can be changed after construction.
    /// </summary>
    public TagChangedEventArgs(bool available)
    {
      m_available = available;
    }

    public bool Available
    {
      get { return m_available; }
      set { m_available = value; }
    }
  }
}
