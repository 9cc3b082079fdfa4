namespace ShareConfigData
{
	/// <summary>
	/// The result kinds of the client to game server (CG) packets that NetReqPacket and NetResPacket carry.
	/// </summary>
	public enum CGResultEnum
	{
	}
}
