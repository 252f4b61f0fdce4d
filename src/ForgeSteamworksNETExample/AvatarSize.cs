/*
 * Three avatar sizes: small, medium and large.
 */
using BeardedManStudios.Forge.Networking.Unity;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace ForgeSteamworksNETExample
{
	public enum AvatarSize
	{
		Small,
		Medium,
		Large
	}
}
