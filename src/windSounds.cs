using UnityEngine;

public class windSounds : MonoBehaviour {

    public AudioClip[] windClip;
    private int windIndex;
    private AudioSource windSource;
    public float vol;

    // Use this for initialization
    void Start()
    {
        vol = .5f;
        // Plays slot 10 once, so windClip needs at least 11 entries.
        windIndex = 10;
        windSource = GetComponent<AudioSource>();

        windSource.PlayOneShot(windClip[windIndex], vol);
    }

    // Update is called once per frame
    void Update()
    {

 
    }
}
