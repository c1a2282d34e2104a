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

        /// <summary>Raises the event with the keyword as written, letter case aside; handlers of destroyed behaviours are passed over.</summary>
        internal void Hear(string phrase)
        {
            var keyword = keywords.FirstOrDefault(k => string.Equals(k, phrase, StringComparison.OrdinalIgnoreCase));
            if (keyword == null || OnPhraseRecognized == null) return;
            foreach (Action<PhraseRecognizedEventArgs> handler in OnPhraseRecognized.GetInvocationList())
                if (!(handler.Target is Object owner) || owner != null)
                    Engine.Guard(() => handler(new PhraseRecognizedEventArgs(keyword)));
        }
    }
}
