/*
 * Shows a hint until a preference key named after adviceName exists, then hands over to the next
 * hints. Start checks the key once: if it is set, it activates nextAdvice, hides disableObject and
 * deactivates itself; otherwise it hides disableObjectUndoShow. Update repeats the set-key check
 * periodically while the hint is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandAdviceController : MonoBehaviour {

    public AdviceName adviceName;
    private int countToUpdate;
    private int countToUpdate0 = 5;
    public List<GameObject> nextAdvice;
    public List<GameObject> disableObject;
    public List<GameObject> disableObjectUndoShow;
    
    // Use this for initialization
	void Start () {
        // Starting at countToUpdate0 makes the first Update run the check at once.
        countToUpdate = countToUpdate0;
        if (PrefManager.HasPref(adviceName.ToString()))
        {
            for (int i = 0; i < nextAdvice.Count; i++)
            {
                nextAdvice[i].SetActive(true);
            }
            for (int i = 0; i < disableObject.Count; i++)
            {
                disableObject[i].SetActive(false);
            }
            gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < disableObjectUndoShow.Count; i++)
            {
                disableObjectUndoShow[i].SetActive(false);
            }
        }
        
	}
	
    private void Update()
    {
        // The counter cycles 5, 0, 1, 2, 3, 4, 5, so the check runs on the first frame and then
        // every sixth frame.
        if(countToUpdate > countToUpdate0)
        {
            countToUpdate = 0;
        }
        if (countToUpdate == countToUpdate0)
        {
            fps_Controller.Activate(0.2f);
            if (PrefManager.HasPref(adviceName.ToString()))
            {
                for (int i = 0; i < nextAdvice.Count; i++)
                {
                    nextAdvice[i].SetActive(true);
                }
                for (int i = 0; i < disableObject.Count; i++)
                {
                    disableObject[i].SetActive(false);
                }
                gameObject.SetActive(false);
            }
        }
        countToUpdate++;
    }

}
