/*
 * Flies one pooled attack plane in a straight line along its heading and, once it has passed its
 * shifted target point, drops numBomb bombs 0.08 s apart. Init runs once to parent the plane,
 * raise level_loader.needBangs counts, set up trails and create its bombs, then leaves the plane
 * inactive. Refresh resets the attack state, speed, pose and time_life timer for each flight and
 * activates it. Update acts only while GameParametrs.ISPLAY is set, and the plane keeps flying
 * after its last bomb.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackPlaneController : MonoBehaviour
{
    protected int type;
    protected float v;
    protected float r;
    protected float damage;
    protected float timeAttack;
    protected Transform cashTransform;
    protected Vector3 target;
    public float pogreshnost;
    float distPrev;
    public List<Transform> trail;
    public int idTrail;
    bool isFinishAttack;
    bool isCanAttack;
    public time_life timer;
    public int numBomb;
    int currentBomb;

    float time;
    /// <summary>
    /// Seconds between two bombs.
    /// </summary>
    float deltaTime = 0.08f;
    float vBomb;

    public virtual void Init(int type)
    {
        cashTransform = transform;
        this.type = type;
        transform.parent = level_factory.attackPlanes.GetChild(type);        

        // Raises needBangs for every bang type from index 1 up; index 0 is left as is.
        for (int i=1;i<level_factory.bangs.childCount;i++)
        {
            level_loader.needBangs[i]++;
        }

        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }

        // Creates this plane's numBomb bombs ahead of time.
        for (int i =0;i<numBomb;i++)
        {
            level_factory.createNewBomb(0);
        }
        gameObject.SetActive(false);
    }

    public virtual void Refresh (Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        isFinishAttack = false;
        isCanAttack = false;       
        currentBomb = 0;
        // Starting at deltaTime makes the first bomb fall on the first frame the plane may attack.
        time = deltaTime;        
        
        target = new Vector3(targetPosition.x, targetPosition.y, cashTransform.position.z);
        // Speed is stored times 100, and bombs are given a quarter of it.
        this.v = 100*v;
        this.r = r;
        this.damage = damage;
        this.timeAttack = timeAttack;
        vBomb = this.v / 4;

        cashTransform.position = new Vector3(position.x, position.y, cashTransform.position.z);
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
        // The plane's timer allows twice the attack time before it is disabled.
        timer.timeLife = timeAttack * 2;

        TranslateTargetRelateSpeed();

        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }

        cashTransform.gameObject.SetActive(true);
    }

    void TranslateTargetRelateSpeed()
    {
        // Moves the target back against the heading by vBomb plus half the distance flown during
        // the drops; e.g. scaled v 100 and numBomb 5 give 25 + 0.08 * 4 * 100 / 2 = 41 units.
        Quaternion q = Quaternion.Euler(0, 0, cashTransform.eulerAngles.z + 180);
        Vector3 v = new Vector3(vBomb + deltaTime * (numBomb - 1) * this.v / 2, 0);
        Vector3 currentVector = q * v;        
        target += currentVector;
        target += new Vector3(Random.Range(-1f, 1f) * pogreshnost, Random.Range(-1f, 1f) * pogreshnost);
        // Starting distPrev at twice the current squared distance keeps the first check from
        // seeing the plane as moving away.
        distPrev = (cashTransform.position - target).sqrMagnitude * 2;
    }

    /// <summary>
    /// Returns true from the first frame the squared distance to the target grows, that is once the
    /// plane has passed its closest point, and latches that result.
    /// </summary>
    protected virtual bool isCanAttackTarget()
    {
        if (isCanAttack)
        {
            return true;
        }

        float dist = (cashTransform.position - target).sqrMagnitude;
        if (distPrev < dist)
        {
            isCanAttack = true;
            return true;
        }
        distPrev = dist;
        return false;
    }

    void FallBombs()
    {
        // At most one bomb per frame; subtracting deltaTime keeps the remainder so the average gap
        // stays 0.08 s.
        time += Time.deltaTime;
        if (time >= deltaTime)
        {
            AttackTarget();
            time -= deltaTime;
        }        
    }
    
    protected virtual void AttackTarget()  
    {
        currentBomb++;        
        if (currentBomb == numBomb)
        {
            // After the numBomb-th bomb no more bombs are dropped until the next Refresh.
            isFinishAttack = true;
        }
        // Each bomb's heading is the plane's heading plus a random angle within ±50 degrees.
        level_factory.createBomb(0, cashTransform.position, cashTransform.eulerAngles.z + Random.Range(-1f, 1f) * 50, vBomb, r, damage);
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            if (!isFinishAttack)
            {
                if (isCanAttackTarget())
                {
                    FallBombs();
                }
            }
            cashTransform.Translate(v * Time.deltaTime, 0, 0);
        }
    }

}
