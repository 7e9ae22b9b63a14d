namespace Agilent.LabDeviceToolkit.LC.Samplers {
    using System;


    internal partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to The sampler is initializing. Please wait....
        /// </summary>
        internal static string MessageSamplerInitializing {
            get {
                return ResourceManager.GetString("MessageSamplerInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment summary.
        /// </summary>
        internal static string MosquitoAutoRefResValAlignmentSummary {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValAlignmentSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter.
        /// </summary>
        internal static string MosquitoAutoRefResValAlignmentParameter {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValAlignmentParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old value.
        /// </summary>
        internal static string MosquitoAutoRefResValOldValue {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValOldValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New value.
        /// </summary>
        internal static string MosquitoAutoRefResValNewValue {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValNewValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow [ml/min].
        /// </summary>
        internal static string DVCPurgePumpFlow {
            get {
                return ResourceManager.GetString("DVCPurgePumpFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time [min].
        /// </summary>
        internal static string DVCPurgeTime {
            get {
                return ResourceManager.GetString("DVCPurgeTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump.
        /// </summary>
        internal static string ValvePortPump {
            get {
                return ResourceManager.GetString("ValvePortPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waste.
        /// </summary>
        internal static string ValvePortWaste {
            get {
                return ResourceManager.GetString("ValvePortWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column.
        /// </summary>
        internal static string ValvePortColumn {
            get {
                return ResourceManager.GetString("ValvePortColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the calibration tray and click OK..
        /// </summary>
        internal static string MosquitoInsertCalibrationTray {
            get {
                return ResourceManager.GetString("MosquitoInsertCalibrationTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto referencing failed. Check the points below and click OK to run it again..
        /// </summary>
        internal static string MosquitoAutoRefErrorHint {
            get {
                return ResourceManager.GetString("MosquitoAutoRefErrorHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixture.
        /// </summary>
        internal static string MosquitoAutoRefErrorFixture {
            get {
                return ResourceManager.GetString("MosquitoAutoRefErrorFixture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gripper adapter.
        /// </summary>
        internal static string MosquitoAutoRefErrorGripper {
            get {
                return ResourceManager.GetString("MosquitoAutoRefErrorGripper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mount the calibration fixture on the tray and click OK..
        /// </summary>
        internal static string MosquitoAutoReferencingConfirmFixture {
            get {
                return ResourceManager.GetString("MosquitoAutoReferencingConfirmFixture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mount the gripper adapter and click OK..
        /// </summary>
        internal static string MosquitoAutoReferencingConfirmGripperAdapter {
            get {
                return ResourceManager.GetString("MosquitoAutoReferencingConfirmGripperAdapter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip the auto referencing.
        /// </summary>
        internal static string SkipAutoReferencing {
            get {
                return ResourceManager.GetString("SkipAutoReferencing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Store the auto referencing data.
        /// </summary>
        internal static string StoreAutoReferencingData {
            get {
                return ResourceManager.GetString("StoreAutoReferencingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Before you change the part, make sure that:.
        /// </summary>
        internal static string PrerequisitesChangePart {
            get {
                return ResourceManager.GetString("PrerequisitesChangePart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No run is active on the instrument..
        /// </summary>
        internal static string PrerequisiteNoRunActive {
            get {
                return ResourceManager.GetString("PrerequisiteNoRunActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new gripper is at hand..
        /// </summary>
        internal static string PrerequisiteNewGripperAvailable {
            get {
                return ResourceManager.GetString("PrerequisiteNewGripperAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new metering seal is at hand..
        /// </summary>
        internal static string PrerequisiteNewMeteringSealAvailable {
            get {
                return ResourceManager.GetString("PrerequisiteNewMeteringSealAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new needle, loop and seat are at hand..
        /// </summary>
        internal static string PrerequisiteNewNeedleLoopSeatAvailable {
            get {
                return ResourceManager.GetString("PrerequisiteNewNeedleLoopSeatAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Before the sample handler function test starts, make sure that:.
        /// </summary>
        internal static string PrerequisitesSampleHandlerFunctionTest {
            get {
                return ResourceManager.GetString("PrerequisitesSampleHandlerFunctionTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All trays are removed from the sampler..
        /// </summary>
        internal static string PrerequisiteTraysRemoved {
            get {
                return ResourceManager.GetString("PrerequisiteTraysRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Well plate.
        /// </summary>
        internal static string LayoutWellPlate {
            get {
                return ResourceManager.GetString("LayoutWellPlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MALDI plate.
        /// </summary>
        internal static string LayoutMALDI {
            get {
                return ResourceManager.GetString("LayoutMALDI", resourceCulture);
            }
        }
    }
}
