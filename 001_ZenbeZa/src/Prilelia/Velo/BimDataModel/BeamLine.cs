/*
 * Models a straight member axis between two 3D points, keeping the constructor's points as fixed
 * originals and a current pair that can be moved, split or reset back to them. Direction, length
 * and the geometric tests read the current points through properties that fall back to the
 * originals when a current X is NaN. On that pair it builds 2D line-line and line-circle
 * intersections, a 3D perpendicular foot and distance, and several containment tests with
 * different tolerances; SplitByPoint shortens this line and returns the cut-off remainder.
 */
using ZenbeZa.GModel.Geometry;
using System;
using System.Collections.Generic;

namespace Prilelia.Velo.BimDataModel
{
    public class BeamLine : BimObject
    {
        private bool _isVirtual;

        private Point3D _startPoint;
        private Point3D _endPoint;
        /// <summary>
        /// Assigned only in the constructor, so the ReSet methods and the NaN fallback always
        /// return to the points the line was built with.
        /// </summary>
        private Point3D _originalStartPoint;
        private Point3D _originalEndPoint;

        public bool IsVirtual
        {
            get { return _isVirtual; }
            set { _isVirtual = value; }
        }

        /// <summary>
        /// 构件的起始点，可以修改，但原始值不变。
        /// </summary>
        public Point3D StartPoint
        {
            get
            {
                // A current point whose X is NaN counts as unset and is replaced by the original
                // before being returned; the setter silently ignores any value with NaN X.
                if (double.IsNaN(_startPoint.X)) _startPoint = _originalStartPoint;
                return _startPoint;
            }
            set
            {
                if (!double.IsNaN(value.X))
                    _startPoint = value;
            }
        }

        /// <summary>
        /// 构件的结束点，可以修改，但原始值不变。
        /// </summary>
        public Point3D EndPoint
        {
            get
            {
                // Same NaN fallback and NaN-rejecting setter as StartPoint.
                if (double.IsNaN(_endPoint.X)) _endPoint = _originalEndPoint;
                return _endPoint;
            }
            set
            {
                if (!double.IsNaN(value.X))
                    _endPoint = value;
            }
        }

        /// <summary>
        /// 构件的起始点，只读属性。
        /// </summary>
        public Point3D OriginalStartPoint
        {
            get { return _originalStartPoint; }
        }

        /// <summary>
        /// 构件的结束点，只读属性。
        /// </summary>
        public Point3D OriginalEndPoint
        {
            get { return _originalEndPoint; }
        }

        /// <summary>
        /// 构件的长度矢量，只读属性。
        /// </summary>
        public Vector3D Vector
        {
            get
            {
                // Unit direction from current start to end; Normalize changes vec itself, so the
                // result has length 1 whatever the member length.
                Vector3D vec = EndPoint - StartPoint;
                vec.Normalize();
                return vec;
            }
        }

        /// <summary>
        /// 构件的长度，只读属性。
        /// </summary>
        public double Length
        {
            get { return (EndPoint - StartPoint).Length; }
        }

        #region 构造函数
        /// <summary>
        /// 参考线构造函数
        /// </summary>
        /// <param name="startPoint">起始点</param>
        /// <param name="endPoint">结束点</param>
        public BeamLine(Point3D startPoint, Point3D endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
            _originalStartPoint = startPoint;
            _originalEndPoint = endPoint;
        }

        #endregion

        /// <summary>
        /// 叉乘
        /// </summary>
        private double multiply(Point3D p1, Point3D p2, Point3D p0)
        {
            // Z component of (p1-p0)×(p2-p0) in the XY plane: positive when p2 lies
            // counterclockwise of p1 as seen from p0, zero when the three points are collinear.
            return ((p1.X - p0.X) * (p2.Y - p0.Y) - (p2.X - p0.X) * (p1.Y - p0.Y));
        }

        /// <summary>
        /// Restores both current points to the originals, undoing setter changes and SplitByPoint.
        /// </summary>
        internal void ReSetAnchorPoint()
        {
            _startPoint = _originalStartPoint;
            _endPoint = _originalEndPoint;
        }

        internal void ReSetStartPoint()
        {
            _startPoint = _originalStartPoint;
        }

        internal void ReSetEndPoint()
        {
            _endPoint = _originalEndPoint;
        }

        /// <summary>
        /// 按无限长直线求交（type 0）
        /// </summary>
        public bool IsIntersect(BeamLine line, out Point3D interPoint)
        {
            return IsIntersect(line, out interPoint, 0);
        }

        public bool IsIntersect(BeamLine line, out Point3D interPoint, int type)
        {
            // Lines whose start and end points match within 1 are reported as not intersecting.
            if (IsEqual(line))
            {
                interPoint = new Point3D();
                return false;
            }

            double angle;
            if (type == 0)
            {
                // Type 0 rejects directions within 2 degrees of parallel or antiparallel; other
                // types rely only on the denominator check below.
                angle = this.Vector.AngleBetween(line.Vector);
                if (angle < 2 || 180 - angle < 2)
                {
                    interPoint = new Point3D();
                    return false;
                }
            }

            Point3D pointA = this.StartPoint;
            Point3D pointB = this.EndPoint;
            Point3D pointC = line.StartPoint;
            Point3D pointD = line.EndPoint;

            interPoint = new Point3D();

            // Solves A + r(B-A) against line CD in XY only; Z of the result is not set. Example:
            // A(0,0), B(10,0), C(5,-5), D(5,5): denominator -100, numerator -50, r 0.5, giving
            // (5,0).
            double denominator = (pointB.X - pointA.X) * (pointC.Y - pointD.Y) - (pointB.Y - pointA.Y) * (pointC.X - pointD.X);

            // 不同FP线存在平行问题,会导致结果分母值为0
            if (Math.Abs(denominator) < 1e-5)
            {
                return false;
            }

            double numerator = (pointA.Y - pointD.Y) * (pointC.X - pointD.X) - (pointA.X - pointD.X) * (pointC.Y - pointD.Y);

            double r = numerator / denominator;
            interPoint.X = pointA.X + (pointB.X - pointA.X) * r;
            interPoint.Y = pointA.Y + (pointB.Y - pointA.Y) * r;

            if (type == 0)
            {
                return true;
            }
            else if (type == 1)
            {
                // Accepts the point only if it lies within the X and Y ranges of both segments,
                // with 1e-5 slack on each product.
                bool isBetweenX0 = (interPoint.X - this.StartPoint.X) * (interPoint.X - this.EndPoint.X) < 1e-5;
                bool isBetweenY0 = (interPoint.Y - this.StartPoint.Y) * (interPoint.Y - this.EndPoint.Y) < 1e-5;
                bool isBetweenX1 = (interPoint.X - line.StartPoint.X) * (interPoint.X - line.EndPoint.X) < 1e-5;
                bool isBetweenY1 = (interPoint.Y - line.StartPoint.Y) * (interPoint.Y - line.EndPoint.Y) < 1e-5;

                if (isBetweenX0 && isBetweenY0 && isBetweenX1 && isBetweenY1)
                {
                    return true;
                }
                else
                {
                    interPoint = new Point3D();
                    return false;
                }
            }
            else if (type == 2)
            {
                // Type 2 checks only the other line's range, so the point may lie beyond this
                // line's ends; unlike type 1, a rejected point stays in interPoint.
                bool isBetweenX2 = (interPoint.X - line.StartPoint.X) * (interPoint.X - line.EndPoint.X) < 1e-5;
                bool isBetweenY2 = (interPoint.Y - line.StartPoint.Y) * (interPoint.Y - line.EndPoint.Y) < 1e-5;
                if (isBetweenX2 && isBetweenY2)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Any type other than 0, 1 or 2 returns false with the computed point still in
                // interPoint.
                return false;
            }
        }

        /// <summary>
        /// 通过构件的起终点来判断两个构件是否相等，精确到1。
        /// </summary>
        /// <param name="line">要判断的构件。</param>
        /// <returns>true为相等。false为不相等。</returns>
        public bool IsEqual(BeamLine line)
        {
            // The comparison is directional: the same two ends in reverse order are not equal.
            // This side reads the fields directly, without the properties' NaN fallback.
            if (_startPoint.CompareInRange(line.StartPoint, 1) && this._endPoint.CompareInRange(line.EndPoint, 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取线段与已知原心，半径的圆相交的点集
        /// </summary>
        /// <param name="type">0-直线 1-射线 2-有长度范围的线段</param>
        public bool IntersectCircle(Point3D center, double diameter, out List<Point3D> intersectPts, int type)
        {
            bool isIntersect;

            // Only the diameter is passed in, so it is halved here.
            double radius = diameter / 2;

            Point3D tvPoint1 = new Point3D();
            Point3D tvPoint2 = new Point3D();
            intersectPts = new List<Point3D>();

            // A near-vertical line (X change under 0.01) has no finite slope, so it is treated as
            // x = StartPoint.X and solved directly for Y.
            if (Math.Abs(this.StartPoint.X - this.EndPoint.X) < 0.01)
            {
                double delta = Math.Pow(radius, 2) - Math.Pow((this.StartPoint.X - center.X), 2);
                // Strict > means a tangent line (delta 0) counts as no intersection and leaves
                // intersectPts empty.
                isIntersect = delta > 0;

                if (isIntersect)
                {
                    tvPoint1.X = tvPoint2.X = this.StartPoint.X;

                    tvPoint1.Y = center.Y + Math.Sqrt(delta);
                    tvPoint2.Y = center.Y - Math.Sqrt(delta);
                    IsIntersectByType(out intersectPts, type, ref isIntersect, tvPoint1, tvPoint2);
                }
                else
                {
                    return isIntersect;
                }
            }
            else
            {
                // Substituting y = kx + b into the circle equation gives A x² + B x + C = 0.
                // Example: line (0,0)-(10,0), centre (5,0), diameter 4: k 0, b 0, A 1, B -10, C
                // 21, delta 16, so x = 7 and x = 3.
                double k = (this.StartPoint.Y - this.EndPoint.Y) / (this.StartPoint.X - this.EndPoint.X);
                double b = this.StartPoint.Y - k * this.StartPoint.X;

                double A = Math.Pow(k, 2) + 1;
                double B = 2 * k * b - 2 * center.X - 2 * center.Y * k;
                double C = Math.Pow(center.X, 2) + Math.Pow(b, 2) + Math.Pow(center.Y, 2) - 2 * center.Y * b - Math.Pow(radius, 2);

                double delta = Math.Pow(B, 2) - 4 * A * C;

                isIntersect = delta > 0;
                if (isIntersect)
                {
                    tvPoint1.X = (-B + Math.Sqrt(delta)) / 2 / A;
                    tvPoint1.Y = k * tvPoint1.X + b;

                    tvPoint2.X = (-B - Math.Sqrt(delta)) / 2 / A;
                    tvPoint2.Y = k * tvPoint2.X + b;

                    // The type filter may drop both points, in which case isIntersect comes back
                    // false.
                    IsIntersectByType(out intersectPts, type, ref isIntersect, tvPoint1, tvPoint2);
                }
                else
                {
                    return isIntersect;
                }
            }
            return isIntersect;
        }

        /// <summary>
        /// 直线直线,直线射线
        /// </summary>
        private void IsIntersectByType(out List<Point3D> intersectPts, int type, ref bool isIntersect, Point3D intersectPt1, Point3D intersectPt2)
        {
            // isIntersect is reset and set true only if at least one point survives; type 0 keeps
            // both points unfiltered.
            intersectPts = new List<Point3D>();

            isIntersect = false;

            if (type == 0)
            {
                intersectPts.Add(intersectPt1);
                intersectPts.Add(intersectPt2);

                isIntersect = true;
            }
            else
            {
                // Bounding-box test with no tolerance, so rounding can drop a point lying exactly
                // on an endpoint. A ray (type 1) only needs the point on the end point's side of
                // the start point.
                bool isBetweenX1 = (intersectPt1.X - this.StartPoint.X) * ((type == 1 ? this.StartPoint.X : intersectPt1.X) - this.EndPoint.X) <= 0;
                bool isBetweenY1 = (intersectPt1.Y - this.StartPoint.Y) * ((type == 1 ? this.StartPoint.Y : intersectPt1.Y) - this.EndPoint.Y) <= 0;
                // Example for type 2 on segment (0,0)-(10,0): point (7,0) gives an X product of
                // 7*(-3)=-21 and a Y product of 0, so it is kept; (12,0) gives 24 and is dropped.
                if (isBetweenX1 && isBetweenY1)
                {
                    intersectPts.Add(intersectPt1);

                    isIntersect = true;
                }

                bool isBetweenX2 = (intersectPt2.X - this.StartPoint.X) * ((type == 1 ? this.StartPoint.X : intersectPt2.X) - this.EndPoint.X) <= 0;
                bool isBetweenY2 = (intersectPt2.Y - this.StartPoint.Y) * ((type == 1 ? this.StartPoint.Y : intersectPt2.Y) - this.EndPoint.Y) <= 0;
                if (isBetweenX2 && isBetweenY2)
                {
                    intersectPts.Add(intersectPt2);

                    isIntersect = true;
                }
            }
        }

        #region 内部函数

        /// <summary>
        /// 由一个点坐标分割成两个构件。
        /// </summary>
        /// <param name="point3D">点坐标。</param>
        /// <returns>新分割出来的构件。</returns>
        internal BeamLine SplitByPoint(Point3D point3D, Vector3D vector)
        {
            // The split point is shifted by vector, and that shifted point becomes both this
            // line's new end and the returned line's start; this line's originals are untouched,
            // so ReSetEndPoint restores its full length.
            Point3D newPoint3D = point3D + vector;

            // 新分割出来的构件。
            BeamLine newBeamLine = new BeamLine(newPoint3D, _endPoint);

            // 原来构件的终点为新的点坐标。
            _endPoint = newPoint3D;

            return newBeamLine;
        }

        public double GetDistanceWithPoint(Point3D point)
        {
            // Distance to the infinite line through the current points, not to the segment, so a
            // point beyond an end is measured to the extended line.
            Point3D pedal = GetPedal(point);
            return Math.Abs((pedal - point).Length);
        }

        public Point3D GetPedal(Point3D point)
        {
            // Intersects the plane through point perpendicular to direction (a,b,c) with the line,
            // written as b x - a y = e and c x - a z = f. Example: start (0,0,0), end (10,0,0),
            // point (3,4,0): a 10, d 30, e and f 0, giving foot (3,0,0) at distance 4.
            double a = this.EndPoint.X - this.StartPoint.X;
            double b = this.EndPoint.Y - this.StartPoint.Y;
            double c = this.EndPoint.Z - this.StartPoint.Z;
            double d = a * point.X + b * point.Y + c * point.Z;

            double e = b * this.StartPoint.X - a * this.StartPoint.Y;
            double f = c * this.StartPoint.X - a * this.StartPoint.Z;

            Point3D pedal = new Point3D();
            if (Math.Abs(a) > 0.001)
            {
                pedal.X = (d * a + e * b + f * c) / (a * a + b * b + c * c);
                pedal.Y = (b * pedal.X - e) / a;
                pedal.Z = (c * pedal.X - f) / a;
            }
            else
            {
                // When the X change is 0.001 or less, it solves for Y and Z instead and recovers X
                // from the e equation.
                double g = c * this.StartPoint.Y - b * this.StartPoint.Z;
                double h = b * b + c * c;
                pedal.Y = (d * b + g * c) / h;
                pedal.Z = (d * c - g * b) / h;
                pedal.X = (e + a * pedal.Y) / b;
            }
            return pedal;
        }

        public bool IsVerticalWith(BeamLine line)
        {
            Vector3D vector = _endPoint - _startPoint;
            Vector3D anotherVector = line.EndPoint - line.StartPoint;
            // Angles are in degrees, as the comparisons with 90 and 180 in this class show; within
            // 1 degree of 90 counts as perpendicular.
            if (Math.Abs(Vector3D.AngleBetween(vector, anotherVector) - 90) < 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断指定的构件是否在本构件的范围之内。
        /// </summary>
        /// <param name="beamLine">指定的构件。</param>
        /// <returns>若指定构件不在本构件范围之内，返回false。</returns>
        public bool Contains(BeamLine beamLine)
        {
            Point3D p1 = beamLine.StartPoint;
            Point3D p2 = beamLine.EndPoint;
            double d1 = this.GetDistanceWithPoint(p1);
            double d2 = this.GetDistanceWithPoint(p2);
            // Both ends must lie on this line's infinite extension (summed distance under 0.001)
            // and inside its X and Y ranges with no slack, so a line reaching past either end
            // fails.
            bool b1 = ((d1 + d2) < 0.001);
            bool b2 = ((p1.X - this.StartPoint.X) * (p1.X - this.EndPoint.X) <= 0);
            bool b3 = ((p1.Y - this.StartPoint.Y) * (p1.Y - this.EndPoint.Y) <= 0);
            bool b4 = ((p2.X - this.StartPoint.X) * (p2.X - this.EndPoint.X) <= 0);
            bool b5 = ((p2.Y - this.StartPoint.Y) * (p2.Y - this.EndPoint.Y) <= 0);

            if (b1 && b2 && b3 && b4 && b5)
            {
                return true;
            }

            return false;
        }

        public bool Contains(Point3D point)
        {
            Vector3D vec1 = StartPoint - point;
            Vector3D vec2 = EndPoint - point;

            // Z is zeroed so only plan position matters; a point within 1 of either end counts as
            // contained, otherwise the vectors to the ends must point within 1 degree of opposite
            // directions, which puts the point between the ends.
            vec1.Z = 0;
            vec2.Z = 0;

            if (vec1.Length < 1 || vec2.Length < 1)
            {
                return true;
            }

            return 180 - vec1.AngleBetween(vec2) < 1;
        }

        /// <summary>
        /// 模糊的判断
        /// </summary>
        public bool FuzzyContains(Point3D point)
        {
            // Same test as Contains(Point3D), but with a 10-unit end tolerance and Z kept.
            Vector3D vec1 = StartPoint - point;
            Vector3D vec2 = EndPoint - point;

            // 点在线段上
            if (vec1.Length < 10 || vec2.Length < 10)
            {
                return true;
            }
            else
            {
                // 是否在同一直线上
                return Math.Abs(Vector3D.AngleBetween(vec1, vec2) - 180) < 1;
            }
        }

        public bool IsPointIn(Point3D point)
        {
            // Unlike the other tests, a point on an end (within 0.00001) is excluded, so only
            // interior points return true.
            Vector3D vec1 = StartPoint - point;
            Vector3D vec2 = EndPoint - point;

            // 点在线段端点上
            if (vec1.Length < 0.00001 || vec2.Length < 0.00001)
            {
                return false;
            }
            else
            {
                // 是否在同一直线上
                return Math.Abs(Vector3D.AngleBetween(vec1, vec2) - 180) < 1;
            }
        }

        /// <summary>
        /// 克隆。
        /// </summary>
        /// <returns>克隆的构件。</returns>
        public BeamLine Clone()
        {
            // The clone's originals are this line's current points, and it gets a fresh Guid from
            // the base constructor; Name and ID are not copied.
            BeamLine beamLine = new BeamLine(this._startPoint, this._endPoint);
            beamLine.IsVirtual = this._isVirtual;
            return beamLine;
        }

        #endregion
    }
}
