/*
 * Holds delay settings and a mixer reference; its physics step does nothing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class a_DelayController : MonoBehaviour {

    public AudioMixer masterMixer;
    public float delayTime;
    public float delayDecay;
    public float wetlevel;

    private void FixedUpdate()
    {
    }
}
