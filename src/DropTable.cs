using BeardedManStudios.Forge.Networking.Unity;
using DarkTonic.MasterAudio;
using System;
using UnityEngine;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using Wish;

namespace Wish
{
	/// <summary>
	/// Simple serializable container so it can be referenced/updated in different places
	/// </summary>
	[Serializable]
	public struct DropTable
	{
		/// <summary>
		/// DropTable is a struct, so assigning it copies the baseDrops field.
		/// </summary>
		public RandomArray baseDrops;
	}
}
