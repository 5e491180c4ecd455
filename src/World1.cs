/*
 * Drives a row of fifteen stage-clear clips taken from the under list of the sibling WorldBase.
 * ObjectSet snaps each clip to the idle pose earned by earlier clears, and ObjectAnimation plays
 * the grow animation for the latest clear. Start asks WorldBase to load its child lists and clears
 * the playing flags. Update then fetches the top and under arrays on successive frames and, once
 * both exist, stops each flagged clip as soon as it lands on an idle label. Both coroutines wait
 * for those arrays, and isSet makes them do nothing once ObjectAnimation has finished its switch;
 * AnimEndCheck lets callers poll until every grow animation has settled.
 */
using System.Collections;
using pumpkin.display;
using UnityEngine;

[RequireComponent(typeof(WorldBase))]
public class World1 : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector. RequireComponent keeps a WorldBase on the same object, but this
    /// field still has to point at it, because nothing here looks it up.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;

    private int count;

    /// <summary>
    /// Set only after ObjectAnimation's switch completes. Once true, both ObjectSet and
    /// ObjectAnimation exit at once, so the clips are set up at most once per component.
    /// </summary>
    private bool isSet;


    /// <summary>
    /// Fetched in Update but never indexed in this class; its only role is as half of the readiness
    /// check both coroutines wait on.
    /// </summary>
    private MovieClip[] top;

    /// <summary>
    /// The clips actually driven. Update and both coroutines index it up to slot 14, so WorldBase
    /// must supply at least fifteen entries.
    /// </summary>
    private MovieClip[] under;


    /// <summary>
    /// One flag per under clip, true from the moment ObjectAnimation starts its grow animation
    /// until Update sees it reach an idle label. It is null until Start runs.
    /// </summary>
    private bool[] playing;

    // Use this for initialization
    private void Start()
    {
        // Loading is only requested here; the lists are read in Update, which retries each frame
        // until they are available.
        worldBase.LoadChildMovieList();
        playing = new bool[15];
        for (int i = 0; i < 15; ++i)
        {
            playing[i] = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Top and under are fetched on separate frames, returning after each, so the per-slot loop
        // never runs until both are non-null. If WorldBase returns null, the fetch is simply
        // repeated next frame.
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

        // Only flagged slots are inspected. A flagged clip is stopped on the first frame its
        // current label is 02_Idling, 03_Idling or 04_Idling, so the grow animation halts on its
        // idle pose. A clip that never reaches one of those labels stays flagged.
        for (int i = 0; i < 15; ++i)
        {
            if (!playing[i])
            {
                continue;
            }

            if (under[i] == null)
            {
                continue;
            }

            if ((under[i].currentLabel == "02_Idling" && playing[i]) || (under[i].currentLabel == "03_Idling" && playing[i]) || (under[i].currentLabel == "04_Idling" && playing[i]))
            {
                under[i].stop();
                playing[i] = false;
            }
        }
    }

    /// <summary>
    /// Returns true only when no slot is flagged, meaning every grow animation started by
    /// ObjectAnimation has been stopped by Update. It relies on Start having created the array.
    /// </summary>
    public bool AnimEndCheck()
    {
        foreach (var item in playing)
        {
            if (item)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Places clips at the idle poses of clears below clearID with gotoAndStop, without animating,
    /// so their flags stay false and Update ignores them. For clearID 4, slots 0–2 go to 04_Idling,
    /// 3–4 to 03_Idling and 5–7 to 02_Idling, and the rest are left alone. It does not set isSet.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        if (isSet)
        {
            yield break;
        }

        // Polls once per frame until Update has fetched both arrays, so this coroutine can be
        // started before WorldBase is ready.
        while (true)
        {
            if ((top != null) && (under != null))
            {
                break;
            }

            yield return null;
        }

        // Any exception, such as one from a null clip, is swallowed, and slots already moved in
        // this case keep their new pose.
        try
        {
            //clearID : ステージ番号
            switch (clearID)
            {
                // Slot groups are 0–2, 3–4, 5–7, 8, 9–10, 11, 12 and 13–14. Each higher clearID
                // moves every unlocked group one idle stage up, capped at 04_Idling, and unlocks
                // the next group at 02_Idling. clearID 1 and unlisted values change nothing.
                case 2:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 3:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 3; i < 5; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 4:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 3; i < 5; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 5; i < 8; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 5:
                    for (int i = 0; i < 5; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 5; i < 8; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 8; i < 9; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 6:
                    for (int i = 0; i < 8; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 8; i < 9; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 9; i < 11; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 7:
                    for (int i = 0; i < 9; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 9; i < 11; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 11; i < 12; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 8:
                    for (int i = 0; i < 11; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 11; i < 12; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 12; i < 13; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 9:
                    for (int i = 0; i < 12; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 12; i < 13; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }

                    for (int i = 13; i < 15; ++i)
                    {
                        under[i].gotoAndStop("02_Idling");
                    }
                    break;
                case 10:
                    for (int i = 0; i < 13; ++i)
                    {
                        under[i].gotoAndStop("04_Idling");
                    }

                    for (int i = 13; i < 15; ++i)
                    {
                        under[i].gotoAndStop("03_Idling");
                    }
                    break;
                default:
                    break;
            }
        }
        catch
        {
        }
        yield break;
    }
    /// <summary>
    /// Starts grow animations for clearID and flags each started slot so Update can stop it. For
    /// clearID 4, slots 3–4 play 03_Grow, 5–7 play 02_Grow and slot 8 plays 01_Grow. Slots 0–2,
    /// which ObjectSet(4) leaves at 04_Idling, are not touched.
    /// </summary>
    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
        {
            yield break;
        }

        // Exits if Start has not yet created the flags.
        if (playing == null)
        {
            yield break;
        }

        // Refuses to start while any earlier grow animation is still flagged, so a call cannot
        // restart clips mid-animation.
        for (int i = 0; i < playing.Length; ++i)
        {
            if (playing[i])
            {
                yield break;
            }
        }

        while (true)
        {
            if ((top != null) && (under != null))
            {
                break;
            }

            yield return null;
        }

        try
        {

            //clearID : ステージ番号
            switch (clearID)
            {
                // Case n plays 01_Grow on the group that ObjectSet(n+1) first shows at 02_Idling,
                // and 02_Grow or 03_Grow on the next older groups. For example, case 1 plays
                // 01_Grow on slots 0–2. clearID 10 and above start nothing.
                case 1:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 2:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 3; i < 5; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 3:
                    for (int i = 0; i < 3; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 3; i < 5; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 5; i < 8; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 4:
                    for (int i = 3; i < 5; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 5; i < 8; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 8; i < 9; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 5:
                    for (int i = 5; i < 8; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 8; i < 9; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 9; i < 11; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 6:
                    for (int i = 8; i < 9; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 9; i < 11; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 11; i < 12; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 7:
                    for (int i = 9; i < 11; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 11; i < 12; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 12; i < 13; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 8:
                    for (int i = 11; i < 12; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 12; i < 13; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    for (int i = 13; i < 15; ++i)
                    {
                        under[i].gotoAndPlay("01_Grow");
                        playing[i] = true;
                    }
                    break;
                case 9:
                    for (int i = 12; i < 13; ++i)
                    {
                        under[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    for (int i = 13; i < 15; ++i)
                    {
                        under[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }
                    break;
                default:
                    break;
            }

            // Reached even through the default case, so any call that passes the guards without an
            // exception disables both coroutines for good. If a clip throws, flags set earlier in
            // the case stay true and isSet stays false.
            isSet = true;
        }
        catch
        {
        }
        yield break;
    }
}
