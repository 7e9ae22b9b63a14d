using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Dialogs;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
	/// <summary>
	/// Lets the user move a vial to the electrode for alignment. Dialogs drive the moves, and on
	/// exit a vial left in a lifter is released.
	/// </summary>
	public class Alignment : VialAction, IAction, IInstrumentInfo
	{
		public bool ShortElectrode
		{
			get { return m_ShortElectrode; }
			set { m_ShortElectrode = value; }
		}
		protected bool m_ShortElectrode = true;

		private TrayDoorState m_AlignmentOperationMode = TrayDoorState.Closed;

		public VialState Lifter
		{
			get { return m_Lifter; }
			set { m_Lifter = value; }
		}
		protected VialState m_Lifter = VialState.Inlet;

		public Alignment()
			: base()
		{
			this.m_ActionName = Resources.Action_AlignmentCenter;
			this.m_ActionDescription = Resources.Action_AlignmentCenter_Desc;
			this.m_RequiredModules = InstrumentModule.CE;
			// Commands to the CE module stay allowed while the dialogs are open.
			this.m_PreOccupyModules = InstrumentModule.None;		// Allow other commands while this action handles things up stuff
			this.m_ShowRunCompletionDialog = ActionState.Error;
			this.m_DisplayProgress = false;
		}

		public static readonly System.TimeSpan TimeOutVialHandlerReady = new System.TimeSpan( 0, 0, 30 );

		public void Run()
		{
			try
			{
				// The static m_LastLifter and m_LastVial are shared by every alignment action, so
				// they are reset here; the dialogs set them when they load a vial.
				m_LastVial = -1;   // this is a marker that this action has not really been run before.
				m_LastLifter = VialState.Unknown;
				AlignmentCenterStart caDialog = new AlignmentCenterStart();
				caDialog.Instrument = this;
				DialogResult result = this.SendShowUserDialog( caDialog );
				caDialog.Instrument = null;	// a closed dialog stops following the door events
				if( result == DialogResult.Cancel ) return;

				m_AlignmentOperationMode = caDialog.AlignmentOperationMode;
				AlignmentCenter dlg = new AlignmentCenter( caDialog.AlignmentOperationMode );
				dlg.Instrument = this;
				this.SendShowUserDialog( dlg );
				dlg.Instrument = null;
				// Only when a dialog left a vial in a lifter is progress shown and that vial
				// released.
				if( IsVialStateLifter( m_LastLifter ) )
				{
					m_DisplayProgress = true;
					ReportStarting();
					SetStateRunning();
					this.UnloadVialFromLifter( m_LastLifter, 1, 99.0f );

					if( ActionState.Error == m_ProgressingState )
					{
						// An error or an open door adds Completed to the states that show a
						// completion dialog, so the user sees the message below.
						m_ShowRunCompletionDialog |= ActionState.Completed;
						if( ( TrayDoorState.Closed != m_AlignmentOperationMode ) ) //There was communication during a door close action.
						{
							ReportCompletion( string.Format( Resources.Alignment_ErrorWithOpenDoor, m_LastErrorMessage ) );
						}
						else
						{
							ReportCompletion( string.Format( Resources.Alignment_Error, m_LastErrorMessage ) );
						}
					}
					else if( TrayDoorState.Closed != m_AlignmentOperationMode ) //There was no communication but, the door must be open...
					{
						m_ShowRunCompletionDialog |= ActionState.Completed;
						ReportCompletion( Resources.Alignment_CloseDoorNow );
					}
					else
					{
						ReportCompletion( "" );
					}
				}
			}
			catch( Exception e )
			{
				if( ActionState.Aborted == m_ProgressingState )
				{
					ReportCompletion( Resources.Working_Cancelled );
				}
				else
				{
					this.ReportError( e );
					this.Reset();
				}
			}
			finally
			{
				m_DisplayProgress = false;
			}
		}

		/// <summary>
		/// The tray door is not checked, because the user can choose to run alignment with the door
		/// open.
		/// </summary>
		public override bool IsReadyToRun( out string localizedMessage )
		{
			return base.IsReadyToRunVialHandler( false, out localizedMessage );
		}

		/// <summary>
		/// check the state of the m_ObservedEventType.  In the case where an error dialog is shown
		/// and the user overrides the door open, the m_ObservedEventType is set to an error. But, there is
		/// information on the module that the door is actually open.  In that case send the command to open the
		/// door anyway.
		/// </summary>
		protected void CheckIfToOverrideDoor()
		{
			if( this.IsProcessing() )
			{
				LCEventData vialHandlerEvent = m_Instrument.LookupStateMachine( m_CEModule, "TrayDoor" );
				// Sends an override only when the tray door state machine reports event ES 15110;
				// any other door state is left alone.
				if( null != vialHandlerEvent
					 && "ES" == vialHandlerEvent.EventType
					 && (int)TrayDoorState.Open == vialHandlerEvent.CodeNumber )
				{

					this.SendCommandCE( "VIALHANDLER:OVERRIDEDOOR" );
				}
			}
		}

		/// <summary>
		/// Static so that a later alignment action can release a vial an earlier one left in a
		/// lifter.
		/// </summary>
		protected static VialState m_LastLifter = VialState.Unknown;
		protected static int m_LastVial = -1;
		/// <summary>
		/// Clears lifters before a vial is loaded into m_Lifter. Each earlier unload that runs
		/// takes half of the remaining progress share; with 0 and 50 and both earlier steps, they
		/// take 25 and 12 and the last one takes 12.5.
		/// </summary>
		protected void CheckIfToUnloadVialsFromLifter( int percentageStart, float percentageOffset )
		{
			if( this.IsProcessing() )
			{
				m_UnloadedVials = "";
				// Two cases to consider:
				// 1- If the last vial is not in the same lifter than the target lifter, unload it regardless of the current occupancy state of the last lifter.
				// 2- If the last vial was in the same lifter than the target lifter, but a different vial was "manually" placed in the lifter this vial can't
				//    belong to a known test, so unload it anyway.
				if( IsVialStateLifter( m_LastLifter ) && ( ( m_LastLifter != this.m_Lifter ) ) )
				{
					percentageOffset *= 0.5f;
					UnloadVialFromLifter( m_LastLifter, percentageStart, percentageOffset );
					percentageStart += (int)percentageOffset;
				}

				int vialState = 0;
				string response = this.SendCommandWithReplyParamCE( string.Format( "TRAY:GETVIALSTATE? {0}", m_VialPosition ), 1 );
				if( Int32.TryParse( response, out vialState ) )
				{
					// The tray reports that the selected vial is itself in a lifter, so it is
					// taken out first.
					if( InstrumentInfo.IsVialStateLifter( vialState ) )
					{
						percentageOffset *= 0.5f;
						UnloadVialFromLifter( (VialState)vialState, percentageStart, percentageOffset );
						percentageStart += (int)percentageOffset;
					}
				}
			}

			//Remove vial in selected lifter if it was properly defined
			if( this.IsProcessing() )
			{
				string retval = this.SendCommandWithReplyParamCE(
					String.Format( "LIFTER:OCCUPIED? {0}", (int)m_Lifter ), 1 );
				int iVial = 0;
				if( Int32.TryParse( retval, out iVial ) )
				{
					// The target lifter is cleared only when it holds some other vial; when it
					// holds the selected vial or is empty, only progress is moved forward.
					if( ( iVial != this.m_VialPosition ) && ( 0 != iVial ) )
					{
						UnloadVialFromLifter( m_Lifter, percentageStart, percentageOffset );
					}
					else
					{
						m_CurrentProgressRatio = percentageStart + percentageOffset;
						m_CurrentProgress = percentageStart;
					}
				}
				else
				{
					//Try to remove anyway... nothing will happen if empty...
					UnloadVialFromLifter( m_Lifter, percentageStart, percentageOffset );
				}
			}
		}

		/// <summary>
		/// Perform the same logic to determine if the target vial is handled from the lifters
		/// </summary>
		/// <param name="state">The instrument state</param>
		/// <returns>true if the inlet or outlet lifters were used to handle this vial</returns>
		public static bool IsVialStateLifter( VialState state )
		{
			return
				( VialState.Inlet == state ) ||
				( VialState.Outlet == state ) ||
				( VialState.Replenish == state );
		}

		/// <summary>
		/// get the position for the bottom of the vial for whichever lifter and electrode position.
		/// </summary>
		/// <param name="lifter">inlet, outlet or replenish lifter</param>
		/// <param name="shortElectrode">short electrode placed in AIB</param>
		/// <returns>bottom vial position</returns>
		public static int GetLowerAlignmentPosition( VialState lifter, bool shortElectrode )
		{
			switch( lifter )
			{
				default:
					return (int)LifterPositionIndex.Loaded;
				case VialState.Inlet:
				case VialState.Outlet:
					if( shortElectrode )
					{
						return (int)LifterPositionIndex.LowerAlignmentShort;
					}
					else
					{
						return (int)LifterPositionIndex.LowerAlignmentLong;
					}
				case VialState.Replenish:
					return (int)LifterPositionIndex.LowerAlignmentReplenish;
			}
		}

		/// <summary>
		/// get position for the top of the vial for whichever lifter or electrode length 
		/// </summary>
		/// <param name="lifter">inlet, outlet or replenish lifter</param>
		/// <param name="shortElectrode">short electrode placed in AIB</param>
		/// <returns>top vial position</returns>
		public static int GetUpperAlignmentPosition( VialState lifter, bool shortElectrode )
		{
			switch( lifter )
			{
				default:
					return (int)LifterPositionIndex.Loaded;
				case VialState.Inlet:
				case VialState.Outlet:
					if( shortElectrode )
					{
						return (int)LifterPositionIndex.UpperAlignmentShort;
					}
					else
					{
						return (int)LifterPositionIndex.UpperAlignmentLong;
					}
				case VialState.Replenish:
					return (int)LifterPositionIndex.UpperAlignmentReplenish;
			}
		}
	}

	/// <summary>
	/// Loads the selected vial into the chosen lifter at its lower alignment position and leaves it
	/// there.
	/// </summary>
	public class AlignmentPrepare : Alignment, IAction
	{
		public AlignmentPrepare()
			: base()
		{
			this.m_ActionName = Resources.Alignment_Prepare;
			this.m_ActionDescription = Resources.Alignment_Prepare_Desc;
			this.m_RequiredModules = InstrumentModule.CE;
			// While this runs, no other commands go to the CE module.
			this.m_PreOccupyModules = InstrumentModule.CE;		// Block sending commands to CE until this action is returns
			this.m_ShowRunCompletionDialog = ActionState.Error;
			this.m_DisplayProgress = true;
		}

		public override bool IsReadyToRun( out string localizedMessage )
		{
			return
				this.IsReadyToRunVialHandler( false, out localizedMessage ) &&
				this.IsReadyToRunVial( out localizedMessage ) &&
				true;
		}

		public void Run()
		{
			try
			{
				ReportStarting();
				SetStateRunning();

				this.CheckIfToOverrideDoor();
				this.CheckIfToUnloadVialsFromLifter( 0, 50.0f );
				if( this.IsProcessing() )
				{
					this.ReportProgress( String.Format( Resources.Alignment_Positioning,
						VialAction.LifterNameUp( m_Lifter ) ), 50 );
					// The step is marked as already reached, so the wait below moves progress
					// forward from 50 and does not start again from 0.
					m_CurrentProgressRatio = m_CurrentProgress;
					this.SendCommandCE( String.Format( "VIALHANDLER:LOADVIAL {0}, {1}, {2}", (int)this.m_Lifter,
						Alignment.GetLowerAlignmentPosition( this.m_Lifter, this.m_ShortElectrode ),
						this.m_VialPosition ) );
					// Recorded before the wait, so that a cancel or failure during loading still
					// leaves the vial known and able to be released later.
					Alignment.m_LastLifter = this.m_Lifter;
					Alignment.m_LastVial = this.m_VialPosition;

					this.WaitForEvent( (int)VialHandlerState.Ready, Alignment.TimeOutVialHandlerReady, 50.0f,
						String.Format( Resources.Alignment_Positioning, VialAction.LifterNameUp( m_Lifter ) ) );
				}

				ReportCompletion( String.Format( Resources.Alignment_Positioned, VialAction.LifterNameUp( m_Lifter ) ) );
			}
			catch( Exception e )
			{
				if( ActionState.Aborted == m_ProgressingState )
				{
					ReportCompletion( Resources.Working_Cancelled );
				}
				else
				{
					this.ReportError( e );
					this.Reset();
				}
			}
		}
	}

	/// <summary>
	/// Moves the vial between its lower and upper alignment positions NumberBouncing times, then
	/// leaves it at the lower one.
	/// </summary>
	public class AlignmentCheck : Alignment, IAction
	{
		public AlignmentCheck()
			: base()
		{
			this.m_ActionName = Resources.Alignment_Check;
			this.m_ActionDescription = Resources.Alignment_Check_Desc;
			this.m_RequiredModules = InstrumentModule.CE;
			this.m_PreOccupyModules = InstrumentModule.CE;
			this.m_ShowRunCompletionDialog = ActionState.Error;
			this.m_DisplayProgress = true;
		}

		public const int NumberBouncing = 10;		// Make the vial go up and down NumberBouncing times

		public void Run()
		{
			try
			{
				ReportStarting();
				this.CheckIfToOverrideDoor();
				this.CheckIfToUnloadVialsFromLifter( 0, 9.0f );
				SetStateRunning();
				// Unloading takes 9% of the progress; the other 91% is split over 20 moves, which
				// is 4.55% each.
				float timeFraction = 91.0f / ( 2 * NumberBouncing );
				string message = string.Empty;
				// A cancel or failure stops the loop before the next move down.
				for( int i = 0; ( i < NumberBouncing ) && this.IsProcessing(); i++ )
				{
					//Go down!
					message = String.Format( CultureInfo.CurrentCulture.NumberFormat,
						Resources.Alignment_Bouncing, i + 1, NumberBouncing );
					this.ReportProgress( message, 9 + (int)( 2 * i * timeFraction ) );
					m_CurrentProgressRatio = m_CurrentProgress;
					this.SendCommandCE( String.Format( "VIALHANDLER:LOADVIAL {0}, {1}, {2}", (int)this.m_Lifter,
						Alignment.GetLowerAlignmentPosition( this.m_Lifter, this.m_ShortElectrode ),
						this.m_VialPosition ) );
					Alignment.m_LastLifter = this.m_Lifter;     // if there is an exit during this loading, we need to unload the vial that is loaded
					Alignment.m_LastVial = this.m_VialPosition; // that is being tested.
					this.WaitForEvent( (int)VialHandlerState.Ready, Alignment.TimeOutVialHandlerReady, timeFraction, message );
					//Go up!
					if( this.IsProcessing() )
					{
						this.ReportProgress( message, 9 + (int)( ( 2 * i + 1 ) * timeFraction ) );
						m_CurrentProgressRatio = m_CurrentProgress;
						this.SendCommandCE( String.Format( "VIALHANDLER:LOADVIAL {0}, {1}, {2}", (int)this.m_Lifter,
							Alignment.GetUpperAlignmentPosition( this.m_Lifter, this.m_ShortElectrode ),
							this.m_VialPosition ) );
						this.WaitForEvent( (int)VialHandlerState.Ready, Alignment.TimeOutVialHandlerReady, timeFraction, message );
					}
				}
				if( this.IsProcessing() )
				{
					this.ReportProgress( String.Format( Resources.Alignment_Positioning,
						VialAction.LifterNameUp( m_Lifter ) ), 99 );
					m_CurrentProgressRatio = m_CurrentProgress;
					this.SendCommandCE( String.Format( "VIALHANDLER:LOADVIAL {0}, {1}, {2}", (int)this.m_Lifter,
						Alignment.GetLowerAlignmentPosition( this.m_Lifter, this.m_ShortElectrode ),
						this.m_VialPosition ) );
					this.WaitForEvent( (int)VialHandlerState.Ready, Alignment.TimeOutVialHandlerReady, 1.0f,
						String.Format( Resources.Alignment_Positioning, VialAction.LifterNameUp( m_Lifter ) ) );
				}

				ReportCompletion( String.Format( Resources.Alignment_Positioned, VialAction.LifterNameUp( m_Lifter ) ) );
			}
			catch( Exception e )
			{
				if( ActionState.Aborted == m_ProgressingState )
				{
					ReportCompletion( Resources.Working_Cancelled );
				}
				else
				{
					this.ReportError( e );
					this.Reset();
				}
			}
		}

		public override bool IsReadyToRun( out string localizedMessage )
		{
			bool ready = true; ;
			localizedMessage = "";
			ready = ready && this.IsReadyToRunVialHandler( false, out localizedMessage );
			ready = ready && this.IsReadyToRunVial( out localizedMessage );
			return ready;
		}

	}
}
