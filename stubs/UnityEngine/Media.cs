// Stand-in for the Unity engine's audio, renderers and animator: clips are silent and timed,
// each sound started prints a line; renderers and the animator hold what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays in real time, whatever the time scale.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        float clipEnd, shotsEnd;

        public bool isPlaying => Engine.realTime < clipEnd || Engine.realTime < shotsEnd;

        public void Play()
        {
            clipEnd = clip == null ? 0f : Engine.realTime + clip.length;
            Console.WriteLine($"[sound] {name} plays {clip?.name}");
        }

        public void Stop()
        {
            clipEnd = shotsEnd = 0f;
        }

        public void PlayOneShot(AudioClip shot, float volumeScale = 1f)
        {
            shotsEnd = Math.Max(shotsEnd, Engine.realTime + shot.length);
            Console.WriteLine($"[sound] {name} plays {shot.name}");
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[3];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string state = "";

        public void Play(string stateName)
        {
            state = stateName;
        }
    }
}
