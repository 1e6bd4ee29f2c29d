/*
 * Asset for one music track, holding its playback volume, its tempo in beats per minute and an
 * interrupt flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Music", menuName = "Inventory/Music", order = 1)]
public class MusicObject : ScriptableObject {
    public AudioClip clip;
    public float volume = 1;
    public int bpm = 100;
    public bool canInterrupt = true;
}
