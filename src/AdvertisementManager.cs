using UnityEngine;

/// <summary>
/// バナー広告の表示管理
/// The banner shows unless the ad removal (DELETE_BANNER) is owned, and is taken down once it is
/// bought. isAdvertisement is true while the banner is up; the footer and the map read it to
/// make room for it.
/// </summary>
public class AdvertisementManager : SingletonMonoBehaviour<AdvertisementManager>
{
	// バナー広告を表示中か
	public bool isAdvertisement;

	// Decided on creation as well, since the footer reads isAdvertisement in its own Start.
	new void Awake()
	{
		base.Awake();
		UpdateBanner();
	}

	void Update()
	{
		UpdateBanner();
	}

	private void UpdateBanner()
	{
		bool show = !ItemDataRepositories.Instance.IsBoughtDeleteBanner();
		if (show && !isAdvertisement) {
			PluginManager.Instance.ShowBanner();
			isAdvertisement = true;
		} else if (!show && isAdvertisement) {
			PluginManager.Instance.HideBanner();
			isAdvertisement = false;
		}
	}
}
