/*
 * Each call loads the named clip from Resources again and plays it through a single AudioSource,
 * which is added to the singleton's object on first use. A missing clip only logs a warning, and
 * nothing plays.
 */
using UnityEngine;

// Plays sound effects from Resources/Audio/SE/<name> once on its own AudioSource.
public class AudioManager : Tack.SingletonMonoBehaviour<AudioManager> {
    private AudioSource source;

    public void PlaySe(string name, float volume = 1f) {
        AudioClip clip = Resources.Load<AudioClip>("Audio/SE/" + name);
        if (clip == null) {
            Debug.LogWarning("SE not found: " + name);
            return;
        }
        if (source == null) {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip, volume);
    }
}
