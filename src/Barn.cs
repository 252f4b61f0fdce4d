/*
 * A Decoration subtype with no members of its own, so it behaves as a Decoration.
 */
using UnityEngine;

namespace Wish {
	public class Barn : Decoration {
	}
}
