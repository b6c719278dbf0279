// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：DataSourcesFile 与 DataSourcesRaster。
// shapefile 工作空间就是一个文件夹；影像用 System.Drawing 读取，范围来自旁边的世界文件。
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new ShapefileWorkspace(fileName);
    }

    /// <summary>shapefile 工作空间；编辑会话的调用不做额外处理，每次 Store 已写入文件</summary>
    internal class ShapefileWorkspace : IWorkspace, IFeatureWorkspace, IWorkspaceEdit
    {
        internal readonly string m_folder;

        public ShapefileWorkspace(string folder) { m_folder = folder; }

        public esriWorkspaceType Type => esriWorkspaceType.esriFileSystemWorkspace;

        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            var all = (FieldsClass)fields;
            FieldClass shapeField = all.m_fields.FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry);
            var geometryDef = shapeField?.GeometryDef as GeometryDefClass;
            esriGeometryType shapeType = geometryDef?.GeometryType ?? esriGeometryType.esriGeometryPolygon;
            return ShapefileFeatureClass.Create(Path.Combine(m_folder, ShapefileName(name)), this, shapeType, all.m_fields);
        }

        internal IFeatureClass OpenFeatureClass(string name) => ShapefileFeatureClass.Open(Path.Combine(m_folder, ShapefileName(name)), this);

        private static string ShapefileName(string name) => name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? name : name + ".shp";

        /// <summary>
        /// These edit-session calls do nothing, and every Store already writes the shapefile, so
        /// StopEditing(false) discards nothing here, whereas in ArcObjects it throws away the
        /// session's edits.
        /// </summary>
        public void StartEditing(bool withUndoRedo) { }
        public void StartEditOperation() { }
        public void StopEditOperation() { }
        public void StopEditing(bool saveEdits) { }
    }
}

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspace { IRasterDataset OpenRasterDataset(string name); }
    public interface IRasterPyramid3 { }

    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new RasterWorkspace(fileName);
    }

    internal class RasterWorkspace : IWorkspace, IRasterWorkspace
    {
        private readonly string m_folder;

        public RasterWorkspace(string folder) { m_folder = folder; }

        public esriWorkspaceType Type => esriWorkspaceType.esriFileSystemWorkspace;

        public IRasterDataset OpenRasterDataset(string name) => new RasterDataset(Path.Combine(m_folder, name));
    }

    /// <summary>一幅影像：文件路径、像素大小与地图范围</summary>
    internal class RasterDataset : IRasterDataset
    {
        internal readonly string m_path;
        internal readonly Image m_image;
        internal readonly IEnvelope m_extent;

        public RasterDataset(string path)
        {
            m_path = Path.GetFullPath(path);
            m_image = Image.FromFile(m_path);
            m_extent = ReadExtent(m_path, m_image.Width, m_image.Height);
        }

        /// <summary>
        /// 世界文件为 &lt;名称&gt;.&lt;扩展名首尾字母&gt;w 或 .wld，六行依次为 A D B E C F，
        /// C、F 是左上角像素的中心。没有世界文件时范围为 0..宽、0..高。
        /// </summary>
        internal static IEnvelope ReadExtent(string path, int width, int height)
        {
            string ext = Path.GetExtension(path).TrimStart('.');
            string[] candidates =
            {
                ext.Length >= 2 ? Path.ChangeExtension(path, "" + ext[0] + ext[ext.Length - 1] + "w") : null,
                Path.ChangeExtension(path, "wld"),
            };
            string worldFile = candidates.FirstOrDefault(f => f != null && File.Exists(f));
            double a = 1, e = -1, c = 0.5, f0 = height - 0.5;
            if (worldFile != null)
            {
                double[] v = File.ReadAllLines(worldFile).Where(l => l.Trim().Length > 0)
                    .Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
                a = v[0]; e = v[3]; c = v[4]; f0 = v[5];
            }
            double xMin = c - a / 2, yMax = f0 - e / 2;
            return new EnvelopeClass(new NetTopologySuite.Geometries.Envelope(xMin, xMin + a * width, yMax + e * height, yMax));
        }
    }
}
