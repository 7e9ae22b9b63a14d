using System;
using System.Globalization;
using Agilent.Licop.Logging;
using System.Threading;

namespace Agilent.Licop
{
	/// <summary>
	/// This class represents a communication channel of a module. It is possible to open the channel
	/// for reading and writing protocol related data. Note that closing and reopening is also possible.
	/// This way the data of old messages can be discarded.
	/// 
	/// To access the channel of a certain module, refer to the <see cref="IModule.Channel"/> object.
	/// It is also possible to access channel objects without instantiating a <see cref="IModule"/> object.
	/// For this, refer to the <see cref="ProtocolHandler.OpenChannel(string, string, string)"/> method of
	/// the instance of <see cref="ProtocolHandler"/> running on the local computer.
	/// 
	/// When reading, it is only possible to receive messages which were received after opening the channel.
	/// Timeouts during read and write operations may by configured to define the operation length.
	/// </summary>
	public class Channel : IChannel
	{
		/// <summary>
		/// Channel's protocol handler instance
		/// </summary>
		private ProtocolHandler mProtocolHandler;
		
		/// <summary>
		/// Identifier of the module this channel belongs to
		/// </summary>
		private ModuleDescriptor mModuleDescriptor;
			
		/// <summary>
		/// Name of the channel
		/// </summary>
		private ChannelDescriptor mChannelDescriptor;
		
		/// <summary>
		/// Channel's communication unit if open
		/// </summary>
		private CommunicationUnit mCommunicationUnit;
		
		/// <summary>
		/// Data thread which will dispatch channel data via <see cref="DataReceived"/>
		/// </summary>
		private Thread mDataThread;
		
		/// <summary>
		/// Channel reading mode
		/// </summary>
		private ReadMode mReadMode;
		
        /// <summary>
        /// Event will be send on incoming data
        /// </summary>
        public event EventHandler<DataEventArgs> DataReceived;

		/// <summary>
		/// Initializes a new instance of the <see cref="Channel"/> class.
		/// </summary>
		/// <param name="handler">The protocol handler instance.</param>
		/// <param name="moduleDesc">The module identifier.</param>
		/// <param name="channelDesc">The channel name.</param>
		internal Channel(ProtocolHandler handler, ModuleDescriptor moduleDesc, ChannelDescriptor channelDesc)
		{
			// The handler, module and channel descriptors are fixed for the life of this object;
			// only the communication unit and data thread change as the channel is opened and
			// closed.
			mProtocolHandler = handler;
			mModuleDescriptor = moduleDesc;
			mChannelDescriptor = channelDesc;
			// A null communication unit is what marks the channel as closed; IsOpen, Close and
			// AvailableMessages all test for it.
			mCommunicationUnit = null;
			mDataThread = null;
			// prevent event firing if there's no handler attached
			DataReceived += delegate(object e, DataEventArgs i) {};
		}

		#region Open/Close

        /// <summary>
        /// Try to open a channel. If any error occurs, the operation will throw an
        /// <see cref="OpenException"/>. When successfully open, the channel queues data.
        /// 
        /// To open a specific channel, refer to the <see cref="Connect(string, PortType, string, int)"/> methods or the
        /// <see cref="IModule.Channel(string)"/> property of a module which is not offline.
        /// </summary>
        /// 
        /// <param name="mode">Flag which defines whether the channel should process data or not</param>
        public void Open(ReadMode mode)
        {
            // Is the module identified by module.Identifier still connected?
            if (!mProtocolHandler.IsConnected)
                throw new OpenException(OpenError.Disconnected, Messages.OpenErrorDisconnected, mModuleDescriptor.Identifier, mChannelDescriptor.Name);

            // Try to open the channel
            mReadMode = mode;

            // On failure the out parameter may already hold a partly created unit, so it is reset
            // before rethrowing; otherwise IsOpen could report a channel that never opened.
            try
            {
                // The read mode is stored before this call, so a failed open still leaves the
                // requested mode in place for the next attempt.
                mProtocolHandler.Open(mModuleDescriptor, mChannelDescriptor, out mCommunicationUnit);
            }
            catch (OpenException)
            {
                mCommunicationUnit = null;
                throw;
            }

            // If the channel can be read, we need to start the thread
            if (CanRead && mReadMode == ReadMode.Events)
            {
                // The thread gets the unit as an argument rather than reading the field, so after
                // Close or a reopen it keeps working on its own unit and stops when that unit is
                // disposed.
                mDataThread = new Thread(ChannelThreadFunction);
                // A background thread does not keep the process alive; it blocks on an infinite
                // read and would otherwise prevent shutdown.
                mDataThread.IsBackground = true;
				mDataThread.Start(mCommunicationUnit);
            }
        }

		/// <summary>
		/// Try to open a channel. If any error occurs, the return value will be <c>false</c>.
		/// When successfully open, the channel queues data.
		/// </summary>
		/// 
		/// <param name="mode">Flag which defines whether the channel should process data or not</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryOpen(ReadMode mode)
		{
			// Every exception, including argument and state errors, is turned into false; the
			// cause is only visible through the log written when the exception is created.
			try
			{
				this.Open(mode);
			}
			catch
			{
				return false;
			}

			return true;
		}
        
        /// <summary>
        /// Closing the channel
        /// </summary>
		public void Close()
		{
			// Closing an already closed channel does nothing, so Close may be called more than
			// once.
			if (mCommunicationUnit != null)
			{
				// The thread is not joined here; it ends on its own when its blocking read throws
				// ObjectDisposedException on the closed unit.
				mProtocolHandler.Close(mCommunicationUnit);
				mDataThread = null;
				mCommunicationUnit = null;
			}
		}
		
		#endregion

		#region Synchronous reading/writing
		
		/// <summary>
		/// Check if a read operation is invalid
		/// </summary>
		private void AuthorizeRead()
		{
			// Is the channel able to be read?
			if (!this.CanRead)
				throw CreateReadException(ReadError.CannotRead);
				
			// Is the channel opened for reading?
			if (mReadMode != ReadMode.Polling)
				throw CreateReadException(ReadError.InvalidMode);
				
			// Is the channel opened?
			if (!this.IsOpen)
				throw CreateReadException(ReadError.ChannelNotOpen);			
		}	
		
		/// <summary>
		/// Read the next message by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data or <c>null</c></param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Read(out Byte[] data, int timeout)
		{
			// A negative value such as -1 becomes a negative TimeSpan and is rejected by the
			// TimeSpan overload; Timeout.Infinite is not accepted here.
			this.Read(out data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Read the next message by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data or <c>null</c></param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Read(out Byte[] data, TimeSpan timeout)
		{
			// Is the channel able to be read?
			this.AuthorizeRead();

			// Check if parameters are valid
			if (timeout.TotalMilliseconds < 0)
				throw new ArgumentOutOfRangeException("timeout", Messages.ParameterNegative);
				
			// A unit disposed underneath the caller means it was closed elsewhere; the connection
			// state decides whether that counts as a removed module or a lost connection.
			try
			{
                // Process reading
                mCommunicationUnit.Read(out data, timeout);
			}
            // If the communication unit is already closed, we've lost connection
            catch (ObjectDisposedException)
            {
                // Module is still there?
                if (mProtocolHandler.IsConnected)
                    throw CreateReadException(ReadError.ModuleRemoved);

                // We probably lost connection
                throw CreateReadException(ReadError.Disconnected);
            }
			catch (TimeoutException)
			{
				// The timeout is reported as a typed ReadException, so callers never see the raw
				// TimeoutException.
				throw CreateReadException(ReadError.Timeout);
			}
		}

		/// <summary>
		/// Try to read the next message by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data or <c>null</c></param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryRead(out Byte[] data, TimeSpan timeout)
		{
			try
			{
				this.Read(out data, timeout);
			}
			catch
			{
				// The out parameter must be assigned on every path, so it is set to null when the
				// read fails.
				data = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Try to read the next message by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data as string</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryRead(out Byte[] data, Int32 timeout)
		{
            return this.TryRead(out data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Read the next message by using the default timeout and interpret the data as UTF-8 string
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data as string</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Read(out String data, int timeout)
		{
            this.Read(out data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Read the next message by using the default timeout and interpret the data as UTF-8 string
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data as string</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Read(out String data, TimeSpan timeout)
		{
			// Is the channel able to be read?
			this.AuthorizeRead();

			// Only ASCII channels allowed
			if (this.Format != DataFormat.ASCII)
				throw CreateReadException(ReadError.InvalidFormat);

			// Even if the channel is configured as ASCII channel (which would also mean flawless UTF-8),
			// the module is free to respond with other characters. Also the module is free to queue messages in
			// the same way if there had been two writes. In such cases the UTF-8 decoding fails. To avoid
			// complaining by the user, we cast all bytes which can not be decoded to entity '?'. The result is
			// a legal string but not forming the actual module response.

			DateTime begin = DateTime.UtcNow;

			// The binary overload repeats the authorization and timeout checks, which is harmless
			// because they ran already.
			Byte[] rawData;
			this.Read(out rawData, timeout);

			// The elapsed time covers the whole blocking read, including any wait for a message to
			// arrive.
			var actualDuration = DateTime.UtcNow - begin;

			// Invalid UTF-8 bytes become replacement characters instead of throwing, so the string
			// may not match the raw bytes.
			data = (rawData != null) ?
				System.Text.Encoding.UTF8.GetString(rawData) :
				null;

			// The warning fires above one tenth of the timeout. For example, with a 1000 ms
			// timeout a read taking 150 ms is logged, and with a zero timeout any read that takes
			// measurable time is logged.
			if (actualDuration.TotalMilliseconds > timeout.TotalMilliseconds * 0.1)
			{
				// 10% of designed timeout... someone should know this
				string warning = $"Channel read on {mModuleDescriptor.Identifier}:{mChannelDescriptor.Name} took" +
					$" {actualDuration.TotalMilliseconds}ms (> 10% of timeout)! Read data: {data ?? "null"}";
				Logbook.Write(LogCategory.Protocol, LogLevel.Warning, warning);
			}

			// Check if the read data is empty
			if (rawData == null)
			{
				// This check comes after the log so a slow read that returned no data is still
				// logged; the out parameter then stays null.
				throw CreateReadException(ReadError.EmptyData);
			}
		}

		/// <summary>
		/// Read the next message by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Out parameter which will contain the read data as string or <c>null</c></param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryRead(out String data, int timeout)
		{
			return this.TryRead(out data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Try to read the next message by using the default timeout
		/// </summary>
		///
		/// <param name="data">Out parameter which will contain the read data as string or <c>null</c></param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryRead(out String data, TimeSpan timeout)
		{
			try
			{
				this.Read(out data, timeout);
			}
			catch
			{
				// The out parameter must be assigned on every path, so it is set to null when the
				// read fails.
				data = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Check if a write operation is invalid
		/// </summary>
		private void AuthorizeWrite()
		{
			// Is the channel able to be written?
			if (!this.CanWrite)
				throw CreateWriteException(WriteError.CannotWrite);
				
			// Is channel opened?
			if (!this.IsOpen)
				throw CreateWriteException(WriteError.ChannelNotOpen);			
		}


		/// <summary>
		/// Write a data sequence by using the default timeout
		/// </summary>
		/// 
		/// <param name="data">Data to write</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Write(byte[] data, int timeout)
		{
			this.Write(data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Write a data sequence by using the default timeout.
		/// 
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or may be the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Write(byte[] data, TimeSpan timeout)
		{
			// Is the channel able to be written?
			this.AuthorizeWrite();

			// Check if parameters are valid
			if (data == null)
				throw new ArgumentNullException("data", Messages.ParameterNull);
				
			// Zero-length writes are rejected, so the unit is never asked to send an empty
			// message.
			if (data.Length == 0)
				throw new ArgumentOutOfRangeException("data", Messages.ParameterLengthZero);
				
			// The limit is the module's inbound buffer size, meaning the size of what the module
			// can receive from us.
			if (data.Length > this.InBufferSize)
				throw new ArgumentOutOfRangeException("data", Messages.ParameterLengthLimit);
				
			if (timeout.TotalMilliseconds < 0)
				throw new ArgumentOutOfRangeException("timeout", Messages.ParameterNegative);
			
			try
			{
				// Process writing
				mCommunicationUnit.Write(data, data.Length, timeout);
			}
            // If the communication unit is already closed, we've lost connection
            catch (ObjectDisposedException)
            {
                // Module is still there?
                if (mProtocolHandler.IsConnected)
                    throw CreateWriteException(WriteError.ModuleRemoved);

                // We probably lost connection
                throw CreateWriteException(WriteError.Disconnected);
            }
			catch (TimeoutException)
			{				
				throw CreateWriteException(WriteError.Timeout);
			}
		}

		/// <summary>
		/// Try to write a data sequence by using the default timeout.
		///  
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or may be the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryWrite(byte[] data, int timeout)
		{
			return this.TryWrite(data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Try to write a data sequence by using the default timeout.
		/// 
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or may be the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryWrite(byte[] data, TimeSpan timeout)
		{
			try
			{
				this.Write(data, timeout);
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Write a UTF-8 encoded string by using the default timeout
		/// 
		/// Only valid if the channel has been configured through <see cref="IChannel.Format"/> as text channel.
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write as UTF-8</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Write(String data, int timeout)
		{
			this.Write(data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Write a UTF-8 encoded string by using the default timeout
		/// 
		/// Only valid if the channel has been configured through <see cref="IChannel.Format"/> as text channel.
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write as UTF-8</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		public void Write(String data, TimeSpan timeout)
		{
			// Is the channel able to be written?
			this.AuthorizeWrite();

			// Check if parameters are valid
			if (data == null)
				throw new ArgumentNullException("data", Messages.ParameterNull);
				
			// The empty string is checked separately so it raises ArgumentException rather than a
			// range error.
			if (data == String.Empty)
				throw new ArgumentException(Messages.ParameterEmpty, "data");
				
			// This compares the character count, not the encoded size; non-ASCII characters take
			// more than one UTF-8 byte, so the byte overload checks the limit again after
			// encoding.
			if (data.Length > this.InBufferSize)
				throw new ArgumentOutOfRangeException("data", Messages.ParameterLengthLimit);
				
			if (timeout.TotalMilliseconds < 0)
				throw new ArgumentOutOfRangeException("timeout", Messages.ParameterNegative);

			// Only ASCII channels allowed
			if (this.Format != DataFormat.ASCII)
				throw CreateWriteException(WriteError.InvalidFormat);

			// The timer covers encoding and the full binary write, including its own validation
			// and logging.
			DateTime begin = DateTime.UtcNow;

			// Process writing
			this.Write(System.Text.Encoding.UTF8.GetBytes(data), timeout);

			var actualDuration = DateTime.UtcNow - begin;

			// Same 10% rule as reading: with a 500 ms timeout any write over 50 ms is logged
			// together with the written text.
			if (actualDuration.TotalMilliseconds > timeout.TotalMilliseconds * 0.1)
			{
				// 10% of designed timeout... someone should know this
				string warning = $"Channel write on {mModuleDescriptor.Identifier}:{mChannelDescriptor.Name}" +
					$" took {actualDuration.TotalMilliseconds}ms (> 10% of timeout). Written data: {data}!";
				Logbook.Write(LogCategory.Protocol, LogLevel.Warning, warning);
			}
		}

		/// <summary>
		/// Try to write a UTF-8 encoded string by using the default timeout.
		/// 
		/// Only valid if the channel has been configured through <see cref="IChannel.Format"/> as text channel.
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write as UTF-8</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryWrite(String data, int timeout)
		{
			return this.TryWrite(data, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Try to write a UTF-8 encoded string by using the default timeout.
		/// 
		/// Only valid if the channel has been configured through <see cref="IChannel.Format"/> as text channel.
		/// The maximum amount of bytes is defined as <see cref="IChannel.InBufferSize"/>. This amount
		/// depends on the module's configuration or the transport's internal buffer size.
		/// </summary>
		/// 
		/// <param name="data">Data to write as UTF-8</param>
		/// <param name="timeout">Timeout which specifies the wait time in milliseconds</param>
		/// <returns>Boolean value which indicates success</returns>
		public bool TryWrite(String data, TimeSpan timeout)
		{
			try
			{
				this.Write(data, timeout);
			}
			catch
			{
				return false;
			}

			return true;
		}
		
		#endregion

		#region Event handling
        
        /// <summary>
        /// Background task function. It calls event handlers of available message data.
        /// </summary>
        private void ChannelThreadFunction(object data)
		{
			// The loop ends only when the unit is disposed; other exceptions are logged and
			// rethrown, and that ends the thread.
			CommunicationUnit comm = (CommunicationUnit)data;
			Byte[] messageData;
			
			try
			{
				while (comm != null)
				{
					try
					{
						// Timeout.Infinite is -1, so the read blocks until a message arrives or
						// the unit is disposed.
						comm.Read(out messageData, (int)Timeout.Infinite);
					}
					catch (ObjectDisposedException)
					{
						return;
					}

					// Fire event, copy the event handlers so that the user may reopen the channel in the callback
					EventHandler<DataEventArgs> lastHandler = null;
					// The timestamp uses local time, unlike the UTC values used for duration
					// checks, and is taken when the message is dispatched rather than when it
					// arrived.
					DataEventArgs args = new DataEventArgs(messageData, this.Format, DateTime.Now);
					// The invocation list is copied before iteration, so handlers may be added or
					// removed during the callbacks without affecting this pass; the empty delegate
					// added in the constructor keeps the list non-null.
					foreach (var handler in DataReceived.GetInvocationList())
					{
						try
						{
							lastHandler = (EventHandler<DataEventArgs>) handler;
							lastHandler(this, args);
						} catch (Exception e)
						{
							Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
							Logbook.Write(LogCategory.Protocol, LogLevel.Error, Messages.ResourceManager.GetString("ChannelDataFailed", new CultureInfo("en-US")), mModuleDescriptor.Identifier, mChannelDescriptor.Name);

							// A handler that throws is removed permanently, so it gets no further
							// messages; the remaining handlers still receive this one.
							DataReceived -= lastHandler;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logbook.Write(LogCategory.Protocol, LogLevel.Error, ex.ToString());
				// Rethrowing on a background thread with no outer catch ends the process under
				// default .NET policy.
				throw;
			}
		}
		
		#endregion
        
		#region Exception handling

		/// <summary>
		/// Create a read exception and log its cause
		/// </summary>
		/// 
		/// <param name="error">Read exception Id</param>
		/// <returns>Read exception object</returns>
		private ReadException CreateReadException(ReadError error)
		{
			// An error value that is not listed leaves both messages empty; the exception is still
			// created and logged.
			string message = "";
			string debugMsg = "";

			switch (error)
			{
				case ReadError.InvalidFormat:
                    message = Messages.ReadErrorInvalidFormat;
                    // The log always uses the en-US text, while the exception message uses the
                    // current UI culture.
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorInvalidFormat", new CultureInfo("en-US"));
					break;
					
				case ReadError.InvalidMode:
                    message = Messages.ReadErrorInvalidMode;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorInvalidMode", new CultureInfo("en-US"));
					break;

				case ReadError.CannotRead:
                    message = Messages.ReadErrorCannotRead;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorCannotRead", new CultureInfo("en-US"));
					break;

				case ReadError.ChannelNotOpen:
                    message = Messages.ReadErrorChannelNotOpen;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorChannelNotOpen", new CultureInfo("en-US"));
					break;

				case ReadError.Timeout:
                    message = Messages.ReadErrorTimeout;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorTimeout", new CultureInfo("en-US"));
					break;
					
                case ReadError.ModuleRemoved:
                    message = Messages.ReadErrorModuleRemoved;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorModuleRemoved", new CultureInfo("en-US"));
                    break;

                case ReadError.Disconnected:
                    message = Messages.ReadErrorDisconnected;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorDisconnected", new CultureInfo("en-US"));
					break;
                    
                case ReadError.EmptyData:
                    message = Messages.ReadErrorEmptyData;
                    debugMsg = Messages.ResourceManager.GetString("ReadErrorEmptyData", new CultureInfo("en-US"));
                    break;
			}

			Logbook.Write(LogCategory.Protocol, LogLevel.Error, "Error while reading from channel " + mModuleDescriptor.Identifier +
				":" + mChannelDescriptor.Name + ". Error: " + debugMsg);

			// The exception is returned, not thrown, so callers write "throw
			// CreateReadException(...)" and the logging happens exactly once for each error.
			return new ReadException(error, message, mModuleDescriptor.Identifier, mChannelDescriptor.Name);
		}
		
		/// <summary>
		/// Create a write exception and log its cause
		/// </summary>
		/// 
		/// <param name="error">Write exception Id</param>
		/// <returns>Write exception object</returns>
		private WriteException CreateWriteException(WriteError error)
		{
			// An error value that is not listed leaves both messages empty; the exception is still
			// created and logged.
			string message = "";
			string debugMsg = "";

			switch (error)
			{
				case WriteError.InvalidFormat:
                    message = Messages.WriteErrorInvalidFormat;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorInvalidFormat", new CultureInfo("en-US"));
					break;

				case WriteError.CannotWrite:
                    message = Messages.WriteErrorCannotWrite;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorCannotWrite", new CultureInfo("en-US"));
					break;

				case WriteError.ChannelNotOpen:
                    message = Messages.WriteErrorChannelNotOpen;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorChannelNotOpen", new CultureInfo("en-US"));
					break;

				case WriteError.Timeout:
                    message = Messages.WriteErrorTimeout;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorTimeout", new CultureInfo("en-US"));
					break;
					
                case WriteError.ModuleRemoved:
                    message = Messages.WriteErrorModuleRemoved;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorModuleRemoved", new CultureInfo("en-US"));
                    break;

                case WriteError.Disconnected:
                    message = Messages.WriteErrorDisconnected;
                    debugMsg = Messages.ResourceManager.GetString("WriteErrorDisconnected", new CultureInfo("en-US"));
                    break;
			}
			
			Logbook.Write(LogCategory.Protocol, LogLevel.Error, "Error while writing to channel " + mModuleDescriptor.Identifier +
				":" + mChannelDescriptor.Name + ". Error: " + debugMsg);

			// The exception is returned, not thrown, so callers write "throw
			// CreateWriteException(...)" and the logging happens exactly once for each error.
			return new WriteException(error, message, mModuleDescriptor.Identifier, mChannelDescriptor.Name);
		}
		
		#endregion
		
		/// <summary>
		/// Flag to check whether the channel is open or not. If the lower layer protocol handler
		/// has been disconnected, the channel can't be open.
		/// </summary>
		public bool IsOpen { get { return mProtocolHandler.IsConnected ? (mCommunicationUnit != null && !mCommunicationUnit.IsDisposed) : false; } }

		/// <summary>
		/// Name of the channel
		/// </summary>
		public string Name { get { return mChannelDescriptor.Name; } }

		/// <summary>
		/// Identifier of the module this channel belongs to
		/// </summary>
		public string Identifier { get { return mModuleDescriptor.Identifier; } }

		/// <summary>
		/// Flag to check whether reading messages is allowed or not
		/// </summary>
		public bool CanRead { get { return mChannelDescriptor.CanRead; } }

		/// <summary>
		/// Flag to check whether writing messages is allowed or not
		/// </summary>
		public bool CanWrite { get { return mChannelDescriptor.CanWrite; } }

		/// <summary>
		/// Channel's data format
		/// </summary>
		public DataFormat Format { get { return mChannelDescriptor.Format; } }

		/// <summary>
		/// Maximum inbound message data size of a module (e.g. maximum buffer size of the module).
		/// </summary>
		public int InBufferSize { get { return mChannelDescriptor.InBufferSize; } }

		/// <summary>
		/// Maximum outbound message data size of a module (e.g. maximum buffer size of the module).
		/// </summary>
		public int OutBufferSize { get { return mChannelDescriptor.OutBufferSize; } }

		/// <summary>
		/// Amount of available data or messages ready to read
		/// </summary>
		public int AvailableMessages { get { return this.IsOpen ? mCommunicationUnit.AvailableMessages : 0; } }
	}
}
