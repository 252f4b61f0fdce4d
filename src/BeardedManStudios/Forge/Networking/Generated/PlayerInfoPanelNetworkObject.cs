/*
 * Syncs one bool, ready, from a lobby panel's owner to the other peers. Setting ready flags bit
 * 0x1. SerializeDirtyFields sends that flag byte followed by the bool and clears the bit.
 * ReadDirtyFields on a peer stores the bool and raises readyChanged and then fieldAltered.
 * ReadPayload does the same for a full snapshot, with no flag byte.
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
	/// One lobby panel: whether its owner is ready to start.
	/// </summary>
	[GeneratedInterpol("{\"inter\":[0]")]
	public class PlayerInfoPanelNetworkObject : NetworkObject
	{
		[ForgeGeneratedField]
		private bool _ready;
		public event FieldChangedEvent fieldAltered;
		/// <summary>
		/// readyInterpolation starts disabled, so received values skip the target path and apply at
		/// once. InterpolateUpdate leaves ready alone unless Enabled is turned on.
		/// </summary>
		public Interpolated<bool> readyInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> readyChanged;
		public bool ready
		{
			get { return _ready; }
			// An equal value returns early. Example: ready set from false to true and back to
			// false before a send keeps bit 0x1 set, so peers receive false.
			set
			{
				// Don't do anything if the value is the same
				if (_ready == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x1;
				_ready = value;
				hasDirtyFields = true;
			}
		}

		/// <summary>
		/// Resends ready on the next SerializeDirtyFields without changing it, since the setter
		/// ignores equal values.
		/// </summary>
		public void SetreadyDirty()
		{
			_dirtyFields[0] |= 0x1;
			hasDirtyFields = true;
		}

		private void RunChange_ready(ulong timestep)
		{
			if (readyChanged != null) readyChanged(_ready, timestep);
			if (fieldAltered != null) fieldAltered("ready", _ready, timestep);
		}

		protected override void OwnershipChanged()
		{
			base.OwnershipChanged();
			SnapInterpolations();
		}
		public void SnapInterpolations()
		{
			readyInterpolation.current = readyInterpolation.target;
		}

		public override int UniqueIdentity { get { return IDENTITY; } }

		private byte[] _dirtyFields = new byte[1];

		public const int IDENTITY = 15;

		protected override BMSByte WritePayload(BMSByte data)
		{
			UnityObjectMapper.Instance.MapBytes(data, _ready);

			return data;
		}

		/// <summary>
		/// Sets both current and target so any later blending starts from the received value, then
		/// raises the change events.
		/// </summary>
		protected override void ReadPayload(BMSByte payload, ulong timestep)
		{
			_ready = UnityObjectMapper.Instance.Map<bool>(payload);
			readyInterpolation.current = _ready;
			readyInterpolation.target = _ready;
			RunChange_ready(timestep);
		}

		protected override BMSByte SerializeDirtyFields()
		{
			dirtyFieldsData.Clear();
			dirtyFieldsData.Append(_dirtyFields);

			if ((0x1 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _ready);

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

			if ((0x1 & readDirtyFlags[0]) != 0)
			{
				if (readyInterpolation.Enabled)
				{
					readyInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					readyInterpolation.Timestep = timestep;
				}
				else
				{
					_ready = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_ready(timestep);
				}
			}
		}

		public override void InterpolateUpdate()
		{
			if (IsOwner)
				return;

			if (readyInterpolation.Enabled && !readyInterpolation.current.UnityNear(readyInterpolation.target, 0.0015f))
			{
				_ready = (bool)readyInterpolation.Interpolate();
			}
		}

		/// <summary>
		/// Creates a one-byte readDirtyFlags to match the one-byte _dirtyFields that senders prefix
		/// to each update.
		/// </summary>
		private void Initialize()
		{
			if (readDirtyFlags == null)
				readDirtyFlags = new byte[1];
		}

		public PlayerInfoPanelNetworkObject() : base() { Initialize(); }
		public PlayerInfoPanelNetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null) : base(networker, networkBehavior, createCode, metadata) { Initialize(); }
		public PlayerInfoPanelNetworkObject(NetWorker networker, uint serverId, FrameStream frame) : base(networker, serverId, frame) { Initialize(); }
	}
	#endregion
}
