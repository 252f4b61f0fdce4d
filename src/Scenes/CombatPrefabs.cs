using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The plainest working form of the combat, spell, skill-tree and profession prefabs: which
    /// objects, which components and which serialized fields are set. Art gets blank placeholders.
    /// </summary>
    public static class CombatPrefabs
    {
        /// <summary>
        /// The skill nodes each tree shows: every node the game's code reads, its tier the digit
        /// in its name.
        /// </summary>
        static readonly Dictionary<ProfessionType, string[]> Nodes = new Dictionary<ProfessionType, string[]>
        {
            { ProfessionType.Combat, new[] { "Combat1a", "Combat1b", "Combat1c", "Combat1d", "Combat2a", "Combat2b", "Combat2d", "Combat3a", "Combat3b", "Combat3d", "Combat4a", "Combat4b", "Combat4d", "Combat5a", "Combat5c", "Combat6a", "Combat6c" } },
            { ProfessionType.Farming, new[] { "Farming1b", "Farming1c", "Farming2c", "Farming3a", "Farming3b", "Farming3c", "Farming4a", "Farming4b", "Farming5b", "Farming5c", "Farming6a", "Farming7b", "Farming7c", "Farming8a", "Farming8b" } },
            { ProfessionType.Mining, new[] { "Mining1c", "Mining2c", "Mining3a", "Mining4b", "Mining4c", "Mining5c", "Mining6a", "Mining7b", "Mining8c" } },
            { ProfessionType.Exploration, new[] { "Foraging1b", "Foraging2a", "Foraging2b", "Foraging2c", "Foraging3a", "Foraging3b", "Foraging3c", "Foraging4a", "Foraging4b", "Foraging4c", "Foraging5a", "Foraging6a", "Foraging6b", "Foraging7a", "Foraging7b", "Foraging7c", "Foraging8a", "Foraging8b", "Foraging8c" } }
        };

        /// <summary>
        /// The skill tree window: four profession panels of nodes, tier locks, level and point
        /// texts, and the four tab buttons (farming, artisanry, mining, combat) that switch panels.
        /// </summary>
        static Skills SkillTree(Transform parent)
        {
            GameObject window = Child(parent, "SkillTree");
            Skills skills = window.AddComponent<Skills>();
            SkillTree combat = Panel(window.transform, "CombatPanel", ProfessionType.Combat);
            SkillTree farming = Panel(window.transform, "FarmingPanel", ProfessionType.Farming);
            SkillTree mining = Panel(window.transform, "MiningPanel", ProfessionType.Mining);
            SkillTree artisanry = Panel(window.transform, "ArtisanryPanel", ProfessionType.Exploration);
            Set(skills, "_combatPanel", combat);
            Set(skills, "_farmingPanel", farming);
            Set(skills, "_miningPanel", mining);
            Set(skills, "_artisanryPanel", artisanry);
            Set(skills, "activeButton", BlankSprite());
            Set(skills, "unactiveButton", BlankSprite());
            List<Image> buttons = new List<Image>();
            foreach (SkillTree panel in new[] { farming, artisanry, mining, combat })
            {
                GameObject tab = Child(window.transform, panel.name + "Tab");
                buttons.Add(tab.AddComponent<Image>());
                Transform target = panel.transform;
                tab.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => skills.EnablePanel(target));
            }
            Set(skills, "skillButtons", buttons);
            return skills;
        }

        static SkillTree Panel(Transform parent, string name, ProfessionType profession)
        {
            GameObject panelObject = Child(parent, name);
            SkillTree tree = panelObject.AddComponent<SkillTree>();
            Set(tree, "_levelTMP", Text(panelObject.transform, "Level"));
            Set(tree, "_skillPointsTMP", Text(panelObject.transform, "SkillPoints"));
            List<GameObject> backdrops = new List<GameObject>();
            List<GameObject> locks = new List<GameObject>();
            int tiers = 0;
            foreach (string nodeName in Nodes[profession])
            {
                tiers = Math.Max(tiers, nodeName[nodeName.Length - 2] - '0');
            }
            for (int i = 0; i < tiers; i++)
            {
                backdrops.Add(Child(panelObject.transform, "Backdrop" + i));
                locks.Add(Child(panelObject.transform, "Lock" + i));
            }
            Set(tree, "_backdrops", backdrops);
            Set(tree, "_locks", locks);
            foreach (string nodeName in Nodes[profession])
            {
                GameObject nodeObject = Child(panelObject.transform, nodeName + "_node");
                SkillNode node = nodeObject.AddComponent<SkillNode>();
                node.nodeName = nodeName;
                node.nodeTitle = nodeName;
                node.tier = nodeName[nodeName.Length - 2] - '0';
                node.profession = profession;
                Set(node, "rarityBackground", Child(nodeObject.transform, "Rarity").AddComponent<Image>());
                Set(node, "_skillImage", Child(nodeObject.transform, "Icon").AddComponent<Image>());
            }
            return tree;
        }

        /// <summary>
        /// The profession EXP bars, one per profession in the enum's order, each with its slider,
        /// level, "+N xp" and progress texts.
        /// </summary>
        static ProfessionEXPBars ExpBars(Transform parent)
        {
            GameObject barsObject = Child(parent, "ProfessionEXPBars");
            List<ProfessionBarInfo> bars = new List<ProfessionBarInfo>();
            foreach (ProfessionType profession in Enum.GetValues(typeof(ProfessionType)))
            {
                GameObject barObject = Child(barsObject.transform, profession + "Bar");
                ProfessionBarInfo bar = barObject.AddComponent<ProfessionBarInfo>();
                bar.slider = Child(barObject.transform, "Slider").AddComponent<Slider>();
                bar.levelTMP = Text(barObject.transform, "Level");
                bar.expTMP = Text(barObject.transform, "EXP");
                bar.currentEXPTMP = Text(barObject.transform, "Progress");
                bars.Add(bar);
            }
            ProfessionEXPBars expBars = barsObject.AddComponent<ProfessionEXPBars>();
            Set(expBars, "professionEXPBars", bars);
            return expBars;
        }

        /// <summary>
        /// The "Level n Profession!" banner.
        /// </summary>
        static ProfessionLevelup LevelUpBanner(Transform parent)
        {
            GameObject bannerObject = Child(parent, "ProfessionLevelup");
            CanvasGroup group = bannerObject.AddComponent<CanvasGroup>();
            TextMeshProUGUI text = Text(bannerObject.transform, "LevelUp");
            ProfessionLevelup banner = bannerObject.AddComponent<ProfessionLevelup>();
            Set(banner, "levelUpTMP", text);
            Set(banner, "canvasGroup", group);
            return banner;
        }

        /// <summary>
        /// The spell items' ids, as the spell selection lists them.
        /// </summary>
        public const int FireBeam = 301, Vaccuumulus = 302, RainCloud = 303, ChainLightning = 304, Fireball = 305, Earthquake = 306;

        /// <summary>
        /// The plain sword's and the copper sword's ids.
        /// </summary>
        public const int Sword = 100, CopperSword = 4000;

        /// <summary>
        /// The Player scene's combat parts: the player's base health and mana, the skill stats the player reads, the skill tree in
        /// the inventory's skills panel, the EXP bars, the level-up banner and the help hints on
        /// the UI, the stun particles, and the held-item prefabs of the sword and the six spells.
        /// </summary>
        public static void AddToPlayerScene(GameObject player)
        {
            // The character's own health and mana, before bonuses, skills and armour.
            Set(player.GetComponent<Player>(), "_baseStats", new List<Stat> { new Stat(StatType.Health, 100), new Stat(StatType.Mana, 100) });
            Child(player.transform, "SkillStats").AddComponent<SkillStats>();
            Transform ui = player.transform.Find("UI");
            // The skills panel starts hidden, so its tree first reads the save when opened.
            Transform skillsPanel = ui.Find("InventoryUI/SkillsPanel");
            skillsPanel.gameObject.SetActive(false);
            SkillTree(skillsPanel);
            ExpBars(ui);
            LevelUpBanner(ui);
            HelpNotification help = Child(ui, "HelpNotification").AddComponent<HelpNotification>();
            GameObject hint = Engine.Prefab("HelpTitleNotification");
            HelpTitleNotification title = hint.AddComponent<HelpTitleNotification>();
            Set(title, "_text", Text(hint.transform, "Text"));
            Set(help, "_notificationPrefab", title);
            UnityEngine.Object.FindObjectOfType<Prefabs>().stunParticles = Engine.Prefab("StunParticles");
            SpellSlots(ui);
            BuildUseItems();
        }

        /// <summary>
        /// The two spell slots on the HUD (keys Z and X), each with the dropdown of the six spells
        /// that opens while the slot is hovered; a learned spell's row puts it in the slot.
        /// </summary>
        static void SpellSlots(Transform ui)
        {
            GameObject bar = Child(ui, "SpellBar");
            ItemImage option = SceneFields.ItemImagePrefab();
            option.gameObject.name = "SpellOption";
            option.gameObject.AddComponent<CanvasGroup>();
            for (int slot = 1; slot <= 2; slot++)
            {
                ItemImage image = UnityEngine.Object.Instantiate(SceneFields.ItemImagePrefab(), bar.transform);
                image.gameObject.name = "SpellSlot" + slot;
                SpellSelection selection = Child(bar.transform, "SpellSelection" + slot).AddComponent<SpellSelection>();
                Set(selection, "spellImage", image);
                Set(selection, "spellSlot", slot);
                Set(selection, "spellSelectionPrefab", option);
            }
        }

        /// <summary>
        /// The held-item prefabs of the sword and the six spells, each registered at the path its
        /// item entry names (UseItems/&lt;item name&gt;).
        /// </summary>
        static void BuildUseItems()
        {
            Register(Sword, SwordItem());
            Register(CopperSword, SwordItem());
            Register(ChainLightning, Spell<LightningSpell>(15, spell =>
            {
                Set(spell, "_fire", FirePiece("LightningPiece", true));
                Set(spell, "_fireParticles", Particles("LightningParticles"));
                foreach (string field in new[] { "_midSectionFireSprites", "_midSectionTopGlowSprites", "_midSectionBottomGlowSprites", "_headFireSprites", "_headTopGlowSprites", "_headBottomGlowSprites" })
                {
                    Set(spell, field, new[] { BlankSprite() });
                }
            }));
            Register(Vaccuumulus, Spell<ArcaneExplosionSpell>(15, spell => Set(spell, "_explosionPrefab", Explosion())));
            Register(Earthquake, Spell<EarthquakeSpell>(15, spell => Set(spell, "earthSpike", Earthspike())));
            Register(FireBeam, Spell<FireSpell>(20, spell =>
            {
                Set(spell, "_fire", FirePiece("FirePiece", false));
                Set(spell, "_fireParticles", Particles("FireParticles"));
                foreach (string field in new[] { "_midSectionFireSprites", "_midSectionFireDecay1Sprites", "_midSectionFireDecay2Sprites", "_midSectionFireDecay3Sprites", "_headFireSprites" })
                {
                    Set(spell, field, new[] { BlankSprite() });
                }
            }));
            Register(Fireball, Spell<FireballSpell>(10, spell => Set(spell, "fireball", FireballProjectile())));
            Register(RainCloud, Spell<CloudSpell>(15, spell => Set(spell, "_cloudPrefab", CloudPrefab())));
        }

        static void Register(int item, UseItem useItem)
        {
            useItem.gameObject.name = ItemDatabase.GetItemData(item).name;
            Resources.Register(PlayerScene.UseItemFolder + "/" + useItem.gameObject.name, useItem);
        }

        /// <summary>
        /// The plain sword: a weapon whose hit box in front of the player is on while it swings.
        /// </summary>
        static Weapon SwordItem()
        {
            GameObject root = Engine.Prefab("Sword");
            Weapon sword = root.AddComponent<Weapon>();
            Set(sword, "_attackAnimation", new UnityEngine.AnimationClip { length = 0.3f });
            GameObject hitBox = Child(root.transform, "HitBox");
            BoxCollider2D box = hitBox.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1.25f, 1.25f);
            DamageSource source = hitBox.AddComponent<DamageSource>();
            Set(source, "_damageType", DamageType.PlayerNormal);
            Set(source, "_hitType", HitType.Weapon);
            // Each swing hits an enemy once: the box is on for one swing, and enabling it clears
            // the hits of the last one.
            Set(source, "_hitCooldown", 0.5f);
            source._damageRange = new Vector2(8, 12);
            Set(sword, "_damageSource", source);
            hitBox.SetActive(false);
            return sword;
        }

        /// <summary>
        /// A spell item: the cast's caster sprite as its child, the mana cost and its effect.
        /// </summary>
        static T Spell<T>(float manaCost, Action<T> setup) where T : SpellUseItem
        {
            GameObject root = Engine.Prefab(typeof(T).Name);
            Child(root.transform, "CasterSprite").AddComponent<SpriteRenderer>();
            T spell = root.AddComponent<T>();
            Set(spell, "manaCost", manaCost);
            setup(spell);
            return spell;
        }

        static GameObject Graphics(Transform parent)
        {
            GameObject graphics = Child(parent, "Graphics");
            graphics.AddComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
            return graphics;
        }

        /// <summary>
        /// A fireball: a single-hit projectile of player damage, mana-scaled.
        /// </summary>
        static Projectile FireballProjectile()
        {
            Projectile projectile = ProjectilePrefab("Fireball", DamageType.Player, new Vector2(10, 15));
            projectile.scaleBasedOnMana = true;
            return projectile;
        }

        /// <summary>
        /// An enemy's thorn: a single-hit projectile of enemy damage.
        /// </summary>
        static Projectile Thorn()
        {
            Projectile projectile = ProjectilePrefab("Thorn", DamageType.Enemy, new Vector2(6, 8));
            projectile.gameObject.layer = LayerMask.NameToLayer("EnemyDamageSource");
            return projectile;
        }

        static Projectile ProjectilePrefab(string name, DamageType damageType, Vector2 damage)
        {
            GameObject root = Engine.Prefab(name);
            Graphics(root.transform);
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            root.GetComponent<CircleCollider2D>().radius = 0.25f;
            Projectile projectile = root.AddComponent<Projectile>();
            Set(projectile, "_projectileType", ProjectileType.SingleHit);
            Set(projectile, "_damageType", damageType);
            Set(projectile, "_hitType", HitType.Projectile);
            projectile._damageRange = damage;
            return projectile;
        }

        /// <summary>
        /// The projectile manager with the thorn and banana projectiles enemies fire.
        /// </summary>
        public static ProjectileManager ProjectileManager(Transform parent)
        {
            ProjectileManager manager = Child(parent, "ProjectileManager").AddComponent<ProjectileManager>();
            Set(manager, "thorn", Thorn());
            Set(manager, "thornSpeed", 8f);
            Set(manager, "bananaPrefab", Thorn());
            Set(manager, "bananaSpeed", 6f);
            return manager;
        }

        /// <summary>
        /// One piece of a fire or lightning line: a light, a damaging trigger and, for lightning,
        /// the two glow sprites.
        /// </summary>
        static Entity FirePiece(string name, bool glows)
        {
            GameObject root = Engine.Prefab(name);
            Graphics(root.transform);
            if (glows)
            {
                Child(root.transform, "Glow").AddComponent<SpriteRenderer>();
                Child(root.transform, "BottomGlow").AddComponent<SpriteRenderer>();
            }
            Child(root.transform, "Light").AddComponent<Light>();
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            root.GetComponent<CircleCollider2D>().radius = 0.5f;
            DamageSource source = root.AddComponent<DamageSource>();
            Set(source, "_damageType", DamageType.Player);
            Set(source, "_hitType", HitType.Projectile);
            Set(source, "_hitCooldown", 1f);
            source._damageRange = new Vector2(4, 6);
            return root.AddComponent<Entity>();
        }

        static ParticleSystem Particles(string name)
        {
            return Engine.Prefab(name).AddComponent<ParticleSystem>();
        }

        /// <summary>
        /// The arcane bubble: a light, a tinted renderer and a trigger that breaks rocks.
        /// </summary>
        static Entity Explosion()
        {
            GameObject root = Engine.Prefab("ArcaneExplosion");
            Graphics(root.transform);
            Light light = Child(root.transform, "Light").AddComponent<Light>();
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            root.GetComponent<CircleCollider2D>().radius = 0.25f;
            ArcaneExplosion explosion = root.AddComponent<ArcaneExplosion>();
            Set(explosion, "_light", light);
            return explosion;
        }

        static Entity Earthspike()
        {
            GameObject root = Engine.Prefab("Earthspike");
            Graphics(root.transform);
            Earthspike spike = root.AddComponent<Earthspike>();
            Set(spike, "animator", root.AddComponent<Animator>());
            return spike;
        }

        static Cloud CloudPrefab()
        {
            GameObject root = Engine.Prefab("Cloud");
            Graphics(root.transform);
            return root.AddComponent<Cloud>();
        }

        /// <summary>
        /// A plain enemy: a body that wanders and chases, an aggro range, an attack range, a
        /// contact damage source on the enemy damage layer, its overhead health panel and a drop
        /// table of one item.
        /// </summary>
        public static EnemyAI Enemy(string enemyName, int dropItem)
        {
            GameObject root = Engine.Prefab(enemyName);
            root.layer = LayerMask.NameToLayer("Enemy");
            GameObject graphics = Child(root.transform, "Graphics");
            graphics.AddComponent<MeshFilter>();
            graphics.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites/Default"));
            graphics.AddComponent<MeshGenerator>();
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.5f);

            AggroRange aggro = Child(root.transform, "AggroRange").AddComponent<AggroRange>();
            aggro.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            aggro.GetComponent<CircleCollider2D>().radius = 5f;
            AggroRange attackRange = Child(root.transform, "AttackRange").AddComponent<AggroRange>();
            attackRange.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            // Close enough that the contact damage box reaches the player while it attacks.
            attackRange.GetComponent<CircleCollider2D>().radius = 0.6f;

            GameObject hitBox = Child(root.transform, "DamageSource");
            hitBox.layer = LayerMask.NameToLayer("EnemyDamageSource");
            hitBox.AddComponent<BoxCollider2D>().isTrigger = true;
            hitBox.GetComponent<BoxCollider2D>().size = new Vector2(1.25f, 1.25f);
            DamageSource source = hitBox.AddComponent<DamageSource>();
            Set(source, "_damageType", DamageType.Enemy);
            Set(source, "_hitCooldown", 1f);
            source._damageRange = new Vector2(5, 10);

            // Under the graphics, so the health panel hides with the body off the enemy's area.
            GameObject canvas = Child(graphics.transform, "EnemyCanvas");
            EnemyCanvas enemyCanvas = canvas.AddComponent<EnemyCanvas>();
            canvas.transform.localPosition = new Vector3(0, 1.5f, 0);
            Child(canvas.transform, "Health").AddComponent<Slider>();
            enemyCanvas.level = Text(canvas.transform, "Level");
            enemyCanvas.name = Text(canvas.transform, "Name");

            EnemyAI enemy = root.AddComponent<EnemyAI>();
            enemy.enemyName = enemyName;
            Set(enemy, "_health", 30f);
            Set(enemy, "_powerLevel", 1f);
            Set(enemy, "_experience", 25f);
            Set(enemy, "defense", 4f);
            Set(enemy, "_hasAttack", true);
            Set(enemy, "_wanderAmount", 0.9f);
            Set(enemy, "_wanderBounds", 3f);
            // An owner leaving the enemy's area hands it to a player still there, or removes it.
            Set(enemy, "despawnOffScene", true);
            Set(enemy, "_attackRange", attackRange);
            RandomArray drops = new RandomArray();
            drops.drops.Add(new Loot { drop = ItemDatabase.GetItemData(dropItem), dropChance = 1f, dropAmount = new Vector2Int(1, 1) });
            Set(enemy, "_drops", new List<RandomArray> { drops });
            return enemy;
        }

        static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        static TextMeshProUGUI Text(Transform parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16);
        }

    }
}
