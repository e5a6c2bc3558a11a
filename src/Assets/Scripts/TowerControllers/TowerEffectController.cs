/*
 * Hides the optional other object whenever this effect is enabled, and offers two methods that
 * disable either this object or its parent.
 */
using UnityEngine;

public class TowerEffectController : MonoBehaviour {

    public Animator effect;

    public GameObject other;

    void OnEnable()
    {
        if (other != null)
        {
            other.SetActive(false);            
        }                
    }

    public void DisableOn()
    {
        gameObject.SetActive(false);
    }

    public void DisableParent()
    {
        transform.parent.gameObject.SetActive(false);
    }   

}
