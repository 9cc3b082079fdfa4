/*
 * Maintains a TCP game connection that frames, encrypts and sends opcode-tagged text or JSON
 * requests, and reassembles, decrypts, optionally inflates and parses incoming frames into
 * Hashtables. Socket events drive the flow: a successful connect sends a login, and a successful
 * login reply installs the key ids and starts a self-rescheduling ping loop whose reply timeout
 * closes the socket. Decoded messages pass through processData, which consumes pings and routes
 * the rest to the Lua and C# delegates. Close and connect failure send those delegates an op -1
 * table directly. The key ids, ping delta and partial-frame buffers are shared by the send and
 * receive paths.
 */
using System;
using System.Collections;
using UnityEngine;
namespace Spark{
	[SLua.CustomLuaClassAttribute]
	public class Connection: EventDispatcher {
		public const uint C_PING = 0x01;
		//服务
		public const uint S_PING = 0x02;
		public const uint C_LOGIN = 0x05;
		//登录认证
		public const uint S_LOGIN = 0x06;
		public const uint S_LOGOUT = 0x07;
		public const uint C_CHAT = 0x0a;
		public const uint S_CHAT = 0x0b;
		public const uint C_RELAY = 0x11;
		public const uint S_RELAY = 0x12;
		public const uint S_INDULGE = 0x0d;
		//通信
		public const uint C_REQUEST = 0x65;
		//Client Request Act 客户端请求业务层通用协议
		public const uint S_REQUEST = 0x66;
		//Server Response Act 业务层通用响应
		public const uint S_COMMON = 0x68;
		//Common Client Act 服务器直接推送数据
		
		public const uint STATUS_CLOSED = 0; // 连接已关闭
		public const uint STATUS_CONNECTED = 1; // 已和服务器连接，未认证
		public const uint STATUS_AUTH = 2; // 已认证连接
		public const uint STATUS_AUTH_FAILED = 3; // 认证失败
		
		/// <summary>
		/// Milliseconds between pings once authenticated: 10000.
		/// </summary>
		private const uint HEARD_BEAT_TIMEOUT = 1000 * 10;
		
		
		private const string CRYPT_KEY = "CRYPT_KEY_PLACEHOLDER";
		
		/// <summary>
		/// Both key ids are replaced by the crykey and crykeyc values of the login reply.
		/// </summary>
		private uint decryptKeyId = 1;
		private uint cryptKeyId = 11;
		public static Connection instance;
		
		
		/// <summary>
		/// Set by each ping and added to cryptKeyId for packets encrypted afterwards; zero until
		/// the first ping.
		/// </summary>
		private uint cryptDelta;
		
		
		private bool loggableJudged = false;
	
		
		
		
		
		private bool cryptEnabled = true;
		private Hashtable lockedActDict = new Hashtable();
		private TCPSocket socket;
		/// <summary>
		/// -1 matches no STATUS constant, so connect() will open a socket and alertClosed() does
		/// not report closed.
		/// </summary>
		private int _status = -1;
		private string _host = CommConfig.SocketIP;
		private int _port = CommConfig.SocketPort;
		private bool logined = true;
		
		private float lastInaction = 0;
		/// <summary>
		/// Collects fragment payloads (channel bit 2) until a frame with bit 4 completes them.
		/// </summary>
		private ByteArray buffer = new ByteArray();
		private ByteArray packet = new ByteArray();
		/// <summary>
		/// Carries bytes of an incomplete frame between socket DATA events.
		/// </summary>
		private ByteArray tempByteArray = new ByteArray();
		private float _timeOffset;
		private int _openServerTime;
		private int _serverTime;
		private int now;

		/// <summary>
		/// Makes this the static instance, so the most recently constructed connection is the one
		/// exposed.
		/// </summary>
		public Connection() {
			now = 0;
			socket = new TCPSocket();
			socket.AddEventListener(SocketEvent.CONNECT_SUCCESS,onSocketConnect);
			socket.AddEventListener(SocketEvent.CLOSE,onSocketClose);
			socket.AddEventListener(SocketEvent.DATA,receivePacket);
			socket.AddEventListener(SocketEvent.CONNECT_FAILED, onSocketConnectFail);
			
			instance = this;
		}
	

		public int Port {
			get{ return _port ;}
			set{ _port  = value ;}
		}
		public string Host {
			get{ return _host ;}
			set{ _host  = value ;}
		}
		public string getHost(){
			return _host ;
		}
		public int getPort() {
			return _port ;
		}

		public int getStatus() {
			return _status;
		}
		public void setOpenServerTime(int time) {
			_openServerTime = time;
		}
		public int getOpenServerTime() {
			return _openServerTime;
		}
		public int getNow() {
			return 0;
		}

		public void setNow() {
			_serverTime = now;
		}

		private void setStatus(int status) {
			if (_status != status) {
				_status = status;
			}
		}

		public delegate void SocketVoidDelegate(Hashtable data);

		public SocketVoidDelegate luaProcessData = null; //lua层
		public SocketVoidDelegate csProcessData = null;
		
		public string userid;
		
		/// <summary>
		/// Feeds an already decoded table to processData, skipping framing, decryption and parsing.
		/// </summary>
		public void simReceivePacket(Hashtable data) {
			processData(data);
		}
		public void connect() {
			// The initial -1, STATUS_CLOSED and STATUS_AUTH_FAILED all start a new connection.
			if (getStatus() != STATUS_CONNECTED && getStatus() != STATUS_AUTH) {
				socket.Connect(_host, _port);
			}
		}

		public void disconnect() {
			Debug.Log("CS:disconnect~~~~");
			// With both delegates cleared before Close, the op -1 table from onSocketClose reaches
			// no handler unless one is set again first.
			if(luaProcessData != null){
				luaProcessData = null;//自己引用置空
			}
			//非Lua环境下，设置为空
			if(csProcessData != null)
			{
				csProcessData = null;
			}
			socket.Close();
		}

		/// <summary>
		/// Body length from the current frame header; 0 means the next bytes begin a new header.
		/// </summary>
		private int packetSize = 0;

		/// <summary>
		/// Set when a ping goes out and cleared by any incoming data; pingHandler closes the socket
		/// if it is still set.
		/// </summary>
		public bool bPinging = false;

		/// <summary>
		/// Frame is a 2-byte big-endian body length, then the body: a 2-byte opcode and each
		/// argument via WriteUTF. cryptPacket skips the first two bytes and keeps the size, so the
		/// opcode stays plain and the length still matches.
		/// </summary>
		public void sendText(uint op, params string[] args) {
			if (alertClosed()) return;
			var opPacket = new ByteArray();
			opPacket.endian = Endian.BIG_ENDIAN;
			var packet = new ByteArray();
			packet.endian = Endian.BIG_ENDIAN;
			opPacket.WriteShort((short)op);
			for(int i = 0;i < args.Length;i++){
				opPacket.WriteUTF(args[i]);
			}
			cryptPacket(opPacket);
			packet.WriteShort((short)opPacket.length);
			packet.WriteBytes(opPacket.GetBytes(), 0, opPacket.length);
			socket.Send(packet.GetBytes(), 0, packet.length);
		}



		/// <summary>
		/// Same framing as sendText with one string holding the JSON of data, or empty for null;
		/// returns false without sending only at STATUS_CLOSED.
		/// </summary>
		public bool send(int op,Hashtable data) {
			if (alertClosed()) return false;
			string strdata = data == null ? string.Empty : JSON.Stringify(data);
			ByteArray opPacket = new ByteArray();
			opPacket.endian = Endian.BIG_ENDIAN;
			opPacket.WriteShort((short)op);
			opPacket.WriteUTF(strdata);
			cryptPacket(opPacket);
			ByteArray packet = new ByteArray();
			packet.endian = Endian.BIG_ENDIAN;
			packet.WriteShort((short)opPacket.length);
			packet.WriteBytes(opPacket.GetBytes(), 0, opPacket.length);
			socket.Send(packet.GetBytes(), 0, packet.length);
			
			return true;
		}

		private void onSocketConnect(SparkEvent evt) {
			Debug.Log ("connect return");
			setStatus((int)STATUS_CONNECTED);
			Debug.Log("DebugLogin Info:" + userid);
			// Sends the host and then userid three times; the reply is handled as S_LOGIN in
			// processData.
			sendText(C_LOGIN, _host, userid, userid, userid);
			
		}
		private void onSocketConnectFail(SparkEvent evt)
		{
			// This op -1 goes straight to the handlers, bypassing the negative-op handling in
			// processData.
			var data = new Hashtable(){{"op",-1}};
			if(luaProcessData != null)
			{
				luaProcessData(data);
			}

			if(csProcessData != null)
			{
				csProcessData(data);
			}
		}
		
		private void onSocketClose(SparkEvent evt) {
			Debug.Log("OnGameworld Socket Close");
			setStatus((int)STATUS_CLOSED);
			alertClosed();
			
			var data = new Hashtable (){ { "op", -1 } };
			if(luaProcessData != null)
			{
				luaProcessData(data);
			}

			if(csProcessData != null)
			{
				csProcessData(data);
			}
			
		}

		private bool alertClosed() {
			if (_status == STATUS_CLOSED) {
				return true;
			}
			return false;
		}

		private void pingHandler() {
			if (bPinging) {
				socket.Close();
			}
		}

		private void receivePacket(SparkEvent e = null) {
			bPinging = false;
			if (e == null) return;
			SocketEvent evt = (SocketEvent) e;
			evt.data.endian = Endian.BIG_ENDIAN;
			receivePacketBytes(evt.data);
		}



		/// <summary>
		/// Leftover bytes from the previous call are prepended, a 2-byte body length is read, and
		/// an incomplete body is parked in tempByteArray for the next DATA event. A complete body
		/// is one channel byte plus packetSize-1 payload bytes.
		/// </summary>
		private void receivePacketBytes(ByteArray data) {
			ByteArray tBytes = new ByteArray();
			if (tempByteArray.length > 0) {
				tBytes.WriteByteArray(tempByteArray);
				tempByteArray.Clear();
			}
			tBytes.WriteByteArray(data);
			tBytes.position = 0;
			tBytes.endian = Endian.BIG_ENDIAN;
			packet.endian = Endian.BIG_ENDIAN;
			buffer.endian = Endian.BIG_ENDIAN;
			if (tBytes.position >= tBytes.length) return;
			if (packetSize == 0) {
				// Fewer than 4 bytes are kept whole for the next call instead of being read as a
				// header.
				if (tBytes.bytesAvailable < 4) {
					tempByteArray.Clear();
					tBytes.ReadByteArray(tempByteArray, 0, tBytes.length);
					return ;
				}
				packetSize = tBytes.ReadShort();
			}
			if (tBytes.bytesAvailable < packetSize) {
				// Rewinding to 0 keeps the header with the parked bytes, so the next call rereads
				// it after packetSize is reset.
				tBytes.position = 0;
				tempByteArray.Clear();
				tBytes.ReadByteArray(tempByteArray, 0, tBytes.length);
				packetSize = 0;
				return ;
			}

			// Channel bits: 1 means zlib-compressed, 2 means a fragment to append to buffer, 4
			// means append and then decrypt and unpack all of buffer. With neither 2 nor 4 the
			// payload is handled alone. For example, channel 5 appends, decrypts and inflates the
			// joined data, while channel 2 only appends.
			uint channel = (uint)tBytes.ReadByte();
			tBytes.ReadByteArray(packet, 0, packetSize - 1);


			if ((channel & (uint)2) > 0 || (channel & (uint)4) > 0) {
				packet.position = 0;
				packet.ReadByteArray(buffer, buffer.length);
			}
			if ((channel & (uint)4) > 0) {
				decryptPacket(buffer);
				unpackPacket(buffer, (channel & (uint)1) != 0? true: false);
				buffer.Clear();
			} else if ((channel & (uint)2) <= 0) {
				decryptPacket(packet);
				unpackPacket(packet, (channel & (uint)1) != 0? true: false);
			}
			packet.Clear();

			ByteArray leftTempByteArray = new ByteArray();
			if (tBytes.length - tBytes.position >= 0) {
				tBytes.ReadByteArray(leftTempByteArray, 0, (int)(tBytes.length - tBytes.position));
			}

			packetSize = 0;
			// Handles any following frames in the same chunk; the recursion ends when the
			// remainder is empty.
			receivePacketBytes(leftTempByteArray);
		}

		/// <summary>
		/// After optional inflation each byte becomes one char, so multi-byte UTF-8 sequences are
		/// not decoded as single characters. A null JSON result is dropped.
		/// </summary>
		private void unpackPacket(ByteArray packet, bool zipped) {
			if(zipped) {
				packet.endian = Endian.BIG_ENDIAN;
				packet.Uncompress(Compression.Algorithm.ZLIB);
			}
			packet.position = 0;
			char[] tChars = new char[packet.length];
			var s = packet.ReadUTFBytes(packet.length);
			for(int i = 0; i < packet.length; i++)
			{
				tChars[i] = (char)packet.GetBytes()[i];
			}
			
			Hashtable data = (Hashtable) JSON.Parse(new string(tChars));
			if (data != null) {
				processData(data);
			}
		}

		/// <summary>
		/// S_PING only updates now from unixtime. S_LOGIN sets the key ids and status, with ret 0
		/// authenticating and starting pings, and the reply is still forwarded.
		/// </summary>
		private void processData(Hashtable data) {
			var opcode = Convert.ToInt32(data["op"]);  
			if (opcode == S_PING) {
				if (data.Contains("unixtime")) now = (int)data["unixtime"];
				return ;
			} else if (opcode == S_LOGIN) {
				decryptKeyId = Convert.ToUInt32(data["crykey"]);
				cryptKeyId = Convert.ToUInt32(data["crykeyc"]);
				
				now = (int)data["unixtime"];
				if ((int)data["ret"] == 0) {
					setStatus((int)STATUS_AUTH);
					sendHeartbeat();
				} else {
					setStatus((int)STATUS_AUTH_FAILED);
				}
			}
			// Negative ops with doError false are not forwarded. retId is ret when ret is at least
			// 100, otherwise -100*op+ret; for example op -3 and ret 5 give 305.
			if ((int)data[("op")] < 0 && !(bool)data["doError"]) {
				var retId = (int)data["ret"] >= 100 ? (int)data["ret"] : -100 * (int)data["op"] + (int)data["ret"];
				if((int)data["ret"] > 100)
				{
					retId = (int)data["ret"];
				}
				string err = String.Format("服务端操作提示编号为【{0}】", retId);
				if (data.Contains("params")) {
					for (int i = 0;i <((ArrayList)data["params"]).Count;i++) {
					}
				}
			} else {
				processResponder(data);
			}
		}
		private void processResponder(Hashtable data) {
			if(luaProcessData != null)
			{
				luaProcessData(data);
			}
			if(csProcessData != null)
			{
				csProcessData(data);
			}
		}

		/// <summary>
		/// Stream bytes are decryptKeyId in little-endian order, each raised by the matching
		/// CRYPT_KEY char. For each odd i the byte is XORed with stream byte (i&gt;&gt;1)%4 and
		/// XORed into byte i-1, and then both have their key chars subtracted. A trailing unpaired
		/// byte only has its key char subtracted. This reverses cryptPacket counted from the
		/// payload start.
		/// </summary>
		private void decryptPacket(ByteArray bytes) {
			if (!cryptEnabled) return ;
			var initArray = new ByteArray();
			initArray.endian = Endian.LITTLE_ENDIAN;
			initArray.WriteInt((int)decryptKeyId);
			initArray.GetBytes() [0] += (byte) CRYPT_KEY.ToCharArray()[0];
			initArray.GetBytes() [1] += (byte) CRYPT_KEY.ToCharArray()[1];
			initArray.GetBytes() [2] += (byte) CRYPT_KEY.ToCharArray()[2];
			initArray.GetBytes() [3] += (byte) CRYPT_KEY.ToCharArray()[3];

			for (int i = 0; i < bytes.length; i++) {
				if (!((i & 1) == 0)) {
					bytes.GetBytes() [i] ^= initArray.GetBytes() [(i >> 1) % 4];
					bytes.GetBytes() [i - 1] ^= bytes.GetBytes() [i];
					bytes.GetBytes() [i - 0] -= (byte) CRYPT_KEY.ToCharArray()[i % CRYPT_KEY.Length];
					bytes.GetBytes() [i - 1] -= (byte) CRYPT_KEY.ToCharArray()[(i - 1) % CRYPT_KEY.Length];
				} else if (i == bytes.length - 1) {
					bytes.GetBytes() [i - 0] -= (byte) CRYPT_KEY.ToCharArray()[i % CRYPT_KEY.Length];
				}
			}
		}

		/// <summary>
		/// Uses cryptKeyId plus cryptDelta. Starting at index 2 keeps the opcode plain, and i-2
		/// plays the role of i in decryptPacket. Each byte gets its key char added; on the second
		/// byte of a pair, the first byte is XORed with it and then it is XORed with a stream byte.
		/// </summary>
		private void cryptPacket(ByteArray bytes) {
			if (!cryptEnabled) return ;
			var initArray = new ByteArray();
			initArray.endian = Endian.LITTLE_ENDIAN;
			initArray.WriteInt((int)(cryptKeyId + cryptDelta));
			initArray.GetBytes() [0] += (byte) CRYPT_KEY.ToCharArray()[0];
			initArray.GetBytes() [1] += (byte) CRYPT_KEY.ToCharArray()[1];
			initArray.GetBytes() [2] += (byte) CRYPT_KEY.ToCharArray()[2];
			initArray.GetBytes() [3] += (byte) CRYPT_KEY.ToCharArray()[3];

			for (int i = 2; i < bytes.length; i++) {
				bytes.GetBytes() [i] += (byte) CRYPT_KEY.ToCharArray()[(i - 2) % CRYPT_KEY.Length];
				if (!(((i - 2) % 2) == 0)) {
					bytes.GetBytes() [i - 1] ^= bytes.GetBytes() [i];
					bytes.GetBytes() [i] ^= initArray.GetBytes() [((i - 2) >> 1) % 4];
				}
			}
		}

		/// <summary>
		/// d runs from 1 to 65536: NextDouble in [0,1) times 65536, plus 1, truncated. cryptDelta
		/// is set after sendText, so the ping uses the previous delta and later packets use d.
		/// Repeats every HEARD_BEAT_TIMEOUT while authenticated.
		/// </summary>
		private void doSendHeartbeat() {
			System.Random rdm = new System.Random();
			uint d = (uint) ((rdm.NextDouble() * Math.Pow(2, 16)) +1);
			sendText(C_PING, d.ToString());
			bPinging = true;
			Scheduler.Timeout(pingHandler, 5 * 1000, true);
			cryptDelta = d;
			if (getStatus() == STATUS_AUTH) Scheduler.Timeout(doSendHeartbeat, (int)HEARD_BEAT_TIMEOUT);
		}

		private void sendHeartbeat() {
			// First ping goes out 10 seconds after a successful login.
			Scheduler.Timeout(doSendHeartbeat, 10 *1000);
		}

		/// <summary>
		/// An act counts as locked while a non-null value is stored for it; unlock removes that
		/// value and returns it, or null.
		/// </summary>
		private bool isLocked(string act) {
			return lockedActDict[act] != null;
		}

		private void Lock(string act, object data) {
			lockedActDict[act] = data;
		}

		private object unlock(string act) {
			object target = lockedActDict[act];
			lockedActDict.Remove(act);
			return target;
		}
	}
}
