// Stand-in for EazyTools.SoundManager: plays nothing, reports each clip the game asks for through onPlaySound.
using System;
using UnityEngine;

namespace EazyTools.SoundManager
{
    public static class SoundManager
    {
        public static event Action<AudioClip> onPlaySound;

        public static void PlaySound(AudioClip clip, float volume = 1, bool loop = false, Transform transform = null,
            bool playSynced = false, bool forceReplay = false, bool isGlobal = false, Transform track = null,
            bool pitch = false)
        {
            if (clip != null) onPlaySound?.Invoke(clip);
        }
    }
}
