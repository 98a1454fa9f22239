/*
 * Circle made of a center Vector and a radius, with overlap and point-containment tests. Each test
 * compares a squared length from Vector.MakeVector with a squared radius, so no square root is
 * taken.
 */
namespace PF
{
    public class Circle
    {
        public Vector _center;
        public float _r;

        public Circle(Vector center, float r)
        {
            _center = center;
            _r = r;
        }

        public bool Intersect(Circle _circle)
        {
            // The inequality is strict, so circles that only touch do not intersect: radii 1 and 2
            // with centers 3 apart give 9 < 9, which is false.
            return Vector.MakeVector(_circle._center, _center).LengthSquare() < 
                (_r + _circle._r) * (_r + _circle._r);
        }

        public bool IncludePoint(Vector _pt)
        {
            // Points on the boundary count as inside here, while IncludePointLess excludes them.
            return Vector.MakeVector(_center, _pt).LengthSquare() <= _r * _r;
        }

        public bool IncludePointLess(Vector _pt)
        {
            return Vector.MakeVector(_center, _pt).LengthSquare() < _r * _r;
        }
    }
}
