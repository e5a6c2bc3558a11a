/*
 * Every frame, sets this object's world rotation to identity, so it stays unrotated however its
 * parent turns.
 */
using UnityEngine;

public class NoRotateChildObject : MonoBehaviour
{
    private Quaternion startRotation;
    private Transform cashTransform;

	void Start () {
        startRotation = Quaternion.Euler(0, 0, 0);
        cashTransform = transform;
    }
	
	void Update () {
        cashTransform.rotation = startRotation;
    }
}
