/*
 * Extends SRModuleCounter with a total value, a limit, the owning module's identifier and
 * invariant description and setting texts. SetData fills Key, TotalValue, Value and Limit from one
 * comma-separated record. The numeric views of Value and Limit parse those strings when read and
 * give NaN if parsing fails. IsActive and IsOverLimit are derived from these parsed values.
 */
using System;

namespace Agilent.LabDeviceToolkit.IO
{
    public class SRModuleCounterEnhanced : SRModuleCounter
    {
        string mTotalValue;
        public string TotalValue
        {
            get => mTotalValue;
            internal set => mTotalValue = value;
        }

        string mLimit;
        public string Limit
        {
            get => mLimit;
            set => mLimit = value;
        }

        public double LimitAsDouble
        {
            get
            {
                // double.TryParse uses the current culture; a null or non-numeric limit yields NaN
                // instead of throwing.
                if (double.TryParse(mLimit, out double val))
                {
                    return val;
                }
                return double.NaN;
            }
        }

        public double ValueAsDouble
        {
            get
            {
                if (double.TryParse(Value, out double val))
                {
                    return val;
                }
                return double.NaN;
            }
        }
        /// <summary>
        /// Any comparison with NaN is false, so an unparsable value or limit never counts as over
        /// the limit. For example, Value "12.5" with Limit "10" gives true.
        /// </summary>
        public bool IsOverLimit
        {
            get => (ValueAsDouble > LimitAsDouble);
        }
        /// <summary>
        /// A limit of zero, or one that will not parse, means the counter is inactive. "0" gives
        /// false and "5" gives true.
        /// </summary>
        public bool IsActive
        {
            get => (LimitAsDouble != 0 && !double.IsNaN(LimitAsDouble));
        }

        string mModuleUniqueIdentifier;

        /// <summary>
        /// Only quotes at either end are removed: "\"Lamp\"" becomes Lamp.
        /// </summary>
        public string KeyUnquoted => Key.Trim(new char[] { '"' });
        public string ModuleUniqueIdentifier => mModuleUniqueIdentifier;

        LC1100Module mModule;
        public LC1100Module Module
        {
            get => mModule;
            // The identifier is copied when a module is assigned. Assigning null keeps the last
            // identifier instead of clearing it.
            internal set
            {
                mModule = value;
                if (mModule != null)
                {
                    mModuleUniqueIdentifier = mModule.ModuleUniqueIdentifier;
                }
            }
        }

        string mDescriptionInvariant;
        public string DescriptionInvariant
        {
            get => mDescriptionInvariant;
            internal set => mDescriptionInvariant = value;
        }

        string mSettingInvariant;
        public string SettingInvariant
        {
            get => mSettingInvariant;
            internal set => mSettingInvariant = value;
        }

        /// <summary>
        /// For example, "\"K1\", 100, 7, 10" sets Key to "\"K1\"" (KeyUnquoted removes the quotes),
        /// TotalValue to "100", Value to "7" and Limit to "10". Null, empty or fewer than four
        /// fields change nothing, and any fields after the fourth are ignored.
        /// </summary>
        public void SetData(string diagDataRecordValues)
        {
            if (!string.IsNullOrEmpty(diagDataRecordValues))
            {
                string[] parts = diagDataRecordValues.Split(new char[] { ',' });
                if (3 < parts.Length)
                {
                    this.Key = parts[0].Trim();
                    this.TotalValue = parts[1].Trim();
                    this.Value = parts[2].Trim();
                    this.Limit = parts[3].Trim();
                }
            }
        }
    }
}
