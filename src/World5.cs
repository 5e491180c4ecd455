/*
 * Controls eleven top movie clips, mostly in pairs, to show progress for a clearID. ObjectSet
 * jumps clips to still idling frames, and ObjectAnimation starts grow segments and flags them so
 * Update can stop each one at an idling label. Start loads the clips through WorldBase, and Update
 * fetches the top and under lists on two separate frames before it starts polling. AnimEndCheck
 * reads the same flags to report when every animation has stopped, and isSet blocks both
 * coroutines after one animation launch.
 */
using UnityEngine;
using System.Collections;
using pumpkin.swf;
using pumpkin.display;

[RequireComponent(typeof(WorldBase))]
public class World5 : MonoBehaviour
{
    /// <summary>
    /// Must reference a WorldBase; RequireComponent ensures one exists but does not fill in this
    /// field.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;
    private int count = 0;
    /// <summary>
    /// Becomes true at the end of ObjectAnimation and is never cleared here.
    /// </summary>
    private bool isSet = false;
    private MovieClip[] top;
    private MovieClip[] under;
    /// <summary>
    /// Eleven flags, one for each top clip that Update polls.
    /// </summary>
    private bool[] playing;

    /// <summary>
    /// WorldBase loads the child clips here; the flags begin false, so AnimEndCheck returns true
    /// until an animation is launched.
    /// </summary>
    void Start()
    {
        worldBase.LoadChildMovieList();
        playing = new bool[11];
        for (int i = 0; i < 11; i++)
        {
            playing[i] = false;
        }
    }
    /// <summary>
    /// Fetches top and under on separate frames, returning after each, and only then polls clips 0
    /// to 10.
    /// </summary>
    void Update()
    {
        if (top == null)
        {
            top = worldBase.GetTopChildMovieList();
            return;
        }
        if (under == null)
        {
            under = worldBase.GetUnderChildMovieList();
            return;
        }
        for (int i = 0; i < 11; i++)
        {
            // A null slot in top is skipped, so a missing clip does not stop the other ten from
            // being polled.
            if (top[i] == null)
                continue;
            // Only a flagged clip sitting on an idling label is stopped and unflagged.
            if ((top[i].currentLabel == "02_Idling" && playing[i]) ||
                (top[i].currentLabel == "03_Idling" && playing[i]) ||
                (top[i].currentLabel == "04_Idling" && playing[i]))
            {
                top[i].stop();
                playing[i] = false;
            }
        }
    }

    /// <summary>
    /// Returns false if any flag is still set; with no flags set it returns true.
    /// </summary>
    public bool AnimEndCheck()
    {
        foreach (bool p in playing)
        {
            if (p)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Sets still poses for clearID without playing or flagging anything; unlike Update, it does
    /// not skip null clips.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        if (isSet)
            yield break;
        // Because Update fetches top before under, this wait lasts until top is set.
        while (top == null && under == null)
            yield return null;
        switch (clearID)
        {
            case 2:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 3:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 2; i < 2 + 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            // For clearID 4, clips 0 and 1 go to 04_Idling, clips 2 and 3 to 03_Idling, and clips
            // 4 and 5 to 02_Idling.
            case 4:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 2; i < 2 + 2; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 2 + 2; i < 2 + 2 + 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 5:
                for (int i = 0; i < 4; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 4; i < 2 + 4; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 4 + 2; i < 2 + 4 + 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 6:
                for (int i = 0; i < 6; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 6; i < 2 + 6; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
            case 7:
                for (int i = 0; i < 8; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 8; i < 1 + 8; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 8:
                for (int i = 0; i < 8; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 8; i < 1 + 8; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
            case 9:
                for (int i = 0; i < 9; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 9; i < 2 + 9; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 10:
                for (int i = 0; i < 9; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 9; i < 2 + 9; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
        }
    }

    /// <summary>
    /// Launches grow segments on the clips that change for clearID and flags them, then sets isSet.
    /// Case 4 plays 03_Grow on clips 2 and 3, 02_Grow on clips 4 and 5, and 01_Grow on clips 6 and
    /// 7, which leads to the ObjectSet pose for clearID 5.
    /// </summary>
    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
            yield break;
        // Bails out if Start has not run or if any clip is still flagged from an earlier run.
        if (playing == null)
            yield break;
        for (int i = 0; i < playing.Length; i++)
        {
            if (playing[i])
                yield break;
        }
        while (top == null && under == null)
            yield return null;
        switch (clearID)
        {
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 2:
                for (int i = 0; i < 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2; i < 2 + 2; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 3:
                for (int i = 0; i < 2; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2; i < 2 + 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 2; i < 2 + 2 + 2; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 4:
                for (int i = 0 + 2; i < 2 + 2; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 2; i < 2 + 2 + 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 2 + 2; i < 2 + 2 + 2 + 2; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 5:
                for (int i = 0 + 4; i < 2 + 4; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 4 + 2; i < 2 + 4 + 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
            case 6:
                for (int i = 0 + 6; i < 2 + 6; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                // Runs once with i equal to 8, so clip 8 plays 01_Grow and flag 8 is set.
                for (int i = 0 + 6 + 2; i < 1 + 6 + 2; i++)
                {
                    top[8].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 7:
                for (int i = 0 + 8; i < 1 + 8; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
            case 8:
                for (int i = 0 + 8; i < 1 + 8; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                // Covers clips 9 and 10, which start 01_Grow alongside clip 8's 03_Grow.
                for (int i = 0 + 8 + 1; i < 2 + 8 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 9:
                for (int i = 0 + 9; i < 2 + 9; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
        }
        // Set for any clearID, including one that started nothing.
        isSet = true;
    }
}
