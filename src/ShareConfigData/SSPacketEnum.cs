namespace ShareConfigData
{
	/// <summary>
	/// The packet kinds of the server to server (SS) packets that NetReqPacket and NetResPacket carry.
	/// </summary>
	public enum SSPacketEnum
	{
	}
}
