// The host's part for a level scene (N_level): the objects that the level's code finds by name, with their serialized fields
// set, and the prefabs that it loads (enemies, trails, bangs, road marks, towers and interface pieces). Roads run along x
// from -400 to 400; every route of the road has 2 sub-routes of 3 points.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The objects a test reaches after loading a level; LevelScene sets every field.
    /// </summary>
    public class Level
    {
        public level_loader Loader;
        public road_controller Road;
        public interface_controller Interface;
        public game_interface Game;
        public camera_controller Camera;
        public game_menu_interface GameMenu;
        public WinGameMenu Win;
        public LoseGameMenu Lose;
        public SaveSemiStageProgress AutoSave;
        public GameBonusMenuController BonusMenu;
        public GameObject Canvas, Lesson;
    }

    // loads "<id>_level" as the pre-load scene does and builds it when it becomes active; the level starts on the next frame
    static Action<string> s_LevelLoaded;

    public static Level LoadLevel(int id)
    {
        // Builds only the base scene and returns the Level itself.
        return LoadLevel(id, l => l);
    }

    // the same, with more of the scene built by pieces(level scene) when it becomes active
    public static T LoadLevel<T>(int id, Func<Level, T> pieces)
    {
        T level = default(T);
        Host.SceneLoaded -= s_LevelLoaded;
        // The whole scene name is compared, so id 3 matches only 3 + levelSceneName and not the
        // name for 13; pieces then runs on the freshly built Level.
        s_LevelLoaded = scene => { if (scene == id + SceneSwitcher.levelSceneName) level = pieces(LevelScene(id)); };
        Host.SceneLoaded += s_LevelLoaded;
        PreLoadSceneController.idLevel = id;
        Host.LoadScene(id + SceneSwitcher.levelSceneName);
        Host.Frame();
        // Still default(T) if the scene-loaded event did not fire during the load and frame.
        return level;
    }

    // the objects of the level scene, created in the scene's execution order: level_factory before level_loader
    public static Level LevelScene(int id)
    {
        // Prefabs are registered first, before any scene object is made.
        LevelPrefabs();
        Level l = new Level();
        // level_factory is passed to the GameObject constructor, so it is on the object before
        // level_loader is added.
        level_loader loader = Obj("level_scripts", null, typeof(level_factory)).AddComponent<level_loader>();
        l.Loader = loader;

        Transform level = Obj("level", null).transform;
        GameObject road = Obj("road", level);
        // Ground, air and ship routes lie at y 0, 100 and -100, each with two sub-routes 50 apart:
        // ground at 0 and 50, air at 100 and 150, ship at -100 and -50.
        Route(Obj("checkpoints", road.transform).transform, 2, 0f);
        Route(Obj("aircheckpoints", road.transform).transform, 2, 100f);
        Route(Obj("shipcheckpoints", road.transform).transform, 2, -100f);
        // The background sprite's bounds are 2048 by 1536, centred on the origin.
        Obj("bg", level).AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(2048f, 1536f, 0f)) };
        Transform trail = Obj("trail", level).transform;
        // The trail copies of the three point sets have a single sub-route at y 0, so their points
        // sit directly under route_0.
        foreach (string points in new[] { "checkpoints", "aircheckpoints", "shipcheckpoints" }) Route(Obj(points, trail).transform, 1, 0f);
        GameObject roads = Obj("roads", level);
        MultiRoadTrails multi = Obj("multiroads", level).AddComponent<MultiRoadTrails>();
        multi.distStandartTrail = 10f;
        // All three road-pair lists are empty, so no multi-road pairs are defined.
        multi.ground_id1roads_id2roads = new List<Vector2>();
        multi.air_id1roads_id2roads = new List<Vector2>();
        multi.ship_id1roads_id2roads = new List<Vector2>();
        // The same object carries two PolygonCollider2D components.
        GameObject sObj = Obj("sObj", level, typeof(PolygonCollider2D), typeof(PolygonCollider2D));
        Obj("net", sObj.transform, typeof(Animator));

        GameObject cam = Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // Empty objects that exist only to be found by name.
        foreach (string ico in new[] { "gun_ico", "aim_air_ico", "aim_bomb_help_ico" }) Obj(ico, null);
        Obj("Tower_menu", null, typeof(BoxCollider2D), typeof(Animator)).AddComponent<tower_menu>().loader = loader;

        GameObject canvas = Obj("Canvas", Obj("Interface Camera", null).transform, typeof(Animator));
        l.Canvas = canvas;
        Transform stats = Obj("Stats_bg", Obj("Panel_up", canvas.transform).transform).transform;
        // Each stat ends in Panel_up/Stats_bg/<stat>/Num, carrying a text and an Animator.
        foreach (string stat in new[] { "Wave", "Money", "Life" }) Obj("Num", Obj(stat, stats).transform, typeof(TextMeshProUGUI), typeof(Animator));
        // TextMessage sits beside Stats_bg under Panel_up, not inside it.
        Transform messages = Obj("TextMessage", stats.parent).transform;
        foreach (string message in new[] { "PlayerMaxLevel", "NotMoney", "TowerSpeedLevel" }) Obj(message, messages);
        FadeController fade = Obj("Fade", canvas.transform, typeof(Image)).AddComponent<FadeController>();

        Transform buttons = Obj("Gun_buttons", Obj("Panel_down", canvas.transform).transform).transform;
        loader.towers = new List<button_gun_script>();
        // Nine tower buttons, matching the nine tower types in LevelPrefabs; the first one also
        // carries the tower-setup hint made below.
        for (int i = 0; i < 9; i++) loader.towers.Add(GunButton("Tower_Button_" + i, buttons));
        loader.planes = GunButton("Plane_Button", buttons);
        loader.rockets = GunButton("Rocket_Button", buttons);

        GameObject menu = Obj("Game_menu", canvas.transform);
        // Game_menu starts inactive and is referenced by game_interface, game_menu_interface and
        // interface_controller.
        menu.SetActive(false);
        game_interface game = Obj("Game_interface", canvas.transform, typeof(Animator)).AddComponent<game_interface>();
        l.Game = game;
        // Initial state: stop and acceleration_off are visible, play and acceleration_on are
        // hidden.
        game.play = Obj("play", game.transform);
        game.play.SetActive(false);
        game.stop = Obj("stop", game.transform);
        game.acceleration_on = Obj("acceleration_on", game.transform);
        game.acceleration_on.SetActive(false);
        game.acceleration_off = Obj("acceleration_off", game.transform);
        game.game_menu = menu;
        game.road = road;
        l.GameMenu = menu.AddComponent<game_menu_interface>();
        l.GameMenu.fade = fade;
        l.GameMenu.gameInterface = game.GetComponent<Animator>();
        l.GameMenu.soundOn = Obj("soundOn", menu.transform);
        l.GameMenu.soundOff = Obj("soundOff", menu.transform);
        l.GameMenu.effectOn = Obj("effectOn", menu.transform);
        l.GameMenu.effectOff = Obj("effectOff", menu.transform);

        // The Win and Lose menus start inactive and share the one FadeController that the game
        // menu also uses.
        GameObject win = Obj("Win_menu", canvas.transform);
        win.SetActive(false);
        l.Win = win.AddComponent<WinGameMenu>();
        l.Win.fade = fade;
        l.Win.scoreText = Obj("score", win.transform).AddComponent<TextMeshProUGUI>();
        l.Win.moneyText = Obj("money", win.transform).AddComponent<TextMeshProUGUI>();
        l.Win.playerRankText = Obj("rank", win.transform).AddComponent<TextMeshProUGUI>();
        l.Win.rankImages = new List<GameObject>();
        l.Win.adBonusGameObject = Obj("adBonus", win.transform);
        l.Win.timeToTextAnimation = 1f;
        GameObject lose = Obj("Lose_menu", canvas.transform);
        lose.SetActive(false);
        l.Lose = lose.AddComponent<LoseGameMenu>();
        l.Lose.fade = fade;

        GameObject bonus = Obj("Bonus_menu", canvas.transform, typeof(Animator));
        bonus.SetActive(false);
        l.BonusMenu = bonus.AddComponent<GameBonusMenuController>();
        // Purchaser sits on the bonus menu object and points back at its controller.
        bonus.AddComponent<Purchaser>().bonusMenu = l.BonusMenu;
        l.BonusMenu.gameInterface = game;
        l.BonusMenu.bonusMenuAnimator = bonus.GetComponent<Animator>();
        l.BonusMenu.magazineMoneyText = Obj("money", bonus.transform).AddComponent<TextMeshProUGUI>();
        l.BonusMenu.itemDonate = new List<GameBonusMagazineItem>();
        l.BonusMenu.item = new List<GameBonusMagazineItem>();
        // Four shop items. On each, the value, promo value and ad value fields are one
        // TextMeshProUGUI on the item itself, and money and promo money are one price text;
        // itemDonate stays empty.
        for (int i = 0; i < 4; i++)
        {
            GameBonusMagazineItem item = Obj("item_" + i, bonus.transform).AddComponent<GameBonusMagazineItem>();
            Obj("ad", item.transform);
            Obj("noAd", item.transform);
            item.valuePromoText = item.valueText = item.valueAdText = item.gameObject.AddComponent<TextMeshProUGUI>();
            item.moneyPromoText = item.moneyText = Obj("price", item.transform).AddComponent<TextMeshProUGUI>();
            l.BonusMenu.item.Add(item);
        }

        // AutoSave starts inactive under Popups; the road controller and the save component both
        // reference it.
        GameObject autosave = Obj("AutoSave", Obj("Popups", canvas.transform).transform);
        autosave.SetActive(false);
        l.AutoSave = autosave.AddComponent<SaveSemiStageProgress>();
        l.AutoSave.bonusMenu = l.BonusMenu;
        l.Lesson = Obj("Lesson", canvas.transform, typeof(RectTransform));
        l.Lesson.SetActive(false);
        TempLesson lesson = l.Lesson.AddComponent<TempLesson>();
        lesson.goal = Obj("goal", canvas.transform).transform;
        // The lesson goal is placed at x 100 in world space, and the lesson speed is 100.
        lesson.goal.position = new Vector3(100f, 0f, 0f);
        lesson.speed = 100f;
        // The setup hint hangs under the first tower button; its only next hint is the update
        // hint, which starts inactive.
        HandAdviceController hand = Obj("Hand", loader.towers[0].transform).AddComponent<HandAdviceController>();
        hand.adviceName = AdviceName.AdviceGameTowerSetup;
        HandAdviceController handUpdate = Obj("Hand_update", canvas.transform).AddComponent<HandAdviceController>();
        handUpdate.adviceName = AdviceName.AdviceGameTowerUpdate;
        handUpdate.gameObject.SetActive(false);
        hand.nextAdvice = new List<GameObject> { handUpdate.gameObject };
        // One empty list instance is assigned to all five fields, so an item added through any of
        // them appears in all of them.
        hand.disableObject = hand.disableObjectUndoShow = handUpdate.nextAdvice = handUpdate.disableObject = handUpdate.disableObjectUndoShow = new List<GameObject>();

        l.Road = road.AddComponent<road_controller>();
        trail_make make = road.AddComponent<trail_make>();
        make.distToNextSegment = 20f;
        // Ground, air and water trails are spaced 40 and segments 20 apart; the standard trail
        // spacing of 10 matches the multi-road value.
        make.distGroundTrail = make.distAirTrail = make.distWaterTrail = 40f;
        make.distStandartTrail = 10f;
        l.Road.roads = make;
        l.Road.roadTrails = roads;
        l.Road.autosave = autosave;
        l.Road.lesson = l.Lesson;
        GameObject timer = Obj("Timer", canvas.transform, typeof(Animator));
        l.Road.timerStartWaveAnimator = timer.GetComponent<Animator>();
        l.Road.timerStartWaveGO_0 = Obj("timer_0", timer.transform);
        l.Road.timerStartWaveGO_1 = Obj("timer_1", timer.transform, typeof(TextMeshProUGUI));
        l.Road.timerStartWaveGO_2 = Obj("timer_2", timer.transform);
        loader.roadController = l.Road;

        l.Interface = Obj("interface", null).AddComponent<interface_controller>();
        l.Interface.menu = menu;
        l.Interface.bonusMenu = l.BonusMenu;
        l.Camera = cam.AddComponent<camera_controller>();
        // The orthographic size starts at 400, with a minimum of 200.
        l.Camera.ortoCurrent = 400f;
        l.Camera.ortoSizeMin = 200f;
        return l;
    }

    // pre_load_game: the loading bar and text, and three loading tips
    public static PreLoadSceneController PreLoadScene()
    {
        PreLoadSceneController preload = Obj("PreLoad", null).AddComponent<PreLoadSceneController>();
        preload.text = Obj("text", preload.transform).AddComponent<TextMeshProUGUI>();
        preload.fillImage = Obj("fill", preload.transform).AddComponent<Image>();
        preload.fade = Fade();
        AdviceManager advice = Obj("Advice", null).AddComponent<AdviceManager>();
        advice.adviceImage = new List<GameObject>();
        advice.adviceText = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            advice.adviceImage.Add(Obj("image_" + i, advice.transform));
            advice.adviceText.Add(Obj("text_" + i, advice.transform));
            advice.adviceImage[i].SetActive(false);
            advice.adviceText[i].SetActive(false);
        }
        return preload;
    }

    static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With worldPositionStays false the child keeps its local values, so a new child sits at
        // its parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static SpriteRenderer Sprite(string name, Transform parent)
    {
        SpriteRenderer sr = Obj(name, parent).AddComponent<SpriteRenderer>();
        // Gets an empty Sprite, with no bounds set.
        sr.sprite = new Sprite();
        return sr;
    }

    // routes of subRoutes lines from x = -400 to 400, each sub-route 50 higher than the one before
    static void Route(Transform points, int subRoutes, float y)
    {
        Transform route = Obj("route_0", points).transform;
        for (int s = 0; s < subRoutes; s++)
        {
            Transform sub = subRoutes > 1 ? Obj("sub_" + s, route).transform : route;
            for (int p = 0; p < 3; p++) Obj("point_" + p, sub).transform.position = new Vector3(-400f + 400f * p, y + 50f * s, 0f);
        }
    }

    /// <summary>
    /// reloadImage is the Image on the active child, not a separate object; all three children
    /// start active.
    /// </summary>
    static button_gun_script GunButton(string name, Transform parent)
    {
        button_gun_script button = Obj(name, parent).AddComponent<button_gun_script>();
        button.priceText = Obj("price", button.transform, typeof(TextMeshProUGUI));
        button.activeState = Obj("active", button.transform, typeof(Image));
        button.closeState = Obj("close", button.transform);
        button.reloadImage = button.activeState.GetComponent<Image>();
        button.gun_ico_sprite = new Sprite();
        return button;
    }

    /// <summary>
    /// Templates are deactivated before registration, so they get no per-frame updates. Paths
    /// registered directly through Host.RegisterPrefab stay active.
    /// </summary>
    static GameObject Prefab(string path, GameObject go)
    {
        go.SetActive(false);
        Host.RegisterPrefab(path, go);
        return go;
    }

    // the prefabs that the level's code loads; towers with the base tower_controller
    public static void LevelPrefabs()
    {
        // 60 enemy prefabs, tank, plane and ship indices 0 to 19, named like
        // prefabs/planes/plane_7.
        foreach (string kind in new[] { "tanks/tank_", "planes/plane_", "ships/ship_" })
            for (int i = 0; i < 20; i++) Prefab("prefabs/" + kind + i, Enemy(kind));
        // Ten trail prefabs and, below, twelve bang prefabs, each with a one-second lifetime; the
        // bang line chains three AddComponent calls on the same object.
        for (int i = 0; i < 10; i++) Prefab("prefabs/trails/trail_" + i, Sprite("trail", null).gameObject).AddComponent<trail_life>().timeLife = 1f;
        for (int i = 0; i < 12; i++) Prefab("prefabs/bangs/bang_" + i, Sprite("bang", null).gameObject).AddComponent<BangController>().gameObject.AddComponent<Animator>().gameObject.AddComponent<time_life>().timeLife = 1f;
        // The nine road-mark sprites are registered while active.
        foreach (string mark in new[] { "trail_road", "trail_air", "trail_ship", "trail_0", "trail_1", "trail_2", "multi_trail_road", "multi_trail_air", "multi_trail_ship" })
            Host.RegisterPrefab("prefabs/interface/" + mark, Sprite(mark, null).gameObject);

        foreach (string name in new[] { "gun_ico_2_0", "aim_air_ico_2_0", "aim_bomb_help_ico_2_0" })
        {
            // Each icon prefab has a CircleCollider2D and four sprite children; the gun child is
            // stored by its transform.
            GunIcoController2_0 ico = Obj(name, null, typeof(CircleCollider2D)).AddComponent<GunIcoController2_0>();
            ico.radiusSr = Sprite("radius", ico.transform);
            ico.boundSr = Sprite("bound", ico.transform);
            ico.unRadiusSr = Sprite("unRadius", ico.transform);
            ico.gun = Sprite("gun", ico.transform).transform;
            Prefab("prefabs/interface/game/" + name, ico.gameObject);
        }
        AimAttackPlanes aimAir = Obj("aim_air", null, typeof(time_life)).AddComponent<AimAttackPlanes>();
        aimAir.timer = aimAir.GetComponent<time_life>();
        aimAir.radiusSr = Sprite("radius", aimAir.transform);
        Prefab("prefabs/attack planes/aim_air", aimAir.gameObject);
        AimBombHelp aimBomb = Obj("aim_bomb_help", null, typeof(time_life)).AddComponent<AimBombHelp>();
        aimBomb.timer = aimBomb.GetComponent<time_life>();
        aimBomb.radiusSr = Sprite("radius", aimBomb.transform);
        Prefab("prefabs/bomb help/aim_bomb_help", aimBomb.gameObject);
        // Six attack planes and six bomb helps, indices 0 to 5, each with an empty trail list.
        for (int i = 0; i < 6; i++)
        {
            AttackPlaneController plane = Sprite("attack_plane", null).gameObject.AddComponent<AttackPlaneController>();
            plane.trail = new List<Transform>();
            plane.timer = plane.gameObject.AddComponent<time_life>();
            Prefab("prefabs/attack planes/attack_plane_" + i, plane.gameObject);
            Prefab("prefabs/bomb help/bomb_help_" + i, Sprite("bomb_help", null).gameObject).AddComponent<BombHelpController>().trail = new List<Transform>();
        }
        GameObject radius = Obj("radius", null, typeof(Animator));
        Sprite("radius", radius.transform);
        Sprite("unRadius", radius.transform);
        Host.RegisterPrefab("prefabs/interface/game/radius", radius);
        TowerInterfaceController face = Obj("Tower Interface v2", null).AddComponent<TowerInterfaceController>();
        face.expirienceImage = face.starsBronzeImage = Obj("xp", face.transform).AddComponent<Image>();
        face.starsSilverImage = Obj("silver", face.transform).AddComponent<Image>();
        face.starsGoldImage = Obj("gold", face.transform).AddComponent<Image>();
        face.starsBrillImage = Obj("brill", face.transform).AddComponent<Image>();
        Host.RegisterPrefab("prefabs/interface/game/Tower Interface v2", face.gameObject);
        Host.RegisterPrefab("prefabs/interface/game/Tower Interface LevelUp Sign", Obj("sign", null, typeof(TowerInterfaceLevelUpSign)));
        // 9 types × 8 levels = 72 tower prefabs; type 3 at level 7 is
        // prefabs/towers/tower_3/tower_7.
        for (int type = 0; type < 9; type++)
            for (int lvl = 0; lvl < 8; lvl++)
            {
                tower_controller tower = Sprite("tower", null).gameObject.AddComponent<tower_controller>();
                Sprite("sprite", tower.transform);
                Sprite("bound", tower.transform);
                tower.towerBase = Obj("base", tower.transform).transform;
                tower.effects = new List<GameObject>();
                Prefab("prefabs/towers/tower_" + type + "/tower_" + lvl, tower.gameObject);
            }
    }

    static GameObject Enemy(string kind)
    {
        GameObject go = Sprite("enemy", null).gameObject;
        // The kind prefix picks the controller: tanks gives tank_controller, planes gives
        // plane_controller, and anything else gives ship_controller.
        enemies_controller enemy = kind.StartsWith("tanks") ? go.AddComponent<tank_controller>()
            : kind.StartsWith("planes") ? go.AddComponent<plane_controller>() : (enemies_controller)go.AddComponent<ship_controller>();
        enemy.distToNextSegment = 20f;
        Obj("smoke", go.transform);
        TrailCreator wheels = Obj("trail", go.transform).AddComponent<TrailCreator>();
        wheels.crossAspect = 1f;
        // The wheel creator needs two trails and is the enemy's only trail; the second creator
        // serves as the life emitter.
        wheels.needNumTrail = 2;
        enemy.trail = new List<Transform> { wheels.transform };
        TrailCreator life = Obj("life", go.transform).AddComponent<TrailCreator>();
        life.crossAspect = 1f;
        life.isLifeEmmiter = true;
        enemy.lifeEmmiterTransform = life.transform;
        SpriteRenderer bar = Sprite("lifebar", go.transform);
        bar.gameObject.AddComponent<Animator>();
        enemy.lifeSR = new List<SpriteRenderer> { bar };
        // Only plane enemies get a shadow.
        if (enemy is plane_controller) enemy.shadowController = go.AddComponent<shadow>();
        return go;
    }
}
