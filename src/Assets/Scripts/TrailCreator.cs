/*
 * Spawns trail sprites behind a moving object, spaced by the trail prefab's sprite width divided
 * by crossAspect. Init must run first to register the needed count and measure the sprite. Refresh
 * then turns the speed into a spawn interval, which Update counts down while the game plays and
 * the object is visible.
 */
using UnityEngine;

public class TrailCreator : MonoBehaviour {

    int idTrail;
    float updateTrail0, updateTrail, speed, size;
    public float crossAspect;

    public int needNumTrail;
    Transform cashTransform;
    bool isVisible;

    public bool isLifeEmmiter;
    Color colorEmmiter;
    float timeLifeTrail;
    public bool isDeactevateByWrongPerfonance = false;
    int wrongFps;

    public void Init(int idTrail)
    {
        this.idTrail = idTrail;
        cashTransform = transform;
        // Adds this emitter's needNumTrail to the level's required count for this trail id.
        level_loader.needTrails[idTrail] += needNumTrail;
        size = ((GameObject)Resources.Load("prefabs/trails/trail_" + idTrail)).GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        size /= crossAspect;
        wrongFps = fps_Controller.GetMinFPS() + 14;
        isVisible = false;
    }

    public void Refresh(float speed)
    {
        this.speed = speed;
        updateTrail = 0;
        // Time to cover one spacing: size 0.5 at speed 2 gives 0.25 s. updateTrail is set to zero,
        // so the first trail appears on the next played frame.
        updateTrail0 = size / speed;
    }

	void Update ()
    {
        if (GameParametrs.ISPLAY && isVisible)
        {
            if (!isDeactevateByWrongPerfonance)
            {
                createTrails();
            }
            else
            {
                // Emitters limited by performance spawn only while the target FPS is above the
                // minimum FPS plus 14.
                if (wrongFps < fps_Controller.GetTargetFPS())
                {
                    createTrails();
                }
            }
        }
    }

    public void SetLifeEmmiterParametrs(Color color, float time)
    {
        colorEmmiter = color;
        timeLifeTrail = time;
    }

    void createTrails()
    {
        updateTrail -= Time.deltaTime;
        if (updateTrail < 0)
        {
            updateTrail = updateTrail0;
        }
        else
        {
            return;
        }

        if (!isLifeEmmiter)
        {
            level_factory.createTrail(idTrail, cashTransform.position, cashTransform.rotation.eulerAngles.z);
        }
        else
        {
            level_factory.createTrail(idTrail, cashTransform.position, colorEmmiter, timeLifeTrail);
        }

    }

    public void ActivateToVisible()
    {
        isVisible = true;
    }

    public void DeActivateToVisible()
    {
        isVisible = false;
    }

}
