/*
 * Walks the player to Flemmett and plays an apartment conversation in which the second choice sets
 * the order of two follow-up explanations. Complete then restores the UI, sets the "Apartment"
 * progress flag and moves quest 5 on to quest 6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class JourneyToWithergateCutscene5 : Cutscene
    {
        [SerializeField] private List<PathDescription> playerPath;

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI();
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Apartment");

            Player.Instance.QuestList.CompleteQuest("JourneyToWithergate5Quest");
            Player.Instance.QuestList.StartQuest("JourneyToWithergate6Quest");
        }

        protected override IEnumerator SceneRoutine()
        {
            // The routine waits until the player's path ends, walked at a speed of 2.8.
            Player.Instance.SetFullPath(playerPath, 2.8f, () => Continue());
            yield return WaitForContinue();
            // The dialogue is reset and the default box set to "Flemmett"; unlike the other
            // cutscenes, no SetDialogueBustVisuals call is made.
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("Flemmett");
            // The first choices have null actions, so they never change response; it is set to 0
            // again and then written only by the second set of choices.
            int response = 0;
            yield return DialogueSingle("... Eh? How long you been standin' there?[]Well, whadd'ya want?", new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("I'm looking for an apartment.", null),
                ("I need a place to live.", null),
            });

            response = 0;
            yield return DialogueSingle("Is that so? Well I got one apartment available right now, but I can't have just any old monster off the street livin' here, y'know. I need to know you're a real member of our little community, heh.[]That means you're gonna need two recommendations, so you better start makin' friends.[]It ain't cheap either, 'specially to an outsider. The price is <b>500 tickets.</b>[]... Ah sheesh, don't tell me you ain't got any tickets at all?? You really are new in town.[]Listen, I'll let you take the apartment today and pay me over time. But you should know that - LEGALLY - you ain't a citizen until your apartment is completely paid off.", new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("How do I get tickets?", () => response = 0),
                ("How do I get recommendations?", () => response = 1),
            });

            // Both cases play the same two texts in swapped order. The chosen topic comes first,
            // with a single choice naming the other topic, and the other text closes the scene.
            // For example, response 1 gives recommendations first and tickets last. The choices
            // only ever set 0 or 1.
            switch (response)
            {
                case 0:
                    yield return DialogueSingle("Tickets are the currency in Withergate. You gotta work for it, pal. Do jobs, get money. That's how this world works.", new List<(string, UnityEngine.Events.UnityAction)>()
                    {
                        ("How do I get recommendations?", null),
                    });
                    yield return DialogueSingleNoResponse("You don't know two people in town? Dynus almighty... Look, you need to meet people. Go talk to some people on the street. Make some friends, maybe help somebody.[]Once you're friendly enough with a couple of people, come back and see me if you wanna keep that apartment.", true);
                    break;
                case 1:
                    yield return DialogueSingle("You don't know two people in town? Dynus almighty... Look, you need to meet people. Go talk to some people on the street. Make some friends, maybe help somebody.[]Once you're friendly enough with a couple of people, come back and see me if you wanna keep that apartment.", new List<(string, UnityEngine.Events.UnityAction)>()
                    {
                        ("How do I get tickets?", null),
                    });
                    yield return DialogueSingleNoResponse("Tickets are the currency in Withergate. You gotta work for it, pal. Do jobs, get money. That's how this world works.", true);
                    break;
            }
            Complete();
        }
    }
}
