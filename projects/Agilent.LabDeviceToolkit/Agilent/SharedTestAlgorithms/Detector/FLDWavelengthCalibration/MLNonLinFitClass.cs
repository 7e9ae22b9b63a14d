using System;


namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    /// <summary>
    /// Type definition for a function that returns a model value (Y), Partial Derivatives of A, given X and Parameter set A
    /// </summary>
    public delegate void MLNLF_ModelFunc_PartDeriv(double x, out double yModel, double[] dYdA, double[] A);

    /// <summary>
    /// Type definition for a callback that receives the fit object
    /// </summary>
    public delegate void MLNLF_Monitor(MrqLevNonLinFit senderObj);

}
