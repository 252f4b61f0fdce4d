/*
 * UpdateSize sets the LayoutElement minimum width to text length × sizePerCharacter plus side
 * margins, capped at maxSize: 20 characters at 3 with margins 10 and 10 give 80, and 40 give 100.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Wish
{
    [ExecuteInEditMode()]
    public class LayoutMaxSize : MonoBehaviour
    {
        public float sizePerCharacter = 3;
        public int maxSize = 100;

        TextMeshProUGUI _tmp;
        LayoutElement _layoutElement;

        public void UpdateSize()
        {
            _tmp = GetComponent<TextMeshProUGUI>();
            _layoutElement = GetComponent<LayoutElement>();
            _layoutElement.minWidth = Mathf.Min(_tmp.text.Length * sizePerCharacter + _tmp.margin.x + _tmp.margin.z, maxSize);
        }
    }
}
