// The daily login bonus of the Map scene: LoginBonusObject with LoginBonusManager and every object
// it binds. It starts hidden ("hidden while loading"): MapManager.Awake starts checkLoginBonus,
// which shows it on the first visit of a server day. The handler object LoginEventHendler keeps
// the prize table and the history; LoginBG hosts the LoginBonusBack movie and slides in and out;
// the nine bags are made from the bag prefab under ItemParent; the calendar has fifteen day slots,
// each with its day label and a bag picture. A bag's picture is a LoginBonusItemBag on the
// LoginBonusBag movie (placeholder Swf/LoginBonusBag). The movie needs the scene's SFCamera.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void LoginBonus(GameObject parent)
		{
			GameObject root = Make("LoginBonusObject", parent, typeof(LoginBonusManager));
			LoginBonusManager manager = root.GetComponent<LoginBonusManager>();

			GameObject handler = Make("LoginEventHendler", root, typeof(LoginBonusRepositories));
			GameObject back = Make("LoginBG", root, typeof(AddScaleform), typeof(MeshRenderer), typeof(TweenPosition));
			back.transform.localPosition = new Vector3(0, -1200, 0);
			back.GetComponent<TweenPosition>().enabled = false;
			GameObject items = Make("ItemParent", root);
			GameObject calendar = Make("CalendarParent", root);
			for (int i = 0; i < 15; i++)
			{
				GameObject day = Make("CalendarDay" + (i + 1).ToString("00"), calendar);
				Make("Label", day, typeof(UILabel));
				BagPicture(day);
			}

			Set(manager, "BonusContentPrefab", Engine.BuildAsset(() =>
			{
				GameObject bag = Make("LoginBonusBag", null, typeof(UIEventTrigger), typeof(TweenPosition));
				bag.GetComponent<TweenPosition>().enabled = false;
				BagPicture(bag);
				return bag;
			}));
			Set(manager, "ItemParent", items);
			Set(manager, "LoginBG", back);
			Set(manager, "LoginEventHendler", handler);
			Set(manager, "CalendarParent", calendar);
			root.SetActive(false);
		}

		static void BagPicture(GameObject parent)
		{
			GameObject picture = Make("Picture", parent, typeof(MovieClipBehaviour), typeof(LoginBonusItemBag));
			Set(picture.GetComponent<MovieClipBehaviour>(), "swf", "LoginBonusBag");
		}
	}
}
