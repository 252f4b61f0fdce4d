/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

namespace Wish {
	public class Door : MonoBehaviour {
	}
}
