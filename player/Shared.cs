// Builders of the parts that many scenes share: the sound objects, the header and footer, and
// the loading animation prefabs. They stand in for those parts of the engine's scene and prefab
// files: names, components and the serialized fields and NGUI delegates the code binds.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The footer's buttons, each named after the scene it loads.</summary>
		public static readonly string[] FooterScenes = { "Map", "Yurushito", "Item", "Shop", "Menu" };

		static void RegisterLoading()
		{
			foreach (string name in new[] { "LoadingAnim_Dance", "BlackOutAnim" })
			{
				string prefab = name;
				Engine.Prefabs["Loading/" + prefab] = () =>
				{
					GameObject go = Make(prefab, null, typeof(MovieClipBehaviour), typeof(LoadingAnim));
					Set(go.GetComponent<MovieClipBehaviour>(), "swf", "Loading");
					return go;
				};
			}
		}

		// The sound objects that CommonBGM and CommonSE look up by name; the music loops, and
		// CommonSE plays on three sources. Every clip is a blank placeholder.
		static void Sounds()
		{
			GameObject bgm = Make("CommonBGM", null, typeof(CommonBGM), typeof(AudioSource));
			bgm.GetComponent<AudioSource>().loop = true;
			BlankClips(bgm.GetComponent<CommonBGM>());
			GameObject se = Make("CommonSE", null, typeof(CommonSE), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
			BlankClips(se.GetComponent<CommonSE>());
		}

		static void BlankClips(MonoBehaviour owner)
		{
			foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType == typeof(AudioClip)) f.SetValue(owner, new AudioClip { name = owner.GetType().Name + f.Name });
		}

		// The header (life and star labels; HeaderEventHandler with its life and star icons, which
		// open the item purchase dialog, and the digits of the star and life counts and of the
		// countdown) and the footer (one button per scene, and the two tutorial hints) under
		// HeaderFooterManager.
		static void HeaderFooter()
		{
			GameObject root = Make("HeaderFooter", null, typeof(HeaderFooterManager));
			GameObject header = Make("Header", root, typeof(HeaderManager));
			HeaderManager headerManager = header.GetComponent<HeaderManager>();
			Set(headerManager, "lifeLabel", Make("LifeLabel", header, typeof(UILabel)).GetComponent<UILabel>());
			Set(headerManager, "starLabel", Make("StarLabel", header, typeof(UILabel)).GetComponent<UILabel>());
			HeaderEventHandler headerHandler = header.AddComponent<HeaderEventHandler>();
			Set(headerHandler, "itemObject", ItemBuyDialogPrefab());
			foreach (string word in new[] { "Life", "Star" })
			{
				UIEventTrigger trigger = Make("Add" + word, header, typeof(UI2DSprite), typeof(UIEventTrigger)).GetComponent<UIEventTrigger>();
				trigger.onPress.Add(new EventDelegate(headerHandler, "onTouchDown" + word));
				trigger.onRelease.Add(new EventDelegate(headerHandler, "onTouchUp" + word));
				trigger.onClick.Add(new EventDelegate(headerHandler, "onTap" + word));
			}
			foreach (string digit in new[] { "Star1000", "Star100", "Star10", "Star1", "LifeMinute10", "LifeMinute1", "LifeSecond10", "LifeSecond1", "NumLabel_10", "NumLabel_1", "NumLabel_Single" })
				Make(digit, header, typeof(UISprite));

			GameObject footer = Make("Footer", root, typeof(FooterManager));
			FooterManager footerManager = footer.GetComponent<FooterManager>();
			var buttons = new System.Collections.Generic.List<GameObject>();
			foreach (string scene in FooterScenes)
			{
				GameObject button = Make(scene, footer, typeof(UIButton));
				EventDelegate push = new EventDelegate(footerManager, "ButtonPush");
				push.parameters[0].obj = button;
				button.GetComponent<UIButton>().onClick.Add(push);
				buttons.Add(button);
			}
			Set(footerManager, "buttonObject", buttons);
			Set(footerManager, "MapHint", Make("MapHint", footer));
			Set(footerManager, "YurushitoHint", Make("YurushitoHint", footer));
			Set(root.GetComponent<HeaderFooterManager>(), "headerObject", header);
			Set(root.GetComponent<HeaderFooterManager>(), "footerObject", footer);
		}

		/// <summary>A menu scene: header, footer, sounds and the camera that Scaleform movies need, then
		/// what the scene adds.</summary>
		static Action MenuScene(Action build)
		{
			return () =>
			{
				Sounds();
				HeaderFooter();
				Make("SFCamera", null, typeof(Scaleform.SFCamera));
				build?.Invoke();
			};
		}
	}
}
