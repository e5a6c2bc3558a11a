/*
 * Shows a rate-the-app prompt only when the IsShowRate preference exists and is not 1. Rate opens
 * the store page and NoRate plays the hide animation. Both set the preference to 1, so Start hides
 * the panel on every later load.
 */
using UnityEngine;

public class RatePanelController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        if (PrefManager.HasPref(PrefManager.IsShowRate))
        {
            if (PrefManager.GetIntPref(PrefManager.IsShowRate) == 1)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            // Without the key the panel stays hidden, so the prompt appears only after the key
            // holds a value other than 1.
            gameObject.SetActive(false);
        }
        
	}
	

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.MainActivity.tdFinal");
        PrefManager.SetPref(PrefManager.IsShowRate, 1);
        gameObject.SetActive(false);
    }

    public void NoRate()
    {
        PrefManager.SetPref(PrefManager.IsShowRate, 1);
        GetComponent<Animator>().SetBool("show", false);
    }
}
