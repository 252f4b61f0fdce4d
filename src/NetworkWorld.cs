/*
 * Keeps the shared world in sync across a networked session. The owner writes the in-game day,
 * hour and minute into the network object every frame, and other peers rebuild their clock from
 * those fields. Progress changes and currency gains raised as GameSave events are forwarded to
 * other peers as RPCs. Incoming RPCs are applied back to GameSave with false as the final
 * argument. The subscriptions exist only between NetworkStart and OnDestroy, so changes raised
 * outside that window are not sent.
 */
using System;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
	public class NetworkWorld : WorldBehavior
	{
		protected override void NetworkStart() 
		{
			base.NetworkStart();

			// Update speed
			networkObject.UpdateInterval = 5;

			// These are static events, so the subscriptions outlive this object unless OnDestroy
			// removes them.
			GameSave.onSetProgressBoolWorldFromRPC += SendSetProgressBoolWorldRPC;
			GameSave.onSetProgressFloatWorldFromRPC += SendSetProgressFloatWorldRPC;
			GameSave.onSetProgressStringWorldFromRPC += SendSetProgressStringWorldRPC;
			GameSave.onSetProgressIntWorldFromRPC += SendSetProgressIntWorldRPC;
			GameSave.onAddCoins += SendAddCoinsRPC;
			GameSave.onAddOrbs += SendAddOrbsRPC;
			GameSave.onAddTickets += SendAddTicketsRPC;
		}

		/// <summary>
		/// Mirrors every subscription made in NetworkStart. A handler added there without a
		/// matching removal here would keep being invoked on a destroyed object.
		/// </summary>
		private void OnDestroy()
		{
			GameSave.onSetProgressBoolWorldFromRPC -= SendSetProgressBoolWorldRPC;
			GameSave.onSetProgressFloatWorldFromRPC -= SendSetProgressFloatWorldRPC;
			GameSave.onSetProgressStringWorldFromRPC -= SendSetProgressStringWorldRPC;
			GameSave.onSetProgressIntWorldFromRPC -= SendSetProgressIntWorldRPC;
			GameSave.onAddCoins -= SendAddCoinsRPC;
			GameSave.onAddOrbs -= SendAddOrbsRPC;
			GameSave.onAddTickets -= SendAddTicketsRPC;
		}

		/// <summary>
		/// Waits until the network object, the current world and the day cycle all exist, since
		/// both branches use them.
		/// </summary>
		private void Update()
		{
			// Return if not fully connected yet
			if(networkObject == null || SingletonBehaviour<GameSave>.Instance.CurrentWorld == null || !DayCycle.Instance)
				return;

			if(!networkObject.IsOwner)
			{
				// A peer follows the owner's clock only while its own day cycle is advancing and
				// no cutscene is running; otherwise its local time is left as is. Year and month
				// stay local and seconds are set to zero: an owner at day 12, 14:37 sets a peer to
				// 14:37:00 on the 12th of the peer's current year and month.
				if(DayCycle.Instance.IncrementTime && !Cutscene.Active && !Cutscene.WithinMultipartCutscene)
				{
					SingletonBehaviour<GameSave>.Instance.CurrentWorld.time = new DateTime(SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Year,
		                            SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Month,
		                            networkObject.day,
		                            networkObject.hour,
		                            networkObject.minute, 0,
		                            DateTimeKind.Utc).ToUniversalTime();
				}
			}
			else 
			{
				// The owner publishes only day, hour and minute; year and month are never sent.
				networkObject.day = SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Day;
				networkObject.hour = SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Hour;
				networkObject.minute = SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Minute;
			}
		}

		/// <summary>
		/// Arguments are read in the order the Send methods wrote them, key before value.
		/// </summary>
		public override void SetProgressBoolWorld(RpcArgs args)
		{
			SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld(args.GetNext<string>(), args.GetNext<bool>(), false);
		}
		
		public override void SetProgressFloatWorld(RpcArgs args)
		{
			SingletonBehaviour<GameSave>.Instance.SetProgressFloatWorld(args.GetNext<string>(), args.GetNext<float>(), false);
		}
		
		public override void SetProgressStringWorld(RpcArgs args)
		{
			SingletonBehaviour<GameSave>.Instance.SetProgressStringWorld(args.GetNext<string>(), args.GetNext<string>(), false);
		}
		
		public override void SetProgressIntWorld(RpcArgs args)
		{
			SingletonBehaviour<GameSave>.Instance.SetProgressIntWorld(args.GetNext<string>(), args.GetNext<int>(), false);
		}

		/// <summary>
		/// Floating text is shown only for a remote player found in the player table who is in the
		/// active scene, three units above their graphics. The GameSave update runs whether or not
		/// the player is found.
		/// </summary>
		public override void AddCoins(RpcArgs args)
		{
			uint playerID = args.GetNext<uint>();
			int coins = args.GetNext<int>();

			if(SingletonBehaviour<NetworkGameManager>.Instance.players.TryGetValue(playerID, out Player player))
			{
				// Add floating text if player isn't null and isn't the local player and is in the same scene
				if(player != null && player != Player.Instance && player.GetComponent<NetworkPlayer>().CurrentScene == ScenePortalManager.ActiveSceneIndex)
				{
					// Add floating text
					FloatingTextManager.Instance.SpawnFloatingGoldText(coins, player.Graphics.transform.position + new Vector3(0, 3, 0));
				}
			}

			// Set GameSave stuff
			SingletonBehaviour<GameSave>.Instance.AddCoins(playerID, coins, false);

		}

		/// <summary>
		/// Follows the same flow as AddCoins, but spawns ticket text.
		/// </summary>
		public override void AddTickets(RpcArgs args)
		{
			uint playerID = args.GetNext<uint>();
			int tickets = args.GetNext<int>();

			if(SingletonBehaviour<NetworkGameManager>.Instance.players.TryGetValue(playerID, out Player player))
			{
				// Add floating text if player isn't null and isn't the local player and is in the same scene
				if(player != null && player != Player.Instance && player.GetComponent<NetworkPlayer>().CurrentScene == ScenePortalManager.ActiveSceneIndex)
				{
					// Add floating text
					FloatingTextManager.Instance.SpawnFloatingTicketsText(tickets, player.Graphics.transform.position + new Vector3(0, 3, 0));
				}
			}

			// Set GameSave stuff
			SingletonBehaviour<GameSave>.Instance.AddTickets(playerID, tickets, false);
		}

		/// <summary>
		/// Follows the same flow as AddCoins, but spawns orb text.
		/// </summary>
		public override void AddOrbs(RpcArgs args)
		{
			uint playerID = args.GetNext<uint>();
			int orbs = args.GetNext<int>();

			if(SingletonBehaviour<NetworkGameManager>.Instance.players.TryGetValue(playerID, out Player player))
			{
				// Add floating text if player isn't null and isn't the local player and is in the same scene
				if(player != null && player != Player.Instance && player.GetComponent<NetworkPlayer>().CurrentScene == ScenePortalManager.ActiveSceneIndex)
				{
					// Add floating text
					FloatingTextManager.Instance.SpawnFloatingOrbsText(orbs, player.Graphics.transform.position + new Vector3(0, 3, 0));
				}
			}

			// Set GameSave stuff
			SingletonBehaviour<GameSave>.Instance.AddOrbs(playerID, orbs, false);
		}

		/// <summary>
		/// Sent to Receivers.Others, so the sending peer does not receive its own change back. Each
		/// index must match the receiving handler whose argument types line up, here a string and a
		/// bool.
		/// </summary>
		public void SendSetProgressBoolWorldRPC(string progress, bool value)
		{
			networkObject.SendRpc(5, Receivers.Others, progress, value);
		}

		public void SendSetProgressFloatWorldRPC(string progress, float value)
		{
			networkObject.SendRpc(6, Receivers.Others, progress, value);
		}

		public void SendSetProgressStringWorldRPC(string progress, string value)
		{
			networkObject.SendRpc(7, Receivers.Others, progress, value);
		}

		public void SendSetProgressIntWorldRPC(string progress, int value)
		{
			networkObject.SendRpc(8, Receivers.Others, progress, value);
		}

		/// <summary>
		/// The player id goes first and the amount second, which matches the read order in
		/// AddCoins.
		/// </summary>
		public void SendAddCoinsRPC(uint playerID, int coins)
		{
			networkObject.SendRpc(9, Receivers.Others, playerID, coins);
		}

		/// <summary>
		/// Pairs with AddTickets, which reads the id first and then the amount.
		/// </summary>
		public void SendAddTicketsRPC(uint playerID, int coins)
		{
			networkObject.SendRpc(10, Receivers.Others, playerID, coins);
		}

		public void SendAddOrbsRPC(uint playerID, int coins)
		{
			networkObject.SendRpc(11, Receivers.Others, playerID, coins);
		}

	}
}
