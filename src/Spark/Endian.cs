namespace Spark
{
	/// <summary>
	/// The byte order a ByteArray reads and writes its numbers in.
	/// </summary>
	public enum Endian
	{
		BIG_ENDIAN,
		LITTLE_ENDIAN
	}
}
