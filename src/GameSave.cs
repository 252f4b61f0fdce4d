using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// The saved characters, each with its world, and the one being played. Each save is one file
    /// under the persistent data folder, written and read with ZeroFormatter. Progress flags are
    /// kept in the character's or the world's progress table, keyed by the flag name's stable
    /// hash: a bool as one byte, an int or float as four, a string as UTF-8.
    /// </summary>
    public class GameSave : SingletonBehaviour<GameSave>
    {
        private const string SaveFolder = "Saves";
        private const string SaveExtension = ".save";

        public static UnityAction<string, bool> onSetProgressBoolWorld;
        public static UnityAction<string, float> onSetProgressFloatWorld;
        public static UnityAction<string, int> onSetProgressIntWorld;
        public static UnityAction<string, string> onSetProgressStringWorld;

        /// <summary>
        /// Raised when a world flag or the shared money changes here and the change must reach
        /// the other players; NetworkWorld sends it on as an RPC. Changes that came in by RPC do
        /// not raise them again.
        /// </summary>
        public static UnityAction<string, bool> onSetProgressBoolWorldFromRPC;
        public static UnityAction<string, float> onSetProgressFloatWorldFromRPC;
        public static UnityAction<string, int> onSetProgressIntWorldFromRPC;
        public static UnityAction<string, string> onSetProgressStringWorldFromRPC;
        public static UnityAction<uint, int> onAddCoins;
        public static UnityAction<uint, int> onAddOrbs;
        public static UnityAction<uint, int> onAddTickets;

        private List<GameSaveData> _saves;
        private readonly Dictionary<GameSaveData, string> _saveFiles = new Dictionary<GameSaveData, string>(ReferenceEqualityComparer.Instance);

        public GameSaveData CurrentSave { get; set; }

        /// <summary>
        /// A world received from the host in a multiplayer game, played instead of the
        /// character's own.
        /// </summary>
        public WorldData LoadedWorld { get; set; }

        public bool LoadedGame { get; set; }

        public WorldData CurrentWorld
        {
            get => LoadedWorld ?? CurrentSave?.worldData;
            set => CurrentSave.worldData = value;
        }

        private static string SavePath => Path.Combine(Application.persistentDataPath, SaveFolder);

        /// <summary>
        /// Every save on disk, read once, in the order the characters were made (each file is
        /// named after the time its character was made).
        /// </summary>
        public List<GameSaveData> Saves
        {
            get
            {
                if (_saves == null)
                {
                    ReadSaves();
                }
                return _saves;
            }
        }

        private void ReadSaves()
        {
            _saves = new List<GameSaveData>();
            _saveFiles.Clear();
            Directory.CreateDirectory(SavePath);
            foreach (string file in Directory.GetFiles(SavePath, "*" + SaveExtension).OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    GameSaveData save = ZeroFormatterSerializer.Deserialize<GameSaveData>(File.ReadAllBytes(file));
                    _saves.Add(save);
                    _saveFiles[save] = file;
                }
                catch (Exception e)
                {
                    Debug.LogError("Could not read the save " + file + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// Makes a save for a new character with a new world, plays it and writes it.
        /// </summary>
        public void AddNewCharacter(CharacterData characterData)
        {
            GameSaveData save = new GameSaveData { characterData = characterData, worldData = new WorldData() };
            Saves.Add(save);
            CurrentSave = save;
            WriteCharacterToFile();
        }

        public void LoadCharacter(int index)
        {
            CurrentSave = Saves[index];
        }

        public void DeleteCharacter(int index)
        {
            GameSaveData save = Saves[index];
            if (_saveFiles.TryGetValue(save, out string file) && File.Exists(file))
            {
                File.Delete(file);
            }
            _saveFiles.Remove(save);
            Saves.RemoveAt(index);
            if (CurrentSave == save)
            {
                CurrentSave = null;
            }
        }

        /// <summary>
        /// Writes the current save to its file; a new save gets a file of its own.
        /// </summary>
        public void WriteCharacterToFile()
        {
            if (CurrentSave == null)
            {
                return;
            }
            if (!_saveFiles.TryGetValue(CurrentSave, out string file))
            {
                Directory.CreateDirectory(SavePath);
                file = Path.Combine(SavePath, DateTime.UtcNow.Ticks.ToString("D19") + "-" + Guid.NewGuid().ToString("N") + SaveExtension);
            }
            File.WriteAllBytes(file, ZeroFormatterSerializer.Serialize(CurrentSave));
            _saveFiles[CurrentSave] = file;
            if (!Saves.Contains(CurrentSave))
            {
                Saves.Add(CurrentSave);
            }
        }

        /// <summary>
        /// Stores where the player is and what they carry, then writes the save.
        /// </summary>
        public void SaveGame()
        {
            if (CurrentSave == null)
            {
                return;
            }
            if (Player.Instance)
            {
                SavePlayerInventory();
                Vector2 position = Player.Instance.transform.position;
                CurrentSave.characterData.position = new SerializedVector2(position.x, position.y);
                CurrentSave.characterData.sceneID = ScenePortalManager.ActiveSceneIndex;
            }
            WriteCharacterToFile();
        }

        public void SavePlayerInventory()
        {
            SavePlayerInventory(Player.Instance.Inventory.Items);
        }

        /// <summary>
        /// The character's items become the given slots, by slot number; empty slots are left
        /// out.
        /// </summary>
        public void SavePlayerInventory(IList<SlotItemData> items)
        {
            Dictionary<short, InventoryItemData> saved = new Dictionary<short, InventoryItemData>();
            foreach (SlotItemData slot in items)
            {
                if (slot.item != null && slot.item.ID() != 0 && slot.amount > 0)
                {
                    saved[(short)slot.slotNumber] = new InventoryItemData { Item = slot.item, Amount = slot.amount };
                }
            }
            CurrentSave.characterData.items = saved;
        }

        public void LoadPlayerInventory()
        {
            Player.Instance.Inventory.LoadInventory(CurrentSave.characterData.Items);
        }

        /// <summary>
        /// Puts each quest the character holds back in the quest log, with its saved progress.
        /// </summary>
        public void LoadQuests(QuestList questList)
        {
            foreach (var quest in CurrentSave.characterData.QuestData.ToList())
            {
                questList.StartQuest(SingletonBehaviour<QuestManager>.Instance.GetQuest(quest.Key), quest.Value, fromSave: true);
            }
        }

        private static KeyTuple<ushort, ushort> Cell(Vector2Int position)
        {
            return new KeyTuple<ushort, ushort>((ushort)position.x, (ushort)position.y);
        }

        private static Dictionary<KeyTuple<ushort, ushort>, byte> SceneTable(Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>> tables, short scene)
        {
            if (!tables.TryGetValue(scene, out var table))
            {
                table = new Dictionary<KeyTuple<ushort, ushort>, byte>();
                tables[scene] = table;
            }
            return table;
        }

        public void SaveFarmingInfo(Vector2Int position, short scene, FarmingTileInfo farmingTileInfo)
        {
            SceneTable(CurrentWorld.farmingInfo, scene)[Cell(position)] = (byte)farmingTileInfo;
        }

        /// <summary>
        /// A cell with nothing saved reads as Blank.
        /// </summary>
        public FarmingTileInfo GetFarmingInfo(Vector2Int position, short scene)
        {
            return CurrentWorld.farmingInfo.TryGetValue(scene, out var table) && table.TryGetValue(Cell(position), out byte info)
                ? (FarmingTileInfo)info
                : FarmingTileInfo.Blank;
        }

        /// <summary>
        /// Saves a placed floor tile of the active scene.
        /// </summary>
        public void SaveTileInfo(Vector2Int position, TileInfo tileInfo)
        {
            SceneTable(CurrentWorld.tileInfo, ScenePortalManager.ActiveSceneIndex)[Cell(position)] = (byte)tileInfo;
        }

        /// <summary>
        /// Puts the active scene's saved farming ground back on its tiles.
        /// </summary>
        public void LoadFarmingInfo()
        {
            short scene = ScenePortalManager.ActiveSceneIndex;
            if (!CurrentWorld.farmingInfo.TryGetValue(scene, out var table))
            {
                return;
            }
            foreach (var cell in table.ToList())
            {
                TileManager.Instance.SetFarmTileFromRPC(new Vector2Int(cell.Key.Item1, cell.Key.Item2), scene, (FarmingTileInfo)cell.Value);
            }
        }

        /// <summary>
        /// Puts the active scene's saved floor tiles back.
        /// </summary>
        public void LoadTileInfo()
        {
            short scene = ScenePortalManager.ActiveSceneIndex;
            if (!CurrentWorld.tileInfo.TryGetValue(scene, out var table))
            {
                return;
            }
            foreach (var cell in table.ToList())
            {
                TileManager.Instance.SetTileFromRPC(new Vector2Int(cell.Key.Item1, cell.Key.Item2), scene, (TileInfo)cell.Value);
            }
        }

        /// <summary>
        /// Spawns the active scene's saved decorations, with their meta, where they were placed.
        /// </summary>
        public void LoadDecorations()
        {
            short scene = ScenePortalManager.ActiveSceneIndex;
            if (!CurrentWorld.decorations.TryGetValue(scene, out var decorations))
            {
                return;
            }
            foreach (DecorationPositionData decoration in decorations.Values.ToList())
            {
                GameManager.Instance.SetDecorationSubTile(new Vector3Int(decoration.x, decoration.y, decoration.z), decoration.id, scene, decoration.meta,
                    add: false, send: false, netSpawn: true, force: true, canDestroyDecorations: false);
            }
        }

        public void AddCoins(uint playerID, int coins, bool sendToNetwork = true)
        {
            CurrentWorld.coins += coins;
            if (sendToNetwork)
            {
                onAddCoins?.Invoke(playerID, coins);
            }
        }

        public void AddOrbs(uint playerID, int orbs, bool sendToNetwork = true)
        {
            CurrentWorld.orbs += orbs;
            if (sendToNetwork)
            {
                onAddOrbs?.Invoke(playerID, orbs);
            }
        }

        public void AddTickets(uint playerID, int tickets, bool sendToNetwork = true)
        {
            CurrentWorld.tickets += tickets;
            if (sendToNetwork)
            {
                onAddTickets?.Invoke(playerID, tickets);
            }
        }

        private Dictionary<int, byte[]> CharacterProgress => CurrentSave.characterData.Progress;

        private Dictionary<int, byte[]> WorldProgress => CurrentWorld.Progress;

        private static bool TryGet(Dictionary<int, byte[]> progress, string progressName, out byte[] value)
        {
            return progress.TryGetValue(progressName.GetStableHashCode(), out value) && value != null;
        }

        private static void Set(Dictionary<int, byte[]> progress, string progressName, byte[] value)
        {
            progress[progressName.GetStableHashCode()] = value;
        }

        public void SetProgressBoolCharacter(string progressName, bool value = true)
        {
            Set(CharacterProgress, progressName, new[] { value ? (byte)1 : (byte)0 });
        }

        /// <summary>
        /// A flag never set reads as false.
        /// </summary>
        public bool GetProgressBoolCharacter(string progressName)
        {
            return TryGetProgressBoolCharacter(progressName, out bool value) && value;
        }

        public bool TryGetProgressBoolCharacter(string progressName, out bool value)
        {
            bool found = TryGet(CharacterProgress, progressName, out byte[] bytes);
            value = found && bytes.Length > 0 && bytes[0] != 0;
            return found;
        }

        public void SetProgressIntCharacter(string progressName, int value)
        {
            Set(CharacterProgress, progressName, BitConverter.GetBytes(value));
        }

        public int GetProgressIntCharacter(string progressName)
        {
            return TryGet(CharacterProgress, progressName, out byte[] bytes) ? BitConverter.ToInt32(bytes, 0) : 0;
        }

        public void SetProgressFloat(string progressName, float value)
        {
            Set(CharacterProgress, progressName, BitConverter.GetBytes(value));
        }

        public float GetProgressFloat(string progressName)
        {
            return TryGet(CharacterProgress, progressName, out byte[] bytes) ? BitConverter.ToSingle(bytes, 0) : 0f;
        }

        public void SetProgressStringCharacter(string progressName, string value)
        {
            Set(CharacterProgress, progressName, Encoding.UTF8.GetBytes(value ?? ""));
        }

        /// <summary>
        /// A string never set reads as empty.
        /// </summary>
        public string GetProgressStringCharacter(string progressName)
        {
            return TryGet(CharacterProgress, progressName, out byte[] bytes) ? Encoding.UTF8.GetString(bytes) : "";
        }

        public void SetProgressBoolWorld(string progressName, bool value, bool sendToNetwork = true)
        {
            Set(WorldProgress, progressName, new[] { value ? (byte)1 : (byte)0 });
            onSetProgressBoolWorld?.Invoke(progressName, value);
            if (sendToNetwork)
            {
                onSetProgressBoolWorldFromRPC?.Invoke(progressName, value);
            }
        }

        public bool GetProgressBoolWorld(string progressName)
        {
            return TryGetProgressBoolWorld(progressName, out bool value) && value;
        }

        public bool TryGetProgressBoolWorld(string progressName, out bool value)
        {
            bool found = TryGet(WorldProgress, progressName, out byte[] bytes);
            value = found && bytes.Length > 0 && bytes[0] != 0;
            return found;
        }

        public void SetProgressIntWorld(string progressName, int value, bool sendToNetwork = true)
        {
            Set(WorldProgress, progressName, BitConverter.GetBytes(value));
            onSetProgressIntWorld?.Invoke(progressName, value);
            if (sendToNetwork)
            {
                onSetProgressIntWorldFromRPC?.Invoke(progressName, value);
            }
        }

        public int GetProgressIntWorld(string progressName)
        {
            return TryGetProgressIntWorld(progressName, out int value) ? value : 0;
        }

        public bool TryGetProgressIntWorld(string progressName, out int value)
        {
            bool found = TryGet(WorldProgress, progressName, out byte[] bytes);
            value = found ? BitConverter.ToInt32(bytes, 0) : 0;
            return found;
        }

        public void SetProgressFloatWorld(string progressName, float value, bool sendToNetwork = true)
        {
            Set(WorldProgress, progressName, BitConverter.GetBytes(value));
            onSetProgressFloatWorld?.Invoke(progressName, value);
            if (sendToNetwork)
            {
                onSetProgressFloatWorldFromRPC?.Invoke(progressName, value);
            }
        }

        public void SetProgressStringWorld(string progressName, string value, bool sendToNetwork = true)
        {
            Set(WorldProgress, progressName, Encoding.UTF8.GetBytes(value ?? ""));
            onSetProgressStringWorld?.Invoke(progressName, value);
            if (sendToNetwork)
            {
                onSetProgressStringWorldFromRPC?.Invoke(progressName, value);
            }
        }
    }
}
