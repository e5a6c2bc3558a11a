/*
 * Runs one placed defence tower. init parents and scales it and creates its overlays, and
 * setParameters then loads its stats. Each frame while the game plays, the tower either scans the
 * enemy lists held by plane_controller, ship_controller and tank_controller for a target, or turns
 * toward its current target and calls the overridable fire. setParameters precomputes which enemy
 * trails pass within range and the order to scan them. CountExpirience turns accumulated amounts
 * into stars, and each star adds a 5% damage or fire-rate step, recomputed from the base values
 * damage0 and vFire0; bonuses double these, and DeActivateBonus restores them from the same
 * formula. Clicks select the tower through one static tower_menu, and updateLevel, deleteTower and
 * the save methods pass its state to level_factory, interface_controller and PrefManager. init
 * must run before setParameters, because setParameters uses the cached transform, base angle and
 * overlay objects that init sets up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Virtual members such as fire, SetWarParametrsWithAbility, CreateInterface, searchTarget and the
/// stat getters are the points a derived tower can replace; fire is empty here, so this class alone
/// aims at targets but does not shoot.
/// </summary>
public class tower_controller : MonoBehaviour {

	/// <summary>
	/// Every tower is drawn at 90% size in x and y; CreateInterface and setupBound divide by
	/// TOWER_SCALE_VECTOR.x to cancel this for children that must keep their world size.
	/// </summary>
	public static float TOWER_SCALE = 0.9f;
	public static Vector3 TOWER_SCALE_VECTOR = new Vector3(TOWER_SCALE, TOWER_SCALE, 1);

	/// <summary>
	/// In this class only Damage and Speed change stats, and All is handled only when deactivating.
	/// </summary>
	public enum Bonuses{Damage, Speed, All, Addition, Level};

	/// <summary>
	/// Growth factor of the experience needed per star: the threshold is COEFEXP to the power of
	/// starsCurrent times the table value, so with a table value of 100 the thresholds for 0, 1 and
	/// 2 stars are 100, 141 and about 198.8.
	/// </summary>
	public static float COEFEXP = 1.41f;

	/// <summary>
	/// Divisors that turn damage and fire rate into fractions in the get*Amount methods; a damage
	/// of 3000 reports 0.5, and values above these limits report more than 1.
	/// </summary>
	protected float maxSpeed = 10;
	protected float maxDamage = 6000;

	/// <summary>
	/// Click radius in world units, derived from the sprite in setupBound and used by
	/// OnMouseDownNoCollider.
	/// </summary>
	protected float rBoundTower;
	/// <summary>
	/// Cooldown until the next shot: timeShootUpdate lowers it by frame time while it is positive,
	/// and attackTarget calls fire only once it is at or below zero.
	/// </summary>
	protected float timeShoot;
	/// <summary>
	/// A null target makes Update search this frame; otherwise it attacks. targetGameObject and
	/// targetController are filled from it when a search picks one.
	/// </summary>
	protected Transform targetTransform;
	protected GameObject targetGameObject;
	protected enemies_controller targetController;

	/// <summary>
	/// setParameters doubles this for towers above level 0, and deleteTower refunds half of it.
	/// </summary>
	protected int price;
	protected float r;
	protected float damage;
	protected float vFire;
	protected float vBullet;

	/// <summary>
	/// Cached squares let the searches compare squared distances without square roots; the
	/// first-search radius is koefFirstSearch times r, so r = 100 gives 90 and a square of 8100.
	/// </summary>
	protected float sqR;
	protected float rFirstSearch;
	protected float sqRFirstSearch;
	protected float koefFirstSearch = 0.9f;

	/// <summary>
	/// Turn rate in degrees per second, passed to Quaternion.RotateTowards.
	/// </summary>
	protected float rotateSpeed = 240;

	/// <summary>
	/// Base damage and fire rate, captured after SetWarParametrsWithAbility; every XP and bonus
	/// recalculation starts from these, so bonuses never compound into the base.
	/// </summary>
	protected float damage0;
	protected float vFire0;

	/// <summary>
	/// Cached own Transform, set in init; all position and rotation work goes through it.
	/// </summary>
	protected Transform cashTransform;

	/// <summary>
	/// When set, setParameters builds airOrder and searchTarget scans planes before ships and road
	/// units; when clear, airOrder is not built and planes are never targeted.
	/// </summary>
	public bool isAirTypeTargetFind;

	protected int type;
	protected int level;
	private Transform bound;
	public Transform radius;
	public Sprite fullSprite;
	/// <summary>
	/// Shared by all towers and looked up by name only once, on the first init.
	/// </summary>
	private static tower_menu towerMenu;
	/// <summary>
	/// Set by setupRadius, so the range circle is scaled only on the first setParameters call on
	/// this object.
	/// </summary>
	private bool isSetupRadius;
	public List<GameObject> effects;

	public Transform towerBase;
	/// <summary>
	/// World z angle of the base, captured in init and reapplied every frame, so the base stays
	/// fixed while the tower body turns toward targets.
	/// </summary>
	protected float angTowerBase;

	/// <summary>
	/// maxStars is twice the number of levels of this tower type, and CountExpirience also caps
	/// stars at 2 * (level + 1).
	/// </summary>
	protected int starsCurrent;
	protected int maxStars;
	protected int levelXpDamage;
	protected int levelXpSpeed;
	protected float expirienceCurrent;
	protected float maxExpirience;
	/// <summary>
	/// Each XP step adds this percentage of the base value: with 3 damage steps, damage = damage0 *
	/// (1 + 5 * 3 / 100) = 1.15 * damage0.
	/// </summary>
	protected float percentIncreaseForOneXpUpdate = 5;
	public TowerInterfaceController towerInterface;
	public TowerInterfaceLevelUpSign towerInterfaceLevelUpSign;
	private Transform towerInterfaceTransform;
	private Transform towerInterfaceLevelUpSignTransform;
	/// <summary>
	/// Identity rotation written to the overlay transforms, so the overlays stay upright whatever
	/// the tower's rotation.
	/// </summary>
	public Quaternion zeroQuaterion = Quaternion.Euler(0, 0, 0);

	/// <summary>
	/// Forwarded to towerMenu.setTower on every selection.
	/// </summary>
	protected bool isOnlyDamageXpUpdate;

	/// <summary>
	/// Scan orders built by SearchOptimazeRoadOrder: x is a trail index into the matching enemy
	/// list, and y is a flag where 0 lets the search stop at that trail once it has a target.
	/// </summary>
	protected List<Vector2> roadOrder;
	protected List<Vector2> airOrder;
	protected List<Vector2> shipOrder;

	/// <summary>
	/// Per-level value passed into setParameters and written by both save methods.
	/// </summary>
	protected float kShip = 1;
	/// <summary>
	/// Which stat each new star improves through UpdateXpLevel: 0 damage, 1 fire rate, any other
	/// value neither.
	/// </summary>
	public int idAutoUpdate;

	/// <summary>
	/// Throttle for searchTarget: a full scan runs only when the counter equals rateCountSearch0,
	/// and the counter cycles 0, 1, 2, so a tower without a target scans on every third call,
	/// starting with the first.
	/// </summary>
	protected int rateCountSearch0 = 2;
	protected int rateCountSearch = 2;
	
	/// <summary>
	/// Builds the scan order for one enemy kind (0 road, 1 ship, 2 air) from the trail point lists.
	/// Trails are ranked by how close their nearest point comes to the tower, and trails with no
	/// point within r + 50 are left out, so searchTarget never looks at enemies on them.
	/// </summary>
	private void SearchOptimazeRoadOrder(int type, List<List<Vector2>> trail) {
		List<Vector2> carOrder = new List<Vector2>();
		switch(type) {
		// The new list is stored in the field before it is filled, so the additions below appear
		// in roadOrder, shipOrder or airOrder; any other type value leaves all three unchanged.
		case 0: roadOrder = carOrder; break;
		case 1: shipOrder = carOrder; break;
		case 2: airOrder = carOrder; break;
		}
		List<List<float>> carTrailSq = new List<List<float>>();

		// The 50-unit margin keeps trails that only just miss the range. Example: r = 100 gives
		// sqAddR = 22500; a point at (120, 0) relative to the tower passes both 150-unit box
		// checks and has distSq 14400, so it is kept.
		float addR = 50;
		float sqAddR = (r + addR) * (r + addR);
		for (int i = 0; i < trail.Count; i++) {
			carTrailSq.Add(new List<float>());
			for (int j = 0; j < trail[i].Count; j++) {
				Vector3 pos = trail[i][j];
				// Per-axis box tests reject far points before the squared distance is computed.
				if (Mathf.Abs(pos.x - cashTransform.position.x) < r + addR) {
					if (Mathf.Abs(pos.y - cashTransform.position.y) < r + addR) {
						float distSq = (cashTransform.position - pos).sqrMagnitude;
						if (distSq < sqAddR) {
							carTrailSq[i].Add(distSq);
						}
					}
				}
			}
		}

		// After sorting, element 0 of each list is that trail's nearest squared distance.
		for (int i = 0; i < carTrailSq.Count; i++) {
			carTrailSq[i].Sort();
		}

		List<Vector2> lastTank = new List<Vector2>(); // x - number trail y - distSq to tower
		for (int i = 0; i < carTrailSq.Count; i++) {
			// Trails with no point inside the margin add no entry, so they are absent from the
			// order.
			if (carTrailSq[i].Count > 0) {
				lastTank.Add(new Vector2(i, carTrailSq[i][0]));
			}
		}
		// Exchange sort, ascending by nearest distance, so the first entry is the trail that
		// passes closest to the tower.
		for (int i = 0; i < lastTank.Count - 1; i++) {
			for (int j = i + 1; j < lastTank.Count; j++) {
				if (lastTank[i].y > lastTank[j].y) {
					Vector2 temp = lastTank[i];
					lastTank[i] = lastTank[j];
					lastTank[j] = temp;
				}
			}
		}

		float priorityDist = 0;

		// A trail is flagged 1 when the integer gap between its nearest squared distance and the
		// next trail's is below priorityDist; the flag tells searchTarget to keep scanning later
		// trails after a hit. The last trail is always flagged 0.
		for (int j = 0; j < lastTank.Count; j++) {
			int carPriority = 0;
			if (j < lastTank.Count - 1) {	
				if((int)lastTank[j + 1].y - (int)lastTank[j].y < priorityDist) {
					carPriority = 1;
				}
			}
			carOrder.Add(new Vector2((int)lastTank[j].x, carPriority));
		}
	}

	/// <summary>
	/// Configures a tower that init has already placed: it copies stats, derives ranges and base
	/// values, applies stored stars and XP steps, resets bonuses, shows the object and builds the
	/// scan orders. It indexes level_loader.towerParametrs[type][level], so type and level must
	/// already be set.
	/// </summary>
	public virtual void setParameters(Quaternion rotation, Vector3 pos, float r, 
		float damage, float vFire, float vBullet, int price,
		int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip) {

		this.r = r;
		this.damage = damage;
		this.vFire = vFire; 
		this.vBullet = vBullet;
		this.price = price;
		sqR = r * r;
		rFirstSearch = r * koefFirstSearch;
		sqRFirstSearch = rFirstSearch * rFirstSearch;

		// Runs before the base values are taken, so whatever an override leaves in damage and
		// vFire becomes damage0 and vFire0.
		SetWarParametrsWithAbility();

		vFire0 = this.vFire;
		damage0 = this.damage;

		// Upgraded towers store double the price passed in, so the half refund in deleteTower
		// equals that price: 150 becomes 300 and refunds 150.
		if(level > 0) {
			this.price *= 2;
		}
			
		// z is forced to 0, so every tower sits on the same plane.
		cashTransform.position = new Vector3(pos.x, pos.y, 0);
		cashTransform.rotation = rotation;
		towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);

		// The overlay transforms are cached because InterfaceUpdate uses them every frame;
		// towerInterfaceLevelUpSign is used without its own null check, so it must exist whenever
		// towerInterface does.
		if (towerInterface != null) {
			towerInterfaceTransform = towerInterface.transform;
			towerInterfaceTransform.rotation = zeroQuaterion;
			towerInterfaceLevelUpSignTransform = towerInterfaceLevelUpSign.transform;
			towerInterfaceLevelUpSignTransform.rotation = zeroQuaterion;
		}
		// No cooldown after placement, so the first target can be shot at once.
		timeShoot = 0;
		if(!isSetupRadius) {
			setupRadius();
		}

		this.levelXpSpeed = levelXpSpeed;
		this.levelXpDamage = levelXpDamage;
		this.starsCurrent = starsCurrent;
		expirienceCurrent = expirience;
		// Threshold for the next star, from the stored star count; with 2 stars and a table value
		// of 100 it is 1.41^2 * 100 ≈ 198.8.
		maxExpirience = Mathf.Pow(COEFEXP, starsCurrent) * level_loader.towerParametrs[type][level].expirience;
		// Two stars per table level: a type with 4 levels allows up to 8.
		maxStars = 2 * level_loader.towerParametrs[type].Count;
		this.kShip = kShip;
		// Stored XP steps are applied on top of the new base, so a tower rebuilt by updateLevel
		// keeps its earned percentage on the next level's stats.
		this.damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f);
		this.vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100.0f);
		if (towerInterface != null) {
			towerInterface.SetMaxParametrs(maxStars, maxExpirience);
			towerInterface.SetCurrentParametrs(starsCurrent, expirience, true);
		}

		// Recomputes both stats from base and XP steps, which also clears any doubled value left
		// on a reused object.
		DeActivateBonus(Bonuses.All);

		gameObject.SetActive(true);
		// Sets the range indicator's animator flag back to false; updateLevel and deleteTower set
		// it to true when a tower is replaced or removed.
		radius.parent.GetComponent<Animator>().SetBool("show", false);

		// Orders are rebuilt from the new position, so this must come after the position is
		// assigned above.
		SearchOptimazeRoadOrder(0, trail_make.coordinateRoadTrail);
		SearchOptimazeRoadOrder(1, trail_make.coordinateShipTrail);
		if(isAirTypeTargetFind) {
			SearchOptimazeRoadOrder(2, trail_make.coordinateAirTrail);
		}

		// A type 7 tower at level 4 calls GPSManager.OpenAtom each time it is configured.
		if(type == 7 && level == 4) {
			GPSManager.OpenAtom();
		}

		// From stage index 2 on, placing a type 1 or type 3 tower shows one hint only once: every
		// child of the TextMessage panel is hidden, the chosen child is shown, and a PrefManager
		// flag stops it from appearing again.
		if(PreLoadSceneController.idLevel >= 2) {
			if(type == 1) {
				if(!PrefManager.HasPref(PrefManager.AdviceGameAir_Rocket)) {
					GameObject carAdviceEnemy = GameObject.Find("Interface Camera/Canvas/Panel_up/TextMessage").transform.Find("PlayerMaxLevel").gameObject;
					carAdviceEnemy.transform.parent.gameObject.SetActive(false);
					for(int i = 0; i < carAdviceEnemy.transform.parent.childCount; i++) {
						carAdviceEnemy.transform.parent.GetChild(i).gameObject.SetActive(false);
					}
					carAdviceEnemy.SetActive(true);
					carAdviceEnemy.transform.parent.gameObject.SetActive(true);
					PrefManager.SetPref(PrefManager.AdviceGameAir_Rocket, 1);
				}
			} else if(type == 3) {
				if(!PrefManager.HasPref(PrefManager.AdviceGameAir_Sniper)) {
					GameObject carAdviceEnemy = GameObject.Find("Interface Camera/Canvas/Panel_up/TextMessage").transform.Find("NotMoney").gameObject;
					carAdviceEnemy.transform.parent.gameObject.SetActive(false);
					for(int i = 0; i < carAdviceEnemy.transform.parent.childCount; i++) {
						carAdviceEnemy.transform.parent.GetChild(i).gameObject.SetActive(false);
					}
					carAdviceEnemy.SetActive(true);
					carAdviceEnemy.transform.parent.gameObject.SetActive(true);
					PrefManager.SetPref(PrefManager.AdviceGameAir_Sniper, 1);
				}
			}
		}
	}

	protected virtual void SetWarParametrsWithAbility() {

	}

	/// <summary>
	/// First step of a tower's life: caches the transform, files the object under
	/// level_factory.towers by type and then level, applies the 90% scale, records type and level,
	/// adds a range-circle child, sizes the click bound and creates the overlays.
	/// </summary>
	public virtual void init(int type, int level) {
		cashTransform = transform;
		cashTransform.parent = level_factory.towers.GetChild(type).GetChild(level);
		cashTransform.localScale = TOWER_SCALE_VECTOR;
		timeShoot = 0;

		this.type = type;
		this.level = level;
		// The instance is named radius so that setupRadius can find it with Find("radius").
		GameObject carRadius = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/radius"));
		carRadius.transform.SetParent(cashTransform);
		carRadius.transform.position = new Vector3(cashTransform.position.x, cashTransform.position.y, carRadius.transform.position.z);
		carRadius.name = "radius";
		setupBound();
		if(towerMenu == null) {
			towerMenu = GameObject.Find("Tower_menu").GetComponent<tower_menu>();
		}
		// Read after parenting, so it is the base's world angle at that point.
		angTowerBase = towerBase.eulerAngles.z;

		CreateInterface();
	}

	/// <summary>
	/// Instantiates the stats overlay and the level-up sign as children centred on the tower and
	/// keeps their prefab z. Their local scale is 1 / 0.9 ≈ 1.111, which times the tower's 0.9
	/// gives a world scale of 1.
	/// </summary>
	protected virtual void CreateInterface() {
		GameObject carTowerInterface = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/Tower Interface v2"));
		towerInterface = carTowerInterface.GetComponent<TowerInterfaceController>();
		carTowerInterface.transform.parent = cashTransform;
		carTowerInterface.transform.localPosition = new Vector3(0, 0, carTowerInterface.transform.position.z);
		float carTowerScalealer = 1 / TOWER_SCALE_VECTOR.x;
		carTowerInterface.transform.localScale = new Vector3(carTowerScalealer, carTowerScalealer, 1);	
		GameObject carTowerInterfaceLevelUpSign = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/Tower Interface LevelUp Sign"));
		towerInterfaceLevelUpSign = carTowerInterfaceLevelUpSign.GetComponent<TowerInterfaceLevelUpSign>();
		towerInterfaceLevelUpSign.transform.parent = cashTransform;
		towerInterfaceLevelUpSign.transform.localPosition = new Vector3(0, 0, carTowerInterfaceLevelUpSign.transform.position.z);
		carTowerScalealer = 1 / TOWER_SCALE_VECTOR.x;
		towerInterfaceLevelUpSign.transform.localScale = new Vector3(carTowerScalealer, carTowerScalealer, 1);
	}

	/// <summary>
	/// Searching, attacking, the cooldown and overlay levelling run only while GameParametrs.ISPLAY
	/// is true; click polling runs even when play is off.
	/// </summary>
	protected virtual void Update() {
		if (GameParametrs.ISPLAY) {
			if (targetTransform == null) {
				searchTarget();
			} else {
				attackTarget();
			}
			timeShootUpdate();
			InterfaceUpdate();
		}
		OnMouseDownNoCollider();
	}

	/// <summary>
	/// Undoes the rotation that the base and overlays inherit from the turning tower body.
	/// </summary>
	protected void InterfaceUpdate() {
		towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);
		if (towerInterface != null) {
			towerInterfaceTransform.rotation = zeroQuaterion;
			towerInterfaceLevelUpSignTransform.rotation = zeroQuaterion;
		}
	}

	/// <summary>
	/// Adds the amount to experience only while the tower is below every star cap: 16, maxStars and
	/// 2 * (level + 1), so a level 0 tower stops at 2 stars and a level 2 tower at no more than 6.
	/// Crossing the threshold resets experience to 0 and drops any excess, adds a star, raises the
	/// threshold by COEFEXP and applies one XP step chosen by idAutoUpdate.
	/// </summary>
	public virtual void CountExpirience (float damage) {
		if (starsCurrent < 16 && starsCurrent < maxStars && starsCurrent < 2 * (level + 1)) {
			expirienceCurrent += damage;
			// Strictly greater: with a threshold of 100, reaching exactly 100 does not yet award
			// the star.
			if (expirienceCurrent >  maxExpirience) {
				expirienceCurrent = 0;
				if (starsCurrent < maxStars) {
					starsCurrent++;
					maxExpirience = Mathf.Pow(COEFEXP, starsCurrent) * level_loader.towerParametrs[type][level].expirience;
					if (towerInterface != null) {
						towerInterface.SetMaxParametrs(maxStars, maxExpirience);
					}

					UpdateXpLevel(idAutoUpdate);
					// The first star ever earned also shows a one-time hint, with the same
					// hide-all-then-show-one pattern as setParameters.
					if(!PrefManager.HasPref(PrefManager.AdviceGameXP)) {
						GameObject carAdviceEnemy = GameObject.Find("Interface Camera/Canvas/Panel_up/TextMessage").transform.Find("TowerSpeedLevel").gameObject;
						carAdviceEnemy.transform.parent.gameObject.SetActive(false);
						for(int i = 0; i < carAdviceEnemy.transform.parent.childCount; i++) {
							carAdviceEnemy.transform.parent.GetChild(i).gameObject.SetActive(false);
						}
						carAdviceEnemy.SetActive(true);
						carAdviceEnemy.transform.parent.gameObject.SetActive(true);
						PrefManager.SetPref(PrefManager.AdviceGameXP, 1);
					}
				}
			}
			// Runs on every counted call below the caps and refreshes the overlay even when no
			// star was gained; it passes false where setParameters passes true.
			if (towerInterface != null) {
				towerInterface.SetCurrentParametrs(starsCurrent, expirienceCurrent, false);
			}
		}
	}

	/// <summary>
	/// The timer is lowered only while positive, so it can end slightly below zero but does not
	/// keep falling while idle.
	/// </summary>
	protected virtual void timeShootUpdate() {
		if (timeShoot > 0) {
			timeShoot -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Picks a target in a fixed kind order: planes first if isAirTypeTargetFind, then ships, then
	/// road units, moving to the next kind only if none was found. For each trail in that kind's
	/// order it first tries enemies within 0.9 r and, only if that finds nothing, within the full
	/// r. Among candidates it keeps the one that needs the smallest turn from the tower's current
	/// facing, not the nearest.
	/// </summary>
	protected virtual void searchTarget() {
		if(this.type != 7) { // Атом - избирательное поражение

			float distSearch;
			float angSearch;

			if (rateCountSearch0 == rateCountSearch) {
				float minSearch;
				float minAngSearch;
				float tankAng;
				float towerAng;
				Transform currentSearchTransform;
				if (isAirTypeTargetFind) {
					// minSearch is a fixed distance limit that is never lowered as candidates are
					// found, and minAngSearch starts at 361 so the first candidate in range always
					// wins.
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < airOrder.Count; j++) {
						// Enemies are visited from the last index down; with equal angles the
						// strict comparison keeps the one met first, the higher index.
						for (int i = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count-1; i >=0; i--) {
							if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][i] != null) {
								currentSearchTransform = plane_controller.currentRoadPlanes[(int)airOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										if (distSearch < minSearch) {
											// Turn needed: both angles are brought into 0..360 and
											// their difference is folded into 0..180. Example: an
											// enemy at 350 degrees with the tower facing 10 gives
											// 340, folded to 20.
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												// Planes and road units clear isNeedkShip and ships
												// set it, so the flag always describes the current
												// target's kind.
												isNeedkShip = false;
											}
										}
									}
								}
							}
						}
						// The full-range pass runs only when the closer ring on this trail
						// produced nothing, and its angle minimum restarts at 361.
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count-1; i >=0; i--) {
								if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][i] != null) {
									currentSearchTransform = plane_controller.currentRoadPlanes[(int)airOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = false;
												}
											}
										}
									}
								}
							}
						}
						// A trail flagged 0 ends the scan once a target exists; after a flagged
						// trail, later trails can still replace the pick in their 0.9 r pass if
						// they offer a smaller turn.
						if (airOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				// Ships are scanned only if no plane was chosen, with the same two-ring logic.
				if (targetTransform == null) {
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < shipOrder.Count; j++) {
						for (int i = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count-1; i >=0; i--) {
							if (ship_controller.currentRoadShips[(int)shipOrder[j].x][i] != null) {
								currentSearchTransform = ship_controller.currentRoadShips[(int)shipOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										if (distSearch < minSearch) {
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												isNeedkShip = true;
											}
										}
									}
								}
							}
						}
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count-1; i >=0; i--) {
								if (ship_controller.currentRoadShips[(int)shipOrder[j].x][i] != null) {
									currentSearchTransform = ship_controller.currentRoadShips[(int)shipOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = true;
												}
											}
										}
									}
								}
							}
						}
						if (shipOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				// Road units come last and are reached only when neither planes nor ships gave a
				// target.
				if (targetTransform == null) {
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < roadOrder.Count; j++) {
						for (int i = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count-1; i >=0; i--) {
							if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][i] != null) {
								currentSearchTransform = tank_controller.currentRoadTanks[(int)roadOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										if (distSearch < minSearch) {
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												isNeedkShip = false;
											}
										}
									}
								}
							}
						}
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count-1; i >=0; i--) {
								if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][i] != null) {
									currentSearchTransform = tank_controller.currentRoadTanks[(int)roadOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = false;
												}
											}
										}
									}
								}
							}
						}
						if (roadOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				// The game object and enemies_controller are cached once per new target, so
				// attackTarget can check activeSelf every frame.
				if (targetTransform != null) {
					targetGameObject = targetTransform.gameObject;
					targetController = targetTransform.GetComponent<enemies_controller>();
				}
			}
			rateCountSearch++;
			if (rateCountSearch > rateCountSearch0) {
				rateCountSearch = 0;
			}
		} else {
			// Same search with an extra lower bound: enemies closer than
			// tower7_controller.unRadiusValue are skipped, so candidates lie in a ring. With
			// unRadiusValue 30 the bound is 900, and an enemy 20 units away (400) is ignored.
			float unRadiusSq = tower7_controller.unRadiusValue * tower7_controller.unRadiusValue;
			float distSearch;
			float angSearch;
			if (rateCountSearch0 == rateCountSearch) {

				float minSearch;
				float minAngSearch;
				float tankAng;
				float towerAng;
				Transform currentSearchTransform;
				if (isAirTypeTargetFind) {
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < airOrder.Count; j++) {
						for (int i = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count-1; i >=0; i--) {
							if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][i] != null) {
								currentSearchTransform = plane_controller.currentRoadPlanes[(int)airOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										// Both limits are strict: an enemy exactly on the inner
										// radius is not taken.
										if (distSearch < minSearch && distSearch > unRadiusSq) {
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												isNeedkShip = false;
											}
										}
									}
								}
							}
						}
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = plane_controller.currentRoadPlanes[(int)airOrder[j].x].Count-1; i >=0; i--) {
								if (plane_controller.currentRoadPlanes[(int)airOrder[j].x][i] != null) {
									currentSearchTransform = plane_controller.currentRoadPlanes[(int)airOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch && distSearch > unRadiusSq) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = false;
												}
											}
										}
									}
								}
							}
						}
						if (airOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				if (targetTransform == null) {
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < shipOrder.Count; j++) {
						for (int i = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count-1; i >=0; i--) {
							if (ship_controller.currentRoadShips[(int)shipOrder[j].x][i] != null) {
								currentSearchTransform = ship_controller.currentRoadShips[(int)shipOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										if (distSearch < minSearch && distSearch > unRadiusSq) {
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												isNeedkShip = true;
											}
										}
									}
								}
							}
						}
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = ship_controller.currentRoadShips[(int)shipOrder[j].x].Count-1; i >=0; i--) {
								if (ship_controller.currentRoadShips[(int)shipOrder[j].x][i] != null) {
									currentSearchTransform = ship_controller.currentRoadShips[(int)shipOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch && distSearch > unRadiusSq) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = true;
												}
											}
										}
									}
								}
							}
						}
						if (shipOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				if (targetTransform == null) {
					minSearch = sqRFirstSearch;
					minAngSearch = 361;
					for (int j = 0; j < roadOrder.Count; j++) {
						for (int i = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count-1; i >=0; i--) {
							if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][i] != null) {
								currentSearchTransform = tank_controller.currentRoadTanks[(int)roadOrder[j].x][i];
								if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < rFirstSearch) {
									if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < rFirstSearch) {
										distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
										if (distSearch < minSearch && distSearch > unRadiusSq) {
											tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
												currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
											if (tankAng < 0) tankAng += 360;
											towerAng = cashTransform.eulerAngles.z;
											if (towerAng < 0) towerAng += 360;
											angSearch = tankAng - towerAng;
											if (angSearch < 0) angSearch += 360;
											if (angSearch > 180) angSearch = 360 - angSearch;
											if (angSearch < minAngSearch) {
												minAngSearch = angSearch;
												targetTransform = currentSearchTransform;
												isNeedkShip = false;
											}
										}
									}
								}
							}
						}
						if (targetTransform == null) {
							minSearch = sqR;
							minAngSearch = 361;
							for (int i = tank_controller.currentRoadTanks[(int)roadOrder[j].x].Count-1; i >=0; i--) {
								if (tank_controller.currentRoadTanks[(int)roadOrder[j].x][i] != null) {
									currentSearchTransform = tank_controller.currentRoadTanks[(int)roadOrder[j].x][i];
									if (Mathf.Abs(currentSearchTransform.position.x - cashTransform.position.x) < r) {
										if (Mathf.Abs(currentSearchTransform.position.y - cashTransform.position.y) < r) {
											distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
											if (distSearch < minSearch && distSearch > unRadiusSq) {
												tankAng = Mathf.Atan2(currentSearchTransform.position.y - cashTransform.position.y,
													currentSearchTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
												if (tankAng < 0) tankAng += 360;
												towerAng = cashTransform.eulerAngles.z;
												if (towerAng < 0) towerAng += 360;
												angSearch = tankAng - towerAng;
												if (angSearch < 0) angSearch += 360;
												if (angSearch > 180) angSearch = 360 - angSearch;
												if (angSearch < minAngSearch) {
													minAngSearch = angSearch;
													targetTransform = currentSearchTransform;
													isNeedkShip = false;
												}
											}
										}
									}
								}
							}
						}
						if (roadOrder[j].y == 0 && targetTransform != null) {
							break;
						}
					}
				}
				if (targetTransform != null) {
					targetGameObject = targetTransform.gameObject;
					targetController = targetTransform.GetComponent<enemies_controller>();
				}
			}
			rateCountSearch++;
			if (rateCountSearch > rateCountSearch0) {
				rateCountSearch = 0;
			}

		}
	}

	/// <summary>
	/// Angle in degrees, 0..360, from the tower to its target, recomputed on each attack frame.
	/// </summary>
	float angAttackTarget;
	/// <summary>
	/// Drops the target once it is beyond r or its object is inactive, so the next frame searches
	/// again; otherwise the tower turns toward the target and fires when ready.
	/// </summary>
	protected virtual void attackTarget() {
		// Release uses sqR, not the 0.9 r search ring, so a target picked near the edge is kept
		// until it leaves the full range.
		if ((cashTransform.position - targetTransform.position).sqrMagnitude > sqR || !targetGameObject.activeSelf) {
			targetTransform = null;
		} else {
			angAttackTarget = Mathf.Atan2(targetTransform.position.y - cashTransform.position.y,
				targetTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
			if (angAttackTarget < 0) angAttackTarget += 360;
			// More than 3 degrees off, the tower turns at rotateSpeed: at 240 degrees per second
			// and a 0.02 s frame that is at most 4.8 degrees. Within 3 degrees the rotation snaps
			// exactly onto the target.
			if(Mathf.Abs(cashTransform.eulerAngles.z - angAttackTarget) > 3) {
				cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, angAttackTarget), rotateSpeed * Time.deltaTime);
			} else {
				cashTransform.rotation = Quaternion.Euler(0, 0, angAttackTarget);
			}

			// Fires only when the cooldown has run out and the facing is within 2 degrees; fire is
			// empty here, so the shot itself and any reset of timeShoot belong to overriding code.
			if(timeShoot <= 0) {
				if(Mathf.Abs(cashTransform.eulerAngles.z - angAttackTarget) < 2) {
					fire();
				}
			}
		}
	}

	protected virtual void fire() {
	}

	/// <summary>
	/// Derives the click radius from the child sprite: the larger horizontal distance from the
	/// pivot to a sprite edge, in world units, scaled by 0.9. Example: width 2 units with the pivot
	/// 0.5 unit from the left gives 2 &gt; 1, so 2 - 0.5 = 1.5, which becomes 1.35 after scaling.
	/// </summary>
	private void setupBound() {
		fullSprite = cashTransform.Find ("sprite").GetComponent<SpriteRenderer> ().sprite;
		bound = cashTransform.Find("bound");

		if ((fullSprite.bounds.size.x) > 2 * fullSprite.pivot.x / fullSprite.pixelsPerUnit) {
			rBoundTower = (fullSprite.bounds.size.x) - fullSprite.pivot.x / fullSprite.pixelsPerUnit;
		} else {
			rBoundTower = fullSprite.pivot.x / fullSprite.pixelsPerUnit;
		}
		rBoundTower *= TOWER_SCALE_VECTOR.x;
		// Sizes the bound sprite to a world diameter of 2.1 times rBoundTower, divided by 0.9
		// because it is a child of the scaled tower. With rBoundTower 1.35 and a 1-unit bound
		// sprite: 1.05 * 1.35 / 1 * 2 / 0.9 = 3.15.
		float scale = (1.05f * rBoundTower) / (bound.GetComponent<SpriteRenderer> ().sprite.bounds.size.x) * 2 / TOWER_SCALE_VECTOR.x;
		bound.localScale = new Vector3 (scale, scale, 1);
	}

	/// <summary>
	/// Finds the range circle inside the radius child and scales it to a diameter of 2r sprite
	/// widths: r = 100 and a 4-unit sprite give a scale of 50. Only type 7 shows the inner circle,
	/// sized from tower7_controller.unRadiusValue; other types hide it.
	/// </summary>
	private void setupRadius() {
		radius = cashTransform.Find ("radius").Find ("radius");
		radius.gameObject.SetActive (true);
		Sprite radiusSprite = radius.GetComponent<SpriteRenderer> ().sprite;
		float radiusScale = r / radiusSprite.bounds.size.x * 2;
		radius.localScale = new Vector3 (radiusScale, radiusScale, 1);
		isSetupRadius = true;
		Transform unRadius = cashTransform.Find("radius").Find("unRadius");
		if (this.type == 7) {
			unRadius.gameObject.SetActive(true);
			unRadius.gameObject.SetActive(true);
			Sprite unRadiusSprite = unRadius.GetComponent<SpriteRenderer>().sprite;
			float unRadiusScale = tower7_controller.unRadiusValue / unRadiusSprite.bounds.size.x * 2 * 408 / 290;
			unRadius.localScale = new Vector3(unRadiusScale, unRadiusScale, 1);
		} else {
			unRadius.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// True when searchTarget's chosen target came from the ship lists; it is protected, so derived
	/// towers can read it alongside kShip.
	/// </summary>
	protected bool isNeedkShip = false; 

	/// <summary>
	/// Shows or hides the click-area circle sized in setupBound.
	/// </summary>
	public void visibleBound (bool visible) {
		bound.gameObject.SetActive (visible);
	}

	public int GetLevelXpCurrentStar() {
		return starsCurrent;
	}

	public int GetLevelXpDamage() {
		return levelXpDamage;
	}

	public int GetLevelXpSpeed() {
		return levelXpSpeed;
	}

	public float getBoundR() {
		return rBoundTower;
	}

	public float GetR() {
		return r;
	}

	public float GetSqR() {
		return sqR;
	}

	public int getPrice() {
		return price;
	}

	public int getLevel() {
		return level;
	}

	/// <summary>
	/// Progress through this type's levels as a fraction: with 4 levels, level 2 gives 2 / 3 ≈
	/// 0.67.
	/// </summary>
	public virtual float getLevelAmount() {
		return (float)level / (float)(level_loader.towerParametrs[type].Count - 1);
	}

	/// <summary>
	/// Current stats, including XP steps and active bonuses, as fractions of maxDamage and
	/// maxSpeed.
	/// </summary>
	public virtual float getDamageAmount() {
		return damage / maxDamage;
	}
	
	public virtual float getSpeedAmount() {
		return vFire / maxSpeed;
	}

	/// <summary>
	/// Base values only, without XP steps or bonuses.
	/// </summary>
	public virtual float getDamage0Amount() {
		return damage0 / maxDamage;
	}
	
	public virtual float getSpeed0Amount() {
		return vFire0 / maxSpeed;
	}

	/// <summary>
	/// Fraction for the next level, or 0 when the tower is already at its type's last level.
	/// </summary>
	public virtual float getLevelUpdateAmount() {
		if(level + 1 < level_loader.towerParametrs[type].Count) {
			return (float)(level + 1) / (float)(level_loader.towerParametrs[type].Count - 1);
		}
		return 0;
	}

	/// <summary>
	/// Next level's table damage with this tower's current damage steps applied, matching what
	/// setParameters computes after updateLevel, or 0 at the last level. Example: table damage 600
	/// with 2 steps gives 600 * 1.1 / 6000 = 0.11.
	/// </summary>
	public virtual float getDamageUpdateAmount() {
		if(level + 1 < level_loader.towerParametrs[type].Count) {
			return level_loader.towerParametrs[type][level + 1].damage * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f) / maxDamage;
		}
		return 0;
	}

	/// <summary>
	/// The same for fire rate, using the speed steps.
	/// </summary>
	public virtual float getSpeedUpdateAmount() {
		if(level + 1 < level_loader.towerParametrs[type].Count) {
			return level_loader.towerParametrs[type][level + 1].vFire * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100.0f) / maxSpeed;
		}
		return 0;
	}
	
	/// <summary>
	/// Next level's table price, or 0 at the last level; updateLevel charges this amount.
	/// </summary>
	public virtual int getUpdatePrice() {
		if(level_loader.towerParametrs[type].Count > level + 1) {
			return level_loader.towerParametrs[type][level + 1].price;
		}
		return 0;
	}

	/// <summary>
	/// Click selection without a collider, polled from Update: on a left-button press with no menu
	/// open, time not paused and no gun icon or special bonus active, a click within rBoundTower of
	/// the tower selects it.
	/// </summary>
	protected void OnMouseDownNoCollider () {
		if (!game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && Time.timeScale != 0 && !GunIcoController2_0.isSomeIcoActive && !SpecialBonusButton.isSomeBonusActive
				&& Input.GetMouseButtonDown(0)) {
			Vector3 mousePosNoCollider = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// While the tower menu's animator shows it, clicks to the right of 30% of the viewport
			// width are not treated as tower clicks.
			if (!(towerMenu.GetComponentInParent<Animator> ().GetBool ("show") && Camera.main.WorldToViewportPoint(mousePosNoCollider).x > 0.3f)) {
				// Per-axis box tests reject far clicks before the exact circle test.
				if (Mathf.Abs (cashTransform.position.y - mousePosNoCollider.y) < rBoundTower) {
					if (Mathf.Abs (cashTransform.position.x - mousePosNoCollider.x) < rBoundTower) {
						if (Vector2.Distance (new Vector2 (cashTransform.position.x, cashTransform.position.y), new Vector2 (mousePosNoCollider.x, mousePosNoCollider.y)) <= rBoundTower) {
							if (towerInterface != null) {
								// The overlay opens only when a different tower was selected, but
								// setTower is called on every hit.
								if (towerMenu.tower != this) {
									towerInterface.Open ();
								}
							}
							towerMenu.setTower (this, isOnlyDamageXpUpdate);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unity's collider click callback: the same selection with fewer guards, namely no icon, bonus
	/// or viewport check.
	/// </summary>
	void OnMouseDown () {
		if (!game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && Time.timeScale != 0) {
			if (towerInterface != null) {
				if (towerMenu.tower != this) {
					towerInterface.Open ();
				}
			}
			towerMenu.setTower (this, isOnlyDamageXpUpdate);
		}
	}

	/// <summary>
	/// Called on the replacement tower right after updateLevel so the menu moves to the upgraded
	/// tower; the overlay opens without its animation.
	/// </summary>
	public void CallTowerMenuAfterUpdate() {
		if (!game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && Time.timeScale != 0) {
			towerMenu.setTower(this, isOnlyDamageXpUpdate);
			if (towerInterface != null) {
				towerInterface.OpenNoAnimation();
			}
		}
	}

	/// <summary>
	/// One XP step: 0 raises damage and 1 raises fire rate, each recomputed from the base so every
	/// step adds 5% of it without compounding; the fourth damage step gives 1.20 * damage0.
	/// Recomputing also removes any active doubling on that stat.
	/// </summary>
	public void UpdateXpLevel (int bonus) {
		switch (bonus) {
		case 0: levelXpDamage++; 
				damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f); 
					break;
		case 1: levelXpSpeed++; 
				vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100.0f); 
					break;
		}
	}

	/// <summary>
	/// Upgrade by replacement: when a next level exists and money covers getUpdatePrice, the price
	/// is deducted, this tower and its overlay are hidden, and level_factory.createTower builds the
	/// next-level tower at the same position and rotation with the next level's table stats plus
	/// this tower's stars, XP steps and experience. Nothing happens when money is short or the
	/// tower is at its last level.
	/// </summary>
	public void updateLevel() {
		if (level + 1 < level_loader.towerParametrs[type].Count) {
			if (interface_controller.money >= getUpdatePrice()) {
				interface_controller.setMoney(interface_controller.money - getUpdatePrice());
				radius.parent.GetComponent<Animator>().SetBool("show", true);
				if (towerInterface != null) {
					towerInterface.gameObject.SetActive(false);
				}
				gameObject.SetActive(false);
				Transform carTower = level_factory.createTower(
					type, 
					level + 1, 
					cashTransform.rotation, 
					cashTransform.position, 
					level_loader.towerParametrs[type][level + 1].radius, 
					level_loader.towerParametrs[type][level + 1].damage, 
					level_loader.towerParametrs[type][level + 1].vFire, 
					level_loader.towerParametrs[type][level + 1].vBullet, 
					level_loader.towerParametrs[type][level + 1].price,
					starsCurrent, levelXpDamage, levelXpSpeed, expirienceCurrent, level_loader.towerParametrs[type][level + 1].kShip);
				// The returned Transform must carry a tower_controller component.
				carTower.GetComponent<tower_controller>().CallTowerMenuAfterUpdate();
			}
		}
	}

	/// <summary>
	/// Refunds half the stored price with integer division, so a stored 75 returns 37, then hides
	/// the tower and overlay; the object is deactivated, not destroyed.
	/// </summary>
	public void deleteTower() {
		interface_controller.setMoney(interface_controller.money + price / 2);
		radius.parent.GetComponent<Animator>().SetBool("show", true);
		if (towerInterface != null) {
			towerInterface.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Doubles the current value, so applying the same bonus twice quadruples it; other bonus kinds
	/// change nothing here.
	/// </summary>
	public virtual void ActivateBonus(Bonuses bonus) {
		if (bonus == Bonuses.Speed) {
			vFire *= 2;
		}
		if (bonus == Bonuses.Damage) {
			damage *= 2;
		}
	}

	/// <summary>
	/// Restores values from the base and XP steps rather than halving them, so one call undoes any
	/// number of doublings; All resets both, and Addition or Level change nothing.
	/// </summary>
	public void DeActivateBonus(Bonuses bonus) {
		if(bonus == Bonuses.Speed) {
			vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100.0f);
		}
		if(bonus == Bonuses.Damage) {
			damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f);
		}
		if(bonus == Bonuses.All) {
			vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100.0f);
			damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f);
		}
	}

	/// <summary>
	/// Writes the tower's restorable state under keys indexed by the current stage and idTower:
	/// type, level, position, z angle, stars, XP steps, experience and kShip. Range, damage, fire
	/// rate, bullet speed and price are not written.
	/// </summary>
	public void SaveInProgressStage(int idTower) {
		PrefManager.SetPref(PrefManager.TowerTypeInStage, PreLoadSceneController.idLevel, idTower, type);
		PrefManager.SetPref(PrefManager.TowerLevelInStage, PreLoadSceneController.idLevel, idTower, level);
		PrefManager.SetPref(PrefManager.TowerXInStage, PreLoadSceneController.idLevel, idTower, cashTransform.position.x);
		PrefManager.SetPref(PrefManager.TowerYInStage, PreLoadSceneController.idLevel, idTower, cashTransform.position.y);
		PrefManager.SetPref(PrefManager.TowerAngInStage, PreLoadSceneController.idLevel, idTower, cashTransform.eulerAngles.z);
		PrefManager.SetPref(PrefManager.TowerStarsInStage, PreLoadSceneController.idLevel, idTower, starsCurrent);
		PrefManager.SetPref(PrefManager.TowerXpDamageInStage, PreLoadSceneController.idLevel, idTower, levelXpDamage);
		PrefManager.SetPref(PrefManager.TowerXpSpeedInStage, PreLoadSceneController.idLevel, idTower, levelXpSpeed);
		PrefManager.SetPref(PrefManager.TowerXPInStage, PreLoadSceneController.idLevel, idTower, expirienceCurrent);
		PrefManager.SetPref(PrefManager.TowerkShipInStage, PreLoadSceneController.idLevel, idTower, kShip);
	}

	/// <summary>
	/// Writes the same values under autosave keys indexed by idTower only, so a later autosave with
	/// the same idTower overwrites them whatever the stage.
	/// </summary>
	public void AutoSaveInProgressStage(int idTower) {
		PrefManager.SetPref(PrefManager.AutoSaveTowerType, idTower, type);
		PrefManager.SetPref(PrefManager.AutoSaveTowerLevel, idTower, level);
		PrefManager.SetPref(PrefManager.AutoSaveTowerX, idTower, cashTransform.position.x);
		PrefManager.SetPref(PrefManager.AutoSaveTowerY, idTower, cashTransform.position.y);
		PrefManager.SetPref(PrefManager.AutoSaveTowerAng, idTower, cashTransform.eulerAngles.z);
		PrefManager.SetPref(PrefManager.AutoSaveTowerStars, idTower, starsCurrent);
		PrefManager.SetPref(PrefManager.AutoSaveTowerXpDamage, idTower, levelXpDamage);
		PrefManager.SetPref(PrefManager.AutoSaveTowerXpSpeed, idTower, levelXpSpeed);
		PrefManager.SetPref(PrefManager.AutoSaveTowerXP, idTower, expirienceCurrent);
		PrefManager.SetPref(PrefManager.AutoSaveTowerkShip, idTower, kShip);
	}
}
