// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：ESRI.ArcGIS.Geometry。
// 几何运算全部交给 NetTopologySuite 完成；空间参考不做投影，保持为空对象。
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
using GeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using NtsEnvelope = NetTopologySuite.Geometries.Envelope;
using NtsLineString = NetTopologySuite.Geometries.LineString;
using NtsPoint = NetTopologySuite.Geometries.Point;
using NtsPolygon = NetTopologySuite.Geometries.Polygon;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint = 1, esriGeometryPolyline = 3, esriGeometryPolygon = 4 }
    public enum esriGeometryDimension { esriGeometry2Dimension = 4 }

    public interface IGeometry
    {
        IEnvelope Envelope { get; }
        bool IsEmpty { get; }
        esriGeometryType GeometryType { get; }
    }
    public interface IPoint : IGeometry { double X { get; set; } double Y { get; set; } }
    public interface IPolyline : IGeometry { IPoint FromPoint { get; set; } IPoint ToPoint { get; set; } }
    public interface IPolygon : IGeometry { }
    public interface IEnvelope : IGeometry
    {
        double XMin { get; }
        double XMax { get; }
        double YMin { get; }
        double YMax { get; }
        double Width { get; }
        double Height { get; }
        void Expand(double dx, double dy, bool asRatio);
    }
    public interface IArea { double Area { get; } IPoint Centroid { get; } }
    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int index);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        void UpdatePoint(int index, IPoint inPoint);
    }
    public interface ISegmentCollection { int SegmentCount { get; } ISegment get_Segment(int index); void SetRectangle(IEnvelope inEnvelope); }
    public interface ISegment { IPoint FromPoint { get; } IPoint ToPoint { get; } }
    public interface ILine : ISegment { double Angle { get; } }
    public interface ITopologicalOperator
    {
        IGeometry Buffer(double distance);
        void Simplify();
        IGeometry ConvexHull();
        void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
    }
    public interface IRelationalOperator
    {
        bool Contains(IGeometry other);
        bool Crosses(IGeometry other);
        bool Overlaps(IGeometry other);
    }
    public interface ITransform2D { void Rotate(IPoint origin, double rotationAngle); }
    public interface ISpatialReference { }
    public interface IProjectedCoordinateSystem : ISpatialReference { }
    public interface ISpatialReferenceFactory { }
    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory { }

    /// <summary>空间参考环境：此处不做任何投影</summary>
    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory2 { }

    /// <summary>能与 NTS 几何互相转换的对象</summary>
    internal interface INtsGeometry
    {
        NtsGeometry ToNts();
        void SetNts(NtsGeometry geometry);
    }

    /// <summary>几何运算的公共实现，各几何类委托到这里</summary>
    internal static class GeoOps
    {
        public static readonly GeometryFactory Factory = new GeometryFactory();

        public static NtsGeometry Nts(IGeometry geometry) => ((INtsGeometry)geometry).ToNts();

        /// <summary>按 NTS 几何的类型包装成点、线或面对象</summary>
        public static IGeometry Wrap(NtsGeometry g)
        {
            if (g is NtsPoint p) return p.IsEmpty ? new PointClass() : new PointClass { X = p.X, Y = p.Y };
            if (g.Dimension == NetTopologySuite.Geometries.Dimension.Curve) return new PolylineClass(g);
            return new PolygonClass(g);
        }

        /// <summary>只保留结果中的面</summary>
        public static NtsGeometry Polygonal(NtsGeometry g)
        {
            var polygons = PolygonExtracter.GetPolygons(g);
            return polygons.Count == 0 ? Factory.CreatePolygon() : Factory.BuildGeometry(polygons);
        }

        public static IEnvelope Envelope(IGeometry g) => new EnvelopeClass(Nts(g).EnvelopeInternal);

        public static IGeometry Buffer(IGeometry g, double distance) => new PolygonClass(Nts(g).Buffer(distance));

        public static IGeometry ConvexHull(IGeometry g) => Wrap(Nts(g).ConvexHull());

        public static IGeometry Intersect(IGeometry g, IGeometry other, esriGeometryDimension dimension)
        {
            // The requested dimension is ignored: the result is always a polygon holding only the
            // area parts of the intersection, so lines or points shared by the two inputs are
            // lost, whereas ArcObjects returns geometry of the dimension asked for.
            return new PolygonClass(Polygonal(Nts(g).Intersection(Nts(other))));
        }

        public static void Simplify(IGeometry g)
        {
            NtsGeometry n = Nts(g);
            if (n.Dimension == NetTopologySuite.Geometries.Dimension.Surface && !n.IsValid)
                ((INtsGeometry)g).SetNts(n.Buffer(0));
        }

        /// <summary>用折线把面切成左右两部分，左右按折线从起点到终点的方向判断</summary>
        public static void Cut(IGeometry g, IPolyline cutter, out IGeometry left, out IGeometry right)
        {
            NtsGeometry polygon = Nts(g);
            NtsGeometry line = Nts(cutter);
            var polygonizer = new Polygonizer();
            polygonizer.Add(polygon.Boundary.Union(line));
            var lefts = new List<NtsGeometry>();
            var rights = new List<NtsGeometry>();
            foreach (NtsGeometry piece in polygonizer.GetPolygons())
            {
                NtsPoint inside = piece.InteriorPoint;
                if (!polygon.Contains(inside)) continue;
                (Side(line, inside.Coordinate) > 0 ? lefts : rights).Add(piece);
            }
            left = new PolygonClass(lefts.Count == 0 ? Factory.CreatePolygon() : UnaryUnionOp.Union(lefts));
            right = new PolygonClass(rights.Count == 0 ? Factory.CreatePolygon() : UnaryUnionOp.Union(rights));
        }

        // 点在最近线段的哪一侧：正为左，负为右
        private static double Side(NtsGeometry line, Coordinate p)
        {
            double best = double.MaxValue, side = 0;
            for (int i = 0; i < line.NumGeometries; i++)
            {
                Coordinate[] c = line.GetGeometryN(i).Coordinates;
                for (int j = 0; j + 1 < c.Length; j++)
                {
                    var segment = new NetTopologySuite.Geometries.LineSegment(c[j], c[j + 1]);
                    double d = segment.Distance(p);
                    if (d < best)
                    {
                        best = d;
                        side = (c[j + 1].X - c[j].X) * (p.Y - c[j].Y) - (c[j + 1].Y - c[j].Y) * (p.X - c[j].X);
                    }
                }
            }
            return side;
        }

        public static bool Contains(IGeometry g, IGeometry other) => Test(g, other, (a, b) => a.Contains(b));
        public static bool Crosses(IGeometry g, IGeometry other) => Test(g, other, (a, b) => a.Crosses(b));
        public static bool Overlaps(IGeometry g, IGeometry other) => Test(g, other, (a, b) => a.Overlaps(b));

        private static bool Test(IGeometry g, IGeometry other, Func<NtsGeometry, NtsGeometry, bool> predicate)
        {
            NtsGeometry a = Nts(g), b = Nts(other);
            return !a.IsEmpty && !b.IsEmpty && predicate(a, b);
        }

        public static void Rotate(IGeometry g, IPoint origin, double angle)
        {
            var rotation = AffineTransformation.RotationInstance(angle, origin.X, origin.Y);
            ((INtsGeometry)g).SetNts(rotation.Transform(Nts(g)));
        }

        /// <summary>外环上的所有点（面）或所有顶点（线）</summary>
        public static Coordinate[] Vertices(NtsGeometry g)
        {
            var list = new List<Coordinate>();
            for (int i = 0; i < g.NumGeometries; i++)
            {
                NtsGeometry part = g.GetGeometryN(i);
                list.AddRange(part is NtsPolygon polygon ? polygon.ExteriorRing.Coordinates : part.Coordinates);
            }
            return list.ToArray();
        }

        public static IPoint Point(Coordinate c) => new PointClass { X = c.X, Y = c.Y };
    }

    public class PointClass : IPoint, ITopologicalOperator, IRelationalOperator, ITransform2D, INtsGeometry
    {
        public double X { get; set; } = double.NaN;
        public double Y { get; set; } = double.NaN;
        public bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        public IEnvelope Envelope => GeoOps.Envelope(this);
        NtsGeometry INtsGeometry.ToNts() => IsEmpty ? GeoOps.Factory.CreatePoint() : GeoOps.Factory.CreatePoint(new Coordinate(X, Y));
        void INtsGeometry.SetNts(NtsGeometry g) { X = g.IsEmpty ? double.NaN : g.Coordinate.X; Y = g.IsEmpty ? double.NaN : g.Coordinate.Y; }
        public IGeometry Buffer(double distance) => GeoOps.Buffer(this, distance);
        public void Simplify() { }
        public IGeometry ConvexHull() => GeoOps.ConvexHull(this);
        public void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom) => GeoOps.Cut(this, cutter, out leftGeom, out rightGeom);
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => GeoOps.Intersect(this, other, resultDimension);
        public bool Contains(IGeometry other) => GeoOps.Contains(this, other);
        public bool Crosses(IGeometry other) => GeoOps.Crosses(this, other);
        public bool Overlaps(IGeometry other) => GeoOps.Overlaps(this, other);
        public void Rotate(IPoint origin, double rotationAngle) => GeoOps.Rotate(this, origin, rotationAngle);
    }

    /// <summary>折线：由一段或多段组成，FromPoint 是首段起点，ToPoint 是末段终点</summary>
    public class PolylineClass : IPolyline, IPointCollection, ITopologicalOperator, IRelationalOperator, ITransform2D, INtsGeometry
    {
        private List<List<Coordinate>> m_parts = new List<List<Coordinate>>();

        public PolylineClass() { }
        internal PolylineClass(NtsGeometry g) { ((INtsGeometry)this).SetNts(g); }

        NtsGeometry INtsGeometry.ToNts()
        {
            var lines = m_parts.Where(p => p.Count > 0)
                .Select(p => GeoOps.Factory.CreateLineString((p.Count == 1 ? new[] { p[0], p[0] } : p.ToArray()).Select(c => c.Copy()).ToArray())).ToArray();
            if (lines.Length == 0) return GeoOps.Factory.CreateLineString();
            return lines.Length == 1 ? (NtsGeometry)lines[0] : GeoOps.Factory.CreateMultiLineString(lines);
        }

        void INtsGeometry.SetNts(NtsGeometry g)
        {
            m_parts = new List<List<Coordinate>>();
            for (int i = 0; i < g.NumGeometries; i++)
                if (g.GetGeometryN(i) is NtsLineString line && !line.IsEmpty) m_parts.Add(line.Coordinates.Select(c => new Coordinate(c.X, c.Y)).ToList());
        }

        public IPoint FromPoint
        {
            get { return m_parts.Count == 0 ? new PointClass() : GeoOps.Point(m_parts[0][0]); }
            set { SetEnd(value, true); }
        }

        public IPoint ToPoint
        {
            get { return m_parts.Count == 0 ? new PointClass() : GeoOps.Point(m_parts[m_parts.Count - 1].Last()); }
            set { SetEnd(value, false); }
        }

        private void SetEnd(IPoint point, bool start)
        {
            var c = new Coordinate(point.X, point.Y);
            if (m_parts.Count == 0) { m_parts.Add(new List<Coordinate> { c, c.Copy() }); return; }
            List<Coordinate> part = start ? m_parts[0] : m_parts[m_parts.Count - 1];
            part[start ? 0 : part.Count - 1] = c;
        }

        public int PointCount => m_parts.Sum(p => p.Count);
        public IPoint get_Point(int index) => GeoOps.Point(m_parts.SelectMany(p => p).ElementAt(index));
        /// <summary>
        /// The before and after arguments are ignored and the point is always appended to the last
        /// part, whereas ArcObjects inserts it at the position they name.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            if (m_parts.Count == 0) m_parts.Add(new List<Coordinate>());
            m_parts[m_parts.Count - 1].Add(new Coordinate(inPoint.X, inPoint.Y));
        }
        public void UpdatePoint(int index, IPoint inPoint)
        {
            foreach (List<Coordinate> part in m_parts)
            {
                if (index < part.Count) { part[index] = new Coordinate(inPoint.X, inPoint.Y); return; }
                index -= part.Count;
            }
        }

        public bool IsEmpty => m_parts.Count == 0;
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPolyline;
        public IEnvelope Envelope => GeoOps.Envelope(this);
        public IGeometry Buffer(double distance) => GeoOps.Buffer(this, distance);
        /// <summary>
        /// GeoOps.Simplify only repairs invalid surfaces, so this leaves a polyline unchanged,
        /// whereas ArcObjects simplifies polylines as well.
        /// </summary>
        public void Simplify() => GeoOps.Simplify(this);
        public IGeometry ConvexHull() => GeoOps.ConvexHull(this);
        /// <summary>
        /// Cut treats its target as an area, so a polyline yields two polygons here rather than the
        /// polyline pieces ArcObjects returns.
        /// </summary>
        public void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom) => GeoOps.Cut(this, cutter, out leftGeom, out rightGeom);
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => GeoOps.Intersect(this, other, resultDimension);
        public bool Contains(IGeometry other) => GeoOps.Contains(this, other);
        public bool Crosses(IGeometry other) => GeoOps.Crosses(this, other);
        public bool Overlaps(IGeometry other) => GeoOps.Overlaps(this, other);
        public void Rotate(IPoint origin, double rotationAngle) => GeoOps.Rotate(this, origin, rotationAngle);
    }

    /// <summary>面：一个或多个多边形；新建的面按 AddPoint 的顺序组成外环</summary>
    public class PolygonClass : IPolygon, IArea, IPointCollection, ISegmentCollection, ITopologicalOperator, IRelationalOperator, ITransform2D, INtsGeometry
    {
        private NtsGeometry m_geometry = GeoOps.Factory.CreatePolygon();
        private List<Coordinate> m_ring;

        public PolygonClass() { }
        internal PolygonClass(NtsGeometry g) { m_geometry = g; }

        NtsGeometry INtsGeometry.ToNts()
        {
            if (m_ring == null) return m_geometry;
            if (m_ring.Count < 3) return GeoOps.Factory.CreatePolygon();
            var ring = new List<Coordinate>(m_ring);
            if (!ring[0].Equals2D(ring[ring.Count - 1])) ring.Add(ring[0].Copy());
            return GeoOps.Factory.CreatePolygon(ring.ToArray());
        }

        void INtsGeometry.SetNts(NtsGeometry g) { m_geometry = g; m_ring = null; }

        private NtsGeometry Nts => ((INtsGeometry)this).ToNts();

        public double Area => Nts.Area;
        public IPoint Centroid => Nts.IsEmpty ? new PointClass() : GeoOps.Point(Nts.Centroid.Coordinate);

        /// <summary>
        /// Counts only exterior-ring vertices, since GeoOps.Vertices skips holes, whereas
        /// ArcObjects counts the points of every ring.
        /// </summary>
        public int PointCount => m_ring != null ? m_ring.Count : GeoOps.Vertices(m_geometry).Length;
        public IPoint get_Point(int index) => GeoOps.Point(m_ring != null ? m_ring[index] : GeoOps.Vertices(m_geometry)[index]);
        /// <summary>
        /// As with polylines, before and after are ignored and the point is always appended, unlike
        /// ArcObjects.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            if (m_ring == null) m_ring = GeoOps.Vertices(m_geometry).ToList();
            m_ring.Add(new Coordinate(inPoint.X, inPoint.Y));
        }
        public void UpdatePoint(int index, IPoint inPoint)
        {
            Coordinate[] vertices = GeoOps.Vertices(Nts);
            var target = vertices[index].Copy();
            // 闭合点与起点是同一个顶点，一起移动
            NtsGeometry moved = Nts.Copy();
            foreach (Coordinate c in moved.Coordinates.Where(c => c.Equals2D(target)))
            {
                c.X = inPoint.X;
                c.Y = inPoint.Y;
            }
            moved.GeometryChanged();
            ((INtsGeometry)this).SetNts(moved);
        }

        /// <summary>
        /// Holes are left out here too, so segments of interior rings are neither counted nor
        /// reachable through get_Segment, unlike ArcObjects.
        /// </summary>
        public int SegmentCount => Math.Max(0, GeoOps.Vertices(Nts).Length - Nts.NumGeometries);
        public ISegment get_Segment(int index)
        {
            for (int i = 0; i < Nts.NumGeometries; i++)
            {
                Coordinate[] ring = GeoOps.Vertices(Nts.GetGeometryN(i));
                if (index < ring.Length - 1) return new LineClass { FromPoint = GeoOps.Point(ring[index]), ToPoint = GeoOps.Point(ring[index + 1]) };
                index -= ring.Length - 1;
            }
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        public void SetRectangle(IEnvelope inEnvelope) => ((INtsGeometry)this).SetNts(GeoOps.Nts(inEnvelope));

        public bool IsEmpty => Nts.IsEmpty;
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPolygon;
        public IEnvelope Envelope => GeoOps.Envelope(this);
        public IGeometry Buffer(double distance) => GeoOps.Buffer(this, distance);
        public void Simplify() => GeoOps.Simplify(this);
        public IGeometry ConvexHull() => GeoOps.ConvexHull(this);
        public void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom) => GeoOps.Cut(this, cutter, out leftGeom, out rightGeom);
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => GeoOps.Intersect(this, other, resultDimension);
        public bool Contains(IGeometry other) => GeoOps.Contains(this, other);
        public bool Crosses(IGeometry other) => GeoOps.Crosses(this, other);
        public bool Overlaps(IGeometry other) => GeoOps.Overlaps(this, other);
        public void Rotate(IPoint origin, double rotationAngle) => GeoOps.Rotate(this, origin, rotationAngle);
    }

    /// <summary>外接矩形；参与空间运算时作为它的矩形面</summary>
    internal class EnvelopeClass : IEnvelope, IArea, ITopologicalOperator, IRelationalOperator, INtsGeometry
    {
        private NtsEnvelope m_envelope;

        public EnvelopeClass(NtsEnvelope envelope) { m_envelope = envelope.Copy(); }

        NtsGeometry INtsGeometry.ToNts() => GeoOps.Factory.ToGeometry(m_envelope);
        void INtsGeometry.SetNts(NtsGeometry g) { m_envelope = g.EnvelopeInternal.Copy(); }

        public double XMin => m_envelope.IsNull ? 0 : m_envelope.MinX;
        public double XMax => m_envelope.IsNull ? 0 : m_envelope.MaxX;
        public double YMin => m_envelope.IsNull ? 0 : m_envelope.MinY;
        public double YMax => m_envelope.IsNull ? 0 : m_envelope.MaxY;
        public double Width => m_envelope.Width;
        public double Height => m_envelope.Height;

        public void Expand(double dx, double dy, bool asRatio)
        {
            if (m_envelope.IsNull) return;
            if (asRatio)
            {
                Coordinate c = m_envelope.Centre;
                double w = Width * dx / 2, h = Height * dy / 2;
                m_envelope = new NtsEnvelope(c.X - w, c.X + w, c.Y - h, c.Y + h);
            }
            else
            {
                m_envelope = new NtsEnvelope(XMin - dx, XMax + dx, YMin - dy, YMax + dy);
            }
        }

        public double Area => m_envelope.Area;
        public IPoint Centroid => m_envelope.IsNull ? new PointClass() : GeoOps.Point(m_envelope.Centre);
        public bool IsEmpty => m_envelope.IsNull;
        /// <summary>
        /// An envelope reports the polygon type here, whereas ArcObjects reports the envelope
        /// geometry type.
        /// </summary>
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPolygon;
        public IEnvelope Envelope => new EnvelopeClass(m_envelope);
        public IGeometry Buffer(double distance) => GeoOps.Buffer(this, distance);
        public void Simplify() { }
        public IGeometry ConvexHull() => GeoOps.ConvexHull(this);
        public void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom) => GeoOps.Cut(this, cutter, out leftGeom, out rightGeom);
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => GeoOps.Intersect(this, other, resultDimension);
        public bool Contains(IGeometry other) => GeoOps.Contains(this, other);
        public bool Crosses(IGeometry other) => GeoOps.Crosses(this, other);
        public bool Overlaps(IGeometry other) => GeoOps.Overlaps(this, other);
    }

    /// <summary>两点线段，Angle 为弧度</summary>
    public class LineClass : ILine
    {
        public IPoint FromPoint { get; set; } = new PointClass();
        public IPoint ToPoint { get; set; } = new PointClass();
        public double Angle => Math.Atan2(ToPoint.Y - FromPoint.Y, ToPoint.X - FromPoint.X);
    }
}
