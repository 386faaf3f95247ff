/*
 * Mutable integer coordinate pair with value equality and an (x,y) text form.
 */
using System.Globalization;

namespace SelroVel.Joob
{
    public struct Point
    {
        /// <summary>
        /// Same value as default(Point).
        /// </summary>
        public static readonly Point Empty = new Point(0, 0);

        private int _x;
        private int _y;

        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        public Point(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "({0},{1})", X, Y);
        }

        public static bool operator ==(Point leftValue, Point rightValue)
        {
            return (leftValue.X == rightValue.X)
                   && (leftValue.Y == rightValue.Y);
        }

        public static bool operator !=(Point leftValue, Point rightValue)
        {
            return !(leftValue == rightValue);
        }

        public override int GetHashCode()
        {
            // XOR makes swapped points collide, e.g. (3,5) and (5,3) both hash to 6, and every
            // (n,n) hashes to 0; equality still tells them apart.
            return (X ^ Y);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Point))
            {
                return false;
            }
            return Equals((Point)obj);
        }

        /// <summary>
        /// Compares X and Y through ==; the struct does not declare IEquatable&lt;Point&gt;, so
        /// generic collections reach equality through the object overload, boxing each value.
        /// </summary>
        public bool Equals(Point point)
        {
            return this == point;
        }
    }
}
