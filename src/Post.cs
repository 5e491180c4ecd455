/*
 * A gift-box dialog driven by DialogBase's phases. On ShowBefore it clears the previous rows, asks
 * PostDataRepositories to download the gift list, and then polls the download status during
 * Showing. On success it builds one row per gift not yet marked received, and posts is keyed by
 * the row's object name so the row's button can find its gift. Receiving adds each present's
 * items, records the id as received and removes the row. Closing passes through ShowAfter and
 * Exit, which deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 贈り物（ポスト）ダイアログ。シーンに置いたオブジェクトを ShowDialog で表示し、CloseDialog で閉じて非表示に戻す。
/// 表示のたびに贈り物の一覧をダウンロードし、まだ受け取っていない贈り物を並べる。受け取るとその中身のアイテムが増える。
/// </summary>
public class Post : DialogBase
{
	[SerializeField, Header("UILabel")]
	private UILabel messageLabel;

	[SerializeField, Header("UIGrid")]
	private UIGrid postGrid;

	/// <summary>
	/// 贈り物1件のプレハブ（子に post_from, post_text, post_present のラベルと post_receive のボタン）
	/// </summary>
	[SerializeField, Header("Prefab")]
	private GameObject postItemPrefab;

	// 並べた贈り物（キーは並べたオブジェクトの名前）
	private Dictionary<string, PostData> posts = new Dictionary<string, PostData>();
	private bool isDownloading;

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		switch (Phase)
		{
		case DialogPhase.None:
			break;

		// 一覧のダウンロードを始める
		case DialogPhase.ShowBefore:
			// Rows and entries from the previous opening are dropped so a reopened dialog shows
			// only the freshly downloaded list.
			foreach (GameObject item in GetPostObjects())
			{
				Destroy(item);
			}
			posts.Clear();
			messageLabel.text = "受信中…";
			Singleton<PostDataRepositories>.Instance.UpdateData();
			isDownloading = true;
			Phase = DialogPhase.Showing;
			break;

		// The list is laid out once the download has succeeded; until then the status is polled.
		case DialogPhase.Showing:
			if (isDownloading)
			{
				// None and in-progress statuses leave isDownloading set, so polling continues on
				// the next frame; only Success or Error ends it, which makes SetPostList run once
				// per opening.
				PostDataRepositories.DownloadStatus status = Singleton<PostDataRepositories>.Instance.GetDownloaderStatus();
				if (status == PostDataRepositories.DownloadStatus.Success)
				{
					isDownloading = false;
					SetPostList();
				}
				else if (status == PostDataRepositories.DownloadStatus.Error)
				{
					isDownloading = false;
					messageLabel.text = "受信できませんでした";
				}
			}
			break;

		case DialogPhase.ShowAfter:
			Phase = DialogPhase.Exit;
			break;

		case DialogPhase.Exit:
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;

		default:
			Debug.LogError("Post / Unknown Phase : " + Phase);
			break;
		}
	}

	private List<GameObject> GetPostObjects()
	{
		List<GameObject> items = new List<GameObject>();
		// Every child of the grid is treated as a gift row.
		for (int i = 0; i < postGrid.transform.childCount; i++)
		{
			items.Add(postGrid.transform.GetChild(i).gameObject);
		}
		return items;
	}

	/// <summary>
	/// まだ受け取っていない贈り物を並べる
	/// </summary>
	private void SetPostList()
	{
		foreach (PostData data in Singleton<PostDataRepositories>.Instance.GetPostDataList())
		{
			if (Singleton<PostDataRepositories>.Instance.IsReceived(data.id))
			{
				continue;
			}
			GameObject item = NGUITools.AddChild(postGrid.gameObject, postItemPrefab);
			// The name "post_" plus the id is the key into posts, so two gifts with the same id
			// would make posts.Add throw.
			item.name = "post_" + data.id;
			item.transform.FindChild("post_from").GetComponent<UILabel>().text = data.from;
			item.transform.FindChild("post_text").GetComponent<UILabel>().text = data.text;
			item.transform.FindChild("post_present").GetComponent<UILabel>().text = PresentText(data);
			// The delegate calls Receive by name with the row object itself as its argument, which
			// tells the handler which row's button was pressed.
			EventDelegate receive = new EventDelegate(this, "Receive");
			receive.parameters[0].obj = item;
			item.transform.FindChild("post_receive").GetComponent<UIButton>().onClick.Add(receive);
			posts.Add(item.name, data);
		}
		postGrid.Reposition();
		// The label is emptied when at least one row was added.
		messageLabel.text = posts.Count == 0 ? "贈り物はありません" : "";
	}

	// "coin 100 star 1" for two presents.
	private static string PresentText(PostData data)
	{
		List<string> texts = new List<string>();
		// Presents are listed in present_type order, each pair written as key, space, value.
		foreach (Dictionary<string, int> present in data.present_type)
		{
			foreach (KeyValuePair<string, int> item in present)
			{
				texts.Add(item.Key + " " + item.Value);
			}
		}
		return string.Join(" ", texts.ToArray());
	}

	/// <summary>
	/// 受け取るボタン: 贈り物のアイテムを増やし、受け取り済みにして一覧から外す
	/// </summary>
	public void Receive(GameObject item)
	{
		// The row's name was registered as a key in SetPostList when the row was built.
		PostData data = posts[item.name];
		foreach (Dictionary<string, int> present in data.present_type)
		{
			foreach (KeyValuePair<string, int> present_item in present)
			{
				Singleton<ItemDataRepositories>.Instance.AddItems(present_item.Key, present_item.Value);
			}
		}
		// Saving the id makes IsReceived true, so later openings skip this gift.
		Singleton<PostDataRepositories>.Instance.SaveReceived(data.id);
		posts.Remove(item.name);
		Destroy(item);
		if (posts.Count == 0)
		{
			messageLabel.text = "贈り物はありません";
		}
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void CloseButton()
	{
		CloseDialog();
	}
}
