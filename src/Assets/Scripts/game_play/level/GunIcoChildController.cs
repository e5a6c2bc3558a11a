/*
 * Caches its own Transform when started; the per-frame Update does nothing.
 */
using UnityEngine;

public class GunIcoChildController : MonoBehaviour {

	private Transform cashTransform;

	void Start () 
	{
		cashTransform = transform;
	}
	
	void Update () 
	{
	
	}
}
