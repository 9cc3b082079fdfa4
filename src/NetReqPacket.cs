/*
 * Request packet: a type number plus paired packet, query and result enums.
 */
using ShareConfigData;

public class NetReqPacket {

	public int packetType;
	
	public SSPacketEnum SSPacket;
	public SSQueryEnum SSQuery;
	public SSResultEnum SSResult;

	public CGPacketEnum CGPacket;
	public CGQueryEnum CGQuery;
	public CGResultEnum CGResult;
}
