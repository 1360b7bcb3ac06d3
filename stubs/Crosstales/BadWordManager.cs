// Stand-in for Crosstales Bad Word Filter's BadWordManager: a small working filter over a short list of English swear words, matched as whole words in any case.
// The asynchronous check answers on the next frame, as the real one answers from a coroutine once its worker is done.
using System.Collections;
using System.Text.RegularExpressions;
using Crosstales.Common.Util;

namespace Crosstales.BWF.Manager
{
    public delegate void ContainsComplete(string text, bool result);

    public class BadWordManager : Singleton<BadWordManager>
    {
        private static readonly Regex badWords = new Regex(
            @"\b(fuck|shit|bitch|bastard|asshole|dick|cunt|piss|cock|slut|whore|wanker)\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public event ContainsComplete OnContainsComplete;

        public bool Contains(string text)
        {
            return !string.IsNullOrEmpty(text) && badWords.IsMatch(text);
        }

        public void ContainsAsync(string text)
        {
            StartCoroutine(Contains_Complete(text, Contains(text)));
        }

        private IEnumerator Contains_Complete(string text, bool result)
        {
            yield return null;
            OnContainsComplete?.Invoke(text, result);
        }
    }
}

namespace Crosstales.BWF.Filter
{
    internal static class NamespaceMarker { }
}
