// The post (gift box) dialog object, for MapManager's postDialogObject and MenuEventHandler's
// PostDialog: Post on the root, hidden until shown; the message label, the grid the posts are
// laid out in, the close button wired to Post's CloseButton, and the prefab of one post (from,
// text and present labels and the receive button that Post wires).
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static GameObject PostDialog(GameObject parent)
		{
			GameObject root = Make("PostDialog", parent, typeof(Post));
			Post post = root.GetComponent<Post>();
			Set(post, "messageLabel", Make("post_dialog_message", root, typeof(UILabel)).GetComponent<UILabel>());
			UIGrid grid = Make("post_dialog_list", root, typeof(UIGrid)).GetComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			Set(post, "postGrid", grid);
			Make("post_dialog_close", root, typeof(UI2DSprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(post, "CloseButton"));
			Set(post, "postItemPrefab", Engine.BuildAsset(() =>
			{
				GameObject item = Make("PostItem", null);
				Make("post_from", item, typeof(UILabel));
				Make("post_text", item, typeof(UILabel));
				Make("post_present", item, typeof(UILabel));
				Make("post_receive", item, typeof(UI2DSprite), typeof(UIButton));
				return item;
			}));
			root.SetActive(false);
			return root;
		}
	}
}
