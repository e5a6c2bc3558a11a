/*
 * Builds trail marker paths for three road types (0 ground, 1 air, 2 ship) and switches between
 * separate and combined road markers. On the first Update while GameParametrs.ISPLAY is true, Init
 * reads checkpoint positions, lays marker prefabs along each path with makeTrails, caches the
 * child roads of each type and hides every grandchild of this object. Every later playing frame,
 * IsNeedMultiTrail runs once per type and uses the index pairs to show either two separate roads
 * or the combined path between them. Index i of a pair list, of its built path list and of the
 * children under that type's multiroads container all mean the same combined path.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiRoadTrails : MonoBehaviour
{
    /// <summary>
    /// The walker in makeTrails keeps stepping toward a checkpoint until it is within this distance
    /// of it, then moves on to the next checkpoint.
    /// </summary>
    public float distToNextSegment; //дистанция до другой из вершин
    /// <summary>
    /// Walker position in makeTrails; it is reset to the first checkpoint of each path and carried
    /// across all the checkpoints of that path.
    /// </summary>
    private Vector3 curPosition; //для построения траектории
    private float distTrail; //дистанция на текущий момент
    /// <summary>
    /// Divided by distStandartTrail and truncated, this gives the number of steps skipped between
    /// ground markers; e.g. 3 / 1 gives 3, so a marker appears every 4 steps, 4 units apart.
    /// </summary>
    public float distGroundTrail; //дистанция между следами наземного
    public float distAirTrail; //дистанция между следами воздушного
    public float distWaterTrail; //дистанция между следами водного
    /// <summary>
    /// Length of one walker step in makeTrails; it also scales the per-step turn limit and is the
    /// divisor for the three spacing values above.
    /// </summary>
    public float distStandartTrail; //дистанция между стандартными следами

    /// <summary>
    /// Each entry pairs two indices into one type's road children: x is the start road and y the
    /// end road, and x also picks the checkpoint group for path i. The float values are cast to
    /// int, so any fraction is truncated.
    /// </summary>
    public List<Vector2> ground_id1roads_id2roads;
    public List<Vector2> air_id1roads_id2roads;
    public List<Vector2> ship_id1roads_id2roads;

    private Transform groundRoad;
    private Transform groundMultiRoad;
    private Transform airRoad;
    private Transform airMultiRoad;
    private Transform shipRoad;
    private Transform shipMultiRoad;

    private bool isInit;

    private List<Transform> groundRoadTransform;
    private List<Transform> airRoadTransform;
    private List<Transform> shipRoadTransform;

    private List<GameObject> groundRoadGameObject;
    private List<GameObject> airRoadGameObject;
    private List<GameObject> shipRoadGameObject;

    /// <summary>
    /// One position list per pair entry, filled by loadMultiTrails in checkpoint child order and
    /// walked by makeTrails.
    /// </summary>
    public List<List<Vector3>> multiRoadTrail = new List<List<Vector3>>();
    public List<List<Vector3>> multiAirRoadTrail = new List<List<Vector3>>();
    public List<List<Vector3>> multiShipRoadTrail = new List<List<Vector3>>();

    //------------------------------------------IS NEED MULTITRIAL--------------------------------------------------------//

    private List<GameObject> roadGameObjectIsNeedMultiTrail;
    /// <summary>
    /// Scratch references that IsNeedMultiTrail points at one type's data, so the same logic serves
    /// all three types.
    /// </summary>
    private List<Vector2> road_id1roads_id2roadsIsNeedMultiTrail;
    private Transform roadTransformIsNeedMultiTrail;
    private List<Transform> roadTransformListIsNeedMultiTrail;

    /// <summary>
    /// Paths are loaded and built first, and the multiroads lookups below search for the names
    /// "ground road", "air road" and "ship road", which makeTrails gives its containers.
    /// </summary>
    private void Init()
    {
        loadMultiTrails();
        makeTrails(multiRoadTrail, 0);
        makeTrails(multiAirRoadTrail, 1);
        makeTrails(multiShipRoadTrail, 2);

        groundRoad = transform.parent.Find("roads/ground road");
        groundMultiRoad = transform.parent.Find("multiroads/ground road");

        airRoad = transform.parent.Find("roads/air road");
        airMultiRoad = transform.parent.Find("multiroads/air road");

        shipRoad = transform.parent.Find("roads/ship road");
        shipMultiRoad = transform.parent.Find("multiroads/ship road");

        groundRoadTransform = new List<Transform>();
        // Caches each road child and its GameObject, so IsNeedMultiTrail can index them by pair
        // values every frame without searching.
        for (int i = 0; i < groundRoad.childCount; i++) {
            groundRoadTransform.Add(groundRoad.GetChild(i));
        }
        groundRoadGameObject = new List<GameObject>();
        for (int i = 0; i < groundRoadTransform.Count; i++) {
            groundRoadGameObject.Add(groundRoadTransform[i].gameObject);
        }

        airRoadTransform = new List<Transform>();
        for (int i = 0; i < airRoad.childCount; i++) {
            airRoadTransform.Add(airRoad.GetChild(i));
        }
        airRoadGameObject = new List<GameObject>();
        for (int i = 0; i < airRoadTransform.Count; i++) {
            airRoadGameObject.Add(airRoadTransform[i].gameObject);
        }

        shipRoadTransform = new List<Transform>();
        for (int i = 0; i < shipRoad.childCount; i++) {
            shipRoadTransform.Add(shipRoad.GetChild(i));
        }
        shipRoadGameObject = new List<GameObject>();
        for (int i = 0; i < shipRoadTransform.Count; i++) {
            shipRoadGameObject.Add(shipRoadTransform[i].gameObject);
        }

        // Hides every grandchild of this object; its direct children keep their current state.
        for (int i = 0; i < transform.childCount; i++) {
            for (int k = 0; k < transform.GetChild(i).childCount; k++) {
                transform.GetChild(i).GetChild(k).gameObject.SetActive(false);
            }
        }
        isInit = true;
    }

    #region UPDATE
    /// <summary>
    /// Init waits for the first frame where ISPLAY is true, and nothing here runs while it is
    /// false, so roads keep their state during a pause.
    /// </summary>
    void Update()
    {
        if (!GameParametrs.ISPLAY) {
            return;
        }
        if (!isInit) {
            Init();
        }

        IsNeedMultiTrail(0);
        IsNeedMultiTrail(1);
        IsNeedMultiTrail(2);
    }

    /// <summary>
    /// Points the scratch fields at one type's data; a type other than 0, 1 or 2 has no case, so
    /// the fields keep whatever the previous call set.
    /// </summary>
    void IsNeedMultiTrail(int type)
    {
        switch (type) {
        case 0:
            roadGameObjectIsNeedMultiTrail = groundRoadGameObject;
            road_id1roads_id2roadsIsNeedMultiTrail = ground_id1roads_id2roads;
            roadTransformIsNeedMultiTrail = groundMultiRoad;
            roadTransformListIsNeedMultiTrail = groundRoadTransform;
            break;
        case 1:
            roadGameObjectIsNeedMultiTrail = airRoadGameObject;
            road_id1roads_id2roadsIsNeedMultiTrail = air_id1roads_id2roads;
            roadTransformIsNeedMultiTrail = airMultiRoad;
            roadTransformListIsNeedMultiTrail = airRoadTransform;
            break;
        case 2:
            roadGameObjectIsNeedMultiTrail = shipRoadGameObject;
            road_id1roads_id2roadsIsNeedMultiTrail = ship_id1roads_id2roads;
            roadTransformIsNeedMultiTrail = shipMultiRoad;
            roadTransformListIsNeedMultiTrail = shipRoadTransform;
            break;
        }

        // trial becomes true if at least one road of this type is active, and it chooses between
        // the merge pass and the restore pass.
        bool trial = false;
        for (int i = 0; i < roadGameObjectIsNeedMultiTrail.Count; i++) {
            if (roadGameObjectIsNeedMultiTrail[i].activeSelf) {
                trial = true;
            }
        }

        if (trial) {
            // Merge pass: for each pair whose start and end roads are both active and whose start
            // road still shows child 0, hide all children of both roads and show combined path i.
            // Testing child 0 makes the swap happen once, because later frames find it hidden.
            // Each start road needs at least one child.
            for (int i = 0; i < road_id1roads_id2roadsIsNeedMultiTrail.Count; i++) {
                //если начало и конец дороги открыты
                if (roadGameObjectIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].activeSelf) {
                    if (roadGameObjectIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].y].activeSelf) {
                        if (roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].GetChild(0).gameObject.activeSelf) {
                            for (int y = 0; y < roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].childCount; y++) {
                                roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].GetChild(y).gameObject.SetActive(false);
                            }
                            for (int y = 0; y < roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].y].childCount; y++) {
                                roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].y].GetChild(y).gameObject.SetActive(false);
                            }
                            roadTransformIsNeedMultiTrail.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                }
            }
        } else {
            // Restore pass, run when no road of this type is active: for each pair whose start
            // road has child 0 hidden, show all children of both roads again and hide combined
            // path i.
            for (int i = 0; i < road_id1roads_id2roadsIsNeedMultiTrail.Count; i++) {
                if (!roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].GetChild(0).gameObject.activeSelf) {
                    for (int y = 0; y < roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].childCount; y++) {
                        roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].x].GetChild(y).gameObject.SetActive(true);
                    }
                    for (int q = 0; q < roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].y].childCount; q++) {
                        roadTransformListIsNeedMultiTrail[(int)road_id1roads_id2roadsIsNeedMultiTrail[i].y].GetChild(q).gameObject.SetActive(true);
                    }
                    roadTransformIsNeedMultiTrail.GetChild(i).gameObject.SetActive(false);
                }

            }
        }
    }

    #endregion

    #region ///ПОСТРОЕНИЕ МНОЖЕСТВЕННЫХ ТРАССЫ

    //загрузить мультистроения дорог
    void loadMultiTrails()
    {
        // Each checkpoint group is optional: if it is not found, that type's list stays empty, and
        // makeTrails then builds only an empty container.
        GameObject go = GameObject.Find("trail/checkpoints");
        if (go != null) {
            Transform checkpointsGO = GameObject.Find("trail/checkpoints").transform;
            if (checkpointsGO != null) {
                for (int i = 0; i < ground_id1roads_id2roads.Count; i++) {
                    //заполняем каждый вид дорог новым списком
                    multiRoadTrail.Add(new List<Vector3>());
                    // The pair's x index picks which checkpoint group becomes path i; the y index
                    // is not used here.
                    Transform currentGO = checkpointsGO.GetChild((int)ground_id1roads_id2roads[i].x);

                    //записываем позиции десподированных игровых объетов в список, предварительно дизактивировав их (они уже не нужны)
                    for (int y = 0; y < currentGO.childCount; y++) {
                        multiRoadTrail[i].Add(currentGO.GetChild(y).position);
                        currentGO.GetChild(y).gameObject.SetActive(false);
                    }
                }
            }
        }

        go = GameObject.Find("trail/aircheckpoints"); ;
        if (go != null) {
            Transform checkpointsGO = GameObject.Find("trail/aircheckpoints").transform;
            if (checkpointsGO != null) {
                for (int i = 0; i < air_id1roads_id2roads.Count; i++) {
                    //заполняем каждый вид дорог новым списком
                    multiAirRoadTrail.Add(new List<Vector3>());
                    Transform currentGO = checkpointsGO.GetChild((int)air_id1roads_id2roads[i].x);

                    //записываем позиции десподированных игровых объетов в список, предварительно дизактивировав их (они уже не нужны)
                    for (int y = 0; y < currentGO.childCount; y++) {
                        multiAirRoadTrail[i].Add(currentGO.GetChild(y).position);
                        currentGO.GetChild(y).gameObject.SetActive(false);
                    }
                }
            }
        }

        go = GameObject.Find("trail/shipcheckpoints");
        if (go != null) {
            Transform checkpointsGO = GameObject.Find("trail/shipcheckpoints").transform;
            if (checkpointsGO != null) {
                for (int i = 0; i < ship_id1roads_id2roads.Count; i++) {
                    //заполняем каждый вид дорог новым списком
                    multiShipRoadTrail.Add(new List<Vector3>());
                    Transform currentGO = checkpointsGO.GetChild((int)ship_id1roads_id2roads[i].x);

                    //записываем позиции десподированных игровых объетов в список, предварительно дизактивировав их (они уже не нужны)
                    for (int y = 0; y < currentGO.childCount; y++) {
                        multiShipRoadTrail[i].Add(currentGO.GetChild(y).position);
                        currentGO.GetChild(y).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each path, walks from its first point toward each later point in steps of
    /// distStandartTrail, turning by a limited angle per step. Every few steps it drops a marker
    /// prefab under a new "road_i" object, inside a container created under level/multiroads.
    /// </summary>
    public void makeTrails(List<List<Vector3>> road, int type)
    {
        // Truncated step counts between markers; if a spacing is smaller than distStandartTrail,
        // the count is 0 and every step places a marker.
        int groundDistCount = (int)(distGroundTrail / distStandartTrail);
        int airDistCount = (int)(distAirTrail / distStandartTrail);
        int shipDistCount = (int)(distWaterTrail / distStandartTrail);

        int curTrailGround = groundDistCount;
        int curTrailAir = airDistCount;
        int curTrailShip = shipDistCount;

        GameObject newRoad = new GameObject();
        newRoad.transform.SetParent(GameObject.Find("level/multiroads").transform);
        if (type == 0) {
            newRoad.name = "ground road";
        }
        if (type == 1) {
            newRoad.name = "air road";
        }
        if (type == 2) {
            newRoad.name = "ship road";
        }

        for (int i_road = 0; i_road < road.Count; i_road++) {

            // If the path ends to the left of where it starts, the x and y scale of each marker
            // are negated below.
            bool isNegativeScale = false;
            if (road[i_road][0].x > road[i_road][road[i_road].Count - 1].x) {
                isNegativeScale = true;
            }

            GameObject parentRoad = new GameObject();
            parentRoad.transform.SetParent(newRoad.transform);
            parentRoad.name = "road_" + i_road;

            // The first heading comes from the first two points, so each path needs at least two
            // checkpoints.
            float angOld = Mathf.Atan2(road[i_road][1].y - road[i_road][0].y, road[i_road][1].x - road[i_road][0].x) * Mathf.Rad2Deg;
            curPosition = new Vector3(road[i_road][0].x, road[i_road][0].y);

            int count = 0;
            Quaternion quaternionOld = new Quaternion();
            // Counters restart at their full count for each path, so the first step of every path
            // places a marker.
            curTrailGround = groundDistCount;
            curTrailAir = airDistCount;
            curTrailShip = shipDistCount;

            for (int iToPosition = 0; iToPosition < road[i_road].Count; iToPosition++) {
                int maxIt = 0;
                // Steps until within distToNextSegment of the target; at most 150 steps are taken
                // per target, after which the walker goes on to the next point from wherever it
                // is.
                while ((curPosition - road[i_road][iToPosition]).sqrMagnitude > distToNextSegment * distToNextSegment) {
                    maxIt++;
                    if (maxIt > 150) {
                        break;
                    }

                    GameObject trailGO = null;
                    float speedRot = 0;
                    if (type == 0) {
                        curTrailGround++;
                        if (curTrailGround > groundDistCount) {
                            curTrailGround = 0;
                            trailGO = Instantiate(Resources.Load("prefabs/interface/multi_trail_road")) as GameObject;
                        }
                        // speedRot is the most degrees the heading may turn in this step: step
                        // length times the vehicle's rotate speed, with the air speed scaled by
                        // 1.2.
                        speedRot = distStandartTrail * tank_controller.tankRotateSpeed;
                        // curPosition has z 0 here because it was last built from a Vector2, so
                        // markers get z -5 for ground, -6 for air and -4 for ship.
                        curPosition -= new Vector3(0, 0, 5);
                    }
                    if (type == 1) {
                        curTrailAir++;
                        if (curTrailAir > airDistCount) {
                            curTrailAir = 0;
                            trailGO = Instantiate(Resources.Load("prefabs/interface/multi_trail_air")) as GameObject;
                        }
                        speedRot = distStandartTrail * 1.2f * plane_controller.planeRotateSpeed;
                        curPosition -= new Vector3(0, 0, 6);
                    }
                    if (type == 2) {
                        curTrailShip++;
                        if (curTrailShip > shipDistCount) {
                            curTrailShip = 0;
                            trailGO = Instantiate(Resources.Load("prefabs/interface/multi_trail_ship")) as GameObject;
                        }
                        speedRot = distStandartTrail * ship_controller.shipRotateSpeed;
                        curPosition -= new Vector3(0, 0, 4);
                    }


                    if (trailGO != null) {
                        trailGO.transform.SetParent(parentRoad.transform);
                        trailGO.transform.position = curPosition;
                        // The marker faces the heading the walker arrived with, before this step's
                        // turn.
                        trailGO.transform.rotation = Quaternion.Euler(0, 0, angOld);

                        if (isNegativeScale) {
                            trailGO.transform.localScale = new Vector3(-trailGO.transform.localScale.x, -trailGO.transform.localScale.y, 1);
                        }
                    }

                    quaternionOld = Quaternion.Euler(0, 0, angOld);
                    angOld = Mathf.Atan2(road[i_road][iToPosition].y - curPosition.y, road[i_road][iToPosition].x - curPosition.x) * Mathf.Rad2Deg;
                    // Turns the old heading toward the target by at most speedRot degrees; e.g.
                    // heading 0, target at 90 and speedRot 10 give 10.
                    angOld = Quaternion.RotateTowards(quaternionOld, Quaternion.Euler(0, 0, angOld), speedRot).eulerAngles.z;
                    // Advances one step along the new heading; building a Vector2 resets z to 0.
                    curPosition = new Vector2(curPosition.x + distStandartTrail * Mathf.Cos(angOld * Mathf.Deg2Rad),
                                                                          curPosition.y + distStandartTrail * Mathf.Sin(angOld * Mathf.Deg2Rad));
                    count++;
                }
            }
        }
    }

    #endregion

}
