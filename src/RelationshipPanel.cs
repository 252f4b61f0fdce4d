/*
 * One row of the relationship screen: portrait, name, title, heart sliders and three status icons.
 * Gifted and talked-to swap between on and off checkbox sprites. The keepsake icon always shows
 * the keepsake sprite, at full opacity when given and at 40% alpha when not.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class RelationshipPanel : MonoBehaviour
    {
        public Image npcImage;
        public TextMeshProUGUI npcNameTMP;
        public TextMeshProUGUI npcTitleTMP;
        public List<Slider> hearts;
        public Image giftedImage;
        public Image talkedToImage;
        public Image keepsakeImage;

        public Sprite checkBoxOff;
        public Sprite checkBoxOn;

        public void SetGifted(bool gifted)
        {
            giftedImage.sprite = gifted ? checkBoxOn : checkBoxOff;
        }

        public void SetTalkedTo(bool talkedTo)
        {
            talkedToImage.sprite = talkedTo ? checkBoxOn : checkBoxOff;
        }

        public void SetGaveKeepsake(bool gaveKeepsake, Sprite keepsakeIcon)
        {
            // With a null keepsakeIcon the Image has no sprite, and Unity draws it as a plain
            // tinted rectangle.
            keepsakeImage.sprite = keepsakeIcon;
            if (gaveKeepsake)
            {
                keepsakeImage.color = Color.white;
            }
            else
            {
                keepsakeImage.color = new Color(1f, 1f, 1f, 0.4f);
            }
        }
    }
}
