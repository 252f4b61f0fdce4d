/*
 * Builds a layered side-view character each frame from a set of MeshGenerator layers, each with
 * its own sprite array. LateUpdate reads frame indexes and offsets from the AnimationIndex
 * components and lets the rotate flag, the grab flag and the Nage race rewrite them. It then calls
 * UpdateBodyPart for every layer to pick a sprite, show or hide the layer and set its depth.
 * SetClothingLayer, EquipArmor and UnequipArmor swap the sprite arrays, materials and extra child
 * objects that the next LateUpdate draws, and the hat type they record changes how hair, hats and
 * ears are drawn. Helper methods turn Time.timeSinceLevelLoad plus randomTimeOffset into looping
 * frame numbers.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using ZeroFormatter;

namespace Wish {
	/// <summary>
	/// Handles all Side View Players animation layers.
	/// </summary>
	public class PlayerAnimationLayers : MonoBehaviour {

		[HideInInspector]
		public bool male = true;

		[HeaderAttribute("Head")]
		public int headIndex;
		public Vector2 headOffset;
		
		[SerializeField] private MeshGenerator _head;
		[SerializeField] private Sprite[] _headSprites = null;
		[SerializeField] private AnimationIndex _headAnimations = null;

		[HeaderAttribute("Arms")]
		public int topArmIndex;
		public Vector2 armOffset;

		#region Arms

		[SerializeField] private MeshGenerator _topArms;
		[SerializeField] private Sprite[] _topArmSprites = null;
		[SerializeField] private AnimationIndex _topArmAnimations = null;

		[Space]
		public int bottomArmIndex;

		[SerializeField] private MeshGenerator _bottomArm = null; 
		[SerializeField] private Sprite[] _bottomArmSprites = null;
		[SerializeField] private AnimationIndex _bottomArmAnimations = null;

		#endregion

		[HeaderAttribute("Legs")]
		public int legIndex;
		public Vector2 legOffset;

		[SerializeField] private MeshGenerator _leg;
		[SerializeField] private Sprite[] _legSprites = null;
		[SerializeField] private AnimationIndex _legAnimations = null;

		[HeaderAttribute("Chest")]
		public int chestIndex;
		public Vector2 chestOffset;

		[SerializeField] private MeshGenerator _chest;
		[SerializeField] private Sprite[] _chestSprites = null;
		[SerializeField] private AnimationIndex _chestAnimations = null;

		[HeaderAttribute("Mouth")]
		public int mouthIndex;
		public Vector2 mouthOffset;

		[SerializeField] private MeshGenerator _mouth;
		[SerializeField] private Sprite[] _mouthSprites = null;
		[SerializeField] private AnimationIndex _mouthAnimations = null;

		[HeaderAttribute("Eyes")]
		public int eyeIndex;
		public Vector2 eyeOffset;

		[SerializeField] private MeshGenerator _eye;
		[SerializeField] private Sprite[] _eyeSprites = null;
		[SerializeField] private AnimationIndex _eyeAnimations = null;
		/// <summary>
		/// Used in place of _eyeSprites when the eye index is 12 or more, read from 0 by
		/// subtracting 12.
		/// </summary>
		[SerializeField] private Sprite[] _eyeEmoteSprites = null;

		[HeaderAttribute("Other Clothing")]
		[SerializeField] private MeshGenerator _gloves;
		[SerializeField] private Sprite[] _glovesSprites = null;
		[SerializeField] private MeshGenerator _backGloves;
		[SerializeField] private Sprite[] _backGlovesSprites = null;
		[SerializeField] private MeshGenerator _sleeves;
		[SerializeField] private Sprite[] _sleevesSprites = null;
		[SerializeField] private MeshGenerator _hat;
		[SerializeField] private Sprite[] _hatSprites = null;
		[SerializeField] private MeshGenerator _hair;
		[SerializeField] private Sprite[] _hairSprites = null;
		[SerializeField] private MeshGenerator _ears;
		[SerializeField] private Sprite[] _earsSprites = null;
		[SerializeField] private MeshGenerator _chestArmor;
		[SerializeField] private Sprite[] _chestArmorSprites = null;
		[SerializeField] private MeshGenerator _pants;
		[SerializeField] private Sprite[] _pantsSprites = null;
		[SerializeField] private MeshGenerator _tail;
		[SerializeField] private Sprite[] _tailSprites = null;
		[SerializeField] private MeshGenerator _back;
		[SerializeField] private Sprite[] _backSprites = null;
		[SerializeField] private MeshGenerator _overlay;
		[SerializeField] private Sprite[] _overlaySprites = null;
		[SerializeField] private MeshGenerator _face;
		[SerializeField] private Sprite[] _faceSprites = null;
		/// <summary>
		/// The glow layers have no sprite arrays of their own; LateUpdate draws them from the hat,
		/// eye, back and hair arrays at shifted indexes.
		/// </summary>
		[SerializeField] private MeshGenerator _hatGlow;
		[SerializeField] private MeshGenerator _eyeGlow;
		[SerializeField] private MeshGenerator _wingGlow;
		[SerializeField] private MeshGenerator _hairGlow;

		/// <summary>
		/// Placed like a body part by UpdateTransform, but never hidden.
		/// </summary>
		[SerializeField] private Transform _useItem;

		[SerializeField] private Player _player;
		
		/// <summary>
		/// Reset to None whenever the hat layer is replaced, then set from a helmet style;
		/// LateUpdate reads it to choose hair frames, hide ears and change horn depth.
		/// </summary>
		private HatType _hatType = HatType.None;
		/// <summary>
		/// Set once in Awake to 0 to 10 seconds; added to the clock in the hair, hat and wing
		/// cycles so that instances created together do not animate in lockstep.
		/// </summary>
		private float randomTimeOffset;

		public IList<string> styleData;
		/// <summary>
		/// Compared against CharacterRaceType values cast to byte or int, so it must hold one of
		/// those enum values for the race branches to match.
		/// </summary>
		public byte race;

		/// <summary>
		/// Moves this component's own transform in LateUpdate, with the same y-to-y/z split as the
		/// body parts but without the 1/24 scale.
		/// </summary>
		public Vector2 Offset { get; set; }

		private void Awake() {
			randomTimeOffset = Random.Range(0f, 10f);
		}

		/// <summary>
		/// Shows one layer with one sprite and places it; every layer in LateUpdate goes through
		/// here, and the order of those calls does not matter because depth comes only from the
		/// sorting numbers.
		/// </summary>
		private void UpdateBodyPart(MeshGenerator renderer, Sprite[] sprites, int index, Vector2 offset, int sortingOrder, int northSortingOrder) {
			// A negative index, a null array or an index past the end hides the layer instead of
			// throwing, so callers pass -1 or null to switch a layer off.
			if (index < 0 || sprites == null || index >= sprites.Length) {
				renderer.gameObject.SetActive(false);
				return;
			}

			renderer.gameObject.SetActive(true);
			
			renderer.sprite = sprites[index];
			// Offset y is split equally into +y and -z, each y/1.4142135, then everything is
			// scaled by 1/24; offset (0, 2) gives roughly (0, 0.0589, -0.0589).
			renderer.transform.localPosition = new Vector3(offset.x, offset.y / 1.4142135f, -offset.y / 1.4142135f) * (1f / 24f);
			// Higher sorting numbers move the layer further along -y and -z, so sorting 14 adds
			// -0.0014 to both. When facing direction is 0 the north number is used instead, which
			// lets a layer such as the back move from 1 to 31.
			var zDif = -((int)_player.facingDirection == 0 ? northSortingOrder : sortingOrder) * 0.0001f;
			renderer.transform.localPosition += new Vector3(0f, zDif, zDif);
		}

		/// <summary>
		/// Same placement as UpdateBodyPart for a plain Transform with float sorting values; it
		/// always activates the object and never hides it.
		/// </summary>
		private void UpdateTransform(Transform trans, Vector2 offset, float sortingOrder, float northSortingOrder) {
			trans.gameObject.SetActive(true);

			trans.localPosition = new Vector3(offset.x, offset.y / 1.4142135f, -offset.y / 1.4142135f) * (1f / 24f);
			float zDif = -((int)_player.facingDirection == 0 ? northSortingOrder : sortingOrder) * 0.0001f;
			trans.localPosition += new Vector3(0f, zDif, zDif);
		}

		/// <summary>
		/// The Odin Button attribute also lets this be run from the inspector outside play.
		/// </summary>
		[Button]
		public void LateUpdate() {
			transform.localPosition = new Vector3(Offset.x, Offset.y / 1.4142135f, -Offset.y / 1.4142135f);

			// The indexes and offsets are refreshed first, so the rotate, grab and Nage steps
			// below edit this frame's values rather than the previous frame's.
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

			// Rotation runs before the grab step, so GrabAnimation picks its arm and leg frames
			// from the rotated head index.
			if (rotateChestDirection) {
				RotatedHeadIndex();
			}

			if (grabAnimation) {
				GrabAnimation();
			}

			// Nage draws the legs in front of the chest (10 over 9), and every other race uses the
			// reverse order; HandleNageAnimations must run before those two calls because it
			// rewrites the leg index and chest offset.
			switch (race) {
				case (byte)CharacterRaceType.Nage: {
					HandleNageAnimations();
					UpdateBodyPart(_chest, _chestSprites, chestIndex, chestOffset, 9, 9);
					UpdateBodyPart(_leg, _legSprites, legIndex, legOffset, 10, 10);
					break;
				}
				default: {
					// Non-Nage races get a single leg quad each frame, which replaces the two
					// quads HandleNageAnimations installs.
					_leg.Squares = new List<Square>() {
						new Square() {
							TopLeft = new Vector3(-20f, 52f, 52f),
							TopRight = new Vector3(20f, 52f, 52f),
							BotLeft = new Vector3(-20f, 0, 0f),
							BotRight = new Vector3(20f, 0, 0f)
						}
					};

					UpdateBodyPart(_chest, _chestSprites, chestIndex, chestOffset, 10, 10);
					UpdateBodyPart(_leg, _legSprites, legIndex, legOffset, 9, 9);
					break;
				}
			}

			// The head is placed from headOffset, which for Nage has just been set equal to
			// chestOffset.
			UpdateBodyPart(_head, _headSprites, headIndex, headOffset, 14, 14);

			// Arms, gloves and sleeves all use chestOffset, and gloves and sleeves reuse the arm
			// indexes, so those sprite arrays must line up frame for frame with the arm arrays.
			UpdateBodyPart(_topArms, _topArmSprites, topArmIndex, chestOffset, 21, 21);
			UpdateBodyPart(_bottomArm, _bottomArmSprites, bottomArmIndex, chestOffset, 6, 6);
			// The mouth and eyes follow headOffset. In the eye calls below, indexes of 12 or more
			// read the emote array at index minus 12. The glow reads the normal eye array 12 past
			// the eye index, so eye 3 shows glow sprite 15, and eye -1 hides the glow. Cirnan eyes
			// sort at 33 instead of 18 except when facing direction is 0.
			UpdateBodyPart(_mouth, _mouthSprites, mouthIndex, headOffset, 17, 17);
			//Eyes.
			if (eyeIndex >= 12) {
				//Emote Eyes
				UpdateBodyPart(_eye, _eyeEmoteSprites, eyeIndex - 12, headOffset, race == (int)CharacterRaceType.Cirnan ? 33 : 18, 18);
			}
			else {
				//Normal Eyes
				UpdateBodyPart(_eye, _eyeSprites, eyeIndex, headOffset, race == (int)CharacterRaceType.Cirnan ? 33 : 18, 18);
			}
			//Eye Glow
			UpdateBodyPart(_eyeGlow, _eyeSprites, eyeIndex == -1 ? -1 : eyeIndex + 12, headOffset, 21, 21);

			// Front gloves and sleeves follow topArmIndex and back gloves follow bottomArmIndex; a
			// Nage frame that sets bottomArmIndex to -1 hides the back arm and the back gloves
			// together.
			UpdateBodyPart(_gloves, _glovesSprites, topArmIndex, chestOffset, 23, 23);
			UpdateBodyPart(_backGloves, _backGlovesSprites, bottomArmIndex, chestOffset, 8, 8);
			UpdateBodyPart(_sleeves, _sleevesSprites, topArmIndex, chestOffset, 22, 22);

			//Hair.
			int hairIndex = headIndex;
			// Cirnan hair ignores the hat type and always animates. Each head frame owns five hair
			// sprites, and the glow frames sit 20 sprites later in the same array.
			if (race == (int)CharacterRaceType.Cirnan) {
				// The clock runs at 6 frames a second through 0 to 4; with headIndex 2 at 1.0
				// second, 6 % 5 = 1, so hair sprite 11 and glow sprite 31.
				UpdateBodyPart(_hair, _hairSprites, (headIndex * 5) + (int)((Time.timeSinceLevelLoad * 6f) % 5), headOffset, 19, 28);
				UpdateBodyPart(_hairGlow, _hairSprites, (headIndex * 5) + (int)((Time.timeSinceLevelLoad * 6f) % 5) + 20, headOffset, 22, 29);
			}
			else {
				if (_hairSprites != null) {
					// Hair arrays of exactly 20 or 24 sprites are treated as four animated frames
					// per head frame; other lengths use the head index directly.
					if (_hairSprites.Length == 24 || _hairSprites.Length == 20) {
						hairIndex = GetAnimatedHairIndex();
					}

					// A hat shows the hair sprite 16 after the head frame, and a helmet passes a
					// null array to hide the hair. Hat and helmet both ignore the animated hair
					// index.
					switch (_hatType) {
						case HatType.Hat:
							UpdateBodyPart(_hair, _hairSprites, headIndex + 16, headOffset, 19, 28);
							break;
						case HatType.Helmet:
							UpdateBodyPart(_hair, null, headIndex, headOffset, 19, 28);
							break;
						default:
							UpdateBodyPart(_hair, _hairSprites, hairIndex, headOffset, 19, 28);
							break;
					}
				}

				// Non-Cirnan hair never shows a glow, so the glow is hidden with -1.
				UpdateBodyPart(_hairGlow, _hairSprites, -1, headOffset, 22, 29);
			}

			_hair.SetDefault();

			//Hats & Accessories
			UpdateBodyPart(_hat, _hatSprites, _hatSprites != null && _hatSprites.Length == 16 ? GetAnimatedHatIndex() : headIndex, headOffset, 20, _hatType == HatType.Horns ? 18 : 29);
			// A 16-sprite hat array is animated through GetAnimatedHatIndex; any other hat array
			// follows headIndex. Horns sort at 18 instead of 29 when facing direction is 0. The
			// hat glow appears only for an 8-sprite hat array, at chestIndex + 4, so chest frame 1
			// shows sprite 5.
			UpdateBodyPart(_hatGlow, _hatSprites, _hatSprites != null && _hatSprites.Length == 8 ? chestIndex + 4 : -1, headOffset, 21, 30);

			// A helmet hides the ears by forcing index -1.
			int earIndex = headIndex;

			if (_hatType == HatType.Helmet) {
				earIndex = -1;
			}

			// Dauun and Canur ears sort in front at 21 except when facing direction is 0, where
			// they drop back to 15 like other races.
			if (race == (int)CharacterRaceType.Dauun || race == (int)CharacterRaceType.Canur) {
				UpdateBodyPart(_ears, _earsSprites, earIndex, headOffset, 21, 15);
			}
			else {
				UpdateBodyPart(_ears, _earsSprites, earIndex, headOffset, 15, 15);
			}

			// Chest armor and pants use the chest and leg frames, so their arrays must match the
			// body arrays frame for frame.
			UpdateBodyPart(_chestArmor, _chestArmorSprites, chestIndex, chestOffset, 13, 13);
			UpdateBodyPart(_pants, _pantsSprites, legIndex, legOffset, 11, 11);

			// A null back array counts as 0 sprites, which takes the four-frame branch of
			// GetAnimatedWingIndex; UpdateBodyPart then hides the layer because the array is null.
			int wingIndex = GetAnimatedWingIndex(_backSprites == null ? 0 : _backSprites.Length);
			UpdateBodyPart(_back, _backSprites, wingIndex, chestOffset, 1, 31);
			_back.SetDefault();

			// The wing glow sprites sit 16 after the matching wing sprite in the same back array.
			UpdateBodyPart(_wingGlow, _backSprites, wingIndex + 16, chestOffset, 2, 32);

			// Tails with more than 4 sprites get four frames per chest frame at 4 frames a second,
			// so chest frame 2 at 0.5 second gives 2*4 + 2 = 10; smaller tail arrays follow
			// chestIndex directly.
			if (_tailSprites != null && _tailSprites.Length > 4) {
				// ReSharper disable once PossibleLossOfFraction
				UpdateBodyPart(_tail, _tailSprites, chestIndex * 4 + (int)((Time.timeSinceLevelLoad * 4) % 4), legOffset, 2, 28);
			}
			else {
				UpdateBodyPart(_tail, _tailSprites, chestIndex, legOffset, 2, 28);
			}
			// The overlay always uses sprite 0 with the highest sorting value, and it is hidden
			// only when its array is null or empty.
			UpdateBodyPart(_overlay, _overlaySprites, 0, legOffset, 50, 50);
			UpdateBodyPart(_face, _faceSprites, headIndex, headOffset, 16, 16);
			// The held item sits 15 units above the chest offset and sorts at 20.5 between the hat
			// and the arm layers, but at 0 when facing direction is 0.
			UpdateTransform(_useItem, chestOffset + new Vector2(0f, 15f), 20.5f, 0f);
		}

		public bool rotateChestDirection = false;

		/// <summary>
		/// Steps headIndex down by one with wrap-around (0 to 3, 1 to 0, 2 to 1, 3 to 2); values
		/// outside 0 to 3 are left as they are.
		/// </summary>
		private void RotatedHeadIndex() {
			if (rotateChestDirection) {
				switch (headIndex) {
					case 0:
						headIndex = 3;
						break;
					case 1:
						headIndex = 0;
						break;
					case 2:
						headIndex = 1;
						break;
					case 3:
						headIndex = 2;
						break;
				}
			}
		}

		public bool grabAnimation = false;

		/// <summary>
		/// Picks a fixed front-arm and leg frame from the head index; head 1, for example, gives
		/// arm 25 and leg 8. Head indexes outside 0 to 3 leave both unchanged.
		/// </summary>
		private void GrabAnimation() {
			if (grabAnimation) {
				switch (headIndex) {
					case 0:
						topArmIndex = 10;
						legIndex = 2;
						break;
					case 1:
						topArmIndex = 25;
						legIndex = 8;
						break;
					case 2:
						topArmIndex = 40;
						legIndex = 14;
						break;
					case 3:
						topArmIndex = 55;
						legIndex = 20;
						break;
				}
			}
		}

		/// <summary>Sets a clothing layer's material and sprites.</summary>
		public void SetClothingLayer(ClothingLayer clothingLayer, Sprite[] sprites, Material material, GameObject extra) {
			// Each case replaces one layer's sprite array, sets its material, and replaces the
			// extra child objects under that layer. A null material loads a default from
			// Resources: the breath material for legs, arms, gloves, chest armor, body and pants,
			// and the no-breath one for the rest.
			switch (clothingLayer) {
				case ClothingLayer.Legs:
					_legSprites = sprites;
					_leg.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _leg.transform);
					break;
				case ClothingLayer.FrontArms:
					_topArmSprites = sprites;
					_topArms.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _topArms.transform);
					break;
				case ClothingLayer.BackArms:
					_bottomArmSprites = sprites;
					_bottomArm.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _bottomArm.transform);
					break;
				case ClothingLayer.FrontGloves:
					_glovesSprites = sprites;
					_gloves.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _gloves.transform);
					break;
				case ClothingLayer.BackGloves:
					_backGlovesSprites = sprites;
					_backGloves.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _backGloves.transform);
					break;
				case ClothingLayer.Back:
					_backSprites = sprites;
					_back.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _back.transform);
					break;
				case ClothingLayer.Tail:
					_tailSprites = sprites;
					_tail.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _tail.transform);
					break;
				case ClothingLayer.FrontSleeves:
					_sleevesSprites = sprites;
					_sleeves.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _sleeves.transform);
					break;
				case ClothingLayer.Hat:
					// Any hat change clears the hat type; the ClothingLayerData overload sets it
					// again afterwards when the style is a helmet.
					_hatType = HatType.None;
					_hatSprites = sprites;
					_hat.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _hat.transform);
					break;
				case ClothingLayer.Hair:
					_hairSprites = sprites;
					_hair.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _hair.transform);
					break;
				case ClothingLayer.Eyes:
					_eyeSprites = sprites;
					_eye.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _eye.transform);
					break;
				case ClothingLayer.Mouth:
					_mouthSprites = sprites;
					_mouth.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _mouth.transform);
					break;
				case ClothingLayer.Ears:
					_earsSprites = sprites;
					_ears.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _ears.transform);
					break;
				case ClothingLayer.Head:
					_headSprites = sprites;
					_head.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _head.transform);
					break;
				case ClothingLayer.Chest:
					_chestArmorSprites = sprites;
					_chestArmor.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _chestArmor.transform);
					break;
				case ClothingLayer.Body:
					_chestSprites = sprites;
					_chest.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _chest.transform);
					break;
				case ClothingLayer.Pants:
					_pantsSprites = sprites;
					_pants.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_Breath") : material;
					InstantiateExtra(extra, _pants.transform);
					break;
				case ClothingLayer.Overlay:
					_overlaySprites = sprites;
					_overlay.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _overlay.transform);
					break;
				case ClothingLayer.Face:
					_faceSprites = sprites;
					_face.shader = material == null ? Resources.Load<Material>("Materials/PlayerMaterial_NoBreath") : material;
					InstantiateExtra(extra, _face.transform);
					break;
				// Layers with no case here are left untouched, including their material and
				// extras.
				default:
					return;
			}
		}

		/// <summary>
		/// Every existing child of the layer is removed, whether or not it came from an earlier
		/// extra, and then a copy of extra is added if one is given. Passing null just clears the
		/// children.
		/// </summary>
		private void InstantiateExtra(GameObject extra, Transform layer) {
			foreach (Transform child in layer.transform) {
				// Destroy takes effect at the end of the frame, so the old children still exist
				// for the rest of this call.
				Destroy(child.gameObject);
			}

			if (extra != null) {
				// The position is set again after instantiation so the copy keeps the prefab's own
				// local position relative to the new parent.
				var extraObject = Instantiate(extra, extra.transform.localPosition, Quaternion.identity, layer.transform);
				extraObject.transform.localPosition = extra.transform.localPosition;
			}
		}

		/// <summary>
		/// Maps each armor type to one clothing layer (gloves go through FrontGloves) and applies
		/// the matching style. An unknown style falls back to UnequipArmor, and armor types not
		/// listed are ignored.
		/// </summary>
		public void EquipArmor(ArmorData armorData) {
			switch (armorData.armorType) {
				case ArmorType.Chest: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(ClothingLayer.Chest, armorData.Style);
					if (clothingLayerData == null) {
						UnequipArmor(armorData.armorType);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Pants: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(ClothingLayer.Pants, armorData.Style);
					if (clothingLayerData == null) {
						UnequipArmor(armorData.armorType);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Gloves: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(ClothingLayer.FrontGloves, armorData.Style);
					if (clothingLayerData == null) {
						UnequipArmor(armorData.armorType);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Hat: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(ClothingLayer.Hat, armorData.Style);
					if (clothingLayerData == null) {
						UnequipArmor(armorData.armorType);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Back: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(ClothingLayer.Back, armorData.Style);
					if (clothingLayerData == null) {
						UnequipArmor(armorData.armorType);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
			}
		}

		/// <summary>
		/// Restores the player's own style for the layer the armor covered, or clears the layer if
		/// the player has none. It does nothing at all while ClothingLoader reports clothing as
		/// loaded.
		/// </summary>
		public void UnequipArmor(ArmorType armorType) {
			if (ClothingLoader.Instance.LoadedClothing) {
				return;
			}

			switch (armorType) {
				case ArmorType.Chest: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetPlayerStyle(_player.AnimationLayers, ClothingLayer.Chest);
					if (clothingLayerData == null) {
						// Removing chest armor with no base style also clears the front sleeves,
						// and removing gloves clears both glove layers below.
						SetClothingLayer(ClothingLayer.Chest, null, null, null);
						SetClothingLayer(ClothingLayer.FrontSleeves, null, null, null);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Pants: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetPlayerStyle(_player.AnimationLayers, ClothingLayer.Pants);
					if (clothingLayerData == null) {
						SetClothingLayer(ClothingLayer.Pants, null, null, null);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Gloves: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetPlayerStyle(_player.AnimationLayers, ClothingLayer.FrontGloves);
					if (clothingLayerData == null) {
						SetClothingLayer(ClothingLayer.FrontGloves, null, null, null);
						SetClothingLayer(ClothingLayer.BackGloves, null, null, null);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Hat: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetPlayerStyle(_player.AnimationLayers, ClothingLayer.Hat);
					if (clothingLayerData == null) {
						SetClothingLayer(ClothingLayer.Hat, null, null, null);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
				case ArmorType.Back: {
					ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetPlayerStyle(_player.AnimationLayers, ClothingLayer.Back);
					if (clothingLayerData == null) {
						SetClothingLayer(ClothingLayer.Back, null, null, null);
						return;
					}
					SetClothingLayer(clothingLayerData);
					break;
				}
			}
		}

		/// <summary>Sets a clothing layer's material and sprites.</summary>
		public void SetClothingLayer(ClothingLayerInfo clothingLayerInfo, Material material = null, GameObject extra = null) {
			// Passes the layer and sprite array from the info; the material and extra default to
			// null, which gives the layer's Resources material and no extra object.
			SetClothingLayer(clothingLayerInfo.clothingLayer, clothingLayerInfo.sprites, material, extra);
		}

		/// <summary>Sets a clothing layer's material and sprites.</summary>
		public void SetClothingLayer(ClothingLayerData clothingLayerData) {
			// Every layer in the style gets the same material and extra, so the extra object is
			// copied once under each layer the style touches.
			foreach (ClothingLayerInfo clothingLayerInfo in clothingLayerData.ClotherLayerInfo) {
				SetClothingLayer(clothingLayerInfo, clothingLayerData.material, clothingLayerData.extra);
			}

			// Setting the hat layer clears _hatType; a helmet style then sets its own hat type.
			if (clothingLayerData.isHelmet) {
				_hatType = clothingLayerData.HatHair;
			}
		}

		/// <summary>
		/// For the Nage race, installs two leg quads, maps the leg frame onto the Nage sprite
		/// layout, and sets one chest offset that is then shared by the head, arms, eyes and mouth.
		/// </summary>
		private void HandleNageAnimations() {
			// Nage animations don't work right otherwise.
			_leg.Squares = new List<Square>() { 
				new Square() {
					// Floating
					TopLeft = new Vector3(-30f, 42f, 42f),
					TopRight = new Vector3(30f, 42f, 42f),
					BotLeft = new Vector3(-30f, 6f, 6f),
					BotRight = new Vector3(30f, 6f, 6f),
				},
				new Square() {
					// Crawling
					TopLeft = new Vector3(-30f, 6f, 6f),
					TopRight = new Vector3(30f, 6, 6f),
					BotLeft = new Vector3(-30f, -18f, 6f),
					BotRight = new Vector3(30f, -18f, 6f),
				},
			};

			// Frames 0, 6, 12 and 18 map to 0, 10, 20 and 30, and frames 5, 11, 17 and 23 map to
			// 1, 11, 21 and 31. The ranges 1–4, 7–10, 13–16 and 19–22 become eight-frame loops at
			// 6 frames a second, with the arms switching between two frames every 4/6 second. Any
			// other leg index passes through unchanged.
			switch (legIndex) {
				case 0:
					legIndex = 0;
					break;
				case 6:
					legIndex = 10;
					break;
				case 12:
					legIndex = 20;
					break;
				case 18:
					legIndex = 30;
					break;
				case 5:
					legIndex = 1;
					break;
				case 11:
					legIndex = 11;
					break;
				case 17:
					legIndex = 21;
					break;
				case 23:
					legIndex = 31;
					break;
				// Floating
				case 1:
				case 2:
				case 3:
				case 4:
					// At 1.0 second, 6 % 8 = 6 gives leg 8; (1.5 + 1) % 2 = 0.5 truncates to 0,
					// giving arm 2.
					legIndex = 2 + (int)((Time.timeSinceLevelLoad * 6) % 8);
					topArmIndex = 2 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					bottomArmIndex = -1;
					break;
				// Floating with Item
				case 7:
				case 8:
				case 9:
				case 10:
					legIndex = 12 + (int)((Time.timeSinceLevelLoad * 6) % 8);
					topArmIndex = 17 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					bottomArmIndex = 2 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					break;
				// Crawling
				case 13:
				case 14:
				case 15:
				case 16:
					legIndex = 22 + (int)((Time.timeSinceLevelLoad * 6) % 8);
					topArmIndex = 32 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					bottomArmIndex = -1;
					break;
				// Crawling with Item
				case 19:
				case 20:
				case 21:
				case 22:
					legIndex = 32 + (int)((Time.timeSinceLevelLoad * 6) % 8);
					topArmIndex = 47 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					bottomArmIndex = 6 + (int)((Time.timeSinceLevelLoad * 6 / 4 + 1) % 2);
					break;
			}

			// The chest offset is looked up from the remapped leg frame, so leg 8 moves the chest
			// to (-2, -1). Leg frames above 39 fall to the default (0, 0).
			switch (legIndex) {
				case 0:
				default: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 1: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 2: {
					chestOffset = new Vector2(0, -1);
					break; }
				case 3: {
					chestOffset = new Vector2(1, -1);
					break;
				}
				case 4: {
					chestOffset = new Vector2(2, -1);
					break;
				}
				case 5: {
					chestOffset = new Vector2(1, -1);
					break;
				}
				case 6: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 7: {
					chestOffset = new Vector2(-1, -1);

					break; }
				case 8: {
					chestOffset = new Vector2(-2, -1);
					break;
				}
				case 9: {
					chestOffset = new Vector2(-1, -1);
					break;
				}
				case 10: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 11: {
					chestOffset = new Vector2(0, 0);
					break; }
				case 12: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				// Stand Up With Item
				case 13: {
					chestOffset = new Vector2(0, -2);
					break;
				}
				case 14: {
					chestOffset = new Vector2(0, -2);
					break;
				}
				case 15: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 16: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 17: {
					chestOffset = new Vector2(0, 0);
					break; }
				case 18: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 19: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				// Swim
				case 20: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 21: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 22: {
					chestOffset = new Vector2(0, -1);
					break; }
				case 23: {
					chestOffset = new Vector2(-1, -1);
					break;
				}
				case 24: {
					chestOffset = new Vector2(-2, -1);
					break;
				}
				case 25: {
					chestOffset = new Vector2(-1, -1);
					break;
				}
				case 26: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				// Swim With Item
				case 27: {
					chestOffset = new Vector2(1, -1);
					break;
				}
				case 28: {
					chestOffset = new Vector2(2, -1);
					break;
				}
				case 29: {
					chestOffset = new Vector2(1, -1);
					break;
				}
				case 30: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 31: {
					chestOffset = new Vector2(0, 0);
					break; }
				case 32: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 33: {
					chestOffset = new Vector2(0, -2);
					break;
				}
				case 34: {
					chestOffset = new Vector2(0, -2);
					break;
				}
				case 35: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 36: {
					chestOffset = new Vector2(0, -1);
					break;
				}
				case 37: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 38: {
					chestOffset = new Vector2(0, 0);
					break;
				}
				case 39: {
					chestOffset = new Vector2(0, -1);
					break;
				}
			}

			// These copies overwrite the offsets read from the AnimationIndex components for this
			// frame only.
			headOffset = chestOffset;
			armOffset = chestOffset;
			eyeOffset = chestOffset;
			mouthOffset = chestOffset;
		}


		/// <summary>
		/// Returns headIndex * 4 plus a hair frame from 0 to 3, ticking 5 times a second. While
		/// moving or airborne it loops through four frames; while idle, ticks 4 to 19 of a 20-tick
		/// cycle hold frame 0, which gives a short sway followed by a pause.
		/// </summary>
		private int GetAnimatedHairIndex() {
			// Idle example: a clock value of 4.4 seconds gives (4.4 + 1.25) * 5 = 28.25, truncated
			// to 28, and 28 % 20 = 8, which is clamped to 0 below; with headIndex 1 the result is
			// sprite 4.
			int hairIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset + 1.25f) * 5) % (_player.Velocity.magnitude > 0.1f || !_player.Grounded ? 4 : 20);

			if (hairIndex >= 4) {
				hairIndex = 0;
			}

			// When moving, frame 0 becomes 2, so the loop reads 2, 1, 2, 3.
			if (_player.Velocity.magnitude > 0.1f || !_player.Grounded) {
				if (hairIndex == 0) {
					hairIndex = 2;
				}
			}

			return (headIndex * 4) + hairIndex;
		}

		/// <summary>
		/// Like the hair index, but offset by 0.25 second, with a 12-tick idle cycle and no
		/// replacement of frame 0 while moving.
		/// </summary>
		private int GetAnimatedHatIndex() {
			int hatIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset + 0.25f) * 5) % (_player.Velocity.magnitude > 0.1f || !_player.Grounded ? 4 : 12);

			if (hatIndex >= 4) {
				hatIndex = 0;
			}

			return (headIndex * 4) + hatIndex;
		}

		/// <summary>
		/// Back arrays of exactly 12 sprites give three frames per chest frame; all other sizes
		/// give four. When grounded, the frame sweeps during the first 4 of 20 ticks and then holds
		/// 0; when airborne it stays at 2.
		/// </summary>
		private int GetAnimatedWingIndex(int spriteCount) {
			int index;

			// In the three-frame layout, tick 3 is shown as frame 1, so the grounded sweep is 0,
			// 1, 2, 1.
			if (spriteCount == 12) {
				if (_player.Grounded) {
					int wingIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset) * 5) % 20;

					if (wingIndex == 3) {
						wingIndex = 1;
					}

					if (wingIndex >= 4) {
						wingIndex = 0;
					}

					index = chestIndex * 3 + wingIndex;
				}
				else {
					index = chestIndex * 3 + 2;
				}
			}
			else {
				if (_player.Grounded) {
					int wingIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset) * 5) % 20;

					if (wingIndex >= 4) {
						wingIndex = 0;
					}

					index = chestIndex * 4 + wingIndex;
				}
				else {
					index = chestIndex * 4 + 2;
				}
			}

			return index;
		}

		/// <summary>
		/// Performs the same calculation as GetAnimatedWingIndex for the same sprite count and
		/// grounded state, so both return the same index.
		/// </summary>
		private int GetHatIndex(int spriteCount) {
			int index;

			if (spriteCount == 12) {
				if (_player.Grounded) {
					int wingIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset) * 5) % 20;

					if (wingIndex == 3) {
						wingIndex = 1;
					}

					if (wingIndex >= 4) {
						wingIndex = 0;
					}

					index = chestIndex * 3 + wingIndex;
				}
				else {
					index = chestIndex * 3 + 2;
				}
			}
			else {
				if (_player.Grounded) {
					int wingIndex = (int)((Time.timeSinceLevelLoad + randomTimeOffset) * 5) % 20;

					if (wingIndex >= 4) {
						wingIndex = 0;
					}

					index = chestIndex * 4 + wingIndex;
				}
				else {
					index = chestIndex * 4 + 2;
				}
			}

			return index;
		}
	}
}
