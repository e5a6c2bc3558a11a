/*
 * Fades a full-screen Image from opaque to clear when the object starts, and from clear to opaque
 * before loading a named scene. Both directions go through Fade, which first passes the fade
 * length to fps_Controller.Activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Затемнение экрана при смене сцены: isClose == true, пока смена сцены не идёт
public class FadeController : MonoBehaviour
{
    public static bool isClose = true;

    public float fadeTime = 0.5f;

    IEnumerator Start()
    {
        isClose = true;
        yield return StartCoroutine(Fade(1f, 0f));
    }

    public IEnumerator StartSwitch(string sceneName)
    {
        isClose = false;
        yield return StartCoroutine(Fade(0f, 1f));
        SceneManager.LoadScene(sceneName);
    }

    private IEnumerator Fade(float from, float to)
    {
        fps_Controller.Activate(fadeTime);
        Image image = GetComponent<Image>();
        // Unscaled time lets a fade finish even when Time.timeScale is zero. The loop stops before
        // the Lerp reaches its end, so the alpha is set to its final value after the loop.
        for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
        {
            if (image != null)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(from, to, time / fadeTime));
            }
            yield return null;
        }
        if (image != null)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, to);
        }
    }
}
