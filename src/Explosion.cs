/*
 * Lights up for 0.2 seconds when enabled and plays its sound. It then deactivates itself once the
 * longest particle or sound duration has passed.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
    public AudioEvent Explode;

    AudioSource Sound;
    GameObject Object;
    WaitForSeconds WaitLight;
    WaitForSeconds WaitTime;
    Light Light;

    /// <summary>
    /// The lifetime is the longer of the child particle durations and Explode's longest play time.
    /// For example, 1.5 s of particles and 2 s of sound give 2 s, split into 0.2 s of light and a
    /// 1.8 s wait.
    /// </summary>
    void Awake() {
        Object = gameObject;

        Sound = GetComponent<AudioSource>();
        Light = GetComponent<Light>();
        var particles = GetComponentsInChildren<ParticleSystem>();

        var cnt = particles.Length;
        var dt = 0.0f;
        for (int i = 0; i < cnt; i++) {
            var time = particles[i].main.duration;
            if (time > dt)
                dt = time;
            }
        var s = Explode.MaxPlayTime();
        if (dt < s)
            dt = s;
        WaitLight = new WaitForSeconds(0.2f);
        WaitTime = new WaitForSeconds(dt - 0.2f);
        }

    void OnEnable() {
        Light.enabled = true;
        StartCoroutine(Release());
        Explode.Play(Sound);
        }

    IEnumerator Release() {
        yield return WaitLight; Light.enabled = false;
        yield return WaitTime;  Object.SetActive(false);
        }

    }
