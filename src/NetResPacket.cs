using System;
using ShareConfigData;

// 1. Client -> Server
// 2. Server -> DB
// 3. DB -> Server
// 4. Server -> Client

public class NetResPacket {

	/// <summary>
	/// Defaults to 1, so a response reads as the first stage of the flow below unless set.
	/// </summary>
	public Int32 packetType = 1;
	/// <summary>
	/// Lets a response be matched to its request.
	/// </summary>
	public Int32 packetIndex;
	
	public SSPacketEnum SSPacket;
	public SSQueryEnum SSQuery;
	public SSResultEnum SSResult;

	public CGPacketEnum CGPacket;
	public CGQueryEnum CGQuery;
	public CGResultEnum CGResult;

}
