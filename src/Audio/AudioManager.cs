/*
 * Loads every audio clip under three resource folders into name-keyed tables at start, then plays
 * them on request. Background music goes through the audio source of the object named "Main
 * Camera"; sound effects go through the audio component of whatever object the caller passes.
 * Start must have run before any play call, since the tables and the shared source are only set
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Audio
{
    public class AudioManager : MonoBehaviour
    {
        Dictionary<string, AudioClip> bgm;
        Dictionary<string, AudioClip> bgm_atmo;
        Dictionary<string, AudioClip> sound;

        AudioSource audioSrc;

        public AudioManager() {
        }

        /// <summary>
        /// Reads the music source cached in Start, so it reflects music only, not sound effects
        /// played on other objects.
        /// </summary>
        public bool isBgmPlaying() {
                return audioSrc.isPlaying;
        }

        public void Start()
        {
            bgm = new Dictionary<string, AudioClip>();
            bgm_atmo = new Dictionary<string, AudioClip>();
            sound = new Dictionary<string, AudioClip>();

            audioSrc = GameObject.Find("Main Camera").audio;

            // Keys are clip names, so two clips with the same name in one folder make Add throw
            // and stop the remaining loads.
            foreach (var clip in Resources.LoadAll<AudioClip>("Audio/bgm"))
            {
                bgm.Add(clip.name, clip);
                Debug.Log("Loaded BGM : " + clip.name); 
            }

            foreach (var clip in Resources.LoadAll<AudioClip>("Audio/bgm_atmo"))
            {
                bgm_atmo.Add(clip.name, clip);
                Debug.Log("Loaded ATMO BGM : " + clip.name); 
            }

            foreach (var clip in Resources.LoadAll<AudioClip>("Audio/sound"))
            {
                sound.Add(clip.name, clip);
                Debug.Log("Loaded SOUND : " + clip.name); 
            }
        }

        public void playSound(GameObject objectGO, string name)
        {
            if (string.IsNullOrEmpty(name)) {
                return;
            }

            // Unknown names are ignored without any message.
            if (sound.ContainsKey(name))
            {
                objectGO.audio.clip = sound[name];
                objectGO.audio.Play();
            }
        }

        public void playBGM(string name)
        {
            if (string.IsNullOrEmpty(name)) {
                return;
            }

            if (bgm.ContainsKey(name))
            {
                // Requesting the track that is already playing does nothing, so a caller that runs
                // every GUI pass can ask for it repeatedly without restarting it.
                if (audioSrc.clip == bgm[name] && audioSrc.isPlaying)
                {
                    return;
                }

                audioSrc.clip = bgm[name];
                audioSrc.Play();
                Debug.Log("Playing BGM " + name);
            }
        }
    }

}
