/*
 * Drives two SWF movie clips, top and under, through their labelled frames to show a tree's
 * seasonal decorations and leaf animation. LoadChildMovieList finds each clip's children named
 * Obj01, Obj02 and so on, parks them on "01_Idling" and keeps them in two arrays. The getters and
 * the AfterSeason coroutine read those arrays, and AfterSeason waits until they exist before it
 * jumps both clips to "After". The Leaf methods act only on top, and PlaySWF and StopSWF switch
 * both MovieClipBehaviour components on or off.
 */
using UnityEngine;
#pragma warning disable 0108

using pumpkin.swf;
using pumpkin.display;
using pumpkin.text;
using pumpkin.geom;
using Debug = UnityEngine.Debug;

public class WorldBase : MonoBehaviour
{
    /// <summary>
    /// Its MovieClipBehaviour holds the Obj children, the "Leaf" clip and the frame labels that
    /// CheckGoIdling and CheckAfter read.
    /// </summary>
    [HeaderAttribute("World SWF")]
    [SerializeField]
    private GameObject top;
    [SerializeField]
    private GameObject under;

    /// <summary>
    /// Null until LoadChildMovieList runs; slot n-1 holds child Obj n, or null when it is missing
    /// or its lookup failed.
    /// </summary>
    private MovieClip[] topChildMovie = null;
    private MovieClip[] underChildMovie = null;

    void Start()
    {
    }

    /// <summary>
    /// 木に絡ませている葉のアニメーションをIdlingから始める
    /// </summary>
    public void LoadChildMovieList()
    {
        Debug.LogError("LoadChildMovieList Start ");
        // There are 99 slots, but the loop runs i from 1 to 98, so the last slot is never filled.
        topChildMovie = new MovieClip[99];
        underChildMovie = new MovieClip[99];

        // The name is built with two-digit padding: i = 1 gives "Obj01" and i = 12 gives "Obj12".
        for (int i = 1; i < 99; i++)
        {
            try
            {
                Debug.LogError("01_Idling start:" + i);
                // These checks only log. When something is null, the next dereference throws, and
                // the catch below stores null for this slot.
                if(top == null)
                {
                    Debug.LogError("top == null:" + i);
                }
                if (top.GetComponent<MovieClipBehaviour>() == null)
                {
                    Debug.LogError("top.GetComponent<MovieClipBehaviour>() == null:" + i);
                }
                if (top.GetComponent<MovieClipBehaviour>().movieClip == null)
                {
                    Debug.LogError("top.GetComponent<MovieClipBehaviour>().movieClip == null:" + i);
                }

                if (top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Obj" + i.ToString("00")) == null)
                {
                    Debug.LogError("top.GetComponent<MovieClipBehaviour>().movieClip(Obj+) == null:" + i);
                }
                topChildMovie[i - 1] = top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Obj" + i.ToString("00")) as MovieClip;
                if (topChildMovie[i - 1] == null)
                {
                    Debug.LogError("topChildMovie[i - 1]: " + i);
                }
                else
                {
                    topChildMovie[i - 1].gotoAndStop("01_Idling");
                    Debug.LogError("01_Idling end:" + i);
                }
            }
            catch
            {
                Debug.LogError("01_Idling catch:" + i);
                topChildMovie[i - 1] = null;
            }
            // The lookup on under has its own try, so an exception on top does not stop this child
            // from being read.
            try
            {
                Debug.LogError("01_Idling under start:" + i);
                underChildMovie[i - 1] = under.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Obj" + i.ToString("00")) as MovieClip;
                if (underChildMovie[i - 1] == null)
                {
                    Debug.LogError("underChildMovie[i - 1]: " + i);
                }
                else
                {
                    underChildMovie[i - 1].gotoAndStop("01_Idling");
                    Debug.LogError("01_Idling under end:" + i);
                }
            }
            catch
            {
                Debug.LogError("01_Idling under catch:" + i);
                underChildMovie[i - 1] = null;
            }

            // The scan stops at the first number missing from both clips. If Obj01 to Obj05 exist
            // in either clip but Obj06 exists in neither, the loop breaks at i = 6 and later slots
            // stay null.
            if (topChildMovie[i - 1] == null && underChildMovie[i - 1] == null)
            {
                Debug.LogError("01_Idling break:" + i);
                break;
            }
        }
        Debug.LogError("LoadChildMovieList end ");
    }

    //木に絡ませているアニメを取得
    public MovieClip[] GetTopChildMovieList()
    {
        // Returns the field array itself, which is null before LoadChildMovieList and may hold
        // null entries.
        return topChildMovie;
    }
    public MovieClip[] GetUnderChildMovieList()
    {
        return underChildMovie;
    }

    // 葉のアニメーションはtopにのみあるため別途作成
    public void LeafIn()
    {
        try
        {
            // If there is no "Leaf" child, the cast gives null, and the exception from the next
            // call is swallowed by the empty catch.
            var leaf = top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Leaf") as pumpkin.display.MovieClip;
            leaf.gotoAndStop("move_in");
        }
        catch { }
    }
    public void LeafOut()
    {
        try
        {
            var leaf = top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Leaf") as pumpkin.display.MovieClip;
            leaf.gotoAndStop("move_out");
        }
        catch { }
    }
    public void LeafIdling()
    {
        try
        {
            var leaf = top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Leaf") as pumpkin.display.MovieClip;
            leaf.gotoAndStop("Idling");
        }
        catch { }
    }

    /// <summary>
    /// 季節の飾りすべて消す（スクリプトから呼ぶ用
    /// </summary>
    public void BeforeSeason()
    {
        // gotoAndStop holds each clip on the "Before" frame instead of playing on from it.
        top.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Before");
        under.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Before");
    }

    /// <summary>
    /// 季節の飾りすべて出す
    /// 木のアニメと葉っぱのアニメでタイミングずれてエラーをはくので一応ロードが終わってから
    /// </summary>
    public System.Collections.IEnumerator AfterSeason()
    {
        // LoadChildMovieList assigns both arrays in one synchronous call, so this loop ends on the
        // first frame after that call has run. If it is never called, the loop waits forever.
        while (true)
        {
            if (topChildMovie != null || underChildMovie != null)
            {
                break;
            }
       
            yield return null;
        }

        top.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("After");
        under.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("After");
    }

    // 季節の飾り一個ずつ呼ぶ場合は、Topとかの個別実行を使う

    public void ClearSeason()
    {
        // Unlike Before and After, gotoAndPlay keeps the clips playing from the "Release" label.
        top.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
        under.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
    }

    public void TopRelease()
    {
        top.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
    }

    public void UnderRelease()
    {
        under.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
    }

    /// <summary>
    /// GoIdling状態判定。
    /// mapManager、改めてEventDelegateつくらないといけないから新規作成で
    /// </summary>
    /// <returns>GoIdlingならTrue</returns>
    public bool CheckGoIdling()
    {
        // Only top's current label is compared; the state of under is not consulted.
        if (top.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "GoIdling")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// After状態判定。
    /// mapManager、改めてEventDelegateつくらないといけないから新規作成で
    /// </summary>
    /// <returns>Afterならtrue</returns>
    public bool CheckAfter()
    {
        if (top.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "After")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// アニメーション実行
    /// uGUIのイベント呼ぶときにスクリプトを開始させてないと動かないようなので
    /// インスペクターから動かしてる
    /// </summary>
    public void PlaySWF()
    {
        // Enabling the components lets the pumpkin MovieClipBehaviour on each object run its Unity
        // update callbacks again.
        top.GetComponent<MovieClipBehaviour>().enabled = true;
        under.GetComponent<MovieClipBehaviour>().enabled = true;
    }

    /// <summary>
    /// アニメーション停止
    /// uGUIのイベント呼ぶときにスクリプトを停止させてないと動かないようなので
    /// インスペクターから止めてる
    /// </summary>
    public void StopSWF()
    {
        top.GetComponent<MovieClipBehaviour>().enabled = false;
        under.GetComponent<MovieClipBehaviour>().enabled = false;
    }
}
