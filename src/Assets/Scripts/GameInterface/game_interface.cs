/*
 * Runs the in-game control buttons: pause, resume, speed toggle, starting the lines and opening
 * the menu. All buttons except startLines do nothing until the AdviceGameStartGame pref exists.
 * startLines is what writes that pref, and it acts only once the AdviceGameTowerUpdate pref is
 * present, so the buttons unlock in a fixed order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class game_interface : MonoBehaviour
{
    [SerializeField]
    public GameObject play;

    [SerializeField]
    public GameObject stop;

    [SerializeField]
    public GameObject acceleration_on;

    [SerializeField]
    public GameObject acceleration_off;

    [SerializeField]
    public GameObject game_menu;

    [SerializeField]
    public GameObject road;
    


    public void pauseGame()
    {
        if (PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            play.SetActive(true);
            stop.SetActive(false);
            GameParametrs.ISPLAY = false;
        }
    }
    public void playGame()
    {
        if (PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            play.SetActive(false);
            stop.SetActive(true);
            GameParametrs.ISPLAY = true;
        }
    }
    /// <summary>
    /// acceleration_off being visible marks normal speed, so one press sets time scale 2 and the
    /// next press sets it back to 1. The two icons always swap together.
    /// </summary>
    public void acselGame()
    {        
        if (PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            if (acceleration_off.activeSelf)
            {
                acceleration_on.SetActive(true);
                acceleration_off.SetActive(false);
                camera_controller.SetTimeScale(2f);
            }
            else
            {
                acceleration_on.SetActive(false);
                acceleration_off.SetActive(true);
                camera_controller.SetTimeScale(1f);
            }
        }
    }

    public void startLines()
    {
        if (PrefManager.HasPref(PrefManager.AdviceGameTowerUpdate))
        {
            // The road starts only after the tower update advice pref exists, and only then is the
            // start-game pref written, which unlocks the other buttons.
            road.GetComponent<road_controller>().StartLine();
            PrefManager.SetPref(PrefManager.AdviceGameStartGame, 1);
        }
    }

    public void callMenu()
    {
        if (PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            game_menu_interface.isShow = true;
            game_menu.SetActive(true);
        }
    }
}
