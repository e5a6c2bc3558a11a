/*
 * Popup with damage and speed buttons. Call shows it, marks it open and enables both buttons, and
 * no countdown runs while it is open. UpdateByStars closes it: it disables the buttons, sets the
 * animator's Close flag and resets the timer, after which Update hides the popup once timeLife
 * runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerInterfaceUpdateController : MonoBehaviour
{
    public Button damage;
    public Button speed;
    public Animator animator;

    private bool isOpen;

    private bool isInit;
    public float timeLife;
    private float timeLife0;


    public void Init()
    {
        if (!isInit) {
            isInit = true;
            timeLife0 = timeLife;
        }
    }

    public void Refresh()
    {
        timeLife = timeLife0;
    }
    
    private void Update()
    {

        // The countdown runs only while the popup is not open.
        if (!isOpen) {
            timeLife -= Time.deltaTime;
            if (timeLife < 0) {
                gameObject.SetActive(false);
                timeLife = timeLife0;
            }
        }
    }

    public void Call()
    {
        Init();
        if (!isOpen) {
            // Reactivation happens only when the popup was not open, so repeated Call invocations
            // just enable the buttons again.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            isOpen = true;
        }
        damage.enabled = true;
        speed.enabled = true;
    }

    public void UpdateByStars(int id)
    {
        isOpen = false;
        damage.enabled = false;
        speed.enabled = false;
        animator.SetBool("Close", true);
        Refresh();
    }
}
