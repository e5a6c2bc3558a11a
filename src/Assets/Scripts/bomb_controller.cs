/*
 * Base class for pooled bombs. init files the instance under the child of level_factory.bombs at
 * the given type and adds one to level_loader.needBangs for every bang type from index 1 up.
 * setParameters stores the throw values, places and rotates the bomb and activates it. Update then
 * moves it along its local x at v units per second while GameParametrs.ISPLAY is true, and stops
 * its animator otherwise. multiDamage lets subclasses call the overridable fire on every tank and
 * ship within a radius of the bomb.
 */
using UnityEngine;

public class bomb_controller : MonoBehaviour
{

    protected float r;
    protected float damage;
    protected float v;
    protected Transform cashTransform;
    public Animator cashAnimator;
    public virtual void setParameters(Vector3 pos, float ang, float v, float r, float damage)
    {
        this.r = r;
        this.v = v;
        this.damage = damage;
        // Z is always set to -2, whatever pos.z is.
        cashTransform.position = new Vector3(pos.x, pos.y, -2f);
        cashTransform.rotation = Quaternion.Euler(0f, 0f, ang);
        gameObject.SetActive(true);
    }

    public virtual void init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.bombs.GetChild(type);
        // Index 0 of needBangs is never incremented here.
        for (int i = 1; i < level_factory.bangs.childCount; i++)
        {
            level_loader.needBangs[i]++;
        }

    }
    
    protected virtual void fire(Transform tank) { }

    
    public virtual void bang() { }

    Transform currentMDTransform;
    protected void multiDamage(Vector3 pos, float r, float damage)
    {
        // Cheap per-axis checks run before the squared-distance test, so no square root is needed;
        // e.g. r 10 accepts a target 6 across and 7 up, since 36 + 49 = 85 < 100. Distances are
        // measured from the bomb's own position.
        float distFind2 = r * r;
        // Walking the list backwards keeps the loop correct if fire removes the current entry.
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            currentMDTransform = tank_controller.currentTanks[i];
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                {
                    float d2 = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (d2 < distFind2)
                    {
                        fire(currentMDTransform);
                    }
                }
            }
        }
        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            currentMDTransform = ship_controller.currentShips[i];
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                {
                    float d2 = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (d2 < distFind2)
                    {
                        fire(currentMDTransform);
                    }
                }
            }
        }
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            cashTransform.Translate(v * Time.deltaTime, 0, 0);
        }
        if (cashAnimator != null)
        {
            if (GameParametrs.ISPLAY)
            {
                cashAnimator.speed = 1f;
            }
            else
            {
                cashAnimator.speed = 0f;
            }
        }
    }

}
