namespace ShareConfigData
{
	/// <summary>
	/// The query kinds of the client to game server (CG) packets that NetReqPacket and NetResPacket carry.
	/// </summary>
	public enum CGQueryEnum
	{
	}
}
