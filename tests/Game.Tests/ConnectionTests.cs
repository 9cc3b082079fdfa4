/*
 * Runs Connection against a TcpListener on a loopback port chosen by the system, which is put into
 * CommConfig.SocketPort before the Connection is built. The test plays the server: LogIn accepts
 * the socket, reads the C_LOGIN frame and answers with the login reply that sets both cipher keys;
 * ReadFrame decodes client frames with Decrypt and fromClientKey, and Frame builds server frames
 * with Crypt and toClientKey. Each message the client parses reaches the test through
 * csProcessData, which appends it to received. The ByteArray tests use no socket.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Spark;
using UnityEngine;
using Xunit;

/// <summary>
/// Connection against a small server on 127.0.0.1 that speaks its frames: client frames are
/// [short length][short op][payload crypted from index 2], server frames [short size][byte channel]
/// [payload of size-1 bytes, zlib-compressed when channel &amp; 1, then crypted].
/// </summary>
public class ConnectionTests : EngineTest
{
	/// <summary>
	/// Crypt and Decrypt add or subtract its characters in turn, and Key adds its first four
	/// characters to the key id's bytes.
	/// </summary>
	const string CryptKey = "CRYPT_KEY_PLACEHOLDER";
	/// <summary>
	/// After this reply crykey 77 becomes toClientKey and crykeyc 1234 becomes fromClientKey.
	/// </summary>
	const string LoginAnswer = "{\"op\":6,\"ret\":0,\"crykey\":77,\"crykeyc\":1234,\"unixtime\":1700000000}";

	readonly int savedPort = CommConfig.SocketPort;
	/// <summary>
	/// Port 0 lets the system pick a free port.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly List<Hashtable> received = new List<Hashtable>();
	readonly Connection connection;
	NetworkStream server;
	/// <summary>
	/// Key ids in force before the login reply; the login frame is read with 11 and the reply is
	/// crypted with 1.
	/// </summary>
	int toClientKey = 1;
	int fromClientKey = 11;

	public ConnectionTests()
	{
		listener.Start();
		CommConfig.SocketPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		connection = new Connection();
		connection.userid = "u42";
		connection.csProcessData = received.Add;
	}

	public override void Dispose()
	{
		connection.disconnect();
		server?.Dispose();
		listener.Stop();
		CommConfig.SocketPort = savedPort;
		base.Dispose();
	}

	[Fact]
	public void ConnectLogsInThenTalksBothWays()
	{
		LogIn();
		// The first message is the login reply, op 6.
		Assert.Equal(6, received[0]["op"]);

		// The request goes out as one JSON string, so the first UTF string of the frame is parsed.
		connection.send((int)Connection.C_REQUEST, new Hashtable { { "act", "bag.list" }, { "page", 2 } });
		string[] request = ReadFrame(Connection.C_REQUEST);
		Hashtable sent = (Hashtable)JSON.Parse(request[0]);
		Assert.Equal("bag.list", sent["act"]);
		Assert.Equal(2, sent["page"]);

		// zipped true sets channel 1, so the client must inflate before parsing.
		Write(Frame("{\"op\":104,\"items\":[1,2,3]}", true));
		RunUntil(() => received.Count == 2);
		Assert.Equal(104, received[1]["op"]);
		Assert.Equal(new ArrayList { 1, 2, 3 }, received[1]["items"]);
	}

	[Fact]
	public void AnErrorReplyReachesTheHandlerOnlyWhenItAsksToAndTheRepliesAfterItArrive()
	{
		LogIn();
		// Three frames in one write: the op -3 reply with doError false must not reach the
		// handler, the one with doError true must, and the op 104 frames after both still arrive
		// in order.
		Write(Concat(Frame("{\"op\":-3,\"ret\":5,\"doError\":false,\"params\":[\"7\",\"gold\"]}", false),
			Frame("{\"op\":-3,\"ret\":7,\"doError\":true}", false),
			Frame("{\"op\":104,\"n\":1}", true)));
		Write(Frame("{\"op\":104,\"n\":2}", false));
		RunUntil(() => received.Count == 4);
		Assert.Equal(new object[] { -3, 7, 104, 104 }, new[] { received[1]["op"], received[1]["ret"], received[2]["op"], received[3]["op"] });
		Assert.Equal(2, received[3]["n"]);
	}

	[Fact]
	public void TheHeartbeatIsAnsweredAndChangesTheKey()
	{
		LogIn();
		// The first ping goes 10 s after the login; an answer must come within 5 s.
		Player.Run(610);
		uint delta = uint.Parse(ReadFrame(Connection.C_PING)[0]);
		Assert.True(connection.bPinging);
		// Set before the answer so the assert below shows the answer's unixtime did not change it.
		connection.setOpenServerTime(1600000000);
		Write(Frame("{\"op\":2,\"unixtime\":1700000010}", false));
		RunUntil(() => !connection.bPinging);
		// The ping's unixtime leaves the open-server time as it was set.
		Assert.Equal(1600000000, connection.getOpenServerTime());
		// Still authorised after more frames, so the answer counted.
		Player.Run(320);
		Assert.Equal((int)Connection.STATUS_AUTH, connection.getStatus());

		// After the ping the client crypts with 1234 + delta, so the next request decodes only
		// with that key.
		fromClientKey = 1234 + (int)delta;
		connection.send((int)Connection.C_REQUEST, new Hashtable { { "act", "after.ping" } });
		Assert.Equal("after.ping", ((Hashtable)JSON.Parse(ReadFrame(Connection.C_REQUEST)[0]))["act"]);
	}

	[Fact]
	public void FramesAreCutFromTheStreamHoweverTheReadsSplitThem()
	{
		LogIn();
		byte[] a = Frame("{\"op\":104,\"n\":1}", false);
		byte[] b = Frame("{\"op\":104,\"n\":2}", true);
		byte[] c = Frame("{\"op\":104,\"n\":3}", false);

		// Five bytes hold a's 3-byte head and two payload bytes; ten frames pass and only the
		// login reply has been delivered.
		Write(a[..5]);
		for (int i = 0; i < 10; i++)
		{
			Player.Frame();
			Thread.Sleep(5);
		}
		Assert.Single(received);
		// The rest of a, all of b and the first two bytes of c arrive together.
		Write(Concat(a[5..], b, c[..2]));
		RunUntil(() => received.Count == 3);
		// c's first two bytes are only its size, so c waits for the rest.
		Write(c[2..]);
		RunUntil(() => received.Count == 4);
		Assert.Equal(new object[] { 1, 2, 3 }, new[] { received[1]["n"], received[2]["n"], received[3]["n"] });
	}

	[Fact]
	public void ByteArrayNumbersFollowItsEndian()
	{
		// A new ByteArray writes big-endian: 1 2 3 4; little-endian gives 4 3 2 1, and -2 as a
		// short gives fe ff.
		ByteArray bytes = new ByteArray();
		bytes.WriteInt(0x01020304);
		bytes.endian = Endian.LITTLE_ENDIAN;
		bytes.WriteInt(0x01020304);
		bytes.WriteShort(-2);
		Assert.Equal(new byte[] { 1, 2, 3, 4, 4, 3, 2, 1, 0xfe, 0xff }, bytes.GetBytes()[..bytes.length]);

		bytes.position = 0;
		// Bytes 1, 2 read little-endian give 0x0201; bytes 3, 4 read big-endian give 0x0304; fe ff
		// read big-endian is 0xfeff, that is -257 as a short.
		Assert.Equal(0x0201, bytes.ReadShort());
		bytes.endian = Endian.BIG_ENDIAN;
		Assert.Equal(0x0304, bytes.ReadShort());
		bytes.position = 8;
		Assert.Equal(-257, bytes.ReadShort());
		Assert.Equal(0, bytes.bytesAvailable);
		Assert.Throws<EndOfStreamException>(() => bytes.ReadByte());
	}

	[Fact]
	public void ByteArrayUtfStringsCarryTheirByteCount()
	{
		ByteArray bytes = new ByteArray();
		// Two characters of three UTF-8 bytes, a space and "ok" make 9 bytes; the empty string
		// writes only its zero count.
		bytes.WriteUTF("登录 ok");
		bytes.WriteUTF("");
		bytes.position = 0;
		short count = bytes.ReadShort();
		Assert.Equal(9, count);
		Assert.Equal("登录 ok", bytes.ReadUTFBytes(count));
		Assert.Equal(0, bytes.ReadShort());
		Assert.Equal(0, bytes.bytesAvailable);
	}

	/// <summary>
	/// Accepts the connection, reads C_LOGIN and answers S_LOGIN, which sets both keys.
	/// </summary>
	void LogIn()
	{
		// Status CONNECTED is awaited before reading; the login frame carries the address and the
		// user id three times.
		connection.connect();
		var accept = listener.AcceptTcpClientAsync();
		Assert.True(accept.Wait(5000), "no connection");
		server = accept.Result.GetStream();
		server.ReadTimeout = 5000;
		RunUntil(() => connection.getStatus() == Connection.STATUS_CONNECTED);
		Assert.Equal(new[] { "127.0.0.1", "u42", "u42", "u42" }, ReadFrame(Connection.C_LOGIN));
		Write(Frame(LoginAnswer, false));
		// The keys change only after the reply is written, because the reply itself is crypted
		// with key 1.
		toClientKey = 77;
		fromClientKey = 1234;
		RunUntil(() => connection.getStatus() == Connection.STATUS_AUTH);
	}

	/// <summary>
	/// Reads one client frame of the given op and returns the UTF strings of its payload.
	/// </summary>
	string[] ReadFrame(uint op)
	{
		// The head is the body's length, big-endian; the body starts with the op, and the payload
		// after it is crypted from its own index 0.
		byte[] head = new byte[2];
		server.ReadExactly(head);
		byte[] body = new byte[BinaryPrimitives.ReadInt16BigEndian(head)];
		server.ReadExactly(body);
		Assert.Equal(op, (uint)BinaryPrimitives.ReadInt16BigEndian(body));
		byte[] payload = body[2..];
		Decrypt(payload, fromClientKey);
		List<string> strings = new List<string>();
		// The payload is a run of strings, each a big-endian unsigned 16-bit byte count and then
		// that many UTF-8 bytes.
		for (int i = 0; i < payload.Length; )
		{
			int count = BinaryPrimitives.ReadUInt16BigEndian(payload.AsSpan(i));
			strings.Add(Encoding.UTF8.GetString(payload, i + 2, count));
			i += 2 + count;
		}
		return strings.ToArray();
	}

	/// <summary>
	/// Compresses first, then crypts, then prefixes the size, which counts the channel byte: a
	/// 20-byte payload gets head 00 15 and channel 0 or 1.
	/// </summary>
	byte[] Frame(string json, bool zipped)
	{
		byte[] payload = Encoding.UTF8.GetBytes(json);
		if (zipped)
		{
			MemoryStream packed = new MemoryStream();
			// The ZLibStream is disposed before ToArray so its end is written into packed.
			using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal))
				zlib.Write(payload);
			payload = packed.ToArray();
		}
		Crypt(payload, toClientKey);
		byte[] head = new byte[3];
		BinaryPrimitives.WriteInt16BigEndian(head, (short)(payload.Length + 1));
		head[2] = (byte)(zipped ? 1 : 0);
		return Concat(head, payload);
	}

	void Write(byte[] bytes)
	{
		server.Write(bytes);
		server.Flush();
	}

	static byte[] Concat(params byte[][] parts)
	{
		MemoryStream all = new MemoryStream();
		foreach (byte[] part in parts)
			all.Write(part);
		return all.ToArray();
	}

	/// <summary>
	/// The four bytes of keyId, little-endian, each raised by a character of CryptKey with byte
	/// wraparound.
	/// </summary>
	static byte[] Key(int keyId)
	{
		byte[] key = new byte[4];
		BinaryPrimitives.WriteInt32LittleEndian(key, keyId);
		for (int i = 0; i < 4; i++)
			key[i] += (byte)CryptKey[i];
		return key;
	}

	/// <summary>
	/// The cipher of Connection.cryptPacket, over a payload from its index 0; what the server does
	/// before sending, and the inverse of Connection.decryptPacket.
	/// </summary>
	static void Crypt(byte[] b, int keyId)
	{
		// Every byte gets its CryptKey character added; at each odd index the previous byte is
		// xored with this one, then this one with key[(i >> 1) % 4], so pair k uses key byte k %
		// 4. The last byte of an odd-length payload gets only the addition.
		byte[] key = Key(keyId);
		for (int i = 0; i < b.Length; i++)
		{
			b[i] += (byte)CryptKey[i % CryptKey.Length];
			if ((i & 1) == 1)
			{
				b[i - 1] ^= b[i];
				b[i] ^= key[(i >> 1) % 4];
			}
		}
	}

	/// <summary>
	/// The inverse of Crypt: what the server does with a client payload.
	/// </summary>
	static void Decrypt(byte[] b, int keyId)
	{
		// Undoes each pair in reverse order: the key xor, then the xor into the previous byte,
		// then the subtractions. For a 5-byte payload, pairs 0-1 and 2-3 are undone and byte 4
		// only loses its character.
		byte[] key = Key(keyId);
		for (int i = 0; i < b.Length; i++)
		{
			if ((i & 1) == 1)
			{
				b[i] ^= key[(i >> 1) % 4];
				b[i - 1] ^= b[i];
				b[i] -= (byte)CryptKey[i % CryptKey.Length];
				b[i - 1] -= (byte)CryptKey[(i - 1) % CryptKey.Length];
			}
			else if (i == b.Length - 1)
			{
				b[i] -= (byte)CryptKey[i % CryptKey.Length];
			}
		}
	}
}
