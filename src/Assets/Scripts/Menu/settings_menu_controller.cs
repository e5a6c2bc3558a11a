/*
 * Settings page for the music and sound effect switches and the language panel. Init, called from
 * the main menu's Start, syncs the icons with GameParametrs. The mute methods flip a flag, swap
 * icons, and save 1 or 0 in the SoundMusic or SoundEffect pref that LoadGame reads at startup.
 * Music changes also enable or disable the AudioSource on the object named Sound Track when it
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class settings_menu_controller : MonoBehaviour
{
    public Image sound;
    public Image effect;

    public Image sound_off;
    public Image effect_off;

    public Animator canvas;
    public Animator languagePanel;

    /// <summary>
    /// Init only turns the off icons on, so the page is expected to start with the on icons
    /// showing; music on also re-enables the Sound Track source.
    /// </summary>
    public void Init()
    {
        if (GameParametrs.ISSOUND == false)
        {
            sound.gameObject.SetActive(false);
            sound_off.gameObject.SetActive(true);
        }
        else
        {
            GameObject soundTrack = GameObject.Find("Sound Track");
            if (soundTrack != null)
            {
                soundTrack.GetComponent<AudioSource>().enabled = true;
            }
        }

        if(GameParametrs.ISEFFECT == false)
        {
            effect.gameObject.SetActive(false);
            effect_off.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Works only while the settings page is shown. Opening first activates the panel object so its
    /// animator can run the show flag, and closing only clears that flag.
    /// </summary>
    public void ButtonLanguage()
    {
        if (canvas.GetBool("ShowSettings"))
        {
            if (languagePanel.GetBool("show"))
            {
                ShowLanguage(false);
            }
            else
            {
                languagePanel.gameObject.SetActive(true);
                ShowLanguage(true);
            }
        }
    }

    private void ShowLanguage(bool show)
    {
        // Every open or close of the language panel goes through here, so each one also calls
        // fps_Controller.Activate(1).
        fps_Controller.Activate(1);
        languagePanel.SetBool("show", show);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (canvas.GetBool("ShowSettings"))
            {
                backToMainMenu();
            }
        }
    }

    /// <summary>
    /// Closing the settings page also clears the language panel's show flag, so both close
    /// together.
    /// </summary>
    public void backToMainMenu()
    {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowSettings", false);
        ShowLanguage(false);
    }

    public void muteMusic()
    {
        // Each press inverts ISSOUND, swaps the two icons and saves the new state, with 0 meaning
        // off.
        if (GameParametrs.ISSOUND == true)
        {
            sound.gameObject.SetActive(false);
            sound_off.gameObject.SetActive(true);           
            GameParametrs.ISSOUND = false;
            PrefManager.SetPref(PrefManager.SoundMusic, 0);
            GameObject soundTrack = GameObject.Find("Sound Track");
            if (soundTrack != null)
            {
                soundTrack.GetComponent<AudioSource>().enabled = false;
            }
        }
        else if (GameParametrs.ISSOUND == false)
        {
            sound.gameObject.SetActive(true);
            sound_off.gameObject.SetActive(false);
            GameParametrs.ISSOUND = true;
            PrefManager.SetPref(PrefManager.SoundMusic, 1);
            GameObject soundTrack = GameObject.Find("Sound Track");
            if (soundTrack != null)
            {
                soundTrack.GetComponent<AudioSource>().enabled = true;
            }
        }
    }

    public void muteEffect()
    {
        if(GameParametrs.ISEFFECT == true)
        {
            effect.gameObject.SetActive(false);
            effect_off.gameObject.SetActive(true);
            GameParametrs.ISEFFECT = false;
            PrefManager.SetPref(PrefManager.SoundEffect, 0);
        }
        else if (GameParametrs.ISEFFECT == false)
        {
            effect.gameObject.SetActive(true);
            effect_off.gameObject.SetActive(false);
            GameParametrs.ISEFFECT = true;
            PrefManager.SetPref(PrefManager.SoundEffect, 1);
        }
    }
    
}
