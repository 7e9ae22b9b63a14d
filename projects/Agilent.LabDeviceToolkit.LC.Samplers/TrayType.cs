using System.Linq;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Tray type.
    /// </summary>
    public enum TrayType
    {
        /// <summary>
        /// No Tray
        /// </summary>
        NoTray = 0x00,

        /// <summary>
        /// 100 sample Vial rack or 10 by 10 well plate. G1329-44101.
        /// </summary>
        V100 = 0x01,

        /// <summary>
        /// 40 sample Vial rack. G1329-44102.
        /// </summary>
        V40 = 0x02,

        /// <summary>
        /// 15 sample Vial rack. G1329-44103.
        /// </summary>
        V15 = 0x03,

        /// <summary>
        /// 2 Well plate, each with 10 by 10 wells. G1313-60008
        /// </summary>
        WP2V10 = 0x04,
        
        /// <summary>
        /// 2 Well plate, each with 4 by 4 wells. G1313-60020
        /// </summary>
        WP4 = 0x05,
        
        /// <summary>
        /// 2 Well Plate, each with 10 by 10 larger wells that 70 pipet well plate. 
        /// Used in SFC option only. HR-60020-FUN
        /// </summary>
        WP2FUN10 = 0x06,

        /// <summary>
        /// 2 tubes rack, each with 1/4 pitch 12 positions on 2 tubes. 121-44102
        /// </summary>
        TUB214_12 = 0x07,

        /// <summary>
        /// 16 samples on 2 tubes. Each tube has 1/8 pitch positions, 1/32 pitch 
        /// offset from each other. 121-44101.
        /// </summary>
        TUB126_16 = 0x08,

        /// <summary>
        /// 25 samples tube rack. Each tube has 1/10 pitch, 1/20 pitch offset 
        /// from one another. 121-47211.
        /// </summary>
        TUB60_25 = 0x09,

        /// <summary>
        /// 30 samples on 2 tubes. Each tube has 1/12 pitch positions, 1/48 pitch 
        /// offset from one another. 121-47201.
        /// </summary>
        TUB40_30 = 0x0A,

        /// <summary>
        /// Customer flow Cell vial rack. Should not be used for normal operation.
        /// </summary>
        FC_CUSTOMIZED = 0x0B,

        /// <summary>
        /// Customer automation interface. Should not be used for normal operation.
        /// </summary>
        AUTOMATIONINTERFACE = 0x0C,

        /// <summary>
        /// 96well plate for low behind pump. Of type G7157- 60070. Not Supported in N5999C onwards.
        /// </summary>
        WP2V10LOW = 0x0D,

        /// <summary>
        /// Supports 40 48 tubes or vials FUN-40.
        /// </summary>
        FUN40 = 0x0E,

        /// <summary>
        /// FUN-20 supports 20 48 tubes or vials.
        /// </summary>
        FUN20 = 0x0F,

        /// <summary>
        /// Supports 20 48 tubes or vials (extended FUN-20), Valco.
        /// </summary>
        V20EXT = 0x10,

        /// <summary>
        /// 18 sample vial rack = VC000018VIAL
        /// </summary>
        V18 = 0x65,

        /// <summary>
        /// 50 sample Vial rack =VL000050V02
        /// </summary>
        V50L = 0x68,

        /// <summary>
        /// 50 sample Vial rack = VL000050V01
        /// </summary>
        V50R = 0x66,

        /// <summary>
        /// 66 sample Vial rack = VL000066VIAL
        /// </summary>
        V66 = 0x6B,

        /// <summary>
        /// Cooled Vial rack.
        /// </summary>
        V100Cooled = 56,

        /// <summary>
        /// Sampling from the extrnal tray trough Mosquito
        /// </summary>
        MosquitoExternalTray = 96,

        /// <summary>
        /// Hathi reference vials in the dedicated rack
        /// </summary>
        HathiReferenceVialsForDVC = 97,

        /// <summary>
        /// Reference vials generator when used in some instruments like Hathi
        /// </summary>
        HoudiniReferenceVials = 98,

        /// <summary>
        /// Unsupported.
        /// </summary>
        Unsupported = 99
    }
}
