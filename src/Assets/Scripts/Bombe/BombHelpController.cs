/*
 * Flies one pooled bomb helper straight along its heading and, on the first frame it moves away
 * from a slightly randomized target point, spawns a large bang there and switches itself off. Init
 * runs once to parent it, raise level_loader.needBangs counts and set up trails, then leaves it
 * inactive. Refresh sets the state, scaled speed and pose, and activates it. Unlike
 * AttackPlaneController, the target is not moved along the heading and no timer is set here, so
 * the flight ends when AttackTarget disables the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombHelpController : MonoBehaviour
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
    bool isCanAttack;
    
    public virtual void Init(int type)
    {
        cashTransform = transform;
        this.type = type;
        transform.parent = level_factory.bombHelp.GetChild(type);

        // Raises needBangs for every bang type from index 1 up.
        for (int i = 1; i < level_factory.bangs.childCount; i++)
        {
            level_loader.needBangs[i]++;
        }

        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }

        gameObject.SetActive(false);
    }

    public virtual void Refresh(Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        isCanAttack = false;        

        target = new Vector3(targetPosition.x, targetPosition.y, cashTransform.position.z);
        // Speed is stored times 100, the same scale the markers use to place the start point.
        this.v = 100 * v;
        this.r = r;
        this.damage = damage;
        this.timeAttack = timeAttack;

        cashTransform.position = new Vector3(position.x, position.y, cashTransform.position.z);
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);

        TranslateTargetRelateSpeed();

        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }

        cashTransform.gameObject.SetActive(true);
    }

    void TranslateTargetRelateSpeed()
    {        
        // Only a random shift of up to ±pogreshnost on each axis is applied to the target.
        target += new Vector3(Random.Range(-1f, 1f) * pogreshnost, Random.Range(-1f, 1f) * pogreshnost);
        // Twice the squared distance, so the first check does not count as moving away.
        distPrev = (cashTransform.position - target).sqrMagnitude * 2;
    }

    /// <summary>
    /// Latches true from the first frame the squared distance to the target grows.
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
            AttackTarget();              
    }

    protected virtual void AttackTarget()
    {
        // The bang is placed at the first child's position, not the root's, and gets radius r.
        level_factory.createBang(transform.GetChild(0).position, BangController.idBigStart, 
            level_factory.bangs.childCount, r);        
        // Disabling right away means one bang per Refresh.
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {            
                if (isCanAttackTarget())
                {
                    FallBombs();
                }            
            cashTransform.Translate(v * Time.deltaTime, 0, 0);
        }
    }

}
