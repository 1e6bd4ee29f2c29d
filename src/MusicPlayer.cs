/*
 * Drives a pulsing object tied to one music track. A non-global player switches MusicManager to
 * its track when the player or a pest enters its trigger. A global player counts as playing at all
 * times and adopts whatever track is current. Each frame the particle system starts or stops with
 * the track, and while the track plays the object shrinks to 90% and back once per beat interval.
 */
using DG.Tweening;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public bool isGlobalPlayer;
    public int musicIndex = 1;
    public ParticleSystem ps;
    
    MusicObject music;
    bool isPlaying;
    float beatInterval = 1f;
    float beatRestTime;
    /// <summary>
    /// A global player counts as playing whatever the current track is.
    /// </summary>
    bool IsMusicPlaying => isGlobalPlayer || MusicManager.i.currentPlaying == musicIndex;
    float initScale = 1f;

    void OnTriggerEnter(Collider other) {
        if (isGlobalPlayer) {
            return;
        }

        if (other.tag == "Player" || other.tag == "Pest") {
            if (!IsMusicPlaying) {
                MusicManager.i.SwitchMusic(musicIndex);
            }
        }
    }

    void Awake() {
        // Awake reads MusicManager.i, so MusicManager must have run its Awake first.
        UpdateMusic(musicIndex);
        // Only the x scale is read; each pulse scales all three axes from this one value.
        initScale = transform.localScale.x;
    }

    // Start is called before the first frame update
    void Start() {
        if (isGlobalPlayer) {
            UpdateMusic(MusicManager.i.currentPlaying);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isGlobalPlayer && musicIndex != MusicManager.i.currentPlaying)
        {
            UpdateMusic(MusicManager.i.currentPlaying);
        }

        if (isPlaying) {
            if (!IsMusicPlaying) {
                ps.Stop();
                isPlaying = false;
            }
        } else if (IsMusicPlaying) {
            ps.Play();
            isPlaying = true;
        }

        UpdateAnimation();
    }

    void UpdateAnimation() {
        if (!isPlaying) {
            beatRestTime = 0;
            return;
        }

        beatRestTime -= Time.deltaTime;
        // The pulse fires up to 0.03 s early. Adding the interval, rather than resetting to it,
        // keeps any leftover time: an interval of 1.2 with -0.01 remaining gives 1.19.
        if (beatRestTime <= 0.03f) {
            DOTween.Sequence()
            .Append(transform.DOScale(initScale * 0.9f, 0.1f))
            .Append(transform.DOScale(initScale, 0.1f));
            beatRestTime += beatInterval;
        }
    }

    void UpdateMusic(int index) {
        musicIndex = index;
        music = MusicManager.i.musics[index];
        // There is one pulse every two beats; at 100 bpm that is 60/100*2 = 1.2 s.
        beatInterval = (60f/music.bpm) * 2;
    }
}
