// Plain in-process stand-in for TextMeshPro: only the members the add-on and its example call.
// Text is stored, never laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public sealed class TMP_FontAsset : Object { }

    public static class TMP_Settings
    {
        /// <summary>Present by default, as in a project with TextMeshPro's essentials imported.</summary>
        public static TMP_FontAsset defaultFontAsset = new();
    }

    public enum TextAlignmentOptions { Top }
    public enum TextWrappingModes { NoWrap }
    public enum TextOverflowModes { Ellipsis }

    public class TMP_Text : Graphic
    {
        public TMP_FontAsset font;
        public string text;
        public float fontSize = 36f;
        public bool richText = true;
        public TextAlignmentOptions alignment;
        public TextWrappingModes textWrappingMode;
        public TextOverflowModes overflowMode;
    }

    public sealed class TextMeshProUGUI : TMP_Text { }
}
