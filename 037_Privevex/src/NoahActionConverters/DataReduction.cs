/*
 * Reduces a series of points toward a requested count by repeatedly splitting the segment whose
 * point lies farthest from its chord. Each Point uses its pressure as x and the magnitude of its G
 * and B parts as y. DpReductionVariant keeps an ordered list of Polynom segments that share
 * endpoints. Each split replaces one segment with two, and the points kept are the first point
 * plus every segment's last point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NoahActionConverters
{
    /// <summary>
    /// A sample whose x coordinate for distance calculations is Presssure and whose y is Y, which
    /// is derived once in the constructor.
    /// </summary>
    internal class Point
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Point(double presssure, double g, double b, int index)
        {
            Presssure = presssure;
            G = g;
            B = b;
            // Y is the length of the vector (g, b), so g = 3 and b = 4 give 5; it is set only here
            // and is not recomputed when G or B is set later.
            Y = Math.Sqrt(g * g + b * b);
            Index = index;
        }

        public double Presssure { get; set; }
        public double Y { get; set; }
        public double G { get; set; }
        public double B { get; set; }
        public double Index { get; set; }
    }

    internal static class DataReduction
    {
        /// <summary>
        /// Returns the input list itself, not a copy, when it is null, has fewer than 3 points, or
        /// already has no more than nPoints points; otherwise it builds a new list in input order
        /// that keeps both original endpoints.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Point> DpReductionVariant(List<Point> points, int nPoints)
        {
            if (points == null || points.Count < 3 || (points.Count <= nPoints))
            {
                return points;
            }

            var resultList = new List<Point>();

            // The segments stay in input order, and each one starts on the point where the
            // previous one ends.
            var polynoms = new List<Polynom>
            {
                new Polynom(points)
            };

            // Every split adds one segment. After nPoints - 2 splits there are nPoints - 1
            // segments, so the result has nPoints points. Splitting stops early when no segment
            // has a point off its chord, so the result may then have fewer points.
            for (int i = 0; i < nPoints - 2; i++)
            {
                // OrderByDescending is a stable sort, so when two segments tie on MaxDistance the
                // earlier one in the list is split.
                var polynomMaxDistance = polynoms.OrderByDescending(x => x.MaxDistance).First();
                // MaxDistance is never negative, so this ends the loop once even the farthest
                // segment has all its points on its chord.
                if (!(polynomMaxDistance.MaxDistance > 0))
                {
                    break;
                }
                // SplitAtMaxDistance shrinks the chosen segment so it starts at the split point
                // and returns the part before it; inserting that part at the old position keeps
                // the order, so p0..p4 split at p2 become [p0,p1,p2] then [p2,p3,p4].
                polynoms.Insert(polynoms.IndexOf(polynomMaxDistance), polynomMaxDistance.SplitAtMaxDistance());
            }

            // Adjacent segments share endpoints, so taking the first point once and then each
            // segment's last point lists every kept point exactly once.
            resultList.Add(polynoms[0].FirstPoint);
            resultList.AddRange(polynoms.Select(polynom => polynom.LastPoint));

            return resultList;
        }

        /// <summary>
        /// Gives the distance from currentPoint to the line through firstPoint and lastPoint in the
        /// (Presssure, Y) plane, as twice the triangle's area over the length of its base.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double PerpendicularDistance(Point firstPoint, Point lastPoint, Point currentPoint)
        {

            // Shoelace formula for the area of the triangle formed by the three points.
            double area = Math.Abs(0.5 * (firstPoint.Presssure * lastPoint.Y + lastPoint.Presssure * currentPoint.Y
                              + currentPoint.Presssure * firstPoint.Y - lastPoint.Presssure * firstPoint.Y
                              - currentPoint.Presssure * lastPoint.Y - firstPoint.Presssure * currentPoint.Y));

            double bottom = Math.Sqrt(Math.Pow(firstPoint.Presssure - lastPoint.Presssure, 2) + Math.Pow(firstPoint.Y - lastPoint.Y, 2));

            // With first (0,0), last (4,0) and current (2,3), area is 6 and bottom is 4, so 6 / 4
            // * 2 = 3, the height above the chord.
            double ret = area / bottom * 2;

            return ret;
        }

        /// <summary>
        /// One run of consecutive points. MaxDistance and MaxDistancePointIndex describe its point
        /// farthest from the chord between its first and last point, and they are recomputed
        /// whenever its point list changes.
        /// </summary>
        private class Polynom
        {
            readonly List<Point> _polynompoints;

            public Point FirstPoint
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return _polynompoints.First(); }
            }

            public Point LastPoint
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return _polynompoints.Last(); }
            }

            int MaxDistancePointIndex
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set;
            }

            public double MaxDistance
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                private set;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Polynom(IEnumerable<Point> polynomPoints)
            {
                // The points go into this segment's own list, so removing points during a split
                // leaves the caller's list unchanged.
                _polynompoints = new List<Point>();
                _polynompoints.AddRange(polynomPoints);
                CalcDistance();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void CalcDistance()
            {
                // Reset first, so a segment whose points all lie on the chord reports 0 at index
                // 0.
                MaxDistance = 0;
                MaxDistancePointIndex = 0;

                // The last point is skipped and the first always scores 0, so a positive maximum
                // sits at an interior index and both halves of a split keep at least two points.
                for (int i = 0; i < _polynompoints.Count - 1; i++)
                {
                    var currentDistance = PerpendicularDistance(FirstPoint, LastPoint, _polynompoints[i]);

                    // The strict comparison keeps the earliest point when several share the
                    // largest distance.
                    if (currentDistance > MaxDistance)
                    {
                        MaxDistancePointIndex = i;
                        MaxDistance = currentDistance;
                    }
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Polynom SplitAtMaxDistance()
            {
                // With MaxDistancePointIndex k, the first half takes points 0..k inclusive and
                // this segment drops points 0..k-1, so point k ends one half and starts the other.
                var firstPolynomPoints = _polynompoints.GetRange(0, MaxDistancePointIndex + 1);
                _polynompoints.RemoveRange(0, MaxDistancePointIndex);

                // Recomputed because this segment now has a different first point and therefore a
                // different chord.
                CalcDistance();

                return new Polynom(firstPolynomPoints);
            }
        }
    }
}
