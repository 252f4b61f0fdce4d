/*
 * Moves endlessly four units down local z and back, six seconds each way.
 */
using UnityEngine;
using DG.Tweening;

namespace Wish {
	public class Elevator : Entity {
		void Start() {
			transform.DOLocalMoveZ(transform.localPosition.z - 4, 6).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		}
	}
}
