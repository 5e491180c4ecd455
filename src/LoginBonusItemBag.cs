/*
 * Drives one bonus bag's movie clip through the pumpkin display library. Start caches the number,
 * bag and silhouette child clips of this object's MovieClipBehaviour. GetAnim, NotGetAnim and
 * Idling2Anim then send each slot's icon and count clips to frames named after item keys and
 * amounts, and ItemBagsilhouette fills a silhouette variant with the digits of a day. The other
 * methods either move the root clip to a label or report whether its current label matches one, so
 * callers poll those checks to learn when an animation has reached a point. Most methods read
 * LoginContent, which is set in Start, so Start must have run before they are called.
 */
using UnityEngine;
using System.Collections.Generic;

//ログインボーナスのセッティング担当
//袋とか数字とかのアニメーションを行う
//当日分の袋のセットとアイコンのセット
public class LoginBonusItemBag : MonoBehaviour
{
    /// <summary>
    /// Holds this same GameObject. Every call on the root clip goes through its MovieClipBehaviour.
    /// </summary>
    private GameObject LoginContent;
    private pumpkin.display.MovieClip LoginNumMC;
    private pumpkin.display.MovieClip LoginBagMC;
    private pumpkin.display.MovieClip LoginSilMC;
    private List<pumpkin.display.MovieClip> CountMCs;
    private List<pumpkin.display.MovieClip> ItemIconMCs;
    //アイコン達

    void Start()
    {
        LoginContent = this.gameObject;
        // Children are looked up once here by their instance names inside the root clip.
        // NotGetAnim and Idling2Anim look up the number and bag clips again instead of relying on
        // these cached values.
        LoginNumMC = (pumpkin.display.MovieClip)LoginContent.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("NumMC");
        LoginBagMC = (pumpkin.display.MovieClip)LoginContent.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("ItemBagMC");
        LoginSilMC = (pumpkin.display.MovieClip)LoginContent.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Silhouette_NormalMC");
        CountMCs = new List<pumpkin.display.MovieClip>(); //カウントMCのリスト
        ItemIconMCs = new List<pumpkin.display.MovieClip>(); //アイテムアイコンMCのリスト
    }

    void Update()
    {
    }

    //アイテムの個数、種類を受け取って各MCにセットするアニメーション
    public void GetAnim(List<Dictionary<string,int>> ItemCounts, int ItemKindCount)
    {
        // Slots are numbered from 1 and run on across every key of every dictionary in the list.
        // For example, [{a:2},{b:1,c:3}] fills ItemIconMC1..3 and CountMC1..3. The callers shown
        // pass the list's Count as ItemKindCount, which is the number of dictionaries, not the
        // number of keys.
        int SlotNumber = 1;
        // The number clip and the bag clip both go to the layout frame "Pattern" plus
        // ItemKindCount, for example Pattern3 for 3. This follows the argument, while the slots
        // below follow the keys.
        LoginNumMC.gotoAndStop("Pattern" + ItemKindCount.ToString());
        LoginBagMC.gotoAndStop("Pattern" + ItemKindCount.ToString());

        foreach (Dictionary<string, int> UnitBonus in ItemCounts)
        {
            foreach(string Unit in UnitBonus.Keys)
            {
                pumpkin.display.MovieClip IconMC = (pumpkin.display.MovieClip)LoginBagMC.getChildByName("ItemIconMC" + SlotNumber.ToString());
                // The icon's frame label is the item key itself, and the count frame is "Num" plus
                // the amount. For example, {a:2} sends ItemIconMC1 to frame a and CountMC1 to
                // Num2.
                IconMC.gotoAndStop(Unit);

                pumpkin.display.MovieClip CountMC = (pumpkin.display.MovieClip)LoginNumMC.getChildByName("CountMC" + SlotNumber.ToString());
                CountMC.gotoAndStop("Num" + UnitBonus[Unit].ToString());

                SlotNumber++;
            }
        }
        //袋とか数字とかのアニメーション
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("TurnUp_Get");
    }

    //未選択 アイテムの個数、種類を受け取って各MCにセットするアニメーション
    public void NotGetAnim(List<Dictionary<string, int>> ItemCounts, int ItemKindCount)
    {
        int SlotNumber = 1;
        // Slots are filled the same way as in GetAnim, except that the child clips are fetched
        // again from this object first. The root then plays TurnUp_NotGet instead of TurnUp_Get.
        LoginNumMC = (pumpkin.display.MovieClip)this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("NumMC");
        LoginBagMC = (pumpkin.display.MovieClip)this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("ItemBagMC");
        LoginNumMC.gotoAndStop("Pattern" + ItemKindCount.ToString());
        LoginBagMC.gotoAndStop("Pattern" + ItemKindCount.ToString());


        foreach (Dictionary<string, int> UnitBonus in ItemCounts)
        {
            foreach (string Unit in UnitBonus.Keys)
            {
                Debug.Log(Unit);
                pumpkin.display.MovieClip IconMC = (pumpkin.display.MovieClip)LoginBagMC.getChildByName("ItemIconMC" + SlotNumber.ToString());
                IconMC.gotoAndStop(Unit);

                pumpkin.display.MovieClip CountMC = (pumpkin.display.MovieClip)LoginNumMC.getChildByName("CountMC" + SlotNumber.ToString());
                CountMC.gotoAndStop("Num" + UnitBonus[Unit].ToString());

                SlotNumber++;
            }    
        }
        //袋とか数字とかのアニメーション
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("TurnUp_NotGet");
    }

    //入手アニメーションのラベルを確認してそのラベルが終わっているかどうかをBooleanで返す
    public bool CheckGetAnim(string checkanim)
    {
        // Returns true only while the root clip's current label exactly equals the argument. The
        // manager calls this every frame to wait for labels such as TurnUp_Get_end or
        // Go_ScaleMotion.
        if(LoginContent.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == checkanim)
            return true;
        return false;
    }

    //スケールモーションラベルにいるかどうか
    public bool CheckScaleMotion()
    {
        // Works like CheckGetAnim but with the fixed label Go_ScaleMotion.
        if (LoginContent.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Go_ScaleMotion")
            return true;
        return false;
    }
    //ダイアログが開いた状態かどうか
    public bool CheckDialogGet()
    {
        // Works like CheckGetAnim but with the fixed label Dialog_Get.
        if (LoginContent.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Dialog_Get")
            return true;
        return false;
    }
    
    //アイテムパック種類と日付を受け取ってシルエット
    public void ItemBagsilhouette(string bagType, string DayNumber)
    {
        Debug.Log("Silhouette_" + bagType);
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Silhouette_" + bagType);
        Debug.Log("Silhouette_" + bagType + "MC");
        // This local variable hides the LoginSilMC field. The lines below therefore use the child
        // named "Silhouette_" + bagType + "MC", for example Silhouette_Special01MC, and not the
        // clip cached in Start.
        pumpkin.display.MovieClip LoginSilMC = (pumpkin.display.MovieClip)LoginContent.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Silhouette_" + bagType + "MC");

        // DayNumber is the day written in decimal. Its length picks the pattern, and each digit
        // drives one counter. For example, "12" gives Pattern2, with CountMC1 on Num1 and CountMC2
        // on Num2.
        LoginSilMC.gotoAndStop("Pattern" + DayNumber.Length);

        for (int i = 0; i < DayNumber.Length; i++)
        {
            // Counter clips are numbered from 1, while i starts at 0, so digit i goes to
            // CountMC(i+1).
            pumpkin.display.MovieClip CountMC = (pumpkin.display.MovieClip)LoginSilMC.getChildByName("CountMC" + (i + 1).ToString());
            CountMC.gotoAndStop("Num" + DayNumber.Substring(i, 1));
        }
    }

    //とりあえずアニメーションだけループさせました
    public void Idling2Anim(List<Dictionary<string, int>> ItemCounts, int ItemKindCount)
    {
        // Plays Idling02 on the root first, then fills the slots as NotGetAnim does, but starts no
        // TurnUp label afterward.
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Idling02");
        int SlotNumber = 1;
        LoginNumMC = (pumpkin.display.MovieClip)this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("NumMC");
        LoginBagMC = (pumpkin.display.MovieClip)this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("ItemBagMC");
        LoginNumMC.gotoAndStop("Pattern" + ItemKindCount.ToString());
        LoginBagMC.gotoAndStop("Pattern" + ItemKindCount.ToString());


        foreach (Dictionary<string, int> UnitBonus in ItemCounts)
        {
            foreach (string Unit in UnitBonus.Keys)
            {
                Debug.Log(Unit);
                pumpkin.display.MovieClip IconMC = (pumpkin.display.MovieClip)LoginBagMC.getChildByName("ItemIconMC" + SlotNumber.ToString());
                IconMC.gotoAndStop(Unit);

                pumpkin.display.MovieClip CountMC = (pumpkin.display.MovieClip)LoginNumMC.getChildByName("CountMC" + SlotNumber.ToString());
                CountMC.gotoAndStop("Num" + UnitBonus[Unit].ToString());

                SlotNumber++;
            }
        }
    }

    

    //スケールモーションアニメーション
    public void ScaleAnim()
    {
        // After this, the manager waits for the Dialog_Get label through CheckGetAnim.
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("ScaleMotion");
    }

    //引数のアニメーションを挿入する関数
    public void StartAnim(string MovieName)
    {
        // Plays any label given by name. It reads gameObject directly rather than LoginContent.
        this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay(MovieName);
    }

    //ループさせてる関数
    public void IdlingAnim()
    {
        // Jumps to Idling01 and stops the root timeline on that frame, rather than playing from
        // it.
        this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Idling01");
    }
    //アニメーションが終わったもの判定
    public bool CheckAnimState()
    {
        // Returns true only while the root clip's current label is Out_end.
        if (LoginContent.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Out_end")
        {
            return true;
        }
        return false;
    }

    //アニメーションを再生
    public void EndAnim()
    {
        // Starts the Out label. The manager calls this on every bag except the chosen one.
        LoginContent.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
    }
}
