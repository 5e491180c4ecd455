/*
 * Drives two rows of stage-clear clips from the sibling WorldBase, eleven slots each in its top
 * and under lists, tracking grow animations with a separate flag array per row. Start requests the
 * lists and clears both flag arrays. Update fetches top then under on successive frames and, once
 * both exist, stops each flagged clip in either row when it lands on 02, 03 or 04_Idling.
 * ObjectSet places clips at the idle poses of earlier clears, and ObjectAnimation plays the grow
 * animations for clearID and then sets isSet, after which neither coroutine does anything;
 * AnimEndCheck reports when both rows have settled.
 */
using System.Collections;
using pumpkin.display;
using UnityEngine;

[RequireComponent(typeof(WorldBase))]
public class World2 : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector; nothing here looks the WorldBase up, even though RequireComponent
    /// guarantees one exists.
    /// </summary>
    [SerializeField]
    private WorldBase worldBase;

    private int count;

    /// <summary>
    /// Becomes true at the end of ObjectAnimation; from then on both coroutines return immediately.
    /// </summary>
    private bool isSet;


    /// <summary>
    /// Main row, scanned over slots 0–10 in Update, so WorldBase must supply at least eleven
    /// entries.
    /// </summary>
    private MovieClip[] top;

    /// <summary>
    /// Second row, also scanned over eleven slots in Update, though the coroutines use only slots
    /// 0–3.
    /// </summary>
    private MovieClip[] under;


    /// <summary>
    /// Flags for top clips, paired with playing_u for under clips. Both arrays must be the same
    /// length, because ObjectAnimation indexes playing_u within playing's bounds.
    /// </summary>
    private bool[] playing;

    private bool[] playing_u;
    // Use this for initialization
    private void Start()
    {
        worldBase.LoadChildMovieList();
        playing = new bool[11];
        playing_u = new bool[11];
        for (int i = 0; i < 11; ++i)
        {
            playing[i] = false;
            playing_u[i] = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // As in World1, each list is fetched on its own frame and retried while null, so the loop
        // below only runs once both exist.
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

        // Each slot is checked in both rows against its own flag. A null clip is skipped and its
        // flag is left as it is.
        for (int i = 0; i < 11; ++i)
        {
            if (top[i] != null)
            {
                if ((top[i].currentLabel == "02_Idling" && playing[i]) || (top[i].currentLabel == "03_Idling" && playing[i]) || (top[i].currentLabel == "04_Idling" && playing[i]))
                {
                    top[i].stop();
                    playing[i] = false;
                }
            }

            if (under[i] != null)
            {
                if ((under[i].currentLabel == "02_Idling" && playing_u[i]) || (under[i].currentLabel == "03_Idling" && playing_u[i]) || (under[i].currentLabel == "04_Idling" && playing_u[i]))
                {
                    under[i].stop();
                    playing_u[i] = false;
                }
            }
        }
    }

    /// <summary>
    /// True only when no slot in either row is flagged.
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
        foreach (var item in playing_u)
        {
            if (item)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same waiting and tiering as World1, but over top groups 0–2, 3–5, 6–7 and 8, with
    /// under clips 0–3 added one at a time from clearID 4. For clearID 5, top 0–5 sit at 04_Idling,
    /// top 6–7 at 03_Idling, under 0 at 03_Idling and under 1 at 02_Idling. Nothing catches
    /// exceptions here, so an exception from a clip propagates out of the coroutine.
    /// </summary>
    public IEnumerator ObjectSet(int clearID)
    {
        if (isSet)
        {
            yield break;
        }

        // Waits a frame at a time until Update has fetched both rows.
        while (true)
        {
            if ((top != null) && (under != null))
            {
                break;
            }

            yield return null;
        }

        //clearID : ステージ番号
        switch (clearID)
        {
            case 2:
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndStop("02_Idling");
                }
                break;
            case 3:
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndStop("03_Idling");
                }

                for (int i = 3; i < 6; ++i)
                {
                    top[i].gotoAndStop("02_Idling");
                }
                break;
            case 4:
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndStop("04_Idling");
                }

                for (int i = 3; i < 6; ++i)
                {
                    top[i].gotoAndStop("03_Idling");
                }

                for (int i = 6; i < 8; ++i)
                {
                    top[i].gotoAndStop("02_Idling");
                }
                under[0].gotoAndStop("02_Idling");

                break;
            case 5:
                for (int i = 0; i < 6; ++i)
                {
                    top[i].gotoAndStop("04_Idling");
                }

                for (int i = 6; i < 8; ++i)
                {
                    top[i].gotoAndStop("03_Idling");
                }
                under[0].gotoAndStop("03_Idling");
                under[1].gotoAndStop("02_Idling");
                break;
            case 6:
            for (int i = 0; i < 8; ++i)
            {
                 top[i].gotoAndStop("04_Idling");
            }

                under[0].gotoAndStop("04_Idling");
                under[1].gotoAndStop("03_Idling");
            break;
            case 7:
                for (int i = 0; i < 8; ++i)
                {
                    top[i].gotoAndStop("04_Idling");
                }

                for (int i = 8; i < 9; ++i)
                {
                    top[i].gotoAndStop("02_Idling");
                }

                under[0].gotoAndStop("04_Idling");
                under[1].gotoAndStop("04_Idling");
                under[2].gotoAndStop("02_Idling");
                break;
            case 8:
            for (int i = 0; i < 8; ++i)
            {
                 top[i].gotoAndStop("04_Idling");
            }

                for (int i = 8; i < 9; ++i)
                {
                    top[i].gotoAndStop("03_Idling");
                }

                under[0].gotoAndStop("04_Idling");
                under[1].gotoAndStop("04_Idling");
                under[2].gotoAndStop("03_Idling");

            break;
            case 9:

                for (int i = 0; i < 9; ++i)
                {
                    top[i].gotoAndStop("04_Idling");
                }

                under[0].gotoAndStop("04_Idling");
                under[1].gotoAndStop("04_Idling");
                under[2].gotoAndStop("04_Idling");
                under[3].gotoAndStop("02_Idling");
                break;
            case 10:
                for (int i = 0; i < 9; ++i)
                {
                    top[i].gotoAndStop("04_Idling");
                }

                under[0].gotoAndStop("04_Idling");
                under[1].gotoAndStop("04_Idling");
                under[2].gotoAndStop("04_Idling");
                under[3].gotoAndStop("03_Idling");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Plays grow animations for clearID across both rows, flagging each started clip in playing or
    /// playing_u. For clearID 4, top 3–5 play 03_Grow, top 6–7 play 02_Grow, under 0 plays 02_Grow
    /// and under 1 plays 01_Grow. clearID 9 touches only under 3, and 10 and above start nothing.
    /// </summary>
    public IEnumerator ObjectAnimation(int clearID)
    {
        if (isSet)
        {
            yield break;
        }

        if (playing == null)
        {
            yield break;
        }

        // Any flag still set in either row makes the call a no-op, so it cannot restart clips
        // mid-animation.
        for (int i = 0; i < playing.Length; ++i)
        {
            if (playing[i] || playing_u[i])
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

        //clearID : ステージ番号
        switch (clearID)
        {
            case 1:
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 2:
           
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }
    
                for (int i = 3; i < 6; ++i)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                break;
            case 3:
                for (int i = 0; i < 3; ++i)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
   
                for (int i = 3; i < 6; ++i)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }

                for (int i = 6; i < 8; ++i)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }
                  
                    // The under row joins at clearID 3. Its flags go in playing_u, so Update
                    // checks each against the under clip rather than top.
                    under[0].gotoAndPlay("01_Grow");
                    playing_u[0] = true;
                break;
            case 4:
            
                for (int i = 3; i < 6; ++i)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }
 
                for (int i = 6; i < 8; ++i)
                {
                    top[i].gotoAndPlay("02_Grow");
                    playing[i] = true;
                }

                    under[0].gotoAndPlay("02_Grow");
                    under[1].gotoAndPlay("01_Grow");
                    playing_u[0] = true;
                    playing_u[1] = true;

                break;
            case 5:
         
                for (int i = 6; i < 8; ++i)
                {
                    top[i].gotoAndPlay("03_Grow");
                    playing[i] = true;
                }

                    under[0].gotoAndPlay("03_Grow");
                    under[1].gotoAndPlay("02_Grow");
                    playing_u[0] = true;
                    playing_u[1] = true;
                break;
            // Top slots 0–7 are not animated from here on, so only top 8 starts. Under 0, last
            // animated in case 5, is not touched.
            case 6:
              
                for (int i = 8; i < 9; ++i)
                {
                    top[i].gotoAndPlay("01_Grow");
                    playing[i] = true;
                }

                under[1].gotoAndPlay("03_Grow");
                under[2].gotoAndPlay("01_Grow");
                playing_u[1] = true;
                playing_u[2] = true;
                break;
            case 7:
     
                    for (int i = 8; i < 9; ++i)
                    {
                        top[i].gotoAndPlay("02_Grow");
                        playing[i] = true;
                    }

                    under[2].gotoAndPlay("02_Grow");
                playing_u[2] = true;
                break;
            case 8:
   
                    for (int i = 8; i < 9; ++i)
                    {
                        top[i].gotoAndPlay("03_Grow");
                        playing[i] = true;
                    }

                    under[2].gotoAndPlay("03_Grow");
                    under[3].gotoAndPlay("01_Grow");
                playing_u[2] = true;
                playing_u[3] = true;
                break;
            case 9:
                under[3].gotoAndPlay("02_Grow");
                playing_u[3] = true;
                break;
            default:
                break;
        }

        // Set after any clearID, including unlisted ones, unless an exception escapes the switch
        // first. From then on both coroutines return immediately.
        isSet = true;
    }
}
