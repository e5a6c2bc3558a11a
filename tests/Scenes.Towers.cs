// The host's part for towers in a level scene: tower prefabs with their own controllers (types 0 and 3 guns, 1 rockets,
// 2 snow, 4 fire, 5 and 7 splash rockets, 6 lightning, 8 planes), their rockets and flash, the tower interface and level-up
// sign, the tower menu's texts, the lesson target, and the level area (sObj, tagged "level") over the ground road
// (y from -20 to 70) where no tower may stand. Tower sprites are 60 units wide.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // "<id>_level" loaded as LoadLevel does, with the tower prefabs and pieces in place before the level starts
    public static Level TowerLevel(int id)
    {
        // TowerPieces is the callback, so every prefab and piece it makes is in place when
        // LoadLevel calls it.
        return LoadLevel(id, TowerPieces);
    }

    static Sprite TowerSprite()
    {
        // With pixelsPerUnit 1 and a 60 by 60 size, the sprite is 60 units wide. The pivot at (30,
        // 30) is the centre.
        return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(60f, 60f, 0f)), pivot = new Vector2(30f, 30f), pixelsPerUnit = 1f };
    }

    static Level TowerPieces(Level l)
    {
        GameObject sObj = GameObject.Find("level/sObj");
        // Every PolygonCollider2D on sObj gets the same rectangle: x from -500 to 500, y from -20
        // to 70.
        sObj.tag = "level";
        foreach (PolygonCollider2D road in sObj.GetComponents<PolygonCollider2D>())
            road.points = new[] { new Vector2(-500f, -20f), new Vector2(500f, -20f), new Vector2(500f, 70f), new Vector2(-500f, 70f) };
        Obj("TargetLesson", sObj.transform, typeof(Animator));
        // The hand goes under the first tower button, so the loader needs at least one tower
        // button.
        Obj("Hand", l.Loader.towers[0].transform);
        foreach (button_gun_script button in l.Loader.towers) button.gun_ico_sprite = TowerSprite();
        // the tower icon: a trigger circle following the pointer, and a holder showing the tower at the last right place
        GunIcoController2_0 ico = Obj("gun_ico", null).AddComponent<GunIcoController2_0>();
        // The icon's collider is a trigger. Its four sprites sit under a holder child, not on the
        // icon itself.
        ico.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        Transform holder = Obj("holder", ico.transform).transform;
        ico.radiusSr = Sprite("radius", holder);
        ico.boundSr = Sprite("bound", holder);
        ico.unRadiusSr = Sprite("unRadius", holder);
        ico.gun = Sprite("gun", holder).transform;
        Prefab("prefabs/interface/game/gun_ico_2_0", ico.gameObject);

        tower_menu menu = GameObject.Find("Tower_menu").GetComponent<tower_menu>();
        // The menu's camera is the object named Main Camera. GameObject.Find returns null if it is
        // absent, and GetComponent then throws.
        menu.cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        menu.levelText = Obj("level", menu.transform).AddComponent<TextMeshProUGUI>();
        menu.updatePriceText = Obj("update", menu.transform).AddComponent<TextMeshProUGUI>();
        menu.deletePriceText = Obj("delete", menu.transform).AddComponent<TextMeshProUGUI>();
        menu.handAdviceSetupTower = Obj("hand", menu.transform);

        TowerInterfaceController face = Obj("Tower Interface v2", null).AddComponent<TowerInterfaceController>();
        Obj("panel", face.transform, typeof(Animator));
        face.expirienceImage = Obj("xp", face.transform).AddComponent<Image>();
        face.starsBronzeImage = Obj("bronze", face.transform).AddComponent<Image>();
        face.starsSilverImage = Obj("silver", face.transform).AddComponent<Image>();
        face.starsGoldImage = Obj("gold", face.transform).AddComponent<Image>();
        face.starsBrillImage = Obj("brill", face.transform).AddComponent<Image>();
        // The object that Prefab returns is switched on.
        Prefab("prefabs/interface/game/Tower Interface v2", face.gameObject).SetActive(true);
        TowerInterfaceLevelUpSign sign = Obj("sign", null).AddComponent<TowerInterfaceLevelUpSign>();
        sign.starsBronzeGameObject = Obj("bronze", sign.transform);
        sign.starsSilverGameObject = Obj("silver", sign.transform);
        sign.starsGoldGameObject = Obj("gold", sign.transform);
        sign.starsBrillGameObject = Obj("brill", sign.transform);
        Prefab("prefabs/interface/game/Tower Interface LevelUp Sign", sign.gameObject);

        // Nine types with eight levels each give 72 prefabs. Each is a fresh Tower(type) at
        // tower_<type>/tower_<lvl>.
        for (int type = 0; type < 9; type++)
            for (int lvl = 0; lvl < 8; lvl++) Prefab("prefabs/towers/tower_" + type + "/tower_" + lvl, Tower(type));
        for (int type = 0; type < 3; type++)
        {
            // Rocket 1 uses rocket1_controller, with a splash radius of 60 and no air targeting.
            // Rockets 0 and 2 use rocket0_controller with air targeting. All three have a life of
            // 5 and a root collision distance of 40.
            rocket_controller rocket = type == 1 ? Obj("rocket", null).AddComponent<rocket1_controller>() : (rocket_controller)Obj("rocket", null).AddComponent<rocket0_controller>();
            rocket.gameObject.AddComponent<time_life>().timeLife = 5f;
            rocket.distCollideRoot = 40;
            rocket.trail = new List<Transform>();
            rocket.isAirTypeTargetFind = type != 1;
            if (rocket is rocket1_controller splash) splash.rDamage = 60f;
            Prefab("prefabs/rockets/rocket_" + type, rocket.gameObject);
        }
        flash_bullet flash = Sprite("flash", null).gameObject.AddComponent<flash_bullet>();
        // The flash searches within 150 units.
        flash.distFind = 150f;
        Prefab("prefabs/flash/flash_0", flash.gameObject);
        return l;
    }

    static GameObject Tower(int type)
    {
        // Controllers are picked by type index. Type 3 reuses tower0_controller, type 4 uses
        // tower3, 5 uses tower4, 6 uses tower5, 7 uses tower7 and 8 uses tower8. A type above 8
        // throws IndexOutOfRangeException.
        Type[] controllers = { typeof(tower0_controller), typeof(tower1_controller), typeof(tower2_controller), typeof(tower0_controller), typeof(tower3_controller),
            typeof(tower4_controller), typeof(tower5_controller), typeof(tower7_controller), typeof(tower8_controller) };
        tower_controller tower = Obj("tower_" + type, null).AddComponent(controllers[type]) as tower_controller;
        Sprite("sprite", tower.transform).sprite = TowerSprite();
        Sprite("bound", tower.transform).sprite = TowerSprite();
        tower.towerBase = Obj("base", tower.transform).transform;
        tower.effects = new List<GameObject>();
        // Only types 1, 3 and 8 find air targets.
        tower.isAirTypeTargetFind = type == 1 || type == 3 || type == 8;
        List<Tower_0_0_gun_controller> guns = new List<Tower_0_0_gun_controller>();
        for (int i = 0; i < 2; i++)
        {
            Tower_0_0_gun_controller gun = Obj("gun_" + i, tower.transform).AddComponent<Tower_0_0_gun_controller>();
            // Both guns sit 20 units ahead of the tower. Gun 0 is at y 5 and gun 1 at y -5.
            gun.transform.localPosition = new Vector3(20f, 5f - 10f * i, 0f);
            gun.effects = new List<GameObject>();
            guns.Add(gun);
        }
        // Types 0, 1, 3, 5 and 7 take both guns. Type 6 (tower5) uses gun 0 as its tool. Types 2,
        // 4 and 8 keep the gun children but never get them assigned.
        if (tower is tower0_controller t0) t0.guns = guns;
        if (tower is tower1_controller t1) t1.guns = guns;
        if (tower is tower4_controller t4) t4.guns = guns;
        if (tower is tower7_controller t7) t7.guns = guns;
        if (tower is tower5_controller t5) t5.toolTransform = guns[0].transform;
        // Types 2 (snow, tower2) and 4 (fire, tower3) get an emitter with speed 200 and 10
        // particles. It has three ParticleLife children, each with an animated particle child.
        if (tower is tower2_controller || tower is tower3_controller)
        {
            MyEmitter emitter = Obj("emitter", tower.transform).AddComponent<MyEmitter>();
            emitter.speed = 200f;
            emitter.numParticles = 10;
            for (int i = 0; i < 3; i++) Obj("particle", Obj("particle_" + i, emitter.transform).AddComponent<ParticleLife>().transform, typeof(Animator));
            if (tower is tower2_controller t2) t2.snowEmitter = emitter; else ((tower3_controller)tower).fireEmitter = emitter;
        }
        // Type 8 gets two planes with speed 150 and rotate speed 180. Each plane has two guns at
        // (10, 5) and (10, -5).
        if (tower is tower8_controller t8)
        {
            t8.planes = new List<Transform>();
            t8.planeSpeed = 150f;
            t8.planeSpeedRotate = 180f;
            for (int p = 0; p < 2; p++)
            {
                Transform plane = Obj("plane_" + p, tower.transform).transform;
                for (int g = 0; g < 2; g++) Obj("gun_" + g, plane).transform.localPosition = new Vector3(10f, 5f - 10f * g, 0f);
                t8.planes.Add(plane);
            }
        }
        return tower.gameObject;
    }
}
