// Stand-in for TextMesh Pro: a text component that keeps the text it is given; nothing is drawn.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : Component
{
    public string text { get; private set; } = "";

    public void SetText(string value)
    {
        text = value;
    }
}
