// The host's part for help and bonuses in a level scene: the aim icons of the air strike and bomb help buttons, the aims,
// attack planes, their bombs and the falling bombs (prefabs), the x2 bonus buttons, the bonus shop's donation items, panel
// and recommend button, and the lose menu's continue button.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// LevelBonus gathers the objects that BonusParts builds, so a caller can reach the level, both
    /// bonus buttons, the recommend button, the panel controller and the lose menu's continue
    /// button after loading.
    /// </summary>
    public class LevelBonus
    {
        public Level Level;
        public SpecialBonusButton Damage, Speed;
        public BonusMenuRecomendButtonController Recomend;
        public MagazinePanelController Magazines;
        public LoseGameMenuContinueToBonus Continue;
    }

    // loads "<id>_level" as LoadLevel does, with the bonus parts of the scene and their prefabs
    public static LevelBonus LoadBonusLevel(int id)
    {
        // The callback passed to LoadLevel fills this instance in place. The method returns b, not
        // LoadLevel's result, so b's fields stay null until LoadLevel has called the callback.
        LevelBonus b = new LevelBonus();
        LoadLevel(id, l => { BonusParts(b, l); return b; });
        return b;
    }

    // a click on an object's collider, as Unity sends it
    public static void Click(MonoBehaviour target)
    {
        // GetMethod looks up OnMouseDown on the runtime type, whether it is public or not, and
        // Invoke calls it with no arguments. If the type has no such method, GetMethod returns
        // null and the Invoke call throws NullReferenceException.
        target.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }

    /// <summary>
    /// BonusPrefabs runs first, so the aim, plane and bomb prefabs are registered before any level
    /// object is wired. The rest of the method hangs the new objects under the level's canvas,
    /// bonus menu and lose menu.
    /// </summary>
    static void BonusParts(LevelBonus b, Level l)
    {
        b.Level = l;
        BonusPrefabs();
        // GameObject.Find only finds an active object named Tower_menu. If none is found it
        // returns null, and GetComponent then throws.
        GameObject.Find("Tower_menu").GetComponent<tower_menu>().cam = l.Camera.GetComponent<Camera>();
        Transform canvas = l.Canvas.transform;
        Transform panel = canvas.Find("Panel_down");
        // TextBonus is the parent of the two per-bonus text objects, damage and speed. Each one is
        // handed to its button as textBonusObject.
        GameObject texts = Obj("TextBonus", canvas);
        b.Damage = BonusButton("BonusDamage", panel, tower_controller.Bonuses.Damage, Obj("damage", texts.transform));
        b.Speed = BonusButton("BonusAS", panel, tower_controller.Bonuses.Speed, Obj("speed", texts.transform));

        GameBonusMenuController menu = l.BonusMenu;
        // The bonus menu must already hold at least four items. Item 2 is tied to the damage
        // button and item 3 to the speed button.
        menu.item[2].bonus = b.Damage;
        menu.item[3].bonus = b.Speed;
        // Five donation items are made, matching the five price strings that FirstScenePrefs
        // writes. Each has a value text on itself and a price text nested under a bg child that
        // has a RectTransform.
        for (int i = 0; i < 5; i++)
        {
            GameBonusMagazineItem item = Obj("donate_" + i, menu.transform).AddComponent<GameBonusMagazineItem>();
            item.valueText = item.gameObject.AddComponent<TextMeshProUGUI>();
            item.moneyText = Obj("price", Obj("bg", item.transform, typeof(RectTransform)).transform).AddComponent<TextMeshProUGUI>();
            menu.itemDonate.Add(item);
        }
        b.Recomend = Obj("Recomend", canvas, typeof(Animator)).AddComponent<BonusMenuRecomendButtonController>();
        b.Recomend.bonusMenu = menu;
        // The purchaser is taken from the bonus menu's own object, so it is null if that object
        // has no Purchaser.
        b.Recomend.purchaser = menu.GetComponent<Purchaser>();
        b.Recomend.priceText = Obj("price", b.Recomend.transform).AddComponent<TextMeshProUGUI>();
        b.Recomend.valueText = Obj("value", b.Recomend.transform).AddComponent<TextMeshProUGUI>();
        b.Recomend.raycastBlocker = Obj("blocker", canvas);
        // The raycast blocker starts inactive.
        b.Recomend.raycastBlocker.SetActive(false);
        menu.recomendDonateButton = b.Recomend;
        b.Magazines = Obj("Magazines", canvas).AddComponent<MagazinePanelController>();
        // The panel controller lists only the bonus menu's object.
        b.Magazines.magazines = new List<GameObject> { menu.gameObject };

        // The continue button sits under the lose menu, with separate active and disabled state
        // children.
        b.Continue = Obj("Continue", l.Lose.transform).AddComponent<LoseGameMenuContinueToBonus>();
        b.Continue.activeState = Obj("active", b.Continue.transform);
        b.Continue.disableState = Obj("disable", b.Continue.transform);
        b.Continue.loseMenu = l.Lose;
    }

    /// <summary>
    /// Builds a bonus button for the given bonus with a BoxCollider2D, a reload image and a count
    /// text. The active time is 1 and the reload time is 2, in whatever unit SpecialBonusButton
    /// reads them.
    /// </summary>
    static SpecialBonusButton BonusButton(string name, Transform parent, tower_controller.Bonuses bonus, GameObject text)
    {
        SpecialBonusButton button = Obj(name, parent, typeof(BoxCollider2D)).AddComponent<SpecialBonusButton>();
        button.bonus = bonus;
        button.reloadImage = Obj("reload", button.transform).AddComponent<Image>();
        button.numBonusText = Obj("num", button.transform).AddComponent<TextMeshProUGUI>();
        button.timeActive = 1f;
        button.timeReloading = 2f;
        button.textBonusObject = text;
        return button;
    }

    // a sprite 2 units wide: a radius circle scaled to r
    static SpriteRenderer Circle(string name, Transform parent)
    {
        SpriteRenderer sr = Obj(name, parent).AddComponent<SpriteRenderer>();
        // The bounds are 2 by 2, so the extents are 1, a radius of one unit. Scaling the object by
        // r gives radius r; for example, a scale of 75 makes a circle 150 units across.
        sr.sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 0f)) };
        return sr;
    }

    static void BonusPrefabs()
    {
        // The air strike and bomb help aim icons are built identically and differ only in their
        // prefab path. Each has a CircleCollider2D, three circles and a gun circle, and shows red
        // when placed wrongly.
        foreach (string ico in new[] { "aim_air_ico_2_0", "aim_bomb_help_ico_2_0" })
        {
            GunIcoController2_0 c = Obj(ico, null, typeof(CircleCollider2D)).AddComponent<GunIcoController2_0>();
            c.radiusSr = Circle("radius", c.transform);
            c.boundSr = Circle("bound", c.transform);
            c.unRadiusSr = Circle("unRadius", c.transform);
            c.gun = Circle("gun", c.transform).transform;
            c.wrongPosColor = Color.red;
            Prefab("prefabs/interface/game/" + ico, c.gameObject);
        }
        AimAttackPlanes air = Obj("aim_air", null).AddComponent<AimAttackPlanes>();
        air.radiusSr = Circle("radius", air.transform);
        // Both the air aim and the bomb help aim carry a time_life component as their timer.
        air.timer = air.gameObject.AddComponent<time_life>();
        Prefab("prefabs/attack planes/aim_air", air.gameObject);
        AimBombHelp help = Obj("aim_bomb_help", null).AddComponent<AimBombHelp>();
        help.radiusSr = Circle("radius", help.transform);
        help.timer = help.gameObject.AddComponent<time_life>();
        Prefab("prefabs/bomb help/aim_bomb_help", help.gameObject);
        // Six numbered variants, 0 to 5, of the attack plane and the helper bomb are registered,
        // each built the same way. Every plane drops two bombs, and each bomb has a child bomb
        // sprite.
        for (int i = 0; i < 6; i++)
        {
            AttackPlaneController plane = Sprite("attack_plane", null).gameObject.AddComponent<AttackPlaneController>();
            plane.timer = plane.gameObject.AddComponent<time_life>();
            plane.trail = new List<Transform>();
            plane.numBomb = 2;
            Prefab("prefabs/attack planes/attack_plane_" + i, plane.gameObject);
            BombHelpController bomb = Sprite("bomb_help", null).gameObject.AddComponent<BombHelpController>();
            Sprite("bomb", bomb.transform);
            bomb.trail = new List<Transform>();
            Prefab("prefabs/bomb help/bomb_help_" + i, bomb.gameObject);
        }
        // bomb1_controller is added to the object that Prefab returns, after the prefab has been
        // registered under its path.
        Prefab("prefabs/bombs/bomb_0", Sprite("bomb", null).gameObject).AddComponent<bomb1_controller>();
    }
}
