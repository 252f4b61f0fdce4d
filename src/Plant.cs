/*
 * Drives per-plant shader values: after the mesh is generated it writes the plant's position into
 * the material, and while a moving player overlaps its trigger it tweens a _Sway value out, back,
 * then into a smaller opposite swing. The _swaying flag keeps only one sway sequence running at a
 * time.
 */
using DG.Tweening;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class Plant : Entity
    {
        [SerializeField] protected bool _canWalkThrough = true;
        [SerializeField] protected float _walkThroughSwayMultiplier = 1.0f;

        protected bool _swaying;
        protected override void Awake()
        {
            base.Awake();
            if (!Graphics)
            {
                return;
            }
            MeshGenerator meshGen = Graphics.GetComponent<MeshGenerator>();
            if (meshGen)
            {
                MeshRenderer meshRend = Graphics.GetComponent<MeshRenderer>();
                // Offsets are written only when MeshGenerator reports a finished mesh, using the
                // position at that moment.
                meshGen.OnMeshGenerated += () =>
                {
                    meshRend.material.SetFloat("_xOffset", transform.position.x);
                    meshRend.material.SetFloat("_yOffset", transform.position.y);
                    meshRend.material.SetFloat("_ZVal", transform.position.z);
                };
            }

            if (!_canWalkThrough)
            {
                // Removing the collider also stops OnTriggerStay2D from firing, so such plants
                // never sway.
                Destroy(GetComponent<BoxCollider2D>());
            }
        }

        protected void OnTriggerStay2D(Collider2D col)
        {
            Player p = col.GetComponent<Player>();

            if (_swaying)
            {
                return;
            }

            if (p)
            {
                // A speed threshold keeps a standing player from starting a sway.
                if (p.Velocity.sqrMagnitude > 0.1f)
                {
                    _swaying = true;
                    // Horizontal distance from a point half a unit right of the plant to the
                    // player; its sign picks the sway direction.
                    float offsetX = (transform.position + (Vector3.right * .5f) - p.transform.position).x;

                    float speed = 1.4f * _walkThroughSwayMultiplier;

                    float direction;
                    if (Mathf.Abs(p.Velocity.x) > Mathf.Abs(p.Velocity.y))
                    {
                        direction = Mathf.Sign(offsetX) * speed * 0.85f;
                    }
                    else
                    {
                        // Vertical movement sways harder near the center, e.g. multiplier 1 and
                        // offsetX 0.3 give 1 * 0.7 * 1.4 = 0.98; beyond one unit the factor turns
                        // negative and reverses the direction.
                        direction = Mathf.Sign(offsetX) * (1f - Mathf.Abs(offsetX)) * speed;
                    }

                    // Two yoyo loops go out to 0.45 * direction and back, e.g. 0.441 for 0.16
                    // seconds each way, before the recoil tween.
                    DOVirtual.Float(0f, 0.45f * direction, 0.16f, (x) =>
                    {
                        Renderer.material.SetFloat("_Sway", x);
                    }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine).OnComplete(() =>
                    {
                        DOVirtual.Float(0f, -0.125f * direction, 0.1f, (x) =>
                        {
                            Renderer.material.SetFloat("_Sway", x);
                        }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(()
                        =>
                        {
                            // Forces an exact zero and only then clears the flag, allowing the
                            // next sway.
                            Renderer.material.SetFloat("_Sway", 0f);
                            _swaying = false;
                        });
                    });
                }
            }
        }
    }
}
