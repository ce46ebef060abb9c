/*
 * Plays wind ambience: slot 0 once at start, then a random clip from slots 0 to 3 whenever the
 * source falls silent, so windClipsLong needs at least four clips.
 */
using UnityEngine;
using System;

public class a_Wind : MonoBehaviour {

    public AudioClip[] windClipsLong;
    AudioSource audioSource;
    public float vol = 1;
    public int indexer;

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        indexer = 0;
        audioSource.PlayOneShot(windClipsLong[indexer],vol);
	}
	
	// Update is called once per frame
	void Update () {
	    if(!audioSource.isPlaying ) {
            indexer = UnityEngine.Random.Range(0,4);
            audioSource.clip = windClipsLong[indexer];
            audioSource.Play();
        
        }
	}
}
