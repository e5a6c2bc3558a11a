/*
 * Timed stats popup. Init copies the inspector times once, so Refresh can restore them when it
 * reshows the popup. In Update, when the first wait runs out the animator's Close flag is set and
 * the wait restarts; after that wait, timeLife counts down and the popup hides.
 */
using UnityEngine;

public class TowerInterfaceStatsController : MonoBehaviour
{
    public float timeWaitClose;
    public float timeLife;

    private float timeLife0;
    private float timeWaitClose0;

    public Animator animator;

    private bool isInit;

    public void Init()
    {
        if (!isInit) {
            isInit = true;

            timeLife0 = timeLife;
            timeWaitClose0 = timeWaitClose;
        }
        
    }

    public void Refresh()
    {
        gameObject.SetActive(true);

        // Refresh does not clear Close, so if it is still set, the first time the wait runs out
        // leads straight to the life countdown.
        timeLife = timeLife0;
        timeWaitClose = timeWaitClose0;
    }

    private void Update()
    {
        timeWaitClose -= Time.deltaTime; 
        if (timeWaitClose < 0) {
            if (!animator.GetBool("Close")) {
                animator.SetBool("Close", true);
                timeWaitClose = timeWaitClose0;
            } else {
                timeLife -= Time.deltaTime;
                if (timeLife < 0) {
                    gameObject.SetActive(false);
                    timeLife = timeLife0;
                }
            }
        }
    }

}
