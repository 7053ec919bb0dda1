// Stand-in for TextMeshPro's text component, written from the calls in src/, not TextMeshPro's code.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}
