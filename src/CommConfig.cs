/*
 * Static socket host, port and timeout, plus the recipient and subject line used when sending
 * debug log files.
 */
using UnityEngine;
using ShareConfigData;

public class CommConfig
{
	public static string SocketIP = "127.0.0.1";
	public static int SocketPort = 9999;
	public static int Timeout = 10;

	public static string BugReportEmail = "bugreport@mail.example";
	public static string BugReportTitle = "[Debug] logfile send.";

}
