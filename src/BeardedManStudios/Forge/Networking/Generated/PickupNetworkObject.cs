/*
 * Defines a network object type that carries no field data. Its payload methods leave the buffer
 * unchanged, its flag array is empty, and InterpolateUpdate has nothing to step, so only its
 * identity number and the base class behaviour matter.
 */
using BeardedManStudios.Forge.Networking.Frame;
using BeardedManStudios.Forge.Networking.Unity;
using System;
using UnityEngine;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Generated;

namespace BeardedManStudios.Forge.Networking.Generated
{
	#region ForgeGenerated
	/// <summary>
	/// A dropped item. It has no synced fields: everything about it travels in its RPCs.
	/// </summary>
	[GeneratedInterpol("{\"inter\":[]")]
	public class PickupNetworkObject : NetworkObject
	{
		public override int UniqueIdentity { get { return IDENTITY; } }

		/// <summary>
		/// A zero-length flag array: SerializeDirtyFields appends zero bytes and its reset loop
		/// never runs. ReadDirtyFields, with the equally empty readDirtyFlags from Initialize,
		/// copies nothing and moves the start index by zero.
		/// </summary>
		private byte[] _dirtyFields = new byte[0];

		/// <summary>
		/// IDENTITY differs from those of the enemy, fish and panel classes.
		/// </summary>
		public const int IDENTITY = 14;

		protected override BMSByte WritePayload(BMSByte data)
		{
			return data;
		}

		protected override void ReadPayload(BMSByte payload, ulong timestep)
		{
		}

		protected override BMSByte SerializeDirtyFields()
		{
			dirtyFieldsData.Clear();
			dirtyFieldsData.Append(_dirtyFields);

			// Reset all the dirty fields
			for (int i = 0; i < _dirtyFields.Length; i++)
				_dirtyFields[i] = 0;

			return dirtyFieldsData;
		}

		protected override void ReadDirtyFields(BMSByte data, ulong timestep)
		{
			if (readDirtyFlags == null)
				Initialize();

			Buffer.BlockCopy(data.byteArr, data.StartIndex(), readDirtyFlags, 0, readDirtyFlags.Length);
			data.MoveStartIndex(readDirtyFlags.Length);
		}

		public override void InterpolateUpdate()
		{
			if (IsOwner)
				return;
		}

		private void Initialize()
		{
			if (readDirtyFlags == null)
				readDirtyFlags = new byte[0];
		}

		public PickupNetworkObject() : base() { Initialize(); }
		public PickupNetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null) : base(networker, networkBehavior, createCode, metadata) { Initialize(); }
		public PickupNetworkObject(NetWorker networker, uint serverId, FrameStream frame) : base(networker, serverId, frame) { Initialize(); }
	}
	#endregion
}
