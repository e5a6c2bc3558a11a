/*
 * Main menu page. Start creates TotalMoney as 0 if it was never saved, remembers the page's
 * resting position, and initialises the settings page. Buttons set animator flags on the parent to
 * bring in the settings, cloud or authors pages, fade to the level choice scene, show the
 * leaderboard when signed in, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class main_menu_controller : MonoBehaviour
{
    Vector3 startPosition;

    [SerializeField]
    public FadeController fade;

    [SerializeField]
    public settings_menu_controller settings;

    void Start()
    {
        if (!PrefManager.HasPref(PrefManager.TotalMoney))
        {
            PrefManager.SetPref(PrefManager.TotalMoney, 0);
        }

        startPosition = GetComponent<RectTransform>().localPosition;

        settings.Init();
    }
    
    /* Страт загрузки сцены*/
    public void continueGame()
    {
        // Ignored unless FadeController.isClose is true; ExitApp uses the same gate.
        if (FadeController.isClose)
        {
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }

    
    /* Открыть страницу с настройками*/
    public void callSettingsMenu()
    {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowSettings", true);
    }

    /* Открыть страницу с облаком*/
    public void callCloudMenu()
    {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowCloud", true);
    }
    

    /* Открыть страницу с авторами*/
    public void callAuthorsMenu()
    {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowAuthors", true);
    }

    public void ShowLeaderboardUI()
    {
        // The leaderboard opens only after the sign-in started in LoadGame has succeeded.
        if (GPSManager.ISAUTHENTICATE == true)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }

    public void OtherGames()
    { 
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
    }
    

    /* Выход из приложения*/
    public void ExitApp()
    {
        if (FadeController.isClose)
        {
            Application.Quit();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape quits only while the page sits at the position saved in Start; while it is
            // moved aside, the settings and about pages handle Escape themselves.
            if (GetComponent<RectTransform>().localPosition == startPosition)
            {
                ExitApp();
            }
        }


        
    }
}
