/*
 * Plays background music for one of five game stages, chosen by gameStage, from the matching clip
 * array. Start plays slot 0 of that array once; afterwards Update waits until the AudioSource is
 * silent and then starts a random clip. When puzzleSuccess is false it draws from slots 0–8 with
 * 2, 5 and 8 moved down one; when true it draws only slots 2, 5 and 8. Both fields are read each
 * time a clip ends, so changing them from outside takes effect at the next clip.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class a_MusicLoops : MonoBehaviour {

    /// <summary>
    /// One array per game stage (0 to 4); each needs at least 9 clips, since slots up to 8 can be
    /// picked.
    /// </summary>
    public AudioClip[] musicClips1;
    public AudioClip[] musicClips2;
    public AudioClip[] musicClips3;
    public AudioClip[] musicClips4;
    public AudioClip[] musicClips5;

    public AudioClip[] transitionSFX;

    int[] loopIndexes = new int[6]{0,1,3,4,6,7};
    /// <summary>
    /// Slots drawn only when puzzleSuccess is true.
    /// </summary>
    int[] puzzleIndexes = new int[3] { 2, 5, 8 };

    /// <summary>
    /// Fetched in Start, so the GameObject needs an AudioSource component.
    /// </summary>
    AudioSource audioSource;
    public float vol;
    public int rateState;
    public int noteState;
    public int gameStage;
    public int indexer;
    public bool puzzleSuccess;

    private void Awake()
    {
        
    }

    void Start()
    {
        // vol is overwritten here and used only for the first one-shot; later clips play at the
        // source's own volume.
        vol = 1;
        indexer = 0;
        audioSource = GetComponent<AudioSource>();
        // A gameStage outside 0 to 4 plays nothing here and nothing later in Update either.
        switch( gameStage )
        {
            case 0:
                    {
                        indexer = 0;
                        audioSource.PlayOneShot(musicClips1[0], vol);
                        break;
                    }
            case 1: {
                        indexer = 0;
                        audioSource.PlayOneShot(musicClips2[0], vol); 
                    break;
                    }
            case 2: {
                        indexer = 0;
                        audioSource.PlayOneShot(musicClips3[0], vol); 
                    break;
                    }
            case 3: {
                        indexer = 0;
                        audioSource.PlayOneShot(musicClips4[0], vol); 
                    break;
                    }
            case 4: {
                        indexer = 0;
                        audioSource.PlayOneShot(musicClips5[0], vol);
                            break;
                    }
            default:
                break;

        }

        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs each frame but only picks a clip once the source has stopped, so one clip plays to
        // its end before the next starts.
        if( !audioSource.isPlaying )
        {
            if (!puzzleSuccess)
            {
                switch (gameStage)
                {
                    case 0:
                        {
                            // Range with ints excludes the upper bound, giving 0 to 8. A roll of 5
                            // becomes 4, so slots 1, 4 and 7 are twice as likely as 0, 3 or 6, and
                            // 2, 5 and 8 never play in this branch.
                            indexer = UnityEngine.Random.Range(0, 9);
                            if(indexer == 2 || indexer == 5 || indexer == 8){
                                indexer--;
                                }
                            audioSource.clip = musicClips1[indexer];
                            audioSource.Play();
                            break;

                        }
                    case 1:
                        {
                            indexer = UnityEngine.Random.Range(0, 9);
                            if (indexer == 2 || indexer == 5 || indexer == 8)
                            {
                                indexer--;
                            }
                            audioSource.clip = musicClips2[indexer];

                            audioSource.Play();
                            break;
                        }
                    case 2:
                        {
                            indexer = UnityEngine.Random.Range(0, 9);
                            if (indexer == 2 || indexer == 5 || indexer == 8)
                            {
                                indexer--;
                            }
                                audioSource.clip = musicClips3[indexer];
                            
                            audioSource.Play();
                            break;
                        }
                    case 3:
                        {
                            indexer = UnityEngine.Random.Range(0, 9);
                            if (indexer == 2 || indexer == 5 || indexer == 8)
                            {
                                indexer--;
                            }
                                audioSource.clip = musicClips4[indexer];
                            
                            audioSource.Play();
                            break;
                        }
                    case 4:
                        {
                            indexer = UnityEngine.Random.Range(0, 9);
                            if (indexer == 2 || indexer == 5 || indexer == 8)
                            {
                                indexer--;
                            }
                                audioSource.clip = musicClips5[indexer];
                            
                            audioSource.Play();
                            break;
                        }
                }
            } else
            {
                // we are in the puzzle level,
                switch (gameStage)
                {
                    case 0:
                        {
                            // Picks one of the three puzzle slots from puzzleIndexes, e.g. a roll of
                            // 1 gives slot 5.
                            indexer = UnityEngine.Random.Range(0, puzzleIndexes.Length);
                            indexer = puzzleIndexes[indexer];
                            audioSource.clip = musicClips1[indexer];
                            audioSource.Play();
                            break;
                        }
                    // Stages 1 to 4 repeat the stage 0 draw against their own arrays; each draw is
                    // fresh, so the same slot can come up twice in a row.
                    case 1:
                        {
                            indexer = UnityEngine.Random.Range(0, puzzleIndexes.Length);
                            indexer = puzzleIndexes[indexer];
                            audioSource.clip = musicClips2[indexer];
                            audioSource.Play();
                            break;
                        }
                    case 2:
                        {
                            indexer = UnityEngine.Random.Range(0, puzzleIndexes.Length);
                            indexer = puzzleIndexes[indexer];
                            audioSource.clip = musicClips3[indexer];
                            audioSource.Play();
                            break;
                        }
                    case 3:
                        {
                            indexer = UnityEngine.Random.Range(0, puzzleIndexes.Length);
                            indexer = puzzleIndexes[indexer];
                            audioSource.clip = musicClips4[indexer];
                            audioSource.Play();
                            break;
                        }
                    case 4:
                        {
                            indexer = UnityEngine.Random.Range(0, puzzleIndexes.Length);
                            indexer = puzzleIndexes[indexer];
                            audioSource.clip = musicClips5[indexer];
                            audioSource.Play();
                            break;
                        }
                }
            }
        }
    }
}
