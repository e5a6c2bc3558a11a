/*
 * Drives the level-selection scroller. Each frame it turns the scroll offset into a level index;
 * when that index changes, it highlights the level, records it as the level to start, and shows or
 * hides the play control. A level counts as unlocked when the previous level has a saved score,
 * and level 0 is always open. The load control is rechecked every frame against the autosave entry
 * and the current difficulty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class ChooseLevelController : MonoBehaviour {
    /// <summary>
    /// Highest level index; GPSManager also compares against it for its last-level achievement.
    /// </summary>
    public static int MAXLEVELID = 36;

    public Animator loadAnimator;
    public Animator playAnimator;
    /// <summary>
    /// Height of one grid cell, which is the scroll distance between neighbouring levels.
    /// </summary>
    private float size;
    public List<RectTransform> levels;
    public DifficultMenu difficultMenu;
    public GameObject specialTitle;
    private int selectId;
    public ScrollSnap scrollerLevels;
	// Use this for initialization
	void Start () {
        // -1 never equals a computed index, so the first Update always runs the selection branch.
        selectId = -1;
        size = GetComponent<GridLayoutGroup>().cellSize.y;
	}
	// Update is called once per frame
    private int currentIDTemp;

	void Update () {
        // Adding 0.5 before truncating rounds to the nearest cell. With a cell height of 400 and
        // an offset of 1050, 2.625 + 0.5 = 3.125 gives index 3.
        currentIDTemp = (int)((GetComponent<RectTransform>().anchoredPosition.y/size)+0.5f);
        if(currentIDTemp<levels.Count && selectId != currentIDTemp){
            scrollerLevels.SetVisibleLevels(currentIDTemp);
            selectId = currentIDTemp;
            levels[currentIDTemp].GetComponent<Animator>().SetBool("Show", true);

            // Level 0 is always open; any other index is playable only if the level before it has
            // a saved score.
            if(PrefManager.HasPref(PrefManager.LevelScore,currentIDTemp-1)||currentIDTemp==0){
                PreLoadSceneController.idLevel = selectId;
                if(currentIDTemp<=MAXLEVELID)
                {
                    if(currentIDTemp == 6 ||
                        currentIDTemp == 10 ||
                        currentIDTemp == 15 ||
                        currentIDTemp == 20 ||
                        currentIDTemp == 25)
                    {
                        specialTitle.GetComponent<Animator>().speed = 1f;
                        // Switching the object off and on again restarts its animation from the
                        // beginning each time one of these levels is selected.
                        specialTitle.SetActive(false);
                        specialTitle.SetActive(true);
                        fps_Controller.Activate(5f);
                    }else{
                        specialTitle.GetComponent<Animator>().speed = 3f;
                    }
                }

                // ChooseSceneController.Play acts only while this flag is false, so clearing it
                // enables play for an unlocked level and setting it below blocks a locked one.
                if(playAnimator.GetBool("show"))
                {
                    playAnimator.SetBool("show", false);
                    fps_Controller.Activate(0.6f);
                }
            }else{
                if(!playAnimator.GetBool("show"))
                {
                    playAnimator.SetBool("show", true);
                    fps_Controller.Activate(0.6f);
                }
            }
            difficultMenu.IsUnrealUnlock(currentIDTemp);
            for(int i=0;i<levels.Count;i++)
            {
                if(i!=currentIDTemp)
                    levels[i].GetComponent<Animator>().SetBool("Show", false);
            }
            
        }

        // Load is offered only when an autosave exists for the level under the cursor and was made
        // at the current difficulty. Otherwise the flag is set, which ChooseSceneController.Load
        // treats as unavailable.
        if(PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
        {
            if(PrefManager.GetIntPref(PrefManager.AutoSaveIdLevel) == currentIDTemp &&
                PrefManager.GetIntPref(PrefManager.AutoSaveStageDifficult) == GameParametrs.DIFFICULT)
            {
                if(loadAnimator.GetBool("show"))
                {
                    loadAnimator.SetBool("show", false);
                    fps_Controller.Activate(0.6f);
                }

            }else{
                if(!loadAnimator.GetBool("show"))
                {
                    loadAnimator.SetBool("show", true);
                    fps_Controller.Activate(0.6f);
                }
            }
        }else{
            if(!loadAnimator.GetBool("show"))
            {
                loadAnimator.SetBool("show", true);
                fps_Controller.Activate(0.6f);
            }
        }
	}
}
