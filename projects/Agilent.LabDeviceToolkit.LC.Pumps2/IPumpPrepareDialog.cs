using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{

    /// <summary>
    /// Interface description for the pump prep dialog.
    /// </summary>
    public interface IPumpPrepareDialog
    {
        /// <summary>
        /// The Windows Forms form that shows this dialog.
        /// </summary>
        Form UIForm { get; }
        string Title { get; set; }
        string Message { get; set; }
        /// <summary>
        /// Settable, unlike Purge, which the dialog only reports.
        /// </summary>
        bool IsPurgingEnforced { get; set; }
        /// <summary>
        /// Read-only; callers cannot set it here directly.
        /// </summary>
        double TestPressure { get; }

        /// <summary>
        /// Indicates that a Manual purge is required.  This information drive the dialog.
        /// </summary>
        bool Purge { get; }

        /// <summary>
        /// The channel infromation, configured by the dialog or SetChannels.
        /// </summary>
        ChannelStruct[] Channels { get; }

        /// <summary>
        /// Gets the channel list and configures the dialog ready to execute.
        /// </summary>
        void SetChannels(ICL_Pump mICLPump);

        /// <summary>
        /// Sets the pump channels to prepare.
        /// </summary>
        /// <param name="pump">The pump to prepare.</param>
        /// <param name="channels">The pchannels</param>
        void SetChannels(ICL_Pump pump, string[] channels);

        /// <summary>
        /// Same as the two-argument overload, but also passes lists of flow and time items to the
        /// dialog.
        /// </summary>
        void SetChannels(ICL_Pump pump, string[] channels, List<string> flowItems, List<string> timeItems);


        void SetSelectionRule(SelectionRule channelConfig);
        /// <summary>
        /// Takes the lower bound first, then the upper bound.
        /// </summary>
        void SetPressureRange(double min, double max);

        void SetPressureProfiles(List<PressureProfile> list);
    }




    /// <summary>
    /// This interface configures a dialog suitable for a multichannel pump or an Agilent 1260 Quaternary pump (G1311C/D) without support for BCG!!!
    /// </summary>
    public interface IPumpSamplerPrepareDialog : IPumpPrepareDialog
    {
        /// <summary>
        /// After the dialog has executed successfully, this is a hint at which of the flow paths to prep.
        /// </summary>
        SamplerFlowPath SelectedSamplerFlowPath { get; }

        /// <summary>
        /// Read-only, like SelectedSamplerFlowPath; the dialog provides it.
        /// </summary>
        Dialog.PrepareDialogs.Data.BlankNutLocation BlankNutLocation { get; }
        /// <summary>
        /// Initilizes the Sampler Flow Path selection combo box (Injector | Sampling mode).
        /// The SelectedSamplerFlowPath property is set when a valid value is chosen.
        /// </summary>
        void SetSamplers(ICL_Instrument iclInstrument, ICL_Pump pumpUnderTest, List<IIgnorePath> ignoreList, int visibilityLevel, bool addIgnoreSampler);
    }
}
