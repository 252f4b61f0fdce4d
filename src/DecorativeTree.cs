/*
 * Once the child mesh is built, passes the object's world x and z to the renderer material's
 * _xOffset and _ZVal properties.
 */
using UnityEngine;

namespace Wish {
	public class DecorativeTree : Entity {
		protected override void Awake() {
			base.Awake();
			MeshGenerator meshGenerator = Graphics.GetComponent<MeshGenerator>();
			meshGenerator.OnMeshGenerated += delegate {
				graphics.GetComponent<Renderer>().material.SetFloat("_xOffset", transform.position.x);
				graphics.GetComponent<Renderer>().material.SetFloat("_ZVal", transform.position.z);
			};
		}
	}
}
