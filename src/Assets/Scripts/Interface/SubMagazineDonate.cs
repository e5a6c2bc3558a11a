/*
 * Copies this panel's localized name and font into the shared shop title when enabled, hides the
 * no-ads button once that pref exists, and always hides unrealButton.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubMagazineDonate : MonoBehaviour {

    public TextMeshProUGUI magazineName;
    public TextMeshProUGUI myName;
    public GameObject noAdButton;
    public GameObject unrealButton;

    void OnEnable() {
        myName.GetComponent<Localization>().Init();
        magazineName.text = myName.text;
        magazineName.font = myName.font;
        if (PrefManager.HasPref(PrefManager.NoAD)) {
            noAdButton.SetActive(false);
        }
        unrealButton.SetActive(false);
    }
}
