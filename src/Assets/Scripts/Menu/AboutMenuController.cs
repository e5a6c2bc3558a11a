/*
 * Closes the authors page of the main menu, from its back button or from Escape, by clearing the
 * ShowAuthors flag on the parent animator.
 */
using UnityEngine;

public class AboutMenuController : MonoBehaviour {

    public Animator canvas;

	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is handled only while the ShowAuthors flag is set on canvas.
            if (canvas.GetBool("ShowAuthors"))
            {
                backToMainMenu();
            }
        }
        
	}

    //Back to the main menu
    public void backToMainMenu()
    {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowAuthors", false);
    }

    public void HeadButton()
    {

    }

    public void DesignerButton()
    {
        
    }

    public void AudioButton()
    {
        
    }

    public void CallPromoBB()
    {

    }
}
