/*
 * Declares an empty MonoBehaviour component that adds no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using ZeroFormatter;
using QFSW.QC;
using Sirenix.Serialization;
using Action = System.Action;

namespace Wish
{
	public class WallpaperPlaceable : MonoBehaviour
	{
	}
}
