/*
 * Shows one sub-shop by hiding every child of subMagazines and then activating the one given, even
 * if it is not a child.
 */
using UnityEngine;

public class ChooseSubMagazine : MonoBehaviour {

    public Transform subMagazines;

    public void OpenSubMagazine(GameObject subMagazine)
    {
        for(int i = 0; i < subMagazines.childCount; i++)
        {
            subMagazines.GetChild(i).gameObject.SetActive(false);
        }
        subMagazine.gameObject.SetActive(true);
    }
}
