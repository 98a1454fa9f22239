using System;

namespace PF
{
	/// <summary>
	/// A point or direction on the ground: _x is the world x and _z the world z. Seen from above,
	/// x points right and z up, so counter-clockwise turns x toward z.
	/// </summary>
	public struct Vector
	{
		public float _x;
		public float _z;

		public Vector(float x, float z)
		{
			_x = x;
			_z = z;
		}

		public static Vector MakeVector(Vector from, Vector to)
		{
			return new Vector(to._x - from._x, to._z - from._z);
		}

		public static float DotProduct(Vector a, Vector b)
		{
			return a._x * b._x + a._z * b._z;
		}

		/// <summary>
		/// Positive when b turns counter-clockwise from a.
		/// </summary>
		public static float CrossProduct(Vector a, Vector b)
		{
			return a._x * b._z - a._z * b._x;
		}

		public float LengthSquare()
		{
			return _x * _x + _z * _z;
		}

		public float Length()
		{
			return (float)Math.Sqrt(_x * _x + _z * _z);
		}

		/// <summary>
		/// Makes this a unit vector and returns the length it had; a zero vector stays zero.
		/// </summary>
		public float Normalize()
		{
			float length = Length();
			if (length > 0)
			{
				_x /= length;
				_z /= length;
			}
			return length;
		}

		/// <summary>
		/// Keeps the direction; a zero vector stays zero.
		/// </summary>
		public void SetLength(float length)
		{
			if (Normalize() > 0)
			{
				_x *= length;
				_z *= length;
			}
		}

		public void SetZero()
		{
			_x = 0;
			_z = 0;
		}

		public void RotateCCW90()
		{
			float x = _x;
			_x = -_z;
			_z = x;
		}

		public void RotateCW90()
		{
			float x = _x;
			_x = _z;
			_z = -x;
		}

		public void Rotate180()
		{
			_x = -_x;
			_z = -_z;
		}

		/// <summary>
		/// The rotation about y, in degrees from 0 to 360, that turns the world's forward (z) to this
		/// direction: z is 0 and x is 90.
		/// </summary>
		public float GetUnityRotY()
		{
			float degrees = (float)(Math.Atan2(_x, _z) * 180 / Math.PI);
			return degrees < 0 ? degrees + 360 : degrees;
		}
	}
}
