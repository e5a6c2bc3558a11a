/*
 * Lays static trail markers along precomputed paths for ground, air or water units. Both
 * makeTrails overloads create a parent under the scene object level/roads and walk each path one
 * step at a time. At each step the heading may turn only a limited angle toward the next point, so
 * markers follow smooth curves rather than straight polylines. The flat-list overload spaces
 * markers with a step counter and records their positions in static per-type lists. The nested
 * overload places a marker on every step.
 */
using System.Collections.Generic;
using UnityEngine;

public class trail_make : MonoBehaviour {
    /// <summary>
    /// Distance at which the walker counts a path point as reached.
    /// </summary>
    public float distToNextSegment;
    Vector3 curPosition;
    float distTrail;

    public float distGroundTrail;
    public float distAirTrail;
    public float distWaterTrail;
    public float distStandartTrail;

    /// <summary>
    /// Filled by the first makeTrails overload with one inner list per track, holding the positions
    /// of the markers it placed. Each call replaces only the list for its own type.
    /// </summary>
    public static List<List<Vector2>> coordinateRoadTrail;
    public static List<List<Vector2>> coordinateAirTrail;
    public static List<List<Vector2>> coordinateShipTrail;

    public trail_make()
    {
    }

    /// <summary>
    /// Make trail by type (0 - ground, 1 - air, 2 - water)
    public void makeTrails(List<List<Vector3>> road, int type)
    {
        // A marker is placed once every count+1 steps of distStandartTrail. E.g. distGroundTrail 1
        // and distStandartTrail 0.25 give count 4, so markers fall on steps 1, 6, 11 and so on,
        // 1.25 apart.
        int countGroundTrail = (int)(distGroundTrail / distStandartTrail);
        int countAirTrail = (int)(distAirTrail / distStandartTrail);
        int countWaterTrail = (int)(distWaterTrail / distStandartTrail);
        //if type=0 - ground
        int curTrailGround = countGroundTrail;
        int curTrailAir = countAirTrail;
        int curTrailWater = countWaterTrail;

        GameObject rootRoad = new GameObject();
        // GameObject.Find returns null when no level/roads object exists, and .transform then
        // throws.
        rootRoad.transform.SetParent(GameObject.Find("level/roads").transform);
        if (type == 0)
        {
            rootRoad.name = "ground road";
            coordinateRoadTrail = new List<List<Vector2>>();
        }
        if (type == 1)
        {
            rootRoad.name = "air road";
            coordinateAirTrail = new List<List<Vector2>>();
        }
        if (type == 2)
        {
            rootRoad.name = "ship road";
            coordinateShipTrail = new List<List<Vector2>>();
        }
        //цикл по трекам
        for (int t = 0; t < road.Count; t++)
        {//в зависимости от типа наполняем наш массив координат для отмечания того, куда растаять за территорией
            if (type == 0)
            {
                coordinateRoadTrail.Add(new List<Vector2>());
            }
            if (type == 1)
            {
                coordinateAirTrail.Add(new List<Vector2>());
            }
            if (type == 2)
            {
                coordinateShipTrail.Add(new List<Vector2>());
            }

            bool isReverse = false;
            // A track that ends left of where it starts gets its markers flipped vertically.
            if (road[t][0].x > road[t][road[t].Count - 1].x)
            {
                isReverse = true;
            }
            GameObject roadTrail = new GameObject();
            roadTrail.transform.SetParent(rootRoad.transform);
            roadTrail.name = "road_" + t;
            // The first heading points from the first to the second point, so every track needs at
            // least two points.
            float angle = Mathf.Atan2(road[t][1].y - road[t][0].y, road[t][1].x - road[t][0].x) * Mathf.Rad2Deg;
            curPosition = new Vector3(road[t][0].x, road[t][0].y);

            Quaternion lastQuatAngle = new Quaternion();
            // Counters start at their maximum for each track so the first step places a marker.
            curTrailGround = countGroundTrail;
            curTrailAir = countAirTrail;
            curTrailWater = countWaterTrail;
            //цикл по сегментам
            for (int i = 0; i < road[t].Count; i++)
            {
                int countCreateTrail = 0;
                // Steps toward point i until within distToNextSegment of it; point 0 is the start,
                // so it takes no steps. The cap of 150 steps per point ends the walk toward a
                // point that is not reached by then.
                while ((curPosition - road[t][i]).sqrMagnitude > distToNextSegment * distToNextSegment && countCreateTrail < 150)
                {
                    countCreateTrail++;
                    GameObject roadPiece = null;
                    float stepAngle = 0;
                    //тип колеса
                    if (type == 0)
                    {
                        // Each step turns at most distStandartTrail × tankRotateSpeed degrees,
                        // e.g. 0.1 × 90 = 9°. Air uses 1.7 × the plane speed and water uses the
                        // ship speed. Marker depth is z −5 for ground, −6 for air and −4 for
                        // water, applied just before placement because each step resets z to 0.
                        curTrailGround++;
                        if (curTrailGround > countGroundTrail)
                        {
                            curTrailGround = 0;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_road"));
                        }
                        //скорость поворота для поворжения
                        stepAngle = distStandartTrail * tank_controller.tankRotateSpeed;
                        //изменить curPos
                        curPosition -= new Vector3(0, 0, 5);
                    }
                    //тип самолет
                    if (type == 1)
                    {
                        curTrailAir++;
                        if (curTrailAir > countAirTrail)
                        {
                            curTrailAir = 0;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_air"));

                        }
                        //скорость поворота для поворжения
                        stepAngle = distStandartTrail * 1.7f * plane_controller.planeRotateSpeed;
                        //изменить curPos
                        curPosition -= new Vector3(0, 0, 6);
                    }
                    //тип корабль
                    if (type == 2)
                    {
                        curTrailWater++;
                        if (curTrailWater > countWaterTrail)
                        {
                            curTrailWater = 0;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_ship"));

                        }
                        //скорость поворота для поворжения
                        stepAngle = distStandartTrail * ship_controller.shipRotateSpeed;
                        //изменить curPos
                        curPosition -= new Vector3(0, 0, 4);
                    }
                    if (roadPiece != null)
                    {
                        roadPiece.transform.SetParent(roadTrail.transform);

                        roadPiece.transform.position = curPosition;
                        roadPiece.transform.rotation = Quaternion.Euler(0, 0, angle);

                        if (isReverse)
                        {
                            // Only the Y scale is negated; X and the rotation stay as set.
                            roadPiece.transform.localScale = new Vector3(roadPiece.transform.localScale.x, -roadPiece.transform.localScale.y, 1f);
                        }

                        //добавление в массив 
                        if (type == 0)
                        {
                            // Stored as Vector2, so the z depth offset is dropped.
                            coordinateRoadTrail[t].Add(curPosition);
                        }
                        if (type == 1)
                        {
                            coordinateAirTrail[t].Add(curPosition);
                        }
                        if (type == 2)
                        {
                            coordinateShipTrail[t].Add(curPosition);
                        }
                    }

                    //magnitude - расстояние
                    //прошлый
                    lastQuatAngle = Quaternion.Euler(0, 0, angle);
                    // The new heading aims at point i, then RotateTowards limits the change from
                    // the previous heading to stepAngle degrees.
                    angle = Mathf.Atan2(road[t][i].y - curPosition.y, road[t][i].x - curPosition.x) * Mathf.Rad2Deg;
                    angle = Quaternion.RotateTowards(lastQuatAngle, Quaternion.Euler(0, 0, angle), stepAngle).eulerAngles.z;
                    // Advances one distStandartTrail along the limited heading. Rebuilding as
                    // Vector2 resets z to 0 before the next distance check.
                    curPosition = new Vector2(curPosition.x + distStandartTrail * Mathf.Cos(angle * Mathf.Deg2Rad), curPosition.y + distStandartTrail * Mathf.Sin(angle * Mathf.Deg2Rad));
                }

            }
        }
    }

    /// <summary>
    /// Make trail by type (0 - ground, 1 - air, 2 - water)
    public void makeTrails(List<List<List<Vector3>>> road, int type)
    {
        // Here road is a list of groups of tracks. Unlike the other overload, no coordinates are
        // recorded and markers are never flipped.
        GameObject rootRoad = new GameObject();
        rootRoad.transform.SetParent(GameObject.Find("level/roads").transform);
        if (type == 0)
        {
            rootRoad.name = "ground road";
        }
        if (type == 1)
        {
            rootRoad.name = "air road";
        }
        if (type == 2)
        {
            rootRoad.name = "ship road";
        }
        for (int t = 0; t < road.Count; t++)
        {
            GameObject roadTrail = new GameObject();
            roadTrail.transform.SetParent(rootRoad.transform);
            roadTrail.name = "road_" + t;

            for (int tt = 0; tt < road[t].Count; tt++)
            {
                // Each inner track restarts at its own first point, heading toward its second.
                float angle = Mathf.Atan2(road[t][tt][1].y - road[t][tt][0].y, road[t][tt][1].x - road[t][tt][0].x) * Mathf.Rad2Deg;
                curPosition = new Vector3(road[t][tt][0].x, road[t][tt][0].y);

                for (int i = 0; i < road[t][tt].Count; i++)
                {
                    int countCreateTrail = 0;
                    while ((curPosition - road[t][tt][i]).sqrMagnitude > distToNextSegment * distToNextSegment && countCreateTrail < 150)
                    {
                        countCreateTrail++;
                        GameObject roadPiece = null;
                        float stepAngle = 0;
                        //тип колеса
                        if (type == 0)
                        {
                            // Every step places a trail_0, trail_1 or trail_2 marker and advances
                            // by the type's own distance (distGroundTrail, distAirTrail or
                            // distWaterTrail), which also scales the turn limit.
                            distTrail = distGroundTrail;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_0"));
                            stepAngle = distTrail * tank_controller.tankRotateSpeed;
                            //изменить curPos
                            curPosition -= new Vector3(0, 0, 5);
                        }
                        //тип самолет
                        if (type == 1)
                        {
                            distTrail = distAirTrail;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_1"));
                            stepAngle = distTrail * 1.7f * plane_controller.planeRotateSpeed;
                            //изменить curPos
                            curPosition -= new Vector3(0, 0, 6);
                        }
                        //тип корабль
                        if (type == 2)
                        {
                            distTrail = distWaterTrail;
                            roadPiece = (GameObject)Instantiate(Resources.Load("prefabs/interface/trail_2"));
                            stepAngle = distTrail * ship_controller.shipRotateSpeed;
                            //изменить curPos
                            curPosition -= new Vector3(0, 0, 4);
                        }

                        roadPiece.transform.SetParent(roadTrail.transform);

                        roadPiece.transform.position = curPosition;

                        roadPiece.transform.rotation = Quaternion.Euler(0, 0, angle);
                        //magnitude - расстояние
                        angle = Mathf.Atan2(road[t][tt][i].y - curPosition.y, road[t][tt][i].x - curPosition.x) * Mathf.Rad2Deg;
                        // The previous heading is read back from the marker just placed, which
                        // holds the current angle.
                        angle = Quaternion.RotateTowards(roadPiece.transform.rotation, Quaternion.Euler(0, 0, angle), stepAngle).eulerAngles.z;
                        // The Vector2 conversion resets z to 0, as in the other overload.
                        curPosition = new Vector2(curPosition.x + distTrail * Mathf.Cos(angle * Mathf.Deg2Rad), curPosition.y + distTrail * Mathf.Sin(angle * Mathf.Deg2Rad));
                    }
                }





            }

        }

    }
}
