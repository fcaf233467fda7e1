// Plain stand-in for TextMeshPro that lets the scripts run, written for this project.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public virtual string text { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        string _text = "";
        int _characterLimit;

        public string text
        {
            get => _text;
            set => _text = _characterLimit > 0 && value != null && value.Length > _characterLimit ? value.Substring(0, _characterLimit) : value ?? "";
        }

        public int characterLimit
        {
            get => _characterLimit;
            set { _characterLimit = value < 0 ? 0 : value; text = _text; }
        }
    }
}
