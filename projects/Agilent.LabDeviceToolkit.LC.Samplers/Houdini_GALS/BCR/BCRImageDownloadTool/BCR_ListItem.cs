/*
 * Holds one barcode image entry: its file path, size in bytes, and the floor, room and scan type
 * it belongs to. The text constructor reads a "path,size" line and takes the location from the
 * path segments after the fixed prefix. The parameterless constructor marks floor and room as -1.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloadTool
{
    // This class holds a storage item. It can be for an image/channel range or channel
    internal class BCR_ListItem
    {
        /// <summary>
        /// ScanType stores these values as plain ints, and a folder name not in the switch leaves
        /// it at 0, which no member names.
        /// </summary>
        public enum ScanTypeEnum
        {
            BOTTOM = 0x01, // bottom barcode
            SHORT_SIDE = 0x02, // short side barcode
            LONG_SIDE = 0x03, // long side barcode
            UNKNOWN = 0x04, // unknown barcode
        };
        public string FilePath { get; set; }
        public int Floor { get; set; }
        public int Room { get; set; }
        public int ScanType { get; set; }
        public int ImageIndex { get; set; }
        public uint FileSize { get; set; }

        public BCR_ListItem(int floor, int room, int scanType, uint fileSize, int imageIndex)
        {
            Floor = floor;
            Room = room;
            ScanType = scanType;
            FileSize = fileSize;
            ImageIndex = imageIndex;
        }

        public BCR_ListItem()
        {
            Floor = -1;
            Room = -1;
            ScanType = 0;
            FileSize = 0;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so fields that Parse does not
        /// set stay at 0, not -1.
        /// </summary>
        public BCR_ListItem(string line)
        {
            this.Parse(line);
        }

        private void Parse(string line)
        {
            // A line without a comma makes split[1] throw, and a non-numeric size makes uint.Parse
            // throw.
            var split = line.Split(',');
            this.FilePath = split[0];
            this.FileSize = uint.Parse(split[1]);

            var imageFileName = this.FilePath.Replace("/tmp/diag/hotel/", "");
            var split2 = imageFileName.Split('/', ',');
            // Example: "/tmp/diag/hotel/floor_2/room_5/bottom/a.jpg,1234" gives segments floor_2,
            // room_5, bottom and a.jpg, so Floor 2, Room 5, ScanType 1 and FileSize 1234; any
            // other segment count leaves Floor, Room and ScanType at 0.
            if (split2.Length == 4)
            {
                this.Floor = int.Parse(split2[0].Replace("floor_", ""));
                this.Room = int.Parse(split2[1].Replace("room_", ""));
                switch (split2[2])
                {
                    case "bottom":
                        this.ScanType = (int) ScanTypeEnum.BOTTOM;
                        break;
                    case "sideshort":
                        ScanType = (int) ScanTypeEnum.SHORT_SIDE;
                        break;
                    case "sidelong":
                        ScanType = (int) ScanTypeEnum.LONG_SIDE;
                        break;
                    case "unknown":
                        ScanType = (int) ScanTypeEnum.UNKNOWN;
                        break;
                }
            }
        }
    }
}
