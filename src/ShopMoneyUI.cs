/*
 * Copies the current world's coins, tickets and orbs into three text fields in every LateUpdate,
 * so the display includes any changes made during that frame's Update.
 */
using TMPro;
using UnityEngine;

namespace Wish
{
    public class ShopMoneyUI : MonoBehaviour
    {
		public TextMeshProUGUI coinsTMP;
		public TextMeshProUGUI ticketsTMP;
		public TextMeshProUGUI orbsTMP;

		private void LateUpdate()
		{
			coinsTMP.text = GameSave.Instance.CurrentWorld.coins.ToString();
			ticketsTMP.text = GameSave.Instance.CurrentWorld.tickets.ToString();
			orbsTMP.text = GameSave.Instance.CurrentWorld.orbs.ToString();
		}
	}
}
