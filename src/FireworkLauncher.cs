/*
 * Plays firework bursts through one shared launcher that static methods reach after Awake.
 * LaunchFirework turns a star rating into a burst count and spacing. PlayFirework either fires
 * once or starts a coroutine that fires repeatedly. Each firework emits one particle, plays a
 * launch sound and schedules an explosion sound. Before any launcher wakes, the static calls do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class FireworkLauncher : MonoBehaviour {
    /// <summary>
    /// Returns 5 when no launcher has woken, which matches the serialized three-star default.
    /// </summary>
    public static int fireWorks3Count { get { return _instance == null ? 5 : _instance.fireworkCount3Star; } }

    private static FireworkLauncher _instance;

    [SerializeField] private ParticleSystem _fireworkPS;
    [SerializeField] private int fireworkCount1Star = 1;
    [SerializeField] private int fireworkCount2Star = 2;
    [SerializeField] private int fireworkCount3Star = 5;

    private static Transform _myTF;

    void Awake () {
        // The last launcher to wake receives every static call.
        _instance = this;
    }

    public static void SetPosition(Vector3 pos) {
        if(_instance != null) { 
            _instance.transform.position = pos;
        }
    }

	public static void LaunchFirework(int starCount) {
        if(_instance != null) {
            // Star counts outside 1 to 3, including 0, launch nothing.
            switch(starCount) {
                case 1: {
                    _instance.PlayFirework(_instance.fireworkCount1Star, 0f);
                    break;
                }
                case 2: {
                    _instance.PlayFirework(_instance.fireworkCount2Star, 0.5f);
                    break;
                }
                case 3: {
                    _instance.PlayFirework(_instance.fireworkCount3Star, 0.5f);
                    break;
                }
            }
        }
    }

    public void PlayFirework(int count, float interval = 0) {
        if(count <= 0)
            return;
        if(count == 1) {
            PlayFirework();
        } else {
            StartCoroutine(FireworkCoroutine(count, interval));
        }
    }

    IEnumerator FireworkCoroutine(int count, float interval = 0) {
        for(int i = 0; i < count; i++) {
            PlayFirework();
            // With 5 bursts at 0.5 s, launches happen at 0, 0.5, 1.0, 1.5 and 2.0 s. A final wait
            // follows before the coroutine ends.
            yield return new WaitForSeconds(interval);
        }
    }

    void PlayFirework() {
        if(_fireworkPS == null)
            return;
        _fireworkPS.Emit(1);
        SoundManager.PlaySFX("FLYBY_Missile");
        // The explosion sound always lags its own launch by 2 s, whatever the burst spacing.
        StartCoroutine(DoExplosionAudio(2f));
    }

    IEnumerator DoExplosionAudio(float delay) {
        yield return new WaitForSeconds(delay);
        SoundManager.PlaySFX("EXPLOSION_Medium_Debris_stereo");
    }
}
