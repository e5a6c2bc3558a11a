/*
 * Builds empty pool hierarchies at startup and hands out reusable instances of bangs, towers,
 * bombs, aircraft, aim markers, rockets, flashes, trails and enemies. Start creates one root per
 * category and stores it in a static field, so every static create call depends on Start having
 * run first. Each createX first asks getObject (getObjectFast for trails) for an inactive instance
 * in the slot picked by its type, subType or level argument, and passes it the new parameters.
 * Only when no instance is free does it load the prefab from Resources, Init it and then pass the
 * same parameters. The createNewX methods do just the load-and-Init step.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class level_factory : MonoBehaviour {


    // Pools
    public static Transform towers    = null;
    public static Transform bangs     = null;
    public static Transform trails    = null;
    public static Transform rockets   = null;
    public static Transform bombs     = null;
    public static Transform smoke     = null;
    public static Transform tanks     = null;
    public static Transform planes    = null;
    public static Transform ships     = null;
    public static Transform flashTransform = null;
    public static Transform attackPlanes = null;
    public static Transform bombHelp = null;
    public static Transform aimAttackPlanes = null;
    public static Transform aimBombHelp = null;


    //Other objects
    public static TextMeshProUGUI					wave             = null;
	public static road_controller					road = null;


    /// <summary>
    /// The counts fix the valid slot range per pool. For example rockets get 3 slots, so only
    /// rocket types 0 to 2 have a slot, and towers get 10 type slots with 8 level slots each.
    /// Towers are the only pool that uses the third argument.
    /// </summary>
    void Start () {
        createMainObject("towers",    10, 8);
        createMainObject("bangs",     12, 0);
        createMainObject("trails",    10, 0);
        createMainObject("rockets",   3, 0);
        createMainObject("bombs",     5, 0);
        createMainObject("smoke",     1, 0);
        createMainObject("tanks",     20, 0);
        createMainObject("planes",    12, 0);
        createMainObject("ships",     9, 0);
        createMainObject("flash",     1, 0);
        createMainObject("attackPlanes", 6, 0);
        createMainObject("bombHelp", 6, 0);
        createMainObject("aimAttackPlanes", 1, 0);
        createMainObject("aimBombHelp", 1, 0);
        

        // Each Find step returns null when a named object is missing, so renaming anything along
        // this path makes the next call in the chain throw a NullReferenceException.
        wave             = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("Stats_bg").Find("Wave").Find("Num").GetComponent<TextMeshProUGUI>();
        road             = GameObject.Find("road").GetComponent<road_controller>();
    }

    /// <summary>
    /// Creates a root named name with num children named name_i, and gives each child subNum
    /// grandchildren named name_i_j. For example towers, 10, 8 gives towers_0 to towers_9, each
    /// holding towers_i_0 to towers_i_7. The switch then stores the root in its static field; a
    /// name the switch does not list leaves the hierarchy in the scene with nothing referencing it.
    /// </summary>
    private void createMainObject (string name, int num, int subNum) {
        Transform 		current = null;
        // A parameterless new GameObject is placed at the scene root, so each pool root is a
        // top-level object.
        GameObject 		_object_ = new GameObject();
        _object_.name    = name;
        current             = _object_.transform;

        for (int i = 0; i < num; i++) {
            GameObject _subObject_  = new GameObject();
            _subObject_.name        = current.name + "_" + i;

            for (int j = 0; j < subNum; j++) {
                GameObject _subSubObject_   = new GameObject();
                _subSubObject_.name         = current.name + "_" + i + "_" + j;
                _subSubObject_.transform.parent = _subObject_.transform;
            }

            _subObject_.transform.parent    = current;
        }

        switch (name) {
            case "towers":
                    towers = current;
                break;
            case "bangs":
                    bangs = current;
                break;
            case "trails":
                    trails = current;
                    // Trails are the only pool with a cursor list. It starts empty here, and
                    // getObjectFast indexes it by slot number.
                    trailCurrentId = new List<int>();
                break;
            case "rockets":
                    rockets = current;
                break;
            case "bombs":
                    bombs = current;
                break;
            case "smoke":
                    smoke = current;
                break;
            case "tanks":
                    tanks = current;
                break;
            case "planes":
                    planes = current;
                break;
            case "ships":
                    ships = current;
                break;
            case "flash":
                    flashTransform = current;
                break;
            case "attackPlanes":
                    attackPlanes = current;
                break;
            case "bombHelp":
                    bombHelp = current;
                break;
            case "aimAttackPlanes":
                    aimAttackPlanes = current;
                break;
            case "aimBombHelp":
                    aimBombHelp = current;
                break;

            }
    }


	//Bangs, new bang
    static Transform        bangTransform_0 = null;
    static int              ind_0;
    static GameObject       bang_0;
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so idChildMin 2 and idChildMax 5 pick slot
	/// 2, 3 or 4. When that slot has no inactive bang, a fresh index is drawn for the prefab. The
	/// new bang can therefore be a different kind from the slot that was full.
	/// </summary>
	public static Transform createBang(Vector3 pos, int idChildMin, int idChildMax, float size) {
        bangTransform_0 = getObject(bangs, idChildMin, idChildMax);
		if (bangTransform_0 != null) {
			bangTransform_0.GetComponent<BangController>().Refresh(pos, size);
			return bangTransform_0;
		}

        ind_0						= UnityEngine.Random.Range (idChildMin, idChildMax);
        bang_0                      = (GameObject)Instantiate(Resources.Load("prefabs/bangs/bang_" + ind_0));
		// Init runs only on a newly loaded instance, and always before Refresh. A reused instance
		// gets only Refresh, and every create method here follows this pattern.
		bang_0.GetComponent<BangController>().Init(ind_0);
		bang_0.GetComponent<BangController>().Refresh(pos, size);

		return bang_0.transform;
	}


    //Bangs, new bang
    static Transform        bangTransform_1 = null;
    static GameObject       bang_1;
    /// <summary>
    /// Fixed-slot variant: the pool slot and the prefab index are both idChild, so they always
    /// match.
    /// </summary>
    public static Transform createBang(Vector3 pos, int idChild, float size) {
        bangTransform_1 = getObject(bangs, idChild);
        if (bangTransform_1 != null) {
            bangTransform_1.GetComponent<BangController>().Refresh(pos, size);
            return bangTransform_1;
        }

        bang_1 	= (GameObject)Instantiate(Resources.Load("prefabs/bangs/bang_" + idChild));
        bang_1.GetComponent<BangController>().Init(idChild);
        bang_1.GetComponent<BangController>().Refresh(pos, size);

        return bang_1.transform;
    }



    /// <summary>
    /// Only loads and calls Init. Nothing here sets a position or size, unlike createBang.
    /// </summary>
    public static GameObject createNewBang (int type) {
        GameObject _object_ = (GameObject)Instantiate (Resources.Load ("prefabs/bangs/bang_" + type));
        _object_.GetComponent<BangController>().Init(type);
        return _object_;
    }


    /// <summary>
    /// towers.GetChild(type) is the type slot, and getObject searches its child number level, so
    /// type must be below 10 and level below 8. A reused tower only receives setParameters, while a
    /// new one gets init(type, level) first. The prefab path nests the level file inside the type
    /// folder.
    /// </summary>
    public static Transform createTower (int type, int level, Quaternion rotation, Vector3 pos, float r,
        float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage,
        int levelXpSpeed, float expirience, float kShip) {
        Transform       tr = getObject (towers.GetChild (type), level);
        if (tr != null) {
            tr.GetComponent<tower_controller>().setParameters (rotation, pos, r,
                damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed,
                expirience, kShip);
            return tr;
        }

        GameObject      newTower =
            Instantiate (Resources.Load ("prefabs/towers/tower_" + type + "/tower_" + level) as GameObject);
        newTower.GetComponent <tower_controller>().init (type, level);
        newTower.GetComponent <tower_controller>().setParameters (rotation, pos, r,
                damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed,
                expirience, kShip);

        return newTower.transform;
    }


    public static GameObject createNewTower (int type, int level) {
        GameObject      newTower =
            Instantiate (Resources.Load ("prefabs/towers/tower_" + type + "/tower_" + level) as GameObject);
        newTower.GetComponent <tower_controller>().init (type, level);
        return newTower;
    }


    /// <summary>
    /// The aim pools have a single slot each, so index 0 is always used.
    /// </summary>
    public static Transform createBombHelpAim (Vector2 position) {
        Transform   tr = getObject (aimBombHelp, 0);
        if (tr != null) {
            tr.GetComponent<AimBombHelp>().Refresh(position);
            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/bomb help/aim_bomb_help") as GameObject);
        go.GetComponent<AimBombHelp>().Init();
        go.GetComponent<AimBombHelp>().Refresh(position);

        return go.transform;
    }

    public static GameObject createNewBombHelpAim() {
        GameObject newBomb = Instantiate(Resources.Load("prefabs/bomb help/aim_bomb_help") as GameObject);
        newBomb.GetComponent<AimBombHelp>().Init();
        return newBomb;
    }

    public static Transform createAirAim(Vector2 position) {
        Transform tr = getObject(aimAttackPlanes, 0);
        if (tr != null) {
            tr.GetComponent<AimAttackPlanes>().Refresh(position);
            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/attack planes/aim_air") as GameObject);
        go.GetComponent<AimAttackPlanes>().Init();
        go.GetComponent<AimAttackPlanes>().Refresh(position);

        return go.transform;
    }

    public static GameObject createNewAirAim() {
        GameObject newBomb = Instantiate(Resources.Load("prefabs/attack planes/aim_air") as GameObject);
        newBomb.GetComponent<AimAttackPlanes>().Init();
        return newBomb;
    }


    /// <summary>
    /// bombs has 5 slots, so type must be 0 to 4. getObject calls GetChild(type) before any prefab
    /// is loaded.
    /// </summary>
    public static Transform createBomb (int type, Vector3 pos, float ang, float v, float r, float damage) {
        Transform tr = getObject(bombs, type);
        if (tr != null) {
            tr.GetComponent <bomb_controller>().setParameters (pos, ang, v, r, damage);
            return tr;
        }

        GameObject      newBomb =
            Instantiate (Resources.Load ("prefabs/bombs/bomb_" + type) as GameObject);
        newBomb.GetComponent <bomb_controller>().init (type);
        newBomb.GetComponent <bomb_controller>().setParameters (pos, ang, v, r, damage);

        return newBomb.transform;
    }


    public static GameObject createNewBomb (int type) {
        GameObject      newBomb =
            Instantiate (Resources.Load ("prefabs/bombs/bomb_" + type) as GameObject);
        newBomb.GetComponent <bomb_controller>().init (type);
        return newBomb;
    }


    /// <summary>
    /// The same reuse-or-load flow with 6 slots. All seven values are forwarded unchanged to
    /// Refresh, both for a reused instance and for a new one.
    /// </summary>
    public static Transform createBombHelp (int type, Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack) {
        Transform tr = getObject (bombHelp, type);
        if (tr != null) {
            tr.GetComponent<BombHelpController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);
            return tr;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load("prefabs/bomb help/bomb_help_" + type));
        go.GetComponent<BombHelpController>().Init(type);
        go.GetComponent<BombHelpController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

        return go.transform;
    }


    public static GameObject createNewBombHelp (int type) {
        GameObject newPlane = Instantiate(Resources.Load("prefabs/bomb help/bomb_help_" + type) as GameObject);
        newPlane.GetComponent<BombHelpController>().Init(type);
        return newPlane;
    }


    /// <summary>
    /// Mirrors createBombHelp but draws from the attackPlanes pool and loads from the attack planes
    /// folder.
    /// </summary>
    public static Transform createAttackPlane (int type, Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack) {
        Transform tr = getObject (attackPlanes, type);
        if (tr != null) {
            tr.GetComponent<AttackPlaneController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);
            return tr;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load("prefabs/attack planes/attack_plane_" + type));
        go.GetComponent<AttackPlaneController>().Init(type);
        go.GetComponent<AttackPlaneController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

        return go.transform;
    }


    public static GameObject createNewAttackPlane (int type) {
        GameObject newPlane = Instantiate(Resources.Load("prefabs/attack planes/attack_plane_" + type) as GameObject);
        newPlane.GetComponent<AttackPlaneController>().Init(type);
        return newPlane;
    }

    // rockets, new rockets
    static Transform        createRocketTransform = null;
	static GameObject 		createRocketGameObject;
	/// <summary>
	/// rockets has 3 slots, so type is limited to 0 to 2. The target transform and the other seven
	/// values go to Refresh unchanged.
	/// </summary>
	public static Transform createRocket(int type, Vector3 pos, float ang, Transform newTarget, float damage, float v0, float kShip, bool isNeedkShip, int horizontalDirection)
	{
		createRocketTransform 		= getObject(rockets, type);
		if (createRocketTransform != null) 
		{
			createRocketTransform.GetComponent<rocket_controller>().Refresh(pos, ang, newTarget, damage, v0, kShip, isNeedkShip, horizontalDirection);
			return createRocketTransform;
		}
        
		createRocketGameObject 	= (GameObject)Instantiate(Resources.Load("prefabs/rockets/rocket_" + type));
		createRocketGameObject.GetComponent<rocket_controller>().Init(type);
		createRocketGameObject.GetComponent<rocket_controller>().Refresh(pos, ang, newTarget, damage, v0, kShip, isNeedkShip, horizontalDirection);

		return createRocketGameObject.transform;
	}


	// newRocket
	public static GameObject createNewRocket(int type)
	{		
		GameObject 				_object_ 	= (GameObject)Instantiate(Resources.Load("prefabs/rockets/rocket_" + type));
		_object_.GetComponent<rocket_controller>().Init(type);

		return _object_;
	}


	// flash, new flash
	public static Transform createFlash(int type, 
		Transform from, 
		Transform to, 
		Transform tower, 
		Transform flashPrev, 
		float damage, 
		float vFire, 
		float maxDist,
		int chainNum, 
        float kShip, 
        bool isNeedkShip) {
		// The flash pool was created with one slot, so only type 0 falls inside the pool's range.
		Transform tr = getObject(flashTransform, type);
		if (tr != null){
            tr.GetComponent<flash_bullet>().refresh(from, to, tower, flashPrev, damage, vFire, maxDist, chainNum, kShip, isNeedkShip);
            return tr;
		}

		GameObject 		newFlash 	= (GameObject)Instantiate(Resources.Load("prefabs/flash/flash_" + type));
		newFlash.GetComponent<flash_bullet>().init(type);
        newFlash.GetComponent<flash_bullet>().refresh(from, to, tower, flashPrev, damage, vFire, maxDist, chainNum, kShip, isNeedkShip);

		return newFlash.transform;
	}

	public static GameObject createNewFlash(int type) {
		GameObject 		newFlash 	= (GameObject)Instantiate(Resources.Load("prefabs/flash/flash_" + type));
		newFlash.GetComponent<flash_bullet>().init(type);
		return newFlash;
	}


    // Trails
    static Transform            createTrailTransform = null;
    static GameObject           createTrailGameObject;
    public static List<int>     trailCurrentId;
    /// <summary>
    /// Uses getObjectFast, which starts its search at the slot's cursor instead of at child 0.
    /// </summary>
    public static Transform createTrail(int type, Vector3 pos, float ang)
    {
        createTrailTransform = getObjectFast(trails, type);
        if (createTrailTransform != null){
            createTrailTransform.GetComponent<trail_life>().refresh(pos, ang);
            return createTrailTransform;
        }

        createTrailGameObject      = (GameObject)Instantiate(Resources.Load("prefabs/trails/trail_" + type));
        createTrailGameObject.GetComponent<trail_life>().init(type);
        createTrailGameObject.GetComponent<trail_life>().refresh(pos, ang);

        return createTrailGameObject.transform;
    }


    // createTrail with color
    public static Transform createTrail(int type, Vector3 pos, Color color, float time){

        // Same lookup as the angle overload, but Refresh receives a colour and a time instead of
        // an angle.
        createTrailTransform = getObjectFast(trails, type);
        if (createTrailTransform != null){
            createTrailTransform.GetComponent<trail_life>().refresh(pos, color, time);
            return createTrailTransform;
        }

        createTrailGameObject      = (GameObject)Instantiate(Resources.Load("prefabs/trails/trail_" + type));
        createTrailGameObject.GetComponent<trail_life>().init(type);
        createTrailGameObject.GetComponent<trail_life>().refresh(pos, color, time);

        return createTrailGameObject.transform;
    }


    public static GameObject createNewTrail (int type) {
        GameObject       _object_ 	= (GameObject)Instantiate(Resources.Load("prefabs/trails/trail_" + type));
        _object_.GetComponent<trail_life>().init(type);
        return _object_;
    }


    // enemies
    static Transform        createEnemyTransform = null;
	static GameObject 		createEnemyGameObject;
	public static Transform createEnemy(int type,  // тип (в какие мс попадает)
		int subType,
		float 	lives,
		float 	speed,
		int 	price,
		int 	numRoad)
	{
		// Type picks the pool: 0 is tanks, 1 is planes, and any other value is ships. subType is
		// the slot inside it, so subType must be below 20, 12 or 9 respectively.
		if (type == 0) {
			createEnemyTransform 		= getObject (tanks, subType);
		} else if (type == 1) {
            createEnemyTransform        = getObject (planes, subType);
		} else {
			createEnemyTransform 		= getObject (ships, subType);
		}


		if (createEnemyTransform != null) 
		{
			createEnemyTransform.GetComponent<enemies_controller>().refresh(numRoad, lives, speed, price);
			return createEnemyTransform;
		}

		// The prefab folder follows the same three-way choice, so a reused instance and a new one
		// come from the same category.
		if (type == 0) {
			createEnemyGameObject 		= (GameObject)Instantiate(Resources.Load("prefabs/tanks/tank_" + subType));
		} else if (type == 1) {
            createEnemyGameObject       = (GameObject)Instantiate(Resources.Load("prefabs/planes/plane_" + subType));
		} else {
			createEnemyGameObject 		= (GameObject)Instantiate(Resources.Load("prefabs/ships/ship_" + subType));
		}

        createEnemyGameObject.GetComponent<enemies_controller>().init(subType);
		createEnemyGameObject.GetComponent<enemies_controller>().refresh(numRoad, lives, speed, price);

		return createEnemyGameObject.transform;
	}

	// newEnemy
	public static GameObject createNewEnemy(int type,
		int subType)
	{		
		GameObject 				_object_;
		// Same mapping as createEnemy: 0 is tanks, 1 is planes, and everything else is ships.
		if (type == 0) {
			_object_ 		= (GameObject)Instantiate(Resources.Load("prefabs/tanks/tank_" + subType));
		} else if (type == 1) {
            _object_        = (GameObject)Instantiate(Resources.Load("prefabs/planes/plane_" + subType));
		} else {
			_object_ 		= (GameObject)Instantiate(Resources.Load("prefabs/ships/ship_" + subType));
		}

        _object_.GetComponent<enemies_controller>().init(subType);

		return _object_;
	}
		


	//get
    static Transform        getChildGetObjectTransform_0;
    static Transform        returnChildGetObjectTransform_0;
        /// <summary>
        /// Returns the first child of slot idChild whose own active flag is off. activeSelf ignores
        /// parents, so only objects deactivated themselves count as free. Returns null when the
        /// slot is empty or every child is active, and that null makes the callers instantiate. An
        /// idChild at or past the slot count makes GetChild throw.
        /// </summary>
        public static Transform getObject(Transform transform, int idChild)
	{
        getChildGetObjectTransform_0				= transform.GetChild(idChild);
        for (int i 								= 0; i < getChildGetObjectTransform_0.childCount; i++)
        {
            returnChildGetObjectTransform_0            = getChildGetObjectTransform_0.GetChild(i);
            if (returnChildGetObjectTransform_0.gameObject.activeSelf == false)
            {
                return returnChildGetObjectTransform_0;
            }
        }
		return null;
	}

    static Transform        getChildGetObjectFastTransform_0;
    static Transform        returnChildGetObjectFastTransform_0;
    /// <summary>
    /// Round-robin search that uses trailCurrentId[idChild] as its cursor, so the list must already
    /// hold an entry for that slot. On a hit the cursor grows by one, not to the hit index. With 6
    /// children, cursor 2, and children 2 and 3 active, child 4 is returned and the cursor becomes
    /// 3.
    /// </summary>
    public static Transform getObjectFast (Transform transform, int idChild) {
        getChildGetObjectFastTransform_0             = transform.GetChild (idChild);
        // After a hit on the last child the cursor can equal childCount, so it is reset to 0 here
        // before it is used as a start index.
        if (trailCurrentId[idChild] >= getChildGetObjectFastTransform_0.childCount) {
            trailCurrentId[idChild]				     = 0;
        }

        for (int i = trailCurrentId[idChild]; i < getChildGetObjectFastTransform_0.childCount; i++) {
            returnChildGetObjectFastTransform_0        = getChildGetObjectFastTransform_0.GetChild (i);
            if (returnChildGetObjectFastTransform_0.gameObject.activeSelf == false) {
                trailCurrentId[idChild]++;
                return returnChildGetObjectFastTransform_0;
            }
        }

        // Second pass over the children before the cursor, so every child is checked at most once
        // per call.
        for (int i = 0; i < trailCurrentId[idChild]; i++) {
            returnChildGetObjectFastTransform_0        = getChildGetObjectFastTransform_0.GetChild (i);
            if (returnChildGetObjectFastTransform_0.gameObject.activeSelf == false) {
                trailCurrentId[idChild]++;
                return returnChildGetObjectFastTransform_0;
            }
        }
        return null;
    }

    static Transform        getChildGetObjectTransform_1;
    static Transform        returnChildGetObjectTransform_1;
    public static Transform getObject(Transform transform, int idChildMin, int idChildMax)
	{
		// Random.Range(int, int) never returns idChildMax, so the slot is drawn from idChildMin to
		// idChildMax - 1, and equal bounds give idChildMin. Only this one slot is searched, so a
		// full slot returns null even when other slots in the range have free children.
		int 					next 						= UnityEngine.Random.Range(idChildMin, idChildMax);
        getChildGetObjectTransform_1				= transform.GetChild(next);
        for (int i 								= 0; i < getChildGetObjectTransform_1.childCount; i++)
        {
            returnChildGetObjectTransform_1            = getChildGetObjectTransform_1.GetChild(i);
            if (returnChildGetObjectTransform_1.gameObject.activeSelf == false)
            {
                return returnChildGetObjectTransform_1;
            }
        }
		return null;
	}
}
