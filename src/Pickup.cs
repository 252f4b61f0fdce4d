/*
 * A dropped item in the world. It is spawned with a bounce, waits until it may be collected, then
 * flies to a player and is added to their money, orbs, tickets or inventory. Spawn creates and
 * initializes the object; when networked, it sends RPC_NETWORK_INITIALIZE so other peers run
 * Initialize with the same rolled values. In multiplayer, collection goes through the server: a
 * client calls RequestGoToPlayer, and the server broadcasts GoToPlayer so each peer runs the
 * goToPlayer coroutine. Only the peer whose local player is the collector awards the item and
 * destroys the network object.
 */
using BeardedManStudios.Forge.Networking.Unity;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ZeroFormatter;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking;

namespace Wish
{
    public class Pickup : PickupBehavior, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Normal and Fall bounce with physics and tweens and can be collected by touch. Fish gets
        /// no bounce, is never collected by touch, and flies to the player along a tweened arc.
        /// </summary>
        public enum BounceAnimation
        {
            Normal,
            Fish,
            Fall
        }
        BounceAnimation _bounceAnimation;

        public Item Item { get; private set; }
        ushort amount;
        /// <summary>
        /// Seconds after startTime before touching the pickup collects it.
        /// </summary>
        float _pickupTime = 0.3f;
        Player player;
        Rigidbody2D rb;
        /// <summary>
        /// Set in Initialize, and reset when the local player leaves a dropped pickup.
        /// </summary>
        float startTime;
        /// <summary>
        /// Killed when the flight starts, so they no longer move the transform while the pickup
        /// flies to the player.
        /// </summary>
        List<Tween> initializationTweens = new List<Tween>();
        /// <summary>
        /// Set once the flight is claimed, or by the init RPC. It makes GoToPlayer and server
        /// requests act only once.
        /// </summary>
        bool _goingToPlayer;
        [SerializeField] AudioClip _pickupSound;
        [SerializeField] AudioClip _dropSound;
        [SerializeField] SpriteRenderer meshGenerator;

        public UnityAction OnReachedPlayer;

        /// <summary>
        /// Scene index the pickup belongs to. The object is active only while this matches the
        /// active scene.
        /// </summary>
        public byte scene;

        private void Awake()
        {
            // Hidden until Initialize assigns a sprite.
            meshGenerator.enabled = false;
        }

        public void Initialize()
        {
            // Shows or hides the object by comparing its scene with the active scene index.
            EnablePickup();
        }

        public int Order => 50;

        public override void NetworkInitialize(RpcArgs args)
        {
            // Reads the arguments in the order Spawn sends them: item bytes, amount, duration,
            // force, animation, scene and homeIn. pickupTime is not sent, so remote copies always
            // use 0.3.
            Initialize(ZeroFormatterSerializer.Deserialize<Item>(args.GetNext<byte[]>()), args.GetNext<ushort>(), args.GetNext<float>(), args.GetNext<Vector2>(), (BounceAnimation)args.GetNext<byte>(), 0.3f, args.GetNext<byte>(), args.GetNext<bool>());
        }

        /// <summary>
        /// RPC handler on every peer. It sets the collector from the sent ID and starts the flight;
        /// GoToPlayer returns at once if _goingToPlayer is already set.
        /// </summary>
        public override void GoToPlayer(RpcArgs args)
        {
            player = NetworkGameManager.FindByID<Player>(args.GetNext<uint>());
            GoToPlayer();
        }

        /// <summary>
        /// Server-side handler. It drops requests once the server's own copy has started moving,
        /// and otherwise broadcasts GoToPlayer to all peers with the requester's ID.
        /// </summary>
        public override void RequestGoToPlayer(RpcArgs args)
        {
            if (_goingToPlayer)
                return;

            SendNetworkGoToPlayer(args.GetNext<uint>());
        }

        /// <summary>
        /// Returns null for an invalid item ID. When a NetworkManager exists, the pickup is a
        /// networked instance; otherwise it is a plain local copy of the prefab.
        /// </summary>
        public static Pickup Spawn(float x, float y, float z, Item item, int amount = 1, bool homeIn = false, float homeInDelay = 0.4f, BounceAnimation bounceAnimation = BounceAnimation.Normal, float pickupTime = 0.3f, float spawnForce = 250, bool localOnly = false)
        {
            if (!ItemDatabase.ValidID(item.ID()))
                return null;

            GameObject pickup;
            if (NetworkManager.Instance)
            {
                pickup = NetworkManager.Instance.InstantiatePickup(position: new Vector3(x, y, z), rotation: Quaternion.identity, networked: true).gameObject;
            }
            else
            {
                pickup = Instantiate(SingletonBehaviour<Prefabs>.Instance.Pickup, new Vector3(x, y, z), Quaternion.identity).gameObject;
            }

            Pickup comp = pickup.GetComponent<Pickup>();

            // Duration (0.2 to 0.3) and a force of up to ±spawnForce on each axis are rolled once
            // here. The same values are sent to other peers, so every copy bounces alike.
            float duration = UnityEngine.Random.Range(0.2f, 0.3f);
            Vector2 deltaPos = new Vector2(UnityEngine.Random.Range(-spawnForce, spawnForce), UnityEngine.Random.Range(-spawnForce, spawnForce));

            comp.Initialize(item, (ushort)amount, duration, deltaPos, bounceAnimation, pickupTime, (byte)ScenePortalManager.ActiveSceneIndex);

            // localOnly skips both the init RPC and the network claim below.
            if (NetworkManager.Instance && !localOnly)
            {
                comp.networkObject.SendRpc(RPC_NETWORK_INITIALIZE, Receivers.Others, ZeroFormatterSerializer.Serialize(item), (ushort)amount, duration, deltaPos, (byte)bounceAnimation, (byte)ScenePortalManager.ActiveSceneIndex, homeIn);

                if (homeIn)
                    comp.SendNetworkGoToPlayer(Player.Instance.ID);
            }

            // With homeIn, the local player is the collector and the local flight starts after
            // homeInDelay.
            if (homeIn)
            {
                comp.player = Player.Instance;
                comp.GoToPlayer(homeInDelay);
            }

            return comp;
        }

        public static Pickup Spawn(Vector3 position, Item item, int amount = 1, bool homeIn = false, float homeInDelay = 0.4f, BounceAnimation bounceAnimation = BounceAnimation.Normal, float pickupTime = 0.3f, float spawnForce = 250, bool localOnly = false)
        {
            // Forwards the vector's components to the float overload.
            return Spawn(position.x, position.y, position.z, item, amount, homeIn, homeInDelay, bounceAnimation, pickupTime, spawnForce, localOnly);
        }

        public static Pickup Spawn(Vector3 position, int id, int amount = 1, bool homeIn = false, float homeInDelay = 0.4f, BounceAnimation bounceAnimation = BounceAnimation.Normal, float pickupTime = 0.3f, float spawnForce = 250, bool localOnly = false)
        {
            // Forwards the vector's components to the int-ID overload.
            return Spawn(position.x, position.y, position.z, id, amount, homeIn, homeInDelay, bounceAnimation, pickupTime, spawnForce, localOnly);
        }

        /// <summary>
        /// Validates the ID, then generates a fresh Item from its ItemData before spawning.
        /// </summary>
        public static Pickup Spawn(float x, float y, float z, int id, int amount = 1, bool homeIn = false, float homeInDelay = 0.4f, BounceAnimation bounceAnimation = BounceAnimation.Normal, float pickupTime = 0.3f, float spawnForce = 250, bool localOnly = false)
        {
            if (!ItemDatabase.ValidID(id))
                return null;

            ItemData data = ItemDatabase.GetItemData(id);

            return Spawn(x, y, z, data.GenerateItem(), amount, homeIn, homeInDelay, bounceAnimation, pickupTime, spawnForce, localOnly);
        }

        /// <summary>
        /// Stores the item and amount, builds the bounce tweens for the chosen animation, keeps the
        /// object across scene loads, and schedules its destruction after 600 seconds.
        /// </summary>
        public void Initialize(Item item, ushort amount, float duration, Vector2 spawnForce, BounceAnimation bounceAnimation = BounceAnimation.Normal, float pickupTime = 0.3f, byte scene = 1, bool goingToPlayer = false)
        {
            Item = item;
            this.amount = amount;
            startTime = Time.time;
            _pickupTime = pickupTime;
            this.scene = scene;

            // Item ID 0 shows the coins sprite instead of an item icon.
            meshGenerator.sprite = item.ID() != 0 ? ItemDatabase.GetItemData(item).icon : SingletonBehaviour<Prefabs>.Instance.coins;
            meshGenerator.enabled = true;

            if (goingToPlayer)
                _goingToPlayer = true;

            ItemData itemDate = ItemDatabase.GetItemData(item.ID());
            // Example: a pivot x of 12 on a 24-wide icon gives offset 0, and a pivot x of 0 on a
            // 24-wide icon gives -0.5.
            transform.GetChild(0).localPosition = new Vector2(((0.5f - itemDate.icon.pivot.x / 24f) * (itemDate.icon.rect.max.x - itemDate.icon.rect.min.x)) / -24f, 0); // move so that the pivot is in the center

            initializationTweens.Clear();

            // Ground depth at the spawn point. The tweens end with z at this value.
            var depth = SingletonBehaviour<GameManager>.Instance.Depth(transform.position);

            switch (bounceAnimation)
            {
                case BounceAnimation.Normal:
                    // Example: a duration of 0.25 becomes 0.165. z first blends to depth over
                    // 0.33, a 0.495 hop rises over 0.33 and falls back over 0.66 after a 0.33
                    // delay, and OnComplete snaps z to depth to clear any blending drift.
                    duration *= 0.66f;

                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -transform.position.z + depth), duration * 2).SetEase(Ease.InQuad));
                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -duration * 3), duration * 2).SetEase(Ease.OutQuad));
                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, duration * 3), duration * 4).SetEase(Ease.OutBounce).SetDelay(duration * 2).OnComplete(() => {
                        transform.position = new Vector3(transform.position.x, transform.position.y, depth);
                    }));

                    rb = GetComponent<Rigidbody2D>();
                    rb.AddForce(spawnForce);

                    break;
                case BounceAnimation.Fall:
                    // Fall keeps the unscaled duration, measures from localPosition.z and
                    // recomputes the depth.
                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -transform.localPosition.z + SingletonBehaviour<GameManager>.Instance.Depth(transform.position)), duration * 2).SetEase(Ease.InQuad));
                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -duration * 3), duration * 2).SetEase(Ease.OutQuad));
                    initializationTweens.Add(transform.DOBlendableLocalMoveBy(new Vector3(0, 0, duration * 3), duration * 4).SetEase(Ease.OutBounce).SetDelay(duration * 2).OnComplete(() => {
                        transform.position = new Vector3(transform.position.x, transform.position.y, depth);
                    }));

                    rb = GetComponent<Rigidbody2D>();
                    // The force always points downward: a rolled y of 100 becomes -425. The Hitbox
                    // child is switched off.
                    rb.AddForce(new Vector2(spawnForce.x, -Mathf.Abs(spawnForce.y / 2) - 375));
                    transform.Find("Hitbox").gameObject.SetActive(false);
                    break;
            }
            // An endless relative bob on the child. The random start delay keeps pickups from
            // bobbing in step.
            initializationTweens.Add(transform.GetChild(0).DOLocalMoveZ(-0.175f, 1.33f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetDelay(UnityEngine.Random.Range(0, 1.33f)).SetRelative(true)); //visual lerp

            _bounceAnimation = bounceAnimation;

            AudioManager.Instance.PlayOneShot(_dropSound, transform.position, volume: 0.25f, depth_variance: 0.1f);

            DontDestroyOnLoad(this.gameObject);
            // Destroyed after 600 seconds whether or not it is collected.
            Destroy(this.gameObject, 60 * 10);

            EnablePickup();
        }

        /// <summary>
        /// Claims the flight once, then starts the coroutine after the delay, but only if the
        /// object still exists and is active. A pickup hidden in another scene therefore never
        /// flies.
        /// </summary>
        public void GoToPlayer(float delay = 0)
        {
            if (_goingToPlayer)
                return;

            _goingToPlayer = true;
            DOVirtual.DelayedCall(delay, () => {
                if (gameObject && isActiveAndEnabled)
                    StartCoroutine(goToPlayer());
            });
        }

        void SendNetworkGoToPlayer(uint playerID)
        {
            networkObject.SendRpc(RPC_GO_TO_PLAYER, Receivers.All, new object[] { playerID });
        }

        void RequestGoToPlayer()
        {
            // Clients only ask; the server chooses the collector through RequestGoToPlayer.
            networkObject.SendRpc(RPC_REQUEST_GO_TO_PLAYER, Receivers.Server, new object[] { Player.Instance.ID });
        }

        public void DestroyPickup()
        {
            // In multiplayer, only the collector's peer destroys the network object. Other peers,
            // and single player, destroy just the local GameObject.
            if(GameManager.Multiplayer && player == Player.Instance)
            {
                networkObject.Destroy();
                return;
            }

            Destroy(gameObject);
        }

        public void Drop()
        {
            // Stops touch collection until the local player leaves the trigger. OnTriggerExit2D
            // then restarts the pickup delay.
            dropped = true;
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (dropped)
                return;

            if (_goingToPlayer)
                return;

            //Player has to wait until the item stopped jumping on the ground
            if (Time.time - startTime < _pickupTime || _bounceAnimation == BounceAnimation.Fish)
                return;

            if (collision.gameObject.tag.Equals("Player"))
            {
                Player player = collision.gameObject.GetComponent<Player>();

                // Only the local player collects, and only when the whole stack fits in the
                // inventory.
                if (Item != null && player && player == Player.Instance && player.Inventory.CanAcceptFullItemStack(Item, amount))
                {
                    if (GameManager.Multiplayer)
                    {
                        RequestGoToPlayer();
                    }
                    else
                    {
                        this.player = player;
                        GoToPlayer();
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!dropped)
                return;

            if (collision.gameObject.tag.Equals("Player") && collision.gameObject.GetComponent<Player>() == Player.Instance)
            {
                dropped = false;
                startTime = Time.time;
            }
        }

        bool dropped;

        /// <summary>
        /// Turns off every collider so the trigger cannot fire again, and kills the bounce tweens.
        /// It then moves the pickup to the player, awards the item on the collector's peer, and
        /// destroys Normal and Fall pickups.
        /// </summary>
        IEnumerator goToPlayer()
        {
            foreach (Collider2D collider in GetComponents<Collider2D>())
                collider.enabled = false;

            foreach (Collider2D collider in this.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            //Stop other Tweens
            foreach (var tween in initializationTweens)
            {
                if (tween != null)
                    tween.Kill();
            }

            AudioManager.Instance.PlayOneShot(_pickupSound, transform.position, volume: 0.25f, depth_variance: 0.1f);

            // Each fixed step aims at the player with speed 2 + count and a y offset of 0.4 /
            // count. At step 1 that is speed 3 with offset 0.4; at step 10 it is speed 12 with
            // offset 0.04. The loop ends within 0.7 units or after 30 steps.
            float distance = 10;
            int count = 1;

            switch (_bounceAnimation)
            {
                case BounceAnimation.Normal:
                case BounceAnimation.Fall:
                    do
                    {
                        // If the player, transform or body is gone, the pickup is destroyed and
                        // the loop is left.
                        if (!player || !transform || !rb || !gameObject)
                        {
                            DestroyPickup();
                            break;
                        }

                        var pos = new Vector2(player.GraphicsPosition.x - transform.position.x, player.GraphicsPosition.y + 0.4f / count - transform.position.y);

                        distance = pos.magnitude;
                        rb.velocity = pos.normalized * (2 + count);

                        count++;
                        yield return new WaitForFixedUpdate();
                    }
                    while (distance > 0.7f && count <= 30);
                    break;
                case BounceAnimation.Fish:
                    // The body is removed so only tweens move the pickup. It slides to the player
                    // over 0.85 s while z rises by 2.875 and then comes back by 2.
                    Destroy(rb);

                    transform.localScale = Vector3.one;
                    transform.position = new Vector3(transform.position.x, transform.position.y, player.Graphics.position.z - 0f);

                    transform.DOBlendableLocalMoveBy(new Vector3(player.Graphics.position.x - transform.position.x, player.transform.position.y - transform.position.y, 0), 0.85f).SetEase(Ease.Linear);
                    transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -2.875f), 0.44625f).SetEase(Ease.OutSine);
                    transform.DOBlendableLocalMoveBy(new Vector3(0, 0, 2f), 0.40375f).SetDelay(0.40375f).SetEase(Ease.InSine);

                    // On the owner's peer, the player faces south holding the item at 0.625 s.
                    if (player.IsOwner)
                        DOVirtual.DelayedCall(0.625f, () => {
                            var anim = new PlayerAnimation()
                            {
                                facingDirection = Direction.South,
                                hold = WeaponHold.NoGrip,
                                swing = SwingAnimation.ItemHold,
                            };
                            player.SetPlayerAnimation(anim);
                        });

                    yield return new WaitForSeconds(0.83300006f);
                    break;
            }

            // Only the collector's own peer adds the reward, so it is granted once.
            if (player == Player.Instance)
            {

                switch (Item.ID())
                {
                    case 60000: //dosh
                        Player.Instance.AddMoney(amount);
                        break;
                    case 60001: //spirit orbs
                        Player.Instance.AddOrbs(amount);
                        break;
                    case 60002: //event tickets
                        Player.Instance.AddTickets(amount);
                        break;
                    default:
                        player.Inventory.AddItem(Item, amount);
                        break;
                }
            }

            // Fish pickups are not destroyed here.
            if(_bounceAnimation != BounceAnimation.Fish)
            {
                DestroyPickup();
            }

            // Fires only on the peer that owns the collecting player.
            if (player.IsOwner)
                OnReachedPlayer?.Invoke();
        }

        private void EnablePickup()
        {
            // Active only while the pickup's scene is the active one.
            this.gameObject.SetActive(scene == ScenePortalManager.ActiveSceneIndex);
        }
    }
}
