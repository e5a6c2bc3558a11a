/*
 * Runs the loading screen as a coroutine. After a short delay, once UnlockLevel is above 1, it may
 * show a Unity Ads video on every other entry and wait for the ad callback. It then loads the
 * scene "<idLevel>_level" asynchronously, drives the fill bar and percent text, and lets the scene
 * activate once loading reaches 0.9. idLevel and isNeedShowPromo are static, so they keep their
 * values across scene loads and are shared with the code that opens this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Advertisements;

public class PreLoadSceneController : MonoBehaviour
{
    public static bool isNeedShowPromo = false;

    public AsyncOperation gameScene;
    public static int idLevel;
    public TextMeshProUGUI text;
    public FadeController fade;
    public Image fillImage;

    private bool isEndShowPromo = false;

    IEnumerator Start()
    {
        text.text = string.Format("{0:N0}%", 0);

        //! Тупая заглушка, для того чтобы игра запущеная не через меню не проомтала рекламы
        yield return new WaitForSeconds(0.3f);

        #region Promo
        if (PrefManager.GetIntPref(PrefManager.UnlockLevel) > 1)
        {
            if (isNeedShowPromo)
            {
                ShowPromo();
                while (!isEndShowPromo)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // The flag flips on every pass, so ads are tried on alternate loads: false means no ad
            // this time and true next time, true means an ad attempt and false next time.
            if (isNeedShowPromo)
            {
                isNeedShowPromo = false;
            }
            else
            {
                isNeedShowPromo = true;
            }
        }
        #endregion

        #region Loading
        gameScene = SceneManager.LoadSceneAsync(idLevel + "_level");
        // With activation held back, Unity stops reporting progress at 0.9 until
        // allowSceneActivation is set.
        gameScene.allowSceneActivation = false;
        while (!gameScene.isDone)
        {
            // Dividing by 0.9 maps the held-back range to 0..1, for example progress 0.45 gives a
            // fill of 0.5 and "50%".
            fillImage.fillAmount = gameScene.progress / 0.9f;
            text.text = string.Format("{0:N0}%", gameScene.progress / 0.9f * 100);
            if (gameScene.progress >= 0.9f)
            {
                text.text = string.Format("{0:N0}%", 1 * 100);
                yield return new WaitForEndOfFrame();
                gameScene.allowSceneActivation = true;
            }
            yield return new WaitForEndOfFrame();
        }
        #endregion
    }

    /// <summary>
    /// Sets isEndShowPromo at once when no ad is played, so the wait loop in Start ends without
    /// waiting.
    /// </summary>
    private void ShowPromo()
    {
        isEndShowPromo = false;
        bool hasSpecialOfferDuringGame = false;

        if (PrefManager.HasPref(PrefManager.SpecialOffer))
        {
            // A SpecialOffer count above 0 suppresses the video.
            if (PrefManager.GetIntPref(PrefManager.SpecialOffer) > 0)
            {
                hasSpecialOfferDuringGame = true;
            }
        }

        if (Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady("video") && !hasSpecialOfferDuringGame)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("video", options);
        }
        else
        {
            isEndShowPromo = true;
        }
    }
    /// <summary>
    /// Every handled result ends the wait, so a failed or skipped ad still lets loading continue.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                isEndShowPromo = true;
                break;
            case ShowResult.Finished:
                isEndShowPromo = true;
                break;
            case ShowResult.Skipped:
                isEndShowPromo = true;
                break;
        }
    }
}
