// Stand-in for UnityEngine.Debug: the log goes to standard output and to the handler
// Application.RegisterLogCallback names.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only the printed line gets a Warning, Error or Exception prefix; logCallback receives the
	/// plain message.
	/// </summary>
	public static class Debug
	{
		static void Write(string text, object message, LogType type)
		{
			Console.WriteLine(text);
			Application.LogCallback handler = Application.logCallback;
			if (handler != null)
				handler(Convert.ToString(message), Environment.StackTrace, type);
		}

		public static void Log(object message)
		{
			Write(Convert.ToString(message), message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + message, message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write("Error: " + message, message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: " + exception, exception, LogType.Exception);
		}
	}
}
