/*
 * Starts a gun's fire effects by activating every effect object and setting the animator's "fire"
 * flag, and puts the gun back at its first local position each time it is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower_0_0_gun_controller : MonoBehaviour {

    public List<GameObject> effects;
    public Animator animatorFire;
    /// <summary>
    /// Vector3.down marks an unset value: the first enable stores the real local position, which
    /// OnDisable restores; a gun whose real position is (0, -1, 0) would be stored again on every
    /// enable.
    /// </summary>
    Vector3 localPositionStart = Vector3.down;

    void OnEnable()
    {
        if (localPositionStart == Vector3.down)
        {
            localPositionStart = transform.localPosition;    
        }        
    }

    void OnDisable()
    {
        transform.localPosition = localPositionStart;
    }

    public void Fire()
    {
        for (int i=0; i< effects.Count; i++)
        {
            effects[i].SetActive(true);
        }

        if (animatorFire!=null)
        {
            // Fire sets this flag only when an animator is assigned.
            animatorFire.SetBool("fire", true);
        }
    }

    public void EndFire()
    {
        animatorFire.SetBool("fire", false);
    }


}
