// The puzzle scene's item parts: the item bar (ItemList) with one entry per item slot (turn or
// time, longinus, impact), each a button with its stock count, and the item dialog it opens; the
// failure dialog with the retry dialog it opens, and the failure cut-in, as the prefab assets
// that PazzleManager's and Failure's serialized fields hold. Each part has the objects the code
// looks up by name or path and the NGUI delegates its buttons run.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The item bar under root, bound to the scene's PazzleManager and CounterManager
		/// (build them first). Its entries Item0..Item2 sit below the board.</summary>
		public static void PazzleItems(GameObject root)
		{
			GameObject bar = Make("ItemList", root, typeof(ItemList), typeof(MovieClipBehaviour));
			ItemList list = bar.GetComponent<ItemList>();
			Set(list, "pazzleManager", Object.FindObjectOfType(typeof(PazzleManager)));
			Set(list, "counterManager", Object.FindObjectOfType(typeof(CounterManager)));
			Set(list, "itemDialogPrefab", ItemDialogPrefab());
			Set(list, "listMovie", bar.GetComponent<MovieClipBehaviour>());
			GameObject[] items = new GameObject[3];
			UILabel[] counts = new UILabel[3];
			MovieClipBehaviour[] movies = new MovieClipBehaviour[3];
			for (int i = 0; i < 3; i++)
			{
				items[i] = Make("Item" + i, bar, typeof(UIButton), typeof(MovieClipBehaviour));
				items[i].transform.localPosition = new Vector3(100 + 200 * i, -200, 0);
				EventDelegate touch = new EventDelegate(list, "TouchItem");
				touch.parameters[0].obj = items[i];
				items[i].GetComponent<UIButton>().onClick.Add(touch);
				counts[i] = Make("Count", items[i], typeof(UILabel)).GetComponent<UILabel>();
				movies[i] = items[i].GetComponent<MovieClipBehaviour>();
			}
			Set(list, "items", items);
			Set(list, "countLabels", counts);
			Set(list, "itemMovies", movies);
		}

		/// <summary>The item dialog: three item contents in a centring grid that scrolls 600 a
		/// slot, the previous and next buttons, the close button, and the parent of the use or buy
		/// button, which takes the click (tap EnterButton).</summary>
		static GameObject ItemDialogPrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject root = Make("ItemDialog", null, typeof(ItemDialog));
				ItemDialog dialog = root.GetComponent<ItemDialog>();
				GameObject camera = Make("Camera", root);
				Make("Sprite", Make("DialogBack", camera), typeof(UI2DSprite));

				GameObject view = Make("SelectScrollView", camera, typeof(UIScrollView), typeof(UIPanel));
				view.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 600, 600);
				GameObject grid = Make("SelectGrid", view, typeof(UIGrid), typeof(UICenterOnChild));
				grid.GetComponent<UIGrid>().cellWidth = 600;
				Set(dialog, "selectScrollView", view.GetComponent<UIScrollView>());
				Set(dialog, "selectGrid", grid);
				Set(dialog, "ItemContentPrefab", ItemContentPrefab());

				GameObject enter = Make("EnterButton", camera, typeof(UIEventTrigger), typeof(TweenPosition));
				enter.GetComponent<TweenPosition>().enabled = false;
				Set(dialog, "enterButtonParent", enter);
				Set(dialog, "enterButton", new[] { Make("UseButton", null, typeof(UI2DSprite)), Make("BuyAYuruCoinButton", null, typeof(UI2DSprite)) });

				GameObject close = Make("CloseButton", camera, typeof(UIButton), typeof(MovieClipBehaviour), typeof(TweenPosition));
				close.GetComponent<TweenPosition>().enabled = false;
				close.GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "CloseButton"));
				GameObject select = Make("SelectButtons", camera, typeof(TweenScale));
				select.GetComponent<TweenScale>().enabled = false;
				Make("NextButton", select, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "NextItem"));
				Make("PrevButton", select, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "PrevItem"));
				return root;
			});
		}

		/// <summary>One item of the item dialog: the icon (Picture, a StockItem movie) with its
		/// count grid (ItemMath), the name and the description.</summary>
		static GameObject ItemContentPrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject root = Make("ItemContent", null, typeof(UIEventTrigger));
				GameObject picture = Make("Picture", root, typeof(StockItem), typeof(MovieClipBehaviour), typeof(TweenPosition));
				Set(picture.GetComponent<MovieClipBehaviour>(), "swf", "StockItem");
				picture.GetComponent<TweenPosition>().enabled = false;
				Make("ItemMath", picture);
				Make("ItemName", root, typeof(UILabel));
				Make("ItemDiscript", root, typeof(UILabel));
				return root;
			});
		}

		/// <summary>The failure dialog (FailureDialog): the title, situation and score areas that
		/// the face movie, the enemy, the gauges and the score move into, the item fruit movie, the
		/// text, the use button and the button that gives up the continue (RetryDialogButton), which
		/// leads to the retry dialog.</summary>
		public static GameObject FailurePrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject root = Make("FailureDialog", null, typeof(Failure));
				Failure failure = root.GetComponent<Failure>();
				Set(failure, "retryDialogPrefab", RetryPrefab());
				GameObject camera = Make("Camera", root);
				Make("Title", camera);
				Make("Situation", camera);
				Make("Score", camera);
				Make("Swf", Make("ItemFruit", camera), typeof(MovieClipBehaviour));
				Make("Label", Make("DialogText", camera), typeof(UILabel));
				Make("UseButton", camera, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(failure, "UseItem"));
				Make("RetryDialogButton", camera, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(failure, "RetryDialog"));
				return root;
			});
		}

		/// <summary>The retry dialog (RetryDialog): the place the player's character moves into,
		/// and the retry and back-to-map buttons.</summary>
		public static GameObject RetryPrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject root = Make("RetryDialog", null, typeof(Retry));
				Retry retry = root.GetComponent<Retry>();
				GameObject camera = Make("Camera", root);
				Make("BattleShitoObject", camera);
				Make("ToRetryButton", camera, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(retry, "ToRetry"));
				Make("ChangeMapButton", camera, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(retry, "ChangeMap"));
				return root;
			});
		}

		/// <summary>The failure cut-in (FailureCut_In) with its test label; nothing in the game's
		/// code instantiates it.</summary>
		public static GameObject FailCutInPrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject root = Make("FailureCut_In", null, typeof(FailureCut_In));
				Set(root.GetComponent<FailureCut_In>(), "testLabel", Make("TestLabel", root, typeof(UILabel)).GetComponent<UILabel>());
				return root;
			});
		}
	}
}
