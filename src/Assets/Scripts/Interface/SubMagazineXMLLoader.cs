/*
 * On Start, loads the shop's own parameters, reads one XML resource and hands each sub-panel its
 * configuration, then prepares donate items and the ads service. Each XML section has a matching
 * panel field, and a null field skips that section. Attributes are looked up by numbered names
 * from 0 below maxIdBonus, and a row is appended only when its attribute is present, so the order
 * of checks inside each loop fixes the order of elements the receiving panel sees. That order must
 * match the panel's TreeElement list.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Advertisements;

public class SubMagazineXMLLoader : MonoBehaviour {

    public MagazineController magazine;

    public SubMagazineAbilityBonuses subMagazineAbilityBonus;
    public SubMagazinePlayerAbilityController subMagazinePlayer;
    
    public List<SubMagazineController> subMagazinesTower;
    public SubMagazineController subMagazinesPlane;
    public SubMagazineController subMagazinesRocket;
    public SubMagazineController subMagazineBonus;
    public List<MagazineChooseButtonController> chooseButton;
    
    public MagazineDonateController magazineDonate;

    public int maxIdBonus;
    public MagazineChooseButtonController chooseButtonSkill;

    void Start() {
        magazine.LoadParametrs();
        LoadSubMagazinesInfo();

        if (magazineDonate != null) {
            magazineDonate.LoadXMLdonateInfo();
            // When the cached string for item 4 equals ERROR the coroutine loader is started;
            // otherwise the direct loader runs.
            if(PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR")
                StartCoroutine(magazineDonate.LoadStingItemsDonateCoroutine());
            else
                magazineDonate.LoadStingItemsDonate();
        }
        // Ads are initialised only after the unlock level passes 1 and only if not already
        // initialised.
        if (PrefManager.GetIntPref(PrefManager.UnlockLevel) > 1 && !Advertisement.isInitialized)
            Advertisement.Initialize("YOUR_GAME_ID");
    }

    public void LoadSubMagazinesInfo() {        
        //Composition >  bonus, price, expirience		
        TextAsset asset = (TextAsset)Resources.Load("magazine_info/magazine", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        // A missing resource makes asset.text throw and malformed XML makes LoadXml throw, and
        // either stops the whole load.
        xmlDoc.LoadXml(asset.text);

        if(subMagazineAbilityBonus != null) {
            // SetParametrs is called once per matching node.
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineBonus")) {
                List<int> price = new List<int>();                                
                for (int j = 0; j < maxIdBonus; j++) {
                    // Gaps in the numbering are skipped, so prices at indices 0 and 2 give a
                    // two-entry list.
                    if (node.HasAttribute("bonus_" + j + "_price"))
                        price.Add(int.Parse(node.GetAttribute("bonus_" + j + "_price")));
                }
                subMagazineAbilityBonus.SetParametrs(price);
            }
        }
        if (subMagazinePlayer != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazinePlayer")) {
                List<MagazineBonusParametrs> paremetr = new List<MagazineBonusParametrs>();
                for (int j = 0; j < maxIdBonus; j++) {
                    // Only bonus_j is tested; its price and steps attributes must then exist, or
                    // int.Parse throws.
                    if (node.HasAttribute("bonus_" + j))
                        paremetr.Add(new MagazineBonusParametrs(int.Parse(node.GetAttribute("bonus_" + j)), 
                                                                int.Parse(node.GetAttribute("bonus_" + j + "_price")), 
                                                                    int.Parse(node.GetAttribute("bonus_" + j + "_steps"))));
                }
                subMagazinePlayer.SetParametrs(paremetr);
            }
        }

        // Shared index into subMagazinesTower and chooseButton, advanced per tower node, so the
        // XML must not hold more tower nodes than either list has entries.
        int i = 0;
        if(subMagazinesTower != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineTower")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();
                for (int j = 0; j < maxIdBonus; j++) {
                    // Per index the order is unlock, speed, damage; an unlock row gets bonus 0,
                    // which SubMagazineController.Load treats as the start of a new group.
                    if (node.HasAttribute("tower_" + j + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("tower_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("tower_" + j + "_ex")));
                    }
                    if (node.HasAttribute("speed_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("speed_" + j)));
                        price.Add(int.Parse(node.GetAttribute("speed_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("speed_" + j + "_ex")));
                    }
                    if (node.HasAttribute("damage_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + j)));
                        price.Add(int.Parse(node.GetAttribute("damage_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + j + "_ex")));
                    }
                }
                subMagazinesTower[i].SetParametrs(bonus, price, expirience);            
                // The choose button is initialised only after its panel has its values.
                chooseButton[i].Init();
                i++;
            }
        }
        // plane
        if(subMagazinesPlane != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazinePlane")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();
                for (int j = 0; j < maxIdBonus; j++) {
                    // Plane rows follow the order unlock, add, damage, with the same zero bonus
                    // marking the unlock row.
                    if (node.HasAttribute("plane_" + j + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("plane_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("plane_" + j + "_ex")));
                    }

                    if (node.HasAttribute("add_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("add_" + j)));
                        price.Add(int.Parse(node.GetAttribute("add_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("add_" + j + "_ex")));
                    }

                    if (node.HasAttribute("damage_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + j)));
                        price.Add(int.Parse(node.GetAttribute("damage_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + j + "_ex")));
                    }
                }
                subMagazinesPlane.SetParametrs(bonus, price, expirience);
            }
        }
        // rocket
        if (subMagazinesRocket != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineRocket")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();
                for (int j = 0; j < maxIdBonus; j++) {
                    // Rocket rows use the same unlock, add, damage order as planes.
                    if (node.HasAttribute("rocket_" + j + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("rocket_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("rocket_" + j + "_ex")));
                    }

                    if (node.HasAttribute("add_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("add_" + j)));
                        price.Add(int.Parse(node.GetAttribute("add_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("add_" + j + "_ex")));
                    }

                    if (node.HasAttribute("damage_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + j)));
                        price.Add(int.Parse(node.GetAttribute("damage_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + j + "_ex")));
                    }
                }
                subMagazinesRocket.SetParametrs(bonus, price, expirience);
            }
        }        
        //bonus all
        if(subMagazineBonus != null) {
            // skill bonus
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineSkillBonus")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();
                for (int j = 0; j < maxIdBonus; j++) {
                    // Skill rows follow the order all, speed, damage with no zero unlock row;
                    // SubMagazineController groups them in threes instead.
                    if (node.HasAttribute("all_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("all_" + j)));
                        price.Add(int.Parse(node.GetAttribute("all_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("all_" + j + "_ex")));
                    }
                    // Speed is tested through its price attribute, but speed_j itself is parsed as
                    // well and must exist.
                    if (node.HasAttribute("speed_" + j + "_price")) {
                        bonus.Add(int.Parse(node.GetAttribute("speed_" + j)));
                        price.Add(int.Parse(node.GetAttribute("speed_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("speed_" + j + "_ex")));
                    }
                    if (node.HasAttribute("damage_" + j)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + j)));
                        price.Add(int.Parse(node.GetAttribute("damage_" + j + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + j + "_ex")));
                    }
                }
                subMagazineBonus.SetParametrs(bonus, price, expirience);
                // Initialised once per skill node, after the skill panel has its values.
                chooseButtonSkill.Init();
            }           
        }        
    }
}
