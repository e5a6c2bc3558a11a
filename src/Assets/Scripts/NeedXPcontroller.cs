/*
 * Animates the experience hint and tints its text while enabled, and stops it and restores the
 * normal color when disabled; each frame calls fps_Controller.Activate(0.1f).
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class NeedXPcontroller : MonoBehaviour
{
	public Animator xpAnimator;
	public Color normalColor, activeColor;
	public Text xpSpriteText;
    void OnEnable()
    {
		xpAnimator.enabled = true;
		xpSpriteText.color = activeColor;
    }

    void OnDisable()
    {
        xpAnimator.enabled = false;
		xpSpriteText.color = normalColor;
	}

    void Update()
    {
		fps_Controller.Activate(0.1f);

	}
}
