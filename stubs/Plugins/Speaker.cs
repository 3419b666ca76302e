// Stand-in for the Crosstales RT-Voice text-to-speech plug-in: voices with a culture, and
// SpeakNative, which prints the text and is speaking for a span of game time that grows with the
// text's length and shrinks with the rate.
using System;
using System.Collections.Generic;
using System.Linq;
using Crosstales.RTVoice.Model;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public delegate void SpeakEvent(Wrapper wrapper);

    public static class Speaker
    {
        static readonly List<Voice> voices = new List<Voice>
        {
            new Voice("Microsoft Server Speech Text to Speech Voice (en-IN, Heera)", "en-IN"),
            new Voice("English (Great Britain)", "en-GB")
        };
        static float speakingUntil;

        public static event SpeakEvent OnSpeakStart;
        public static event SpeakEvent OnSpeakComplete;

        public static bool isTTSAvailable { get { return voices.Count > 0; } }
        public static bool isSpeaking { get { return Time.time < speakingUntil; } }

        public static bool isVoiceForCultureAvailable(string culture) { return VoiceForCulture(culture) != null; }

        public static bool isVoiceForNameAvailable(string name) { return voices.Any(v => v.Name == name); }

        public static Voice VoiceForCulture(string culture) { return voices.FirstOrDefault(v => v.Culture == culture); }

        public static void SpeakNative(string text, Voice voice, float rate = 1f)
        {
            Console.WriteLine("Speak: " + text);
            // Unlike RT-Voice, which speaks through the platform's voices and raises
            // OnSpeakComplete when done, this stub only sets a span of game time: 10 characters at
            // rate 1 give 0.2 + 0.6 = 0.8 s.
            speakingUntil = Time.time + (0.2f + 0.06f * text.Length) / rate;
            if (OnSpeakStart != null) OnSpeakStart(new Wrapper(text, voice, rate));
        }

        public static void Silence() { speakingUntil = 0; }
    }
}

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public Voice(string name, string culture)
        {
            Name = name;
            Culture = culture;
        }

        public string Name { get; private set; }
        public string Culture { get; private set; }
    }

    public class Wrapper
    {
        public Wrapper(string text, Voice voice, float rate)
        {
            Text = text;
            Voice = voice;
            Rate = rate;
        }

        public string Text { get; private set; }
        public Voice Voice { get; private set; }
        public float Rate { get; private set; }
    }
}

namespace Crosstales.RTVoice.Util
{
}
