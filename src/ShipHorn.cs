/*
 * Plays the clip once through the required AudioSource on each Play call; plays may overlap.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ShipHorn : MonoBehaviour {

    public AudioClip clip;
    private AudioSource audio;

    private void Awake() {
        audio = GetComponent<AudioSource>();
    }

    public void Play() {
        audio.PlayOneShot(clip);
    }
}
