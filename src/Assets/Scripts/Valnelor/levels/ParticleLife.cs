/*
 * Set relaunches a reusable particle: on the first call it caches its components, then it sets
 * scale, facing and a random spin, places the particle gunLenght along its own x from the parent
 * origin, and activates it. While the game plays, Update counts the lifetime down, grows the
 * scale, moves the particle forward, spins the child and deactivates it once the time runs out.
 * While the game is paused, the animator speed is held at 0.
 */
using UnityEngine;

public class ParticleLife : MonoBehaviour
{
    private Transform cashTransform;
    public float rotationSpeed = 30f;

    private float speed, time, time0, speedScale;
    private Vector3 speedScaleVector, speedVector, rotationSpeedVector;
    private Transform particleTransform;
    private Animator particleAnimator;
    private float speedParticleAnimator;
    private GameObject cashGameObject;

    public void Set(Vector3 position, float speed, float time, float scale, float speedScale, float ang, float gunLenght)
    {
        this.speed = speed;
        time0 = time;
        this.time = time0;
        this.speedScale = speedScale;
        if (cashTransform == null){
            cashTransform = transform;
            particleTransform = cashTransform.GetChild(0);
            cashGameObject = gameObject;
            particleAnimator = particleTransform.GetComponent<Animator>();
        }
        // Animator speed 1/time spreads one animation pass over the lifetime; e.g. time 0.5 gives
        // speed 2.
        speedParticleAnimator = 1/time;
        particleAnimator.speed = speedParticleAnimator;

        cashTransform.localScale = new Vector3(scale, scale, 1);
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
        particleTransform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));

        speedScaleVector = new Vector3(speedScale, speedScale, 0);
        speedVector = new Vector3(speed, 0, 0);
        rotationSpeedVector = new Vector3(0, 0, Random.Range(-rotationSpeed, rotationSpeed));
        cashTransform.localPosition = Vector3.zero;
        // Translate works in local space after the rotation is set, so the offset follows the ang
        // direction.
        cashTransform.Translate(gunLenght, 0, 0);

        gameObject.SetActive(true);
    }

    void Update () {
        if (GameParametrs.ISPLAY) {
            particleAnimator.speed = speedParticleAnimator;
            time -= Time.deltaTime;

            cashTransform.localScale += speedScaleVector * Time.deltaTime;
            cashTransform.Translate(speedVector * Time.deltaTime);
            particleTransform.eulerAngles += rotationSpeedVector * Time.deltaTime;
            // Deactivates on the first frame where the remaining time drops below zero; the next
            // Set call reuses the object.
            if (time < 0) {
                cashGameObject.SetActive(false);
            }
        } else {
            particleAnimator.speed = 0;
        }
    }
}
