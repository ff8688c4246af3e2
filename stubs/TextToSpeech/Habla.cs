// Stand-in of the phone's speech engine: speaking writes "speech: <text>" to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.TextToSpeech.Abstractions;

namespace Xamarin.Essentials
{
    public class Locale
    {
        public string Name { get; internal set; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }

        public float? Volume { get; set; }

        public float? Pitch { get; set; }
    }

    public static class TextToSpeech
    {
        /// <summary>
        /// Options are ignored and the task completes at once, while Xamarin.Essentials completes
        /// it only after speaking ends.
        /// </summary>
        public static Task SpeakAsync(string text, SpeechOptions options = null)
        {
            Console.WriteLine("speech: " + text);
            return Task.CompletedTask;
        }

        public static Task<IEnumerable<Locale>> GetLocalesAsync()
        {
            return Task.FromResult(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => new Locale { Name = c.NativeName }));
        }
    }
}

namespace Plugin.TextToSpeech.Abstractions
{
    public struct CrossLocale
    {
    }

    public interface ITextToSpeech
    {
        Task Speak(string text, CrossLocale? crossLocale = null, float? pitch = null, float? speakRate = null, float? volume = null, CancellationToken cancelToken = default);
    }
}

namespace Plugin.TextToSpeech
{
    public static class CrossTextToSpeech
    {
        static ITextToSpeech actual;

        public static ITextToSpeech Current => actual ?? (actual = new Voz());

        public static void Dispose()
        {
            actual = null;
        }

        class Voz : ITextToSpeech
        {
            public Task Speak(string text, CrossLocale? crossLocale, float? pitch, float? speakRate, float? volume, CancellationToken cancelToken)
            {
                // Locale, pitch, rate, volume and the cancellation token are dropped.
                return Xamarin.Essentials.TextToSpeech.SpeakAsync(text);
            }
        }
    }
}
