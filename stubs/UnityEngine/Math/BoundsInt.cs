// Stand-in for UnityEngine's BoundsInt (engine absent): an integer box of cells from a corner and size.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct BoundsInt : IEquatable<BoundsInt>
    {
        private Vector3Int _position;
        private Vector3Int _size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            _position = position;
            _size = size;
        }

        // The corner cell with the smallest coordinates.
        public Vector3Int position
        {
            get { return _position; }
            set { _position = value; }
        }

        // Cells along each axis.
        public Vector3Int size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Vector3Int min
        {
            get { return _position; }
        }

        // One past the last cell on each axis.
        public Vector3Int max
        {
            get { return _position + _size; }
        }

        public bool Equals(BoundsInt other)
        {
            return _position.Equals(other._position) && _size.Equals(other._size);
        }

        public override bool Equals(object other)
        {
            return other is BoundsInt && Equals((BoundsInt)other);
        }

        public override int GetHashCode()
        {
            return _position.GetHashCode() ^ (_size.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Position: {0}, Size: {1}", _position, _size);
        }
    }
}
