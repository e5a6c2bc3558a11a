/*
 * Fills a legacy UI Text with the language entry keyed by name. The first instance sets up its own
 * static LanguageManager from the system language when that language is supported, without reading
 * any saved preference.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class text_scr : MonoBehaviour {
    public string name;
    public static LanguageManager lanMan;

    // Use this for initialization
    void Start() {
        if (lanMan == null)
        {
            lanMan = LanguageManager.Instance;
            
            string systemLanguage = lanMan.GetSystemLanguageEnglishName();
            if (lanMan.IsLanguageSupportedEnglishName(systemLanguage))
            {
                lanMan.ChangeLanguage(lanMan.GetSupportedSystemLanguageCode());
            }
        }
        // The Text component must be on the same object.
        GetComponent<Text>().text = lanMan.GetTextValue(name);
    }

}
