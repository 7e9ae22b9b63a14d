using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.IO;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloadTool
{
    // This class holds the data stored in the barcode storage for easy access
    internal class BCR_Storage
    {
        public List<BCR_ListItem> BCR_Items { get; set; }
        public bool Success { get; set; }

        /// <summary>
        /// Success is false only when the reply carries no list data; an empty list still succeeds.
        /// </summary>
        public BCR_Storage(LCReplyData reply)
        {
            Success = true;
            // Check that we did get a list
            if (reply.AdditionalLabDeviceData is LCListData listData)
            {
                this.BCR_Items = new List<BCR_ListItem>();
                foreach (var item in listData.Data)
                {
                    // There is only one value per record, which is the filePath (as far as I can tell)
                    foreach (var value in item.Values)
                    {
                        // Empty values are skipped. Any other value must parse as "path,size", or
                        // the BCR_ListItem constructor throws.
                        if (string.IsNullOrEmpty(value))
                            continue;

                        BCR_Items.Add(new BCR_ListItem(value));
                    }
                }
            }
            else
                Success = false;
        }

        // Finds the first BCR_ListItem that matches the floor, room and scanType
        public BCR_ListItem GetFirstBCR_ListItem(int floor, int room, int scanType, int imageIndex)
        {
            // The first match in listing order wins; with no match the result is null.
            var items = this.BCR_Items.FindAll(b => b.Floor == floor &&
                    b.Room == room &&
                    scanType == b.ScanType);
            if (items.Count > 0)
            {
                return items[0];
            }
            return null;
        }
    }
}
