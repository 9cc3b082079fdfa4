namespace ShareConfigData
{
	/// <summary>
	/// The query kinds of the server to server (SS) packets that NetReqPacket and NetResPacket carry.
	/// </summary>
	public enum SSQueryEnum
	{
	}
}
