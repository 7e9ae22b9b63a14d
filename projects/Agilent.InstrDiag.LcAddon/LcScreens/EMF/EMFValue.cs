namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
    /// <summary>
    /// One EMF counter as the EMF screen shows it: title, value and limit with their unit, how
    /// much of the limit is used (-1: no limit) and the module it belongs to.
    /// </summary>
    public class EMFValue
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public string Limit { get; set; }
        public double Percent { get; set; }
        public EMFDevice Device { get; set; }

        /// <summary>
        /// The view of a counter of a module.
        /// </summary>
        public static EMFValue FromCounter(IEmfCounter counter, EMFDevice device)
        {
            return new EMFValue
            {
                Title = counter.Title,
                Value = string.Format("{0} {1}", counter.Value, counter.Unit),
                Limit = counter.Limit > 0 ? string.Format("{0} {1}", counter.Limit, counter.Unit) : string.Empty,
                Percent = counter.Limit > 0 ? System.Math.Round(100 * counter.Value / counter.Limit, 1) : -1,
                Device = device
            };
        }
    }
}
