namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// The supported integration methods
    /// </summary>
	public enum IntegrationType
    {
        /// <summary>
        /// Uses the Bode's rule, cf. https://en.wikipedia.org/wiki/Newton%E2%80%93Cotes_formulas#Bode.27s_rule
        /// </summary>
		Bode,
        /// <summary>
        /// Uses the Simpson rule, cf. https://en.wikipedia.org/wiki/Simpson%27s_rule
        /// </summary>
		Simpson,
        /// <summary>
        /// Uses the Trapezoidal rule, cf. https://en.wikipedia.org/wiki/Trapezoidal_rule
        /// </summary>
		Trapez,
        /// <summary>
        /// Uses the summation of all involved values as the integral
        /// </summary>
		Summ,
    }
}
