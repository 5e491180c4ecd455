/*
 * Grows the first nine clips of WorldBase's top list as stages are cleared. Start asks WorldBase
 * to load its clip lists and sizes the playing flags. Update fetches the top list on one frame and
 * the under list on the next, then stops each flagged clip once it reaches an idling label. A
 * caller either poses clips at once with ObjectSet, or plays one stage's growth with
 * ObjectAnimation and polls AnimEndCheck until it returns true. Once ObjectAnimation has passed
 * its switch, isSet makes both coroutines return at once for the rest of this object's life.
 */
using UnityEngine;
using System.Collections;
using pumpkin.swf;
using pumpkin.display;

/// <summary>
/// Same scheme as World4, over nine clips in the top list, indices 0 to 8. Clip n starts growing
/// at stage n+1 and takes three stages to reach 04_Idling. The top clip also holds the Leaf clip
/// that MapManager drives through WorldBase at stages 65 and 68.
/// </summary>
[RequireComponent(typeof(WorldBase))]
public class World7 : MonoBehaviour
{
    /// <summary>
    /// RequireComponent only guarantees a WorldBase on this object. All calls go through this
    /// reference, so it must be assigned.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;
    private int count = 0;
    /// <summary>
    /// Becomes true when ObjectAnimation finishes its switch. Nothing here resets it.
    /// </summary>
    private bool isSet = false;
    /// <summary>
    /// Stays null until Update fetches it. Every loop indexes entries 0 to 8, so the list needs at
    /// least nine clips.
    /// </summary>
    private MovieClip[] top;
    /// <summary>
    /// Nothing in this world is animated from this list. It is fetched only so the coroutines' wait
    /// can end.
    /// </summary>
    private MovieClip[] under;
    /// <summary>
    /// A flag is set by gotoAndPlay in ObjectAnimation and cleared by Update when that clip reaches
    /// an idling label.
    /// </summary>
    private bool[] playing;

    void Start()
    {
        // The lists must be loaded before Update can fetch them.
        worldBase.LoadChildMovieList();
        // The length must stay 9, the clip count that Update and both switches index into.
        playing = new bool[9];
        for (int i = 0; i < 9; i++)
        {
            playing[i] = false;
        }
    }
    void Update()
    {
        // Each list is fetched on its own frame and the frame ends there, so the stop loop first
        // runs two frames after Start at the earliest. A null result is retried next frame.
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
        for (int i = 0; i < 9; i++)
        {
            // Null entries are skipped here, though the coroutines index every entry without this
            // check.
            if (top[i] == null)
                continue;
            // Only flagged clips are stopped, so clips posed by ObjectSet are left alone. Stopping
            // a growing clip on arrival and clearing its flag is what ends a growth and lets
            // AnimEndCheck return true.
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
    /// Returns false while any clip is still growing. ObjectSet sets no flags, so posing alone
    /// leaves this true.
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
    /// Poses clips without touching playing or isSet: the pose after the growths of the stages
    /// before clearID. Values 2 to 10 pose clips; others change nothing.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        // After a growth has played, posing is skipped so the grown clips are not overwritten.
        if (isSet)
            yield break;
        // Waits frame by frame until Update has fetched both lists.
        while (top == null || under == null)
            yield return null;
        // For clearID 5: clips 0 and 1 go to 04_Idling, clip 2 to 03_Idling, clip 3 to 02_Idling.
        switch (clearID)
        {
            // Only clip 0 has grown once by stage 2.
            case 2:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 3:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 1; i < 2; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 4:
                for (int i = 0; i < 1; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 1; i < 2; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 2; i < 3; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 5:
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 2; i < 3; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 3; i < 4; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 6:
                for (int i = 0; i < 3; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 3; i < 4; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 4; i < 5; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 7:
                for (int i = 0; i < 4; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 4; i < 5; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 5; i < 6; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 8:
                for (int i = 0; i < 5; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 5; i < 6; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 6; i < 7; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 9:
                for (int i = 0; i < 6; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 6; i < 7; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 7; i < 8; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            // At stage 10, clips 0 to 6 are fully grown, clip 7 has grown twice and clip 8 once.
            case 10:
                for (int i = 0; i < 7; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 7; i < 8; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 8; i < 9; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
        }
    }

    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
            yield break;
        // Start has not run yet. Returning here leaves isSet false, so a later call can still play
        // the growth.
        if (playing == null)
            yield break;
        // A growth still in progress blocks a new one without setting isSet.
        for (int i = 0; i < playing.Length; i++)
        {
            if (playing[i])
                yield break;
        }
        // Waits for Update to fetch both lists, so the gotoAndPlay calls below have clips to act
        // on.
        while (top == null || under == null)
            yield return null;
        // Each step ends in the pose of ObjectSet(clearID + 1). Values outside 1 to 9 start
        // nothing.
        switch (clearID)
        {
            // Only clip 0 starts, making its first growth.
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
                for (int i = 1; i < 2; i++)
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
                for (int i = 1; i < 2; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 2; i < 3; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            // From clearID 4 on, three neighbouring clips move right by one each stage. Clip
            // clearID-3 makes its last growth, clip clearID-2 its second and clip clearID-1 its
            // first; here that is clips 1, 2 and 3.
            case 4:
                for (int i = 1; i < 2; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 2; i < 3; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 3; i < 4; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 5:
                for (int i = 2; i < 3; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 3; i < 4; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 4; i < 5; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 6:
                for (int i = 3; i < 4; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 4; i < 5; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 5; i < 6; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 7:
                for (int i = 4; i < 5; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 5; i < 6; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 6; i < 7; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 8:
                for (int i = 5; i < 6; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 6; i < 7; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 7; i < 8; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            // The last step: clip 6 finishes, clip 7 makes its second growth and clip 8 starts.
            case 9:
                for (int i = 6; i < 7; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 7; i < 8; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 8; i < 9; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
        }
        // Set even when no case matched, so any clearID blocks every later ObjectSet and
        // ObjectAnimation call.
        isSet = true;
    }
}
