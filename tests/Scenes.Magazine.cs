// magazine: the shop as its scene holds it (the parts that the shop's jobs touch), with the serialized fields set.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using B = tower_controller.Bonuses;

/// <summary>
/// MagazineScene gathers every shop object that Magazine builds, so a caller can reach trees, tabs,
/// buttons and panels directly.
/// </summary>
public class MagazineScene
{
    public SubMagazineXMLLoader loader;
    public MagazineController shop;
    public MagazineInterfaceController ui;
    public BuyButtonController buy;
    public MagazineInfoPanelController_2 panelInfo;
    /// <summary>
    /// Towers follow the order of the types array in Magazine (0, 1, 3, 4, 5, 6, 7, 8). So
    /// towers[i] is tower type i only for i below 2; for example, towers[2] is type 3.
    /// </summary>
    public List<SubMagazineController> towers = new List<SubMagazineController>();
    public List<MagazineChooseButtonController> tabs = new List<MagazineChooseButtonController>();
    public SubMagazineController plane, rocket, skill;
    public SubMagazinePlayerAbilityController player;
    public SubMagazineAbilityBonuses abilities;
    public SwitchGroupAfterPromo promo;
    public MagazineDonateController donate;
    public SubMagazineDonate donateTab;
    public Purchaser purchaser;
    public MagazineRecomendButtonController recomend;
    public RankController rank;
    public MagazinePanelController panels;
    public ChooseSubMagazine choose;
    public BuyEnoughMoneyController enoughMoney;
    public MagazineSpecialOffer offer;
    public GameObject firstLoad;
    public Transform infoPanel;

    // a node of a tree: tower i (8 = skills, 9 = plane), group j, k = 0 base, 1 speed/addition, 2 damage
    public TreeElement Node(int tree, int j, int k)
    {
        // A tree index below 8 picks a tower tree, 8 picks the skills, and any larger value picks
        // the plane, so the rocket tree is not reachable here. Tree adds three nodes per group in
        // the order base, first, second, which gives the index 3*j+k. For example, Node(9, 2, 1)
        // is plane.magazineElement[7], the plane's addition node in group 2.
        SubMagazineController m = tree < 8 ? towers[tree] : tree == 8 ? skill : plane;
        return m.magazineElement[3 * j + k];
    }

    // a node bought as a player would: select it, press buy
    public void Buy(TreeElement node)
    {
        // Call runs first, so the node is selected before the buy button is pressed.
        node.Call();
        buy.Buy();
    }
}

public static partial class Scenes
{
    // the prefs that the first scene leaves: the store's price strings not yet arrived
    public static void FirstScenePrefs()
    {
        // Writes "ERROR" into the donation price string for each of the five items, indices 0 to
        // 4.
        for (int i = 0; i < 5; i++) PrefManager.SetPref(PrefManager.stringItemDonate, i, "ERROR");
    }

    // loads the magazine scene and runs its first frames
    public static MagazineScene OpenMagazine(int startMoney, int startXP)
    {
        MagazineScene s = null;
        // build is declared as null first so the lambda can refer to itself and unsubscribe. It
        // removes itself on the first SceneLoaded, so a later scene load does not build a second
        // shop.
        System.Action<string> build = null;
        build = scene =>
        {
            Host.SceneLoaded -= build;
            s = Magazine(startMoney, startXP);
        };
        Host.SceneLoaded += build;
        Host.LoadScene(SceneSwitcher.magazineSceneName);
        // Two frames run before returning. s is still null if SceneLoaded has not fired by then.
        Host.Frames(2);
        return s;
    }

    public static MagazineScene Magazine(int startMoney, int startXP)
    {
        MagazineScene s = new MagazineScene();
        Transform root = Obj("Canvas").transform;
        // One fade controller is shared by the shop controller and the interface controller.
        FadeController fade = Fade();

        s.panelInfo = Obj("PanelInfo", root, typeof(Animator)).AddComponent<MagazineInfoPanelController_2>();
        s.panelInfo.levelText = Tmp("Level", s.panelInfo.transform);
        s.panelInfo.damageText = Tmp("Damage", s.panelInfo.transform);
        s.panelInfo.speedText = Tmp("Speed", s.panelInfo.transform);
        s.panelInfo.goodColor = Color.green;
        s.panelInfo.wrongColor = Color.red;

        s.offer = Obj("SpecialOffer", root, typeof(Animator)).AddComponent<MagazineSpecialOffer>();
        // The offer has three type objects, Special, Grand and Fenomen, all hidden, and the offer
        // itself starts inactive.
        s.offer.typeOffer = new List<GameObject> { Obj("Special", s.offer.transform), Obj("Grand", s.offer.transform), Obj("Fenomen", s.offer.transform) };
        s.offer.typeOffer.ForEach(o => o.SetActive(false));
        s.offer.newPriceText = Tmp("New", s.offer.transform);
        s.offer.oldPriceText = Tmp("Old", s.offer.transform);
        s.offer.gameObject.SetActive(false);

        s.purchaser = Obj("Purchaser", root).AddComponent<Purchaser>();
        s.shop = Obj("Magazine").AddComponent<MagazineController>();
        s.shop.startMoney = startMoney;
        s.shop.startXP = startXP;
        s.shop.moneyTextUnStatic = Tmp("Money", root);
        s.shop.expirienceTexUnStatic = Tmp("XP", root);
        s.shop.fade = fade;
        s.shop.purchaser = s.purchaser;
        s.shop.panelInfo = s.panelInfo;
        s.shop.specialOffer = s.offer;
        s.ui = Obj("Interface").AddComponent<MagazineInterfaceController>();
        s.ui.fade = fade;
        s.firstLoad = Obj("FirstLoad", root);
        // FirstLoad gets its controller after the shop and interface controllers already exist.
        s.firstLoad.AddComponent<MagazineFirstLoadController>();

        s.rank = Obj("Rank", root).AddComponent<RankController>();
        s.rank.rankGameObject = new List<GameObject>();
        for (int i = 0; i < 6; i++) s.rank.rankGameObject.Add(Obj("Rank_" + i, s.rank.transform));
        // There are six rank objects, each with one threshold: 0, 5, 10, 15, 20, 25.
        s.rank.maxLevel = new List<int> { 0, 5, 10, 15, 20, 25 };

        // donations and the popup that recommends one
        GameObject donateGo = Obj("Donate", root);
        // The donation tab's object starts inactive. Its components are added further down, after
        // the donation items exist.
        donateGo.SetActive(false);
        s.donate = Obj("DonateItems", root).AddComponent<MagazineDonateController>();
        s.donate.itemDonate = new List<GameBonusMagazineItem>();
        // Five donation items are made, each with a money text and a value text.
        for (int i = 0; i < 5; i++)
        {
            GameBonusMagazineItem item = Obj("Item_" + i, s.donate.transform).AddComponent<GameBonusMagazineItem>();
            item.moneyText = Tmp("Money", item.transform);
            item.valueText = Tmp("Value", item.transform);
            s.donate.itemDonate.Add(item);
        }
        s.donate.specialText = Tmp("Special", s.donate.transform);
        s.donate.grandText = Tmp("Grand", s.donate.transform);
        s.donate.fenomenText = Tmp("Fenomen", s.donate.transform);
        s.donateTab = donateGo.AddComponent<SubMagazineDonate>();
        s.donateTab.myName = Localized("Name", donateGo.transform);
        s.donateTab.noAdButton = Obj("NoAd", donateGo.transform);
        s.donateTab.unrealButton = Obj("Unreal", donateGo.transform);
        // This one title text is shared as magazineName by the donation tab, the player tab and
        // the ability tab.
        TextMeshProUGUI title = Tmp("Title", root);
        s.donateTab.magazineName = title;

        s.buy = Obj("BuyButton", root).AddComponent<BuyButtonController>();
        s.buy.activeState = Obj("Active", s.buy.transform);
        s.buy.deActiveState = Obj("DeActive", s.buy.transform);
        s.buy.priceText = Tmp("Price", s.buy.transform);
        s.buy.animatorBuyButton = s.buy.gameObject.AddComponent<Animator>();
        s.recomend = Obj("Recomend", root, typeof(Animator)).AddComponent<MagazineRecomendButtonController>();
        s.recomend.magazineDonate = s.donate;
        s.recomend.priceText = Tmp("Price", s.recomend.transform);
        s.recomend.valueText = Tmp("Value", s.recomend.transform);
        s.recomend.purchaser = s.purchaser;
        s.recomend.raycastBlocker = Obj("Blocker", root);
        s.recomend.raycastBlocker.SetActive(false);
        // The buy button's not-enough-money target is the recommend button. The purchaser is
        // linked to both the donation controller and the buy button.
        s.buy.buyEnoughMoney = s.recomend;
        s.purchaser.magazineDonate = s.donate;
        s.purchaser.buyButton = s.buy;

        // player skills and ability charges (tabs, closed at the start)
        s.player = Obj("Player", root).AddComponent<SubMagazinePlayerAbilityController>();
        s.player.magazine = s.shop;
        s.player.bonusText = new List<Text>();
        s.player.pricesText = new List<Text>();
        // Three rows of bonus and price texts are made, using UI Text rather than TMP.
        for (int i = 0; i < 3; i++)
        {
            s.player.bonusText.Add(Obj("Bonus_" + i, s.player.transform).AddComponent<Text>());
            s.player.pricesText.Add(Obj("Price_" + i, s.player.transform).AddComponent<Text>());
        }
        s.player.thisMagazineName = Localized("Name", s.player.transform);
        s.player.magazineName = title;
        s.player.gameObject.SetActive(false);
        s.abilities = Obj("Abilities", root).AddComponent<SubMagazineAbilityBonuses>();
        s.abilities.myName = Localized("Name", s.abilities.transform);
        s.abilities.magazineName = title;
        s.abilities.bonusButton = new List<SubMagazineBonusButton>();
        // Two charges are made: index 0 for Damage and index 1 for Speed, each starting with 2
        // bonuses. Both share the shop and the buy button.
        for (int i = 0; i < 2; i++)
        {
            SubMagazineBonusButton b = Obj("Charge_" + i, s.abilities.transform).AddComponent<SubMagazineBonusButton>();
            b.bonus = i == 0 ? B.Damage : B.Speed;
            b.idAbility = i;
            b.startNumBonus = 2;
            b.numText = Obj("Num", b.transform).AddComponent<Text>();
            b.priceText = Obj("Price", b.transform).AddComponent<Text>();
            b.priceBuyButtonText = Obj("BuyPrice", b.transform).AddComponent<Text>();
            b.magazine = s.shop;
            b.buyButton = s.buy;
            s.abilities.bonusButton.Add(b);
        }
        s.promo = Obj("Promo", s.abilities.transform).AddComponent<SwitchGroupAfterPromo>();
        s.promo.promoGroup = Obj("PromoGroup", s.promo.transform);
        s.promo.noPromoGroup = Obj("NoPromoGroup", s.promo.transform);
        // Only the promo group is active at the start. Both groups sit under the ability tab,
        // which is then closed.
        s.promo.noPromoGroup.SetActive(false);
        s.abilities.gameObject.SetActive(false);

        // the trees: 8 towers (types 0,1,3..8), plane, rocket, skills; a tab for each tower tree and the skills
        Transform trees = Obj("Trees", Obj("Magazines", root).transform).transform;
        Transform tabsRoot = Obj("Tabs", root).transform;
        // Type 2 has no tower tree. Tower trees have 5 groups of Level, Speed and Damage, which is
        // 15 nodes. Plane and rocket have 6 groups with Addition as the first branch, which is 18
        // nodes. The skills have 3 groups with All as the base, which is 9 nodes.
        int[] types = { 0, 1, 3, 4, 5, 6, 7, 8 };
        foreach (int type in types) s.towers.Add(Tree(s, trees, TypeMagazine.Tower, type, 5, B.Level, B.Speed, B.Damage));
        s.plane = Tree(s, trees, TypeMagazine.Plane, 0, 6, B.Level, B.Addition, B.Damage);
        s.rocket = Tree(s, trees, TypeMagazine.Rocket, 0, 6, B.Level, B.Addition, B.Damage);
        s.skill = Tree(s, trees, TypeMagazine.SkillBonus, 0, 3, B.All, B.Speed, B.Damage);
        // all holds 11 trees, the eight towers followed by plane, rocket and skills. Every tab
        // receives this same list.
        List<SubMagazineController> all = new List<SubMagazineController>(s.towers) { s.plane, s.rocket, s.skill };
        // Nine tabs are made. Tabs 0 to 7 belong to towers[0] to towers[7], and tab 8 belongs to
        // the skills. Only tab 0 is marked as the starting tab.
        for (int i = 0; i <= 8; i++)
        {
            MagazineChooseButtonController tab = Obj("Tab_" + i, tabsRoot).AddComponent<MagazineChooseButtonController>();
            tab.onGameObject = Obj("On", tab.transform);
            tab.offGameObject = Obj("Off", tab.transform);
            tab.deactiveGameObject = Obj("Deactive", tab.transform);
            tab.imageGameObject = Obj("Image", tab.transform);
            tab.newSign = Obj("New", tab.transform);
            tab.deactiveGameObject.SetActive(false);
            tab.towerMagazines = all;
            tab.abilityMagazine = s.abilities;
            tab.magazineOffThisButton = i < 8 ? s.towers[i] : s.skill;
            tab.buyButton = s.buy;
            tab.donateMagazine = donateGo;
            tab.isStartMagazine = i == 0;
            s.tabs.Add(tab);
        }

        s.loader = Obj("Loader").AddComponent<SubMagazineXMLLoader>();
        s.loader.magazine = s.shop;
        // maxIdBonus is 6, as the loader reads it.
        s.loader.maxIdBonus = 6;
        s.loader.subMagazineAbilityBonus = s.abilities;
        s.loader.subMagazinePlayer = s.player;
        s.loader.subMagazinesTower = s.towers;
        s.loader.subMagazinesPlane = s.plane;
        s.loader.subMagazinesRocket = s.rocket;
        s.loader.subMagazineBonus = s.skill;
        // The loader gets tabs 0 to 7 as tower buttons and tab 8 as the skill button. The
        // purchaser then points back at the loader.
        s.loader.chooseButton = s.tabs.GetRange(0, 8);
        s.loader.chooseButtonSkill = s.tabs[8];
        s.loader.magazineDonate = s.donate;
        s.purchaser.magazine = s.loader;

        s.panels = Obj("Panels", root).AddComponent<MagazinePanelController>();
        // The panel controller switches between the Magazines parent of the trees, the player tab,
        // the ability tab and the donation tab.
        s.panels.magazines = new List<GameObject> { trees.parent.gameObject, s.player.gameObject, s.abilities.gameObject, donateGo };
        s.choose = Obj("ChooseSubMagazine", root).AddComponent<ChooseSubMagazine>();
        s.choose.subMagazines = trees;
        s.enoughMoney = Obj("EnoughMoney", root).AddComponent<BuyEnoughMoneyController>();
        s.enoughMoney.button = new List<GameObject>();
        // The not-enough-money window has four pack buttons and starts inactive.
        for (int i = 0; i < 4; i++) s.enoughMoney.button.Add(Obj("Pack_" + i, s.enoughMoney.transform));
        s.enoughMoney.gameObject.SetActive(false);

        s.infoPanel = Obj("InfoPanel", root).transform;
        s.infoPanel.gameObject.AddComponent<MagazineInfoPanelController>();
        s.infoPanel.gameObject.AddComponent<LoadTowerParametrs>();
        s.infoPanel.gameObject.AddComponent<LoadSkillsParametrs>();
        // The info panel gets nineteen plain children, which the panel components find there.
        for (int i = 0; i < 19; i++) Obj("Part_" + i, s.infoPanel);
        return s;
    }

    /// <summary>
    /// Each tree starts inactive, with its advice block hidden. The first pass adds groups as base,
    /// first, second, so group j holds nodes 3j to 3j+2. For Tower and SkillBonus the two branches
    /// list each other in equal. The second pass links both branches of group j to the base of
    /// group j+1. For example, with 5 groups node 4 (group 1, first) gets node 6 as its next.
    /// </summary>
    static SubMagazineController Tree(MagazineScene s, Transform parent, TypeMagazine type, int id, int groups, B baseAbility, B first, B second)
    {
        SubMagazineController m = Obj(type + "_" + id, parent).AddComponent<SubMagazineController>();
        m.gameObject.SetActive(false);
        m.type = type;
        m.idMagazine = id;
        m.magazine = s.shop;
        m.magazineElement = new List<TreeElement>();
        m.adviceGameObject = Obj("Advice", m.transform);
        m.adviceGameObject.SetActive(false);
        Transform a = m.adviceGameObject.transform;
        m.allStats = Obj("AllStats", a); m.allDmg = Obj("AllDmg", a); m.allSpd = Obj("AllSpd", a);
        m.towerLvl = Obj("TowerLvl", a); m.towerDmg = Obj("TowerDmg", a); m.towerSpd = Obj("TowerSpd", a);
        m.noMoney = Obj("NoMoney", a); m.noXP = Obj("NoXP", a);
        bool exclusive = type == TypeMagazine.Tower || type == TypeMagazine.SkillBonus;
        for (int j = 0; j < groups; j++)
        {
            TreeElement b = Node(s, m, baseAbility), x = Node(s, m, first), y = Node(s, m, second);
            // Only the base of group 0 is marked first.
            b.isFirst = j == 0;
            b.next.AddRange(new[] { x, y });
            Line(b, x);
            Line(b, y);
            if (exclusive)
            {
                x.equal.Add(y);
                y.equal.Add(x);
            }
        }
        for (int j = 0; j < groups; j++)
        {
            // The last group has no next base, so its branches gain no next node.
            TreeElement nextBase = j + 1 < groups ? m.magazineElement[3 * j + 3] : null;
            for (int k = 1; k < 3; k++)
            {
                TreeElement e = m.magazineElement[3 * j + k];
                if (nextBase != null) e.next.Add(nextBase);
                if (exclusive || nextBase != null) Line(e, nextBase);
            }
        }
        return m;
    }

    static TreeElement Node(MagazineScene s, SubMagazineController m, B ability)
    {
        // The name takes the count before the node is added, so Node_n sits at index n of
        // magazineElement. Each node shows its price in the buy button's one shared price text.
        // Active and choose states start hidden.
        TreeElement e = Obj("Node_" + m.magazineElement.Count, m.transform).AddComponent<TreeElement>();
        e.ability = ability;
        e.magazine = m;
        e.buyButton = s.buy;
        e.priceText = s.buy.priceText;
        e.activeState = Obj("Active", e.transform);
        e.activeState.SetActive(false);
        e.deActiveState = Obj("DeActive", e.transform);
        e.chooseState = Obj("Choose", e.transform);
        e.chooseState.SetActive(false);
        e.newSign = Obj("New", e.transform);
        e.bonusCountText = Tmp("Count", e.transform);
        e.expirienceText = Tmp("XP", e.transform);
        e.equal = new List<TreeElement>();
        e.next = new List<TreeElement>();
        e.lines = new List<LineConnectController>();
        m.magazineElement.Add(e);
        return e;
    }

    static void Line(TreeElement from, TreeElement to)
    {
        // Each line hangs under its source node, with On and Off children, and is added to that
        // node's lines.
        LineConnectController line = Obj("Line", from.transform).AddComponent<LineConnectController>();
        line.active = Obj("On", line.transform);
        line.deActive = Obj("Off", line.transform);
        line.toTreeElement = to;
        from.lines.Add(line);
    }

    // a node's information panel (closed until shown; the tower/plane/skill ones load the shared stats when shown);
    // every value text has its number in a child
    public static MagazineItemDescription MagazineInfo(MagazineScene s, int type, int towerId, TreeElement updater)
    {
        // The panel object sits beside the info panel, under its parent, and starts inactive.
        GameObject go = Obj("Info_" + type, s.infoPanel.parent);
        go.SetActive(false);
        MagazineItemDescription d = go.AddComponent<MagazineItemDescription>();
        // Every public Text field of MagazineItemDescription gets a child named after the field,
        // and that child gets a Value child. Value reads this Value child as child 0.
        foreach (var f in typeof(MagazineItemDescription).GetFields())
            if (f.FieldType == typeof(Text))
            {
                Text t = Obj(f.Name, go.transform).AddComponent<Text>();
                Obj("Value", t.transform).AddComponent<Text>();
                f.SetValue(d, t);
            }
        // needXpText is set only by the loop above. This line relies on it being a public Text
        // field, and its NeedXPcontroller works on that same text.
        NeedXPcontroller needXp = d.needXpText.gameObject.AddComponent<NeedXPcontroller>();
        needXp.xpAnimator = needXp.gameObject.AddComponent<Animator>();
        needXp.xpSpriteText = d.needXpText;
        needXp.activeColor = Color.red;
        d.panelInfoTransform = s.infoPanel;
        d.typeDescription = type;
        d.towerId = towerId;
        d.updater = updater;
        d.descriptionLocalText = Localized("Desc", go.transform);
        d.descriptionText = Tmp("Description", go.transform);
        d.towerParametrs = s.infoPanel.GetComponent<LoadTowerParametrs>();
        d.skillParametrs = s.infoPanel.GetComponent<LoadSkillsParametrs>();
        return d;
    }

    // the number that a value text of an information panel shows
    public static string Value(Text text)
    {
        // Child 0 is the Value child that MagazineInfo adds first under each value text.
        return text.transform.GetChild(0).GetComponent<Text>().text;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<TextMeshProUGUI>();
    }

    static TextMeshProUGUI Localized(string name, Transform parent)
    {
        TextMeshProUGUI text = Tmp(name, parent);
        // Every text made here carries the same key, Magazine_Advice_IncSpeed.
        text.gameObject.AddComponent<Localization>().name = Localization.NameList.Magazine_Advice_IncSpeed;
        return text;
    }
}
