/*
 * Handles the buttons of the level-selection scene. Play, Load and Back start a fade to another
 * scene, and the other two open Google Play's achievement or leaderboard screens. A scene switch
 * starts only while FadeController.isClose is true. Play and Load also require their animator's
 * "show" flag, which ChooseLevelController sets, to be false.
 */
using UnityEngine;

public class ChooseSceneController : MonoBehaviour {
    public FadeController fade;
    public Animator playAnimator;
    public Animator loadAnimator;

    public void Play()
    {
        if(FadeController.isClose && !playAnimator.GetBool("show")){
            fps_Controller.Activate(0.5f);
            // Records that the player has used Play, stored as 1, before the scene switch begins.
            PrefManager.SetPref(PrefManager.AdviceChoosePlay,1);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
        }
    }

    public void Load()
    {
        if(FadeController.isClose && !loadAnimator.GetBool("show")){
            fps_Controller.Activate(0.5f);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
        }
    }

    public void Back()
    {
        if(FadeController.isClose){
            fps_Controller.Activate(0.5f);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
        }
    }

    void Update()
    {
        // The Escape key, which Unity also reports for the Android back button, takes the same
        // path as the Back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    public void ShowAchievement()
    {
        if(GPSManager.ISAUTHENTICATE)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ShowLeaderboards()
    {
        if(GPSManager.ISAUTHENTICATE)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
