// Stand-in for the Unity engine (not Unity's code): the keyword recognizer that src/ calls; Engine.Hear hands it what is heard.
using System;
using System.Linq;

namespace UnityEngine.Windows.Speech
{
    public struct PhraseRecognizedEventArgs
    {
        public readonly string text;

        internal PhraseRecognizedEventArgs(string text) { this.text = text; }
    }

    public class KeywordRecognizer
    {
        readonly string[] keywords;

        public event Action<PhraseRecognizedEventArgs> OnPhraseRecognized;

        public KeywordRecognizer(string[] keywords) { this.keywords = keywords; }

        public void Start()
        {
            if (!Engine.recognizers.Contains(this)) Engine.recognizers.Add(this);
        }

        /// <summary>Stops listening for good.</summary>
        public void Dispose() => Engine.recognizers.Remove(this);

        /// <summary>Raises the event with the keyword as written, letter case aside, while started and not disposed, even for a destroyed behaviour.</summary>
        internal void Hear(string phrase)
        {
            var keyword = keywords.FirstOrDefault(k => string.Equals(k, phrase, StringComparison.OrdinalIgnoreCase));
            if (keyword == null || OnPhraseRecognized == null || !Engine.recognizers.Contains(this)) return;
            foreach (Action<PhraseRecognizedEventArgs> handler in OnPhraseRecognized.GetInvocationList())
                Engine.Guard(() => handler(new PhraseRecognizedEventArgs(keyword)));
        }
    }
}
