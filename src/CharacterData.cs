/*
 * Holds one player character's saved state for ZeroFormatter, where the indexed virtual properties
 * are the serialized fields. Each capitalized [IgnoreFormat] accessor returns its backing
 * dictionary and first creates an empty one if that property is null, so callers never see null.
 * AddExp updates profession experience and level and raises the static events. AddStatBonus
 * records a bonus on the current save's character and sends a notification. CharacterData sits
 * inside GameSaveData beside WorldData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Sirenix.Serialization;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class CharacterData
    {
        /// <summary>
        /// This is static, so every CharacterData instance raises the same listeners. AddExp
        /// invokes it with the raw amount added, after any level-up event.
        /// </summary>
        public static UnityAction<ProfessionType, float> onAddEXP;
        /// <summary>
        /// AddExp raises this only when the recomputed level is higher than the stored one. It
        /// passes the new level once, even if several levels were gained.
        /// </summary>
        public static UnityAction<ProfessionType, int> onLevelUp;

        /// <summary>
        /// Name of the player character
        /// </summary>
        [Index(0)] public virtual string characterName { get; set; }

        /// <summary>
        /// Keeps track of what style traits the character has
        /// Also known as cosmetic data
        /// </summary>
        [IgnoreFormat]
        public Dictionary<byte, string> StyleData => styleData ?? (styleData = new Dictionary<byte, string>());
        /// <summary>
        /// The Index numbers fix the serialized layout, not the declaration order. Reordering
        /// declarations is harmless, but renumbering an Index changes the format.
        /// </summary>
        [Index(1)] public virtual Dictionary<byte, string> styleData { get; set; } = new Dictionary<byte, string>();

        /// <summary>
        /// Gender of the character
        /// </summary>
        [Index(3)] public virtual bool male { get; set; } = true;

        /// <summary>
        /// All items in the player's inventory. Does not contain style.
        /// </summary>
        [IgnoreFormat]
        public Dictionary<short, InventoryItemData> Items => items ?? (items = new Dictionary<short, InventoryItemData>());
        /// <summary>
        /// This has no initializer, so it stays null on a new instance until Items is read. Code
        /// that touches items directly must allow for null.
        /// </summary>
        [Index(2)] public virtual Dictionary<short, InventoryItemData> items { get; set; }

        /// <summary>
        /// Player position in the world
        /// </summary>
        [Index(4)] public virtual SerializedVector2 position { get; set; }
        /// <summary>
        /// Scene id of the player.
        /// </summary>
        [Index(5)] public virtual int sceneID { get; set; }
        /// <summary>
        /// Hunger bar of the player
        /// </summary>
        [Index(6)] public virtual Dictionary<int, int> foodStats { get; set; } = new Dictionary<int, int>();
        /// <summary>
        /// Scenes progression data
        /// </summary>
        [IgnoreFormat]
        public Dictionary<int, byte[]> Progress => progress ?? (progress = new Dictionary<int, byte[]>());
        [Index(7)] public virtual Dictionary<int, byte[]> progress { get; set; } = new Dictionary<int, byte[]>();
        /// <summary>
        /// Player's race
        /// </summary>
        [Index(8)] public virtual byte race { get; set; }
        /// <summary>
        /// Player's relationships data
        /// </summary>
        [IgnoreFormat]
        public Dictionary<string, float> Relationships => relationships ?? (relationships = new Dictionary<string, float>());
        [Index(9)] public virtual Dictionary<string, float> relationships { get; set; } = new Dictionary<string, float>();
        /// <summary>
        /// Player's professions data
        /// </summary>
        [IgnoreFormat]
        public Dictionary<ProfessionType, Profession> Professions => professions ?? (professions = new Dictionary<ProfessionType, Profession>());
        [Index(10)] public virtual Dictionary<ProfessionType, Profession> professions { get; set; } = new Dictionary<ProfessionType, Profession>();

        public void AddExp(ProfessionType professionType, float amount)
        {
            // The indexer throws KeyNotFoundException if the profession has no entry. Profession
            // must be a reference type, since the += and the assignment through the indexer change
            // the stored object.
            int oldLevel = Professions[professionType].level;
            Professions[professionType].experience += amount;
            // The level is recomputed from total experience rather than incremented, so one large
            // gain can skip several levels.
            int newLevel = Profession.GetLevelFromExp(Professions[professionType].experience);
            Professions[professionType].level = newLevel;

            if(oldLevel != newLevel && newLevel > oldLevel)
            {
                onLevelUp?.Invoke(professionType, newLevel);
            }

            // This fires on every call, after onLevelUp, so its listeners see the updated level.
            onAddEXP?.Invoke(professionType, amount);
        }

        public string StyleDataAsString()
        {
            string toReturn = "";

            // The loop walks keys 0 to Count-1 in order, so style keys must be contiguous from 0,
            // and a gap throws KeyNotFoundException. For example, {0:"a",1:""} yields "a null "
            // with a trailing space.
            for(byte i = 0; i < StyleData.Count; i++)
            {
                string result = StyleData[i];

                if(result == "")
                {
                    toReturn += "null ";
                }
                else
                {
                    toReturn += result + " ";
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Progress of ongoing and completed quests
        /// </summary>
        [IgnoreFormat]
        public Dictionary<string, Dictionary<string, byte[]>> QuestData => questData ?? (questData = new Dictionary<string, Dictionary<string, byte[]>>());
        [Index(11)] public virtual Dictionary<string, Dictionary<string, byte[]>> questData { get; set; }
        [IgnoreFormat]
        public Dictionary<StatType, float> StatBonuses => statBonuses ?? (statBonuses = new Dictionary<StatType, float>());
        [Index(12)] public virtual Dictionary<StatType, float> statBonuses { get; set; } = new Dictionary<StatType, float>();

        public void AddStatBonus(StatType stat, float statIncrease)
        {
            //add to existing bonus
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.StatBonuses.ContainsKey(stat))
            {
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.StatBonuses[stat] += statIncrease;
            }
            else
            {
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.StatBonuses[stat] = statIncrease;
            }

            // The cast truncates, so an increase of 2.7 shows as "+2 Mana".
            SingletonBehaviour<NotificationStack>.Instance.SendNotification($"+{(int)statIncrease} {stat}"); //play notification

            // Only mana gains spawn particles, and they are parented to the player's graphics
            // transform.
            if (stat == StatType.Mana) //instantiate mana particles
            {
                ParticleManager.Instance.InstantiateParticle(SingletonBehaviour<Prefabs>.Instance.manaGainParticles, Player.Instance.Graphics.position, 3f, Player.Instance.Graphics);
            }
        }

        [IgnoreFormat]
        public Dictionary<string, MailData> Mail => mail ?? (mail = new Dictionary<string, MailData>());
        [Index(13)] public virtual Dictionary<string, MailData> mail { get; set; } = new Dictionary<string, MailData>();

        [Index(14)] public virtual PetItem pet { get; set; }
    }
}
