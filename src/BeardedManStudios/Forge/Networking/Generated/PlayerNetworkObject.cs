/*
 * Keeps one networked player's ten synchronized values and moves them over the network, either as
 * a full snapshot or as a change set. Each property setter sets a bit in a two-byte dirty mask.
 * SerializeDirtyFields writes that mask followed by only the flagged values, and ReadDirtyFields
 * on the receiving side uses the same bits to know which values follow. WritePayload and
 * ReadPayload carry every value in one fixed order. Received values either go straight into the
 * backing fields, which raises change events, or become interpolation targets that
 * InterpolateUpdate moves toward on peers that do not own the object.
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
	/// The interpolation list in the attribute matches the LerpT values of the ten fields in
	/// declaration order: 0.6 for position and graphicsPosition, and 0 for the other eight.
	/// </summary>
	[GeneratedInterpol("{\"inter\":[0.6,0.6,0,0,0,0,0,0,0,0]")]
	public class PlayerNetworkObject : NetworkObject
	{
		/// <summary>
		/// Backing fields for the synchronized values. Every serialize and read method handles them
		/// in this same order, which defines the wire layout.
		/// </summary>
		[ForgeGeneratedField]
		private UnityEngine.Vector2 _position;
		[ForgeGeneratedField]
		private UnityEngine.Vector3 _graphicsPosition;
		[ForgeGeneratedField]
		private byte _direction;
		[ForgeGeneratedField]
		private UnityEngine.Vector2 _input;
		[ForgeGeneratedField]
		private bool _grounded;
		[ForgeGeneratedField]
		private byte _emote;
		[ForgeGeneratedField]
		private bool _sleeping;
		[ForgeGeneratedField]
		private bool _completeOvernight;
		[ForgeGeneratedField]
		private bool _readyToSleep;
		[ForgeGeneratedField]
		private bool _ableToSleep;
		/// <summary>
		/// Raised after each typed change event with the field's name, so one handler can watch
		/// every field.
		/// </summary>
		public event FieldChangedEvent fieldAltered;
		/// <summary>
		/// Position is one of only two fields created with interpolation enabled. Remote updates
		/// move it toward the target by a 0.6 lerp factor instead of jumping.
		/// </summary>
		public InterpolateVector2 positionInterpolation = new InterpolateVector2() { LerpT = 0.6f, Enabled = true };
		public event FieldEvent<UnityEngine.Vector2> positionChanged;
		/// <summary>
		/// The setter only changes local state and the dirty mask. Nothing is sent until
		/// SerializeDirtyFields runs. Unity's vector equality is approximate, so a very small move
		/// does not mark the field.
		/// </summary>
		public UnityEngine.Vector2 position
		{
			get { return _position; }
			set
			{
				// Don't do anything if the value is the same
				if (_position == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x1;
				_position = value;
				hasDirtyFields = true;
			}
		}

		/// <summary>
		/// Flags the field for the next change set without changing its value. Use it to resend a
		/// value that was changed in place or needs to go out again.
		/// </summary>
		public void SetpositionDirty()
		{
			_dirtyFields[0] |= 0x1;
			hasDirtyFields = true;
		}

		/// <summary>
		/// Fires the typed event first and the generic fieldAltered second. Both get the timestep
		/// of the packet that carried the value.
		/// </summary>
		private void RunChange_position(ulong timestep)
		{
			if (positionChanged != null) positionChanged(_position, timestep);
			if (fieldAltered != null) fieldAltered("position", _position, timestep);
		}
		/// <summary>
		/// The second interpolated field, using the same 0.6 factor as position.
		/// </summary>
		public InterpolateVector3 graphicsPositionInterpolation = new InterpolateVector3() { LerpT = 0.6f, Enabled = true };
		public event FieldEvent<UnityEngine.Vector3> graphicsPositionChanged;
		public UnityEngine.Vector3 graphicsPosition
		{
			get { return _graphicsPosition; }
			set
			{
				// Don't do anything if the value is the same
				if (_graphicsPosition == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x2;
				_graphicsPosition = value;
				hasDirtyFields = true;
			}
		}

		public void SetgraphicsPositionDirty()
		{
			_dirtyFields[0] |= 0x2;
			hasDirtyFields = true;
		}

		private void RunChange_graphicsPosition(ulong timestep)
		{
			if (graphicsPositionChanged != null) graphicsPositionChanged(_graphicsPosition, timestep);
			if (fieldAltered != null) fieldAltered("graphicsPosition", _graphicsPosition, timestep);
		}
		/// <summary>
		/// Created with interpolation disabled, so received direction values are applied at once
		/// and raise directionChanged. The same holds for every field below unless Enabled is
		/// switched on.
		/// </summary>
		public Interpolated<byte> directionInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> directionChanged;
		public byte direction
		{
			get { return _direction; }
			set
			{
				// Don't do anything if the value is the same
				if (_direction == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x4;
				_direction = value;
				hasDirtyFields = true;
			}
		}

		public void SetdirectionDirty()
		{
			_dirtyFields[0] |= 0x4;
			hasDirtyFields = true;
		}

		private void RunChange_direction(ulong timestep)
		{
			if (directionChanged != null) directionChanged(_direction, timestep);
			if (fieldAltered != null) fieldAltered("direction", _direction, timestep);
		}
		/// <summary>
		/// Input is a Vector2 like position, but it is not interpolated by default, so each
		/// received value replaces the old one immediately.
		/// </summary>
		public InterpolateVector2 inputInterpolation = new InterpolateVector2() { LerpT = 0f, Enabled = false };
		public event FieldEvent<UnityEngine.Vector2> inputChanged;
		public UnityEngine.Vector2 input
		{
			get { return _input; }
			set
			{
				// Don't do anything if the value is the same
				if (_input == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x8;
				_input = value;
				hasDirtyFields = true;
			}
		}

		public void SetinputDirty()
		{
			_dirtyFields[0] |= 0x8;
			hasDirtyFields = true;
		}

		private void RunChange_input(ulong timestep)
		{
			if (inputChanged != null) inputChanged(_input, timestep);
			if (fieldAltered != null) fieldAltered("input", _input, timestep);
		}
		/// <summary>
		/// Boolean and byte fields carry an Interpolated wrapper even though they start with LerpT
		/// 0 and Enabled false. This keeps every field on the same read and update path.
		/// </summary>
		public Interpolated<bool> groundedInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> groundedChanged;
		public bool grounded
		{
			get { return _grounded; }
			set
			{
				// Don't do anything if the value is the same
				if (_grounded == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x10;
				_grounded = value;
				hasDirtyFields = true;
			}
		}

		public void SetgroundedDirty()
		{
			_dirtyFields[0] |= 0x10;
			hasDirtyFields = true;
		}

		private void RunChange_grounded(ulong timestep)
		{
			if (groundedChanged != null) groundedChanged(_grounded, timestep);
			if (fieldAltered != null) fieldAltered("grounded", _grounded, timestep);
		}
		public Interpolated<byte> emoteInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> emoteChanged;
		/// <summary>
		/// The emote field uses bit 0x20 of the first mask byte. Its setter follows the same
		/// compare, flag and store sequence as the others.
		/// </summary>
		public byte emote
		{
			get { return _emote; }
			set
			{
				// Don't do anything if the value is the same
				if (_emote == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x20;
				_emote = value;
				hasDirtyFields = true;
			}
		}

		public void SetemoteDirty()
		{
			_dirtyFields[0] |= 0x20;
			hasDirtyFields = true;
		}

		private void RunChange_emote(ulong timestep)
		{
			if (emoteChanged != null) emoteChanged(_emote, timestep);
			if (fieldAltered != null) fieldAltered("emote", _emote, timestep);
		}
		public Interpolated<bool> sleepingInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> sleepingChanged;
		/// <summary>
		/// The sleeping flag uses bit 0x40 of the first mask byte.
		/// </summary>
		public bool sleeping
		{
			get { return _sleeping; }
			set
			{
				// Don't do anything if the value is the same
				if (_sleeping == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x40;
				_sleeping = value;
				hasDirtyFields = true;
			}
		}

		public void SetsleepingDirty()
		{
			_dirtyFields[0] |= 0x40;
			hasDirtyFields = true;
		}

		private void RunChange_sleeping(ulong timestep)
		{
			if (sleepingChanged != null) sleepingChanged(_sleeping, timestep);
			if (fieldAltered != null) fieldAltered("sleeping", _sleeping, timestep);
		}
		public Interpolated<bool> completeOvernightInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> completeOvernightChanged;
		/// <summary>
		/// completeOvernight takes 0x80, the last bit of the first mask byte.
		/// </summary>
		public bool completeOvernight
		{
			get { return _completeOvernight; }
			set
			{
				// Don't do anything if the value is the same
				if (_completeOvernight == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x80;
				_completeOvernight = value;
				hasDirtyFields = true;
			}
		}

		public void SetcompleteOvernightDirty()
		{
			_dirtyFields[0] |= 0x80;
			hasDirtyFields = true;
		}

		private void RunChange_completeOvernight(ulong timestep)
		{
			if (completeOvernightChanged != null) completeOvernightChanged(_completeOvernight, timestep);
			if (fieldAltered != null) fieldAltered("completeOvernight", _completeOvernight, timestep);
		}
		public Interpolated<bool> readyToSleepInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> readyToSleepChanged;
		/// <summary>
		/// The first byte is full after eight fields, so readyToSleep uses bit 0x1 of the second
		/// mask byte, and ableToSleep uses 0x2.
		/// </summary>
		public bool readyToSleep
		{
			get { return _readyToSleep; }
			set
			{
				// Don't do anything if the value is the same
				if (_readyToSleep == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[1] |= 0x1;
				_readyToSleep = value;
				hasDirtyFields = true;
			}
		}

		public void SetreadyToSleepDirty()
		{
			_dirtyFields[1] |= 0x1;
			hasDirtyFields = true;
		}

		private void RunChange_readyToSleep(ulong timestep)
		{
			if (readyToSleepChanged != null) readyToSleepChanged(_readyToSleep, timestep);
			if (fieldAltered != null) fieldAltered("readyToSleep", _readyToSleep, timestep);
		}
		public Interpolated<bool> ableToSleepInterpolation = new Interpolated<bool>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<bool> ableToSleepChanged;
		public bool ableToSleep
		{
			get { return _ableToSleep; }
			set
			{
				// Don't do anything if the value is the same
				if (_ableToSleep == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[1] |= 0x2;
				_ableToSleep = value;
				hasDirtyFields = true;
			}
		}

		public void SetableToSleepDirty()
		{
			_dirtyFields[1] |= 0x2;
			hasDirtyFields = true;
		}

		private void RunChange_ableToSleep(ulong timestep)
		{
			if (ableToSleepChanged != null) ableToSleepChanged(_ableToSleep, timestep);
			if (fieldAltered != null) fieldAltered("ableToSleep", _ableToSleep, timestep);
		}

		/// <summary>
		/// When ownership changes, every interpolator jumps to its target. Otherwise a peer that
		/// starts or stops interpolating would lerp from a stale current value.
		/// </summary>
		protected override void OwnershipChanged()
		{
			base.OwnershipChanged();
			SnapInterpolations();
		}
		/// <summary>
		/// Copies target into current for all ten interpolators, so the next InterpolateUpdate
		/// finds each one already at its goal and does nothing.
		/// </summary>
		public void SnapInterpolations()
		{
			positionInterpolation.current = positionInterpolation.target;
			graphicsPositionInterpolation.current = graphicsPositionInterpolation.target;
			directionInterpolation.current = directionInterpolation.target;
			inputInterpolation.current = inputInterpolation.target;
			groundedInterpolation.current = groundedInterpolation.target;
			emoteInterpolation.current = emoteInterpolation.target;
			sleepingInterpolation.current = sleepingInterpolation.target;
			completeOvernightInterpolation.current = completeOvernightInterpolation.target;
			readyToSleepInterpolation.current = readyToSleepInterpolation.target;
			ableToSleepInterpolation.current = ableToSleepInterpolation.target;
		}

		/// <summary>
		/// The identity value of 10 comes from the IDENTITY constant below.
		/// </summary>
		public override int UniqueIdentity { get { return IDENTITY; } }
		/// <summary>
		/// Two bytes give sixteen flag bits. Ten are used: bits 0x1 to 0x80 of byte 0 for the first
		/// eight fields, and bits 0x1 and 0x2 of byte 1 for the last two.
		/// </summary>
		private byte[] _dirtyFields = new byte[2];
		public const int IDENTITY = 10;
			
		/// <summary>
		/// Writes all ten values with no mask, in declaration order. ReadPayload must read them
		/// back in exactly this order and with the same types.
		/// </summary>
		protected override BMSByte WritePayload(BMSByte data)
		{
			UnityObjectMapper.Instance.MapBytes(data, _position);
			UnityObjectMapper.Instance.MapBytes(data, _graphicsPosition);
			UnityObjectMapper.Instance.MapBytes(data, _direction);
			UnityObjectMapper.Instance.MapBytes(data, _input);
			UnityObjectMapper.Instance.MapBytes(data, _grounded);
			UnityObjectMapper.Instance.MapBytes(data, _emote);
			UnityObjectMapper.Instance.MapBytes(data, _sleeping);
			UnityObjectMapper.Instance.MapBytes(data, _completeOvernight);
			UnityObjectMapper.Instance.MapBytes(data, _readyToSleep);
			UnityObjectMapper.Instance.MapBytes(data, _ableToSleep);

			return data;
		}

		/// <summary>
		/// Reads a full snapshot. Each value sets both current and target of its interpolator, so
		/// nothing lerps from an old state, and each field's change events fire even if its value
		/// did not change.
		/// </summary>
		protected override void ReadPayload(BMSByte payload, ulong timestep)
		{
			_position = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(payload);
			positionInterpolation.current = _position;
			positionInterpolation.target = _position;
			RunChange_position(timestep);
			_graphicsPosition = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(payload);
			graphicsPositionInterpolation.current = _graphicsPosition;
			graphicsPositionInterpolation.target = _graphicsPosition;
			RunChange_graphicsPosition(timestep);
			_direction = UnityObjectMapper.Instance.Map<byte>(payload);
			directionInterpolation.current = _direction;
			directionInterpolation.target = _direction;
			RunChange_direction(timestep);
			_input = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(payload);
			inputInterpolation.current = _input;
			inputInterpolation.target = _input;
			RunChange_input(timestep);
			_grounded = UnityObjectMapper.Instance.Map<bool>(payload);
			groundedInterpolation.current = _grounded;
			groundedInterpolation.target = _grounded;
			RunChange_grounded(timestep);
			_emote = UnityObjectMapper.Instance.Map<byte>(payload);
			emoteInterpolation.current = _emote;
			emoteInterpolation.target = _emote;
			RunChange_emote(timestep);
			_sleeping = UnityObjectMapper.Instance.Map<bool>(payload);
			sleepingInterpolation.current = _sleeping;
			sleepingInterpolation.target = _sleeping;
			RunChange_sleeping(timestep);
			_completeOvernight = UnityObjectMapper.Instance.Map<bool>(payload);
			completeOvernightInterpolation.current = _completeOvernight;
			completeOvernightInterpolation.target = _completeOvernight;
			RunChange_completeOvernight(timestep);
			_readyToSleep = UnityObjectMapper.Instance.Map<bool>(payload);
			readyToSleepInterpolation.current = _readyToSleep;
			readyToSleepInterpolation.target = _readyToSleep;
			RunChange_readyToSleep(timestep);
			_ableToSleep = UnityObjectMapper.Instance.Map<bool>(payload);
			ableToSleepInterpolation.current = _ableToSleep;
			ableToSleepInterpolation.target = _ableToSleep;
			RunChange_ableToSleep(timestep);
		}

		/// <summary>
		/// Builds the change set: the two mask bytes first, then the values whose bits are set, in
		/// field order. For example, if direction and ableToSleep changed, the mask is {0x04, 0x02}
		/// and it is followed by the direction byte and then the ableToSleep bool.
		/// </summary>
		protected override BMSByte SerializeDirtyFields()
		{
			// dirtyFieldsData is a reused buffer, so it must be cleared before the mask is
			// appended, or bytes from the previous change set would be resent.
			dirtyFieldsData.Clear();
			dirtyFieldsData.Append(_dirtyFields);

			if ((0x1 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _position);
			if ((0x2 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _graphicsPosition);
			if ((0x4 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _direction);
			if ((0x8 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _input);
			if ((0x10 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _grounded);
			if ((0x20 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _emote);
			if ((0x40 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _sleeping);
			if ((0x80 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _completeOvernight);
			if ((0x1 & _dirtyFields[1]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _readyToSleep);
			if ((0x2 & _dirtyFields[1]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _ableToSleep);

			// Reset all the dirty fields
			for (int i = 0; i < _dirtyFields.Length; i++)
				_dirtyFields[i] = 0;

			// The mask has been zeroed above, so a value changes again only through a setter or a
			// SetXDirty call before the next serialization.
			return dirtyFieldsData;
		}

		/// <summary>
		/// Reverses SerializeDirtyFields. The values carry no tags, so they must be read in the
		/// same bit order as they were written. Skipping a read or reading out of order would
		/// misalign every value after it.
		/// </summary>
		protected override void ReadDirtyFields(BMSByte data, ulong timestep)
		{
			// Allocates the two-byte flag buffer if it has not been created yet, before the copy
			// below depends on it.
			if (readDirtyFlags == null)
				Initialize();

			// Copies the leading mask bytes out of the packet, then moves the start index past
			// them so the Map calls below begin at the first value.
			Buffer.BlockCopy(data.byteArr, data.StartIndex(), readDirtyFlags, 0, readDirtyFlags.Length);
			data.MoveStartIndex(readDirtyFlags.Length);

			if ((0x1 & readDirtyFlags[0]) != 0)
			{
				// An enabled interpolator only receives a new target and its timestep. The backing
				// field and the change events are left to InterpolateUpdate and do not fire here.
				if (positionInterpolation.Enabled)
				{
					positionInterpolation.target = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					positionInterpolation.Timestep = timestep;
				}
				else
				{
					// Without interpolation, the value is written straight to the backing field,
					// skipping the setter. This stops a received value from marking the field
					// dirty again, and the change events then fire with the packet's timestep.
					_position = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					RunChange_position(timestep);
				}
			}
			if ((0x2 & readDirtyFlags[0]) != 0)
			{
				if (graphicsPositionInterpolation.Enabled)
				{
					graphicsPositionInterpolation.target = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(data);
					graphicsPositionInterpolation.Timestep = timestep;
				}
				else
				{
					_graphicsPosition = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(data);
					RunChange_graphicsPosition(timestep);
				}
			}
			if ((0x4 & readDirtyFlags[0]) != 0)
			{
				if (directionInterpolation.Enabled)
				{
					directionInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					directionInterpolation.Timestep = timestep;
				}
				else
				{
					_direction = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_direction(timestep);
				}
			}
			if ((0x8 & readDirtyFlags[0]) != 0)
			{
				if (inputInterpolation.Enabled)
				{
					inputInterpolation.target = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					inputInterpolation.Timestep = timestep;
				}
				else
				{
					_input = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					RunChange_input(timestep);
				}
			}
			if ((0x10 & readDirtyFlags[0]) != 0)
			{
				if (groundedInterpolation.Enabled)
				{
					groundedInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					groundedInterpolation.Timestep = timestep;
				}
				else
				{
					_grounded = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_grounded(timestep);
				}
			}
			if ((0x20 & readDirtyFlags[0]) != 0)
			{
				if (emoteInterpolation.Enabled)
				{
					emoteInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					emoteInterpolation.Timestep = timestep;
				}
				else
				{
					_emote = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_emote(timestep);
				}
			}
			if ((0x40 & readDirtyFlags[0]) != 0)
			{
				if (sleepingInterpolation.Enabled)
				{
					sleepingInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					sleepingInterpolation.Timestep = timestep;
				}
				else
				{
					_sleeping = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_sleeping(timestep);
				}
			}
			if ((0x80 & readDirtyFlags[0]) != 0)
			{
				if (completeOvernightInterpolation.Enabled)
				{
					completeOvernightInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					completeOvernightInterpolation.Timestep = timestep;
				}
				else
				{
					_completeOvernight = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_completeOvernight(timestep);
				}
			}
			// Bits from the second mask byte are checked last, which matches the order
			// SerializeDirtyFields used to write readyToSleep and ableToSleep.
			if ((0x1 & readDirtyFlags[1]) != 0)
			{
				if (readyToSleepInterpolation.Enabled)
				{
					readyToSleepInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					readyToSleepInterpolation.Timestep = timestep;
				}
				else
				{
					_readyToSleep = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_readyToSleep(timestep);
				}
			}
			if ((0x2 & readDirtyFlags[1]) != 0)
			{
				if (ableToSleepInterpolation.Enabled)
				{
					ableToSleepInterpolation.target = UnityObjectMapper.Instance.Map<bool>(data);
					ableToSleepInterpolation.Timestep = timestep;
				}
				else
				{
					_ableToSleep = UnityObjectMapper.Instance.Map<bool>(data);
					RunChange_ableToSleep(timestep);
				}
			}
		}

		/// <summary>
		/// Runs only on non-owners, since the owner's own values are the ones being sent. Each
		/// enabled interpolator whose current value is not within 0.0015 of its target advances one
		/// step into the backing field, without raising change events.
		/// </summary>
		public override void InterpolateUpdate()
		{
			if (IsOwner)
				return;

			// The near check stops further Interpolate calls once position is within 0.0015 of the
			// target, so a settled value is left alone.
			if (positionInterpolation.Enabled && !positionInterpolation.current.UnityNear(positionInterpolation.target, 0.0015f))
			{
				_position = (UnityEngine.Vector2)positionInterpolation.Interpolate();
			}
			if (graphicsPositionInterpolation.Enabled && !graphicsPositionInterpolation.current.UnityNear(graphicsPositionInterpolation.target, 0.0015f))
			{
				_graphicsPosition = (UnityEngine.Vector3)graphicsPositionInterpolation.Interpolate();
			}
			if (directionInterpolation.Enabled && !directionInterpolation.current.UnityNear(directionInterpolation.target, 0.0015f))
			{
				_direction = (byte)directionInterpolation.Interpolate();
			}
			if (inputInterpolation.Enabled && !inputInterpolation.current.UnityNear(inputInterpolation.target, 0.0015f))
			{
				_input = (UnityEngine.Vector2)inputInterpolation.Interpolate();
			}
			if (groundedInterpolation.Enabled && !groundedInterpolation.current.UnityNear(groundedInterpolation.target, 0.0015f))
			{
				_grounded = (bool)groundedInterpolation.Interpolate();
			}
			if (emoteInterpolation.Enabled && !emoteInterpolation.current.UnityNear(emoteInterpolation.target, 0.0015f))
			{
				_emote = (byte)emoteInterpolation.Interpolate();
			}
			if (sleepingInterpolation.Enabled && !sleepingInterpolation.current.UnityNear(sleepingInterpolation.target, 0.0015f))
			{
				_sleeping = (bool)sleepingInterpolation.Interpolate();
			}
			if (completeOvernightInterpolation.Enabled && !completeOvernightInterpolation.current.UnityNear(completeOvernightInterpolation.target, 0.0015f))
			{
				_completeOvernight = (bool)completeOvernightInterpolation.Interpolate();
			}
			if (readyToSleepInterpolation.Enabled && !readyToSleepInterpolation.current.UnityNear(readyToSleepInterpolation.target, 0.0015f))
			{
				_readyToSleep = (bool)readyToSleepInterpolation.Interpolate();
			}
			if (ableToSleepInterpolation.Enabled && !ableToSleepInterpolation.current.UnityNear(ableToSleepInterpolation.target, 0.0015f))
			{
				_ableToSleep = (bool)ableToSleepInterpolation.Interpolate();
			}
		}

		/// <summary>
		/// The guard lets this run from the constructors and again from ReadDirtyFields without
		/// replacing a buffer that already exists. Its two bytes match the length of _dirtyFields.
		/// </summary>
		private void Initialize()
		{
			if (readDirtyFlags == null)
				readDirtyFlags = new byte[2];

		}

		/// <summary>
		/// Every constructor calls Initialize after the base constructor, so readDirtyFlags exists
		/// however the object was created.
		/// </summary>
		public PlayerNetworkObject() : base() { Initialize(); }
		public PlayerNetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null) : base(networker, networkBehavior, createCode, metadata) { Initialize(); }
		public PlayerNetworkObject(NetWorker networker, uint serverId, FrameStream frame) : base(networker, serverId, frame) { Initialize(); }

	}
	#endregion
}
