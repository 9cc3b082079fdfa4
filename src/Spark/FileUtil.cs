using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Spark
{
	/// <summary>
	/// Reading and writing whole files, making folders, and MD5 digests.
	/// </summary>
	public static class FileUtil
	{
		/// <summary>
		/// The file's bytes; null when there is no such file.
		/// </summary>
		public static byte[] ReadBytes(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		/// <summary>
		/// The file's UTF-8 text; null when there is no such file.
		/// </summary>
		public static string ReadString(string path)
		{
			byte[] bytes = ReadBytes(path);
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// Writes the file, making its folder first.
		/// </summary>
		public static void WriteBytes(string path, byte[] bytes)
		{
			MakeDirs(path, true);
			File.WriteAllBytes(path, bytes);
		}

		public static void WriteString(string path, string text)
		{
			WriteBytes(path, Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Makes the folder at path, or the folder holding it when path names a file.
		/// </summary>
		public static void MakeDirs(string path, bool isFile)
		{
			string dir = isFile ? Path.GetDirectoryName(path) : path;
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		/// <summary>
		/// The MD5 digest of the bytes, as 32 lower-case hex digits.
		/// </summary>
		public static string GetMD5Hash(byte[] bytes)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder sb = new StringBuilder();
				foreach (byte b in md5.ComputeHash(bytes))
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// The MD5 digest of the file at path.
		/// </summary>
		public static string GetMD5Hash(string path)
		{
			return GetMD5Hash(File.ReadAllBytes(path));
		}
	}
}
