/*
 * Builds the list of places where a blank nut can be fitted. Each entry has a fixed English ID and
 * a localized Name, which ToString returns. GetPositions picks entries from the sampler's type and
 * the pump's type and mode, and adds them in a fixed order.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.PrepareDialogs.Data
{
    /// <summary>
    /// Diplay object for ItemsCombobox that contain name and id. Also to get mapping values.
    /// </summary>
    public class BlankNutLocation
    {
        public string ID { get; }
        public string Name { get; }

        public BlankNutLocation(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        internal static List<BlankNutLocation> GetPositions(ICL_Pump pump, ICL_Sampler selectedSampler)
        {
            var ret = new List<BlankNutLocation>();

            // A sampler that is neither ICL_HathiSampler nor ICL_AutoVialSampler adds nothing
            // here.
            if (selectedSampler != null)
            {
                if (selectedSampler is ICL_HathiSampler)
                {
                    ret.AddRange(new List<BlankNutLocation>
                    {
                        new BlankNutLocation("Mixer", Strings.BlankNut_Mixer),
                        new BlankNutLocation("Pre-prep loop", Strings.BlankNut_PrePrepLoop),
                        new BlankNutLocation("Post-prep loop", Strings.BlankNut_PostPrepLoop),
                        new BlankNutLocation("Pre-analytical loop", Strings.BlankNut_PreAnalyticalLoop),
                        new BlankNutLocation("Post-analytical loop", Strings.BlankNut_PostAnalyticalLoop)
                    });
                }
                else if (selectedSampler is ICL_AutoVialSampler)
                {
                    ret.AddRange(new List<BlankNutLocation>
                    {
                        new BlankNutLocation("Pre-metering", Strings.BlankNut_PreMetering),
                        new BlankNutLocation("Post-metering", Strings.BlankNut_PostMetering)
                    });
                }
            }

            // The jet weaver entries come after any sampler entries and are added only for
            // ICL_Pump_CougarB or ICL_Pump_Wildcat.
            if (pump != null && (pump is ICL_Pump_CougarB || pump is ICL_Pump_Wildcat))
            {
                ret.AddRange(new List<BlankNutLocation>
                {
                    new BlankNutLocation("Pre-jet weaver", Strings.BlankNut_PreJetWeaver),
                    new BlankNutLocation("Post-jet weaver", Strings.BlankNut_PostJetWeaver)
                });
            }

            // Pump outlet and Column Compartment appear in every list returned.
            ret.Add(new BlankNutLocation("Pump outlet", Strings.BlankNut_PumpOutlet));
            // The sampler outlet is left out only for an ICL_Pump_CougarB with Pump2DLcEnabled;
            // any other pump, including null, gets it. Example: no sampler and such a pump give
            // Pre-jet weaver, Post-jet weaver, Pump outlet and Column Compartment.
            if (!(pump is ICL_Pump_CougarB cb) || !cb.Pump2DLcEnabled)
            {
                ret.Add(new BlankNutLocation("Sampler outlet", Strings.BlankNut_SamplerOutlet));
            }
            ret.Add(new BlankNutLocation("Column Compartment", Strings.ColumnCompartment));

            return ret;
        }
    }
}
