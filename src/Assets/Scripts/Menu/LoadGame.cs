/*
 * Startup scene script. Start restores the saved audio switches, keeps the screen awake, and turns
 * off gyro, vSync and anti-aliasing. It then writes one fixed string into five donate item prefs
 * and shows the title. After 0.5 s it begins Google Play Games sign-in, and 1.5 s later it fades
 * to the main menu scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
    [SerializeField]
    public FadeController fade;
    [SerializeField]
    public GameObject title;

    private static Action<bool> sq;

    void InitGps()
    {
        GPSManager.ISAUTHENTICATE = false;

        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        GooglePlayGames.PlayGamesPlatform.Activate();

        // Sign-in completes through this callback, whose only effect is setting
        // GPSManager.ISAUTHENTICATE; it stays false from the reset above until then.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                GPSManager.ISAUTHENTICATE = true;
            }
            else
            {
                GPSManager.ISAUTHENTICATE = false;
            }
        });
    }

    IEnumerator Start()
    {
        LoadAudioParam();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Input.gyro.enabled = false;
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;       
               
        InitStinngItemsDonate();
        title.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        InitGps();
        yield return new WaitForSeconds(1.5f);

        StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
    }

    private void InitStinngItemsDonate()
    {
        for (int i = 0; i < 5; i++)
        {
            PrefManager.SetPref(PrefManager.stringItemDonate, i, "ERROR");
        }
    }

    /// <summary>
    /// A missing pref leaves the GameParametrs default unchanged; a stored 0 means off, and any
    /// other value means on.
    /// </summary>
    private void LoadAudioParam()
    {
        if (PrefManager.HasPref(PrefManager.SoundMusic))
        {
            bool value = true;
            if (PrefManager.GetIntPref(PrefManager.SoundMusic) == 0)
            {
                value = false;
            }
            GameParametrs.ISSOUND = value;
        }

        if (PrefManager.HasPref(PrefManager.SoundEffect))
        {
            bool value = true;
            if (PrefManager.GetIntPref(PrefManager.SoundEffect) == 0)
            {
                value = false;
            }
            GameParametrs.ISEFFECT = value;
        }
    }
}
