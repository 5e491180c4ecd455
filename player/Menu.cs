// The Menu scene and the OpeningMovie scene. Menu: the intro slide (Menu) and the buttons
// (MenuEventHandler), each button's press, release and click wired to the handler's touch-down,
// touch-up and tap methods; the Scaleform hosts of the angel, option and bonus animations, the
// bonus dialog's scene parts and the camera the movies wait for; the post dialog, hidden until
// shown. OpeningMovie: the movie with uniOpeningMovie and the driver of its steps.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The menu's buttons by scene name, and the word of their handler methods
		/// (onTouchDown&lt;word&gt;, onTouchUp&lt;word&gt;, onTap&lt;word&gt;).</summary>
		static readonly string[][] MenuButtons =
		{
			new[] { "NoticeButton", "Notice" }, new[] { "PresentButton", "Post" }, new[] { "HelpButton", "Help" },
			new[] { "BonusButton", "Bonus" }, new[] { "OptionButton", "Option" }, new[] { "TitleButton", "Start" },
		};

		static void Menu()
		{
			BonusSceneParts();
			GameObject menu = Make("MenuController", null, typeof(global::Menu), typeof(MenuEventHandler));
			MenuEventHandler handler = menu.GetComponent<MenuEventHandler>();

			// The Scaleform hosts of the angel and the options beside the bonus one; the code names
			// no movie for them.
			Make("YurushitoAnimation", menu, typeof(MeshRenderer), typeof(AddScaleform));
			Make("OptionAnimation", menu, typeof(MeshRenderer), typeof(AddScaleform));

			foreach (string[] b in MenuButtons)
				MenuButton(Make(b[0], menu, typeof(UI2DSprite), typeof(UIEventTrigger)), handler, b[1]);
			MenuButton(Make("OpeningButton", menu, typeof(MeshRenderer), typeof(BoxCollider2D), typeof(MovieClipBehaviour), typeof(UniBtn), typeof(UIEventTrigger)), handler, "Opening");

			// The debug room's button: Menu.GoDebug is its public target.
			GameObject debug = Make("DebugButton", menu, typeof(UIButton));
			debug.GetComponent<UIButton>().onClick.Add(new EventDelegate(menu.GetComponent<global::Menu>(), "GoDebug"));

			GameObject post = PostDialog(menu);
			Set(handler, "PostDialog", post);
		}

		static void MenuButton(GameObject button, MenuEventHandler handler, string word)
		{
			UIEventTrigger trigger = button.GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(handler, "onTouchDown" + word));
			trigger.onRelease.Add(new EventDelegate(handler, "onTouchUp" + word));
			trigger.onClick.Add(new EventDelegate(handler, "onTap" + word));
		}

		// The movie's placeholder is Swf/OpeningMovie (its section and character clips below it).
		static void OpeningMovie()
		{
			GameObject movie = Make("OpeningMovie", null, typeof(MeshRenderer), typeof(MovieClipBehaviour), typeof(uniOpeningMovie), typeof(OpeningMovieDriver));
			Set(movie.GetComponent<MovieClipBehaviour>(), "swf", "OpeningMovie");
		}
	}
}
