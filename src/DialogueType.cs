/*
 * Two presentation styles for dialogue: a portrait or a bust.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.Serialization;
using ForgeSteamworksNETExample;
using Wish;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine.UI;

namespace Wish
{
	public enum DialogueType
	{
		Portrait,
		Bust
	}

}
