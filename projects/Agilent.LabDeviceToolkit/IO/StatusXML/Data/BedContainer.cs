/*
 * Reads a bed-location list record to find out whether a tray position is associated with a
 * container, and which container name key it holds. It then turns that key into display text
 * through the driver's product-number lookup. GetBedTray scans every row of the record, and
 * ToString uses only the association flag and the tray key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Agilent.LabDeviceToolkit.IO.StatusXML.Data
{
    internal class BedContainer
    {
        private bool Associated { get; set; }

        private string Tray { get; set; }
        private bool HasLoadingLocation { get; set; }
        private List<string> Plates { get; set; }

        public BedContainer()
        {
            Associated = false;
            HasLoadingLocation = false;
        }

        private void AddLoadingLocation(string v)
        {
            HasLoadingLocation = true;
            if (Plates == null)
            {
                Plates = new List<string>();
            }
            Plates.Add(v);
        }

        /// <summary>
        /// A row matches when its Tray column equals position and its IsAssociated column equals 1.
        /// Values are read as doubles and cut to int, so 2.0 matches position 2. Each later
        /// matching row with Rack 1 overwrites Tray, so the last such row wins. If no row matches,
        /// the result stays not associated.
        /// </summary>
        public static BedContainer GetBedTray(LCListDataRecord record, int position)
        {
            BedContainer bed = new BedContainer();

            for (int i = 0; i < record.Values.Count; i++)
            {
                if ((int)record.GetValueDoubleParam(i, (int)BedLocationIndex.Tray) == position && (int)record.GetValueDoubleParam(i, (int)BedLocationIndex.IsAssociated) == 1 && (int)record.GetValueDoubleParam(i, (int)BedLocationIndex.IsAssociated) == 1)
                {
                    bed.Associated = true;

                    if ((int)record.GetValueDoubleParam(i, (int)BedLocationIndex.Rack) == 1)
                    {
                        bed.Tray = record.GetValueStringParam(i, (int)BedLocationIndex.ContainerNameKey);
                    }

                    if ((int)record.GetValueDoubleParam(i, (int)BedLocationIndex.IsLoadingLocation) == 1)
                    {
                        bed.AddLoadingLocation(record.GetValueStringParam(i, (int)BedLocationIndex.NameKeyPlateActual));
                    }
                }
            }

            return bed;
        }

        /// <summary>
        /// Returns an empty string when no row was associated. Otherwise it returns the looked-up
        /// product description, or the raw container key if the lookup gives null or empty.
        /// </summary>
        public string ToString(LCStatusXML lCStatusXML, IxteVexDevDrv driver)
        {
            String res;

            if (Associated == true)
            {
                res = driver.LookupDescription(IxteVexDevDrv.LookupTypes.ProductNumbers, Tray, String.Empty);

                if (string.IsNullOrEmpty(res))
                {
                    return Tray;
                }

                return res;

            }

            return String.Empty;
        }
    }
}
