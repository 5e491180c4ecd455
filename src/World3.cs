/*
 * Drives a row of seven SWF movie clips that show progress for a clearID. ObjectSet jumps clips
 * straight to still idling frames, while ObjectAnimation plays grow segments that Update halts
 * once each clip reaches an idling label. Start asks WorldBase to load the child clips, and Update
 * then fetches the top list and the under list on separate frames before it starts polling. The
 * playing array is the state all of them share: ObjectAnimation raises flags, Update clears them,
 * and AnimEndCheck reports when none are left.
 */
using UnityEngine;
using System.Collections;
using pumpkin.swf;
using pumpkin.display;

[RequireComponent(typeof(WorldBase))]
public class World3 : MonoBehaviour
{
    /// <summary>
    /// RequireComponent keeps a WorldBase on this GameObject, but this serialized field still has
    /// to reference one, because Start calls it directly.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;
    private int count = 0;
    /// <summary>
    /// Set true only when ObjectAnimation finishes its switch. From then on, ObjectSet and
    /// ObjectAnimation on this component exit before touching any clip.
    /// </summary>
    private bool isSet = false;
    /// <summary>
    /// Null until Update fetches it, and both coroutines wait on that; Update then reads entries 0
    /// to 6.
    /// </summary>
    private MovieClip[] top;
    private MovieClip[] under;
    /// <summary>
    /// One flag per clip index. A flag is true while that clip plays a grow segment that Update has
    /// not yet stopped.
    /// </summary>
    private bool[] playing;

    /// <summary>
    /// Loads the child clips first so the getters called in Update have something to return. Every
    /// flag starts false, so AnimEndCheck reports true until an animation begins.
    /// </summary>
    void Start()
    {
        worldBase.LoadChildMovieList();
        playing = new bool[7];
        for (int i = 0; i < 7; i++)
        {
            playing[i] = false;
        }
    }
    /// <summary>
    /// Fetches top, then under, each on its own frame, returning early each time, so polling starts
    /// only once both are non-null. Polling reads the first seven top clips, so that list must hold
    /// at least seven.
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
        for (int i = 0; i < 7; i++)
        {
            // A flagged clip that has reached any of the three idling labels is stopped on that
            // frame and unflagged. Unflagged clips are skipped, so poses set by ObjectSet are left
            // alone here.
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
    /// Returns false while any flag is set and true otherwise, including before any animation has
    /// run. It reads playing, so Start must have run first.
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
    /// Jumps clips to fixed idling frames for clearID without playing anything or raising flags. It
    /// does not set isSet, so it can be called again, and a clearID with no case changes nothing.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        if (isSet)
            yield break;
        // Update assigns top before it ever fetches under, so this wait ends as soon as top is
        // available.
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
                for (int i = 0 + 1 + 1; i < 1 + 1 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 5:
                // For clearID 5, clips 0 and 1 go to 04_Idling, clip 2 to 03_Idling and clip 3 to
                // 02_Idling; higher IDs put more clips at 04_Idling.
                for (int i = 0; i < 2; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 2; i < 1 + 2; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 2 + 1; i < 1 + 2 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 6:
                for (int i = 0; i < 3; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 3; i < 1 + 3; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 3 + 1; i < 1 + 3 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 7:
                for (int i = 0; i < 4; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 4; i < 1 + 4; i++)
                    top[i].gotoAndStop("03_Idling");
                for (int i = 0 + 4 + 1; i < 1 + 4 + 1; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 8:
                for (int i = 0; i < 5; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 5; i < 1 + 5; i++)
                    top[i].gotoAndStop("03_Idling");
                break;
            case 9:
                for (int i = 0; i < 6; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 6; i < 1 + 6; i++)
                    top[i].gotoAndStop("02_Idling");
                break;
            case 10:
                for (int i = 0; i < 6; i++)
                    top[i].gotoAndStop("04_Idling");
                for (int i = 0 + 6; i < 1 + 6; i++)
                    top[6].gotoAndStop("03_Idling");
                break;
        }
    }

    /// <summary>
    /// Starts the grow segments that carry the row on from the pose ObjectSet gives for clearID.
    /// Each started clip is flagged so Update can stop it at its next idling label.
    /// </summary>
    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
            yield break;
        // Exits if Start has not run yet, or if an earlier animation is still flagged, so two runs
        // never overlap on the same clips.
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
                for (int i = 0 + 1 + 1; i < 1 + 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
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
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 1 + 1 + 1; i < 1 + 1 + 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 5:
                // For clearID 5, clip 2 plays 03_Grow, clip 3 plays 02_Grow and clip 4 plays
                // 01_Grow. The row then ends in the pose ObjectSet gives for clearID 6.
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
            case 6:
                for (int i = 0 + 3; i < 1 + 3; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 3 + 1; i < 1 + 3 + 1; i++)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 3 + 1 + 1; i < 1 + 3 + 1 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 7:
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
            case 8:
                for (int i = 0 + 5; i < 1 + 5; i++)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
                for (int i = 0 + 5 + 1; i < 1 + 5 + 1; i++)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 9:
                for (int i = 0 + 6; i < 1 + 6; i++)
                {
                    top[6].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
                break;
        }
        // Reached for every clearID, even one with no case, so a run that started nothing still
        // blocks all later calls to both coroutines.
        isSet = true;
    }
}
