// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：ESRI.ArcGIS.Geodatabase。
// 要素类由 NetTopologySuite.IO.Esri.Shapefile 读写真实的 shapefile。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using EsriShapeType = NetTopologySuite.IO.Esri.ShapeType;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType { esriFieldTypeDouble = 3, esriFieldTypeString = 4, esriFieldTypeOID = 6, esriFieldTypeGeometry = 7, esriFieldTypeBlob = 8 }
    public enum esriFeatureType { esriFTSimple = 1 }
    public enum esriWorkspaceType { esriFileSystemWorkspace = 0, esriRemoteDatabaseWorkspace = 2 }
    public enum esriSpatialRelEnum { esriSpatialRelIntersects = 1, esriSpatialRelCrosses = 6 }

    public interface IFeature
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        IEnvelope Extent { get; }
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        void Store();
        void Delete();
    }
    public interface IFeatureClass
    {
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeatureCursor Update(IQueryFilter filter, bool recycling);
        IFeature CreateFeature();
        IFields Fields { get; }
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        string AliasName { get; }
    }
    public interface ICursor { }
    public interface IFeatureCursor : ICursor
    {
        IFeature NextFeature();
        void DeleteFeature();
    }
    public interface IFields
    {
        int FindField(string name);
        int FieldCount { get; }
        IField get_Field(int index);
    }
    public interface IFieldsEdit { void AddField(IField field); }
    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
    }
    public interface IFieldEdit
    {
        string Name { set; }
        esriFieldType Type { set; }
        string Name_2 { set; }
        esriFieldType Type_2 { set; }
        int Length_2 { set; }
        string AliasName_2 { set; }
        IGeometryDef GeometryDef_2 { set; }
    }
    public interface IGeometryDef { }
    public interface IGeometryDefEdit
    {
        esriGeometryType GeometryType_2 { set; }
        ISpatialReference SpatialReference_2 { set; }
    }
    public interface IClass { void AddField(IField field); }
    public interface IFeatureClassWrite { void WriteFeature(IFeature feature); }
    public interface IDataset { IWorkspace Workspace { get; } }
    public interface IGeoDataset { ISpatialReference SpatialReference { get; } }
    public interface ITable { }
    public interface IWorkspace { esriWorkspaceType Type { get; } }
    public interface IWorkspaceFactory { IWorkspace OpenFromFile(string fileName, int hWnd); }
    public interface IFeatureWorkspace
    {
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }
    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StartEditOperation();
        void StopEditOperation();
        void StopEditing(bool saveEdits);
    }
    public interface IQueryFilter { string WhereClause { get; set; } }
    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }
    public interface ISelectionSet { void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor); }
    public interface IFeatureClassName
    {
        esriGeometryType ShapeType { set; }
        string ShapeFieldName { set; }
        esriFeatureType FeatureType { set; }
    }
    public interface IDatasetName
    {
        string Name { set; }
        IWorkspaceName WorkspaceName { set; }
    }
    public interface IWorkspaceName
    {
        string WorkspaceFactoryProgID { set; }
        string PathName { set; }
    }
    public interface IRasterDataset { }

    public class FieldClass : IField, IFieldEdit
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public int Length { get; set; } = 50;
        public IGeometryDef GeometryDef { get; set; }
        public string Name_2 { set { Name = value; } }
        public esriFieldType Type_2 { set { Type = value; } }
        public int Length_2 { set { Length = value; } }
        /// <summary>
        /// The alias is dropped here, whereas ArcObjects keeps it as the field's alias name.
        /// </summary>
        public string AliasName_2 { set { } }
        public IGeometryDef GeometryDef_2 { set { GeometryDef = value; } }
    }

    public class FieldsClass : IFields, IFieldsEdit
    {
        internal readonly List<FieldClass> m_fields = new List<FieldClass>();
        public int FieldCount => m_fields.Count;
        public IField get_Field(int index) => m_fields[index];
        public int FindField(string name) => m_fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        public void AddField(IField field) => m_fields.Add((FieldClass)field);
    }

    public class GeometryDefClass : IGeometryDef, IGeometryDefEdit
    {
        public esriGeometryType GeometryType { get; set; }
        public esriGeometryType GeometryType_2 { set { GeometryType = value; } }
        /// <summary>
        /// The spatial reference is ignored here, whereas ArcObjects stores it on the geometry
        /// definition.
        /// </summary>
        public ISpatialReference SpatialReference_2 { set { } }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    public class SpatialFilterClass : ISpatialFilter
    {
        public string WhereClause { get; set; }
        public IGeometry Geometry { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; } = esriSpatialRelEnum.esriSpatialRelIntersects;
    }

    public class FeatureClassNameClass : IFeatureClassName, IDatasetName
    {
        public esriGeometryType ShapeType { get; set; }
        public string ShapeFieldName { get; set; }
        public esriFeatureType FeatureType { get; set; }
        public string Name { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
    }

    public class WorkspaceNameClass : IWorkspaceName
    {
        public string WorkspaceFactoryProgID { get; set; }
        public string PathName { get; set; }
    }

    /// <summary>查询条件：空的 WhereClause 选中全部；空间过滤按相交或穿越判断</summary>
    internal static class Filters
    {
        public static bool Matches(IQueryFilter filter, IFeature feature)
        {
            var spatial = filter as ISpatialFilter;
            // Only the spatial part is tested: WhereClause is never applied, so a filter with only
            // a where clause matches every row, unlike ArcObjects, which evaluates it.
            if (spatial?.Geometry == null) return true;
            if (feature.Shape == null || feature.Shape.IsEmpty) return false;
            NtsGeometry a = GeoOps.Nts(feature.Shape), b = GeoOps.Nts(spatial.Geometry);
            return spatial.SpatialRel == esriSpatialRelEnum.esriSpatialRelCrosses ? a.Crosses(b) : a.Intersects(b);
        }
    }

    /// <summary>要素游标：遍历开始时的行快照，DeleteFeature 删除当前行</summary>
    internal class FeatureCursor : IFeatureCursor
    {
        private readonly List<FeatureRow> m_rows;
        private int m_index = -1;

        public FeatureCursor(IEnumerable<FeatureRow> rows)
        {
            m_rows = rows.ToList();
        }

        public IFeature NextFeature()
        {
            // 已被删除的行跳过
            do m_index++; while (m_index < m_rows.Count && m_rows[m_index].m_deleted);
            return m_index < m_rows.Count ? m_rows[m_index] : null;
        }

        public void DeleteFeature()
        {
            if (m_index >= 0 && m_index < m_rows.Count) m_rows[m_index].Delete();
        }
    }

    /// <summary>要素类中的一行：值立即生效，Store 时把整个要素类写回文件</summary>
    internal class FeatureRow : IFeature
    {
        internal readonly ShapefileFeatureClass m_class;
        internal IGeometry m_shape;
        internal readonly List<object> m_values;
        internal bool m_deleted;

        public FeatureRow(ShapefileFeatureClass featureClass, IGeometry shape, IEnumerable<object> values)
        {
            m_class = featureClass;
            m_shape = shape;
            m_values = values.ToList();
        }

        public IGeometry Shape
        {
            get { return m_shape; }
            set { m_shape = value == null ? null : GeoOps.Wrap(GeoOps.Nts(value).Copy()); }
        }

        public IGeometry ShapeCopy => m_shape == null ? null : GeoOps.Wrap(GeoOps.Nts(m_shape).Copy());
        public IEnvelope Extent => m_shape == null ? GeoOps.Envelope(new PointClass()) : m_shape.Envelope;
        public IFields Fields => m_class.m_fields;

        public object get_Value(int index)
        {
            // FID is the row's current position returned as a double, whereas ArcObjects returns
            // the object ID as an integer.
            if (index == 0) return (double)m_class.m_rows.IndexOf(this);
            return index == 1 ? m_shape : m_values[index - 2];
        }

        public void set_Value(int index, object value)
        {
            if (index == 1) { Shape = (IGeometry)value; return; }
            if (index < 2) return;
            m_values[index - 2] = ShapefileFeatureClass.Convert(m_class.m_fields.m_fields[index].Type, value);
        }

        public void Store() => m_class.Save();
        public void Delete()
        {
            m_deleted = true;
            m_class.m_rows.Remove(this);
            m_class.Save();
        }
    }

    /// <summary>
    /// shapefile 要素类：第 0 个字段是 FID，第 1 个是 Shape，其后是 DBF 的各列。
    /// 每个文件只打开一次，同一路径总是同一个对象。
    /// </summary>
    internal class ShapefileFeatureClass : IFeatureClass, IDataset, IGeoDataset, IClass, IFeatureClassWrite, ITable
    {
        private static readonly Dictionary<string, ShapefileFeatureClass> s_opened = new Dictionary<string, ShapefileFeatureClass>();

        internal readonly string m_path;
        internal readonly IWorkspace m_workspace;
        internal readonly FieldsClass m_fields = new FieldsClass();
        internal List<FeatureRow> m_rows = new List<FeatureRow>();
        private esriGeometryType m_shapeType;

        private ShapefileFeatureClass(string path, IWorkspace workspace)
        {
            m_path = path;
            m_workspace = workspace;
            m_fields.AddField(new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeOID });
            m_fields.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry });
        }

        internal static string Key(string path) => Path.GetFullPath(path);

        /// <summary>新建（或覆盖）一个 shapefile</summary>
        public static ShapefileFeatureClass Create(string path, IWorkspace workspace, esriGeometryType shapeType, IEnumerable<IField> fields)
        {
            var featureClass = new ShapefileFeatureClass(Key(path), workspace) { m_shapeType = shapeType };
            foreach (FieldClass field in fields.Cast<FieldClass>().Where(f => f.Type != esriFieldType.esriFieldTypeGeometry && f.Type != esriFieldType.esriFieldTypeOID))
                featureClass.m_fields.AddField(new FieldClass { Name = field.Name, Type = field.Type, Length = field.Length });
            featureClass.Save();
            s_opened[featureClass.m_path] = featureClass;
            return featureClass;
        }

        /// <summary>打开已有的 shapefile</summary>
        public static ShapefileFeatureClass Open(string path, IWorkspace workspace)
        {
            string key = Key(path);
            if (s_opened.TryGetValue(key, out ShapefileFeatureClass opened) && File.Exists(key)) return opened;
            var featureClass = new ShapefileFeatureClass(key, workspace);
            using (ShapefileReader reader = Shapefile.OpenRead(key, new ShapefileReaderOptions { Encoding = Encoding.UTF8 }))
            {
                switch (reader.ShapeType)
                {
                    case EsriShapeType.Point: case EsriShapeType.PointM: case EsriShapeType.PointZM: featureClass.m_shapeType = esriGeometryType.esriGeometryPoint; break;
                    case EsriShapeType.PolyLine: case EsriShapeType.PolyLineM: case EsriShapeType.PolyLineZM: featureClass.m_shapeType = esriGeometryType.esriGeometryPolyline; break;
                    default: featureClass.m_shapeType = esriGeometryType.esriGeometryPolygon; break;
                }
                foreach (DbfField field in reader.Fields)
                {
                    // Every DBF column becomes either double or string, so date or logical columns
                    // are read as text, whereas ArcObjects gives them their own field types.
                    bool numeric = field is DbfNumericField || field is DbfFloatField;
                    featureClass.m_fields.AddField(new FieldClass
                    {
                        Name = field.Name,
                        Type = numeric ? esriFieldType.esriFieldTypeDouble : esriFieldType.esriFieldTypeString,
                        Length = field.Length,
                    });
                }
                while (reader.Read(out bool deleted))
                {
                    if (deleted) continue;
                    var values = new object[reader.Fields.Count];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = Convert(featureClass.m_fields.m_fields[i + 2].Type, reader.Fields[i].Value);
                    NtsGeometry geometry = reader.Geometry;
                    featureClass.m_rows.Add(new FeatureRow(featureClass, geometry == null || geometry.IsEmpty ? featureClass.EmptyShape() : GeoOps.Wrap(geometry), values));
                }
            }
            s_opened[key] = featureClass;
            return featureClass;
        }

        /// <summary>数值列一律为 double，空值读作 0；其余为字符串</summary>
        internal static object Convert(esriFieldType type, object value)
        {
            if (type == esriFieldType.esriFieldTypeDouble)
            {
                if (value == null || value is DBNull) return 0.0;
                if (value is string s) return s.Trim().Length == 0 ? 0.0 : double.Parse(s, CultureInfo.InvariantCulture);
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            return value == null || value is DBNull ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>把整个要素类写回 shapefile</summary>
        internal void Save()
        {
            var dbfFields = new List<DbfField>();
            foreach (FieldClass field in m_fields.m_fields.Skip(2))
            {
                if (field.Type == esriFieldType.esriFieldTypeDouble) dbfFields.Add(new DbfNumericDoubleField(field.Name));
                else dbfFields.Add(new DbfCharacterField(field.Name, Math.Min(254, Math.Max(1, field.Length))));
            }
            EsriShapeType shapeType = m_shapeType == esriGeometryType.esriGeometryPoint ? EsriShapeType.Point
                : m_shapeType == esriGeometryType.esriGeometryPolyline ? EsriShapeType.PolyLine : EsriShapeType.Polygon;
            var options = new ShapefileWriterOptions(shapeType, dbfFields.ToArray()) { Encoding = Encoding.UTF8 };
            using (ShapefileWriter writer = Shapefile.OpenWrite(m_path, options))
            {
                foreach (FeatureRow row in m_rows)
                {
                    writer.Geometry = row.m_shape == null || row.m_shape.IsEmpty ? Empty(shapeType) : GeoOps.Nts(row.m_shape);
                    for (int i = 0; i < dbfFields.Count; i++) dbfFields[i].Value = row.m_values[i];
                    writer.Write();
                }
            }
        }

        /// <summary>与要素类几何类型相同的空几何</summary>
        internal IGeometry EmptyShape()
        {
            if (m_shapeType == esriGeometryType.esriGeometryPoint) return new PointClass();
            return m_shapeType == esriGeometryType.esriGeometryPolyline ? (IGeometry)new PolylineClass() : new PolygonClass();
        }

        // 空形状按对应类型的空几何写出
        private static NtsGeometry Empty(EsriShapeType shapeType)
        {
            if (shapeType == EsriShapeType.Point) return GeoOps.Factory.CreatePoint();
            return shapeType == EsriShapeType.PolyLine ? (NtsGeometry)GeoOps.Factory.CreateMultiLineString() : GeoOps.Factory.CreateMultiPolygon();
        }

        public IFeatureCursor Search(IQueryFilter filter, bool recycling) => new FeatureCursor(m_rows.Where(r => Filters.Matches(filter, r)));
        /// <summary>
        /// The update cursor is a plain search cursor here: set_Value and Store act on the rows
        /// directly, and the recycling flag is ignored, whereas ArcObjects reuses one feature
        /// object when recycling is true.
        /// </summary>
        public IFeatureCursor Update(IQueryFilter filter, bool recycling) => Search(filter, recycling);

        public IFeature CreateFeature()
        {
            object[] values = m_fields.m_fields.Skip(2).Select(f => Convert(f.Type, null)).ToArray();
            var row = new FeatureRow(this, EmptyShape(), values);
            m_rows.Add(row);
            return row;
        }

        public IFields Fields => m_fields;
        public esriGeometryType ShapeType => m_shapeType;
        public string ShapeFieldName => "Shape";
        public string AliasName => Path.GetFileNameWithoutExtension(m_path);
        public IWorkspace Workspace => m_workspace;
        /// <summary>
        /// Always null here, whereas ArcObjects returns a spatial reference object for the dataset.
        /// </summary>
        public ISpatialReference SpatialReference => null;

        public void AddField(IField field)
        {
            var source = (FieldClass)field;
            m_fields.AddField(new FieldClass { Name = source.Name, Type = source.Type, Length = source.Length });
            object value = Convert(source.Type, null);
            foreach (FeatureRow row in m_rows) row.m_values.Add(value);
            Save();
        }

        public void WriteFeature(IFeature feature)
        {
            if (!m_rows.Contains(feature)) m_rows.Add((FeatureRow)feature);
            Save();
        }

        /// <summary>行的副本，供编辑会话撤销</summary>
        internal List<FeatureRow> Snapshot() => m_rows.Select(r => new FeatureRow(this, r.ShapeCopy, r.m_values)).ToList();

        internal void Restore(List<FeatureRow> rows)
        {
            m_rows = rows;
            Save();
        }
    }
}
