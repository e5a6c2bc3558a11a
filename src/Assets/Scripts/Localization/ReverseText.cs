/*
 * On the first Update, and only if Localization.isReverce is set, mirrors this UI element
 * horizontally for a reversed layout. Each direct child with TextMeshPro text gets the same -1 X
 * scale, which cancels the parent's flip so the text reads normally. Left and right alignment are
 * swapped for texts not marked right-to-left. Deeper descendants are not touched.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReverseText : MonoBehaviour {

    static Vector3 reverceVector = new Vector3(-1, 1, 1);
    /// <summary>
    /// Set after the first pass whether or not anything was reversed, so later frames and later
    /// changes of isReverce do nothing.
    /// </summary>
    bool isReady = false;
    // Update is called once per frame
    void Update () {
		if(isReady == false)
        {
            if (Localization.isReverce)
            {
                GetComponent<RectTransform>().localScale = reverceVector;
                for (int i = 0; i < transform.childCount; i++)
                {
                    TextMeshProUGUI text =
                    transform.GetChild(i).GetComponent<TextMeshProUGUI>();
                    if (text != null)
                    {
                        text.GetComponent<RectTransform>().localScale= reverceVector;

                        if(text.isRightToLeftText == false)
                        {
                            // Only exact Left and Right are swapped; centred and other alignments
                            // stay as they are.
                            if(text.alignment == TextAlignmentOptions.Left)
                            {
                                text.alignment = TextAlignmentOptions.Right;
                            }
                            else if
                           (text.alignment == TextAlignmentOptions.Right)
                            {
                                text.alignment = TextAlignmentOptions.Left;
                            }
                        }
                    }
                }
            }
            isReady = true;
        }
    }
}
