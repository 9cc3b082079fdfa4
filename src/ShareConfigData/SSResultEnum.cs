namespace ShareConfigData
{
	/// <summary>
	/// The result kinds of the server to server (SS) packets that NetReqPacket and NetResPacket carry.
	/// </summary>
	public enum SSResultEnum
	{
	}
}
