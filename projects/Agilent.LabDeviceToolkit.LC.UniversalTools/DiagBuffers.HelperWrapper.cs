using System;
using System.Collections.Generic;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.UISupport;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;
using HelperDiagBuffers = Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper.DiagBuffers;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// LC UAF Test: DiagBuffers
	/// </summary>
	public class DiagBuffers : LCBase, ICustomUI
	{
		// UI
		private DiagBuffersUI mUI;

		/// <summary>
		/// Default constructor
		/// </summary>
		public DiagBuffers()
		{
			mUI = null;

			// method that initializes the test (won't run if opening the config file fails)
			// (WitnessRT will look after a function with this name and automatically run it)
			Automation.Initializing += new EventHandler(Automation_Initializing);

			Automation.Activated += new EventHandler(Automation_Activated);

			Automation.Releasing += new EventHandler(Automation_Releasing);

			// This test doesn't really check anything in the instrument (it just displays some info...)
			IsTest = false;

			cancellationToken = null;
		}

		void Automation_Releasing(object sender, EventArgs e)
		{
			OnProtocolEvent -= new EventHandler<ComponentDataEventArgs>(Instrument_OnProtocolEvent);

			if (null != DiagBufferHelper)
			{
				DiagBufferHelper.Progress -= new EventHandler<HelperDiagBuffers.ProgressEventArgs>(DiagBufferHelper_Progress);
				// Release cancels any collection still running.
				if (null != cancellationToken)
				{
					cancellationToken.Cancel();
				}
			}
		}


		#region WitnessRT eventhandler
		private void Automation_Initializing(object sender, EventArgs e)
		{
			mUI = new DiagBuffersUI(this);
			mUI.Init();
		}

		private void Automation_Activated(object sender, EventArgs e)
		{
			// The helper and its subscriptions are created only on the first activation, so
			// repeated activations add no duplicate handlers.
			if (null == DiagBufferHelper)
			{
				DiagBufferHelper = new HelperDiagBuffers(this.ICLInstrument);
				DiagBufferHelper.Progress += new EventHandler<HelperDiagBuffers.ProgressEventArgs>(DiagBufferHelper_Progress);

				// Update on "OPC done" after EXEC commands, etc.
				OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnProtocolEvent);
			}
			
			// Refreshed on every activation, whether or not the helper was just created.
			mUI.UpdateUI(BuildBuffersList());	// first call, so the UI *always* updates from "targeting" or "rescanning" instrument
		}

		private void DiagBufferHelper_Progress(object sender, HelperDiagBuffers.ProgressEventArgs e)
		{
			// Progress that arrives while no UI exists is dropped.
			if (null != mUI)
			{
				mUI.HandleProgressEvent(sender, e);
			}
		}

		/// <summary>
		/// CustomUI property of ICustomUI interface.
		/// </summary>
		public System.Windows.Forms.UserControl CustomUI
		{
			get { return mUI; }
		}

		/// <summary>
		/// private handler
		/// </summary>
		private void Instrument_OnProtocolEvent(object sender, ComponentDataEventArgs e)
		{
			// Every protocol event rebuilds the full buffer list.
			mUI.UpdateUI(BuildBuffersList());
		}

		/// <summary>
		/// Build-up a dataset which contains all instrument modules, and which buffers are residing on them
		/// </summary>
		private List<DiagBufferInfo> BuildBuffersList()
		{
			// Requires Activated to have created the helper first.
			return DiagBufferHelper.GetDiagBufferInfos();
		}

		/// <summary>
		/// Consolidates all logfiles from all modules, and builds a single file containing them all together
		/// </summary>
		/// <param name="info">the result of BuildBuffersList</param>
		/// <returns>name of the consolidated file</returns>
		public string GetBuffersFromModule(List<DiagBufferInfo> info)
		{
			// Starting a new collection cancels the previous one, so at most one token is live and
			// uncancelled.
			if (null != cancellationToken)
			{
				// only one cancellationToken at a time!
				cancellationToken.Cancel();
			}

			cancellationToken = new ICLCancellationToken();
			return DiagBufferHelper.GetBuffersFromModules(info, cancellationToken);
		}

		/// <summary>
		/// Convenience property.
		/// </summary>
		private HelperDiagBuffers DiagBufferHelper { get; set; }

		// Token for all long running operations down in the tree: Class hierarchy through which this function is executing
		ICLCancellationToken cancellationToken;

		#endregion WitnessRT eventhandler
	}
}
