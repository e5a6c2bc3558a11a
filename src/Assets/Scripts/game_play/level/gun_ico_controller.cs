/*
 * Runs a drag-to-place preview that follows the mouse and, when the left button is released,
 * either builds a tower or drops a bomb. init must run first: it parents the object under gun_ico
 * and uses type to choose a tower or bomb setup, which sizes the collider and the radius sprites.
 * Each frame, Update moves the preview to the cursor and tints the radius sprite red when
 * placement is invalid or white when it is valid. On release, money is spent through
 * interface_controller and the object is created through level_factory, but only if the tint is
 * white. A short delay after enabling, and contact with triggers tagged level, also control
 * placement.
 */
using UnityEngine;
using System.Collections;

public class gun_ico_controller : MonoBehaviour {

    private SpriteRenderer bSr;
    private SpriteRenderer bSr0;
    private Transform cashTransform;
    private bool onEnter;
    private string typeName;
    private Color wrongPosColor;
    private float rBoundTower;
    private int subType;
    private int type;
    private Transform gun;
    private bool canCreate;

    private Animator levelColor;

    /// <summary>
    /// Resetting canCreate means a release within the first 0.1 s only closes the preview and buys
    /// nothing. levelColor is assigned only for towers, so bomb previews skip the animator.
    /// </summary>
    void OnEnable()
    {
        canCreate = false;
        StartCoroutine(WaitForCanCreate());

        if (levelColor != null)
        {
            levelColor.SetBool("Show", true);
        }
    }

    void OnDisable ()
    {
        if (levelColor != null)
        {
            levelColor.SetBool("Show", false);
        }
    }

    IEnumerator WaitForCanCreate()
    {
        yield return new WaitForSeconds(0.1f);

        canCreate = true;
    }
    
    /// <summary>
    /// Type 0 sets up a tower preview and type 1 sets up a bomb preview; any other value leaves bSr
    /// unassigned.
    /// </summary>
    public void init(int type, int subType, Sprite sprite)
    {
        this.type = type;
        this.subType = subType;

        cashTransform = transform;
        cashTransform.parent = GameObject.Find("gun_ico").transform;

        Transform bound = cashTransform.Find("bound");
        Transform radius = cashTransform.Find("radius");
        gun = cashTransform.Find("tower");


        if (type == 0)
        {
            this.subType = subType;

            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            bSr = radius.GetComponent<SpriteRenderer>();
            bSr0 = bound.GetComponent<SpriteRenderer>();

            typeName = "tower";

            // When the sprite is wider than twice its pivot offset, the pivot lies left of centre,
            // so the radius becomes the distance from the pivot to the far edge. For example,
            // width 2 with a pivot 0.5 units in gives 2 > 1, so the radius is 1.5, and 1.725 after
            // the 1.15 margin.
            if (gun.GetComponent<SpriteRenderer>().bounds.size.x > 2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().bounds.size.x - gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            else 
            {
                GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }

            GetComponent<CircleCollider2D>().radius*= 1.15f;

            // The enlarged collider radius is kept as this preview's clearance for the overlap
            // test in setColorTowerCollider.
            rBoundTower = GetComponent<CircleCollider2D>().radius;
            // The factor makes the sprite's world width equal the attack diameter. For example,
            // radius 3 on a sprite 1 unit wide gives scale 6, so the sprite becomes 6 units wide.
            float scale = level_loader.towerParametrs[subType][0].radius / bSr.bounds.size.x * 2;
            bSr.transform.localScale = new Vector3(scale, scale, 1);

            scale = GetComponent<CircleCollider2D>().radius / bSr0.bounds.size.x * 2;
            bSr0.transform.localScale = new Vector3(scale, scale, 1);

            wrongPosColor = new Color(1f, 0.1f, 0.1f);

            // The animator found here is shown and hidden by OnEnable and OnDisable.
            levelColor = GameObject.Find("level/sObj").GetComponent<Animator>();
        }
        else if (type == 1)
        {
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            bSr = radius.GetComponent<SpriteRenderer>();
            // Bombs have no placement clearance, so the bound sprite is hidden and bSr0 stays
            // unassigned.
            bound.gameObject.SetActive(false);

            float scale = level_loader.bombParametrs[subType].radius / bSr.bounds.size.x * 2;
            bSr.transform.localScale = new Vector3(scale, scale, 1);

            typeName = "bomb";
            wrongPosColor = new Color(1f,0.1f,0.1f);
        }
    }
    // Update is called once per frame
    void Update () 
    {
        // Subtracting the difference snaps the preview exactly onto the mouse's world point. The
        // converted point lies at the camera's depth, so it is then moved 10 units along z in its
        // own space.
        cashTransform.position -= (cashTransform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition));
        cashTransform.Translate(0, 0, 10);

        // Until the short delay has passed, a release only closes the preview.
        if (canCreate)
        {
            if (type == 0)
            {
                // Lack of money makes the tint red; otherwise the overlap check decides the
                // colour.
                if (level_loader.towerParametrs[subType][0].price > interface_controller.money)
                {
                    bSr.color = wrongPosColor;
                }
                else
                {
                    setColorTowerCollider();
                }

                if (Input.GetMouseButtonUp(0))
                {
                    // Hides the range bound of every active tower, which sits three levels deep
                    // under level_factory.towers.
                    for (int l = 0; l < level_factory.towers.childCount; l++)
                    {
                        for (int l0 = 0; l0 < level_factory.towers.GetChild(l).childCount; l0++)
                        {
                            for (int t = 0; t < level_factory.towers.GetChild(l).GetChild(l0).childCount; t++)
                            {
                                if (level_factory.towers.GetChild(l).GetChild(l0).GetChild(t).gameObject.activeSelf == true)
                                {
                                    level_factory.towers.GetChild(l).GetChild(l0).GetChild(t).GetComponent<tower_controller>().visibleBound(false);
                                }
                            }
                        }
                    }

                    // The tint is the placement verdict: only an exact white allows building.
                    if (bSr.color == Color.white)
                    {
                        // The new tower starts at level 0, using the first entry of its parameter
                        // row.
                        level_factory.createTower(subType, 0, Quaternion.Euler(0, 0, 0), cashTransform.position,
                            level_loader.towerParametrs[subType][0].radius,
                            level_loader.towerParametrs[subType][0].damage,
                            level_loader.towerParametrs[subType][0].vFire,
                            level_loader.towerParametrs[subType][0].vBullet,
                            level_loader.towerParametrs[subType][0].price, 0, 0, 0, 0, level_loader.towerParametrs[subType][0].kShip);

                        interface_controller.setMoney(interface_controller.money - level_loader.towerParametrs[subType][0].price);
                    }

                    // Clearing onEnter keeps the next use of the preview from starting out
                    // blocked.
                    onEnter = false;
                    gameObject.SetActive(false);
                }
            }
            else if (type == 1)
            {
                // A bomb is invalid if it is too expensive or if the cursor is in the bottom 7% of
                // the viewport.
                if (level_loader.bombParametrs[subType].price > interface_controller.money || Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.07f)
                {
                    bSr.color = wrongPosColor;
                }
                else
                {
                    bSr.color = Color.white;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (bSr.color == Color.white)
                    {
                        level_factory.createBomb(subType, cashTransform.position, 0,
                            0, level_loader.bombParametrs[subType].radius, level_loader.bombParametrs[subType].damage);
                        interface_controller.setMoney(interface_controller.money - level_loader.bombParametrs[subType].price);
                    }
                    // The preview closes whether or not a bomb was created.
                    gameObject.SetActive(false);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            onEnter = false;

            // For tower previews, an early release still hides the range bounds of placed towers.
            if (type == 0)
            {
                for (int l = 0; l < level_factory.towers.childCount; l++)
                {
                    for (int l0 = 0; l0 < level_factory.towers.GetChild(l).childCount; l0++)
                    {
                        for (int t = 0; t < level_factory.towers.GetChild(l).GetChild(l0).childCount; t++)
                        {
                            if (level_factory.towers.GetChild(l).GetChild(l0).GetChild(t).gameObject.activeSelf == true)
                            {
                                level_factory.towers.GetChild(l).GetChild(l0).GetChild(t).GetComponent<tower_controller>().visibleBound(false);
                            }
                        }
                    }
                }
            }

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// While the preview touches a level trigger, the red set by OnTriggerEnter2D is kept.
    /// Otherwise the preview is red if its centre is within rBoundTower plus a tower's getBoundR of
    /// any active tower. For example, with 1.7 + 1.3 = 3, an offset of (2, 2) passes both axis
    /// checks and the distance of 2.83 is ≤ 3, so the tint is red.
    /// </summary>
    void setColorTowerCollider()
    {
        if (!onEnter)
        {
            for (int l = 0; l < level_factory.towers.childCount; l++)
            {
                for (int l0 = 0; l0 < level_factory.towers.GetChild(l).childCount; l0++)
                {
                    for (int t = 0; t < level_factory.towers.GetChild(l).GetChild(l0).childCount; t++)
                    {
                        Transform tower = level_factory.towers.GetChild(l).GetChild(l0).GetChild(t);
                        if (tower.gameObject.activeSelf == true)
                        {
                            float r = rBoundTower + tower.GetComponent<tower_controller>().getBoundR();

                            // The cheap per-axis tests skip the distance calculation for towers
                            // that are clearly far away.
                            if ( Mathf.Abs(cashTransform.position.x - tower.position.x) < r)
                            {
                                if (Mathf.Abs (cashTransform.position.y - tower.position.y) < r)
                                {
                                    if (Vector2.Distance(new Vector2(cashTransform.position.x, cashTransform.position.y), new Vector2(tower.position.x, tower.position.y)) <= r)
                                    {
                                        bSr.color = wrongPosColor;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // White is set only after no tower blocked the spot.
            bSr.color = Color.white;
        }
    }

    /// <summary>
    /// Touching a collider tagged level blocks tower placement until the preview leaves it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D some)
    {
        if (some.tag == "level")
        {
            bSr.color = wrongPosColor;
            onEnter = true;
        }
    }

    /// <summary>
    /// The tint stays red on exit; setColorTowerCollider recomputes it on the next frame now that
    /// onEnter is false.
    /// </summary>
    void OnTriggerExit2D(Collider2D some)
    {
        if (some.tag == "level")
        {
            bSr.color = wrongPosColor;
            onEnter = false;
        }
    }
}
