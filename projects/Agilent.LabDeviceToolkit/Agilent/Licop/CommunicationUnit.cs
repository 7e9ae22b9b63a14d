using System;
using System.Text;

namespace Agilent.Licop {
    /// <summary>
    /// Handles incoming and outgoing messages for
    /// a particular module and communication channel.
    /// </summary>
    internal class CommunicationUnit : IDisposable {
        /// <summary>
        /// Value used to signal state changes.
        /// </summary>
        private const byte DEVICE_TRIGGERS = 0xFF;

        /// <summary>
        /// If true, this object has been disposed.
        /// </summary>
        private bool mDisposed;

        /// <summary>
        /// Socket number assigned by the module.
        /// </summary>
        private ushort mSocket;

        /// <summary>
        /// Used to send messages to the communication unit.
        /// </summary>
        private ProtocolHandler mProtocolHandler;

        /// <summary>
        /// Module descriptor.
        /// </summary>
        private ModuleDescriptor mModule;

        /// <summary>
        /// Channel descriptor.
        /// </summary>
        private ChannelDescriptor mChannel;

        /// <summary>
        /// Messages available on the channel.
        /// </summary>
        private WaitQueue<byte[]> mReadQueue;

        /// <summary>
        /// Send-triggers available to the client.
        /// </summary>
        private WaitQueue<byte> mTriggerQueue;

        /// <summary>
        /// Number of messages the module can send
        /// without receiving a new send-trigger.
        /// </summary>
        private int mReadTriggers;

        /// <summary>
        /// Number of messages the client can send
        /// without receiving a new send-trigger.
        /// </summary>
        private int mWriteTriggers;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationUnit"/> class.
        /// Provides a client interface for bidirectional communication with
        /// a LC instrument.
        /// </summary>
        /// <param name="handler">Protocol handler to interface communication.</param>
        /// <param name="module">Module descriptor.</param>
        /// <param name="channel">Channel descriptor.</param>
        /// <param name="socket">Socket number to use.</param>
        public CommunicationUnit(ProtocolHandler handler, ModuleDescriptor module, ChannelDescriptor channel, ushort socket) {
            // Both queues stay null until Initialize runs. Read, Write, AddTrigger, AddMessage and
            // ClearMessages on a capable channel need Initialize to have run first.
            mProtocolHandler = handler;
            mSocket = socket;
            mModule = module;
            mChannel = channel;
            mReadQueue = null;
            mTriggerQueue = null;
            mReadTriggers = 0;
            mWriteTriggers = 0;
            mDisposed = false;
        }

        /// <summary>
        /// When overridden in a derived class, initializes the
        /// communication channel.
        /// </summary>
        public virtual void Initialize() {
            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Enable reading if required.
            if(mChannel.CanRead) {
                // The queue is created before the trigger is sent, because AddMessage enqueues
                // into it as soon as the module starts sending.
                mReadQueue = new WaitQueue<byte[]>();
                // This grants the module 255 messages of credit. AddMessage counts it down by one
                // per arriving message and sends a new grant when it reaches zero.
                mProtocolHandler.SendTrigger(mSocket, DEVICE_TRIGGERS);
                mReadTriggers = DEVICE_TRIGGERS;

                // Log the internal trigger event packet.
                Logging.LogLevel level = IsControl ? Logging.LogLevel.Information : Logging.LogLevel.Verbose;
                // Traffic to a LICOP control unit is logged at Information; other modules are
                // logged at Verbose.
                Logging.Logbook.Write(Logging.LogCategory.Trigger, level, "--> {0}:{1} (0x{2:X4}): Sent {3} trigger(s).", Module.Identifier, Channel.Name, mSocket, DEVICE_TRIGGERS);
            }

            // Enable writing if required.
            if(mChannel.CanWrite) {
                mTriggerQueue = new WaitQueue<byte>();
                // The client starts with one credit, so the first Write goes out without waiting.
                // Later writes wait for credits delivered through AddTrigger.
                mWriteTriggers = 1;
            }
        }
        #region read

        /// <summary>
        /// When overridden in a derived class, reads available
        /// data from the communication channel.
        /// Blocks until at least one message is available on
        /// the channel or the timeout expires.
        /// </summary>
        /// <param name="buffer">Buffer to read to.</param>
        /// <param name="timeout">Media access timeout in milliseconds.</param>
        /// <exception cref="System.ObjectDisposedException">Communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">Channel does not support reading.</exception>
        /// <exception cref="System.TimeoutException">Timeout waiting for data to arrive.</exception>
        public virtual void Read(out byte[] buffer, int timeout) {
            Read(out buffer, TimeSpan.FromMilliseconds(timeout));
        }

        /// <summary>
        /// When overridden in a derived class, reads available
        /// data from the communication channel.
        /// Blocks until at least one message is available on
        /// the channel or the timeout expires.
        /// </summary>
        /// <param name="buffer">Buffer to read to.</param>
        /// <param name="timeout">Media access timeout.</param>
        /// <exception cref="System.ObjectDisposedException">Communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">Channel does not support reading.</exception>
        /// <exception cref="System.TimeoutException">Timeout waiting for data to arrive.</exception>
        public virtual void Read(out byte[] buffer, TimeSpan timeout) {
            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Make sure reading is supported.
            if(!mChannel.CanRead)
                throw new NotSupportedException("The channel does not support reading.");

            // Wait for a message to become available.
            WaitResult result = mReadQueue.WaitForItem(out buffer, timeout);
            // On Success, buffer holds the dequeued message and the read credit was already
            // counted in AddMessage.
            switch(result) {
                case WaitResult.Success:
                    // Log the received data.
                    if(Module.Type != "LICOP") {
                        // ASCII payloads are logged as UTF-8 text and binary payloads as bytes.
                        // Only MO and LD are raised to Information. Control-unit traffic is not
                        // logged here.
                        if(mChannel.Format == DataFormat.ASCII)
                            if(mChannel.Name == "MO")
                                Logging.Logbook.Write(Logging.LogCategory.Appdata, Logging.LogLevel.Information, "<-- {0}:{1} (0x{2:X4}): {3}", Module.Identifier, mChannel.Name, mSocket, Encoding.UTF8.GetString(buffer));
                            else
                                Logging.Logbook.Write(Logging.LogCategory.Appdata, Logging.LogLevel.Verbose, "<-- {0}:{1} (0x{2:X4}): {3}", Module.Identifier, mChannel.Name, mSocket, Encoding.UTF8.GetString(buffer));
                        else
                            if(mChannel.Name == "LD")
                            Logging.Logbook.WriteBinary(Logging.LogCategory.Rawdata, Logging.LogLevel.Information, buffer, buffer.Length, "<-- {0}:{1} (0x{2:X4})", Module.Identifier, mChannel.Name, mSocket);
                        else
                            Logging.Logbook.WriteBinary(Logging.LogCategory.Rawdata, Logging.LogLevel.Verbose, buffer, buffer.Length, "<-- {0}:{1} (0x{2:X4})", Module.Identifier, mChannel.Name, mSocket);
                    }
                    break;
                // Timeout expired.
                case WaitResult.Timeout:
                    // A timeout leaves the queue untouched, so the caller can simply retry.
                    throw new TimeoutException("The attempt to read from the channel timed out.");
                // Communication unit is being disposed.
                case WaitResult.Abort:
                    // Abort is what Dispose produces for a reader blocked in WaitForItem, so it is
                    // reported as disposal.
                    throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// When overridden in a derived class, reads available
        /// data from the communication channel.
        /// Blocks until at least one message is available on
        /// the channel or the default timeout expires.
        /// </summary>
        /// <param name="buffer">Buffer to read to.</param>
        /// <exception cref="System.ObjectDisposedException">Communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">Channel does not support reading.</exception>
        /// <exception cref="System.TimeoutException">Timeout waiting for data to arrive.</exception>
        public virtual void Read(out byte[] buffer) {
            // The default timeout is 30000 ms, which is 30 seconds.
            Read(out buffer, Protocol.READ_TIMEOUT);
        }
        #endregion

        #region write

        /// <summary>
        /// When overridden in a derived class, writes data
        /// to the communication channel using data from the buffer,
        /// or blocks until data from the buffer can be sent.
        /// </summary>
        /// <param name="buffer">The buffer holding the data to write to the module.</param>
        /// <param name="length">The number of bytes to write to the module from buffer.</param>
        /// <param name="timeout">Media access timeout in milliseconds.</param>
        /// <exception cref="ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="NotSupportedException">The channel does not support writing.</exception>
        /// <exception cref="ArgumentNullException">The buffer is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <i>length</i> specified a value that is larger than the size of <i>buffer</i> or that is zero (0).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <i>timeout</i> specified a value that is less than zero (0).</exception>
        public virtual void Write(byte[] buffer, int length, int timeout) {
            Write(buffer, length, TimeSpan.FromMilliseconds(timeout));
        }

        /// <summary>
        /// When overridden in a derived class, writes data
        /// to the communication channel using data from the buffer,
        /// or blocks until data from the buffer can be sent.
        /// </summary>
        /// <param name="buffer">The buffer holding the data to write to the module.</param>
        /// <param name="length">The number of bytes to write to the module from buffer.</param>
        /// <param name="timeout">Media access timeout.</param>
        /// <exception cref="ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="NotSupportedException">The channel does not support writing.</exception>
        /// <exception cref="ArgumentNullException">The buffer is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <i>length</i> specified a value that is larger than the size of <i>buffer</i> or that is zero (0).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <i>timeout</i> specified a value that is less than zero (0).</exception>
        public virtual void Write(byte[] buffer, int length, TimeSpan timeout) {
            // Make sure buffer, length, and timeout are valid.
            if(buffer == null)
                throw new ArgumentNullException("buffer");
            // A length shorter than the buffer is allowed, and only the first length bytes are
            // sent. A zero length is rejected.
            if(length == 0 || length > buffer.Length)
                throw new ArgumentOutOfRangeException("length");
            // A zero timeout is accepted and only matters when no credit is left.
            if(timeout.TotalMilliseconds < 0)
                throw new ArgumentOutOfRangeException("timeout");

            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Make sure writing is supported.
            if(!mChannel.CanWrite)
                throw new NotSupportedException("The channel does not support writing.");

            // If no write triggers are available, wait in the trigger queue
            // for new triggers to become available.
            if(mWriteTriggers == 0) {
                byte trigger;
                // The cast truncates fractional milliseconds; for example, 2.9 ms waits 2 ms.
                WaitResult result = mTriggerQueue.WaitForItem(out trigger, (int)timeout.TotalMilliseconds);
                switch(result) {
                    case WaitResult.Success:
                        // One queued item carries a whole count. A trigger item of 5 covers this
                        // write and four more without waiting. Triggers queued while credit
                        // remains are not drawn until the count is back at zero.
                        mWriteTriggers += trigger;
                        break;
                    case WaitResult.Timeout:
                        throw new TimeoutException("The attempt to write to the channel timed out.");
                    case WaitResult.Abort:
                        throw new ObjectDisposedException(GetType().FullName);
                }
            }

            // Write the message to the communication queue and decrement
            // the number of write triggers.
            mWriteTriggers--;
            // The credit is spent before sending and is not restored when SendMessage returns
            // false. A false return is treated as the handler being gone.
            if(mProtocolHandler.SendMessage(mSocket, buffer, length)) {
                // Log the sent data.
                if(Module.Type != "LICOP") {
                    if(mChannel.Format == DataFormat.ASCII)
                        if(mChannel.Name == "MO")
                            Logging.Logbook.Write(Logging.LogCategory.Appdata, Logging.LogLevel.Information, "--> {0}:{1} (0x{2:X4}): {3}", Module.Identifier, mChannel.Name, mSocket, Encoding.UTF8.GetString(buffer));
                        else
                            Logging.Logbook.Write(Logging.LogCategory.Appdata, Logging.LogLevel.Verbose, "--> {0}:{1} (0x{2:X4}): {3}", Module.Identifier, mChannel.Name, mSocket, Encoding.UTF8.GetString(buffer));
                    else
                        if(mChannel.Name == "LD")
                        Logging.Logbook.WriteBinary(Logging.LogCategory.Rawdata, Logging.LogLevel.Information, buffer, length, "--> {0}:{1} (0x{2:X4})", Module.Identifier, mChannel.Name, mSocket);
                    else
                        Logging.Logbook.WriteBinary(Logging.LogCategory.Rawdata, Logging.LogLevel.Verbose, buffer, length, "--> {0}:{1} (0x{2:X4})", Module.Identifier, mChannel.Name, mSocket);
                }
            } else {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// When overridden in a derived class, writes data
        /// to the communication channel using data from the buffer,
        /// or blocks until data from the buffer can be sent.
        /// </summary>
        /// <param name="buffer">The buffer holding the data to write to the module.</param>
        /// <param name="length">The number of bytes to write to the module from buffer.</param>
        /// <exception cref="ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="NotSupportedException">The channel does not support writing.</exception>
        /// <exception cref="ArgumentNullException">The buffer is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <i>length</i> specified a value that is larger than the size of <i>buffer</i> or that is zero (0).</exception>
        public virtual void Write(byte[] buffer, int length) {
            Write(buffer, length, Protocol.WRITE_TIMEOUT);
        }

        /// <summary>
        /// When overridden in a derived class, writes data
        /// to the communication channel using data from the buffer,
        /// or blocks until data from the buffer can be sent.
        /// </summary>
        /// <param name="buffer">The buffer holding the data to write to the module.</param>
        /// <exception cref="ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="NotSupportedException">The channel does not support writing.</exception>
        /// <exception cref="ArgumentNullException">The buffer is a null reference (Nothing in Visual Basic).</exception>
        public virtual void Write(byte[] buffer) {
            if(buffer == null)
                throw new ArgumentNullException("buffer");
            // An empty array reaches the length check and fails with ArgumentOutOfRangeException.
            Write(buffer, buffer.Length, Protocol.WRITE_TIMEOUT);
        }
        #endregion

        /// <summary>
        /// When overridden in a derived class, adds send-triggers
        /// to the communication unit.
        /// </summary>
        /// <param name="triggers">Number of triggers to add.</param>
        /// <exception cref="System.ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">The channel does not support writing.</exception>
        public virtual void AddTrigger(byte triggers) {
            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Make sure writing is supported.
            if(!mChannel.CanWrite)
                throw new NotSupportedException("The channel does not support writing.");

            // Add the triggers to the trigger queue.
            mTriggerQueue.AddItem(triggers);

            // Log the received trigger event packet.
            Logging.LogLevel level = IsControl ? Logging.LogLevel.Information : Logging.LogLevel.Verbose;
            // The log level follows the same control-unit rule as the sent triggers.
            Logging.Logbook.Write(Logging.LogCategory.Trigger, level, "<-- {0}:{1} (0x{2:X4}): Received {3} trigger(s).", Module.Identifier, Channel.Name, mSocket, triggers);
        }

        /// <summary>
        /// When overridden in a derived class, adds data to
        /// the communication channel and sends a new internal
        /// send-trigger.
        /// </summary>
        /// <param name="buffer">Message buffer.</param>
        /// <exception cref="System.ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">The channel does not support reading.</exception>
        public virtual void AddMessage(byte[] buffer) {
            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Make sure reading is supported.
            if(!mChannel.CanRead)
                throw new NotSupportedException("The channel does not support reading.");

            // Add the message to the queue.
            mReadQueue.AddItem(buffer);

            // Signal internal trigger if enough messages have been read.
            if(--mReadTriggers == 0) {
                // Credits are counted on arrival, not when Read consumes them. The module is
                // re-granted 255 after every 255 messages even if the client has not read any, so
                // the read queue can hold more than 255. Example: 255 after Initialize, 0 at the
                // 255th message, then back to 255.
                mProtocolHandler.SendTrigger(mSocket, DEVICE_TRIGGERS);
                mReadTriggers += DEVICE_TRIGGERS;

                // Log the internal trigger event packet.
                Logging.LogLevel level = IsControl ? Logging.LogLevel.Information : Logging.LogLevel.Verbose;
                Logging.Logbook.Write(Logging.LogCategory.Trigger, level, "--> {0}:{1} (0x{2:X4}): Sent {3} trigger(s).", Module.Identifier, Channel.Name, mSocket, DEVICE_TRIGGERS);
            }
        }

        /// <summary>
        /// When overridden in a derived class, removes all unread
        /// messages from the communication unit.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The communication unit has been disposed.</exception>
        /// <exception cref="System.NotSupportedException">The channel does not support reading.</exception>
        public virtual void ClearMessages() {
            // Make sure unit has not been disposed.
            if(mDisposed)
                throw new ObjectDisposedException(GetType().FullName);

            // Make sure reading is supported.
            if(!mChannel.CanRead)
                throw new NotSupportedException("The channel does not support reading.");

            // Clear the read queue.
            mReadQueue.Clear();
        }
        #region IDisposable interface

        /// <summary>
        /// Disposes the communication unit.
        /// </summary>
        public void Dispose() {
            // Dispose runs only the managed path here; there is no finalizer calling
            // Dispose(false).
            Dispose(true);
        }

        /// <summary>
        /// Disposes the communication unit.
        /// </summary>
        /// <param name="disposing">True to dispose of managed resources and releases all unmanaged resouces.</param>
        protected virtual void Dispose(bool disposing) {
            // Repeated calls are no-ops once mDisposed is set.
            if(!mDisposed) {
                if(disposing) {
                    // Clear and release read queue.
                    if(mReadQueue != null) {
                        // Log the amount of messages discarded by the dispose call.
                        if(mReadQueue.Count > 0) {
                            // The count is taken before Abort, while the pending messages are
                            // still queued.
                            Logging.Logbook.Write(Logging.LogCategory.Protocol, Logging.LogLevel.Information, "Discarded {0} pending message(s) for channel {1}.", mReadQueue.Count, ToString());
                        }
                        // Aborting wakes any blocked Read or Write, which then throws
                        // ObjectDisposedException.
                        mReadQueue.Abort();
                    }

                    // Clear and release write queue.
                    if(mTriggerQueue != null)
                        mTriggerQueue.Abort();
                }

                // Indicate that the object has been disposed.
                mDisposed = true;
            }
        }

        /// <summary>
        /// Converts the CommunicationUnit object to its equivalent 
        /// string representation.
        /// </summary>
        /// <returns>String that represents the communication unit.</returns>
        public override string ToString() {
            // For example, socket 42 on channel MO gives "TYPE:SERIAL:MO (0x002A)".
            return string.Format("{0}:{1} (0x{2:X4})", Module.Identifier, Channel.Name, Socket);
        }
        #endregion

        /// <summary>
        /// Gets the module descriptor.
        /// </summary>
        public ModuleDescriptor Module {
            get { return mModule; }
        }

        /// <summary>
        /// Gets the channel descriptor.
        /// </summary>
        public ChannelDescriptor Channel {
            get { return mChannel; }
        }

        /// <summary>
        /// Gets the socket number assigned by the module to
        /// this communication unit.
        /// </summary>
        public ushort Socket {
            get { return mSocket; }
        }

        /// <summary>
        /// Gets a value indicating whether the communication
        /// unit has been disposed.
        /// </summary>
        public bool IsDisposed {
            get { return mDisposed; }
        }

        /// <summary>
        /// Gets a value indicating whether the module type
        /// is a LICOP instance.
        /// </summary>
        public bool IsControl {
            // This is an exact, case-sensitive comparison with the type string.
            get { return mModule.Type == "LICOP"; }
        }

        /// <summary>
        /// Gets the amount of messages available for reading.
        /// </summary>
        public int AvailableMessages {
            // Returns 0 for write-only channels and before Initialize has created the queue.
            get {
                if(mReadQueue != null)
                    return mReadQueue.Count;
                return 0;
            }
        }
    }
}
