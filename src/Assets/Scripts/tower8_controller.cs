/*
 * Tower that launches a set of aircraft, each carrying one or more guns as child transforms. Every
 * frame in play, searchTarget assigns free aircraft a target. attackTarget drops invalid targets,
 * steers the rest toward theirs and fires each gun on its own timer. WaitTarget flies idle
 * aircraft back toward the tower. setParameters depends on the per-plane and per-gun lists that
 * init builds, so init must run first. Gun timers are stored flat, plane by plane, and decoded
 * using plane 0's gun count.
 */
using UnityEngine;
using System.Collections.Generic;

public class tower8_controller : tower_controller
{
    public List<Transform> planes;
    /// <summary>
    /// Current target of each aircraft, index-aligned with planes; null means the aircraft is idle.
    /// </summary>
    List<Transform> targetPlanes = new List<Transform>();
    public float planeSpeed;
    public float planeSpeedRotate;
    /// <summary>
    /// Time since each gun last came due, flattened plane by plane in the same order as
    /// deltaTimeGun0.
    /// </summary>
    List<float> deltaTimeGun = new List<float>();
    /// <summary>
    /// Firing period of each gun, staggered so the guns do not all fire in the same frame.
    /// </summary>
    List<float> deltaTimeGun0 = new List<float>();
    /// <summary>
    /// Extra delay per plane index and per gun index within a plane, used to stagger the periods.
    /// </summary>
    float deltaTimePlanesGun = 0.05f;
    float deltaTimeCurrentPlanesGun = 0.05f;
    float tempAngMoveAttackTarget;
    int tempIdPlanesAttackTarget;
    int tempIdGunAttackTarget;

    /// <summary>
    /// Gun count of each plane, taken from its child count; the guard in init stops repeated calls
    /// from appending again.
    /// </summary>
    List<int> planesGunNum = new List<int>();

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip)
    {
        base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience, kShip);

        // Random.Range with ints excludes the upper bound, so the base heading is a whole number
        // from -90 to 89 degrees.
        float baseAng = Random.Range(-90, 90);
        int k = 0;
        for (int i = 0; i < planes.Count; i++) {
            planes[i].localPosition = Vector3.zero;
            // Spreads the planes evenly around the tower with up to 10 degrees of jitter. 360 /
            // planes.Count is integer division, so 7 planes are spaced 51 degrees apart.
            planes[i].rotation = Quaternion.Euler(0, 0, 360 / planes.Count * i + baseAng + Random.Range(-10, 10));
            // Indexes the lists filled in init, so this throws if init has not run.
            targetPlanes[i] = null;

            for (int j = 0; j < planesGunNum[i]; j++) {
                // Example: vFire 2 and two planes with two guns each give periods of 0.5, 0.55,
                // 0.55 and 0.6 s.
                deltaTimeGun0[k] = i * deltaTimePlanesGun + j * deltaTimeCurrentPlanesGun + 1.0f / vFire ;
                // Starting one second past the period makes every gun due on the first
                // attackTarget call.
                deltaTimeGun[k] = deltaTimeGun0[k] + 1;
                k++;
            }
        }
    }

    public override void init(int type, int level)
    {
        base.init(type, level);

        for (int i = 0; i < planes.Count; i++) {
            // Appends only when this plane has no entry yet, so a second init keeps the existing
            // counts.
            if(planesGunNum.Count == i) planesGunNum.Add(planes[i].childCount);

            for (int j = 0; j < planesGunNum[i]; j++) {
                deltaTimeGun0.Add(0);
                deltaTimeGun.Add(0);
            }
        }

        for (int i = 0; i < planes.Count; i++)
            targetPlanes.Add(null);

        if (level == 0) level_loader.needRockets[2] += 6.0f;
    }

    protected override void Update()
    {
        if (GameParametrs.ISPLAY) {
            // Search runs before attack, so a newly assigned target is steered toward and can be
            // fired at in the same frame. WaitTarget then moves only the aircraft still without a
            // target.
            searchTarget();
            attackTarget();
            WaitTarget();
            InterfaceUpdate();
        }
        OnMouseDownNoCollider();
    }

    void WaitTarget()
    {
        for (int i = 0; i < planes.Count; i++) {
            if (targetPlanes[i] == null) {
                // Angle from the aircraft to the tower. Turning toward it at a limited rate while
                // always moving forward keeps idle aircraft looping back around the tower instead
                // of stopping.
                float angToTower = Mathf.Atan2(cashTransform.position.y - planes[i].position.y, cashTransform.position.x - planes[i].position.x) * Mathf.Rad2Deg;

                planes[i].rotation = Quaternion.RotateTowards(planes[i].rotation, Quaternion.Euler(0, 0, angToTower), planeSpeedRotate * Time.deltaTime);
                // Translate moves along the aircraft's local x axis, which is its heading after
                // the rotation above.
                planes[i].Translate(planeSpeed * Time.deltaTime, 0, 0);
            }
        }
    }

    protected override void searchTarget()
    {
        // Sentinel larger than typical squared distances, so any nearer candidate replaces it.
        float sqMinD = 10000000;

        // The full scan runs only when the counter equals rateCountSearch0. The counter wraps at
        // the end of the method, so a scan happens once every rateCountSearch0 + 1 calls.
        if (rateCountSearch == rateCountSearch0) {
            for (int i = 0; i < planes.Count; i++) {
                if (targetPlanes[i] == null) {
                    // Categories are tried in a fixed order: air targets if this tower may hit
                    // them, then ships, then tanks on roads. A later category is searched only if
                    // no target was found.
                    if (isAirTypeTargetFind) {
                        sqMinD = 10000000;
                        // Each order entry names a road by its x component; y decides whether a
                        // hit on that road ends the search or later roads are also checked.
                        for (int j = 0; j < airOrder.Count; j++) {

                            // Among enemies in range, the one nearest this aircraft, not the
                            // tower, is chosen.
                            for (int k = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count - 1; k >= 0; k--) {
                                if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][k] != null) {
                                    Transform enemy = plane_controller.currentRoadPlanes[(int)airOrder[j].x][k];

                                    // A cheap axis-aligned box test rejects far enemies before the
                                    // squared-distance check.
                                    if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < rFirstSearch) {
                                        if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < rFirstSearch) {

                                            float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                            // This pass uses rFirstSearch; the full radius r is
                                            // tried below only if this pass finds nothing on this
                                            // road.
                                            if (sqTowerDist < sqRFirstSearch) {
                                                float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                if (sqDist < sqMinD) {
                                                    sqMinD = sqDist;
                                                    targetPlanes[i] = enemy;
                                                    // isNeedkShip is a single tower-wide flag, so with
                                                    // several aircraft it reflects the last pick. Rocket
                                                    // launches in attackTarget decide ship handling per
                                                    // target instead.
                                                    isNeedkShip = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (targetPlanes[i] == null) {

                                sqMinD = 10000000;
                                for (int k = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count - 1; k >= 0; k--) {
                                    if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][k] != null) {
                                        Transform enemy = plane_controller.currentRoadPlanes[(int)airOrder[j].x][k];

                                        if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < r) {
                                            if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < r) {

                                                float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                                if (sqTowerDist < sqR) {
                                                    float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                    if (sqDist < sqMinD) {
                                                        sqMinD = sqDist;
                                                        targetPlanes[i] = enemy;
                                                        isNeedkShip = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // With y equal to 0, a found target ends the scan of this category.
                            // Otherwise later roads are scanned too, and since sqMinD is not reset
                            // between roads, their first pass can replace the pick only with a
                            // nearer enemy.
                            if ((int)airOrder[j].y == 0)
                                if (targetPlanes[i] != null) break;
                        }
                    }

                    // Ship search repeats the air logic on ship roads and marks the pick as a
                    // ship.
                    if (targetPlanes[i] == null) {
                        sqMinD = 10000000;
                        for (int j = 0; j < shipOrder.Count; j++) {

                            for (int k = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count - 1; k >= 0; k--) {
                                if (ship_controller.currentRoadShips[(int)shipOrder[j].x][k] != null) {
                                    Transform enemy = ship_controller.currentRoadShips[(int)shipOrder[j].x][k];

                                    if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < rFirstSearch) {
                                        if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < rFirstSearch) {

                                            float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                            if (sqTowerDist < sqRFirstSearch) {
                                                float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                if (sqDist < sqMinD) {
                                                    sqMinD = sqDist;
                                                    targetPlanes[i] = enemy;
                                                    isNeedkShip = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (targetPlanes[i] == null) {

                                sqMinD = 10000000;
                                for (int k = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count - 1; k >= 0; k--) {
                                    if (ship_controller.currentRoadShips[(int)shipOrder[j].x][k] != null) {
                                        Transform enemy = ship_controller.currentRoadShips[(int)shipOrder[j].x][k];

                                        if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < r) {
                                            if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < r) {

                                                float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                                if (sqTowerDist < sqR) {
                                                    float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                    if (sqDist < sqMinD) {
                                                        sqMinD = sqDist;
                                                        targetPlanes[i] = enemy;
                                                        isNeedkShip = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if ((int)shipOrder[j].y == 0)
                                if (targetPlanes[i] != null) break;
                        }
                    }

                    // Tank roads are the last resort and use the same two passes.
                    if (targetPlanes[i] == null) {
                        sqMinD = 10000000;
                        for (int j = 0; j < roadOrder.Count; j++) {

                            for (int k = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count - 1; k >= 0; k--) {
                                if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][k] != null) {
                                    Transform enemy = tank_controller.currentRoadTanks[(int)roadOrder[j].x][k];

                                    if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < rFirstSearch) {
                                        if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < rFirstSearch) {

                                            float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                            if (sqTowerDist < sqRFirstSearch) {
                                                float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                if (sqDist < sqMinD) {
                                                    sqMinD = sqDist;
                                                    targetPlanes[i] = enemy;
                                                    isNeedkShip = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (targetPlanes[i] == null) {

                                sqMinD = 10000000;
                                for (int k = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count - 1; k >= 0; k--) {
                                    if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][k] != null) {
                                        Transform enemy = tank_controller.currentRoadTanks[(int)roadOrder[j].x][k];

                                        if (Mathf.Abs(enemy.position.x - cashTransform.position.x) < r) {
                                            if (Mathf.Abs(enemy.position.y - cashTransform.position.y) < r) {

                                                float sqTowerDist = (cashTransform.position - enemy.position).sqrMagnitude;
                                                if (sqTowerDist < sqR) {
                                                    float sqDist = (planes[i].position - enemy.position).sqrMagnitude;
                                                    if (sqDist < sqMinD) {
                                                        sqMinD = sqDist;
                                                        targetPlanes[i] = enemy;
                                                        isNeedkShip = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if ((int)roadOrder[j].y == 0)
                                if (targetPlanes[i] != null) break;
                        }
                    }
                }
            }
        }
        // Counts calls whether or not a scan ran, resetting to 0 after passing rateCountSearch0.
        rateCountSearch++;
        if (rateCountSearch > rateCountSearch0) rateCountSearch = 0;
    }

    protected override void attackTarget()
    {

        for (int i = 0; i < targetPlanes.Count; i++) {
            if (targetPlanes[i] != null) {
                // Targets beyond the tower's range, or deactivated, are released. That aircraft
                // then turns back in WaitTarget this frame and can be reassigned at the next scan.
                if ((cashTransform.position - targetPlanes[i].position).sqrMagnitude > sqR || !targetPlanes[i].gameObject.activeSelf) {
                    targetPlanes[i] = null;
                }
            }
        }

        // Same turn-and-advance steering as WaitTarget, aimed at the target instead of the tower.
        for (int i = 0; i < planes.Count; i++) {
            if (targetPlanes[i] != null) {

                tempAngMoveAttackTarget = Mathf.Atan2(targetPlanes[i].position.y - planes[i].position.y, targetPlanes[i].position.x - planes[i].position.x) * Mathf.Rad2Deg;
                planes[i].rotation = Quaternion.RotateTowards(planes[i].rotation, Quaternion.Euler(0, 0, tempAngMoveAttackTarget), planeSpeedRotate * Time.deltaTime);
                planes[i].Translate(planeSpeed * Time.deltaTime, 0, 0);
            }
        }

        for (int i = 0; i < deltaTimeGun0.Count; i++) {
            // Every gun's timer advances each frame, including guns whose aircraft has no target.
            deltaTimeGun[i] += Time.deltaTime;
            if (deltaTimeGun[i] > deltaTimeGun0[i]) {

                // Decodes the flat gun index using plane 0's gun count, so all planes must carry
                // the same number of guns. Example: two guns per plane and i = 3 give plane 1, gun
                // 1.
                tempIdPlanesAttackTarget = i / planesGunNum[0];
                tempIdGunAttackTarget = i % planesGunNum[0];
                if (targetPlanes[tempIdPlanesAttackTarget] != null) {
                    // The rocket leaves from the gun child's position along the aircraft's
                    // heading. Whether it treats the target as a ship is read from the target
                    // itself, not from isNeedkShip.
                    level_factory.createRocket(2, planes[tempIdPlanesAttackTarget].GetChild(tempIdGunAttackTarget).position, planes[tempIdPlanesAttackTarget].rotation.eulerAngles.z, targetPlanes[tempIdPlanesAttackTarget], damage, vBullet, kShip, targetPlanes[tempIdPlanesAttackTarget].GetComponent<ship_controller>() != null, -1);
                    CountExpirience(damage);
                }
                // The timer resets even when nothing was fired. A gun whose aircraft has no target
                // therefore restarts its period and fires no sooner than the next time it comes
                // due.
                deltaTimeGun[i] = 0;
            }
        }
    }
}
