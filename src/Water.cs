/*
 * Animates a liquid surface and reports fishing bobbers. Start bobs the object along local Z
 * forever. Trigger enter and exit set the bobber's rod BobberInWater flag. Two inspector buttons
 * give the renderer its own material copy with the noise texture tiled from the object's scale.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Wish;
using DG.Tweening;

namespace Wish
{
    public class Water : MonoBehaviour
    {
        [SerializeField]
        private float _waterBob = 0.25f;

        [SerializeField]
        private float _bobDuration = 5;

        [SerializeField]
        private Material _liquidMaterial;

        [SerializeField]
        private bool _updateMeshOnValidate;

        [SerializeField]
        private LiquidType liquidType;

        [Button]
        private void UpdateWaterMesh()
        {
            // Copying the material leaves the shared _liquidMaterial asset untouched. Example:
            // scale (6, 9, 1) tiles the noise (2, 3) here and (6, 3) for lava.
            Material tempMat = new Material(_liquidMaterial);
            tempMat.SetTextureScale("_NoiseTex", transform.localScale / 3);
            GetComponent<MeshRenderer>().material = tempMat;
        }

        [Button]
        private void UpdateLavaMesh()
        {
            Material tempMat = new Material(_liquidMaterial);
            tempMat.SetTextureScale("_NoiseTex", new Vector2(transform.localScale.x / 1, transform.localScale.y / 3));
            GetComponent<MeshRenderer>().material = tempMat;
        }

        private void Start()
        {
            // Yoyo with -1 loops moves between the start z and z + _waterBob, taking _bobDuration
            // each way, with no end.
            transform.DOLocalMoveZ(transform.localPosition.z + _waterBob, _bobDuration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            // The match is on the exact object name "Bobber", and that object is expected to carry
            // a Bobber component.
            if (collider.name == "Bobber")
            {
                collider.GetComponent<Bobber>().FishingRod.BobberInWater = true;
            }
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.name == "Bobber")
            {
                collider.GetComponent<Bobber>().FishingRod.BobberInWater = false;
            }
        }
    }
}
