using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Wish.Tests
{
    public class DialogueTests : IDisposable
    {
        public DialogueTests()
        {
            Engine.Reset();
            Scenes.Register();
            using (Engine.Build())
            {
                GameSave save = new GameObject("GameSave").AddComponent<GameSave>();
                save.CurrentSave = new GameSaveData { characterData = new CharacterData(), worldData = new WorldData() };
                DialogueScene.BuildDialogueController();
            }
            SceneManager.LoadScene(TownScene.Name, LoadSceneMode.Additive);
            Engine.Step();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        static GameObject Box(string path)
        {
            return DialogueController.Instance.transform.Find("DialogueBox/" + path).gameObject;
        }

        static string Shown(string path)
        {
            return Box(path).GetComponent<TextMeshProUGUI>().text;
        }

        static void Press(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        [Fact]
        public void ATreeNodeShowsPageByPageThenItsResponsesRunTheirAction()
        {
            NPCAI mira = NPCManager.Instance.GetRealNPC(QuestContent.NPCName);
            mira.dialogueTree.ParseTextAsset(QuestContent.Text("MiraCycle1", QuestContent.MiraCycle));
            mira.dialogueTree.Talk("00");
            Engine.Step();

            Assert.Equal("Hello! I'm Mira.", Shown("Text"));
            Assert.False(Box("Response0").activeSelf);

            Press(KeyCode.Space);
            Assert.Equal("I look after the town garden.", Shown("Text"));
            Assert.Equal("What grows here?", Shown("Response0/Text"));
            Assert.Equal("Nice to meet you.", Shown("Response1/Text"));

            EventSystem.Click(Box("Response0"));
            Engine.Step();
            Assert.Equal("Wheat, mostly. And apples!", Shown("Text"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("MiraCycle1"));
            Assert.Equal(DayCycle.Day, GameSave.Instance.GetProgressIntCharacter("UsedDialogueCycleMira"));
            // The picked choice is not offered again; the others and "See ya!" remain.
            Assert.Equal("Nice to meet you.", Shown("Response0/Text"));
            Assert.Equal("Give gift", Shown("Response1/Text"));
        }
    }
}
