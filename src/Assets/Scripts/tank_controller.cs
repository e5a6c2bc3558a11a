/*
 * Ground enemy. On each spawn it chooses one of the land routes for its road, skipping recently
 * used ones, then stands at the route's start facing the first waypoint. Update drives it with the
 * shared move logic. Static lists record the active tanks in total and per road, updated by
 * OnEnable and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class tank_controller : enemies_controller
{
    // список предыдущих путей
    public static List<List<int>> prevRoad;
    public static List<Transform> currentTanks;
    public static List<List<Transform>> currentRoadTanks;
    private int idRoad;
    
    public static float tankRotateSpeed = 0.7f;
    private int subNumRoad;
    float ang; // направление при старте танка

    void OnEnable()
    {
        // The road lists come from ClearCurrentTanks, which must have run with at least idRoad + 1
        // entries before a tank is enabled.
        currentRoadTanks[idRoad].Add(cashTransform);
        currentTanks.Add(cashTransform);
    }

    void OnDisable()
    {
        // idRoad is unchanged since the matching OnEnable, so the tank is removed from the list it
        // was added to.
        currentRoadTanks[idRoad].Remove(cashTransform);
        currentTanks.Remove(cashTransform);
    }

    public static void ClearCurrentTanks() {
        currentRoadTanks = new List<List<Transform>>();
        for (int i = 0; i < trail_make.coordinateRoadTrail.Count; i++) {
            currentRoadTanks.Add(new List<Transform>());
        }
        currentTanks = new List<Transform>();
    }

    public override void init(int type)
    {
        base.init(type);

        // Parents the tank under the child of level_factory.tanks matching its type.
        cashTransform.parent = level_factory.tanks.GetChild(type);
        rotationSpeed = tankRotateSpeed*additionalKoefRotateSpeed;
    }

    public override void refresh(int numRoad, float lives, float speed, int price)
    {
        // Needed before base.refresh, whose activation fires OnEnable with this road index.
        idRoad = numRoad;
        base.refresh(numRoad, lives, speed, price);

        subNumRoad = Random.Range(0, level_factory.road.road[numRoad].Count);

        //создаем начальный лист истории, куда будат добавляться последние маршруты
        while (prevRoad.Count <= numRoad) {
            prevRoad.Add(new List<int>());
            prevRoad[prevRoad.Count-1].Add(-1);
            prevRoad[prevRoad.Count-1].Add(-1);
        }
        //если количество маршрутов > 3
        if (level_factory.road.road[numRoad].Count > 3) {
            //цикл генерации нового пути, пока он не будет равен последним двум
            while (prevRoad[numRoad][0] == subNumRoad || prevRoad[numRoad][1] == subNumRoad) {
                subNumRoad = Random.Range(0, level_factory.road.road[numRoad].Count);
            }
            prevRoad[numRoad][1] = prevRoad[numRoad][0];
            prevRoad[numRoad][0] = subNumRoad;
        } else if (level_factory.road.road[numRoad].Count > 1) {

            //цикл генерации нового пути, пока он не будет равен 1 маршруту в истории
            while (prevRoad[numRoad][0] == subNumRoad) {
                subNumRoad = Random.Range(0, level_factory.road.road[numRoad].Count);
            }
            prevRoad[numRoad][0] = subNumRoad;
        }
        //запись пути  из заготовленных
        road = level_factory.road.road[numRoad][subNumRoad];
        // Spawns at the first point and targets the second, in line with k = 1 from refresh.
        cashTransform.position = road[0];
        pointToMove = road[1];
        // расчитываем выходной угол для движения
        ang = Mathf.Atan2(pointToMove.y - road[0].y, pointToMove.x - road[0].x) * Mathf.Rad2Deg;
        // Faces along the first segment from the start; the tower is then set to the same angle.
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
                
        if(tower != null) {
            tower.eulerAngles = cashTransform.eulerAngles;
        }
    }

    // Update is called once per frame
    void Update() {
        // The tank drives only while GameParametrs.ISPLAY is true.
        if (GameParametrs.ISPLAY) {
            move();
        }
    }
}
