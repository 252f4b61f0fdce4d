/*
 * While enabled under the owning player, this overrides the camera zoom with zoomLevel and
 * restores level 3 on disable. SetZoom stores 22.5 divided by the level, so level 3 gives 7.5.
 */
using UnityEngine;

namespace Wish
{
    public class PlaceableZoomOut : MonoBehaviour
    {
        [SerializeField]
        private float zoomLevel;
        private Player player;

        private void OnEnable()
        {
            player = GetComponentInParent<Player>();
            if (!player || !player.IsOwner)
            {
                enabled = false;
                return;
            }
            player.OverrideCameraZoomLevel = true;
            SetZoom(zoomLevel);
        }

        private void OnDisable()
        {
            if (!player)
                return;
            player.OverrideCameraZoomLevel = false;
            SetZoom(3);
        }

        private void SetZoom(float zoomLevel)
        {
            var res = 22.5f / zoomLevel;
            player.CameraZoomLevel = res;
        }
    }
}
