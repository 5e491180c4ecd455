/// <summary>
/// 最新のデータ(パス)定義を取ってくる時の進捗状況。
/// </summary>
public struct DataDownloadInfo
{
	public DataDownloader.DownloadStatus _currentStatus;
	public int _totalBytes;
	/// <summary>
	/// Bytes received so far, measured against _totalBytes for progress.
	/// </summary>
	public int _currentBytes;
}
