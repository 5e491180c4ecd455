/*
 * Grows the twelve clips of WorldBase's under list as stages are cleared, two neighbouring clips
 * at a time. Start asks WorldBase to load its clip lists and sizes the playing flags. Update
 * fetches the top list and then the under list on separate frames, after which it stops each
 * flagged clip once it reaches an idling label. A caller either poses clips at once with
 * ObjectSet, or plays one stage's growth with ObjectAnimation and polls AnimEndCheck until it
 * returns true. Once ObjectAnimation passes its switch, isSet makes both coroutines return at
 * once.
 */
using UnityEngine;
using System.Collections;
using pumpkin.swf;
using pumpkin.display;

/// <summary>
/// Same scheme as World6, over twelve clips in the under list, indices 0 to 11, advancing in
/// pairs. Pair n starts growing at stage n+1, so at clearID 10 every clip stands at 04_Idling.
/// </summary>
[RequireComponent(typeof(WorldBase))]
public class World8 : MonoBehaviour
{
    /// <summary>
    /// All calls go through this reference, so it must be assigned; RequireComponent only ensures a
    /// WorldBase exists on the object.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;
    private int count = 0;
    /// <summary>
    /// Becomes true when ObjectAnimation finishes its switch. Nothing here resets it.
    /// </summary>
    private bool isSet = false;
    /// <summary>
    /// Nothing in this world is animated from this list. It is fetched only so the coroutines' wait
    /// can end.
    /// </summary>
    private MovieClip[] top;
    /// <summary>
    /// Every loop indexes entries 0 to 11, so the list needs at least twelve clips.
    /// </summary>
    private MovieClip[] under;
    private bool[] playing;

    void Start()
    {
        worldBase.LoadChildMovieList();
        // The length must stay 12, the clip count that Update and both switches index into.
        playing = new bool[12];
        for (int i = 0; i < 12; i++)
        {
            playing[i] = false;
        }
    }
    void Update()
    {
        // One list is fetched per frame and the frame ends there. A null result is retried next
        // frame.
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
        for (int i = 0; i < 12; i++)
        {
            if (under[i] == null)
                continue;
            // A flagged clip that reaches 02_Idling, 03_Idling or 04_Idling is stopped there and
            // unflagged. Unflagged clips, such as those posed by ObjectSet, are left alone.
            if ((under[i].currentLabel == "02_Idling" && playing[i]) ||
                (under[i].currentLabel == "03_Idling" && playing[i]) ||
                (under[i].currentLabel == "04_Idling" && playing[i]))
            {
                under[i].stop();
                playing[i] = false;
            }
        }
    }

    /// <summary>
    /// Returns false while any clip is still growing.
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
        while (top == null || under == null)
            yield return null;
        // For clearID 5: clips 0 to 3 go to 04_Idling, clips 4 and 5 to 03_Idling, clips 6 and 7
        // to 02_Idling.
        switch (clearID)
        {
            // Only pair 0 (clips 0 and 1) has grown once by stage 2.
            case 2:
                for (int i = 0; i < 2; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            case 3:
                for (int i = 0; i < 2; i++)
                    under[i].gotoAndStop("03_Idling");
                for (int i = 2; i < 4; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            case 4:
                for (int i = 0; i < 2; i++)
                    under[i].gotoAndStop("04_Idling");
                for (int i = 2; i < 4; i++)
                    under[i].gotoAndStop("03_Idling");
                for (int i = 4; i < 6; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            case 5:
                for (int i = 0; i < 4; i++)
                    under[i].gotoAndStop("04_Idling");
                for (int i = 4; i < 6; i++)
                    under[i].gotoAndStop("03_Idling");
                for (int i = 6; i < 8; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            case 6:
                for (int i = 0; i < 6; i++)
                    under[i].gotoAndStop("04_Idling");
                for (int i = 6; i < 8; i++)
                    under[i].gotoAndStop("03_Idling");
                for (int i = 8; i < 10; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            case 7:
                for (int i = 0; i < 8; i++)
                    under[i].gotoAndStop("04_Idling");
                for (int i = 8; i < 10; i++)
                    under[i].gotoAndStop("03_Idling");
                for (int i = 10; i < 12; i++)
                    under[i].gotoAndStop("02_Idling");
                break;
            // Pairs 0 to 4 are fully grown; pair 5 (clips 10 and 11) has grown twice.
            case 8:
                for (int i = 0; i < 10; i++)
                    under[i].gotoAndStop("04_Idling");
                for (int i = 10; i < 12; i++)
                    under[i].gotoAndStop("03_Idling");
                break;
            // Clearing stage 8 finishes the last pair, so stages 9 and 10 share the fully grown
            // pose.
            case 9:
                for (int i = 0; i < 12; i++)
                    under[i].gotoAndStop("04_Idling");
                break;
            case 10:
                for (int i = 0; i < 12; i++)
                    under[i].gotoAndStop("04_Idling");
                break;
        }
    }

    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
            yield break;
        // Start has not run yet. Returning leaves isSet false, so a later call can still play.
        if (playing == null)
            yield break;
        // A growth still in progress blocks a new one without setting isSet.
        for (int i = 0; i < playing.Length; i++)
        {
            if (playing[i])
                yield break;
        }
        while (top == null || under == null)
            yield return null;
        // Each step ends in the pose of ObjectSet(clearID + 1). Values outside 1 to 9 start
        // nothing.
        switch (clearID)
        {
            // Only pair 0 starts, making its first growth.
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 2:
                for (int i = 0; i < 2; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 2; i < 4; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 3:
                for (int i = 0; i < 2; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 2; i < 4; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 4; i < 6; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            // From clearID 4 on, pair clearID-3 makes its last growth, pair clearID-2 its second
            // and pair clearID-1 its first. Here that is clips 2–3, 4–5 and 6–7.
            case 4:
                for (int i = 2; i < 4; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 4; i < 6; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 6; i < 8; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 5:
                for (int i = 4; i < 6; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 6; i < 8; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 8; i < 10; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 6:
                for (int i = 6; i < 8; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 8; i < 10; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 10; i < 12; i++)
                {
                    under[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            // No pair is left to start, so only pairs 4 and 5 continue.
            case 7:
                for (int i = 8; i < 10; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 10; i < 12; i++)
                {
                    under[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
            // Pair 5 (clips 10 and 11) makes its last growth, which finishes every clip.
            case 8:
                for (int i = 10; i < 12; i++)
                {
                    under[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                break;
        }
        // Set even when no case matched, as for clearID 9, so that call still blocks every later
        // ObjectSet and ObjectAnimation call.
        isSet = true;
    }
}
