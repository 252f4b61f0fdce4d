/*
 * Keeps six fields of one enemy in step between the peer that owns it and every other peer. The
 * owner writes through the property setters, which set a bit in _dirtyFields and raise
 * hasDirtyFields. SerializeDirtyFields then packs that flag byte plus only the flagged values, and
 * clears the bits. Other peers unpack with ReadDirtyFields, or with ReadPayload for a full
 * snapshot, in the same field order the writers use. They either store each value and raise the
 * change events or, for position, hand it to positionInterpolation, which InterpolateUpdate steps
 * on non-owners. Both sides must agree on field order, bit values and flag byte count.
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
	/// One enemy's state as its owner sees it: scene, position (blended on the others at 0.6),
	/// facing, AI state, target velocity and animation.
	/// </summary>
	[GeneratedInterpol("{\"inter\":[0,0.6,0,0,0,0]")]
	public class EnemyNetworkObject : NetworkObject
	{
		/// <summary>
		/// _sceneID through _animation are declared in the order they are written and read. Each
		/// owns one bit of _dirtyFields[0], from 0x1 for _sceneID up to 0x20 for _animation.
		/// </summary>
		[ForgeGeneratedField]
		private byte _sceneID;
		[ForgeGeneratedField]
		private UnityEngine.Vector3 _position;
		[ForgeGeneratedField]
		private byte _facingDirection;
		[ForgeGeneratedField]
		private byte _aiState;
		[ForgeGeneratedField]
		private UnityEngine.Vector2 _velocity;
		[ForgeGeneratedField]
		private byte _animation;
		/// <summary>
		/// fieldAltered fires after each per-field event and carries the field's name as a string,
		/// so one handler can watch every field. It is raised only from the RunChange_ methods,
		/// which run when data is read from the network and never from the local setters.
		/// </summary>
		public event FieldChangedEvent fieldAltered;
		/// <summary>
		/// Interpolation is off for sceneID, so ReadDirtyFields always stores the value at once and
		/// raises sceneIDChanged. The interpolator is only stepped while Enabled is true, so this
		/// LerpT has no effect as set.
		/// </summary>
		public Interpolated<byte> sceneIDInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> sceneIDChanged;
		public byte sceneID
		{
			get { return _sceneID; }
			// Setting an equal value returns before the flags are touched, so nothing is sent. A
			// new value sets bit 0x1 and hasDirtyFields so the next SerializeDirtyFields includes
			// it. The setter raises no sceneIDChanged, because those events fire only for values
			// read from the network.
			set
			{
				// Don't do anything if the value is the same
				if (_sceneID == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x1;
				_sceneID = value;
				hasDirtyFields = true;
			}
		}

		/// <summary>
		/// Forces sceneID into the next SerializeDirtyFields without changing it. The setter alone
		/// cannot do this because it ignores equal values.
		/// </summary>
		public void SetsceneIDDirty()
		{
			_dirtyFields[0] |= 0x1;
			hasDirtyFields = true;
		}

		private void RunChange_sceneID(ulong timestep)
		{
			if (sceneIDChanged != null) sceneIDChanged(_sceneID, timestep);
			if (fieldAltered != null) fieldAltered("sceneID", _sceneID, timestep);
		}
		/// <summary>
		/// position is the only field blended on peers. ReadDirtyFields only moves
		/// positionInterpolation.target, and InterpolateUpdate then updates _position each tick
		/// until UnityNear finds it within 0.0015 of that target.
		/// </summary>
		public InterpolateVector3 positionInterpolation = new InterpolateVector3() { LerpT = 0.6f, Enabled = true };
		public event FieldEvent<UnityEngine.Vector3> positionChanged;
		public UnityEngine.Vector3 position
		{
			get { return _position; }
			// Unity's Vector3 == is approximate, so a move smaller than its tolerance returns here
			// and is neither stored nor marked dirty. Bit 0x2 flags position.
			set
			{
				// Don't do anything if the value is the same
				if (_position == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x2;
				_position = value;
				hasDirtyFields = true;
			}
		}

		public void SetpositionDirty()
		{
			_dirtyFields[0] |= 0x2;
			hasDirtyFields = true;
		}

		private void RunChange_position(ulong timestep)
		{
			if (positionChanged != null) positionChanged(_position, timestep);
			if (fieldAltered != null) fieldAltered("position", _position, timestep);
		}
		public Interpolated<byte> facingDirectionInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> facingDirectionChanged;
		public byte facingDirection
		{
			get { return _facingDirection; }
			set
			{
				// Don't do anything if the value is the same
				if (_facingDirection == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x4;
				_facingDirection = value;
				hasDirtyFields = true;
			}
		}

		public void SetfacingDirectionDirty()
		{
			_dirtyFields[0] |= 0x4;
			hasDirtyFields = true;
		}

		private void RunChange_facingDirection(ulong timestep)
		{
			if (facingDirectionChanged != null) facingDirectionChanged(_facingDirection, timestep);
			if (fieldAltered != null) fieldAltered("facingDirection", _facingDirection, timestep);
		}
		public Interpolated<byte> aiStateInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> aiStateChanged;
		/// <summary>
		/// aiState, like sceneID and facingDirection, is a plain byte with interpolation off. Its
		/// bit is 0x8, and a peer sees each new value as soon as the flag byte carries that bit.
		/// </summary>
		public byte aiState
		{
			get { return _aiState; }
			set
			{
				// Don't do anything if the value is the same
				if (_aiState == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x8;
				_aiState = value;
				hasDirtyFields = true;
			}
		}

		public void SetaiStateDirty()
		{
			_dirtyFields[0] |= 0x8;
			hasDirtyFields = true;
		}

		private void RunChange_aiState(ulong timestep)
		{
			if (aiStateChanged != null) aiStateChanged(_aiState, timestep);
			if (fieldAltered != null) fieldAltered("aiState", _aiState, timestep);
		}
		public InterpolateVector2 velocityInterpolation = new InterpolateVector2() { LerpT = 0f, Enabled = false };
		public event FieldEvent<UnityEngine.Vector2> velocityChanged;
		/// <summary>
		/// velocity uses bit 0x10 and travels as a Vector2 (two floats). Its interpolator is
		/// disabled, so peers take each received value directly and raise velocityChanged.
		/// </summary>
		public UnityEngine.Vector2 velocity
		{
			get { return _velocity; }
			set
			{
				// Don't do anything if the value is the same
				if (_velocity == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x10;
				_velocity = value;
				hasDirtyFields = true;
			}
		}

		public void SetvelocityDirty()
		{
			_dirtyFields[0] |= 0x10;
			hasDirtyFields = true;
		}

		private void RunChange_velocity(ulong timestep)
		{
			if (velocityChanged != null) velocityChanged(_velocity, timestep);
			if (fieldAltered != null) fieldAltered("velocity", _velocity, timestep);
		}
		public Interpolated<byte> animationInterpolation = new Interpolated<byte>() { LerpT = 0f, Enabled = false };
		public event FieldEvent<byte> animationChanged;
		/// <summary>
		/// animation takes bit 0x20, the highest bit used; the single flag byte has room for two
		/// more bits.
		/// </summary>
		public byte animation
		{
			get { return _animation; }
			set
			{
				// Don't do anything if the value is the same
				if (_animation == value)
					return;

				// Mark the field as dirty for the network to transmit
				_dirtyFields[0] |= 0x20;
				_animation = value;
				hasDirtyFields = true;
			}
		}

		public void SetanimationDirty()
		{
			_dirtyFields[0] |= 0x20;
			hasDirtyFields = true;
		}

		private void RunChange_animation(ulong timestep)
		{
			if (animationChanged != null) animationChanged(_animation, timestep);
			if (fieldAltered != null) fieldAltered("animation", _animation, timestep);
		}

		/// <summary>
		/// When ownership moves, SnapInterpolations copies every target into current. The
		/// interpolators then restart from the last received value instead of a half-finished
		/// blend.
		/// </summary>
		protected override void OwnershipChanged()
		{
			base.OwnershipChanged();
			SnapInterpolations();
		}
		public void SnapInterpolations()
		{
			sceneIDInterpolation.current = sceneIDInterpolation.target;
			positionInterpolation.current = positionInterpolation.target;
			facingDirectionInterpolation.current = facingDirectionInterpolation.target;
			aiStateInterpolation.current = aiStateInterpolation.target;
			velocityInterpolation.current = velocityInterpolation.target;
			animationInterpolation.current = animationInterpolation.target;
		}

		/// <summary>
		/// UniqueIdentity returns IDENTITY, a constant that differs from the other three classes
		/// here, so this type can be told apart by its number.
		/// </summary>
		public override int UniqueIdentity { get { return IDENTITY; } }

		/// <summary>
		/// One byte is enough for six flag bits. The reading side's readDirtyFlags must be the same
		/// length, and Initialize creates it that way.
		/// </summary>
		private byte[] _dirtyFields = new byte[1];

		public const int IDENTITY = 12;

		/// <summary>
		/// Writes all six values, with no flag byte, in the same order ReadPayload reads them.
		/// Swapping two lines on one side only would misread every field after them.
		/// </summary>
		protected override BMSByte WritePayload(BMSByte data)
		{
			UnityObjectMapper.Instance.MapBytes(data, _sceneID);
			UnityObjectMapper.Instance.MapBytes(data, _position);
			UnityObjectMapper.Instance.MapBytes(data, _facingDirection);
			UnityObjectMapper.Instance.MapBytes(data, _aiState);
			UnityObjectMapper.Instance.MapBytes(data, _velocity);
			UnityObjectMapper.Instance.MapBytes(data, _animation);

			return data;
		}

		/// <summary>
		/// Sets both current and target of each interpolator to the received value, so position
		/// starts at rest there instead of blending in from a default. Each change event fires as
		/// its field is read, so a handler for an early field still sees the old values of later
		/// fields.
		/// </summary>
		protected override void ReadPayload(BMSByte payload, ulong timestep)
		{
			_sceneID = UnityObjectMapper.Instance.Map<byte>(payload);
			sceneIDInterpolation.current = _sceneID;
			sceneIDInterpolation.target = _sceneID;
			RunChange_sceneID(timestep);
			_position = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(payload);
			positionInterpolation.current = _position;
			positionInterpolation.target = _position;
			RunChange_position(timestep);
			_facingDirection = UnityObjectMapper.Instance.Map<byte>(payload);
			facingDirectionInterpolation.current = _facingDirection;
			facingDirectionInterpolation.target = _facingDirection;
			RunChange_facingDirection(timestep);
			_aiState = UnityObjectMapper.Instance.Map<byte>(payload);
			aiStateInterpolation.current = _aiState;
			aiStateInterpolation.target = _aiState;
			RunChange_aiState(timestep);
			_velocity = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(payload);
			velocityInterpolation.current = _velocity;
			velocityInterpolation.target = _velocity;
			RunChange_velocity(timestep);
			_animation = UnityObjectMapper.Instance.Map<byte>(payload);
			animationInterpolation.current = _animation;
			animationInterpolation.target = _animation;
			RunChange_animation(timestep);
		}

		/// <summary>
		/// Example: after position and aiState are set, _dirtyFields[0] is 0x2 | 0x8 = 0x0A. The
		/// buffer then holds the byte 0x0A, then the Vector3, then the aiState byte, and the other
		/// four fields are skipped. dirtyFieldsData is reused and cleared first, so each call
		/// returns only the latest batch.
		/// </summary>
		protected override BMSByte SerializeDirtyFields()
		{
			dirtyFieldsData.Clear();
			dirtyFieldsData.Append(_dirtyFields);

			if ((0x1 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _sceneID);
			if ((0x2 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _position);
			if ((0x4 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _facingDirection);
			if ((0x8 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _aiState);
			if ((0x10 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _velocity);
			if ((0x20 & _dirtyFields[0]) != 0)
				UnityObjectMapper.Instance.MapBytes(dirtyFieldsData, _animation);

			// Reset all the dirty fields
			for (int i = 0; i < _dirtyFields.Length; i++)
				_dirtyFields[i] = 0;

			// The bits were cleared just above, so a value set after this call starts a new batch.
			return dirtyFieldsData;
		}

		/// <summary>
		/// Reads the flag byte and advances past it, then reads each flagged value in bit order.
		/// This must mirror SerializeDirtyFields exactly: values carry no tags, so a field read out
		/// of order would shift every later one.
		/// </summary>
		protected override void ReadDirtyFields(BMSByte data, ulong timestep)
		{
			// Covers a read that arrives before Initialize has created readDirtyFlags.
			if (readDirtyFlags == null)
				Initialize();

			Buffer.BlockCopy(data.byteArr, data.StartIndex(), readDirtyFlags, 0, readDirtyFlags.Length);
			data.MoveStartIndex(readDirtyFlags.Length);

			if ((0x1 & readDirtyFlags[0]) != 0)
			{
				// With interpolation on, the value only becomes the new target along with its
				// timestep; _sceneID changes later in InterpolateUpdate and sceneIDChanged is not
				// raised. With it off, as the field starts, the value is stored and both events
				// fire now.
				if (sceneIDInterpolation.Enabled)
				{
					sceneIDInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					sceneIDInterpolation.Timestep = timestep;
				}
				else
				{
					_sceneID = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_sceneID(timestep);
				}
			}

			if ((0x2 & readDirtyFlags[0]) != 0)
			{
				// With the initial Enabled = true, only the target and timestep change here.
				// _position catches up in InterpolateUpdate, and positionChanged fires on this
				// path only if interpolation has been switched off.
				if (positionInterpolation.Enabled)
				{
					positionInterpolation.target = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(data);
					positionInterpolation.Timestep = timestep;
				}
				else
				{
					_position = UnityObjectMapper.Instance.Map<UnityEngine.Vector3>(data);
					RunChange_position(timestep);
				}
			}

			if ((0x4 & readDirtyFlags[0]) != 0)
			{
				if (facingDirectionInterpolation.Enabled)
				{
					facingDirectionInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					facingDirectionInterpolation.Timestep = timestep;
				}
				else
				{
					_facingDirection = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_facingDirection(timestep);
				}
			}

			if ((0x8 & readDirtyFlags[0]) != 0)
			{
				if (aiStateInterpolation.Enabled)
				{
					aiStateInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					aiStateInterpolation.Timestep = timestep;
				}
				else
				{
					_aiState = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_aiState(timestep);
				}
			}

			if ((0x10 & readDirtyFlags[0]) != 0)
			{
				if (velocityInterpolation.Enabled)
				{
					velocityInterpolation.target = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					velocityInterpolation.Timestep = timestep;
				}
				else
				{
					_velocity = UnityObjectMapper.Instance.Map<UnityEngine.Vector2>(data);
					RunChange_velocity(timestep);
				}
			}

			if ((0x20 & readDirtyFlags[0]) != 0)
			{
				if (animationInterpolation.Enabled)
				{
					animationInterpolation.target = UnityObjectMapper.Instance.Map<byte>(data);
					animationInterpolation.Timestep = timestep;
				}
				else
				{
					_animation = UnityObjectMapper.Instance.Map<byte>(data);
					RunChange_animation(timestep);
				}
			}
		}

		/// <summary>
		/// The owner returns at once because its values are the ones being sent. On other peers,
		/// each enabled field is stepped only while current is farther than 0.0015 from target, so
		/// a field that has arrived costs nothing more.
		/// </summary>
		public override void InterpolateUpdate()
		{
			if (IsOwner)
				return;

			if (sceneIDInterpolation.Enabled && !sceneIDInterpolation.current.UnityNear(sceneIDInterpolation.target, 0.0015f))
			{
				_sceneID = (byte)sceneIDInterpolation.Interpolate();
			}

			if (positionInterpolation.Enabled && !positionInterpolation.current.UnityNear(positionInterpolation.target, 0.0015f))
			{
				_position = (UnityEngine.Vector3)positionInterpolation.Interpolate();
			}

			if (facingDirectionInterpolation.Enabled && !facingDirectionInterpolation.current.UnityNear(facingDirectionInterpolation.target, 0.0015f))
			{
				_facingDirection = (byte)facingDirectionInterpolation.Interpolate();
			}

			if (aiStateInterpolation.Enabled && !aiStateInterpolation.current.UnityNear(aiStateInterpolation.target, 0.0015f))
			{
				_aiState = (byte)aiStateInterpolation.Interpolate();
			}

			if (velocityInterpolation.Enabled && !velocityInterpolation.current.UnityNear(velocityInterpolation.target, 0.0015f))
			{
				_velocity = (UnityEngine.Vector2)velocityInterpolation.Interpolate();
			}

			if (animationInterpolation.Enabled && !animationInterpolation.current.UnityNear(animationInterpolation.target, 0.0015f))
			{
				_animation = (byte)animationInterpolation.Interpolate();
			}
		}

		/// <summary>
		/// Creates the one-byte readDirtyFlags buffer only when none exists, so repeat calls from
		/// the constructors and ReadDirtyFields leave an existing buffer untouched.
		/// </summary>
		private void Initialize()
		{
			if (readDirtyFlags == null)
				readDirtyFlags = new byte[1];
		}

		/// <summary>
		/// The three constructors cover a bare instance, one created locally with its networker,
		/// behaviour, create code and metadata, and one built from a server id and frame. Each runs
		/// Initialize after the base constructor.
		/// </summary>
		public EnemyNetworkObject() : base() { Initialize(); }
		public EnemyNetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null) : base(networker, networkBehavior, createCode, metadata) { Initialize(); }
		public EnemyNetworkObject(NetWorker networker, uint serverId, FrameStream frame) : base(networker, serverId, frame) { Initialize(); }
	}
	#endregion
}
