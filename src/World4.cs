/*
 * Shows progress for a clearID on six top movie clips. ObjectSet places clips on still idling
 * frames, and ObjectAnimation plays grow segments that Update stops when each clip reaches an
 * idling label. Update must first fetch the top and under lists from WorldBase on separate frames,
 * after Start has asked WorldBase to load them. The playing flags connect ObjectAnimation, Update
 * and AnimEndCheck, and isSet ends all further coroutine work once one animation has been
 * launched.
 */
using UnityEngine;
using System.Collections;
using pumpkin.swf;
using pumpkin.display;

[RequireComponent(typeof(WorldBase))]
public class World4 : MonoBehaviour
{
    /// <summary>
    /// Must be assigned in the inspector; RequireComponent only guarantees that a WorldBase exists
    /// on the GameObject.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;
    private int count = 0;
    /// <summary>
    /// Only ObjectAnimation sets this, and it never goes back to false in this class, so each
    /// instance runs at most one animation.
    /// </summary>
    private bool isSet = false;
    private MovieClip[] top;
    private MovieClip[] under;
    /// <summary>
    /// Six flags matching the six clips that Update polls; a true entry means that clip's grow
    /// segment is still running.
    /// </summary>
    private bool[] playing;

    /// <summary>
    /// The loop only restates the default false values, so AnimEndCheck returns true straight after
    /// Start.
    /// </summary>
    void Start()
    {
        worldBase.LoadChildMovieList();
        playing = new bool[6];
        for (int i = 0; i < 6; i++)
        {
            playing[i] = false;
        }
    }
    /// <summary>
    /// Spends one frame fetching top and another fetching under before the polling loop runs. The
    /// loop indexes top from 0 to 5, so the list needs six or more clips.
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
        for (int i = 0; i < 6; i++)
        {
            // Stops a clip only while it is flagged and sitting on the 02, 03 or 04 idling label,
            // then clears its flag so the check does not repeat.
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
    /// True when no clip is flagged, which is also the result before any animation has started.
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
    /// Places clips directly on idling frames for clearID and raises no flags. A clearID outside 2
    /// to 10 leaves every clip as it is.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        if (isSet)
            yield break;
        // Update sets top before it ever fetches under, so this wait ends as soon as top exists.
        while (top == null && under == null)
            yield return null;
        switch (clearID)
        {
            case 2:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 3:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 1; i < 1 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 4:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 1; i < 1 + 1; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
            case 5:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 2; i < 1 + 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 6:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 2; i < 1 + 2; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 2 + 1; i < 1 + 2 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            // For clearID 7, clips 0 to 2 go to 04_Idling, clip 3 to 03_Idling, clip 4 to
            // 02_Idling and clip 5 to 01_Idling.
            case 7:
                for (int i = 0; i < 3; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 3; i < 1 + 3; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 3 + 1; i < 1 + 3 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                for (int i = 0 + 3 + 1 + 1; i < 1 + 3 + 1 + 1; i++)
                    top[i].gotoAndStop("01_Idling");
                break;
            case 8:
                for (int i = 0; i < 4; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 4; i < 1 + 4; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 9:
                for (int i = 0; i < 4; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 4; i < 1 + 4; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 4 + 1; i < 1 + 4 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 10:
                for (int i = 0; i < 5; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 5; i < 1 + 5; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
        }
    }

    /// <summary>
    /// Plays grow segments on the clips that change between the pose for clearID and a later pose,
    /// flagging each one for Update to stop. Case 4, for instance, plays 03_Grow on clip 1 and
    /// 01_Grow on clip 2; the row then matches the ObjectSet pose for clearID 5, with clips 0 and 1
    /// at 04 and clip 2 at 02.
    /// </summary>
    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
            yield break;
        // Exits if playing has not been created yet or if any clip is still flagged, so a new run
        // never starts on top of a running one.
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
                for (int i = 0; i < 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 2:
                for (int i = 0; i < 1; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 1; i < 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 3:
                for (int i = 0; i < 1; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 1; i < 1 + 1; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
            case 4:
                for (int i = 0 + 1; i < 1 + 1; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 1 + 1; i < 1 + 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 5:
                for (int i = 0 + 2; i < 1 + 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 1; i < 1 + 2 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 6:
                for (int i = 0 + 2; i < 1 + 2; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 1; i < 1 + 2 + 1; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 2 + 1 + 1; i < 1 + 2 + 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 7:
                for (int i = 0 + 3; i < 1 + 3; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                break;
            case 8:
                for (int i = 0 + 4; i < 1 + 4; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 4 + 1; i < 1 + 4 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 9:
                for (int i = 0 + 4; i < 1 + 4; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 4 + 1; i < 1 + 4 + 1; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
        }
        // Set after any clearID, even one with no matching case.
        isSet = true;
    }
}
