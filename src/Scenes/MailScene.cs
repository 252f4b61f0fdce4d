using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The letters (registered under Resources "Mail Assets", where MailManager loads them), the
    /// MailManager object, and the mailbox prefab with its letter panel.
    /// </summary>
    public static class MailScene
    {
        /// <summary>
        /// The world progress flag that sends the plank letter.
        /// </summary>
        public const string ToolShedFlag = "ToolShedBuilt";

        /// <summary>
        /// Welcome (always, five planks), Plank Order (once the tool shed flag is set, two logs and the
        /// QuestManager's plank quest), Lynn's Thanks (once Lynn's relationship is 10 or more, a
        /// mushroom) and four letters of farm supplies once the house is placed.
        /// </summary>
        public static void RegisterMail()
        {
            Resources.Register("Mail Assets/Welcome", Letter("Welcome", "Welcome to town, XX!", new List<ItemInfo> { Info(2003, 5) }));

            MailAsset order = Letter("PlankOrder", "XX, could you make me some planks?", new List<ItemInfo> { Info(2002, 2) });
            Progress shed = ScriptableObject.CreateInstance<Progress>();
            shed.name = ToolShedFlag;
            shed.progressID = ToolShedFlag;
            order.worldProgressIDs.Add(shed);
            order.questToStart = SingletonBehaviour<QuestManager>.Instance.GetQuest("PlankOrderQuest");
            Resources.Register("Mail Assets/PlankOrder", order);

            MailAsset thanks = Letter("LynnThanks", "Thanks for the help, XX.", new List<ItemInfo> { Info(3001, 1) });
            thanks.hasRelationshipRequirement = true;
            thanks.npcRelationship = new NPCRelationship { NPCname = "Lynn", relationship = 10 };
            Resources.Register("Mail Assets/LynnThanks", thanks);

            // Once the house stands, the farm's supplies: seeds, fertilizer, the chest, crate,
            // fences, wall, floor tiles and table to place, a tome and a loot bag.
            Progress house = ScriptableObject.CreateInstance<Progress>();
            house.name = "PlacedHouse";
            house.progressID = "PlacedHouse";
            foreach ((string name, List<ItemInfo> items) in new[]
            {
                ("FarmSupplies", new List<ItemInfo> { Info(10110, 1), Info(10990, 1), Info(12000, 10) }),
                ("FarmFences", new List<ItemInfo> { Info(10112, 5), Info(17000, 5), Info(10991, 5) }),
                ("FarmGifts", new List<ItemInfo> { Info(10003, 1), Info(18100, 1), Info(18001, 1) }),
                ("FarmFertilizer", new List<ItemInfo> { Info(4501, 5) }),
            })
            {
                MailAsset supplies = Letter(name, "XX, a few things for your new farm.", items);
                supplies.worldProgressIDs.Add(house);
                Resources.Register("Mail Assets/" + name, supplies);
            }
        }

        private static MailAsset Letter(string name, string message, List<ItemInfo> items)
        {
            MailAsset mail = ScriptableObject.CreateInstance<MailAsset>();
            mail.name = name;
            mail.message = message;
            mail.items = items;
            mail.characterProgressIDs = new List<Progress>();
            mail.worldProgressIDs = new List<Progress>();
            return mail;
        }

        private static ItemInfo Info(int id, int amount)
        {
            return new ItemInfo { item = ItemDatabase.GetItemData(id), amount = amount };
        }

        /// <summary>
        /// The MailManager of the world; the letters are registered first so its Awake finds them
        /// (after the QuestManager, whose plank quest the order letter starts).
        /// </summary>
        public static MailManager AddMailManager()
        {
            RegisterMail();
            return new GameObject("MailManager").AddComponent<MailManager>();
        }

        /// <summary>
        /// The mailbox: graphics, the bubble shown while letters wait, and the letter panel (message,
        /// three item images, a next button calling OpenNextMail). It is no item, so the pickaxe
        /// leaves it standing.
        /// </summary>
        public static Mailbox MailboxPrefab()
        {
            GameObject root = Engine.Prefab("Mailbox");
            Mailbox mailbox = root.AddComponent<Mailbox>();
            mailbox.size = new Vector2Int(6, 6);
            mailbox.placementSize = new Vector2Int(6, 6);
            mailbox.pickaxeable = false;
            new GameObject("Graphics", typeof(SpriteRenderer)).transform.SetParent(root.transform, false);
            SceneFields.Footprint(root, mailbox.size);

            GameObject ui = SceneFields.Child("MailPanel", root.transform);
            MailUI mailUI = ui.AddComponent<MailUI>();
            mailUI.messageTMP = SceneFields.Text("Message", ui.transform);
            mailUI.mailBubble = new GameObject("MailBubble", typeof(SpriteRenderer));
            mailUI.mailBubble.transform.SetParent(root.transform, false);
            mailUI.nextButton = SceneFields.Button("Next", ui.transform);
            mailUI.nextButton.onClick.AddListener(mailbox.OpenNextMail);
            ItemImage itemImagePrefab = SceneFields.ItemImagePrefab();
            mailUI.itemImages = new List<ItemImage>();
            for (int i = 0; i < 3; i++)
            {
                ItemImage image = Object.Instantiate(itemImagePrefab, ui.transform);
                image.name = "MailItem" + i;
                mailUI.itemImages.Add(image);
            }
            SceneFields.Set(mailbox, "ui", ui);
            SceneFields.Set(mailbox, "mailUI", mailUI);
            return mailbox;
        }
    }
}
