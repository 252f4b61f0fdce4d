/*
 * Plays the opening cart-ride conversation when a world finishes loading, then moves the player to
 * the farm scene and records the intro as done. SceneRoutine hides the UI, sets the clock and
 * starts the minecart, then runs three rounds of choices in which each answer picks the driver's
 * next line. The last message hands control to Complete, which changes scene, restores the UI in
 * the scene-change callback and sets the progress flags. One captured local, response, carries
 * each choice from the response action to the switch that follows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class IntroCutscene : Cutscene
    {
        /// <summary>
        /// Serialized cart the player rides during the scene; Complete detaches it again with
        /// UnParentCart once the farm scene is set up.
        /// </summary>
        [SerializeField]
        private Cart _minecart;

        /// <summary>
        /// Subscribes Begin to the world-load event only while this component is enabled, so a
        /// disabled cutscene is never started by a load.
        /// </summary>
        private void OnEnable()
        {
            ScenePortalManager.onLoadedWorld += Begin;
        }

        private void OnDisable()
        {
            // Unsubscribing here balances OnEnable; without it a disabled or destroyed component
            // would still be called on later world loads.
            ScenePortalManager.onLoadedWorld -= Begin;
        }

        protected override IEnumerator SceneRoutine()
        {
            // Both static flags are raised before anything else; only InInstancedCustcene is
            // lowered again, at the end of Complete.
            Cutscene.WithinMultipartCutscene = true;
            Cutscene.InInstancedCustcene = true;
            // Sets the clock to year 1, month 2, day 1 at 06:00 UTC; ToUniversalTime leaves a
            // value whose Kind is already Utc unchanged.
            SingletonBehaviour<DayCycle>.Instance.Time = new DateTime(1, 2, 1, 6, 0, 0, DateTimeKind.Utc).ToUniversalTime();
            // Clears any open dialogue before the cutscene pushes its own nodes.
            DialogueController.Instance.CancelDialogue(true, null, true);
            UIHandler.Instance.HideAllUI(true, true);

            // The ride runs from just left of the cart to a target ten million units straight up
            // on the same x, using the Constant ride mode.
            _minecart.Ride(_minecart.transform.position + new Vector3(-0.33f, 0), _minecart.transform.position + new Vector3(-0.33f, 10000000f), MinecartRide.Constant);

            DialogueController.Instance.SetDefaultBox("");
            // Three-second pause while the cart moves before the first line appears.
            yield return new WaitForSeconds(3f);

            // Captured by every response lambda below; each action writes its index here and then
            // calls Continue, which lets the following WaitForContinue return.
            int response = 0;

            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new List<string> { "Lookin' like clear skies ahead, which is good news for us. Full moon gives good visibility, and that means no unwelcome surprises on the road.[]I'm sure you've heard the same rumors I have. Monsters and the like." },
                    responses = new Dictionary<int, Response>{
                        { 1, new Response { responseText = () => "Yes I have.", action = () => { response = 0; Continue(); } } },
                        { 2, new Response { responseText = () => "No, I haven't. Are we safe?", action = () => { response = 1; Continue(); } } },
                        { 3, new Response { responseText = () => "I don't care to talk about it.", action = () => { response = 2; Continue(); } } },
                    }
                });

            yield return WaitForContinue();

            string real_response = "";
            // Maps the stored index to the driver's reply; with response 1 the "plenty safe" line
            // is chosen. An index outside 0 to 2 would leave real_response empty.
            switch (response)
            {
                case 0:
                    real_response = "I wouldn't worry much. In my experience, monsters mind themselves so long as you do the same.[]Not everyone would agree, though. You'll see the military is holed up in Sun Haven now. Better safe than sorry, I s'pose.";
                    break;
                case 1:
                    real_response = "I don' mean to worry you, friend. We're plenty safe. Just nice havin' the moon to see by is all.";
                    break;
                case 2:
                    real_response = "That's prob'ly for the best. Rumors and hearsay don't do nobody no good.";
                    break;
            }

            // The reply to the previous choice is shown first, then the next question, so the two
            // rounds read as one continuous exchange.
            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new List<string> {
                    real_response,
                    "Not long before we hit Sun Haven now. Not much traffic goin' this way these days." +
                    "[]Must be somethin' out here for you, eh? Say, what's important enough to get you this far out in the country?" },
                    responses = new Dictionary<int, Response>{
                        { 1, new Response { responseText = () => "A farm.", action = () => { response = 0; Continue(); } } },
                        { 2, new Response { responseText = () => "Community.", action = () => { response = 1; Continue(); } } },
                        { 3, new Response { responseText = () => "Solitude.", action = () => { response = 2; Continue(); } } },
                        { 4, new Response { responseText = () => "A new beginning.", action = () => { response = 3; Continue(); } } },
                    }
                }, null, false, true);

            yield return WaitForContinue();

            // Same mapping for four answers: key 4 ("A new beginning.") stores 3 and selects the
            // passenger quote.
            switch (response)
            {
                case 0:
                    real_response = "Farm life is simple livin'. Livin' off your own sweat is a respectable lifestyle.";
                    break;
                case 1:
                    real_response = "People need each other, so I understand. Livin' alone ain't no way to live at all.";
                    break;
                case 2:
                    real_response = "All the time I spend in this wagon, I know a thing or two about solitude. There's a lot you can learn just by spendin' time alone.";
                    break;
                case 3:
                    real_response = "A passenger once told me that every moment is a new beginning. Or somethin' like that.";
                    break;
            }

            // Each wish adds one unit of its own item id to the player's inventory before storing
            // the choice and continuing.
            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new List<string> {
                    real_response,
                    "Oh! See that shootin' star? Now's yer chance - make a wish! But hold yer breath and blow it to the sky, otherwise it won' come true." },
                    responses = new Dictionary<int, Response>{
                        { 1, new Response { responseText = () => "[Wish for Romance]", action = () => { Player.Instance.Inventory.AddItem(6202, 1, 0, true); response = 0; Continue(); } } },
                        { 2, new Response { responseText = () => "[Wish for Riches]", action = () => { Player.Instance.Inventory.AddItem(6201, 1, 0, true); response = 1; Continue(); } } },
                        { 3, new Response { responseText = () => "[Wish for Adventure]", action = () => { Player.Instance.Inventory.AddItem(6200, 1, 0, true); response = 2; Continue(); } } },
                        { 4, new Response { responseText = () => "[Wish for Peace]", action = () => { Player.Instance.Inventory.AddItem(6203, 1, 0, true); response = 3; Continue(); } } },
                    }
                }, null, false, true);

            yield return WaitForContinue();

            // This node has no responses, so Continue is passed as the node's callback to end the
            // wait that follows.
            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new List<string> { "*GASP* I - couldn't think of a wish in time... nearly blacked out! Well I hope you got yer wish out. And lookit that, we're here! Guess I'll be the first to welcome you. XX. Welcome to Sun Haven!" }
                }, Continue, true, true);

            yield return WaitForContinue();

            // One extra second after the last line before the scene is ended.
            yield return new WaitForSeconds(1f);

            Complete();
        }

        /// <summary>
        /// Runs the base completion first, then clears dialogue and moves the player to the farm.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            DialogueController.Instance.CancelDialogue(true, null, true);
            // The lambda passed here sets the evening time, detaches the cart, shows the UI again
            // and turns the player south.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(396.7917f, 296.5135f), "2playerfarm", null, () => {
                // Same date as the start of the scene, but 21:00.
                SingletonBehaviour<DayCycle>.Instance.Time = new DateTime(1, 2, 1, 21, 0, 0, DateTimeKind.Utc).ToUniversalTime();
                _minecart.UnParentCart();
                UIHandler.Instance.ShowAllUI(false);
                Player.Instance.facingDirection = Direction.South;
                }, null, true, 1f);
                
            // These flags are set in Complete itself, not inside the scene-change callback.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToLucia", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToAnne", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToNathaniel", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Intro", true);
            Cutscene.InInstancedCustcene = false;
        }
    }
}
