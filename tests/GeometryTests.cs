/*
 * Checks MainForm's own geometry helpers against hand-worked values. pointToLine must give the
 * distance from a point to the infinite line through a two-point polyline. GetParallelPoint must
 * move both ends of a base segment sideways by a given distance, to the side picked by its
 * boolean.
 */
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>MainForm 自己的几何计算：点到直线距离与平行线端点</summary>
    public class GeometryTests
    {
        private static IPoint Point(double x, double y) => new PointClass { X = x, Y = y };

        /// <summary>
        /// Builds a bare two-point polyline from FromPoint and ToPoint, which is all both helpers
        /// read.
        /// </summary>
        private static IPolyline Line(double x1, double y1, double x2, double y2)
        {
            IPolyline line = new PolylineClass();
            line.FromPoint = Point(x1, y1);
            line.ToPoint = Point(x2, y2);
            return line;
        }

        /// <summary>
        /// First row: the line through (0,0) and (4,3) is 3x − 4y = 0, so (4,0) lies |12|/5 = 2.4
        /// away. The vertical and horizontal rows reduce to a plain gap in x or y.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 4, 3, 4, 0, 2.4)]   // 一般直线
        [InlineData(2, 0, 2, 5, 5, 1, 3)]     // 竖直线
        [InlineData(0, 1, 4, 1, 2, 4, 3)]     // 水平线
        public void PointToLineIsTheDistanceToTheInfiniteLine(double x1, double y1, double x2, double y2, double px, double py, double expected)
        {
            var form = new MainForm();
            // Compared to 9 decimal places.
            Assert.Equal(expected, form.pointToLine(Point(px, py), Line(x1, y1, x2, y2)), 9);
            form.Dispose();
        }

        // 底线长 5，方向 (±4, ±3)，d = 5 时两端都平移 (±3, ±4)
        [Theory]
        [InlineData(4, 3, true, 3, -4, 7, -1)]
        [InlineData(4, 3, false, -3, 4, 1, 7)]
        [InlineData(-4, 3, true, 3, 4, -1, 7)]
        [InlineData(-4, 3, false, -3, -4, -7, -1)]
        [InlineData(-4, -3, true, -3, 4, -7, 1)]
        [InlineData(-4, -3, false, 3, -4, -1, -7)]
        [InlineData(4, -3, true, -3, -4, 1, -7)]
        [InlineData(4, -3, false, 3, 4, 7, 1)]
        public void GetParallelPointShiftsBothEndsPerpendicularly(double x2, double y2, bool direction, double ex1, double ey1, double ex2, double ey2)
        {
            var form = new MainForm();
            // First row: direction (4,3) has length 5 and d = 5, so the shift is the unit normal
            // times 5. That is (3,−4) when direction is true, giving (0,0)→(3,−4) and
            // (4,3)→(7,−1); false shifts by (−3,4).
            form.GetParallelPoint(out double x11, out double y11, out double x22, out double y22, Point(0, 0), Point(x2, y2), 5, direction);
            // Elements are compared in order x1, y1, x2, y2, each within 1e-9.
            Assert.Equal(new[] { ex1, ey1, ex2, ey2 }, new[] { x11, y11, x22, y22 }, new TestHelper.Close());
            form.Dispose();
        }

    }
}
