/*
 * Shows three capture choices, each button labelled with the owned count of one ball item drawn as
 * sprite digits, and reports the pick or a cancel through the callbacks handed to PrepareDialog.
 * PrepareDialog must run first: it stores both callbacks, may attach a tutorial hint, builds one
 * count grid per button with CreateFont and shows the dialog. UpdateFont can then redraw the
 * counts inside those same grids. Every digit sprite is tracked in numlist so a redraw removes
 * digits and nothing else. Update walks the phase straight through showing to exit, where the
 * dialog object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
public class CaptureSelectDialog : DialogBase
{
    /// <summary>
    /// Receives the chosen type, taken from the clicked button's name; the dialog does not close
    /// itself after this call.
    /// </summary>
    private System.Action<CaptureManager.NetType> onCapture;
    private System.Action onCancel;

    /// <summary>
    /// Holds every digit sprite made by CreateFont or UpdateFont; the index-10 sprite is never
    /// added, so UpdateFont leaves it in place.
    /// </summary>
    private List<GameObject> numlist;

    /// <summary>
    /// 投入完了
    /// </summary>
    public void PrepareDialog(System.Action<CaptureManager.NetType> onCaptureCallback, System.Action onCancelCallback)
    {
        this.onCapture = onCaptureCallback;
        this.onCancel = onCancelCallback;
        // While tutorial stage 10 is unfinished, the hint goes under button 1, the only button
        // NetButtonClick accepts in that state, at local z -7 and 1.7 times scale.
        if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag==0){
            GameObject tutorialPref = (GameObject)Resources.Load("Pazzle/capturehint");
            // The lookup goes by full scene path, so it finds the button only while the dialog
            // instance is named "CaptureSelectDialog(Clone)".
            GameObject nextTutorial = NGUITools.AddChild(GameObject.Find("CaptureSelectDialog(Clone)/Camera/NetTypeButton/1").gameObject,tutorialPref);
            nextTutorial.transform.localPosition = new Vector3(0, 0, -7);
            nextTutorial.transform.localScale = Vector3.one * 1.7f;
        }

        // Counts are built before ShowDialog, so they are already in place when the dialog first
        // shows.
        CreateFont();
        ShowDialog();
    }

    /// <summary>
    /// Must follow CreateFont, which creates numlist and the grids looked up here by the grid
    /// prefab's name.
    /// </summary>
    public void UpdateFont()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject countGrid = GameObject.Find("CaptureSelectDialog(Clone)/Camera/NetTypeButton/" + (i + 1).ToString() + "/" + SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid.name).gameObject;

            // Button 1 shows CAPTURE_BALL, button 2 SUPER_CAPTURE_BALL and button 3 ANGEL_BALL,
            // the same mapping CreateFont uses.
            var countText = "";
            if (i == 0)
            {
                Debug.Log(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL).ToString());
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL).ToString();
            }
            else if (i == 1)
            {
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.SUPER_CAPTURE_BALL).ToString();
            }
            else if (i == 2)
            {
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ANGEL_BALL).ToString();
            }
            // The old digits are taken off and made again as CreateFont makes them, so a count
            // that gains or loses a digit is drawn right and the digits do not drift.
            for (int c = countGrid.transform.childCount - 1; c >= 0; c--)
            {
                GameObject old = countGrid.transform.GetChild(c).gameObject;
                // Only children found in numlist are removed, so the index-10 sprite stays;
                // walking from the last child keeps the remaining indices valid as children go.
                if (numlist.Remove(old))
                {
                    // Unparenting takes the digit out of the grid at once, because Destroy only
                    // acts at the end of the frame.
                    old.transform.parent = null;
                    Destroy(old);
                }
            }
            // Digits run from the last character, e.g. count 42 gives "42": index 0 takes "2" as
            // Number0, index 1 takes "4" as Number1, shifted 3 units further in -x.
            for (int digitIndex = 0; digitIndex < countText.Length; digitIndex++)
            {
                GameObject digit = NGUITools.AddChild(countGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                digit.transform.localPosition -= new Vector3(3f * digitIndex, 0f, -5f);
                digit.name = "Number" + digitIndex.ToString();
                digit.layer = 9;
                digit.renderer.material.renderQueue = 3000;
                // The digit character is parsed to 0–9 and used as the index into
                // ItemMathFontsName.
                digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(countText.Substring(countText.Length - digitIndex - 1, 1))];
                digit.GetComponent<UISprite>().MakePixelPerfect();
                digit.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                numlist.Add(digit);
            }
            countGrid.GetComponent<UIGrid>().enabled = true;
        }
    }

    /// <summary>
    /// Adds one grid under each of the three buttons; calling it again adds new grids beside the
    /// old ones.
    /// </summary>
    private void CreateFont()
    {
        // Created once and reused, so digits from an earlier call stay listed.
        if (numlist == null)
        {
            numlist = new List<GameObject>();
        }
        for (int i = 0; i < 3; i++)
        {
            GameObject countGrid = NGUITools.AddChild(GameObject.Find("CaptureSelectDialog(Clone)/Camera/NetTypeButton/" + (i + 1).ToString()).gameObject, SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid);
            countGrid.name = SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid.name;
            // オフセットの移動（決め打ち）
            countGrid.transform.localPosition = new Vector3(-52.3f, -22.3f, 0f);

            var countText = "";
            if (i == 0)
            {
                Debug.Log(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL).ToString());
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL).ToString();
            }
            else if (i == 1)
            {
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.SUPER_CAPTURE_BALL).ToString();
            }
            else if (i == 2)
            {
                countText = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ANGEL_BALL).ToString();
            }

            // Sprite index 10 sits at x -30, ahead of the digits, at 0.6 scale against 0.5 for
            // digits, and is kept out of numlist.
            GameObject multi = NGUITools.AddChild(countGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
            multi.transform.localPosition = new Vector3(-30f, 0f, -5f);
            multi.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
            multi.GetComponent<UISprite>().MakePixelPerfect();
            multi.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

            for (int digitIndex = 0; digitIndex < countText.Length; digitIndex++)
            {
                GameObject digit = NGUITools.AddChild(countGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                digit.transform.localPosition -= new Vector3(3f * digitIndex, 0f, -5f);
                digit.name = "Number" + digitIndex.ToString();
                digit.layer = 9;
                digit.renderer.material.renderQueue = 3000;
                digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(countText.Substring(countText.Length - digitIndex - 1, 1))];
                digit.GetComponent<UISprite>().MakePixelPerfect();
                digit.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                numlist.Add(digit);
            }
            // itemnumgrid
            countGrid.GetComponent<UIGrid>().cellWidth = 18;
            countGrid.GetComponent<UIGrid>().enabled = true;
        }
    }
    /// <summary>
    /// Button objects are named "1" to "3", so the parsed name maps straight to NetType; a
    /// non-numeric name makes int.Parse throw.
    /// </summary>
    public void NetButtonClick(GameObject obj)
    {
        int index = int.Parse(obj.name);
        // During the unfinished stage 10 tutorial only button 1, the one carrying the hint, is let
        // through.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag == 0 && index != 1)
        {
            return;
        }
        this.onCapture((CaptureManager.NetType)index);
    }
    public void CancelButtonClick()
    {
        // Cancel is ignored for the whole unfinished stage 10 tutorial.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag == 0)
        {
            return;
        }
        // The cancel callback runs before CloseDialog starts the close.
        this.onCancel();
        CloseDialog();
    }

    /// <summary>
    /// 稼働中
    /// </summary>
    override protected void Update()
    {
        base.Update();
        // ShowBefore and ShowAfter each pass on after a single frame, so showing and closing have
        // no animation.
        switch (Phase)
        {
            case DialogPhase.None:
                break;
            // ダイアログ表示前
            case DialogPhase.ShowBefore:
                // 即時表示
                Phase = DialogPhase.Showing;
                break;
            // ダイアログ表示中
            case DialogPhase.Showing:
                break;
            // ダイアログ表示終了
            case DialogPhase.ShowAfter:
                // 即時終了
                Phase = DialogPhase.Exit;
                break;
            // ダイアログ閉じる
            case DialogPhase.Exit:
                // GameObject削除
                Destroy(this.gameObject);

                // フェーズを停止
                Phase = DialogPhase.None;
                break;
            default:
                // Any phase value outside the five handled cases is logged and left unchanged.
                Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                break;
        }

    }
}
