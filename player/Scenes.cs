// The scenes and prefabs of the game, built from just the objects that the code looks up or
// binds. These builders stand in for the engine's scene and prefab files: names, tags,
// components, the serialized fields set to those objects and the NGUI delegates that the scene
// would wire; all else stays a blank placeholder.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Registers every scene in build order (CommonBGM maps build index 1 to the title
		/// music, 2-7 to the normal music, 8 to the puzzle and 9 to the boss music) and the
		/// prefabs. A scene whose own part is not built yet holds the shared parts only.</summary>
		public static void Register()
		{
			Engine.Scenes.Clear();
			Engine.Prefabs.Clear();
			Engine.AddScene("Boot", Boot);
			Engine.AddScene("Title", Title);
			Engine.AddScene("Map", MenuScene(Map));
			Engine.AddScene("Menu", MenuScene(Menu));
			Engine.AddScene("Yurushito", MenuScene(Yurushito));
			Engine.AddScene("Shop", MenuScene(Shop));
			Engine.AddScene("Item", MenuScene(Item));
			Engine.AddScene("OpeningMovie", MenuScene(OpeningMovie));
			Engine.AddScene("Pazzle", Pazzle);
			Engine.AddScene("Pazzle_Boss", PazzleBoss);
			Engine.AddScene("Logo", Logo);
			Engine.AddScene("Debugroom", MenuScene(Debugroom));
			Engine.AddScene("SoundTest", SoundTest);
			RegisterLoading();
			RegisterAlert();
			RegisterOption();
			RegisterBonus();
			RegisterShopDialog();
			RegisterShopItemSprites();
			RegisterYurushito();
			RegisterPazzle();
			RegisterBattle();
		}

		// The first scene: GameStart hands over to the logo scene; SetFramerate sets 30 fps. The
		// tutorial controller and the banner manager live on from here.
		static void Boot()
		{
			Sounds();
			Make("TutorialController", null, typeof(TutorialController));
			Make("AdvertisementManager", null, typeof(AdvertisementManager));
			GameObject fonts = Make("FontManager", null, typeof(FontManager));
			Set(fonts.GetComponent<FontManager>(), "numberBase", Engine.BuildAsset(() => Make("Number", null, typeof(MeshRenderer), typeof(UISprite))));
			Set(fonts.GetComponent<FontManager>(), "PostItemGrid", Engine.BuildAsset(NumberGrid));
			GameObject go = Make("GameStart", null, typeof(GameStart), typeof(SetFramerate));
			Set(go.GetComponent<GameStart>(), "nextScene", "Logo");
		}

		static void Logo()
		{
			Sounds();
			Make("LogoLoading", null, typeof(LogoLoading));
			GameObject manager = Make("LogoManager", null, typeof(LogoManager), typeof(VersionRepositories), typeof(MaintenanceRepositories));
			GameObject anim = Make("LogoAnim", manager, typeof(MovieClipBehaviour));
			Set(anim.GetComponent<MovieClipBehaviour>(), "swf", "Logo");
			LogoManager logo = manager.GetComponent<LogoManager>();
			logo.LogoAnim = anim;
			logo.MainteController = manager.GetComponent<MaintenanceRepositories>();
		}

		// --- building helpers -------------------------------------------------------------------

		/// <summary>Makes an object under a parent with the given components.</summary>
		public static GameObject Make(string name, GameObject parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>Sets a serialized field, private ones included, as the scene file would.</summary>
		public static void Set(object target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value);
				return;
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
