// The stage dialog of the Map scene (MapManager's stageSelectDialogObject): StageSelect on the
// root, hidden until a stage is chosen; under its first child (where MapManager would hang the
// dialog's movie) the stage, limit and quest labels and the start and close buttons, wired to
// StageSelect's StartButton and CloseButton. The Map builder sets StageSelect's noLifeDialog to
// the scene's no-life dialog.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static GameObject StageDialog(GameObject parent)
		{
			GameObject root = Make("StageDialog", parent, typeof(StageSelect));
			StageSelect select = root.GetComponent<StageSelect>();
			GameObject camera = Make("Camera", root);
			Set(select, "stageIDLabel", Make("stage_dialog_stage", camera, typeof(UILabel)).GetComponent<UILabel>());
			Set(select, "goalLabel", Make("stage_dialog_goal", camera, typeof(UILabel)).GetComponent<UILabel>());
			UILabel[] quests = new UILabel[3];
			for (int i = 0; i < quests.Length; i++)
				quests[i] = Make("stage_dialog_quest" + (i + 1), camera, typeof(UILabel)).GetComponent<UILabel>();
			Set(select, "questLabels", quests);
			Make("stage_dialog_start", camera, typeof(UI2DSprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(select, "StartButton"));
			Make("stage_dialog_close", camera, typeof(UI2DSprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(select, "CloseButton"));
			root.SetActive(false);
			return root;
		}
	}
}
