namespace Spark
{
	/// <summary>
	/// The compression formats a ByteArray can undo.
	/// </summary>
	public static class Compression
	{
		public enum Algorithm
		{
			/// <summary>zlib (RFC 1950): a deflate stream with its header and checksum.</summary>
			ZLIB
		}
	}
}
