/*
 * Placeable record player whose on state and record id live in a RecordPlayerData serialized with
 * ZeroFormatter into the decoration's meta. Interacting toggles it, using the held record if there
 * is one, then serializes and broadcasts the new meta. Loaded or received meta is deserialized and
 * applied through TurnOn. TurnOn resolves the record, drives the animator, and switches every
 * other record player in GameManager.objects off before playing through AudioManager.
 */
using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class RecordPlayer : Decoration, IInteractable
    {
        [SerializeField] 
        private AudioClip music;

        private RecordPlayerData data;
        private Animator animator;

        protected override void Awake()
        {
            base.Awake();
            animator = graphics.GetComponent<Animator>();
        }

        public void Interact(int interactType)
        {
            // A held record replaces the stored one; with no record in hand the stored id is
            // reused, and the state is toggled either way.
            RecordData record = ItemDatabase.GetItemData<RecordData>(Player.Instance.Item);

            TurnOn(!data.on, record ? record.id : data.recordID, true);
            // Serializing before broadcasting makes the sent bytes match the new state.
            SaveMeta();
            SendNewMeta(meta);
        }

        public void EndInteract(int interactType)
        {
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                InteractionInfo info = new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.7071068f, -0.7071068f),
                    interactionText = new List<string>{(data.on ? "Stop" : "Play")},
                };
                return info;
            }
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);

            // Missing or unreadable meta falls back to off with record 0.
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.on = false;
                data.recordID = 0;
            }

            TurnOn(data.on, data.recordID);
        }

        public override void SaveMeta()
        {
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            if (!DeserializeMeta(newMeta, ref data))
            {
                data.on = false;
                data.recordID = 0;
            }
            
            // Re-serialized so meta matches the applied state; fromPlayer stays false, so remote
            // changes raise no error notification.
            SaveMeta();

            TurnOn(data.on, data.recordID);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Only removal during normal play turns the music off; quitting or a scene transition
            // leaves it alone.
            if (!GameManager.ApplicationQuitting && !GameManager.SceneTransitioning && SingletonBehaviour<GameManager>.Instance && data.on)
            {
                TurnOn(false);
            }
        }

        void TurnOn(bool on, int record = 0, bool fromPlayer = false)
        {
            // 0 means keep the stored record. If the lookup finds no record, the player is forced
            // off, and only a local interaction plays the error sound and notification.
            if (record == 0)
                record = data.recordID;
            
            RecordData recordDataLoaded = ItemDatabase.GetItemData<RecordData>(record);
            if (recordDataLoaded)
            {
                music = recordDataLoaded.recordMusic;
                data.recordID = record;
            }
            else
            {
                on = false;
                if (fromPlayer)
                {
                    AudioManager.Instance.PlayAudio(SingletonBehaviour<Prefabs>.Instance.errorSound, 0.25f);
                    SingletonBehaviour<NotificationStack>.Instance.SendNotification("Requires a record to play!");
                }
            }

            animator.SetInteger("Animation", on ? 1 : 0);

            // Set before the loop below, so each other player's TurnOn(false) sees this one on in
            // OtherPlayerOn and skips StopRecord. Example: A is playing and B is turned on, so A
            // switches off without stopping the audio, then B's record starts.
            data.on = on;

            if (on && music)
            {
                // Every other player's TurnOn(false) runs before this one's PlayRecord.
                foreach (KeyValuePair<Vector3Int, Decoration> decoration in SingletonBehaviour<GameManager>.Instance
                    .objects)
                {
                    RecordPlayer recordPlayer = decoration.Value as RecordPlayer;

                    if (recordPlayer != null && recordPlayer != this)
                    {
                        recordPlayer.TurnOn(false);
                    }
                }
                
                AudioManager.Instance.PlayRecord(music);
            }
            else
            {
                // Music owned by another player that is still on is left playing.
                if (!OtherPlayerOn())
                    AudioManager.Instance.StopRecord();
            }
        }

        private bool OtherPlayerOn()
        {
            foreach (KeyValuePair<Vector3Int, Decoration> decoration in SingletonBehaviour<GameManager>.Instance
                .objects)
            {
                RecordPlayer recordPlayer = decoration.Value as RecordPlayer;

                // Record players whose data is null are skipped.
                if (recordPlayer != null && recordPlayer != this && recordPlayer.data != null && recordPlayer.data.on)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// ZeroFormatter needs virtual properties tagged with Index; the indices fix the byte layout,
    /// so renumbering them breaks meta that is already saved.
    /// </summary>
    [ZeroFormattable]
    public class RecordPlayerData
    {
        [Index(0)] public virtual bool on { get; set; }
        [Index(1)] public virtual int recordID { get; set; }
    }
}
