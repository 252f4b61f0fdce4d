/*
 * Appearance vocabulary for characters: clothing colors, sprite layers, hat styles, and a struct
 * pairing one layer with its sprites. ClothingColor uses explicit values in steps of ten, grouped
 * as colors from 10 to 120, neutrals from 200 to 220 and skin tones from 510 to 620. Stored
 * numbers therefore don't shift if members are reordered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
	[System.Serializable]
	public enum ClothingColor
	{
		Red = 10,
		Brown = 20,
		Orange = 30,
		Hazel = 40,
		Yellow = 50,
		Green = 60,
		Blue = 70,
		Darkblue = 80,
		Purple = 90,
		Darkpink = 100,
		Pink = 110,
		Lightpink = 120,
		White = 200,
		Gray = 210,
		Black = 220,
		/// <summary>
		/// Skin tones step by 10, so SkinTone1 is 510 and SkinTone12 is 620.
		/// </summary>
		SkinTone1 = 510,
		SkinTone2 = 520,
		SkinTone3 = 530,
		SkinTone4 = 540,
		SkinTone5 = 550,
		SkinTone6 = 560,
		SkinTone7 = 570,
		SkinTone8 = 580,
		SkinTone9 = 590,
		SkinTone10 = 600,
		SkinTone11 = 610,
        SkinTone12 = 620,
	}

	[System.Serializable]
	public enum ClothingLayer
	{
		FrontArms,
		BackArms,
		FrontGloves,
		BackGloves,
		Back,
		Tail,
		FrontSleeves,
		Hat,
		Hair,
		Eyes,
		Mouth,
		Ears,
		Head,
		Chest,
		Body,
		Pants,
		Legs,
		Overlay,
        Face,
		HairAccessory
    }


	[System.Serializable]
	public enum HatType
	{
		Default,
		Hat,
		Helmet,
		Mask,
		MaskCover,
        Halo,
        Horns,
        None
	}

	[System.Serializable]
	public struct ClothingLayerInfo
	{
		public ClothingLayer clothingLayer;
		public Sprite[] sprites;
	}
}
