// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：ESRI.ArcGIS.Carto。
// 地图只是图层列表、选择集与图形元素；地图文档是每行一个图层（数据源、名称）的文本文件。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase { esriViewGraphics = 8 }
    public enum esriSelectionResultEnum { esriSelectionResultNew = 0 }

    public interface ILayer { string Name { get; set; } }
    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
    }
    public interface IRasterLayer : ILayer
    {
        IEnvelope VisibleExtent { get; }
        void CreateFromDataset(IRasterDataset rasterDataset);
    }
    public interface IFeatureSelection
    {
        void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne);
        ISelectionSet SelectionSet { get; }
    }
    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
        void ClearSelection();
        void SelectFeature(ILayer layer, IFeature feature);
    }
    public interface IActiveView
    {
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
        IScreenDisplay ScreenDisplay { get; }
    }
    public interface IGraphicsContainer { void AddElement(IElement element, int zorder); }
    public interface IElement { IGeometry Geometry { get; set; } }
    public interface IFillShapeElement { IFillSymbol Symbol { set; } }
    public interface IBasicMap { }
    public interface IMxdContents { }
    public interface IMapDocument
    {
        void Open(string sDocument, string bsPassword);
        bool get_IsReadOnly(string sDocument);
        void ReplaceContents(IMxdContents pObject);
        void Save(bool bUseRelativePaths, bool bCreateThumnbail);
        void Close();
        bool UsesRelativePaths { get; }
    }
    public interface IBasicGeoprocessor
    {
        ISpatialReference SpatialReference { set; }
        IFeatureClass Clip(ITable inputTable, bool useSelectedInput, ITable clipTable, bool useSelectedClip, double clusterTolerance, IFeatureClassName outputName);
    }

    /// <summary>地图：图层从上到下排列，第 0 个在最上面</summary>
    public class MapClass : IMap, IActiveView, IGraphicsContainer, IMxdContents, IBasicMap
    {
        internal readonly List<ILayer> m_layers = new List<ILayer>();
        internal readonly List<IElement> m_elements = new List<IElement>();

        /// <summary>图层或显示内容改变时通知地图控件与目录控件</summary>
        internal event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        internal void InsertLayer(ILayer layer)
        {
            m_layers.Insert(0, layer);
            OnChanged();
        }

        public int LayerCount => m_layers.Count;
        public ILayer get_Layer(int index) => m_layers[index];

        public void ClearSelection()
        {
            foreach (FeatureLayerClass layer in m_layers.OfType<FeatureLayerClass>()) layer.m_selection.Clear();
            OnChanged();
        }

        public void SelectFeature(ILayer layer, IFeature feature)
        {
            if (feature == null || !(layer is FeatureLayerClass featureLayer)) return;
            if (!featureLayer.m_selection.Contains(feature)) featureLayer.m_selection.Add(feature);
            OnChanged();
        }

        public void Refresh() => OnChanged();
        /// <summary>
        /// In this stub the phase, data and envelope are ignored and the whole map is redrawn,
        /// whereas ArcObjects redraws only the given phase and area.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) => OnChanged();
        public IScreenDisplay ScreenDisplay { get; } = new ScreenDisplayClass();
        /// <summary>
        /// In this stub zorder is ignored and the element is always appended, whereas ArcObjects
        /// places it at the requested z-order.
        /// </summary>
        public void AddElement(IElement element, int zorder) => m_elements.Add(element);
    }

    /// <summary>矢量图层，自带选择集</summary>
    public class FeatureLayerClass : IFeatureLayer, IFeatureSelection, ISelectionSet
    {
        internal readonly List<IFeature> m_selection = new List<IFeature>();

        public string Name { get; set; } = "";
        public IFeatureClass FeatureClass { get; set; }
        public IFeatureCursor Search(IQueryFilter queryFilter, bool recycling) => FeatureClass.Search(queryFilter, recycling);

        /// <summary>
        /// The method argument is ignored here and the selection is always replaced. This matches
        /// what esriSelectionResultNew does in ArcObjects, where other values add to or subtract
        /// from the selection.
        /// </summary>
        public void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne)
        {
            m_selection.Clear();
            IFeatureCursor cursor = FeatureClass.Search(filter, false);
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
            {
                m_selection.Add(feature);
                if (justOne) break;
            }
        }

        public ISelectionSet SelectionSet => this;

        void ISelectionSet.Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor)
        {
            m_selection.RemoveAll(f => ((FeatureRow)f).m_deleted);
            cursor = new FeatureCursor(m_selection.Cast<FeatureRow>().Where(f => Filters.Matches(queryFilter, f)));
        }
    }

    /// <summary>影像图层：名称为文件名，可见范围为影像范围</summary>
    public class RasterLayerClass : IRasterLayer
    {
        internal RasterDataset m_dataset;

        public string Name { get; set; } = "";
        public IEnvelope VisibleExtent => m_dataset != null ? m_dataset.m_extent.Envelope : new PointClass().Envelope;

        public void CreateFromDataset(IRasterDataset rasterDataset)
        {
            m_dataset = (RasterDataset)rasterDataset;
            Name = Path.GetFileName(m_dataset.m_path);
        }

        /// <summary>由影像文件建立图层</summary>
        internal static RasterLayerClass FromFile(string path)
        {
            var raster = new RasterLayerClass();
            var workspace = (IRasterWorkspace)new RasterWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(path), 0);
            raster.CreateFromDataset(workspace.OpenRasterDataset(Path.GetFileName(path)));
            return raster;
        }
    }

    public class RasterLayer : RasterLayerClass { }

    public class PolygonElementClass : IElement, IFillShapeElement
    {
        public IGeometry Geometry { get; set; }
        public IFillSymbol Symbol { get; set; }
    }

    /// <summary>地图文档：每行“数据源\t图层名”，从最上面的图层写起</summary>
    public class MapDocumentClass : IMapDocument
    {
        private string m_path;
        internal List<ILayer> m_layers = new List<ILayer>();

        /// <summary>
        /// In this stub the password is ignored, whereas ArcObjects uses it to open protected
        /// documents.
        /// </summary>
        public void Open(string sDocument, string bsPassword)
        {
            m_path = sDocument;
            m_layers = Read(sDocument);
        }

        public bool get_IsReadOnly(string sDocument) => (File.GetAttributes(sDocument) & FileAttributes.ReadOnly) != 0;
        public void ReplaceContents(IMxdContents pObject) => m_layers = new List<ILayer>(((MapClass)pObject).m_layers);
        /// <summary>
        /// In this stub both arguments are ignored: paths are written as they are stored and no
        /// thumbnail is made, unlike ArcObjects, which honours both.
        /// </summary>
        public void Save(bool bUseRelativePaths, bool bCreateThumnbail) => Write(m_path, m_layers);
        public void Close() { m_path = null; m_layers = new List<ILayer>(); }
        /// <summary>
        /// This is always false in this stub, whereas ArcObjects reports the document's own
        /// setting.
        /// </summary>
        public bool UsesRelativePaths => false;

        internal static void Write(string path, IEnumerable<ILayer> layers)
        {
            File.WriteAllLines(path, layers.Select(layer => DataSource(layer) + "\t" + layer.Name));
        }

        private static string DataSource(ILayer layer)
        {
            if (layer is RasterLayerClass raster) return raster.m_dataset?.m_path ?? "";
            return (layer as IFeatureLayer)?.FeatureClass is ShapefileFeatureClass featureClass ? featureClass.m_path : "";
        }

        /// <summary>读出文档里的图层，.shp 为矢量图层，其余为影像；有一行不是“数据源\t名称”就不是地图文档</summary>
        internal static List<ILayer> Read(string path)
        {
            var layers = new List<ILayer>();
            foreach (string line in File.ReadAllLines(path).Where(l => l.Length > 0))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 2) throw new InvalidDataException(path + " 不是地图文档");
                string source = parts[0];
                string folder = Path.GetDirectoryName(source), file = Path.GetFileName(source);
                if (source.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                {
                    IFeatureClass featureClass = new ShapefileWorkspace(folder).OpenFeatureClass(file);
                    layers.Add(new FeatureLayerClass { FeatureClass = featureClass, Name = parts[1] });
                }
                else
                {
                    RasterLayerClass raster = RasterLayerClass.FromFile(source);
                    raster.Name = parts[1];
                    layers.Add(raster);
                }
            }
            return layers;
        }
    }

    /// <summary>
    /// 裁剪：输入要素与每个相交的裁剪要素求交，每一对写一个输出要素，
    /// 输出 shapefile 保留输入的字段与几何类型。
    /// </summary>
    public class BasicGeoprocessorClass : IBasicGeoprocessor
    {
        /// <summary>
        /// In this stub the value is discarded, whereas ArcObjects uses it as the spatial reference
        /// of the clip output.
        /// </summary>
        public ISpatialReference SpatialReference { set { } }

        public IFeatureClass Clip(ITable inputTable, bool useSelectedInput, ITable clipTable, bool useSelectedClip, double clusterTolerance, IFeatureClassName outputName)
        {
            var input = (ShapefileFeatureClass)inputTable;
            var clip = (ShapefileFeatureClass)clipTable;
            var name = (FeatureClassNameClass)outputName;
            var workspace = new ShapefileWorkspace(((WorkspaceNameClass)name.WorkspaceName).PathName);
            string path = Path.Combine(workspace.m_folder, name.Name + ".shp");
            ShapefileFeatureClass output = ShapefileFeatureClass.Create(path, workspace, input.ShapeType, input.m_fields.m_fields);
            // 每个裁剪要素与它的边界容差带：整段落在带内的部分在边界上，不属于裁剪结果
            var clips = clip.m_rows.Where(r => r.m_shape != null && !r.m_shape.IsEmpty).Select(r => GeoOps.Nts(r.m_shape))
                .Select(b => (shape: b, edge: b.Boundary.Buffer(clusterTolerance))).ToList();
            foreach (FeatureRow inputRow in input.m_rows.Where(r => r.m_shape != null && !r.m_shape.IsEmpty))
            {
                NtsGeometry a = GeoOps.Nts(inputRow.m_shape);
                foreach (var (b, edge) in clips)
                {
                    if (!a.Intersects(b)) continue;
                    NtsGeometry part = Keep(a.Intersection(b), a.Dimension, p => !edge.Covers(p));
                    if (part.IsEmpty) continue;
                    output.m_rows.Add(new FeatureRow(output, GeoOps.Wrap(part), inputRow.m_values));
                }
            }
            output.Save();
            return output;
        }

        // 只保留与输入同维度、且满足 keep 的部分（线仍为线）
        private static NtsGeometry Keep(NtsGeometry g, Dimension dimension, Func<NtsGeometry, bool> keep)
        {
            var parts = Enumerable.Range(0, g.NumGeometries).Select(g.GetGeometryN).Where(p => p.Dimension == dimension).ToList();
            if (dimension == Dimension.Curve)
            {
                var merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
                merger.Add(parts);
                parts = merger.GetMergedLineStrings().ToList();
            }
            parts = parts.Where(keep).ToList();
            return parts.Count == 0 ? GeoOps.Factory.CreateGeometryCollection() : GeoOps.Factory.BuildGeometry(parts);
        }
    }
}
