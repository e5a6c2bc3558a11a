/*
 * Reads the same towers_info asset as LoadSkillsParametrs and keeps only the level-0 tower entries
 * as base gun_parametrs, in document order. towerParametrs is rebuilt on every call.
 */
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class LoadTowerParametrs : MonoBehaviour {

    public List<gun_parametrs> towerParametrs;

    /*
     * Погрузка информации про пушки
     * 
     * */
    public void loadTowerInfo()
    {
        TextAsset infoAsset = (TextAsset)Resources.Load("towers_info/towers_info", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(infoAsset.text);

        towerParametrs = new List<gun_parametrs>();
        foreach (XmlElement packList in xmlDoc.SelectNodes("info/tower"))
        {
            var parametrs_one = new gun_parametrs();
            int type = int.Parse(packList.GetAttribute("type"));
            int level = int.Parse(packList.GetAttribute("level"));

            // Entries of other levels are skipped before their other attributes are read, so those
            // entries need not carry them.
            if (level == 0)
            {
                // Decimals parse with the invariant culture so the result does not depend on the
                // device locale. price stays an integer, while expirience is read as a float.
                float radius = float.Parse(packList.GetAttribute("radius"), CultureInfo.InvariantCulture);
                float damage = float.Parse(packList.GetAttribute("damage"), CultureInfo.InvariantCulture);
                float v_fire = float.Parse(packList.GetAttribute("vFire"), CultureInfo.InvariantCulture);
                float v_bullet = float.Parse(packList.GetAttribute("vBullet"), CultureInfo.InvariantCulture);
                int price = int.Parse(packList.GetAttribute("price"));
                float expirience = float.Parse(packList.GetAttribute("expirience"), CultureInfo.InvariantCulture);
                float kShip = float.Parse(packList.GetAttribute("kShip"), CultureInfo.InvariantCulture);
                parametrs_one.set(type, level, radius, damage, v_fire, v_bullet, price, expirience, kShip);

                towerParametrs.Add(parametrs_one);
            }
           
        }
    }
}
