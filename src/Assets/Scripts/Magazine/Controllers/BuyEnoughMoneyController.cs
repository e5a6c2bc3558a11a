/*
 * Opens a panel that shows one purchase option picked by the missing amount, and closes it on the
 * frame after a click on the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyEnoughMoneyController : MonoBehaviour {

    public List<GameObject> button;
    bool close = false;

    public void Call(int price)
    {
        for (int i = 0; i < button.Count; i++)
        {
            button[i].SetActive(false);
        }

        // Under 1000 shows button 0, under 2000 button 1, under 10000 button 2, under 30000 button
        // 3. At 30000 or more the panel opens with none, and at least four entries are needed.
        if (price < 1000)
        {
            button[0].SetActive(true);
        }else if(price < 2000)
        {
            button[1].SetActive(true);
        }else if(price < 10000)
        {
            button[2].SetActive(true);
        }else if(price < 30000)
        {
            button[3].SetActive(true);
        }

		close = false;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    void Update()
    {
        if (close)
        {
            Close();
        }
    }

    void OnMouseDown()
    {
        close = true;
    }
}
