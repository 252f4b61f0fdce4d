/*
 * Singleton registry of shared assets set in the inspector: the player and pickup prefabs, the
 * portal prefab, UI pieces, emotes, quality icons, rarity backgrounds, particle systems, audio
 * clips and layer masks. Other code reaches them through the singleton instance instead of holding
 * its own references. Its execution order of -1000 runs its script events before default-order
 * scripts. Header attributes only group fields in the inspector; each heading covers the fields
 * after it until the next one.
 */
using UnityEngine;

namespace Wish
{
    [DefaultExecutionOrder(-1000)]
    public class Prefabs : SingletonBehaviour<Prefabs>
    {
        public Player Player;

        public GameObject Pickup;

        public PortalSpot Portal;

        /// <summary>
        /// ItemIcon, interaction and heartUIEmote all appear under this heading.
        /// </summary>
        [Header("UI")]
        public ItemIcon ItemIcon;

        public WorldInteraction interaction;

        public Sprite heartUIEmote;

        [Header("Emotes")]
        public GameObject Heart;
        public UnityEngine.AnimationClip HeartAnimation;

        public GameObject WeddingHeart;

        /// <summary>
        /// Four quality icon objects come first, then six rarity background sprites, a watering-can
        /// slider and a coin sprite.
        /// </summary>
        [Header("Icons")]
        public GameObject bronzeQuality;
        public GameObject silverQuality;
        public GameObject goldQuality;
        public GameObject legendaryQuality;

        public Sprite commonRarityBackground;
        public Sprite uncommonRarityBackground;
        public Sprite rareRarityBackground;
        public Sprite epicRarityBackground;
        public Sprite legendaryRarityBackground;
        public Sprite redRarityBackground;

        public GameObject wateringCanSlider;

        public Sprite coins;

        [Header("Particles")]
        public ParticleSystem spawnParticles;
        public ParticleSystem smallWaterDistortionRipples;
        public ParticleSystem verySmallWaterDistortionRipples;

        public ParticleSystem waterSplashParticles;

        public ParticleSystem manaGainParticles;

        public GameObject stunParticles;

        public ParticleSystem monsterSpawnParticles;

        public ParticleSystem fertilizedParticles;

        [Header("Audio")]
        public AudioClip crickets;

        public AudioClip cropHit;

        public AudioClip hoeHit;

        public AudioClip crossbowShoot;

        public AudioClip aggroSound;
        public AudioClip cropPopupSound;
        public AudioClip closeUISound;
        public AudioClip plantSeedsSound;
        public AudioClip errorSound;
        public AudioClip rustyKeySound;
        public AudioClip passOutSound;
        public AudioClip pickupSound;
        public AudioClip smallBiteSound;
        public AudioClip bigBiteSound;
        public AudioClip mushroomBounceSound;
        public AudioClip mailBoxOpenSound;
        public AudioClip shakeTreeSound;
        public AudioClip switchItemSound;

        /// <summary>
        /// Masks for walls, NPC wandering and interactables, used as layer filters.
        /// </summary>
        [Header("LayerMasks")]
        public LayerMask wall;
        public LayerMask npcWander;
        public LayerMask interactables;
    }
}
