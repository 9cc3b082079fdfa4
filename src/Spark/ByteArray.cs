using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Spark
{
	/// <summary>
	/// A growable byte buffer read and written at a cursor, as ActionScript's flash.utils.ByteArray:
	/// writes go at position and extend length, reads past length throw an EndOfStreamException.
	/// </summary>
	public class ByteArray
	{
		private byte[] bytes = new byte[16];
		private int m_Length;

		public Endian endian { get; set; }

		public int position { get; set; }

		public int length
		{
			get { return m_Length; }
		}

		public int bytesAvailable
		{
			get { return Math.Max(0, m_Length - position); }
		}

		/// <summary>
		/// The live buffer, not a copy: it may be longer than length, and writing into it changes
		/// the content.
		/// </summary>
		public byte[] GetBytes()
		{
			return bytes;
		}

		public void Clear()
		{
			m_Length = 0;
			position = 0;
		}

		/// <summary>
		/// A signed byte.
		/// </summary>
		public int ReadByte()
		{
			Need(1);
			return (sbyte)bytes[position++];
		}

		public short ReadShort()
		{
			Need(2);
			Span<byte> span = bytes.AsSpan(position, 2);
			position += 2;
			return endian == Endian.BIG_ENDIAN ? BinaryPrimitives.ReadInt16BigEndian(span) : BinaryPrimitives.ReadInt16LittleEndian(span);
		}

		public string ReadUTFBytes(int length)
		{
			Need(length);
			string text = Encoding.UTF8.GetString(bytes, position, length);
			position += length;
			return text;
		}

		/// <summary>
		/// Reads length bytes (0: all that are available) into dest from dest's index offset on,
		/// growing dest as needed; dest's position is left where it is.
		/// </summary>
		public void ReadByteArray(ByteArray dest, int offset = 0, int length = 0)
		{
			if (length == 0)
			{
				length = bytesAvailable;
			}
			Need(length);
			dest.Put(offset, bytes, position, length);
			position += length;
		}

		public void WriteBytes(byte[] bytes, int offset, int length)
		{
			Put(position, bytes, offset, length);
			position += length;
		}

		/// <summary>
		/// Writes the whole content of src, wherever its position is.
		/// </summary>
		public void WriteByteArray(ByteArray src)
		{
			WriteBytes(src.bytes, 0, src.length);
		}

		public void WriteInt(int value)
		{
			byte[] b = new byte[4];
			if (endian == Endian.BIG_ENDIAN)
			{
				BinaryPrimitives.WriteInt32BigEndian(b, value);
			}
			else
			{
				BinaryPrimitives.WriteInt32LittleEndian(b, value);
			}
			WriteBytes(b, 0, 4);
		}

		public void WriteShort(short value)
		{
			byte[] b = new byte[2];
			if (endian == Endian.BIG_ENDIAN)
			{
				BinaryPrimitives.WriteInt16BigEndian(b, value);
			}
			else
			{
				BinaryPrimitives.WriteInt16LittleEndian(b, value);
			}
			WriteBytes(b, 0, 2);
		}

		/// <summary>
		/// The UTF-8 byte count as an unsigned 16-bit number, then the bytes.
		/// </summary>
		public void WriteUTF(string value)
		{
			byte[] text = Encoding.UTF8.GetBytes(value);
			if (text.Length > ushort.MaxValue)
			{
				throw new ArgumentException("string longer than 65535 bytes", "value");
			}
			WriteShort((short)(ushort)text.Length);
			WriteBytes(text, 0, text.Length);
		}

		/// <summary>
		/// Replaces the content with its inflated form and rewinds to position 0.
		/// </summary>
		public void Uncompress(Compression.Algorithm algorithm)
		{
			MemoryStream output = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(new MemoryStream(bytes, 0, m_Length), CompressionMode.Decompress))
			{
				zlib.CopyTo(output);
			}
			bytes = output.ToArray();
			m_Length = bytes.Length;
			position = 0;
		}

		private void Need(int count)
		{
			if (count < 0 || count > bytesAvailable)
			{
				throw new EndOfStreamException("end of ByteArray: " + count + " bytes wanted, " + bytesAvailable + " available");
			}
		}

		private void Put(int index, byte[] src, int offset, int count)
		{
			int end = index + count;
			if (end > bytes.Length)
			{
				Array.Resize(ref bytes, Math.Max(end, bytes.Length * 2));
			}
			if (index > m_Length)
			{
				Array.Clear(bytes, m_Length, index - m_Length);
			}
			Buffer.BlockCopy(src, offset, bytes, index, count);
			if (end > m_Length)
			{
				m_Length = end;
			}
		}
	}
}
