/*
 * Runs a buy-an-animal dialogue at a stand. Interacting opens a question with a buy response and a
 * leave response. Buying checks and spends the stand's configured currency and gives the player a
 * newly generated animal item. The question is then rebuilt so the buy label shows the new
 * balance. The interacting flag is set in Interact and cleared only by EndInteract, so every way
 * out of the dialogue must go through EndInteract. Every currency lookup branches on goldType and
 * falls back to coins for any value not listed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class AnimalStand : Entity, IInteractable
    {
        [SerializeField] private ItemData animalToBuy;
        [SerializeField] private int price;

        private bool interacting;

        /// <summary>
        /// Chooses which balance is checked and charged, and which icon is shown after the price.
        /// </summary>
        public GoldType goldType;

        /// <summary>
        /// Does nothing while this stand already has a conversation open or any dialogue is
        /// running. Any current dialogue is cancelled before the default box is set and the
        /// question is pushed.
        /// </summary>
        public void Interact(int interactType)
        {
            if (interacting || DialogueController.Instance.DialogueOnGoing)
                return;

            interacting = true;

            DialogueController.Instance.CancelDialogue(false, null, true);
            DialogueController.Instance.SetDefaultBox(""); //Put profile picture at some point
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                    { "Should I buy " + animalToBuy.FormattedName  + " for " + price + GetGoldText() + "?"},
                responses = GetResponses()
            });
        }

        /// <summary>
        /// Builds a new dictionary on each call so a refresh picks up the current balance. The buy
        /// text is a StringFunction, so affordability is checked when the text is read, and the
        /// label is wrapped in red whenever the balance is below price.
        /// </summary>
        Dictionary<int, Response> GetResponses()
        {
            Dictionary<int, Response> responses = new Dictionary<int, Response>();

            responses.Add(1, new Response()
            {
                responseText = new StringFunction(() => { return GetCurrentCoins() >= price ? "Buy 1 (" + price + GetGoldText() + ")" : "<color=\"red\">Buy 1 (" + price + GetGoldText() + ")</color>";}),
                action = () => BuyItem()
            });

            responses.Add(4, new Response()
            {
                responseText = new StringFunction(() => { return "See ya!"; }),
                action = () => EndInteract(0)
            });

            return responses;
        }

        /// <summary>
        /// Replaces the open node instead of pushing a new one, so the dialogue stays open after a
        /// purchase attempt and the player can buy again.
        /// </summary>
        void RefreshDialogue()
        {
            Dictionary<int, Response> responses = GetResponses();
            
            DialogueController.Instance.RefreshDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                    { "Should I buy " + animalToBuy.FormattedName  + " for " + price + GetGoldText() + "?"},
                responses = responses
            });
        }

        /// <summary>
        /// When the balance is below price, nothing is charged and the dialogue is only refreshed.
        /// Otherwise the item is added first and the matching currency is deducted after. Example:
        /// with price 50 and 120 coins, one buy leaves 70 and a second leaves 20, after which the
        /// refreshed label is red.
        /// </summary>
        void BuyItem()
        {
            switch (goldType)
            {
                case GoldType.Gold:
                    if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins < price)
                    {
                        RefreshDialogue();
                        return;
                    }
                    break;
                case GoldType.Tickets:
                    if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets < price)
                    {
                        RefreshDialogue();
                        return;
                    }
                    break;
                case GoldType.Orbs:
                    if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs < price)
                    {
                        RefreshDialogue();
                        return;
                    }
                    break;
            }

            Player.Instance.Inventory.AddItem(animalToBuy.GenerateItem());
            
            switch (goldType)
            {
                case GoldType.Gold:
                    Player.Instance.AddMoney(-price);
                    break;
                case GoldType.Tickets:
                    Player.Instance.AddTickets(-price);
                    break;
                case GoldType.Orbs:
                    Player.Instance.AddOrbs(-price);
                    break;
            }
            
            RefreshDialogue();
        }

        /// <summary>
        /// Returns a leading space plus a rich-text sprite tag for the currency icon, which is
        /// appended directly after the price number.
        /// </summary>
        string GetGoldText()
        {
            switch (goldType)
            {
                case GoldType.Gold:
                    return " <sprite=\"gold_icon\" index=0>";
                case GoldType.Tickets:
                    return " <sprite=\"ticket_icon\" index=0>";
                case GoldType.Orbs:
                    return " <sprite=\"orb_icon\" index=0>";
            }

            return " <sprite=\"gold_icon\" index=0>";
        }

        int GetPrice(ShopLoot shopLoot)
        {
            switch (goldType)
            {
                case GoldType.Gold:
                    return shopLoot.price;
                case GoldType.Tickets:
                    return shopLoot.tickets;
                case GoldType.Orbs:
                    return shopLoot.orbs;
            }
            
            return shopLoot.price;
        }

        /// <summary>
        /// Reads the live balance from the current world save; the buy label compares this value
        /// against price.
        /// </summary>
        int GetCurrentCoins()
        {
            switch (goldType)
            {
                case GoldType.Gold:
                    return SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins;
                case GoldType.Tickets:
                    return SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets;
                case GoldType.Orbs:
                    return SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs;
            }
            
            return SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins;
        }
        
        /// <summary>
        /// Closes the dialogue and lets Interact run again. The leave response and any outside
        /// caller end the interaction here.
        /// </summary>
        public void EndInteract(int interactType)
        {
            DialogueController.Instance.CancelDialogue(true, null, true);
            interacting = false;
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }

        public Transform Transform
        {
            get { return transform; }
        }

        /// <summary>
        /// The point is one unit to the right of the stand, plus a unit step at 45 degrees upward
        /// and toward negative z. That puts it about (1, 0.702, -0.712) from the stand's position.
        /// </summary>
        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(1, -0.005f, -0.005f) + new Vector3(0, 1 / Mathf.Sqrt(2f),   -1 / Mathf.Sqrt(2f)),
                    interactionText = new List<string>() { "Talk" }
                };
            }
        }
        
        private void BuyPet()
        {
            if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins < price)
                return;
            
            Player.Instance.Inventory.AddItem(animalToBuy.GenerateItem());
            Player.Instance.AddMoney(-price);
            EndInteract(0);
        }
    }
}
