using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.BZip2
{
	/// <summary>
	/// An example class to demonstrate compression and decompression of BZip2 streams.
	/// You should replace the default values with ones valid for your application.
	/// Despite the title of this class, you can use this for decompressing BZip2 files.
	/// </summary>
	public static class BZip2
	{
		/// <summary>
		/// Decompress the <paramref name="inStream">input</paramref> writing 
		/// uncompressed data to the <paramref name="outStream">output stream</paramref>
		/// </summary>
		/// <param name="inStream">The readable stream containing data to decompress.</param>
		/// <param name="outStream">The output stream to receive the decompressed data.</param>
		/// <param name="isStreamOwner">Both streams are closed on completion if true.</param>
		public static void Decompress(Stream inStream, Stream outStream, bool isStreamOwner)
		{
            if ((inStream == null) || (outStream == null))
            {
                throw new Exception("Null Stream");
            }
		    try {
			    using (BZip2InputStream bzipInput = new BZip2InputStream(inStream)) {
				    // With isStreamOwner true, disposing bzipInput also closes inStream.
				    bzipInput.IsStreamOwner = isStreamOwner;
				    // Copies through a 4096-byte buffer until the input ends.
				    StreamUtils.Copy(bzipInput, outStream, new byte[4096]);
			    }
		    } finally {
			    // Runs even when decompression throws, so an owned output stream is closed on
			    // failure too.
			    if (isStreamOwner) {
				    // outStream is closed by the caller too and Close is an idempotent operation.
				    outStream.Close();
			    }
            }
		}
		
		/// <summary>
		/// Compress the <paramref name="inStream">input stream</paramref> sending 
		/// result data to <paramref name="outStream">output stream</paramref>
		/// </summary>
		/// <param name="inStream">The readable stream to compress.</param>
		/// <param name="outStream">The output stream to receive the compressed data.</param>
		/// <param name="isStreamOwner">Both streams are closed on completion if true.</param>
		/// <param name="level">Block size acts as compression level (1 to 9) with 1 giving 
		/// the lowest compression and 9 the highest.</param>
		public static void Compress(Stream inStream, Stream outStream, bool isStreamOwner, int level)
		{
            if ((inStream == null) || (outStream == null))
            {
                throw new Exception("Null Stream");
            }
    		try {
			    // level sets the block size, 1 to 9.
			    using (BZip2OutputStream bzipOutput = new BZip2OutputStream(outStream, level)) {
				    // When isStreamOwner is true, disposing bzipOutput flushes and closes
				    // outStream; when false, outStream stays open for the caller.
				    bzipOutput.IsStreamOwner = isStreamOwner;
				    StreamUtils.Copy(inStream, bzipOutput, new byte[4096]);
			    }
		    } finally {
			    // Closes an owned input even if compression throws.
			    if (isStreamOwner) {
				    inStream.Close();
			    }
            }
		}
	}
}
