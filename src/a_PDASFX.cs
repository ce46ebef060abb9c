/*
 * Drives a device's sound effects each physics step. sendModeOn chooses between a receive and a
 * send clip; that clip restarts with a random pitch while the matching flag is on and stops when
 * the flag is off. It also sets three delay fields from one of three presets chosen by altDelay
 * and enableDelay. State comes from public fields that other code sets.
 */
using UnityEngine;
using UnityEngine.Audio;

public class a_PDASFX : MonoBehaviour {

    public bool sendModeOn; // on off
    public bool isSending;
    public bool isReceiving;
    public int powerState;
    [SerializeField] private int pitchIndex;
    private bool tonesPlaying;
    private bool senderPlaying;

    public bool altDelay;
    public bool enableDelay;
    public int keyVal1;
    public int keyVal2;
    public int keyVal3;
    public int keyVal4;


    public AudioMixer masterMixer;
    public float delayTime;
    public float delayDecay;
    public float wetlevel;
    public float wetlevel2;

    AudioSource audioSource;
    public AudioClip[] toneClips;
    public AudioClip[] sendClipsLow;
    public AudioClip[] sendClipsMed;
    public AudioClip[] sendClipsHigh;
    public AudioClip[] sendClipsVHigh;
    public AudioClip[] receiveClips;
    public float vol = 1.0f;
    

    // Use this for initialization
    void Start() {
        audioSource = GetComponent<AudioSource>();
        enableDelay = false;
        altDelay = false;
        powerState = 0;
        sendModeOn = false;
        pitchIndex = 0;
        isSending = false;
        isReceiving = false;
        keyVal1 = 0;
        keyVal2 = 0;
        keyVal3 = 0;
        keyVal4 = 0;
        tonesPlaying = false;
        senderPlaying = false;
    }

    private void FixedUpdate()
    {
        // altDelay wins over enableDelay, so with both true the 2000/100/100 preset applies.
        if (!altDelay)
        {
            if (!enableDelay) DisableDelay();
            else EnableDelay();
        } else { AltDelay(); }

        // Out-of-range values are replaced by a random 0 to 2, since Range with ints excludes 3.
        if (powerState > 3 || powerState < 0) powerState = Random.Range(0, 3);
        if (!sendModeOn)
        {
            Debug.Log("ReceiveModeOn");
            if (isReceiving && !audioSource.isPlaying)
            {
                audioSource.clip = receiveClips[powerState];
                // Each new receive clip gets a random pitch between 0.9 and 1.1.
                audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                audioSource.Play();
                
            }
            if (!isReceiving) audioSource.Stop();
        }
        else
        {
            Debug.Log("SendModeOn");
            if (isSending && !audioSource.isPlaying)
            {
                // Picks one of slots 0 to 7, so sendClipsLow needs at least 8 clips; the other
                // send arrays are not read here.
                audioSource.clip = sendClipsLow[UnityEngine.Random.Range(0, 8)];
                audioSource.pitch = UnityEngine.Random.Range(0.95f, 1.051f);
                audioSource.Play();
            }
            if (!isSending) audioSource.Stop();
        }
    }

    public void EnableDelay()
    {
        delayTime = 3000f;
        delayDecay = 50f;
        wetlevel = 100f;
    }

    public void DisableDelay()
    {
        delayTime = 0f;
        delayDecay = 0f;
        wetlevel = 0f;
    }
    public void AltDelay()
    {
        delayTime = 2000f;
        delayDecay = 100f;
        wetlevel = 100f;

    }
}
