/*
 * Drives a placement icon that follows the pointer while the player picks a spot for a tower (type
 * 0), a bomb (type 1), a plane aim (type 2) or a bomb-help aim (type 3), with subType indexing the
 * matching level_loader parameter table. Init stores the type, reparents the icon and sizes its
 * radius circle, base and collider from those parameters. OnEnable shows the level grid and starts
 * a 0.1 s wait before placement counts. Each frame Update moves the icon to the cursor and colours
 * the radius circle white for a valid spot or wrongPosColor for an invalid one. On mouse release
 * it builds only if the circle is white, charges the price through interface_controller.setMoney
 * and deactivates itself, after which OnDisable restores the interface.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunIcoController2_0 : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance: OnEnable sets it true and OnDisable sets it false.
    /// </summary>
    public static bool isSomeIcoActive = false;
    public SpriteRenderer radiusSr;//круг радиуса атаки
    public SpriteRenderer boundSr;//подстаказник
    public SpriteRenderer unRadiusSr;//круг области неучета башен

    /// <summary>
    /// Cached in Init and used every frame by Update, so Init has to run before the first Update.
    /// </summary>
    private Transform cashTransform;
    /// <summary>
    /// True while the icon is inside a trigger tagged "level" (see OnTriggerEnter2D); a tower
    /// cannot follow the cursor onto such an area.
    /// </summary>
    private bool onEnter;
    /// <summary>
    /// WaitForCanCreate sets this and onEnterTower to true, so the spot counts as invalid until
    /// Update recomputes them.
    /// </summary>
    private bool needMoney;
    /// <summary>
    /// True when the icon overlaps an existing tower's base, as found by SetColorTowerCollider.
    /// </summary>
    private bool onEnterTower;
    public Color wrongPosColor;
    /// <summary>
    /// How far the cursor may move from lastOkPosition while the tower preview stays snapped there
    /// and can still be built.
    /// </summary>
    private float maxDistToOkPosition = 30;
    /// <summary>
    /// Radius of this icon's own base, added to another tower's bound radius in the overlap test.
    /// </summary>
    private float rBoundTower;
    private int subType;
    private int type;
    public Transform gun;
    /// <summary>
    /// False for the first 0.1 s after enabling; until then a mouse release only closes the icon.
    /// </summary>
    private bool canCreate;
    /// <summary>
    /// Lift of the tower icon above the cursor in world units at orthographicSize 260
    /// (baseOrtographicSize); it is scaled by the real orthographic size.
    /// </summary>
    private float additionalHeight = 85f;
    private float baseOrtographicSize = 260f;
    /// <summary>
    /// Below this viewport height (20% of the screen) the lift shrinks, so the icon stays on screen
    /// near the bottom edge.
    /// </summary>
    private float displayPartOfHeightToChangeAdditional = 0.2f;
    private Animator levelNet;
    private Animator interfaceAnimation;
    private Animator moneyColorAnimator;
    private Animator levelNetLesson;
    /// <summary>
    /// Last spot where a tower could stand; the value (0,0,-100) is written back whenever the snap
    /// is lost.
    /// </summary>
    private Vector3 lastOkPosition;
    private button_gun_script button_gun;
    private PolygonCollider2D lessonPolygonCollider2D;//коллайдер для уровня обьучения
    private PolygonCollider2D normalPolygonCollider2D;//коллайдер для обычного уровня
    private bool isLesson;
    /// <summary>
    /// Hint object under the first tower button; it is hidden while a lesson placement is in
    /// progress and shown again on disable.
    /// </summary>
    private GameObject handAdviceSetupTower;

    void OnEnable()
    {
        // Lesson mode lasts until the AdviceGameTowerSetup pref exists, and Update writes that
        // pref on the first successful tower build.
        if (PrefManager.HasPref(PrefManager.AdviceGameTowerSetup))//Проверка: обучение ли на месте
        {
            isLesson = false;
        }
        else
        {
            isLesson = true;
            handAdviceSetupTower.SetActive(false);
        }
        // Each activation starts with placement locked and no remembered valid spot.
        canCreate = false;
        lastOkPosition = new Vector3(0, 0, -100);
        StartCoroutine(WaitForCanCreate());
        if (!isLesson)//переключение на соответствующий перекрестик (обучение или обычный уровень)
        {
            // The animators are found only in Init, so an enable that comes before Init skips
            // these grid toggles.
            if (levelNet != null)
            {
                // The two PolygonCollider2D components on level/sObj are switched so that index 0
                // is active in normal play and index 1 in the lesson branch below; the active one
                // decides where OnTriggerEnter2D sets onEnter.
                if (normalPolygonCollider2D == null)
                {
                    GameObject.Find("level/sObj").GetComponents<PolygonCollider2D>()[0].enabled = true;
                    GameObject.Find("level/sObj").GetComponents<PolygonCollider2D>()[1].enabled = false;
                }
                levelNet.SetBool("Show", true);
            }
        }
        else
        {
            if (levelNetLesson != null)
            {
                GameObject.Find("level/sObj").GetComponents<PolygonCollider2D>()[0].enabled = false;
                GameObject.Find("level/sObj").GetComponents<PolygonCollider2D>()[1].enabled = true;
                levelNetLesson.SetBool("Show", true);
            }
        }
        if (interfaceAnimation != null)
        {
            // Hides the tower panel while the icon is out; OnDisable sets it back.
            interfaceAnimation.SetBool("showTower", false);
        }
        isSomeIcoActive = true;
    }

    void OnDisable()
    {
        // Mirrors OnEnable: hides whichever grid was shown, and in lesson mode shows the hint hand
        // again.
        if (!isLesson)
        {
            if (levelNet != null)
            {
                levelNet.SetBool("Show", false);
            }
        }
        else
        {
            if (levelNetLesson != null)
            {
                levelNetLesson.SetBool("Show", false);
                handAdviceSetupTower.SetActive(true);
            }
        }
        if (interfaceAnimation != null)
        {
            interfaceAnimation.SetBool("showTower", true);
        }
        if (moneyColorAnimator != null)
        {
            // Clears the not-enough-money highlight that Update may have left on.
            moneyColorAnimator.SetBool("show", false);
        }
        isSomeIcoActive = false;
    }

    IEnumerator WaitForCanCreate()
    {
        // The circle starts in the invalid colour, so nothing can be built before the first full
        // Update check.
        radiusSr.color = wrongPosColor;
        yield return new WaitForSeconds(0.1f);
        canCreate = true;
        needMoney = true;
        onEnterTower = true;
    }

 //  Инициализация иконки - Башня
    public void Init(int type, int subType, Sprite sprite, button_gun_script button_gun)
    {
        // This form keeps button_gun, which the type 2 and 3 release branches of Update call, so
        // those types need this overload.
        this.type = type;
        this.subType = subType;
        this.button_gun = button_gun;
        cashTransform = transform;
        //Получение на сцене всех компонентов работы с иконкой башни
        Transform boundTransform;
        Transform rTrans = radiusSr.transform;
        // The money counter's animator: its "show" flag is raised whenever the price exceeds
        // interface_controller.money.
        moneyColorAnimator = GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Money/Num").GetComponent<Animator>();
        interfaceAnimation = GameObject.Find("Interface Camera/Canvas").GetComponent<Animator>();
        if (type == 0)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            this.subType = subType;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            // pivot.x / pixelsPerUnit is the pivot's distance from the sprite's left edge in world
            // units. The radius is the distance from the pivot to the farther edge: with width 2
            // and a pivot at 0.6, 2 > 1.2, so the radius is 2 - 0.6 = 1.4; with a pivot at 1.3 the
            // radius is 1.3.
            if (gun.GetComponent<SpriteRenderer>().bounds.size.x > 2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().bounds.size.x - gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            else
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            // Adds a 10% margin, so 1.4 becomes 1.54.
            GetComponent<CircleCollider2D>().radius *= 1.1f;
            rBoundTower = GetComponent<CircleCollider2D>().radius;
            // A scale of 2 * radius / current width makes the circle's diameter twice the attack
            // radius. For example, radius 150 and width 100 give a scale of 3. Only the level-0
            // entry is read, matching the level-0 tower built in Update.
            float scaleValue = level_loader.towerParametrs[subType][0].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2; //изменение величины радиуса башни
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
            // The base is sized so its diameter equals twice the collider radius.
            scaleValue = (GetComponent<CircleCollider2D>().radius / boundSr.GetComponent<SpriteRenderer>().bounds.size.x) * 2; //изменение величины подстаканика башни
            boundSr.transform.localScale = new Vector3(scaleValue, scaleValue, 1);
            levelNet = GameObject.Find("level/sObj/net").GetComponent<Animator>();
            // TargetLesson is optional: without it levelNetLesson and the hint stay unset, and the
            // lesson branches in OnEnable and OnDisable are skipped.
            GameObject lessonObject = GameObject.Find("level/sObj/TargetLesson");
            if (lessonObject != null)
            {
                levelNetLesson = lessonObject.GetComponent<Animator>();
                handAdviceSetupTower = GameObject.Find("Interface Camera/Canvas/Panel_down/Gun_buttons/Tower_Button_0/Hand");
            }
        }
        // Bombs show only the blast circle: the base is hidden and there is no collider sizing.
        if (type == 1)//изменение величины взрывчатки
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            boundTransform.gameObject.SetActive(false);
            float scaleValue = level_loader.bombParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
        // Aim types keep their sprite and only resize the circle, under their own parent object.
        if (type == 2)//изменение величины самолета
        {
            cashTransform.parent = GameObject.Find("aim_air_ico").transform;
            float scaleValue = level_loader.planeParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
        if (type == 3)///изменение величины помощи от бомбы
        {
            cashTransform.parent = GameObject.Find("aim_bomb_help_ico").transform;
            float scaleValue = level_loader.bombHelpParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
    }

    // Inicializace ikony Veža bez button_gun
    public void Init(int type, int subType, Sprite sprite)
    {
        // This form leaves button_gun unset. Its tower branch differs from the other overload: the
        // tower sprite is scaled by TOWER_SCALE_VECTOR, the collider radius is multiplied by its x
        // instead of by 1.1, the attack circle gets the same factor, and the base gets an extra
        // 5%.
        this.type = type;
        this.subType = subType;
        cashTransform = transform;
        // Získanie komponentov v scéne pre prácu s ikonou veže
        Transform boundTransform;
        Transform rTrans = radiusSr.transform;
        moneyColorAnimator = GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Money/Num").GetComponent<Animator>();
        interfaceAnimation = GameObject.Find("Interface Camera/Canvas").GetComponent<Animator>();
        if (type == 0)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            this.subType = subType;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            if (gun.GetComponent<SpriteRenderer>().bounds.size.x > 2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().bounds.size.x - gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            else
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            gun.localScale = tower_controller.TOWER_SCALE_VECTOR;
            GetComponent<CircleCollider2D>().radius *= tower_controller.TOWER_SCALE_VECTOR.x;
            rBoundTower = GetComponent<CircleCollider2D>().radius;
            float scaleValue = level_loader.towerParametrs[subType][0].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2 * tower_controller.TOWER_SCALE_VECTOR.x; // zmena velkosti radiusu veze
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
            scaleValue = 1.05f * (GetComponent<CircleCollider2D>().radius / boundSr.GetComponent<SpriteRenderer>().bounds.size.x) * 2; // zmena velkosti podstavca veže
            boundSr.transform.localScale = new Vector3(scaleValue, scaleValue, 1);
            // Subtype 7 also shows the unRadiusSr circle. It is sized from
            // tower7_controller.unRadiusValue the same way as the attack circle, with the fixed
            // 408/290 factor applied as written.
            if (subType == 7)
            {
                unRadiusSr.gameObject.SetActive(true);
                float unScaleValue = tower7_controller.unRadiusValue / unRadiusSr.bounds.size.x * 2 * tower_controller.TOWER_SCALE_VECTOR.x * 408f / 290f;
                unRadiusSr.transform.localScale = new Vector3(unScaleValue, unScaleValue, 1);
            }
            levelNet = GameObject.Find("level/sObj/net").GetComponent<Animator>();
            GameObject lessonObject = GameObject.Find("level/sObj/TargetLesson");
            if (lessonObject != null)
            {
                levelNetLesson = lessonObject.GetComponent<Animator>();
                handAdviceSetupTower = GameObject.Find("Interface Camera/Canvas/Panel_down/Gun_buttons/Tower_Button_0/Hand");
            }
        }
        if (type == 1) // zmena velkosti výbušniny
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            boundTransform.gameObject.SetActive(false);
            float scaleValue = level_loader.bombParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
        if (type == 2) // Zmena velkosti lietadla
        {
            cashTransform.parent = GameObject.Find("aim_air_ico").transform;
            float scaleValue = level_loader.planeParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
        if (type == 3) // Zmena velkosti pomoci od bomby
        {
            cashTransform.parent = GameObject.Find("aim_bomb_help_ico").transform;
            float scaleValue = level_loader.bombHelpParametrs[subType].radius / rTrans.GetComponent<SpriteRenderer>().bounds.size.x * 2;
            rTrans.localScale = new Vector3(scaleValue, scaleValue, 1);
        }
    }
    /// <summary>
    /// Runs every frame: it positions the icon first, then validates the spot and handles release,
    /// so the checks always use this frame's position.
    /// </summary>
    void Update()
    {
        //  Pohyb podľa myši
        cashTransform.position -= cashTransform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The lift is only applied to towers. In the upper 80% of the screen the full lift
        // applies, e.g. 85 * 520 / 260 = 170 units at orthographic size 520.
        if (type == 0)
        {
            //  Posun ikony o určitú vzdialenosť nad myš
            float screenYDisplayPart = Camera.main.WorldToViewportPoint(cashTransform.position).y;
            if (screenYDisplayPart >= displayPartOfHeightToChangeAdditional)
            {
                cashTransform.Translate(0, additionalHeight * Camera.main.orthographicSize / baseOrtographicSize, 10);
            }
            else
            {
                // Near the bottom the lift ramps from a third up to the full value: at viewport y
                // 0 it is 85/3 ≈ 28.3, at 0.1 it is 0.5 * 56.7 + 28.3 ≈ 56.7, and at 0.2 it is 85,
                // matching the upper branch with no jump.
                cashTransform.Translate(0, (screenYDisplayPart / displayPartOfHeightToChangeAdditional * 2 * additionalHeight / 3 + additionalHeight / 3) * Camera.main.orthographicSize / baseOrtographicSize, 10);
            }
        }
        else
        {
            // Other types sit at the cursor, pushed 10 units along z like towers.
            cashTransform.Translate(0, 0, 10);
        }
        if (canCreate)//пока не превзойден порог нажатия кнопки - двигать иконку
        {
            if (type == 0)
            {
                // Affordability is checked every frame, so the circle and the money highlight
                // react as soon as money changes.
                if (level_loader.towerParametrs[subType][0].price > interface_controller.money)
                {
                    needMoney = true;
                    moneyColorAnimator.SetBool("show", true);
                }
                else
                {
                    needMoney = false;
                    moneyColorAnimator.SetBool("show", false);
                }
                // Refreshes onEnterTower; while onEnter is true it keeps its last value.
                SetColorTowerCollider();
                // Snap logic: while within 30 units of the last valid spot, a free cursor position
                // moves the preview and becomes the new valid spot, and a blocked one leaves the
                // preview at the old spot. For example, with money available, dragging 20 units
                // onto another tower keeps the circle white and a release builds at
                // lastOkPosition.
                if (Vector3.Distance(cashTransform.position, lastOkPosition) <= maxDistToOkPosition)
                {
                    if (!onEnter && !onEnterTower)
                    {
                        gun.parent.position = cashTransform.position;
                        lastOkPosition = cashTransform.position;
                    }
                    else
                    {
                        gun.parent.position = lastOkPosition;
                    }

                    if (!needMoney)
                    {
                        radiusSr.color = Color.white;
                    }
                    else
                    {
                        radiusSr.color = wrongPosColor;
                    }
                }
                else
                {
                    // Beyond 30 units the snap is dropped: the preview returns onto the icon and
                    // the circle turns invalid unless the current spot is itself free.
                    radiusSr.color = wrongPosColor;
                    gun.parent.localPosition = new Vector3(0, 0, 0);
                    lastOkPosition = new Vector3(0, 0, -100);
                    if (!onEnter && !onEnterTower)
                    {
                        lastOkPosition = cashTransform.position;
                        if (!needMoney)
                        {
                            radiusSr.color = Color.white;
                        }
                        else
                        {
                            radiusSr.color = wrongPosColor;
                        }
                    }

                }
                // On release, every active tower hides its bound, whether or not a tower is built.
                if (Input.GetMouseButtonUp(0))
                {
                    // level_factory.towers is walked three levels deep, and only the third level
                    // holds tower_controller objects.
                    for (int i = 0; i < level_factory.towers.childCount; i++)
                    {
                        for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
                        {
                            for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++)
                            {
                                if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                                {
                                    level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().visibleBound(false);
                                }
                            }
                        }
                    }
                    // A white circle is the only build condition, so it combines money, free space
                    // and the 30-unit snap. The tower goes to lastOkPosition, not to the cursor.
                    if (radiusSr.color == Color.white) //  ak je kruh biely - staviať na pole
                    {
                        level_factory.createTower(subType, 0, Quaternion.Euler(0, 0, 0), lastOkPosition, level_loader.towerParametrs[subType][0].radius, level_loader.towerParametrs[subType][0].damage, level_loader.towerParametrs[subType][0].vFire, level_loader.towerParametrs[subType][0].vBullet, level_loader.towerParametrs[subType][0].price, 0, 0, 0, 0, level_loader.towerParametrs[subType][0].kShip);
                        // Writing this pref ends lesson mode for later activations (see OnEnable).
                        PrefManager.SetPref(PrefManager.AdviceGameTowerSetup, 1);
                        // Lowering money through setMoney also adds the price to
                        // interface_controller.spendMoney.
                        interface_controller.setMoney(interface_controller.money - level_loader.towerParametrs[subType][0].price);
                    }
                    // Clears the trigger flag so the next activation does not start blocked.
                    onEnter = false;
                    gameObject.SetActive(false);
                }
            }
            if (type == 1)
            {
                // Invalid if unaffordable or within 2% of any screen edge. For example, a viewport
                // x of 0.01 or a y of 0.99 turns the circle red even with enough money.
                if ((level_loader.bombParametrs[subType].price > interface_controller.money) ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.98f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.98f)
                {
                    radiusSr.color = wrongPosColor;
                    // Only the money cause raises the money highlight; an edge-only failure clears
                    // it.
                    if (level_loader.bombParametrs[subType].price > interface_controller.money)
                    {
                        moneyColorAnimator.SetBool("show", true);
                    }
                    else
                    {
                        moneyColorAnimator.SetBool("show", false);
                    }
                }
                else
                {
                    radiusSr.color = Color.white;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        // The bomb is created at the icon's own position, since only towers use
                        // lastOkPosition.
                        level_factory.createBomb(subType, cashTransform.position, 0,
                            0, level_loader.bombParametrs[subType].radius, level_loader.bombParametrs[subType].damage);
                        interface_controller.setMoney(interface_controller.money - level_loader.bombParametrs[subType].price);
                    }
                    gameObject.SetActive(false);
                }
            }
            if (type == 2)
            {
                if ((level_loader.planeParametrs[subType].price > interface_controller.money) ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.98f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.98f)
                {
                    radiusSr.color = wrongPosColor;
                    if (level_loader.planeParametrs[subType].price > interface_controller.money)
                    {
                        moneyColorAnimator.SetBool("show", true);
                    }
                    else
                    {
                        moneyColorAnimator.SetBool("show", false);
                    }
                }
                else
                {
                    radiusSr.color = Color.white;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        level_factory.createAirAim(cashTransform.position);
                        // Starts the button's reload after a successful aim; this needs the
                        // four-argument Init.
                        button_gun.StartReload();
                        interface_controller.setMoney(interface_controller.money - level_loader.planeParametrs[subType].price);
                    }
                    gameObject.SetActive(false);
                }
            }
            if (type == 3)
            {
                if ((level_loader.bombHelpParametrs[subType].price > interface_controller.money) ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.98f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.02f ||
                   Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.98f)
                {
                    radiusSr.color = wrongPosColor;
                    if (level_loader.bombHelpParametrs[subType].price > interface_controller.money)
                    {
                        moneyColorAnimator.SetBool("show", true);
                    }
                    else
                    {
                        moneyColorAnimator.SetBool("show", false);
                    }
                }
                else
                {
                    radiusSr.color = Color.white;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        // Same flow as the plane aim, but using the bomb-help parameters and
                        // factory call.
                        level_factory.createBombHelpAim(cashTransform.position);
                        button_gun.StartReload();
                        interface_controller.setMoney(interface_controller.money - level_loader.bombHelpParametrs[subType].price);
                    }
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Before canCreate, a release cancels: nothing is built or charged, the flag is reset,
            // and for towers the bounds are hidden.
            if (Input.GetMouseButtonUp(0))
            {
                onEnter = false;
                if (type == 0)
                {
                    for (int i = 0; i < level_factory.towers.childCount; i++)
                    {
                        for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
                        {
                            for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++)
                            {
                                if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                                {
                                    level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().visibleBound(false);
                                }
                            }
                        }
                    }
                }
                gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Sets onEnterTower by testing the icon against every active tower, but only while the icon is
    /// outside a level trigger; otherwise the previous value stands.
    /// </summary>
    private void SetColorTowerCollider()
    {        
        if (!onEnter)
        {
            for (int i = 0; i < level_factory.towers.childCount; i++)
            {
                for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
                {
                    for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++)
                    {
                        Transform tBounds = level_factory.towers.GetChild(i).GetChild(j).GetChild(k);
                        if (tBounds.gameObject.activeSelf)
                        {
                            // Two circles overlap when their centres are closer than the sum of
                            // their radii. For example, with rBoundTower 20 and another tower's
                            // bound 25, maxDist is 45; an offset of (30, 40) passes both axis
                            // checks, but its distance is 50, so there is no overlap.
                            float maxDist = rBoundTower + tBounds.GetComponent<tower_controller>().getBoundR();
                            // The axis-aligned checks reject far towers before the Euclidean
                            // distance is computed.
                            if (Mathf.Abs(cashTransform.position.x - tBounds.position.x) < maxDist)
                            {
                                if (Mathf.Abs(cashTransform.position.y - tBounds.position.y) < maxDist)
                                {
                                    if (Vector2.Distance(new Vector2(cashTransform.position.x, cashTransform.position.y),
                                                         new Vector2(tBounds.position.x, tBounds.position.y)) <= maxDist)
                                    {
                                        // The first overlapping tower is enough, so the search
                                        // stops here.
                                        onEnterTower = true;
                                        return;
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }
            // Reached only when no active tower overlaps.
            onEnterTower = false;
        }
    }

    void OnTriggerEnter2D(Collider2D some)
    {
        // Only colliders tagged "level" count, and which of the two level/sObj polygons is enabled
        // was chosen in OnEnable.
        if (some.tag == "level")
        {
            onEnter = true;            
        }
    }

    void OnTriggerExit2D(Collider2D some)
    {
        if (some.tag == "level")
        {
            onEnter = false;           
        }
    }

}
