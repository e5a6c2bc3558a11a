/*
 * Drives one enemy along a route of waypoints. Each frame the subclass Update calls move, which
 * steers the body toward the current waypoint and pushes it forward along its own x axis, moving
 * on to the next waypoint until the route runs out. init runs once per pooled object to cache
 * components and set up trails and the life emitter. refresh runs on each spawn to reset speed,
 * life, slowdown and colors; the subclass then assigns road and pointToMove. Damage lowers life
 * and tints the sprite and life markers, a slowdown cuts speed and wears off inside move, and
 * death or escape pays or costs the player before the object is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parameters for one group of enemies. set takes road before lives and price before timeStart, so
/// its argument order differs from the field order.
/// </summary>
public struct enemies_line {
    public int type;
    public int subType;
    public float lives;
    public float speed;
    public int road;
    public float timeStart;
    public float timeDelta;
    public int num;
    public int price;
    public bool waitPrevious;
    public bool last;

    public void set(int type, int subType, int road, float lives, float speed, int price, float timeStart, float timeDelta, int num, bool waitPrevious, bool last) {
        this.type = type;
        this.subType = subType;
        this.road = road;
        this.lives = lives;
        this.speed = speed;
        this.price = price;
        this.timeStart = timeStart;
        this.timeDelta = timeDelta;
        this.num = num;

        this.waitPrevious = waitPrevious;
        this.last = last;
    }
}

public class enemies_controller : MonoBehaviour {
    // общие настройки движения
    protected float v;
    /// <summary>
    /// v is the current speed and v0 the unslowed one; refresh sets both to speed*100, and
    /// returnAgility lowers v below v0 while a slowdown lasts.
    /// </summary>
    protected float v0;
    // точки прохода и текущая цель
    protected List<Vector3> road = new List<Vector3>();
    /// <summary>
    /// Index of the waypoint being approached; it starts at 1 because road[0] is the spawn point.
    /// </summary>
    protected int k = 1;
    protected Transform cashTransform;

    // настройки замедленности противников
    protected float slowCoef;
    /// <summary>
    /// Subtracted from the sprite color, scaled by the lost-life fraction kLife; its alpha is 0 so
    /// transparency never changes, and at kLife 1 each of r, g and b drops by 0.45.
    /// </summary>
    private Color damageColor = new Color(0.45f, 0.45f, 0.45f, 0f);
    /// <summary>
    /// slow clamps slowCoef at 1, so dividing by maxSlow 3 caps both the speed loss and the
    /// darkening at one third.
    /// </summary>
    private float maxSlow = 3;
    protected SpriteRenderer rendererSprite;
    /// <summary>
    /// While a slowdown wears off, SetColor re-runs at most this many times per second, i.e. every
    /// 0.2 s.
    /// </summary>
    private float numChangeColorToSec = 5f;

    // суммарная стоимость юнита
    protected int price;
    // отклонение для пройденного расстояния до цели
    public float distToNextSegment;
    protected float distToNextSegmentSq;
    // трейлы
    public List<Transform> trail;
    protected float rotationSpeed;
    public int idTrail;
    public shadow shadowController;

    // жизни
    public List<SpriteRenderer> lifeSR;
    public Transform lifeEmmiterTransform;
    private TrailCreator lifeEmmiter;
    private float life0;
    private float life;
    private float enemySize;
    private List<Animator> lifeAnimator = new List<Animator>();
    /// <summary>
    /// Fraction of starting life already lost: 0 when full, 1 at death; it drives sprite darkening
    /// and the life marker color.
    /// </summary>
    private float kLife = 0;
    private float tempPercentLifeSetDamage;
    private Color tempNewColorLifeSetColorLife;
    private float tempColorNumSetColorLife;
    public int lifeEmmiterID = 7;
    private float timeToChangeColor;
    private Color tempRendererSpriteSetColor;

    //корректирующий коэффициент на точность достижения цели
    protected float additionalKoefRotateSpeed = 1.1f;

    // сдвиг направления относительно цели (цель всегда отклонена на +-угол)
    protected float angCorrection = 1.1f;
    private float angMove;

    // отклонение в движении
    public float pogreshnost;

    // tower для анимированных моделей
    public Transform tower;
    SpriteRenderer towerSpriteRenderer;
    private float speedRotateTower;
    private float coefSpeedRotateTower = 0.6f;

    /// <summary>
    /// The sprite's width, used to scale the explosion in CreateBang.
    /// </summary>
    private void InitLife() {
        enemySize = rendererSprite.sprite.bounds.size.x;
    }
    
    private void RefreshLife(float life0) {
        this.life0 = life0;
        life = life0;
        kLife = 0;
    }

    /// <summary>
    /// Kills the enemy outright whatever its life, with the same payout and death count as a lethal
    /// SetDamage but without an explosion.
    /// </summary>
    public void SetAimDamage() {
        life = 0;
        deActivate();
        SetInterfaceMoney();
        kLife = 0;

        // The running death total is saved only on every tenth death, e.g. at 10, 20, 30.
        level_loader.enemiesDeathCount++;
        if(level_loader.enemiesDeathCount%10 == 0) {
            PrefManager.SetPref(PrefManager.TotalEnemies, level_loader.enemiesDeathCount);
        }
    }

    /// <summary>
    /// Returns false when this hit kills, true when the enemy survives.
    /// </summary>
    public bool SetDamage(float damage) {
        // Incoming damage scales inversely with level_loader.CURRENTPERCENT: at 50 a damage of 10
        // becomes 20, at 100 it stays 10.
        damage *= 100 / level_loader.CURRENTPERCENT;
        life -= damage;

        if (life <= 0) {
            life = 0;
            deActivate();
            CreateBang();
            SetInterfaceMoney();
            kLife = 0;

            level_loader.enemiesDeathCount++;
            if (level_loader.enemiesDeathCount % 10 == 0) {
                PrefManager.SetPref(PrefManager.TotalEnemies, level_loader.enemiesDeathCount);
            }
            return false;
        }
        tempPercentLifeSetDamage = life / life0;
        // The damage emitter appears once life falls under 80% of its start value; refresh hides
        // it again.
        if (tempPercentLifeSetDamage < 0.8f && lifeEmmiter != null) {
            lifeEmmiter.gameObject.SetActive(true);
        }
        // Example: life0 100 and life 30 give kLife 0.7, which SetColor turns into darkening and
        // SetColorLife into a red-leaning marker.
        kLife = 1 - life / life0;
        SetColor();
        SetColorLife(kLife);
        return true;
    }

    private void CreateBang() {
        level_factory.createBang(cashTransform.position, BangController.idBigStart, level_factory.bangs.childCount, enemySize * 1.3f);
    }

    private void SetInterfaceMoney() {
        interface_controller.setMoney(getPrice() + interface_controller.money);
    }

    /// <summary>
    /// Resets the life markers to green at animation speed 1 and adds each marker's Animator to
    /// lifeAnimator, which SetColorLife reads by the same index.
    /// </summary>
    public void SetStartLifeColor() {
        for (int i = 0; i < lifeSR.Count; i++) {
            lifeSR[i].color = Color.green;
            lifeAnimator.Add(lifeSR[i].GetComponent<Animator>());
            lifeAnimator[i].speed = 1f;
        }
    }

    /// <summary>
    /// relation is the lost-life fraction: markers shift from green at 0 to red at 1, keep the
    /// first marker's alpha, and animate faster, up to double speed.
    /// </summary>
    public void SetColorLife(float relation) {
        tempNewColorLifeSetColorLife = Color.white;
        if(lifeSR.Count > 0) {
            tempNewColorLifeSetColorLife.r = relation;
            tempNewColorLifeSetColorLife.g = 1 - relation;
            tempNewColorLifeSetColorLife.b = 0;
            tempNewColorLifeSetColorLife.a = lifeSR[0].color.a;
        }
        for (int i = 0; i<lifeSR.Count; i++) {
            lifeSR[i].color = tempNewColorLifeSetColorLife;
            lifeAnimator[i].speed = 1 + relation; 
        }
        // Grey level for the emitter is 1.154 - relation/1.3, clamped to 0..1: relation 0 gives 1,
        // 0.7 gives about 0.62 and 1 gives about 0.38.
        tempColorNumSetColorLife = 1.154f - relation/1.3f;
        tempColorNumSetColorLife = Mathf.Clamp(tempColorNumSetColorLife, 0, 1);
        tempNewColorLifeSetColorLife.r = tempColorNumSetColorLife;
        tempNewColorLifeSetColorLife.g = tempColorNumSetColorLife;
        tempNewColorLifeSetColorLife.b = tempColorNumSetColorLife;
        tempNewColorLifeSetColorLife.a = 1;
        if (lifeEmmiter != null) {
            // The second argument grows with damage: (0.7 + 1.5*relation)*0.7 is 0.49 at relation
            // 0 and 1.54 at relation 1.
            lifeEmmiter.SetLifeEmmiterParametrs(tempNewColorLifeSetColorLife, (0.7f + 1.5f*relation) * 0.7f);
        }
    }

    /// <summary>
    /// One-time setup for a pooled object. It must run before refresh, which relies on the cached
    /// transform and renderers.
    /// </summary>
    public virtual void init(int type) {
        cashTransform = transform;
        rendererSprite = GetComponent<SpriteRenderer>();
        if (tower != null) {
            towerSpriteRenderer = tower.GetComponent<SpriteRenderer>();
        }

        v = 0;
        v0 = 0;
         

        if(lifeEmmiterTransform != null) {
            // основной эммитер жизней
            lifeEmmiterTransform = Instantiate(lifeEmmiterTransform);
            lifeEmmiter = lifeEmmiterTransform.GetComponent<TrailCreator>();
            lifeEmmiterTransform.SetParent(cashTransform.Find("smoke"));
            lifeEmmiter.Init(lifeEmmiterID);
        }

        // остальные 
        slowCoef = 0;
        rendererSprite.color = Color.white;
        distToNextSegmentSq = distToNextSegment * distToNextSegment;
        for (int i = 0; i < trail.Count; i++) {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }

        if(shadowController != null) {
            shadowController.Init();
        }

        SetStartLifeColor(); 
        
        InitLife();
    }


    // запуск на моменте вызова из фабрики - определить тип юнита 
    public virtual void refresh(int numRoad, float lives, float speed, int price) {
        // Speed is scaled by 100: a speed of 0.5 gives v 50 units per second along the facing
        // direction.
        v0 = speed * 100;
        v = v0;
        this.price = price;

        RefreshLife(lives);
        // The object is activated here, so subclasses set idRoad before calling base.refresh; that
        // way their OnEnable registers the enemy on the right route list.
        gameObject.SetActive(true);
        k = 1;

        slowCoef = 0f;
        rendererSprite.color = Color.white;
        if(towerSpriteRenderer != null) {
            towerSpriteRenderer.color = Color.white;
        }
        for (int i = 0; i < trail.Count; i++) {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }

        SetStartLifeColor();
        InitLife();

        if(lifeEmmiter != null) {
            lifeEmmiter.gameObject.SetActive(false);
            lifeEmmiter.Refresh(v);
        }

        // The tower's turn rate is fixed from the unslowed speed at spawn and does not follow
        // later slowdowns.
        speedRotateTower = rotationSpeed * coefSpeedRotateTower * v;
        // Resetting the counter to countNumMove0 makes the first move call steer.
        countNumMove = countNumMove0;
        tempAngSpeedCount = 0;
        tempAngSpeedCountTower = 0;
    }

    private int countNumMove;
    private float tempAngSpeedCount;
    private float tempAngSpeedCountTower;
    private Quaternion tempAngMoveQuaternion;
    protected Vector3 pointToMove;
    private int countNumMove0 = 1;

    /// <summary>
    /// Darkens the sprite for both slowdown and lost life: slowCoef 1 gives grey 0.667, and kLife
    /// 0.5 takes off a further 0.225. The tower copies the result.
    /// </summary>
    public void SetColor() {
        if(slowCoef != 0) {
            tempRendererSpriteSetColor.r = 1 - slowCoef / maxSlow;
            tempRendererSpriteSetColor.g = tempRendererSpriteSetColor.r;
            tempRendererSpriteSetColor.b = tempRendererSpriteSetColor.r;
            tempRendererSpriteSetColor.a = 1;
            rendererSprite.color = tempRendererSpriteSetColor - damageColor * kLife;
        } else {
            rendererSprite.color = Color.white - damageColor * kLife;
        }
        if(towerSpriteRenderer != null) {
            towerSpriteRenderer.color = rendererSprite.color;
        }
    }

    /// <summary>
    /// Called from move every frame. Speed is recomputed from the slowdown before it decays, so
    /// slowCoef 1 gives v at two thirds of v0. With coef 0.6 the decay is 0.504 per second, so a
    /// full slowdown wears off in about 2 s, and then v is restored to v0.
    /// </summary>
    public virtual void returnAgility(float coef) {
        if(slowCoef == 0) {
            return;
        }
        v = v0 - v0 * slowCoef / maxSlow;
        slowCoef -= coef * 0.84f * Time.deltaTime;

        if(slowCoef < 0) {
            slowCoef = 0;
            v = v0;
            SetColor();
        } else {
            timeToChangeColor -= Time.deltaTime;
            if(timeToChangeColor < 0) {
                timeToChangeColor = 1f / numChangeColorToSec;
                SetColor();
            }
        }
    }

    /// <summary>
    /// Adds coef to the slowdown and clamps it at 1; the speed itself only drops on the next
    /// returnAgility call.
    /// </summary>
    public virtual void slow(float coef) {
        if (slowCoef == 1) {
            return;
        }
        slowCoef += coef;
        if(slowCoef > 1) {
            slowCoef = 1;
        }
    }
    
    // движение 
    protected virtual void move() {
        // A waypoint counts as reached when both axis distances are under distToNextSegment, which
        // is a square test rather than a circle.
        if(Mathf.Abs(cashTransform.position.y - pointToMove.y) < distToNextSegment) {
            if(Mathf.Abs(cashTransform.position.x - pointToMove.x) < distToNextSegment) {
                k++;
                // Past the final waypoint the enemy has escaped: it is deactivated, the player
                // loses one life, and the lose menu opens at zero lives.
                if (k == road.Count) {
                    level_loader.CountWavePercent(false);
                    deActivate();

                    interface_controller.life--;
                    interface_controller.setLife();
                    if (interface_controller.life <= 0) {
                        GameObject.Find("Interface Camera/Canvas").transform.Find("Lose_menu").gameObject.SetActive(true);
                    }
                    return;
                }
                pointToMove = road[k];
            }
        }

        // Turn allowances build up every frame but are spent only on steering frames, so the
        // skipped frames don't slow the turning.
        tempAngSpeedCount += rotationSpeed * v * Time.deltaTime;
        tempAngSpeedCountTower += speedRotateTower * Time.deltaTime;
        // With countNumMove0 at 1 the counter cycles 1, 0, 1, 0, so steering runs on every second
        // frame.
        if (countNumMove == countNumMove0) {
            //  поворот в направлении цели
            angMove = Mathf.Atan2(pointToMove.y - cashTransform.position.y, pointToMove.x - cashTransform.position.x) * Mathf.Rad2Deg;
            tempAngMoveQuaternion = Quaternion.Euler(0, 0, angMove);
            // Within angCorrection degrees the heading snaps to the exact target angle; otherwise
            // it turns by at most the allowance built up so far.
            if (Mathf.Abs(cashTransform.eulerAngles.z - angMove) > angCorrection) {
                cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, tempAngMoveQuaternion, tempAngSpeedCount);
            } else {
                cashTransform.rotation = tempAngMoveQuaternion;
            }
            if(tower != null) {
                // At a target frame rate of 40 or more, the tower aims at the waypoint on its own.
                // Below that it only follows the body, turning twice as fast.
                if(fps_Controller.GetTargetFPS() >= 40) {
                    if (Mathf.Abs(tower.eulerAngles.z - angMove) > angCorrection) {
                        tower.rotation = Quaternion.RotateTowards(tower.rotation, tempAngMoveQuaternion, tempAngSpeedCountTower);
                    } else {
                        tower.rotation = tempAngMoveQuaternion;
                    }
                } else {
                    if (Mathf.Abs(tower.eulerAngles.z - cashTransform.eulerAngles.z ) > angCorrection) {
                        tower.rotation = Quaternion.RotateTowards(tower.rotation, cashTransform.rotation, 2*tempAngSpeedCountTower);
                    } else {
                        tower.rotation = Quaternion.Euler(0, 0, cashTransform.eulerAngles.z);
                    }
                }
            }
            
            tempAngSpeedCount = 0;
            tempAngSpeedCountTower = 0;
        }
        countNumMove++;
        if(countNumMove > countNumMove0) {
            countNumMove = 0;
        }

        //движение противника по пути
        cashTransform.Translate(v * Time.deltaTime, 0, 0);

        returnAgility(0.6f);
    }
    /// <summary>
    /// Lowers the wave's live-enemy count and disables the object. Disabling runs the subclass
    /// OnDisable, which drops the enemy from the tracking lists.
    /// </summary>
    public void deActivate() {
        road_controller.currentWaveEnemiesCount--;
        gameObject.SetActive(false);
    }

    public int getPrice() {
        return price;
    }

    /// <summary>
    /// Unity calls these when the renderer leaves or enters every camera's view; trails and the
    /// damage emitter follow that visibility.
    /// </summary>
    private void OnBecameInvisible() {
        for(int i = 0; i < trail.Count; i++) {
            trail[i].GetComponent<TrailCreator>().DeActivateToVisible();
        }
        if (lifeEmmiter != null) {
            lifeEmmiter.DeActivateToVisible();
        }
    }

    private void OnBecameVisible() {
        for (int i = 0; i < trail.Count; i++) {
            trail[i].GetComponent<TrailCreator>().ActivateToVisible();
        }
        if (lifeEmmiter != null) {
            lifeEmmiter.ActivateToVisible();
        }
    }

}
