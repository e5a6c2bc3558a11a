/*
 * Reads the towers_info XML text asset from Resources and turns its plane and bombHelp elements
 * into two lists of gun_parametrs. Each call rebuilds both lists from scratch, in document order.
 */
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class LoadSkillsParametrs : MonoBehaviour {

    public List<gun_parametrs> planeParametrs;
    public List<gun_parametrs> rocketParametrs;

    /*
     * Погрузка информации про навыки
     * 
     * */
    public void loadSkillsInfo()
    {
        // Resources.Load returns null when the asset is absent, and infoAsset.text then throws.
        TextAsset infoAsset = (TextAsset)Resources.Load("towers_info/towers_info", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching any external DTD or entity.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(infoAsset.text);

        planeParametrs = new List<gun_parametrs>();
        // Decimal attributes use the invariant culture, so "0.5" parses the same on any device
        // locale. A missing or malformed attribute makes Parse throw, which stops the load with
        // the list partly filled.
        foreach (XmlElement packList in xmlDoc.SelectNodes("info/plane"))
        {
            var parametrs_one = new gun_parametrs();
            int type = int.Parse(packList.GetAttribute("type"));
            int num = int.Parse(packList.GetAttribute("num"));
            float v_fire = float.Parse(packList.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(packList.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(packList.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float timeAttack = float.Parse(packList.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(packList.GetAttribute("price"));

            parametrs_one.setWN(type, num, v_fire, radius, damage, timeAttack, price);

            planeParametrs.Add(parametrs_one);
        }


        rocketParametrs = new List<gun_parametrs>();
        // Same attributes as the planes, read from bombHelp elements into rocketParametrs, which
        // is otherwise handled the same way.
        foreach (XmlElement packList in xmlDoc.SelectNodes("info/bombHelp"))
        {
            var parametrs_one = new gun_parametrs();
            int type = int.Parse(packList.GetAttribute("type"));
            int num = int.Parse(packList.GetAttribute("num"));
            float v_fire = float.Parse(packList.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(packList.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(packList.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float timeAttack = float.Parse(packList.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(packList.GetAttribute("price"));

            parametrs_one.setWN(type, num, v_fire, radius, damage, timeAttack, price);

            rocketParametrs.Add(parametrs_one);
        }
    }
}
