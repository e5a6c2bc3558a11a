/*
 * Counts timeLife down in play time, disables its GameObject when it runs out and restores the
 * starting value so the object can be reused; it can also hide the SpriteRenderer after timeLifeSr
 * seconds. The start values are captured by Start or init, and OnEnable restores them only when a
 * sprite timer is in use.
 */
using UnityEngine;

public class time_life : MonoBehaviour
{
    public float timeLife;
    public float timeLifeSr;    
    float timeLife0;
    float timeLifeSr0;
    SpriteRenderer spriteRenderer;

    void Start()
    {        
        timeLife0 = timeLife;        
        // A timeLifeSr of 0 means no sprite timer; the renderer is then never fetched and every
        // sprite check is skipped.
        if (timeLifeSr != 0)
        {
            timeLifeSr0 = timeLifeSr;
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = true;
        }
    }

    void OnEnable()
    {
        // timeLifeSr0 is still 0 before Start or init has run, so that first enable does not call
        // refresh.
        if (timeLifeSr0 != 0)
        {
            refresh();
        }
    }

	public void init()
    {
        timeLife0 = timeLife;
        if (timeLifeSr != 0)
        {
            timeLifeSr0 = timeLifeSr;
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = true;
        }
    }

    public void refresh()
    {        
        // Replaces any timeLife set since the start value was captured.
        timeLife = timeLife0;
        if (timeLifeSr0!=0)
        {
            timeLifeSr = timeLifeSr0;
            spriteRenderer.enabled = true;
        }
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            timeLife -= Time.deltaTime;                        
            // After expiry timeLife goes back to timeLife0, not to a value set later from outside.
            if (timeLife < 0)
            {
                gameObject.SetActive(false);
                timeLife = timeLife0;
            }
            if (timeLifeSr0 != 0 && spriteRenderer.enabled)
            {
                timeLifeSr -= Time.deltaTime;
                if (timeLifeSr < 0)
                {
                    spriteRenderer.enabled = false;
                    timeLifeSr = timeLifeSr0;
                }
            }
        }
    }
}
