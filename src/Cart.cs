using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A minecart the player rides: Ride carries the player (parented to the cart) from a start
    /// to an end point, speeding up from rest for a starting ride, at full speed for a constant
    /// one, and slowing to a stop for a finishing one, which lets the player off at the end.
    /// </summary>
    public class Cart : MonoBehaviour
    {
        /// <summary>
        /// The mine room reached by cart: one more for each arrival going north, one less going
        /// south, never below 0.
        /// </summary>
        public static int currentRoom;

        [SerializeField] private float speed = 8f;
        [SerializeField] private float acceleration = 8f;

        private Vector3 _end;
        private MinecartRide _ride;
        private float _currentSpeed;
        private bool _riding;

        /// <summary>
        /// True when the current or last ride heads up the map.
        /// </summary>
        public bool GoingNorth { get; private set; }

        public void Ride(Vector3 start, Vector3 end, MinecartRide ride)
        {
            transform.position = start;
            _end = end;
            _ride = ride;
            _riding = true;
            GoingNorth = end.y > start.y;
            _currentSpeed = ride == MinecartRide.Start ? 0f : speed;
            if (Player.Instance)
            {
                Player.Instance.transform.SetParent(transform);
                Player.Instance.transform.position = transform.position;
            }
        }

        /// <summary>
        /// Arrival in a new room: the cart rolls from start to end and stops there, letting the
        /// player off.
        /// </summary>
        public void EndRide(Vector2 start, Vector2 end)
        {
            currentRoom = Mathf.Max(0, currentRoom + (end.y > start.y ? 1 : -1));
            Ride(new Vector3(start.x, start.y, transform.position.z), new Vector3(end.x, end.y, transform.position.z), MinecartRide.Finish);
        }

        /// <summary>
        /// Stops the ride and lets the player off where the cart is.
        /// </summary>
        public void UnParentCart()
        {
            _riding = false;
            if (Player.Instance && Player.Instance.transform.parent == transform)
            {
                Player.Instance.transform.SetParent(null);
            }
        }

        private void Update()
        {
            if (!_riding)
            {
                return;
            }
            Vector3 toEnd = _end - transform.position;
            float remaining = toEnd.magnitude;
            switch (_ride)
            {
                case MinecartRide.Start:
                    _currentSpeed = Mathf.Min(speed, _currentSpeed + acceleration * Time.deltaTime);
                    break;
                case MinecartRide.Finish:
                    // The speed from which braking at this rate stops exactly at the end, but
                    // never so slow that the cart stalls short of it.
                    _currentSpeed = Mathf.Max(0.5f, Mathf.Min(speed, Mathf.Sqrt(2f * acceleration * remaining)));
                    break;
                default:
                    _currentSpeed = speed;
                    break;
            }
            float step = _currentSpeed * Time.deltaTime;
            if (step >= remaining)
            {
                transform.position = _end;
                _riding = false;
                if (_ride == MinecartRide.Finish)
                {
                    UnParentCart();
                }
                return;
            }
            transform.position += toEnd * (step / remaining);
        }
    }
}
