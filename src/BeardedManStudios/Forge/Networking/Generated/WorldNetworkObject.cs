/*
 * Synchronises three integers (day, hour and minute) from the owning peer to everyone else. Each
 * setter sets one bit in a single dirty byte: 0x1 for day, 0x2 for hour and 0x4 for minute.
 * SerializeDirtyFields then writes that byte, followed by only the flagged values in that fixed
 * order, and clears the flags. ReadDirtyFields on the receiving side reads the byte and consumes
 * the values in the same order. WritePayload and ReadPayload carry all three values
 * unconditionally for the full snapshot. Change events fire only on received values, never on
 * local sets.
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
	/// The host's world clock: day, hour and minute, written by the owner (the host) and read by
	/// every client to rebuild its own time. None of the three is interpolated.
	/// </summary>
	[GeneratedInterpol("{\"inter\":[0,0,0]")]
	public class WorldNetworkObject : NetworkObject
	{
		/// <summary>
		/// Backing field. Network reads write to it directly, bypassing the setter, so a received
		/// value is not flagged dirty and sent back.
		/// </summary>
		[ForgeGeneratedField]
		private int _day;
		[ForgeGeneratedField]
		private int _hour;
		[ForgeGeneratedField]
		private int _minute;
		/// <summary>
		/// Raised with the field's name after each per-field event, so one handler can watch all
		/// three fields.
		/// </summary>
		public event FieldChangedEvent fieldAltered;
		/// <summary>
		/// Interpolation starts disabled for all three fields. ReadDirtyFields therefore takes the
		/// direct-assignment branch, and InterpolateUpdate skips these fields unless Enabled is
		/// turned on.
		/// </summary>
		public Interpolated<int> dayInterpolation = new Interpolated<int>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<int> dayChanged;
		public int day
		{
			get { return _day; }
			// An equal value returns before any flag is set, so assigning the same day every frame
			// sends nothing.
			set
			{
				// Don't do anything if the value is the same
				if (_day == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x1;
				_day = value;
				hasDirtyFields = true;
			}
		}

		/// <summary>
		/// Forces day into the next delta even when its value has not changed through the setter.
		/// </summary>
		public void SetdayDirty()
		{
			_dirtyFields[0] |= 0x1;
			hasDirtyFields = true;
		}

		/// <summary>
		/// The specific event fires first, then the generic one; both receive the value already
		/// stored in _day.
		/// </summary>
		private void RunChange_day(ulong timestep)
		{
			if (dayChanged != null) dayChanged(_day, timestep);
			if (fieldAltered != null) fieldAltered("day", _day, timestep);
		}
		public Interpolated<int> hourInterpolation = new Interpolated<int>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<int> hourChanged;
		public int hour
		{
			get { return _hour; }
			set
			{
				// Don't do anything if the value is the same
				if (_hour == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x2;
				_hour = value;
				hasDirtyFields = true;
			}
		}

		public void SethourDirty()
		{
			_dirtyFields[0] |= 0x2;
			hasDirtyFields = true;
		}

		private void RunChange_hour(ulong timestep)
		{
			if (hourChanged != null) hourChanged(_hour, timestep);
			if (fieldAltered != null) fieldAltered("hour", _hour, timestep);
		}
		public Interpolated<int> minuteInterpolation = new Interpolated<int>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<int> minuteChanged;
		public int minute
		{
			get { return _minute; }
			set
			{
				// Don't do anything if the value is the same
				if (_minute == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x4;
				_minute = value;
				hasDirtyFields = true;
			}
		}

		public void SetminuteDirty()
		{
			_dirtyFields[0] |= 0x4;
			hasDirtyFields = true;
		}

		private void RunChange_minute(ulong timestep)
		{
			if (minuteChanged != null) minuteChanged(_minute, timestep);
			if (fieldAltered != null) fieldAltered("minute", _minute, timestep);
		}

		/// <summary>
		/// After ownership moves, each current value jumps to its target, so interpolation does not
		/// start from stale values.
		/// </summary>
		protected override void OwnershipChanged()
		{
			base.OwnershipChanged();
			SnapInterpolations();
		}
		public void SnapInterpolations()
		{
			dayInterpolation.current = dayInterpolation.target;
			hourInterpolation.current = hourInterpolation.target;
			minuteInterpolation.current = minuteInterpolation.target;
		}

		public override int UniqueIdentity { get { return IDENTITY; } }

		/// <summary>
		/// One byte holds the flags, and only bits 0 to 2 are used. Its length is also the length
		/// of the mask prefix that SerializeDirtyFields writes.
		/// </summary>
		private byte[] _dirtyFields = new byte[1];

		public const int IDENTITY = 11;

		/// <summary>
		/// The write order must match ReadPayload: day, then hour, then minute.
		/// </summary>
		protected override BMSByte WritePayload(BMSByte data)
		{
			UnityObjectMapper.Instance.MapBytes(data, _day);
			UnityObjectMapper.Instance.MapBytes(data, _hour);
			UnityObjectMapper.Instance.MapBytes(data, _minute);

			return data;
		}

		/// <summary>
		/// Full snapshot: each value is stored and both interpolation ends are set to it, so no
		/// lerp follows. Its change events fire before the next value is read.
		/// </summary>
		protected override void ReadPayload(BMSByte payload, ulong timestep)
		{
			_day = UnityObjectMapper.Instance.Map<int>(payload);
			dayInterpolation.current = _day;
			dayInterpolation.target = _day;
			RunChange_day(timestep);
			_hour = UnityObjectMapper.Instance.Map<int>(payload);
			hourInterpolation.current = _hour;
			hourInterpolation.target = _hour;
			RunChange_hour(timestep);
			_minute = UnityObjectMapper.Instance.Map<int>(payload);
			minuteInterpolation.current = _minute;
			minuteInterpolation.target = _minute;
			RunChange_minute(timestep);
		}

		/// <summary>
		/// The mask byte goes first, then the flagged values in bit order. For example, if hour and
		/// minute changed, the mask is 0x6 and only _hour then _minute follow. Clearing the flags
		/// afterwards means each change is sent only once.
		/// </summary>
		protected override BMSByte SerializeDirtyFields()
		{
			dirtyFieldsData.Clear();
			dirtyFieldsData.Append(_dirtyFields);

			if ((0x1 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _day);
			if ((0x2 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _hour);
			if ((0x4 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _minute);

			// Reset all the dirty fields
			for (int i = 0; i < _dirtyFields.Length; i++)
				_dirtyFields[i] = 0;

			return dirtyFieldsData;
		}

		/// <summary>
		/// Copies as many mask bytes as readDirtyFlags holds (one) straight from the buffer and
		/// moves past them. The values must then be read in the writer's bit order, or every later
		/// field would be misread.
		/// </summary>
		protected override void ReadDirtyFields(BMSByte data, ulong timestep)
		{
			if (readDirtyFlags == null)
				Initialize();

			Buffer.BlockCopy(data.byteArr, data.StartIndex(), readDirtyFlags, 0, readDirtyFlags.Length);
			data.MoveStartIndex(readDirtyFlags.Length);

			if ((0x1 & readDirtyFlags[0]) != 0)
			{
				// With interpolation on, the value becomes a target that InterpolateUpdate
				// approaches later, and no change event fires here.
				if (dayInterpolation.Enabled)
				{
					dayInterpolation.target = UnityObjectMapper.Instance.Map<int>(data);
					dayInterpolation.Timestep = timestep;
				}
				else
				{
					_day = UnityObjectMapper.Instance.Map<int>(data);
					RunChange_day(timestep);
				}
			}

			if ((0x2 & readDirtyFlags[0]) != 0)
			{
				if (hourInterpolation.Enabled)
				{
					hourInterpolation.target = UnityObjectMapper.Instance.Map<int>(data);
					hourInterpolation.Timestep = timestep;
				}
				else
				{
					_hour = UnityObjectMapper.Instance.Map<int>(data);
					RunChange_hour(timestep);
				}
			}

			if ((0x4 & readDirtyFlags[0]) != 0)
			{
				if (minuteInterpolation.Enabled)
				{
					minuteInterpolation.target = UnityObjectMapper.Instance.Map<int>(data);
					minuteInterpolation.Timestep = timestep;
				}
				else
				{
					_minute = UnityObjectMapper.Instance.Map<int>(data);
					RunChange_minute(timestep);
				}
			}
		}

		/// <summary>
		/// The owner keeps its own values. On other peers, a field with interpolation on is stepped
		/// toward its target until it is within 0.0015 of it.
		/// </summary>
		public override void InterpolateUpdate()
		{
			if (IsOwner)
				return;

			if (dayInterpolation.Enabled && !dayInterpolation.current.UnityNear(dayInterpolation.target, 0.0015f))
			{
				_day = (int)dayInterpolation.Interpolate();
			}

			if (hourInterpolation.Enabled && !hourInterpolation.current.UnityNear(hourInterpolation.target, 0.0015f))
			{
				_hour = (int)hourInterpolation.Interpolate();
			}

			if (minuteInterpolation.Enabled && !minuteInterpolation.current.UnityNear(minuteInterpolation.target, 0.0015f))
			{
				_minute = (int)minuteInterpolation.Interpolate();
			}
		}

		/// <summary>
		/// Creates the array only once. ReadDirtyFields also calls this if the array is missing.
		/// </summary>
		private void Initialize()
		{
			if (readDirtyFlags == null)
				readDirtyFlags = new byte[1];
		}

		/// <summary>
		/// Every constructor makes sure readDirtyFlags exists before any delta is read.
		/// </summary>
		public WorldNetworkObject() : base() { Initialize(); }
		public WorldNetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null) : base(networker, networkBehavior, createCode, metadata) { Initialize(); }
		public WorldNetworkObject(NetWorker networker, uint serverId, FrameStream frame) : base(networker, serverId, frame) { Initialize(); }
	}
	#endregion
}
