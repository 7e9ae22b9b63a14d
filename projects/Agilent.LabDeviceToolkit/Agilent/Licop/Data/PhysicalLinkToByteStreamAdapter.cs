using System;
using System.IO;
using Agilent.Licop;

namespace Agilent.Licop.Data
{
    /// <summary>
    /// PhysicalLinkToByteStreamAdapter extends the <see cref="IPollableStream"/> interface
    /// and makes Stream classes pollable ( e.g. can be shared with multiple channels )
    /// </summary>
    /// <remarks>
    /// When LICOP is able to receive or create a stream, it will the implicity transform
    /// the stream into a 'PhysicalLink", which internally means it has the 'Poll' method
    /// that can check if LICOP can read more from the client, The  PhysicalLinkToByteStreamAdapter
    /// class is a wrapper that allows a LICOP PhysicalLink to act like a Stream pretty much
    /// transparently
    /// </remarks>
	public class PhysicalLinkToByteStreamAdapter : IPollableStream
	{
		/// <summary>
		/// Reads, writes, timeouts and polls all go straight to this link. The adapter keeps no
		/// buffer and no position.
		/// </summary>
		private IPhysicalLink link;

		/// <summary>
		/// The constructor is internal, so only the library can wrap a link.
		/// </summary>
		internal PhysicalLinkToByteStreamAdapter( IPhysicalLink link )
		{
			this.link = link;
		}

		/// <summary>
		/// Returns true when the stream is capable of Reading
		/// </summary>
		/// <remarks>
		/// This will always return true.
		/// </remarks>
		public override bool CanRead { get { return true; } }

		/// <summary>
		/// Returns true when the stream supports seeking.
		/// </summary>
		public override bool CanSeek { get { return false; } }

		/// <summary>
		/// Returns true when the stream is capable of Writing
		/// </summary>
		/// <remarks>
		/// This will always return true
		/// </remarks>
		public override bool CanWrite { get { return true; } }

		/// <summary>
		/// Flushes the data to the underlying store.
		/// </summary>
		public override void Flush()
		{
			// Writes go straight to the link without buffering, so there is nothing to flush.
		}

		/// <summary>
		/// Retrieves the length of the stream.
		/// </summary>
		public override long Length { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Gets or sets the current position of the stream.
		/// </summary>
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException("You can´t change position on a continious Stream!"); } }

		/// <summary>
		/// Reads a sequence of bytes form the stream.
		/// </summary>
		/// <param name="buffer">The buffer to read into.</param>
		/// <param name="offset">The byte offset to start reading from the stream.</param>
		/// <param name="count">The total number of bytes to read.</param>
		/// <returns>The number of bytes read.</returns>
		public override int Read( byte [] buffer,int offset,int count )
		{
			// This returns whatever the link delivers, which can be fewer than count bytes.
			return link.Receive( buffer,offset,count );
		}

		/// <summary>
		/// Sets the current position of the stream to the given value.
		/// </summary>
		/// <param name="offset">The offset from the origin.</param>
		/// <param name="origin">The origin of the seek reference point.</param>
		/// <returns>The new position in the stream.</returns>
		public override long Seek( long offset,SeekOrigin origin )
		{
			throw new NotSupportedException( "You are not allowed to seek on this stream!" );
		}

		/// <summary>
		/// Sets the length of the stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength( long value )
		{
			throw new NotSupportedException( "You can´t set the Lentgh of a continous Stream!" );
		}

		/// <summary>
		/// Writes a sequence of bytes to the stream.
		/// </summary>
		/// <param name="buffer">The byte sequence to write.</param>
		/// <param name="offset">The byte offset to write in the stream</param>
		/// <param name="count">The number of bytes to write.</param>
		public override void Write( byte [] buffer,int offset,int count )
		{
			// Writes go straight to the link without buffering.
			link.Send( buffer,offset,count );
		}


		/// <summary>
		/// These are the link's own settings, so changing them here changes them for every user of
		/// the link.
		/// </summary>
		public override int ReadTimeout { get { return link.ReceiveTimeout; } set { link.ReceiveTimeout = value; } }
		public override int WriteTimeout { get { return link.SendTimeout; } set { link.SendTimeout = value; } }

		/// <summary>
		/// Polling lets several channels share the stream by checking for pending data before a
		/// Read that would otherwise block.
		/// </summary>
		public override bool Poll( int timeout )
		{
			return link.Poll( timeout );
		}
	}
}
