/// <summary>
/// PostData情報。
/// </summary>
public struct PostDataDownloadInfo
{
	public PostDataRepositories.DownloadStatus _currentStatus;
	/// <summary>
	/// The image counts and image bytes each pair a running value with its total.
	/// </summary>
	public int _totalImageCount;
	public int _currentImageCount;
	public int _totalImageBytes;
	public int _currentImageBytes;
}
