/*
 * Shows its object only on the first shop visit and saves a flag so that every later Start hides
 * it.
 */
using UnityEngine;

public class MagazineFirstLoadController : MonoBehaviour
{

    void Start()
    {
        if (PrefManager.HasPref(PrefManager.IsMagazineFirstLoadingComplite))
        {
            gameObject.SetActive(false);
        }
        else
        {
            PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
        }
    }
    
}
