/*
 * Plays background music from the musics list on the camera's audio source. Awake registers the
 * instance and fetches the camera's AudioSource and low-pass filter, so CameraManager.i must
 * already be set. Start resumes the track saved as lastMusic. Update keeps the filter enabled
 * exactly while the camera is at the main menu. SwitchMusic plays a switch sound, waits for it to
 * end, starts the chosen track at its volume and saves the index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public MusicObject[] musics;
    public static MusicManager i;
    public AudioClip switchSound;
    public int currentPlaying;

    AudioSource player;
    AudioLowPassFilter lowPassFilter;
    void Awake() {
        i = this;
        player = CameraManager.i.GetComponent<AudioSource>();
        lowPassFilter = CameraManager.i.GetComponent<AudioLowPassFilter>();

        Debug.LogError(1);
    }

    // Start is called before the first frame update
    void Start() {
        currentPlaying = DataManager.i.gameData.lastMusic;
        // An out-of-range saved index throws here.
        player.clip = musics[currentPlaying].clip;
        Debug.LogError(2);
        player.Play();
    }

    // Update is called once per frame
    void Update() {
        if (lowPassFilter.enabled && !CameraManager.i.IsAtMainMenu)
        {
            lowPassFilter.enabled = false;
        }
        else if (!lowPassFilter.enabled && CameraManager.i.IsAtMainMenu)
        {
            lowPassFilter.enabled = true;
        }
    }

    public void SwitchMusic(int index)
    {
        StartCoroutine(_SwitchMusic(index));
    }

    IEnumerator _SwitchMusic(int index) {
        // Because currentPlaying is set before the wait, readers already see the new index while
        // the switch sound plays.
        if (player.isPlaying)
        {
            currentPlaying = index;
            player.Stop();
            player.PlayOneShot(switchSound);
            // The wait ends when the source reports that nothing is playing, i.e. after the switch
            // sound.
            yield return new WaitUntil(() => !player.isPlaying);
        }

        currentPlaying = index;
        var newMusic = musics[currentPlaying];
        player.clip = newMusic.clip;
        player.volume = newMusic.volume;
        player.Play();

        DataManager.i.gameData.lastMusic = currentPlaying;
        DataManager.i.SaveGameData();
    }
}
