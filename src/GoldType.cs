/*
 * Names the kinds of currency: gold, tickets and orbs.
 */
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
	public enum GoldType
	{
		Gold,
		Tickets,
		Orbs
	}

}
