// Stand-in for the text mesh plug-in (TMPro): text components whose visible text shows on the start's screen.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract class TMP_Text : MaskableGraphic, IScreenText
    {
        static readonly Regex Tags = new Regex("<[^<>]*>");
        [SerializeField] protected string m_text = "";
        readonly TMP_TextInfo m_TextInfo = new TMP_TextInfo();

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public float lineSpacing;
        public int maxVisibleCharacters = 99999;

        /// <summary>The text as shown: rich-text tags removed.</summary>
        public string GetParsedText() => Tags.Replace(m_text, "");

        public TMP_TextInfo textInfo { get { ForceMeshUpdate(); return m_TextInfo; } }

        /// <summary>
        /// Only recounts the characters of the tag-stripped text; TextMesh Pro also rebuilds the
        /// mesh and strips only the tags it recognises.
        /// </summary>
        public void ForceMeshUpdate() { m_TextInfo.characterCount = GetParsedText().Length; }

        public void SetText(string sourceText) { text = sourceText; }

        public string ScreenText
        {
            get
            {
                if (!IsShown()) return null;
                string s = GetParsedText();
                if (maxVisibleCharacters < s.Length) s = s.Substring(0, Mathf.Max(0, maxVisibleCharacters));
                return s.Length == 0 ? null : s;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
