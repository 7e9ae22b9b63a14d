namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>Maintenance positions of the autosamplers (ALS): the generic maintenance screen.</summary>
    public class ALSMaintenancePositionsUI : MaintenancePositionsUI
    {
        public ALSMaintenancePositionsUI()
        {
        }

        public ALSMaintenancePositionsUI(LCBase test)
            : base(test)
        {
        }
    }

    /// <summary>Maintenance positions of the well plate samplers (WPS): the generic maintenance screen.</summary>
    public class WPSMaintenancePositionsUI : MaintenancePositionsUI
    {
        public WPSMaintenancePositionsUI()
        {
        }

        public WPSMaintenancePositionsUI(LCBase test)
            : base(test)
        {
        }
    }

    /// <summary>Injector steps of the well plate samplers (WPS), which take the autosampler's steps.</summary>
    public class WPSInjectorStepsUI : ALSInjectorStepsUI
    {
        public WPSInjectorStepsUI()
        {
        }

        public WPSInjectorStepsUI(LCBase test)
            : base(test)
        {
        }
    }
}
