using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace Agilent.Licop.FWUpdate
{
	/// <summary>
	/// Property change event notification in a thread safe way
	/// </summary>
	public class ThreadSafeNotifyPropertyChanged : INotifyPropertyChanged
	{
		protected SynchronizationContext synchronizationContext;
		protected bool suppressNotifyChanged;
		protected List<String> suppressedEvents;

		public event PropertyChangedEventHandler PropertyChanged;

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ThreadSafeNotifyPropertyChanged()
		{
			suppressedEvents = new List<string>();
			// The context is captured on the constructing thread. On the Windows Forms UI thread,
			// handlers are marshalled back to that thread. On a thread without a context this is
			// null, and raw threads or direct calls are used instead.
			synchronizationContext = SynchronizationContext.Current;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Flag to suppress notification events
		/// if set to TRUE, no event is raised on property change until set back to FALSE.
		/// Setting it back to FALSE will trigger all property changed events which came meanwhile
		/// </summary>
		public bool SuppressNotifyChanged
		{
			get { return suppressNotifyChanged; }
			set
			{
				if ( value != suppressNotifyChanged )
				{
					// The flag is cleared before the replay, so the replayed notifications are
					// raised rather than queued again.
					suppressNotifyChanged = value;
					if ( !suppressNotifyChanged )
					{
						if ( suppressedEvents.Count > 0 )
						{
							foreach ( string propName in suppressedEvents.ToArray() )
							{
								RaisePropertyChanged( propName );
							}
							suppressedEvents.Clear();
						}
					}
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// method to trigger property change event with caller property name
		/// </summary>
		protected void RaisePropertyChanged()
		{
			String callingClassName;
			String callingMethodName;

			this.GetCallingClassAndMethodName( 2, out callingClassName, out callingMethodName );
			this.RaisePropertyChanged( callingMethodName.Replace( "set_", String.Empty ), true );
		}

		/// <summary>
		/// method to trigger property change event with caller property name and the option to raise it synchronous or asynchronous
		/// </summary>
		/// <param name="async">if TRUE, the event is risen asynchronously, otherwise the call is blocking until the last also is performed which are registeres to this event, if FALSE</param>
		protected void RaisePropertyChanged( bool async )
		{
			String callingClassName;
			String callingMethodName;

			// GetCallingMethod adds one frame for itself, so depth 2 reaches the method that
			// called this overload. A setter named set_Foo yields "Foo".
			this.GetCallingClassAndMethodName( 2, out callingClassName, out callingMethodName );
			this.RaisePropertyChanged( callingMethodName.Replace( "set_", String.Empty ), async );
		}

		/// <summary>
		/// method to trigger property change event with property name
		/// </summary>
		/// <param name="propertyName">property name which changed</param>
		protected virtual void RaisePropertyChanged( String propertyName )
		{
			this.RaisePropertyChanged( propertyName, true );
		}

		private void RaisePropertyChangedThread( object propertyNameObj )
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ( handler != null )
			{
				handler( this, new PropertyChangedEventArgs( propertyNameObj as string ) );
			}
		}

		/// <summary>
		/// method to trigger property change event with property name and the option to raise it synchronous or asynchronous
		/// </summary>
		/// <param name="propertyName">property name which changed</param>
		/// <param name="async">if TRUE, the event is risen asynchronously, otherwise the call is blocking until the last also is performed which are registeres to this event, if FALSE</param>
		protected virtual void RaisePropertyChanged( String propertyName, bool async )
		{
			PropertyChangedEventHandler propertyChangedHandler;

			if ( String.IsNullOrEmpty( propertyName ) )
			{
				String callingClassName;
				String callingMethodName;

				// The stack depth is counted from this method. A null or empty name is only
				// resolved correctly when a property setter calls this overload directly.
				this.GetCallingClassAndMethodName( 2, out callingClassName, out callingMethodName );
				propertyName = callingMethodName.Replace( "set_", String.Empty );
			}

			if ( suppressNotifyChanged )
			{
				if ( !suppressedEvents.Contains( propertyName ) )
				{
					suppressedEvents.Add( propertyName );
				}

				return;
			}

			// The handler is copied locally so that an unsubscribe after the null check cannot
			// leave a null delegate to invoke.
			propertyChangedHandler = this.PropertyChanged;
			if ( propertyChangedHandler != null )
			{
				SynchronizationContext mySynchronizationContext = this.synchronizationContext;

				if ( mySynchronizationContext == null )
				{
					if ( async )
					{
						// Each notification gets its own background thread, so the order between
						// notifications is not guaranteed. Background threads do not keep the
						// process alive.
						Thread thread = new Thread( RaisePropertyChangedThread );
						thread.Name = "AsyncPropertyChangedFWUpdate";
						thread.IsBackground = true;
						thread.Start( propertyName );
					}
					else
					{
						propertyChangedHandler( this, new PropertyChangedEventArgs( propertyName ) );
					}
				}
				else
				{
					try
					{
						if ( async )
						{
							// Post queues the handlers on the captured context and returns at
							// once. Send blocks until they have run there.
							mySynchronizationContext.Post( ( object o ) => propertyChangedHandler( this, new PropertyChangedEventArgs( propertyName ) ), null );
						}
						else
						{
							mySynchronizationContext.Send( ( object o ) => propertyChangedHandler( this, new PropertyChangedEventArgs( propertyName ) ), null );
						}
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Assigns a new event handler for the <see cref="PropertyChanged"/> event, used to keep from repeatedly subscribing to the event.
		/// </summary>
		/// <param name="moduleInformation">Old <see cref="LicopModuleInformation"/></param>
		protected void AssignPropertyChanged( LicopModuleInformation moduleInformation )
		{
			// This replaces the whole invocation list with the other object's handlers, dropping
			// any current subscribers.
			this.PropertyChanged = moduleInformation.PropertyChanged;
		}

		/// <summary>
		/// Assigns a new event handler for the <see cref="PropertyChanged"/> event, used to keep from repeatedly subscribing to the event.
		/// </summary>
		/// <param name="taskData">Old <see cref="FirmwareDownloadTaskData"/></param>
		protected void AssignPropertyChanged( FirmwareDownloadTaskData taskData )
		{
			this.PropertyChanged = taskData.PropertyChanged;
		}

		/// <summary>
		/// method to read the class and method name of a caller
		/// </summary>
		/// <param name="callingMethodBackTrack">track level to backward</param>
		/// <param name="className">name of the calling class</param>
		/// <param name="methodName">name of the calling method</param>
		private void GetCallingClassAndMethodName( int callingMethodBackTrack, out String className, out String methodName )
		{
			MethodBase methodBase = this.GetCallingMethod( callingMethodBackTrack );

			className = methodBase.DeclaringType.Name;
			methodName = methodBase.Name;
		}

		/// <summary>
		/// method to read the method base specified by calling hierarchy
		/// </summary>
		/// <param name="backTrack"></param>
		/// <returns></returns>
		private MethodBase GetCallingMethod( int backTrack )
		{
			return new StackTrace().GetFrame( backTrack + 1 ).GetMethod();
		}

		#endregion Methods
	}
}
