/*
 * Describes one preset lifter position. The constructor maps a LifterPositionIndex, the lifter it
 * belongs to and a load offset to a localized name and a height in millimeters. Instances are
 * ordered by that height alone. Heights are fixed per index, except Loaded on a non-Replenish
 * lifter, which is derived from MaximumHeight minus the offset. Height stays writable after
 * construction.
 */
using System;
using System.Threading;

namespace Agilent.LabDeviceToolkit.CE.Common.Controls
{
    public class LifterPosition : IComparable<LifterPosition>
    {
        public const float MinimumHeight = 0.0f;

        public const float MaximumHeightSave = 77.6f;

        public const float MaximumHeight = 80.5f;

        public const float DefaultLoadPositionOffset = 4.0f;

        /// <summary>
        /// These defaults last only until the constructor's switch runs. An index matched by no
        /// case keeps height 0 and an empty name.
        /// </summary>
        LifterPositionIndex m_Index = LifterPositionIndex.Unloaded;
        float m_Height = 0;
        string m_Name = string.Empty;

        /// <summary>
        /// LOFS is used only for the Loaded position. The lifter argument matters only for Loaded
        /// and the two capillary positions, where a Replenish lifter gets its own fixed heights.
        /// </summary>
        public LifterPosition(LifterPositionIndex index, VialState lifter, int LOFS)
        {
            m_Index = index;
            switch (index)
            {
                case LifterPositionIndex.Unloaded:
                    m_Name = Resources.LifterPosition_Unloaded;
                    m_Height = 1.0f;
                    break;

                case LifterPositionIndex.Loaded:
                    m_Name = Resources.LifterPosition_Loaded;
                    if (VialState.Replenish == lifter)
                    {
                        m_Height = 76.5f;
                    }
                    else
                    {
                        // Example: LOFS 4 gives 80.5 - 4 = 76.5, the same height the Replenish
                        // branch uses. The int is converted to float before the subtraction.
                        m_Height = MaximumHeight - LOFS;
                    }
                    break;

                case LifterPositionIndex.Sealed:
                    m_Name = Resources.LifterPosition_Sealed;
                    m_Height = MaximumHeight;
                    break;

                case LifterPositionIndex.CapillaryAtBottomOfVial:
                    m_Name = Resources.LifterPosition_CapillaryAtBottom;
                    if (VialState.Replenish == lifter)
                    {
                        m_Height = 76.5f;
                    }
                    else
                    {
                        m_Height = 77.5f;
                    }
                    break;

                case LifterPositionIndex.Capillary15mmAboveBottomOfVial:
                    m_Name = Resources.LifterPosition_Capillary15mmAboveBottom;
                    if (VialState.Replenish == lifter)
                    {
                        m_Height = 61.5f;
                    }
                    else
                    {
                        m_Height = 64.2f;
                    }
                    break;

                case LifterPositionIndex.LowerAlignmentLong:
                    m_Name = Resources.LifterPosition_LowerAlignLong;
                    m_Height = 42f;
                    break;

                case LifterPositionIndex.UpperAlignmentLong:
                    m_Name = Resources.LifterPosition_UpperAlignLong;
                    m_Height = 50f;
                    break;

                case LifterPositionIndex.LowerAlignmentShort:
                    m_Name = Resources.LifterPosition_LowerAlignShort;
                    m_Height = 47f;
                    break;

                case LifterPositionIndex.UpperAlignmentShort:
                    m_Name = Resources.LifterPosition_UpperAlignShort;
                    m_Height = 57f;
                    break;

                case LifterPositionIndex.LowerAlignmentReplenish:
                    m_Name = Resources.LifterPosition_LowerAlignReplenish;
                    m_Height = 35f;
                    break;

                case LifterPositionIndex.UpperAlignmentReplenish:
                    m_Name = Resources.LifterPosition_UpperAlignReplenish;
                    m_Height = 43f;
                    break;

                case LifterPositionIndex.Custom:
                    m_Name = Resources.LifterPosition_Custom;
                    // This is larger than every other height set here, so Custom sorts after all
                    // other positions under CompareTo.
                    m_Height = 999.9f;
                    break;
            }
        }

        public LifterPositionIndex Index
        {
            get { return m_Index; }
        }

        public float Height
        {
            get { return m_Height; }
            set { m_Height = value;}
        }

        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Custom returns only the name, so its 999.9 height never appears. Other positions are
        /// formatted with the current thread's culture, passing the height as argument 0 and the
        /// name as argument 1 of the resource pattern.
        /// </summary>
        public string NameWithHeight
        {
            get
            {
                if (LifterPositionIndex.Custom == m_Index)
                {
                    return m_Name;
                }
                else
                {
                    return string.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, Resources.LifterPosition_WithMillimeters, m_Height, m_Name);
                }
            }
        }


        #region IComparable<LifterPosition> Members

        /// <summary>
        /// Orders by height only. Two positions with different indexes but equal heights compare as
        /// equal, such as Loaded with LOFS 4 and CapillaryAtBottomOfVial on a Replenish lifter
        /// (both 76.5).
        /// </summary>
        public int CompareTo(LifterPosition other)
        {
            return m_Height.CompareTo(other.m_Height);
        }

        #endregion
    }
}
