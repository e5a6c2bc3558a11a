// Stand-in for TextMeshPro (TMPro): text components holding their text, font, material and direction.
namespace TMPro
{
    /// <summary>
    /// Only two values here; TextMeshPro's enum also has centred, top and justified alignments.
    /// </summary>
    public enum TextAlignmentOptions { Left, Right }

    public class TMP_FontAsset : UnityEngine.Object { }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public TMP_FontAsset font = new TMP_FontAsset { name = "LiberationSans SDF" };
        public UnityEngine.Material fontMaterial = new UnityEngine.Material { name = "LiberationSans SDF Material" };
        public bool isRightToLeftText;
        public float fontSize = 36f;
        public float characterSpacing;
        public bool enableWordWrapping = true;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Left;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
