/*
 * Base for actions that work on one tray vial and the three lifters. It keeps the chosen vial and
 * flush cycle count, lets the user change both through a dialog, and releases vials from lifters.
 * Each release asks the module which vial the lifter holds, sends the release command, waits for
 * one of a set of done events, and appends the outcome to a shared report text in m_UnloadedVials.
 * The readiness checks and the clean-up release save m_ProgressingState, set a temporary state for
 * their calls and restore it afterwards.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;
using Agilent.LabDeviceToolkit.CE.Common.Dialogs;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
	public class VialAction : Actions.ActionItem
	{
		/// <summary>
		/// UnloadVialFromLifter lists an occupant only when its number falls in
		/// MinimumVial..MaximumVial, so a reply of 0 or a non-number adds no line to the report.
		/// </summary>
		public const int MinimumVial = 1;
		public const int MaximumVial = 50;
		public const int ReservedVial = 50; // Special vial reserved for all actions and scripts

		public int VialPosition
		{
			get { return this.m_VialPosition; }
			set { this.m_VialPosition = value; }
		}
		/// <summary>
		/// Used by IsReadyToRunVial(out) and CleanUpAndReleaseVial, and overwritten by
		/// RequestFlushParameters with the user's choice.
		/// </summary>
		protected int m_VialPosition = 48;


		public int FlushCycles
		{
			get { return this.m_FlushCycles; }
			set { this.m_FlushCycles = value; }
		}
		protected int m_FlushCycles = 8;


		/// <summary>
		/// Seeds the dialog with the current cycles and vial and hooks the runtime and vial-check
		/// callbacks. It copies the dialog values back into the fields whether or not the user
		/// accepted, so the caller must check the returned DialogResult.
		/// </summary>
		protected DialogResult RequestFlushParameters( string userInstructions )
		{
			SelectFlushVial dlg = new SelectFlushVial();
			dlg.FlushCycles = this.m_FlushCycles;
			dlg.VialNumber = this.m_VialPosition;
			dlg.UserInstructions = userInstructions;
			dlg.RequestRunTime += new Agilent.LabDeviceToolkit.CE.Common.Dialogs.SelectFlushVial.CalculateTotalRuntimeInSeconds( CalculateRuntimeSeconds );
			dlg.RequestVialValidation += new Agilent.LabDeviceToolkit.CE.Common.Dialogs.SelectFlushVial.IsVialValid( EvaluateVialStatus );
			// Must follow the RequestRunTime subscription, since the initial runtime shown comes
			// from CalculateRuntimeSeconds through that handler.
			dlg.UpdateRuntime();
			this.SendShowUserDialog( dlg );
			this.m_VialPosition = dlg.VialNumber;
			this.m_FlushCycles = dlg.FlushCycles;
			dlg.RequestRunTime -= new Agilent.LabDeviceToolkit.CE.Common.Dialogs.SelectFlushVial.CalculateTotalRuntimeInSeconds( CalculateRuntimeSeconds );
			// Read after the dialog has closed and before its disposal is scheduled.
			DialogResult result = dlg.DialogResult;
			// The dialog was shown on the window thread, so it is disposed there once it has closed;
			// a dialog whose window is already gone (or was never shown) is disposed here.
			try
			{
				dlg.BeginInvoke( new MethodInvoker( dlg.Dispose ) );
			}
			catch( InvalidOperationException )
			{
				dlg.Dispose();
			}
			return result;
		}

		//evaluates whether the target vial is ok for substitution (not in use )
		private bool EvaluateVialStatus( int vialNumber )
		{
			// Validation callback for the dialog: the reason text is discarded, and only the
			// yes/no result of the readiness check for that vial goes back.
			string message = string.Empty;
			//get a message
			return IsReadyToRunVial( vialNumber, out message );
		}

		protected virtual int CalculateRuntimeSeconds( int numberOfFlushCycles )
		{
				throw new Exception("The method or operation is not implemented.");
		}

		protected static System.TimeSpan TimeOutUnloadVial = new System.TimeSpan( 0, 0, 30 );

		/// <summary>
		/// WaitForEvents returns on any of these codes, but only 15550 and 15091 are later taken as
		/// a successful release.
		/// </summary>
		protected int[] m_ReleaseLifterDoneEventCodes = new int[] { 15550, 15551,
			                                                        15090, 15091, 15092};

		/// <summary>
		/// Report text built up across unload calls; callers clear it before a batch, and each call
		/// appends to it.
		/// </summary>
		protected string m_UnloadedVials = String.Empty;

		/// <summary>
		/// Unload vial from one of the lifters!
		/// </summary>
		/// <param name="lifterId">Tray lifter id, 1 for Inlet, 2 for Outlet, 3 for Replenish</param>
		/// <param name="progressReached">progress indicator</param>
		/// <param name="percentageNeeded">percentage consumption for this step</param>
		protected void UnloadVialFromLifter( VialState lifterId, int progressReached, float percentageNeeded )
		{
			if( IsProcessing() )
			{
				this.ReportProgress( String.Format( Resources.ReleasingVial_Lifter, LifterNameLow( lifterId ) ), progressReached );
				m_CurrentProgressRatio = progressReached;
				// Occupancy is read before the release so the vial can still be named in the
				// report. A reply that is not a number or is out of range is not listed, but the
				// release is sent anyway.
				string retval = SendCommandWithReplyParamCE( String.Format( "LIFTER:OCCUPIED? {0}", (int)lifterId ), 1 );
				int iVial = 0;
				if( Int32.TryParse( retval, out iVial ) )
				{
					//50 == SpecialHardware:ReservedVial
					if( MinimumVial <= iVial && iVial <= MaximumVial )
					{
						// The header is added only before the first listed vial; for example,
						// inlet holding 12 and outlet holding 7 give the header followed by one
						// line for each.
						if( String.IsNullOrEmpty( m_UnloadedVials ) )
						{
							m_UnloadedVials = Resources.MaintainancePositions_UnloadedVials;
						}
						m_UnloadedVials += Environment.NewLine;
						m_UnloadedVials += String.Format( CultureInfo.CurrentCulture.NumberFormat,
							Resources.MaintainancePositions_UnloadedVial, iVial, LifterNameLow( lifterId ) );
					}
				}
				SendCommandCE( VialAction.ReleaseVialFromLifterCommand( lifterId ) );
				bool finished = WaitForEvents(
					m_ReleaseLifterDoneEventCodes,
					VialAction.TimeOutUnloadVial,
					percentageNeeded,
					String.Format( Resources.ReleasingVial_Lifter, LifterNameLow( lifterId ) ) );
				// Re-checked after the wait; if the action is no longer processing, no timeout or
				// event error is recorded.
				if( IsProcessing() )
				{
					if( !finished )
					{
						m_LastErrorMessage = String.Format( Resources.ReleasingVial_LifterError,
							LifterNameLow( lifterId ),
							String.Format( Resources.Command_TimedOut, InstrumentInfo.DurationString( TimeOutUnloadVial ) ) );
						m_ProgressingState = ActionState.Error;
					}
					else
					{
						// Any other code from the list, for example 15551, counts as a failed
						// release, and its number goes into the message.
						if( ( 15550 != this.m_ObservedEventId ) && ( 15091 != this.m_ObservedEventId ) )
						{
							m_LastErrorMessage = String.Format( Resources.ReleasingVial_LifterError,
							LifterNameLow( lifterId ),
							m_ObservedEventId.ToString() );
							this.m_ProgressingState = ActionState.Error;
						}
					}
					// The error text follows a blank line, after any vial lines already in the
					// report.
					if( ActionState.Error == this.m_ProgressingState )
					{
						m_UnloadedVials += Environment.NewLine;
						m_UnloadedVials += Environment.NewLine;
						m_UnloadedVials += this.m_LastErrorMessage;
					}
				}
			}
		}

		/// <summary>
		/// Releases inlet, outlet and replenish in that order, each taking an equal slice of
		/// progress: a start of 10 with an offset of 5 reports 10, 15 and 20. The report is cleared
		/// first, so it covers only this batch.
		/// </summary>
		public void UnloadVialsFromLifters( int percentageStart, float percentageOffset )
		{
			m_UnloadedVials = "";
			UnloadVialFromLifter( VialState.Inlet, percentageStart, percentageOffset );
			UnloadVialFromLifter( VialState.Outlet, percentageStart + (int)percentageOffset, percentageOffset );
			UnloadVialFromLifter( VialState.Replenish, percentageStart + (int)( 2 * percentageOffset ), percentageOffset );
		}

		/// <summary>
		/// This is the command needed to send to the instrument to do the real release
		/// </summary>
		/// <param name="lifterId"></param>
		/// <returns></returns>
		public static string ReleaseVialFromLifterCommand( VialState lifterId )
		{
			// Any state other than the three lifters maps to an empty command.
			switch( lifterId )
			{
				case VialState.Inlet:
					return "RINL";
				case VialState.Outlet:
					return "ROUT";
				case VialState.Replenish:
					return "RRPL";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Get the localized name for one of the lifters
		/// </summary>
		/// <param name="lifterId"></param>
		/// <returns></returns>
		public static string LifterNameLow( VialState lifterId )
		{
			switch( lifterId )
			{
				case VialState.Inlet:
					return Resources.Lifter_inlet;
				case VialState.Outlet:
					return Resources.Lifter_outlet;
				case VialState.Replenish:
					return Resources.Lifter_replenish;
				default:
					return string.Empty;
			}
		}


		/// <summary>
		/// Get the localized name for one of the lifters, capital first letter
		/// </summary>
		/// <param name="lifterId"></param>
		/// <returns></returns>
		public static string LifterNameUp( VialState lifterId )
		{
			switch( lifterId )
			{
				case VialState.Inlet:
					return Resources.Lifter_UpperCase_Inlet;
				case VialState.Outlet:
					return Resources.Lifter_UpperCase_Outlet;
				case VialState.Replenish:
					return Resources.Lifter_UpperCase_Replenish;
				default:
					return string.Empty;
			}
		}


		/// <summary>
		/// Runs the base check with m_ProgressingState set to Starting and puts the previous value
		/// back afterwards, so the query leaves the action's state as it was.
		/// </summary>
		public override bool IsReadyToRunVialHandler( bool checkTrayDoor, out string localizedMessage )
		{
			ActionState savedState = m_ProgressingState;
			m_ProgressingState = ActionState.Starting;
			bool ready = base.IsReadyToRunVialHandler( checkTrayDoor, out localizedMessage );
			m_ProgressingState = savedState;

			return ready;
		}


		/// <summary>
		/// Same save, set Starting and restore pattern as the vial handler check, applied to a
		/// specific vial.
		/// </summary>
		public override bool IsReadyToRunVial( int vial, out string localizedMessage )
		{
			ActionState savedState = m_ProgressingState;
			m_ProgressingState = ActionState.Starting;
			bool ready = base.IsReadyToRunVial( vial, out localizedMessage );
			m_ProgressingState = savedState;

			return ready;
		}

		public bool IsReadyToRunVial( out string localizedMessage )
		{
			return IsReadyToRunVial( this.m_VialPosition, out localizedMessage );
		}


		/// <summary>
		/// The default includes the tray door in the check; the Alignment actions override this and
		/// pass false.
		/// </summary>
		public override bool IsReadyToRun( out string localizedMessage )
		{
			return IsReadyToRunVialHandler( true, out localizedMessage );
		}


		/// <summary>
		/// Select localized text for a release command
		/// </summary>
		/// <param name="lifter"></param>
		/// <param name="displayMessage"></param>
		protected void CleanUpAndReleaseVial( VialState lifter, string displayMessage )
		{
			// State is Running while the commands go out and is restored afterwards, so the
			// message below is chosen from the state the action had on entry.
			ActionState savedState = m_ProgressingState;
			m_ProgressingState = ActionState.Running;

			switch( lifter )
			{
				case VialState.Inlet:
					this.SendCommandCE( "RINL" );
					break;
				case VialState.Outlet:
					this.SendCommandCE( "ROUT" );
					break;
				case VialState.Replenish:
					this.SendCommandCE( "RRPL" );
					break;
			}

			// Sent for every lifter value, including one that matched no case above and so sent no
			// release.
			this.SendCommandCE( "TRAY:MOVEVIAL 4," + m_VialPosition.ToString() );

			m_ProgressingState = savedState;

			string message = "";

			System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Information;

			if( ActionState.Aborted == m_ProgressingState )
			{
				message = string.Format( CultureInfo.CurrentCulture.NumberFormat,
					Resources.VialAction_ReturnVialCancelled,
					this.m_ActionName, this.m_VialPosition );
			}
			else if( ActionState.Error == m_ProgressingState )
			{
				icon = MessageBoxIcon.Error;
				// An empty displayMessage falls back to the last recorded error text.
				message = string.Format( CultureInfo.CurrentCulture.NumberFormat,
					Resources.VialAction_ReturnVialError,
					this.m_ActionName,
					string.IsNullOrEmpty( displayMessage ) ? this.m_LastErrorMessage : displayMessage,
					this.m_VialPosition );
			}
			else
			{
				message = string.Format( CultureInfo.CurrentCulture.NumberFormat,
					Resources.VialAction_ReturnVial,
					this.m_ActionName, this.m_VialPosition );
			}
			this.SendShowMessageBox( message, icon, MessageBoxButtons.OK );
		}
	}
}
