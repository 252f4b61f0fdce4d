using System;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A seed's item data: which farm it grows on, its growth stages, how it is watered, and what
    /// harvesting it gives.
    /// </summary>
    [Serializable]
    public class SeedData : ItemData
    {
        public FarmType farmType;

        /// <summary>
        /// Growth stages from planted to fully grown; the last one is ready to harvest.
        /// </summary>
        public CropStage[] cropStages = new CropStage[0];

        /// <summary>
        /// Stays watered every day once watered.
        /// </summary>
        public bool alwaysWatered;

        /// <summary>
        /// Wants dry soil: a wet tile under it is dried overnight.
        /// </summary>
        public bool neverWatered;

        /// <summary>
        /// Produce per harvest, rolled between x and y (plus fertilizer and perk bonuses).
        /// </summary>
        public Vector2 dropRange = Vector2.one;

        /// <summary>
        /// Farming EXP per harvest.
        /// </summary>
        public float exp;

        /// <summary>
        /// One growth stage: the day it is reached and how it is drawn.
        /// </summary>
        [Serializable]
        public class CropStage
        {
            /// <summary>
            /// Days after planting at which the crop reaches this stage.
            /// </summary>
            public int daysToGrow;
            public RuntimeAnimatorController animator;
            public Sprite sprite;

            /// <summary>
            /// Vertical offset of the stage's sprite.
            /// </summary>
            public float offset;

            /// <summary>
            /// Height of the stage's mesh, in pixels.
            /// </summary>
            public float height;
        }
    }
}
