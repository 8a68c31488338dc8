// Stand-in for the speech library (Crosstales.RTVoice): prints what would be spoken.
using System;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public class Voice
    {
        public string Name;
    }

    public static class Speaker
    {
        public static Voice VoiceForName(string name) => new Voice { Name = name };

        public static void Speak(string text, AudioSource source, Voice voice, bool speakImmediately, float rate, float pitch, float volume)
        {
            Console.WriteLine($"[speech] {voice?.Name}: {text}");
        }
    }
}
