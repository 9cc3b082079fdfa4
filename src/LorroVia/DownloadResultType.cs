namespace LorroVia
{
	/// <summary>
	/// How a download through UpdateManager ended.
	/// </summary>
	public enum DownloadResultType
	{
		Succeed,
		DownloadFailed,
		DownloadDiskFull
	}
}
