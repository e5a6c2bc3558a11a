/*
 * Saves the button's language and reloads the main menu through a fade. Start turns the enum name
 * into a tag by replacing underscores with hyphens. Push clears Localization.lanMan and stores the
 * tag, so it relies on Start having run. The scene switch starts only while FadeController.isClose
 * is true.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizationButtonLanguageChange : MonoBehaviour {

    public LanguageListGameSupport lanCode;
    private string lanCodeString;
    public FadeController fade;

	// Use this for initialization
	void Start () {
        lanCodeString = lanCode.ToString();
        lanCodeString = lanCodeString.Replace('_','-');

    }
	
    public void Push()
    {
        Localization.lanMan = null;
        PrefManager.SetPref(PrefManager.Language, lanCodeString);
        if (FadeController.isClose)
        {
            StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
        }
    }
}
