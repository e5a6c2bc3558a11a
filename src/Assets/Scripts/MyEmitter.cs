/*
 * Emits pooled particles. On Start, the child ParticleLife objects become the pool and are hidden,
 * and the emitter's own local x offset is moved out of its position into a launch length. On each
 * playing frame, while isEmit is on and the renderer is visible, it gives one inactive particle
 * its start values, at about numParticles per second. Each particle is aimed along the parent's z
 * rotation with up to ±deltaAngle of random spread.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyEmitter : MonoBehaviour {
    float deltaPosition = .0001f, maxDeltaPosition = .001f;
    List<Transform> particlesTransform;

    public float time, speed, rotate, startScale, speedScale, angle, deltaAngle;
    public int numParticles;
    public bool isEmit;

    float timeToEmission0, timeToEmission;
    float currentDeltaPosition = 0f;

    Transform towerTransform, cashTransform;
    float gunLenght;

    List<ParticleLife> particles;
    List<GameObject> particlesGo;

    bool isVisible;

    void Start() {
        PrepareParticles();
    }

    void OnDisable() {
        isEmit = false;
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Derives lifetime from a range so that speed × time equals r, e.g. r = 3 with speed 6 gives
    /// time 0.5. speed must be nonzero.
    /// </summary>
    public void SetTime(float r) {
        time = r / speed;
    }

    void PrepareParticles() {
        cashTransform = transform;
        towerTransform = cashTransform.parent;

        particles = new List<ParticleLife>();
        particlesGo = new List<GameObject>();

        for (int i = 0; i < cashTransform.childCount; i++) {
            particles.Add(cashTransform.GetChild(i).GetComponent<ParticleLife>());
            particlesGo.Add(particles[i].gameObject);
            particlesGo[i].SetActive(false);
        }

        // Seconds between emissions, e.g. numParticles 20 gives 0.05 s.
        timeToEmission0 = 1f / numParticles;
        timeToEmission = timeToEmission0;

        // The local x offset becomes the launch distance handed to each particle, and the emitter
        // is moved to its parent's origin, keeping z.
        gunLenght = cashTransform.localPosition.x;
        cashTransform.localPosition = new Vector3(0f, 0f, cashTransform.localPosition.z);
    }

    bool IsTimeToEmission() {
        timeToEmission -= Time.deltaTime;
        if (timeToEmission < 0f) {
            // Resets to the full interval and drops any overshoot, so at most one emission happens
            // per frame.
            timeToEmission = timeToEmission0;
            return true;
        }
        return false;
    }

    void Update() {
        if (GameParametrs.ISPLAY) {
            // Resetting the world rotation every frame stops the emitter from turning with its
            // parent, so the aim comes only from the angle passed to Set.
            cashTransform.rotation = Quaternion.Euler(Vector3.zero);

            // Because && stops early, the timer runs only while isEmit is on, but it keeps running
            // while the emitter is invisible. If every particle is active, that tick emits
            // nothing.
            if (isEmit && IsTimeToEmission() && isVisible) {
                for (int i = 0; i < particles.Count; i++) {
                    if (!particlesGo[i].activeSelf) {
                        particles[i].Set(transform.position, speed, time, startScale, speedScale, towerTransform.eulerAngles.z + Random.Range(-deltaAngle, deltaAngle), gunLenght);
                        break;
                    }
                }
            }
        }
    }

    void OnBecameVisible() {
        isVisible = true;
    }
    void OnBecameInvisible() {
        isVisible = false;
    }
}
