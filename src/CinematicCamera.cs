using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A scene camera that cutscenes switch on to pan between fixed spots. CameraRoutine starts at
    /// the first spot and glides to each next one, easing both position and zoom (orthographic
    /// size), then calls back.
    /// </summary>
    public class CinematicCamera : MonoBehaviour
    {
        /// <summary>
        /// One stop of the pan. Cutscenes overwrite the first spot at run time with the player
        /// camera's position so the pan starts from the view already on screen.
        /// </summary>
        [Serializable]
        public class CameraSpot
        {
            public Vector3 location;
            public float zoom = 5f;

            /// <summary>
            /// Seconds taken to glide here from the previous spot.
            /// </summary>
            public float moveTime = 2f;

            /// <summary>
            /// Seconds held here before moving on.
            /// </summary>
            public float waitTime;
        }

        public List<CameraSpot> cameraSpots = new List<CameraSpot>();

        private Coroutine _routine;

        /// <summary>
        /// Starts the pan over cameraSpots (a new call restarts it); onComplete runs after the
        /// last spot's hold.
        /// </summary>
        public void CameraRoutine(UnityAction onComplete = null)
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
            }

            _routine = StartCoroutine(PanRoutine(onComplete));
        }

        private IEnumerator PanRoutine(UnityAction onComplete)
        {
            Camera cam = GetComponent<Camera>();

            if (cameraSpots.Count > 0)
            {
                Place(cam, cameraSpots[0].location, cameraSpots[0].zoom);
                if (cameraSpots[0].waitTime > 0f)
                {
                    yield return new WaitForSeconds(cameraSpots[0].waitTime);
                }
            }

            for (int i = 1; i < cameraSpots.Count; i++)
            {
                Vector3 fromLocation = transform.position;
                float fromZoom = cam ? cam.orthographicSize : cameraSpots[i - 1].zoom;
                CameraSpot spot = cameraSpots[i];

                float elapsed = 0f;
                while (elapsed < spot.moveTime)
                {
                    elapsed += Time.deltaTime;
                    float t = Mathf.Min(elapsed / spot.moveTime, 1f);
                    // Smoothstep easing: slow start and slow stop.
                    t = t * t * (3f - 2f * t);
                    Place(cam, fromLocation + (spot.location - fromLocation) * t, Mathf.Lerp(fromZoom, spot.zoom, t));
                    yield return null;
                }

                Place(cam, spot.location, spot.zoom);
                if (spot.waitTime > 0f)
                {
                    yield return new WaitForSeconds(spot.waitTime);
                }
            }

            _routine = null;
            onComplete?.Invoke();
        }

        private void Place(Camera cam, Vector3 location, float zoom)
        {
            transform.position = location;
            if (cam)
            {
                cam.orthographicSize = zoom;
            }
        }
    }
}
