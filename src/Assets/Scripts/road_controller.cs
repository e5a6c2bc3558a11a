/*
 * Drives a level's enemy waves. Init reads route points from checkpoint child objects, builds
 * trails, restores a saved wave if one exists, and shows the coming wave's routes with a
 * countdown. Once isCreate is set, by StartLine or by a nonzero countdown, Update calls creator on
 * each playing frame. creator walks level_loader.enemyLines from the front, waits out each line's
 * delay, spawns its enemies through level_factory and retires finished lines. Clearing a wave's
 * enemies advances the wave counter, may offer an autosave and restarts the route display and
 * countdown; running out of lines shows the win menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class road_controller : MonoBehaviour {
    /// <summary>
    /// Enemies of the current wave still counted. creator adds each line's num when it first
    /// registers the line, and treats zero as the wave being cleared. Being public static, other
    /// classes can change it.
    /// </summary>
    public static int currentWaveEnemiesCount;
    /// <summary>
    /// Per-line state kept index-aligned with level_loader.enemyLines. timeStart counts up to the
    /// line's delay timeStart0, then deltaTime counts up to the spawn interval deltaTime0, and
    /// currentLineCreateEnemiesCount holds the number spawned so far. creator adds entries in line
    /// order and removes them together with their line.
    /// </summary>
    List<int> currentLineCreateEnemiesCount;
    List<float> timeStart0;
    List<float> deltaTime0;
    List<float> timeStart;
    List<float> deltaTime;

    SpriteRenderer level;

    public trail_make roads;
    /// <summary>
    /// Route points indexed by route, then branch, then point, filled by loadRoads. The air and
    /// ship sets have the same shape.
    /// </summary>
    public List<List<List<Vector3>>> road = new List<List<List<Vector3>>>();
    public List<List<List<Vector3>>> airRoad = new List<List<List<Vector3>>>();
    public List<List<List<Vector3>>> shipRoad = new List<List<List<Vector3>>>();

    /// <summary>
    /// Trail points indexed by route, then point, read by loadTrails and drawn unless isDebug is
    /// set.
    /// </summary>
    public List<List<Vector3>> roadTrail = new List<List<Vector3>>();
    public List<List<Vector3>> airRoadTrail = new List<List<Vector3>>();
    public List<List<Vector3>> shipRoadTrail = new List<List<Vector3>>();
    public GameObject roadTrails;

    /// <summary>
    /// For each line marked last, the number of lines up to and including it, e.g. last lines at
    /// indices 2 and 5 give [3, 6].
    /// </summary>
    List<int> numTotalList = new List<int>();
    /// <summary>
    /// Countdown length in whole seconds for TimerStartWave. It stays 0 until the first wave ends,
    /// so the first wave shows no countdown and waits for StartLine.
    /// </summary>
    int timeWaitNextWave = 0;

    public GameObject timerStartWaveGO_0;
    public GameObject timerStartWaveGO_1;
    public GameObject timerStartWaveGO_2;

    TextMeshProUGUI timeToStartWaveText;
    public bool isDebug;

    public GameObject autosave;

    float originTimeStartLine;

    public Animator timerStartWaveAnimator;

    public void Init() {
        level = GameObject.Find("level").transform.GetChild(1).GetComponent<SpriteRenderer>();

        loadRoads();

        // Debug mode draws trails through every recorded route point; otherwise the flatter trail
        // hierarchy is used. The second argument is 0, 1 or 2 for the plain, air and ship sets.
        if (isDebug) {
            roads.makeTrails(road, 0);
            roads.makeTrails(airRoad, 1);
            roads.makeTrails(shipRoad, 2);
        } else {
            loadTrails();

            roads.makeTrails(roadTrail, 0);
            roads.makeTrails(airRoadTrail, 1);
            roads.makeTrails(shipRoadTrail, 2);
        }

        timeStart0 = new List<float>();
        timeStart = new List<float>();
        deltaTime0 = new List<float>();
        deltaTime = new List<float>();
        currentLineCreateEnemiesCount = new List<int>();
        timeToStartWaveText = timerStartWaveGO_1.GetComponent<TextMeshProUGUI>();

        currentWaveEnemiesCount = 0;
        // Runs before the resume branch removes leading lines, so the counts refer to the full
        // level.
        for (int i = 0; i < level_loader.enemyLines.Count; i++) {
            if (level_loader.enemyLines[i].last) {
                numTotalList.Add(i + 1);
            }
        }

        // Resume path. It skips the lines of finished waves, then rebases the start times of the
        // lines now at the front so that the first line starts at 0.
        if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel)) {
            interface_controller.setWave(1);
        }
        else {
            interface_controller.setWave(PrefManager.GetIntPref(PrefManager.AutoSaveNumWave));
            // Removing index 0 each pass drops AutoSaveNumWaveTotal leading lines.
            for (int i = 0; i < PrefManager.GetIntPref(PrefManager.AutoSaveNumWaveTotal); i++) {
                level_loader.enemyLines.Remove(level_loader.enemyLines[0]);
            }
            for (int i = 0; i < level_loader.enemyLines.Count; i++) {
                if (level_loader.enemyLines[i].last || level_loader.enemyLines[i].waitPrevious) {
                    if (i != 0) {
                        if (level_loader.enemyLines[i].last) {
                            enemies_line lastLine = new enemies_line();
                            lastLine.set(level_loader.enemyLines[i].type,
                                         level_loader.enemyLines[i].subType,
                                         level_loader.enemyLines[i].road,
                                         level_loader.enemyLines[i].lives,
                                         level_loader.enemyLines[i].speed,
                                         level_loader.enemyLines[i].price,
                                         level_loader.enemyLines[i].timeStart - level_loader.enemyLines[0].timeStart,
                                         level_loader.enemyLines[i].timeDelta,
                                         level_loader.enemyLines[i].num,
                                         level_loader.enemyLines[i].waitPrevious,
                                         level_loader.enemyLines[i].last);
                            level_loader.enemyLines[i] = lastLine;
                        }
                        break;
                    }
                }
                else {
                    enemies_line line = new enemies_line();
                    line.set(level_loader.enemyLines[i].type,
                             level_loader.enemyLines[i].subType,
                             level_loader.enemyLines[i].road,
                             level_loader.enemyLines[i].lives,
                             level_loader.enemyLines[i].speed,
                             level_loader.enemyLines[i].price,
                             level_loader.enemyLines[i].timeStart - level_loader.enemyLines[0].timeStart,
                             level_loader.enemyLines[i].timeDelta,
                             level_loader.enemyLines[i].num,
                             level_loader.enemyLines[i].waitPrevious,
                             level_loader.enemyLines[i].last);
                    level_loader.enemyLines[i] = line;
                }
            }
            enemies_line firstLine = new enemies_line();
            firstLine.set(level_loader.enemyLines[0].type,
                          level_loader.enemyLines[0].subType,
                          level_loader.enemyLines[0].road,
                          level_loader.enemyLines[0].lives,
                          level_loader.enemyLines[0].speed,
                          level_loader.enemyLines[0].price,
                          0f,
                          level_loader.enemyLines[0].timeDelta,
                          level_loader.enemyLines[0].num,
                          level_loader.enemyLines[0].waitPrevious,
                          level_loader.enemyLines[0].last);
            level_loader.enemyLines[0] = firstLine;
        }

        // Hides all route markers, then shows the coming wave's routes and starts the countdown.
        closeActualRoads();
        StartCoroutine(showActualRoads(false));

    }

    public GameObject lesson;
    /// <summary>
    /// Returns true once any tower object is active or the level is already unlocked. The result is
    /// latched in isLessonShow, so the three-level scan of level_factory.towers ends after the
    /// first success.
    /// </summary>
    bool isSomeTowerSettup() {
        if (PrefManager.HasPref(PrefManager.UnlockLevel)) {
            isLessonShow = true;
            return true;
        }
        if (isLessonShow) {
            return true;
        }
        for (int i = 0; i < level_factory.towers.childCount; i++) {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++) {
                for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++) {
                    if (level_factory.towers.GetChild(i).GetChild(j).transform.GetChild(k).gameObject.activeSelf) {
                        isLessonShow = true;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    bool isLessonShow;
    /// <summary>
    /// Starts or hurries the current wave. When a lesson object is assigned and no tower has been
    /// placed, it shows the lesson instead and starts nothing.
    /// </summary>
    public void StartLine() {
        if (lesson != null) {
            if (isSomeTowerSettup()) {
                lesson.gameObject.SetActive(false);

                // Stopping by name works because showActualRoads starts TimerStartWave by name.
                StopCoroutine("TimerStartWave");
                timerStartWaveAnimator.SetBool("Close", true);
                closeActualRoads();
                if (!isCreate) {
                    isCreate = true;
                }
                else {
                    if (timeStart0.Count > 0 && timeStart.Count > 0) {
                        originTimeStartLine = timeStart0[0];
                    } else {
                        originTimeStartLine = 0f;
                    }
                    for (int i = 0; i < timeStart0.Count; i++) {
                        if (timeStart.Count > i) {
                            timeStart0[i] -= (originTimeStartLine - timeStart[i]);
                        } else {
                            // An entry with no elapsed time beside it gets a 3 s delay.
                            timeStart0[i] = 3f;
                        }
                    }
                }

            }
            else {
                timerStartWaveAnimator.SetBool("Close", true);
                closeActualRoads();
                lesson.gameObject.SetActive(true);

            }
        }
        else {
            // Without a lesson object, the wave starts or hurries the same way, with no tower
            // check.
            StopCoroutine("TimerStartWave");
            timerStartWaveAnimator.SetBool("Close", true);
            closeActualRoads();
            if (!isCreate) {
                isCreate = true;
            }
            else {
                if (timeStart0.Count > 0 && timeStart.Count > 0) {
                    originTimeStartLine = timeStart0[0];
                }
                else {
                    originTimeStartLine = 0f;
                }
                for (int i = 0; i < timeStart0.Count; i++) {
                    if (timeStart.Count > i) {
                        timeStart0[i] -= (originTimeStartLine - timeStart[i]);
                    }
                    else {
                        timeStart0[i] = 3f;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Empties the static registries of tanks, planes, ships and flash bullets, then forces a
    /// garbage collection.
    /// </summary>
    void ClearRubbish() {
        tank_controller.currentTanks.Clear();
        plane_controller.currentPlanes.Clear();
        ship_controller.currentShips.Clear();
        flash_bullet.currentFlashBullet.Clear();
        System.GC.Collect();
    }

    int timeTimerStartWave = 0;
    /// <summary>
    /// Countdown before a wave. With a nonzero timeWaitNextWave, it shows the timer and sets
    /// isCreate, so creator already counts the lines' delays. It then shows one number per second:
    /// 3 shows 3, 2, 1 over three seconds. Seconds spent while not playing are waited out but not
    /// counted.
    /// </summary>
    IEnumerator TimerStartWave() {
        timerStartWaveAnimator.SetBool("Close", false);

        timeTimerStartWave = timeWaitNextWave;
        if (timeTimerStartWave != 0) {

            timerStartWaveGO_0.SetActive(true);
            timerStartWaveGO_1.SetActive(true);
            timerStartWaveGO_2.SetActive(false);

            isCreate = true;

            while (timeTimerStartWave > 0) {
                if (GameParametrs.ISPLAY) {
                    timeToStartWaveText.text = timeTimerStartWave.ToString();
                    timeTimerStartWave--;
                }
                yield return new WaitForSeconds(1f);
            }

            // When the count ends, the timer closes and the routes hide. The lines' own delays,
            // not this count, decide when spawning begins.
            timerStartWaveAnimator.SetBool("Close", true);

            closeActualRoads();
        }
    }

    Transform enemyCreate;
    public bool isCreate;
    /// <summary>
    /// Walks the lines from the front and stops at the first line after index 0 that is marked
    /// waitPrevious, so only the current group runs. Each line waits out its delay, spawns num
    /// enemies one per interval, and is then retired or triggers the next wave.
    /// </summary>
    void creator() {
        for (int i = 0; i < level_loader.enemyLines.Count; i++) {
            if (!level_loader.enemyLines[i].waitPrevious || i == 0) {
                // Lines register lazily and in order, so i equals the list length only for a line
                // seen for the first time.
                if (i == timeStart.Count) {
                    timeStart.Add(0f);
                    timeStart0.Add(level_loader.enemyLines[i].timeStart);
                    deltaTime.Add(level_loader.enemyLines[i].timeDelta);
                    deltaTime0.Add(level_loader.enemyLines[i].timeDelta);

                    currentLineCreateEnemiesCount.Add(0);

                    currentWaveEnemiesCount += level_loader.enemyLines[i].num;
                }
                if (timeStart[i] < timeStart0[i]) {
                    timeStart[i] += Time.deltaTime;
                }
                else {
                    if (currentLineCreateEnemiesCount[i] < level_loader.enemyLines[i].num) {
                        // deltaTime starts equal to deltaTime0, so the first enemy appears as soon
                        // as the delay ends and the rest follow every deltaTime0 seconds.
                        if (deltaTime[i] < deltaTime0[i]) {
                            deltaTime[i] += Time.deltaTime;
                        }
                        else {
                            deltaTime[i] = 0f;
                            enemyCreate = level_factory.createEnemy(level_loader.enemyLines[i].type,
                                                                    level_loader.enemyLines[i].subType,
                                                                    level_loader.enemyLines[i].lives,
                                                                    level_loader.enemyLines[i].speed,
                                                                    level_loader.enemyLines[i].price,
                                                                    level_loader.enemyLines[i].road);
                            // A null result makes level_factory create a new enemy of that type
                            // and subType, and the spawn is retried; the retry's result is not
                            // stored.
                            if (enemyCreate == null) {
                                level_factory.createNewEnemy(level_loader.enemyLines[i].type, level_loader.enemyLines[i].subType);
                                level_factory.createEnemy(level_loader.enemyLines[i].type,
                                                                    level_loader.enemyLines[i].subType,
                                                                    level_loader.enemyLines[i].lives,
                                                                    level_loader.enemyLines[i].speed,
                                                                    level_loader.enemyLines[i].price,
                                                                    level_loader.enemyLines[i].road);
                            }
                            currentLineCreateEnemiesCount[i]++;
                        }
                    }
                    else {
                        // A finished line followed by a waitPrevious line is removed along with
                        // its state. The i-- and continue revisit the same index, which now holds
                        // the waiting line, and that line gets past the group check only at index
                        // 0.
                        if (!level_loader.enemyLines[i].last) {
                            if (level_loader.enemyLines[i + 1].waitPrevious) {
                                level_loader.enemyLines.RemoveAt(i);
                                currentLineCreateEnemiesCount.RemoveAt(i);
                                timeStart.RemoveAt(i);
                                timeStart0.RemoveAt(i);
                                deltaTime.RemoveAt(i);
                                deltaTime0.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }

                        // Wave cleared: the finished line is removed and its state slot is reused
                        // for the waiting line. The wave counter advances, and the waiting line's
                        // delay, truncated to whole seconds (7.8 gives 7), becomes the countdown.
                        if (currentWaveEnemiesCount == 0) {
                            if (level_loader.enemyLines.Count > i + 1) {
                                if (level_loader.enemyLines[i + 1].waitPrevious) {
                                    level_loader.CountWavePercent(true);

                                    interface_controller.setWave(interface_controller.wave + 1);
                                    level_loader.enemyLines.RemoveAt(i);
                                    currentLineCreateEnemiesCount[i] = 0;
                                    timeStart[i] = 0f;
                                    timeStart0[i] = level_loader.enemyLines[i].timeStart;
                                    deltaTime[i] = level_loader.enemyLines[i].timeDelta;
                                    deltaTime0[i] = level_loader.enemyLines[i].timeDelta;

                                    timeWaitNextWave = (int)timeStart0[i];


                                    if (autosave != null) {
                                        // Every fifth wave, unless within two of maxWave, the
                                        // autosave panel is shown alone among its siblings.
                                        // numTotalList[wave - 2] is the line count through the
                                        // wave just finished, because wave is already advanced and
                                        // the list is zero-based: new wave 5 reads entry 3, the
                                        // total through wave 4.
                                        if (interface_controller.wave % 5 == 0 && interface_controller.wave + 2 < interface_controller.maxWave) {
                                            for (int j = 0; j < autosave.transform.parent.childCount; j++) {
                                                autosave.transform.parent.GetChild(j).gameObject.SetActive(false);

                                            }
                                            autosave.gameObject.SetActive(true);
                                            autosave.transform.parent.gameObject.SetActive(true);

                                            autosave.GetComponent<SaveSemiStageProgress>().Activate(interface_controller.wave, numTotalList[interface_controller.wave - 2]);
    
                                        }
                                    }

                                    StartCoroutine(showActualRoads(true));
                                    
                                    // The count restarts from the waiting line alone; later lines
                                    // add theirs as creator registers them.
                                    currentWaveEnemiesCount = 0;
                                    currentWaveEnemiesCount += level_loader.enemyLines[i].num;
                                    continue;
                                }
                            }
                            // With no lines left after this one and all enemies gone, the win menu
                            // is shown unless a win or lose menu is already active.
                            if (level_loader.enemyLines.Count <= i + 1 && !GameObject.Find("Interface Camera/Canvas").transform.Find("Lose_menu").gameObject.activeSelf &&
                                !GameObject.Find("Interface Camera/Canvas").transform.Find("Win_menu").gameObject.activeSelf)  {
                                GameObject.Find("Interface Camera/Canvas").transform.Find("Win_menu").gameObject.SetActive(true);
                            }
                        }
                    }
                }
            } else {
                break;
            }
        }
    }

    /// <summary>
    /// Restarts the countdown, then waits 0.4 s after a wave or one frame at Init. It then shows
    /// the route of each line up to and including the first line marked last, using type 0, 1 or 2
    /// to pick the roadTrails child and road as the index within it.
    /// </summary>
    IEnumerator showActualRoads(bool wait) {
        StartCoroutine("TimerStartWave");
        if (wait)
            yield return new WaitForSeconds(.4f);
        else
            yield return new WaitForEndOfFrame();
        
        for (int i = 0; i < level_loader.enemyLines.Count; i++) {
            if (level_loader.enemyLines[i].type == 0) {
                if (!level_loader.enemyLines[i].last) {
                    roadTrails.transform.GetChild(0).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                } else {
                    roadTrails.transform.GetChild(0).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
            if (level_loader.enemyLines[i].type == 1) {
                if (!level_loader.enemyLines[i].last) {
                    roadTrails.transform.GetChild(1).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                } else {
                    roadTrails.transform.GetChild(1).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
            if (level_loader.enemyLines[i].type == 2) {
                if (!level_loader.enemyLines[i].last) {
                    roadTrails.transform.GetChild(2).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                } else {
                    roadTrails.transform.GetChild(2).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides every route object under the first three children of roadTrails, which must exist.
    /// </summary>
    void closeActualRoads() {
        for (int j = 0; j < roadTrails.transform.GetChild(0).childCount; j++) {
            roadTrails.transform.GetChild(0).GetChild(j).gameObject.SetActive(false);
        }
        for (int j = 0; j < roadTrails.transform.GetChild(1).childCount; j++) {
            roadTrails.transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
        }
        for (int j = 0; j < roadTrails.transform.GetChild(2).childCount; j++) {
            roadTrails.transform.GetChild(2).GetChild(j).gameObject.SetActive(false);
        }
    } 

    /// <summary>
    /// Reads world positions from the checkpoints, aircheckpoints and shipcheckpoints children,
    /// three levels deep, and hides each marker once it is read. A group that is not found leaves
    /// its list empty.
    /// </summary>
    void loadRoads() {

        Transform checkpoints = transform.Find("checkpoints");
        if (checkpoints != null) {
            for (int i = 0; i < checkpoints.childCount; i++) {
                road.Add(new List<List<Vector3>>());
                Transform route = checkpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    road[i].Add(new List<Vector3>());
                    for (int k = 0; k < route.GetChild(j).childCount; k++) {
                        road[i][j].Add(route.GetChild(j).GetChild(k).position);
                        route.GetChild(j).GetChild(k).gameObject.SetActive(false);
                    }
                }
            }
        }
        
        Transform aircheckpoints = transform.Find("aircheckpoints");
        if (aircheckpoints != null) {
            for (int i = 0; i < aircheckpoints.childCount; i++) {
                airRoad.Add(new List<List<Vector3>>());
                Transform route = aircheckpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    airRoad[i].Add(new List<Vector3>());
                    for (int k = 0; k < route.GetChild(j).childCount; k++) {
                        airRoad[i][j].Add(route.GetChild(j).GetChild(k).position);
                        route.GetChild(j).GetChild(k).gameObject.SetActive(false);
                    }
                }
            }
        }
        Transform shipcheckpoints = transform.Find("shipcheckpoints");
        if (shipcheckpoints != null) {
            for (int i = 0; i < shipcheckpoints.childCount; i++) {
                shipRoad.Add(new List<List<Vector3>>());
                Transform route = shipcheckpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    shipRoad[i].Add(new List<Vector3>());
                    for (int k = 0; k < route.GetChild(j).childCount; k++) {
                        shipRoad[i][j].Add(route.GetChild(j).GetChild(k).position);
                        route.GetChild(j).GetChild(k).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like loadRoads but two levels deep, under the parent's trail object, which must exist;
    /// only its three groups are checked for null.
    /// </summary>
    void loadTrails() {
        Transform checkpoints = transform.parent.Find("trail").Find("checkpoints");
        if (checkpoints != null) {
            for (int i = 0; i < checkpoints.childCount; i++) {
                roadTrail.Add(new List<Vector3>());
                Transform route = checkpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    roadTrail[i].Add(route.GetChild(j).position);
                    route.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        Transform aircheckpoints = transform.parent.Find("trail").Find("aircheckpoints");
        if (aircheckpoints != null) {
            for (int i = 0; i < aircheckpoints.childCount; i++) {
                airRoadTrail.Add(new List<Vector3>());
                Transform route = aircheckpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    airRoadTrail[i].Add(route.GetChild(j).position);
                    route.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
        Transform shipcheckpoints = transform.parent.Find("trail").Find("shipcheckpoints");
        if (shipcheckpoints != null) {
            for (int i = 0; i < shipcheckpoints.childCount; i++) {
                shipRoadTrail.Add(new List<Vector3>());
                Transform route = shipcheckpoints.GetChild(i);
                for (int j = 0; j < route.childCount; j++) {
                    shipRoadTrail[i].Add(route.GetChild(j).position);
                    route.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Creation advances only while the game is playing and after StartLine or a countdown has set
    /// isCreate, which is never cleared here.
    /// </summary>
    private void Update() {
        if (GameParametrs.ISPLAY) {
            if (isCreate) {
                creator();
            }
        }
    }
}
