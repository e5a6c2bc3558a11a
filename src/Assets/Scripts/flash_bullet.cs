/*
 * Renders one link of a chained beam from a tower that has a tower5_controller, and applies its
 * damage. The sprite is stretched between two transforms and hits on a timer of 1/vFire. Every
 * enabled instance sits in the static currentFlashBullet list, which ClearCurrentFlash must create
 * before any instance is enabled. On each tick, a link with chainNum above zero asks
 * level_factory.createFlash for new links from its target to nearby tanks and ships that the same
 * tower does not already target, passing chainNum − 1. A link turns itself off when an end or the
 * tower goes inactive, the target leaves range, or the chain back to the tower breaks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Этот скрипт управляет подведомственными лучами объектами
/// </summary>
public class flash_bullet : MonoBehaviour
{
    /// <summary>
    /// One list is shared by all towers; links are told apart by their tower field.
    /// </summary>
    public static List<flash_bullet> currentFlashBullet;
    private Transform cashTransform;
    public Transform from;
    public Transform to;
    public Transform tower;
    public Transform flashPrev;
    private tower5_controller tower_controll;
    private float size0;
    private int type;
    private float damage;
    private float maxDist;
    private float maxDistShip;
    private int chainNum;
    private float vFire;
    /// <summary>
    /// Ships are searched for and reached at 1.25 times the tank distance.
    /// </summary>
    float shipParametrKoef = 1.25f;
    float timeShoot0;
    float timeShoot;
    public float distFind;
    float distFindSq;
    float distFindShipSq;
    float distFindShip;

    float kShip;
    bool isNeedkShip;

    private void OnEnable()
    {
        currentFlashBullet.Add(this);
    }

    private void OnDisable()
    {
        currentFlashBullet.Remove(this);
    }
    public static void ClearCurrentFlash()
    {
        currentFlashBullet = new List<flash_bullet>();
    }

    /// <summary>
    /// distFind is read only here, so changing it later does not update the squared or ship
    /// distances.
    /// </summary>
    public void init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.flashTransform.GetChild(type);
        this.type = type;
        size0 = GetComponent<SpriteRenderer>().sprite.bounds.size.x;

        distFindSq = distFind * distFind;
        distFindShip = distFind * shipParametrKoef;
        distFindShipSq = distFindSq * shipParametrKoef * shipParametrKoef;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// maxDist arrives squared, as searchTarget passes distFindSq, and is kept as its root; e.g.
    /// 400 becomes 20, and the ship range becomes 25.
    /// </summary>
    public void refresh(Transform from, Transform to, Transform tower, Transform flashPrev, float damage, float vFire, float maxDist, int chainNum, float kShip, bool isNeedkShip)
    {
        this.from = from;
        this.to = to;
        this.tower = tower;
        tower_controll = tower.GetComponent<tower5_controller>();
        this.flashPrev = flashPrev;
        this.damage = damage;
        this.maxDist = maxDist;
        this.maxDist = Mathf.Sqrt(maxDist);
        this.maxDistShip = this.maxDist * shipParametrKoef;
        this.chainNum = chainNum;
        this.vFire = vFire;
        this.kShip = kShip;
        this.isNeedkShip = isNeedkShip;

        // timeShoot counts down from 1/vFire; e.g. vFire 4 hits every 0.25 s.
        timeShoot0 = 1 / vFire;
        timeShoot = timeShoot0;

        setPatametrs();

        gameObject.SetActive(true);
    }


    private void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            timeShoot -= Time.deltaTime;

            // When any end or the tower is inactive, the link ends at once, and OnDisable removes
            // it from the list.
            if (from.gameObject.activeSelf == false || to.gameObject.activeSelf == false || tower.gameObject.activeSelf == false)
            {
                gameObject.SetActive(false);
                return;
            }
            if (isChain())
            {
                setPatametrs();
                // Damage scales with the time since the last hit, 1/vFire − timeShoot with
                // timeShoot ≤ 0; e.g. at vFire 4, a frame that overshoots by 0.05 s counts 0.3 s.
                if (timeShoot < 0)
                {
                    searchTarget();
                    if (to.gameObject.activeSelf)
                    {
                        // Ship links multiply damage by kShip, but experience is always counted on
                        // the unscaled amount.
                        if (!isNeedkShip)
                        {
                            to.GetComponent<enemies_controller>().SetDamage(damage * (1f / vFire - timeShoot));
                            tower_controll.CountExpirience(damage * (1f / vFire - timeShoot));
                        } else
                        {
                            to.GetComponent<enemies_controller>().SetDamage(kShip * damage * (1f / vFire - timeShoot));
                            tower_controll.CountExpirience(damage * (1f / vFire - timeShoot));
                        }
                    }
                    timeShoot = timeShoot0;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Anchors the sprite at from, keeping its own z, points it at to with atan2, and stretches its
    /// width to the distance plus 10%; e.g. size0 2 and distance 30 give an x scale of 16.5. Going
    /// out of range disables the link.
    /// </summary>
    void setPatametrs()
    {
        cashTransform.position = new Vector3(from.position.x, from.position.y, cashTransform.position.z);

        float dist = Vector3.Distance(cashTransform.position, to.position);
        if (!isNeedkShip)
        {
            if (dist > maxDist)
            {
                gameObject.SetActive(false);
                return;
            }
        } else
        {
            if (dist > maxDistShip)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        float sizeSpr = dist / size0;
        cashTransform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(to.position.y - cashTransform.position.y, to.position.x - cashTransform.position.x) * Mathf.Rad2Deg);
        cashTransform.localScale = new Vector3(1.1f * sizeSpr, 1.0f, 1);

    }

    /// <summary>
    /// A link is alive when it starts at the tower's toolTransform, or when its previous link is
    /// active and the same tower still has some link that starts at toolTransform.
    /// </summary>
    bool isChain()
    {

        Transform startFrom = tower_controll.toolTransform;
        if (from == startFrom)
        {
            return true;
        }
        if (flashPrev.gameObject.activeSelf == false)
        {
            return false;
        }

        for (int i = 0; i < currentFlashBullet.Count; i++)
        {
            flash_bullet currentFB = currentFlashBullet[i];
            if (currentFB.tower == tower && currentFB.from == startFrom)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Does nothing once chainNum reaches 0, which ends the chain. Otherwise each tank or ship
    /// other than the current target gets a new link, unless another link of this tower already
    /// aims at it.
    /// </summary>
    private void searchTarget()
    {
        if (chainNum > 0)
        {
            for (int i = 0; i < tank_controller.currentTanks.Count; i++)
            {
                Transform currentTransform = tank_controller.currentTanks[i];
                if (currentTransform != to)
                {
                    bool isCan = true;
                    for (int j = 0; j < currentFlashBullet.Count; j++)
                    {
                        flash_bullet currentFB = currentFlashBullet[j];
                        if (currentFB != this && currentFB.to == currentTransform && currentFB.tower == tower)
                        {
                            isCan = false;
                        }
                    }
                    if (isCan)
                    {
                        // The per-axis checks reject distant candidates before the squared test;
                        // e.g. distFind 20 admits a tank 12 across and 15 up, since 144 + 225 =
                        // 369 < 400.
                        if (Mathf.Abs(currentTransform.position.x - to.position.x) < distFind)
                        {
                            if (Mathf.Abs(currentTransform.position.y - to.position.y) < distFind)
                            {
                                float d2 = (to.position - currentTransform.position).sqrMagnitude;
                                if (d2 < distFindSq)
                                {
                                    // The new link starts at this target, with this link as its
                                    // predecessor, the same tower and damage, and one fewer hop
                                    // left.
                                    level_factory.createFlash(0, to, currentTransform, tower, cashTransform, damage, vFire, distFindSq, chainNum - 1, kShip, false);
                                }
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < ship_controller.currentShips.Count; i++)
            {
                Transform currentTransform = ship_controller.currentShips[i];
                if (currentTransform != to)
                {
                    bool isCan = true;
                    for (int j = 0; j < currentFlashBullet.Count; j++)
                    {
                        flash_bullet currentFB = currentFlashBullet[j];
                        if (currentFB != this && currentFB.to == currentTransform && currentFB.tower == tower)
                        {
                            isCan = false;
                        }
                    }
                    if (isCan)
                    {
                        if (Mathf.Abs(currentTransform.position.x - to.position.x) < distFindShip)
                        {
                            if (Mathf.Abs(currentTransform.position.y - to.position.y) < distFindShip)
                            {
                                float d2 = (to.position - currentTransform.position).sqrMagnitude;
                                if (d2 < distFindShipSq)
                                {
                                    // The ship link receives distFindSq with true, so its own
                                    // range check becomes distFind × 1.25 and its hits use kShip.
                                    level_factory.createFlash(0, to, currentTransform, tower, cashTransform, damage, vFire, distFindSq, chainNum - 1, kShip, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }





}
