/*
 * Shop tree connector with two looks. isActivated reports the active look's own active flag, so it
 * follows whatever last toggled that object.
 */
using UnityEngine;

public class LineConnectController : MonoBehaviour {

    public GameObject active;
    public GameObject deActive;
    public TreeElement toTreeElement;

    public void Activated()
    {
        active.SetActive(true);
        deActive.SetActive(false);
    }

    public void DeActivated()
    {
        active.SetActive(false);
        deActive.SetActive(true);
    }

    public bool isActivated()
    {
        if (active.activeSelf)
        {
            return true;
        }
        return false;
    }
}
