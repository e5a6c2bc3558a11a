/*
 * Shared behaviour for pooled rockets. Init runs once per instance to cache the transform, parent
 * it under level_factory.rockets by type, add one to each level_loader.needBangs entry from index
 * 1, set up trails and park it inactive; Refresh then reactivates and launches it for each shot.
 * Subclass Update methods drive findNewTarget and collideTarget, and collideTarget calls the
 * virtual bang that each rocket type overrides. multiDamage applies area damage, and the search
 * and damage fields are scratch state shared by these methods between calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class rocket_controller : MonoBehaviour
{
    #region parametrs
    protected int type;
    protected float v;
    protected float r;
    protected float damage;
    protected float sqR;
    protected Transform cashTransform;
    protected Transform targetTransform;
    protected GameObject targetGameObject;
    public bool isAirTypeTargetFind;
    /// <summary>
    /// Launch positions are offset along z by -horizontalDirection times this vector.
    /// </summary>
    Vector3 posCorrection = new Vector3(0, 0, 1);
    enemies_controller enemy_controller;
    protected int distCollide;
    public int distCollideRoot;
    public List<Transform> trail;
    public int idTrail;
    time_life timer;
    /// <summary>
    /// Multiplier applied to damage dealt to ships; isNeedkShip says whether the current target is
    /// one.
    /// </summary>
    protected float kShip = 1;
    protected bool isNeedkShip;

    #endregion

    #region base methods 
    public virtual void Init(int type)
    {
        cashTransform = transform;
        this.type = type;
        transform.parent = level_factory.rockets.GetChild(type);

        for (int i = 1; i < level_factory.bangs.childCount; i++)
        {
            level_loader.needBangs[i]++;
        }
        distCollide = distCollideRoot * distCollideRoot;
        timer = cashTransform.GetComponent<time_life>();
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }
        // Pooled instances stay inactive until Refresh launches them.
        this.gameObject.SetActive(false);


    }
    public virtual void Refresh(Vector3 pos, float ang, Transform newTarget, float damage, float v0, float kShip, bool isNeedkShip, int horizontalDirection)
    {
        cashTransform.gameObject.SetActive(true);
        // For horizontalDirection = 1 the rocket starts one unit lower on z than pos; for -1, one
        // unit higher.
        cashTransform.position = pos - horizontalDirection * posCorrection;
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
        targetTransform = newTarget;
        targetGameObject = targetTransform.gameObject;
        enemy_controller = targetTransform.GetComponent<enemies_controller>();
        // Speed is stored as 100 times v0; subclasses derive turn rate and travel per frame from
        // v, and the trails get the same value.
        v = 100f * v0;
        this.damage = damage;
        this.kShip = kShip;
        this.isNeedkShip = isNeedkShip;
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }
    }

    #endregion

    #region methods

    protected void findNewTarget()
    {
        isFind = false;
        // Starting min at sqR limits candidates to squared distance below r squared; each axis
        // check first cheaply rejects anything outside the square of half-size r.
        min = sqR;
        // Lists are scanned tanks, then ships, then planes; a later candidate replaces the current
        // one only when strictly closer, so ties keep the earlier kind. isNeedkShip ends up true
        // only if a ship wins.
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            if (tank_controller.currentTanks[i] != null)
            {
                currentSearchTransform = tank_controller.currentTanks[i];
                if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r)
                {
                    if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r)
                    {
                        distFindNewTarget = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        if (distFindNewTarget < min)
                        {
                            min = distFindNewTarget;
                            targetTransform = currentSearchTransform;
                            isFind = true;
                            isNeedkShip = false;
                        }
                    }
                }
            }
        }
        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            if (ship_controller.currentShips[i] != null)
            {
                currentSearchTransform = ship_controller.currentShips[i];
                if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r)
                {
                    if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r)
                    {
                        distFindNewTarget = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        if (distFindNewTarget < min)
                        {
                            min = distFindNewTarget;
                            targetTransform = currentSearchTransform;
                            isFind = true;
                            isNeedkShip = true;
                        }
                    }
                }
            }
        }
        // Planes are considered only for rockets with isAirTypeTargetFind set.
        if (isAirTypeTargetFind)
        {

            for (int i = plane_controller.currentPlanes.Count - 1; i >= 0; i--)
            {
                currentSearchTransform = plane_controller.currentPlanes[i];
                if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r)
                {
                    if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r)
                    {
                        distFindNewTarget = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        if (distFindNewTarget < min)
                        {
                            min = distFindNewTarget;
                            targetTransform = currentSearchTransform;
                            isFind = true;
                            isNeedkShip = false;

                        }
                    }
                }
            }
        }
        // When nothing is in range, targetTransform and the cached target data keep whatever they
        // held and the life timer is not refreshed.
        if (isFind)
        {
            timer.refresh();
            targetGameObject = targetTransform.gameObject;
            enemy_controller = targetTransform.GetComponent<enemies_controller>();
        }

    }
    /// <summary>
    /// The hit test is a square of half-size distCollideRoot around the target, not a circle. On a
    /// hit the timer is refreshed and the rocket deactivated before bang runs, and targetTransform
    /// is left set, so bang overrides can still read it.
    /// </summary>
    protected virtual void collideTarget()
    {


        if (Mathf.Abs(cashTransform.position.y - targetTransform.position.y) < distCollideRoot)
        {
            if (Mathf.Abs(cashTransform.position.x - targetTransform.position.x) < distCollideRoot)
            {
                timer.refresh();
                this.gameObject.SetActive(false);
                bang(enemy_controller);

            }
        }



    }

    /// <summary>
    /// Hook for the effect of a hit; the base does nothing.
    /// </summary>
    protected virtual void bang(enemies_controller tank)
    {


    }
    protected virtual void fire(Transform tank)
    {


    }

    /// <summary>
    /// Scratch state for multiDamage, overwritten on every call.
    /// </summary>
    protected float sqRmultiDamage;
    protected float distMultiDamage;
    protected Transform currentMDTransform;
    /// <summary>
    /// Each list is filtered by a square around the rocket's own position, then by squared distance
    /// below r squared; tanks and planes take damage as given, planes only when isAirTypeTargetFind
    /// is set.
    /// </summary>
    protected void multiDamage(Vector3 pos, float r, float damage)
    {
        sqRmultiDamage = r * r;
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            currentMDTransform = tank_controller.currentTanks[i];
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                {
                    distMultiDamage = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (distMultiDamage < sqRmultiDamage)
                    {
                        currentMDTransform.GetComponent<enemies_controller>().SetDamage(damage);
                    }
                }
            }
        }
        if (isAirTypeTargetFind)
        {
            for (int i = plane_controller.currentPlanes.Count - 1; i >= 0; i--)
            {
                currentMDTransform = plane_controller.currentPlanes[i];

                if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
                {
                    if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                    {
                        distMultiDamage = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                        if (distMultiDamage < sqRmultiDamage)
                        {
                            currentMDTransform.GetComponent<enemies_controller>().SetDamage(damage);
                        }
                    }
                }
            }
        }

        // Ships use a radius 1.6 times larger and take kShip times the damage; for r = 50 the
        // square reaches 80 from the centre and the squared limit is 2500 * 2.56 = 6400, which is
        // 80 squared.
        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            currentMDTransform = ship_controller.currentShips[i];
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r * kShipR)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r * kShipR)
                {
                    distMultiDamage = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (distMultiDamage < sqRmultiDamage * sqShipR)
                    {
                        currentMDTransform.GetComponent<enemies_controller>().SetDamage(kShip * damage);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Scratch state for findNewTarget, kept as fields and overwritten on every call.
    /// </summary>
    protected Transform currentSearchTransform;
    protected float min;
    protected bool isFind;
    protected float distFindNewTarget;
    /// <summary>
    /// sqShipR has to stay equal to kShipR squared so the square and circle tests in multiDamage
    /// agree.
    /// </summary>
    protected float kShipR = 1.6f;
    protected float sqShipR = 2.56f;

    #endregion

    #region unity methods
    /// <summary>
    /// While the rocket is off screen its trail creators are switched off, and they are switched
    /// back on when it reappears.
    /// </summary>
    void OnBecameInvisible()
    {
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().DeActivateToVisible();
        }

    }
    protected void OnBecameVisible()
    {
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().ActivateToVisible();
        }
    }
    #endregion
}
