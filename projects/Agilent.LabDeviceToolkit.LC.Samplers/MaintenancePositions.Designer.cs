namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class MaintenancePositions : LCToolBase
    {
        public MaintenancePositions()
        {
            // ALS
            MapModuleTypeNamesToUserControl("1313A|1329[AB]|1389A|2260A|4282[AB]|4303A|5629A",
                                             typeof(ALSMaintenancePositionsUI));
            //// Mosquito 7129, G7 7157
            MapModuleTypeNamesToUserControl("7129|7157",
                                             typeof(MosquitoMaintenancePositionsUI));

            // WPS
            MapModuleTypeNamesToUserControl("1367[A-E]|1368A|1377A|1378A|2258A|2259A|2261A|4226A|4304A|5667A",
                                             typeof(WPSMaintenancePositionsUI));

            // AFC - 1364A, 1364B, 1364C, 1364D, K1364A, K1364B, K1364C, K1364D
            MapModuleTypeNamesToUserControl("1364A|1364B|1364C|1364D|5664A",
                                             typeof(AFCMaintenancePositionsUI));

            // Cellarius - 4767, 5668, 7167, 7137, 3167
            MapModuleTypeNamesToUserControl("7167[ABCD]|5668|4767|7137|3167",
                                             typeof(HoudiniMaintenancePositionsUI));

            // Hathi - 7158, 7159, 7169
            MapModuleTypeNamesToUserControl("7158|7159|7169",
                                            typeof(HathiMaintenancePositionsUI));

            // Cellarius Classic - G1364E, G1364F, K1364E, K1364F
            MapModuleTypeNamesToUserControl("[GK]1364[EF]|5664B",
                                            typeof(CellariusClassicMaintenancePositionsUI));
        }
    }
}
