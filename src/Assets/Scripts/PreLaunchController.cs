/*
 * After about half a second it triggers one startup action on whichever reference is assigned.
 * References are checked in a fixed order: menu, scene choice, shop, then game interface, and only
 * the first non-null one is called. If none is assigned, nothing happens.
 */
using UnityEngine;

public class PreLaunchController : MonoBehaviour {

    /// <summary>
    /// Countdown in seconds. With 0.016-second frames it is still 0.004 after 31 frames and goes
    /// below zero on the 32nd, when the action fires.
    /// </summary>
    private float time = 0.5f;
    private bool isDone = false;
    public main_menu_controller menuController;
    public ChooseSceneController chooseController;
    public MagazineController magazineController;
    public game_interface gameInterface;

	// Update is called once per frame
	void Update () {
        if (isDone == false)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                // Set before any call, so the action is attempted only once, even when no
                // reference is assigned.
                isDone = true;
                if (menuController != null)
                {
                    menuController.continueGame();
                    return;
                }
                if (chooseController != null)
                {
                    chooseController.Play();
                    return;
                }
                if (magazineController != null)
                {
                    magazineController.LoadGame();
                    return;
                }
                if (gameInterface != null)
                {
                    gameInterface.startLines();
                    return;
                }
                
            }
        }
	}
}
