/*
 * Fills the donation shop's labels from two sources. LoadXMLdonateInfo reads amounts and prices
 * from an XML resource. The two LoadSting methods copy five price strings from prefs into the item
 * labels and three headline texts, and the coroutine version waits for those strings to be ready
 * first. SetXpItems uses the saved level to choose which of three experience items is visible.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MagazineDonateController : MonoBehaviour
{
    public List<int> valuesDonate;

    public List<float> pricesDonate;

    public List<GameBonusMagazineItem> itemDonate;

    public List<GameObject> xpItemDonate;


    public TextMeshProUGUI specialText;
    public TextMeshProUGUI grandText;
    public TextMeshProUGUI fenomenText;

    public void LoadXMLdonateInfo()
    {
        TextAsset loadXmlTextAsset = (TextAsset)Resources.Load("magazine_info/donate", typeof(TextAsset));
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(loadXmlTextAsset.text);
        valuesDonate = new List<int>();
        pricesDonate = new List<float>();
        // Each donateItem node needs an integer "value" and a "price" attribute. Prices are parsed
        // with the invariant culture, so a dot decimal works on every locale. Entries beyond the
        // number of item widgets are stored but not shown. For example, value 500 and price 4.99
        // show "+500" and the price followed by "$".
        foreach (System.Xml.XmlNode item in doc.SelectNodes("donate/donateItem"))
        {
            valuesDonate.Add(int.Parse((item as System.Xml.XmlElement).GetAttribute("value")));
            pricesDonate.Add(float.Parse((item as System.Xml.XmlElement).GetAttribute("price"), System.Globalization.CultureInfo.InvariantCulture));
            // pricesDonate.Count - 1 is the index of the entry that was just added.
            if (pricesDonate.Count - 1 < itemDonate.Count)
            {
                itemDonate[pricesDonate.Count - 1].moneyText.text = pricesDonate[pricesDonate.Count - 1] + "$";
                itemDonate[pricesDonate.Count - 1].valueText.text = "+" + valuesDonate[pricesDonate.Count - 1];
            }
        }
    }

    public IEnumerator LoadStingItemsDonateCoroutine()
    {
        yield return new WaitForEndOfFrame();
        float timer = 0;
        // Polls index 4, the last of the five strings, where "ERROR" means the value is not
        // available yet. After about 10 seconds of accumulated frame time the coroutine gives up
        // and leaves the labels unchanged.
        while (PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR")
        {
            timer += Time.deltaTime;
            if (timer > 10f)
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        // Needs at least five itemDonate entries. Items 0, 1 and 2 are also copied to the special,
        // grand and fenomen headline texts.
        for (int i = 0; i < 5; i++)
        {
            
            itemDonate[i].moneyText.text = PrefManager.GetStringPref(PrefManager.stringItemDonate, i);

            if (i == 0)
            {
                specialText.text = itemDonate[i].moneyText.text;
            }
            if (i == 1)
            {
                grandText.text = itemDonate[i].moneyText.text;
            }
            if (i == 2)
            {
                fenomenText.text = itemDonate[i].moneyText.text;
            }
        }
    }

    /// <summary>
    /// Does the same copy as the coroutine, but immediately and without waiting for the strings.
    /// </summary>
    public void LoadStingItemsDonate()
    {
        for (int i = 0; i < 5; i++)
        {
            itemDonate[i].moneyText.text = PrefManager.GetStringPref(PrefManager.stringItemDonate, i);
            if (i == 0)
            {
                specialText.text = itemDonate[i].moneyText.text;
            }
            if (i == 1)
            {
                grandText.text = itemDonate[i].moneyText.text;
            }
            if (i == 2)
            {
                fenomenText.text = itemDonate[i].moneyText.text;
            }
        }
    }

    public void SetXpItems()
    {
        int xp = PrefManager.GetIntPref(PrefManager.ExpirienceLevel);
        // Below 5 shows item 0, 5 to 9 shows item 1, and 10 or more shows item 2, so exactly one
        // of the three is visible.
        if (xp < 5)
        {
            xpItemDonate[0].SetActive(true);
            xpItemDonate[1].SetActive(false);
            xpItemDonate[2].SetActive(false);
        }
        else if (xp < 10)
        {
            xpItemDonate[0].SetActive(false);
            xpItemDonate[1].SetActive(true);
            xpItemDonate[2].SetActive(false);
        }
        else
        {
            xpItemDonate[0].SetActive(false);
            xpItemDonate[1].SetActive(false);
            xpItemDonate[2].SetActive(true);
        }
    }


}
