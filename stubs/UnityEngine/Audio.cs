// Stand-in for the engine's audio: clips with a length in frames, a source that plays them, a
// mixer that keeps its floats. Each prints what it is told, so that a run can be read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip
    {
        public readonly string name;
        public readonly int frames;

        public AudioClip(string name, int frames)
        {
            this.name = name;
            this.frames = frames;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        AudioClip sounding;
        int framesLeft;

        public bool isPlaying
        {
            get { return framesLeft > 0; }
        }

        public void Play()
        {
            Sound(clip, "pitch " + pitch);
        }

        public void PlayOneShot(AudioClip oneShot, float volume)
        {
            Sound(oneShot, "volume " + volume);
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[AudioSource] stop " + sounding.name);
            framesLeft = 0;
        }

        void Sound(AudioClip played, string how)
        {
            Console.WriteLine("[AudioSource] play " + played.name + " " + how);
            sounding = played;
            framesLeft = played.frames;
        }

        // The engine's own frame step: the clip falls silent when its frames are played.
        void Update()
        {
            if (framesLeft > 0) framesLeft--;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            Console.WriteLine("[AudioMixer] " + name + " = " + value);
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }
    }
}
