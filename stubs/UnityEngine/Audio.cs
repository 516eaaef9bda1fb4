/*
 * Stands in for the Unity engine's sound: no output. Play and PlayOneShot print a line with the
 * object and the clip in place of the speakers; a playing source's time runs in real time.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        float level = 1f;

        // held between 0 and 1
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public void Play()
        {
            time = 0f;
            isPlaying = true;
            Console.WriteLine("sound: " + name + " plays " + clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Console.WriteLine("sound: " + name + " plays " + clip + " once");
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying || clip == null)
                return;
            time += seconds;
            if (time >= clip.length)
            {
                if (loop)
                    time -= clip.length;
                else
                    isPlaying = false;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }

        public override string ToString()
        {
            List<string> set = new List<string>();
            foreach (KeyValuePair<string, float> v in values)
                set.Add(v.Key + " " + v.Value);
            return name + " (" + string.Join(", ", set) + ")";
        }
    }
}
