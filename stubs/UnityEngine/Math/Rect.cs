// Stand-in for UnityEngine's Rect (engine absent): a 2D rectangle from its corner and size.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Read-only here, while Unity's Rect lets width and height be set and also exposes x, y,
        /// position and center, which this stub keeps private or leaves out.
        /// </summary>
        public float width
        {
            get { return _width; }
        }

        public float height
        {
            get { return _height; }
        }

        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
        }

        // The corner with the smallest coordinates (a negative size puts it on the other side).
        public Vector2 min
        {
            get { return new Vector2(Math.Min(_x, _x + _width), Math.Min(_y, _y + _height)); }
        }

        public Vector2 max
        {
            get { return new Vector2(Math.Max(_x, _x + _width), Math.Max(_y, _y + _height)); }
        }

        public bool Equals(Rect other)
        {
            return _x.Equals(other._x) && _y.Equals(other._y) && _width.Equals(other._width) && _height.Equals(other._height);
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
