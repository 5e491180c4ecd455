using UnityEngine;

/// <summary>
/// HeaderとFooterの表示非表示を管理するスクリプト
/// </summary>
public class HeaderFooterManager : SingletonMonoBehaviour<HeaderFooterManager> {
	[SerializeField]
	private GameObject headerObject;
	[SerializeField]
	private GameObject footerObject;
	
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame, so calling Show/HideHeaderFooter elsewhere is overridden at once by
		// the scene-name check.
		if (Application.loadedLevelName == "Title")
		{
			HideHeaderFooter();
		}
		else
		{
			ShowHeaderFooter();
			
		}
	}
	
	/// <summary>
	/// HeaderとFooterの表示
	/// </summary>
	public void ShowHeaderFooter()
	{
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// HeaderとFooterの非表示
	/// </summary>
	public void HideHeaderFooter()
	{
		// The footer selection is reset before hiding, so the first screen after Title counts as
		// already selected.
		SingletonMonoBehaviour<FooterManager>.Instance.InitFooter();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Headerの表示
	/// </summary>
	public void ShowHeader()
	{
		headerObject.SetActive (true);
	}
	
	/// <summary>
	/// Headerの非表示
	/// </summary>
	public void HideHeader()
	{
		headerObject.SetActive (false);
	}
	
	/// <summary>
	/// フッターの表示
	/// </summary>
	public void ShowFooter () {
		footerObject.SetActive (true);
	}
	
	/// <summary>
	/// Footerの非表示
	/// </summary>
	public void HideFooter () {
		footerObject.SetActive (false);
	}
}
