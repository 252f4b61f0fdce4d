/*
 * Draws a layered player figure out of UI Images for the main menu and rebuilds every layer each
 * frame. Update reads the character from the character-creation screen when one is assigned,
 * otherwise from the current save. It copies frame indices and offsets from the AnimationIndex
 * components, then calls UpdateBodyPart for body layers and UpdateArmorPiece for clothing layers.
 * The SetClothingLayer overloads and UnequipArmor only swap the sprite arrays and hat mode held in
 * fields, so the images change on the next Update. A layer whose array is null, empty or too short
 * for its index is hidden by clearing its sprite and colour.
 */
namespace Wish
{
	using UnityEngine;
	using UnityEngine.UI;
	using Sirenix.OdinInspector;
	using System.Linq;

	public class PlayerAnimationLayersMainMenu : MonoBehaviour
	{
		#region Header
		/// <summary>
		/// Update overwrites the public index and offset fields every frame from the matching
		/// AnimationIndex, so values typed into them in the inspector do not persist.
		/// </summary>
		[Header("Head")]
		public int headIndex;
		public Vector2 headOffset;

		[SerializeField]
		Image _head;

        [SerializeField]
		Sprite[] _headSprites;

		[SerializeField]
		AnimationIndex _headAnimations;

		[Header("Arms")]
		public int topArmIndex;
		public Vector2 armOffset;

		[SerializeField]
		Image _topArms;

        [SerializeField]
        Sprite[] _topArmSprites;

        [SerializeField]
        AnimationIndex _topArmAnimations;

        /// <summary>
        /// Bottom arms have no offset of their own; Update draws them with armOffset, which comes
        /// from the top-arm animation.
        /// </summary>
        [Space]
        public int bottomArmIndex;

        [SerializeField]
		Image _bottomArm;

		[SerializeField]
		Sprite[] _bottomArmSprites;

		[SerializeField]
		AnimationIndex _bottomArmAnimations;

        [Header("Legs")]
		public int legIndex;
		public Vector2 legOffset;

		[SerializeField]
		Image _leg;

        [SerializeField]
		Sprite[] _legSprites;

		[SerializeField]
		AnimationIndex _legAnimations;

        [Header("Chest")]
        public int chestIndex;
        public Vector2 chestOffset;

        [SerializeField]
        Image _chest;

        [SerializeField]
        Sprite[] _chestSprites;

        [SerializeField]
        AnimationIndex _chestAnimations;

        [Header("Mouth")]
        public int mouthIndex;
        public Vector2 mouthOffset;

        [SerializeField]
        Image _mouth;

        [SerializeField]
        Sprite[] _mouthSprites;

        [SerializeField]
        AnimationIndex _mouthAnimations;

        [Header("Eyes")]
        public int eyeIndex;
        public Vector2 eyeOffset;

        [SerializeField]
        Image _eye;

        [SerializeField]
        Sprite[] _eyeSprites;

        [SerializeField]
        AnimationIndex _eyeAnimations;

        /// <summary>
        /// The clothing images below have no AnimationIndex of their own; Update picks their frame
        /// with the index of a body layer, such as arms, chest or legs.
        /// </summary>
        [Header("Other Clothing")]
        [SerializeField]
		Image _gloves;

		[SerializeField]
		Sprite[] _glovesSprites;

        [SerializeField]
		Image _backGloves;

		[SerializeField]
		Sprite[] _backGlovesSprites;

		[SerializeField]
		Image _sleeves;

		[SerializeField]
		Sprite[] _sleevesSprites;

        [SerializeField]
		Image _hat;

		[SerializeField]
		Sprite[] _hatSprites;

		[SerializeField]
		Image _hair;

		[SerializeField]
		Sprite[] _hairSprites;

		[SerializeField]
		Image _ears;

		[SerializeField]
		Sprite[] _earsSprites;

		[SerializeField]
		Image _chestArmor;

		[SerializeField]
		Sprite[] _chestArmorSprites;

		[SerializeField]
		Image _pants;

		[SerializeField]
		Sprite[] _pantsSprites;

		[SerializeField]
		Image _back;

		[SerializeField]
		Sprite[] _backSprites;

		[SerializeField]
		Image _tail;

		[SerializeField]
		Sprite[] _tailSprites;

		[SerializeField]
		Image _face;

        [SerializeField]
        Sprite[] _faceSprites;

        /// <summary>
        /// Ears are parented here for every race except 1; see the ears step in Update.
        /// </summary>
        [SerializeField]
        Transform _headTransform;
		#endregion

		[SerializeField]
		CharacterCreation _characterCreation;

        /// <summary>
        /// Chooses how hair is drawn under a hat. It is set from ClothingLayerData.HatHair when
        /// helmet data is applied, and reset to Default when the hat is unequipped.
        /// </summary>
        HatType _hatType;

        public CharacterData character;

        /// <summary>
        /// Odin's Button attribute also lets this method be run from a button in the inspector.
        /// </summary>
        [Button]
        public void Update()
        {
            if (_characterCreation)
            {
                character = _characterCreation.CurrentCharacter;
            }
            else
            {
                // Without a CharacterCreation reference, GameSave.Instance and its current save
                // must exist, or this line throws on every call.
                character = GameSave.Instance.CurrentSave.characterData;
            }

			//Update offsets in inspector
			topArmIndex = _topArmAnimations.index;
			bottomArmIndex = _bottomArmAnimations.index;
			armOffset = _topArmAnimations.offset;

			headIndex = _headAnimations.index;
			headOffset = _headAnimations.offset;

			chestIndex = _chestAnimations.index;
			chestOffset = _chestAnimations.offset;

			legIndex = _legAnimations.index;
			legOffset = _legAnimations.offset;

			eyeIndex = _eyeAnimations.index;
			eyeOffset = _eyeAnimations.offset;

			mouthIndex = _mouthAnimations.index;
			mouthOffset = _mouthAnimations.offset;

            // Body parts are placed by their offset, while the clothing pieces below are placed by
            // depth only, with x and y reset to 0 inside their parent.
            UpdateBodyPart(_head, _headSprites, headIndex, headOffset);
            UpdateBodyPart(_topArms, _topArmSprites, topArmIndex, armOffset);
            UpdateBodyPart(_bottomArm, _bottomArmSprites, bottomArmIndex, armOffset);
            UpdateBodyPart(_leg, _legSprites, legIndex, legOffset);
            UpdateBodyPart(_chest, _chestSprites, chestIndex, chestOffset);
            UpdateBodyPart(_mouth, _mouthSprites, mouthIndex, mouthOffset);
            UpdateBodyPart(_eye, _eyeSprites, eyeIndex, eyeOffset);

            // The number passed as sortingOrder sets the piece's z depth in UpdateArmorPiece; for
            // example, gloves at 23 end at -0.023 relative to their parent's parent.
            UpdateArmorPiece(_gloves, _glovesSprites, topArmIndex, 23, 23);
            UpdateArmorPiece(_backGloves, _backGlovesSprites, bottomArmIndex, 8, 8);
            UpdateArmorPiece(_sleeves, _sleevesSprites, topArmIndex, 22, 22);

            // Hair follows the chest frame. Hat shifts the index by 16, so the hair array needs
            // chestIndex + 17 entries or the hair is hidden. Helmet passes null, which always
            // hides the hair.
            switch (_hatType)
            {
                case HatType.Default:
                    UpdateArmorPiece(_hair, _hairSprites, chestIndex, 19, 19);
                    break;
                case HatType.Hat:
                    UpdateArmorPiece(_hair, _hairSprites, chestIndex + 16, 19, 19);
                    break;
                case HatType.Helmet:
                    UpdateArmorPiece(_hair, null, chestIndex, 19, 19);
                    break;
            }

            UpdateArmorPiece(_hat, _hatSprites, chestIndex, 20, 20);

            //Update ears parent constraint
            if(character.race == 1)
            {
                // Race 1 ears hang from this root at sort order 21 instead of following the head
                // transform at 14. The reparenting must come before UpdateArmorPiece, because that
                // method reads the new parent's z.
                _ears.transform.SetParent(transform);
                UpdateArmorPiece(_ears, _earsSprites, chestIndex, 21, 21);
            }
            else
            {
                _ears.transform.SetParent(_headTransform);
                UpdateArmorPiece(_ears, _earsSprites, chestIndex, 14, 14);
            }
            
            // For non-male characters the chest frame is shifted by 4 and wrapped by the array
            // length: with 8 sprites, chestIndex 2 gives 6 and chestIndex 5 gives 1. Mathf.Max and
            // the ?? 1 keep the modulus at 1 or more, so a null or empty array cannot cause a
            // division by zero; such an array is then hidden anyway.
            UpdateArmorPiece(_chestArmor, _chestArmorSprites, character.male ? chestIndex : (chestIndex + 4) % Mathf.Max((_chestArmorSprites?.Length ?? 1),1), 13, 13);
			UpdateArmorPiece(_pants, _pantsSprites, legIndex, 9, 9);
			UpdateArmorPiece(_tail, _tailSprites, chestIndex, 2, 28);
			UpdateArmorPiece(_back, _backSprites, chestIndex, 3, 27);
			UpdateArmorPiece(_face, _faceSprites, chestIndex, 18, 18);
        }

        /// <summary>
        /// Shows sprites[index] at the offset divided by 24; for example, an offset of (48, -24)
        /// puts the image at (2, -1, 0) locally. An index outside the array, or a null array, hides
        /// the image but leaves its last position unchanged.
        /// </summary>
        void UpdateBodyPart(Image renderer, Sprite[] sprites, int index, Vector2 offset)
        {
            if (index < 0 || sprites == null || index >= sprites.Length)
            {
                renderer.sprite = null;
                renderer.color = Color.clear;
                return;
            }

            renderer.sprite = sprites[index];
            renderer.color = Color.white;
            renderer.transform.localPosition = offset * (1f / 24f);
        }

        /// <summary>
        /// Shows sprites[index] at x = y = 0 and z = -sortingOrder × 0.001 minus the parent's local
        /// z, so the parent's z plus this z always sums to -sortingOrder × 0.001. With order 13 and
        /// a parent at z 0.02, the local z is -0.033. The transform must have a parent, and missing
        /// or out-of-range sprites hide the image.
        /// </summary>
        void UpdateArmorPiece(Image renderer, Sprite[] sprites, int index, int sortingOrder, int northSortingOrder)
        {
            if (sprites == null || sprites.Length == 0 || index >= sprites.Length || index < 0)
            {
                renderer.sprite = null;
                renderer.color = Color.clear;
                return;
            }
            renderer.sprite = sprites[index];
            renderer.color = Color.white;
            renderer.transform.localPosition = new Vector3(0, 0, -sortingOrder * 0.001f - renderer.transform.parent.localPosition.z + 0);
        }

        /// <summary>
        /// Maps top-arm frame 15 to 0 and frame 45 to 5; every other frame gives -1.
        /// </summary>
        int BottomArmsLayer
        {
            get
            {
                switch (topArmIndex)
                {
                    case 15:
                        return 0;
                    case 45:
                        return 5;
                }

                return -1;
            }
        }


        /// <summary>
        /// Replaces the sprite array behind one layer. Passing null hides that layer from the next
        /// Update on. Overlay, and any layer not listed here, is ignored.
        /// </summary>
        public void SetClothingLayer(ClothingLayer clothingLayer, Sprite[] sprites)
        {
            switch (clothingLayer)
            {
                case ClothingLayer.Legs:
                    _legSprites = sprites;
                    break;
                case ClothingLayer.FrontArms:
                    _topArmSprites = sprites;
                    break;
                case ClothingLayer.BackArms:
                    _bottomArmSprites = sprites;
                    break;
                case ClothingLayer.FrontGloves:
                    _glovesSprites = sprites;
                    break;
                case ClothingLayer.BackGloves:
                    _backGlovesSprites = sprites;
                    break;
                case ClothingLayer.Tail:
                    _tailSprites = sprites;
                    break;
                case ClothingLayer.Back:
                    _backSprites = sprites;
                    break;
                case ClothingLayer.FrontSleeves:
                    _sleevesSprites = sprites;
                    break;
                case ClothingLayer.Hat:
                    _hatSprites = sprites;
                    break;
                case ClothingLayer.Hair:
                    _hairSprites = sprites;
                    break;
                case ClothingLayer.Eyes:
                    _eyeSprites = sprites;
                    break;
                case ClothingLayer.Mouth:
                    _mouthSprites = sprites;
                    break;
                case ClothingLayer.Ears:
                    _earsSprites = sprites;
                    break;
                case ClothingLayer.Head:
                    _headSprites = sprites;
                    break;
                case ClothingLayer.Chest:
                    _chestArmorSprites = sprites;
                    break;
                case ClothingLayer.Body:
                    _chestSprites = sprites;
                    break;
                case ClothingLayer.Pants:
                    _pantsSprites = sprites;
                    break;
                case ClothingLayer.Face:
                    _faceSprites = sprites;
                    break;
                case ClothingLayer.Overlay:

                    break;
            }
        }

        /// <summary>
        /// Clears the layers that an armour type occupies. Chest clears the chest armour and front
        /// sleeves, Gloves clears both glove layers, and Pants clears the Legs layer. Removing a
        /// hat also restores Default, so hair is drawn from its unshifted index again.
        /// </summary>
        public void UnequipArmor(ArmorType armorType)
        {
            switch (armorType)
            {
                case ArmorType.Chest:
                    SetClothingLayer(ClothingLayer.Chest, null);
                    SetClothingLayer(ClothingLayer.FrontSleeves, null);
                    break;
                case ArmorType.Pants:
                    SetClothingLayer(ClothingLayer.Legs, null);
                    break;
                case ArmorType.Gloves:
                    SetClothingLayer(ClothingLayer.FrontGloves, null);
                    SetClothingLayer(ClothingLayer.BackGloves, null);
                    break;
                case ArmorType.Hat:
                    SetClothingLayer(ClothingLayer.Hat, null);
                    _hatType = HatType.Default;
                    break;
            }
        }

        public void SetClothingLayer(ClothingLayerInfo clothingLayerInfo)
        {
            SetClothingLayer(clothingLayerInfo.clothingLayer, clothingLayerInfo.sprites);
        }

        /// <summary>
        /// Applies each entry in order, so a later entry for the same layer wins. The hat mode
        /// changes only for helmet data and otherwise keeps its previous value.
        /// </summary>
        public void SetClothingLayer(ClothingLayerData clothingLayerData)
        {
            foreach (var item in clothingLayerData.ClotherLayerInfo)
            {
                SetClothingLayer(item);
            }

            if (clothingLayerData.isHelmet)
            {
                _hatType = clothingLayerData.HatHair;
            }
        }
    }
}
