/*
 * Sweeps the exposed mixer parameter "cFreq" each physics step. A counter bounces between 1 and 99
 * in steps of incr, and the value written is cFMultiplier × counter × 440; for example, a counter
 * of 6 gives 2640.
 */
using UnityEngine;
using UnityEngine.Audio;

public class FMController : MonoBehaviour {

    public AudioMixer masterMixer;
    public float incr;
    public float cFMultiplier;
    public float mFMultiplier;
    private float cnt = 1;
    private bool flip;

	// Use this for initialization
	void Start () 
    {
        cnt = 1;
        flip = false;
        incr = 5;
        cFMultiplier = 1;
        mFMultiplier = 1;
    }

    void FixedUpdate()
    {
        masterMixer.SetFloat("cFreq", cFMultiplier*cnt * 440);

        // With incr 5, the counter goes from 96 to 101, flips, and restarts the descent at 99.
        if (!flip) cnt += incr;
        else cnt -= incr;
        if (cnt >= 100)
        {
            flip = true;
            cnt = 99;
        }
        if (cnt <= 0)
        {
            flip = false;
            cnt = 1;
        }
        Debug.Log("cnt=" + cnt);
    }
}
