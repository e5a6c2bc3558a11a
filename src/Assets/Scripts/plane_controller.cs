/*
 * Air enemy. On each spawn it picks one of the flight routes for its road while avoiding recent
 * picks, then starts at the route's first point facing the next one. From there Update flies it
 * using the shared move logic. Static lists track the enabled planes overall and per road, and
 * OnEnable and OnDisable keep them current.
 */
using System.Collections.Generic;
using UnityEngine;

public class plane_controller : enemies_controller {
    // список предеыдущих путей
    public static List<List<int>> prevRoad;
    public static List<Transform> currentPlanes;
    public static List<List<Transform>> currentRoadPlanes;
    private int idRoad;

    public static float planeRotateSpeed = 0.08f;
    private int subNumRoad;
    float ang; // направление при старте самолёта

    /// <summary>
    /// idRoad must be below the count of lists made by ClearCurrentPlanes, which has to run before
    /// any plane is enabled.
    /// </summary>
    void OnEnable() {        
        currentRoadPlanes[idRoad].Add(cashTransform);
        currentPlanes.Add(cashTransform);
    }

    /// <summary>
    /// Removes the plane from the same road list it joined, since idRoad changes only in refresh.
    /// </summary>
    void OnDisable() {
        currentRoadPlanes[idRoad].Remove(cashTransform);
        currentPlanes.Remove(cashTransform);
    }

    public static void ClearCurrentPlanes() {
        currentRoadPlanes = new List<List<Transform>>();
        for (int i = 0; i < trail_make.coordinateAirTrail.Count; i++) {
            currentRoadPlanes.Add(new List<Transform>());
        }
        currentPlanes = new List<Transform>();
    }

    public override void init(int type) {
        base.init(type);

        // Groups planes under a child of level_factory.planes chosen by type.
        cashTransform.parent = level_factory.planes.GetChild(type);
        rotationSpeed = planeRotateSpeed * additionalKoefRotateSpeed;
    }

    public override void refresh(int numRoad, float lives, float speed, int price) {
        // Set before base.refresh, which activates the object and so triggers OnEnable.
        idRoad = numRoad;
        base.refresh(numRoad, lives, speed, price);
        subNumRoad = Random.Range(0, level_factory.road.airRoad[numRoad].Count);

        //создаем начальный лист истории, куда будат добавляться последние маршруты
        while (prevRoad.Count <= numRoad) {
            prevRoad.Add(new List<int>());
            prevRoad[prevRoad.Count - 1].Add(-1);
            prevRoad[prevRoad.Count - 1].Add(-1);
        }
        //если количество маршрутов>3
        if (level_factory.road.airRoad[numRoad].Count > 3) {
            //цикл генерации нового пути, пока он не будет равен последним
            while (prevRoad[numRoad][0] == subNumRoad || prevRoad[numRoad][1] == subNumRoad) {
                subNumRoad = Random.Range(0, level_factory.road.airRoad[numRoad].Count);
            }
            prevRoad[numRoad][1] = prevRoad[numRoad][0];
            prevRoad[numRoad][0] = subNumRoad;
        } else if (level_factory.road.airRoad[numRoad].Count > 1) {
            //цикл генерации нового пути, пока он не будет равен 1 маршруту в истории
            while (prevRoad[numRoad][0] == subNumRoad) {
                subNumRoad = Random.Range(0, level_factory.road.airRoad[numRoad].Count);
            }
            prevRoad[numRoad][0] = subNumRoad;
        }

        // road[0] is the spawn point and road[1] the first target, which matches k = 1 set in
        // refresh.
        road = level_factory.road.airRoad[numRoad][subNumRoad];
        cashTransform.position = road[0];
        pointToMove = road[1];
        // расчитываем выходной угол для движения
        ang = Mathf.Atan2(pointToMove.y - road[0].y, pointToMove.x - road[0].x) * Mathf.Rad2Deg;
        // The plane leaves the spawn point already heading along the first segment, and the tower
        // matches it.
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
        if(tower != null) {
            tower.eulerAngles = cashTransform.eulerAngles;
        }
    }

    // Update is called once per frame
    void Update() {
        // Flight advances only while GameParametrs.ISPLAY is true.
        if (GameParametrs.ISPLAY) {
            move();
        }
    }
}
