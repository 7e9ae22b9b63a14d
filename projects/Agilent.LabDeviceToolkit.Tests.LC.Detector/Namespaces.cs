// Namespaces that files of this part name in a using directive but whose types this build does
// not hold (they came from other libraries of the product or were moved); declared here so that
// those directives stay as they are. They hold no types.
namespace Agilent.AWG.Automation { }
namespace Agilent.LabDeviceToolkit.Common.Data { }
namespace Agilent.LabDeviceToolkit.Instruments { }
namespace Agilent.LabDeviceToolkit.LC.Analysis { }
namespace Agilent.LabDeviceToolkit.LC.Command { }
namespace Agilent.LabDeviceToolkit.LC.Event { }
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.TypeSpecific.ProjectSpecific.Solaris.DataObjects { }
namespace Agilent.LabDeviceToolkit.LC.Property { }
namespace Agilent.LabDeviceToolkit.LC.UI { }
namespace Agilent.LabDeviceToolkit.LC.UIControls.Charts { }
namespace Agilent.LabDeviceToolkit.Tests.LC.Common.Properties { }
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition { }
namespace Agilent.LabDeviceToolkit.Tests.LC.Property { }
namespace Agilent.LabDeviceToolkit.Tools { }
namespace Agilent.LabDeviceToolkit.UI.Misc { }
namespace Agilent.LabDeviceToolkit.UIControls.Dialogs { }
