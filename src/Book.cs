/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
namespace Wish {
	public class Book : UnityEngine.MonoBehaviour {
	}
}
