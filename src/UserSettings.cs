/*
 * Holds audio levels, resolution and zoom as a ZeroFormatter-serializable object with defaults.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ZeroFormatter;

namespace Wish
{
	/// <summary>
	/// Class handling arbitrary settings, such as audio settings.
	/// </summary>
	[ZeroFormattable]
	public class UserSettings
    {
		/// <summary>
		/// Index values fix each property's slot in the serialized data; changing them breaks
		/// reading settings already written.
		/// </summary>
		[Index(0)]
		public virtual float MasterAudioLevel { get; set; } = 0.4f;

		[Index(1)]
		public virtual float MusicAudioLevel { get; set; } = 0.5f;

		[Index(2)]
		public virtual float SoundEffectsAudioLevel { get; set; } = 0.5f;

		[Index(3)]
		public virtual float AmbientSoundAudioLevel { get; set; } = 0.5f;
		
		[Index(4)]
		public virtual SerializedVector4Int Resolution { get; set; }
		
		[Index(5)]
		public virtual int Zoom { get; set; } = 3;
	}
}
