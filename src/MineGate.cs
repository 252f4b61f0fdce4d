/*
 * Gate that blocks a mine tier. On scene load, Initialize opens it if world progress holds either
 * the permanent or the day-only unlock flag for MineGenerator2.Instance.tier, and closes it
 * otherwise.
 */
using UnityEngine;

namespace Wish
{
    public class MineGate : Entity, IInitializeOnSceneLoad
    {
        private Collider2D collider;

        protected override void Awake()
        {
            base.Awake();
            // The collider is cached here because Open and Close toggle it together with the
            // graphics.
            collider = GetComponent<Collider2D>();
        }

        public void Initialize()
        {
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlock" + MineGenerator2.Instance.tier) 
                || SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlockTemp" + MineGenerator2.Instance.tier))
            {
                Open();
            }
            else
            {
                Close();
            }
        }

        public int Order => 2000;

        public void Open()
        {
            graphics.gameObject.SetActive(false);
            collider.enabled = false;
        }

        public void Close()
        {
            graphics.gameObject.SetActive(true);
            collider.enabled = true;
        }
    }
}
