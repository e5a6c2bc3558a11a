/*
 * Shows one advice picture and its text per scene load, rotating through the paired lists with the
 * index saved under CurAdvice, then destroys the pictures that were not shown. The first run shows
 * index 0. Later runs show the saved index plus one and wrap to 0 at the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdviceManager : MonoBehaviour
{
    public List<GameObject> adviceImage;
    public List<GameObject> adviceText;

    void Start()
    {
        if (PrefManager.HasPref(PrefManager.CurAdvice))
        {
            int curAdvice = PrefManager.GetIntPref(PrefManager.CurAdvice) + 1;
            // Wrap example: with 3 images and a saved 2, curAdvice becomes 3, equals the count and
            // resets to 0.
            if(curAdvice == adviceImage.Count)
            {
                curAdvice = 0;
            }
            adviceImage[curAdvice].SetActive(true);
            adviceText[curAdvice].SetActive(true);
            PrefManager.SetPref(PrefManager.CurAdvice, curAdvice);
        }
        else
        {
            PrefManager.SetPref(PrefManager.CurAdvice, 0);
            adviceImage[0].SetActive(true);
            adviceText[0].SetActive(true);
        }

        // Only inactive entries of adviceImage are destroyed; after each Remove the later entries
        // shift down, so i-- revisits the same slot.
        for (int i = 0; i < adviceImage.Count; ++i)
        {
            if (!adviceImage[i].gameObject.activeSelf)
            {
                GameObject deleteImage = adviceImage[i].gameObject;
                Destroy(deleteImage);
                adviceImage.Remove(deleteImage);
                i--;
            }

        }
    }
}
