/*
 * Defines a mutable 2D float vector for positions, velocities and buffer coordinates. It offers
 * component-wise arithmetic, length, normalization, the 2D cross product and linear interpolation.
 */
using System;

namespace SuperCoolApp
{
    struct Vector2
    {
        public static readonly Vector2 Zero = new Vector2(0, 0);

        public float X, Y;

        public float Length
        {
            get
            {
                return (float)Math.Sqrt(this.X * this.X + this.Y * this.Y);
            }
        }

        public float LengthSquared
        {
            get
            {
                return this.X * this.X + this.Y * this.Y;
            }
        }

        public Vector2(float X, float Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public static Vector2 operator +(Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static Vector2 operator -(Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vector2 operator *(Vector2 v1, float f)
        {
            return new Vector2(v1.X * f, v1.Y * f);
        }

        public static Vector2 operator *(float f, Vector2 v1)
        {
            return new Vector2(v1.X * f, v1.Y * f);
        }

        public static Vector2 operator /(Vector2 v1, float f)
        {
            return new Vector2(v1.X / f, v1.Y / f);
        }


        /// <summary>
        /// Divides by Length to get a unit vector; a zero vector gives NaN components, since both
        /// divisions are 0/0.
        /// </summary>
        public void Normalize()
        {
            float Scale = this.Length;
            this.X /= Scale;
            this.Y /= Scale;
        }

        public static Vector2 Normalize(Vector2 v1)
        {
            float Scale = v1.Length;
            return new Vector2(v1.X / Scale, v1.Y / Scale);
        }

        /// <summary>
        /// The z component of the 3D cross product: zero for parallel vectors, and its sign shows
        /// which side v2 lies on relative to v1. DrawTriangleScreen uses it for barycentric
        /// weights.
        /// </summary>
        public static float CrossProduct(Vector2 v1, Vector2 v2)
        {
            return v1.X * v2.Y - v1.Y * v2.X;
        }

        public override string ToString()
        {
            return "{" + X + "," + Y + "}";
        }

        /// <summary>
        /// percent 0 gives v1, 1 gives v2 and 0.5 the midpoint; values outside 0 to 1 extrapolate.
        /// </summary>
        public static Vector2 Lerp(Vector2 v1, Vector2 v2, float percent)
        {
            return (v2 - v1) * percent + v1;
        }
    }
}
