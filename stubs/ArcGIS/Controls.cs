// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：ESRI.ArcGIS.Controls。
// 地图、目录、工具条与许可控件都是普通的 WinForms 控件；地图控件只画出轮廓与影像，不是渲染引擎。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Controls
{
    public enum esriTOCControlItem { esriTOCControlItemNone = 0, esriTOCControlItemLayer = 2 }
    public enum esriControlsMousePointer { esriPointerDefault = 0, esriPointerArrow = 1, esriPointerCrosshair = 2 }
    public enum esriEngineEditState { esriEngineStateNotEditing = 0, esriEngineStateEditing = 1 }
    public enum esriEngineEditSessionMode { esriEngineEditSessionModeNonVersioned = 0, esriEngineEditSessionModeVersioned = 1 }

    public interface IMapControl3
    {
        object Object { get; }
        IMap Map { get; set; }
        bool CheckMxFile(string fileName);
        string DocumentFilename { get; }
        IPoint ToMapPoint(int x, int y);
    }
    public interface IEngineEditTask { }
    public interface IEngineEditor
    {
        esriEngineEditState EditState { get; }
        esriEngineEditSessionMode EditSessionMode { set; }
        IEngineEditTask GetTaskByUniqueName(string name);
        IEngineEditTask CurrentTask { set; }
        void EnableUndoRedo(bool enabled);
        void StartEditing(IWorkspace workspace, IMap map);
        void StopEditing(bool saveChanges);
        IWorkspace EditWorkspace { get; }
        IMap Map { get; }
    }
    public interface IEngineEditLayers
    {
        void SetTargetLayer(IFeatureLayer layer, int subtype);
        IFeatureLayer TargetLayer { get; }
    }
    public interface ControlsSelectFeaturesTool { void OnCreate(object hook); }

    public class IMapControlEvents2_OnMapReplacedEvent : EventArgs { }
    public class IMapControlEvents2_OnMouseMoveEvent : EventArgs
    {
        public double mapX;
        public double mapY;
    }
    /// <summary>
    /// In this stub the event carries no fields, whereas in ArcObjects it holds the button, shift,
    /// screen and map coordinates of the click.
    /// </summary>
    public class IMapControlEvents2_OnMouseDownEvent : EventArgs { }
    public class ITOCControlEvents_OnMouseDownEvent : EventArgs
    {
        public int button;
        public int x;
        public int y;
    }

    /// <summary>地图控件：把所有图层的全图范围放进控件，画出要素轮廓、选择集、图形元素与影像</summary>
    public class AxMapControl : Control, IMapControl3
    {
        private MapClass m_map;
        private string m_documentFilename = string.Empty;

        public AxMapControl()
        {
            BackColor = Color.White;
            DoubleBuffered = true;
            Map = new MapClass();
            MouseDown += MapMouseDown;
            MouseMove += MapMouseMove;
            MouseUp += (s, e) => CurrentTool?.OnMouseUp(Button(e.Button), 0, e.X, e.Y);
            DoubleClick += (s, e) => CurrentTool?.OnDblClick();
        }

        public event EventHandler<IMapControlEvents2_OnMapReplacedEvent> OnMapReplaced;
        public new event EventHandler<IMapControlEvents2_OnMouseMoveEvent> OnMouseMove;
        public new event EventHandler<IMapControlEvents2_OnMouseDownEvent> OnMouseDown;

        /// <summary>地图换了或其图层变了，目录控件据此更新</summary>
        internal event EventHandler LayersChanged;

        public object Object => this;

        /// <summary>换上新的地图：文档名清空，触发 OnMapReplaced</summary>
        public IMap Map
        {
            get { return m_map; }
            set { ReplaceMap((MapClass)value, string.Empty); }
        }

        private void ReplaceMap(MapClass map, string documentFilename)
        {
            if (m_map != null) m_map.Changed -= MapChanged;
            m_map = map;
            m_map.Changed += MapChanged;
            m_documentFilename = documentFilename;
            MapChanged(this, EventArgs.Empty);
            OnMapReplaced?.Invoke(this, new IMapControlEvents2_OnMapReplacedEvent());
        }

        private void MapChanged(object sender, EventArgs e)
        {
            LayersChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        public int LayerCount => m_map.LayerCount;
        public ILayer get_Layer(int index) => m_map.get_Layer(index);
        public void AddLayer(ILayer layer) => m_map.InsertLayer(layer);

        /// <summary>打开 shapefile 加到最上面，图层名为文件名去掉 .shp</summary>
        public void AddShapeFile(string path, string fileName)
        {
            IFeatureClass featureClass = new ShapefileWorkspace(path).OpenFeatureClass(fileName);
            m_map.InsertLayer(new FeatureLayerClass { FeatureClass = featureClass, Name = Path.GetFileNameWithoutExtension(fileName) });
        }

        /// <summary>
        /// This is always null in this stub, whereas ArcObjects returns the map's spatial
        /// reference.
        /// </summary>
        public ISpatialReference SpatialReference => null;
        public ITool CurrentTool { get; set; }
        /// <summary>
        /// In this stub the value is only stored and never changes the cursor, whereas ArcObjects
        /// shows the chosen pointer over the control.
        /// </summary>
        public esriControlsMousePointer MousePointer { get; set; }
        /// <summary>
        /// This is always esriUnknownUnits in this stub, whereas ArcObjects reports the units of
        /// the map.
        /// </summary>
        public esriUnits MapUnits => esriUnits.esriUnknownUnits;
        /// <summary>
        /// This does nothing in this stub, whereas ArcObjects briefly flashes the shape on the
        /// display.
        /// </summary>
        public void FlashShape(IGeometry shape) { }

        public string DocumentFilename => m_documentFilename;

        public bool CheckMxFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return false;
            try { MapDocumentClass.Read(fileName); return true; }
            catch (Exception) { return false; }
        }

        /// <summary>载入地图文档，替换当前地图</summary>
        internal void LoadMxFile(string fileName)
        {
            var map = new MapClass();
            map.m_layers.AddRange(MapDocumentClass.Read(fileName));
            ReplaceMap(map, fileName);
        }

        #region 坐标变换
        private Envelope FullExtent()
        {
            var extent = new Envelope();
            foreach (ILayer layer in m_map.m_layers)
            {
                if (layer is RasterLayerClass raster && raster.m_dataset != null)
                    extent.ExpandToInclude(GeoOps.Nts(raster.VisibleExtent).EnvelopeInternal);
                else if ((layer as IFeatureLayer)?.FeatureClass is ShapefileFeatureClass featureClass)
                    foreach (FeatureRow row in featureClass.m_rows.Where(r => r.m_shape != null && !r.m_shape.IsEmpty))
                        extent.ExpandToInclude(GeoOps.Nts(row.m_shape).EnvelopeInternal);
            }
            if (extent.IsNull) extent = new Envelope(0, Math.Max(1, Width), 0, Math.Max(1, Height));
            if (extent.Width == 0 || extent.Height == 0) extent.ExpandBy(Math.Max(1, Math.Max(extent.Width, extent.Height) / 2));
            return extent;
        }

        private double Scale(Envelope extent) => Math.Min(Math.Max(1, Width) / extent.Width, Math.Max(1, Height) / extent.Height);

        /// <summary>屏幕点转地图点</summary>
        public IPoint ToMapPoint(int x, int y)
        {
            // This control has no zoom or pan, so points are converted against the full extent of
            // all layers. ArcObjects converts against the current display extent.
            Envelope extent = FullExtent();
            double scale = Scale(extent);
            double left = extent.Centre.X - Width / 2.0 / scale, top = extent.Centre.Y + Height / 2.0 / scale;
            return new PointClass { X = left + x / scale, Y = top - y / scale };
        }

        private PointF ToScreen(Envelope extent, double scale, Coordinate c)
        {
            double left = extent.Centre.X - Width / 2.0 / scale, top = extent.Centre.Y + Height / 2.0 / scale;
            return new PointF((float)((c.X - left) * scale), (float)((top - c.Y) * scale));
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Envelope extent = FullExtent();
            double scale = Scale(extent);
            // 从最下面的图层画起
            foreach (ILayer layer in Enumerable.Reverse(m_map.m_layers))
            {
                if (layer is RasterLayerClass raster && raster.m_dataset != null)
                {
                    Envelope r = GeoOps.Nts(raster.VisibleExtent).EnvelopeInternal;
                    PointF a = ToScreen(extent, scale, new Coordinate(r.MinX, r.MaxY)), b = ToScreen(extent, scale, new Coordinate(r.MaxX, r.MinY));
                    e.Graphics.DrawImage(raster.m_dataset.m_image, a.X, a.Y, b.X - a.X, b.Y - a.Y);
                }
                else if (layer is FeatureLayerClass featureLayer && featureLayer.FeatureClass is ShapefileFeatureClass featureClass)
                {
                    foreach (FeatureRow row in featureClass.m_rows.Where(r => r.m_shape != null && !r.m_shape.IsEmpty))
                        Draw(e.Graphics, featureLayer.m_selection.Contains(row) ? Pens.Cyan : Pens.Blue, extent, scale, GeoOps.Nts(row.m_shape));
                }
            }
            foreach (IElement element in m_map.m_elements.Where(el => el.Geometry != null))
                Draw(e.Graphics, Pens.Purple, extent, scale, GeoOps.Nts(element.Geometry));
        }

        private void Draw(Graphics g, Pen pen, Envelope extent, double scale, NtsGeometry geometry)
        {
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                NtsGeometry part = geometry.GetGeometryN(i);
                if (part is NetTopologySuite.Geometries.Point p)
                {
                    PointF s = ToScreen(extent, scale, p.Coordinate);
                    g.DrawRectangle(pen, s.X - 3, s.Y - 3, 6, 6);
                }
                else if (part is Polygon polygon)
                {
                    foreach (LineString ring in new[] { polygon.ExteriorRing }.Concat(polygon.InteriorRings))
                        g.DrawPolygon(pen, ring.Coordinates.Select(c => ToScreen(extent, scale, c)).ToArray());
                }
                else if (part.NumPoints > 1)
                {
                    g.DrawLines(pen, part.Coordinates.Select(c => ToScreen(extent, scale, c)).ToArray());
                }
            }
        }

        #region 鼠标事件转交给当前工具
        internal static int Button(MouseButtons b) => b == MouseButtons.Left ? 1 : b == MouseButtons.Right ? 2 : b == MouseButtons.Middle ? 4 : 0;

        private void MapMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown?.Invoke(this, new IMapControlEvents2_OnMouseDownEvent());
            // The shift argument is always 0 in this stub, so tools never see modifier keys,
            // whereas ArcObjects passes the actual shift state.
            CurrentTool?.OnMouseDown(Button(e.Button), 0, e.X, e.Y);
        }

        private void MapMouseMove(object sender, MouseEventArgs e)
        {
            IPoint point = ToMapPoint(e.X, e.Y);
            OnMouseMove?.Invoke(this, new IMapControlEvents2_OnMouseMoveEvent { mapX = point.X, mapY = point.Y });
            CurrentTool?.OnMouseMove(Button(e.Button), 0, e.X, e.Y);
        }
        #endregion
    }

    /// <summary>目录控件：列出伙伴地图的图层，最上面的在前</summary>
    public class AxTOCControl : Control
    {
        private const int RowHeight = 20;
        private AxMapControl m_buddy;

        public AxTOCControl()
        {
            BackColor = Color.White;
            DoubleBuffered = true;
            MouseDown += (s, e) =>
            {
                OnMouseDown?.Invoke(this, new ITOCControlEvents_OnMouseDownEvent { button = AxMapControl.Button(e.Button), x = e.X, y = e.Y });
            };
        }

        public new event EventHandler<ITOCControlEvents_OnMouseDownEvent> OnMouseDown;

        public void SetBuddyControl(object buddy)
        {
            m_buddy = (AxMapControl)buddy;
            m_buddy.LayersChanged += (s, e) => Invalidate();
            Invalidate();
        }

        public void HitTest(int x, int y, ref esriTOCControlItem itemType, ref IBasicMap basicMap, ref ILayer layer, ref object unk, ref object data)
        {
            int row = y / RowHeight;
            if (m_buddy != null && y >= 0 && row < m_buddy.LayerCount)
            {
                itemType = esriTOCControlItem.esriTOCControlItemLayer;
                basicMap = (IBasicMap)m_buddy.Map;
                layer = m_buddy.get_Layer(row);
            }
            else
            {
                itemType = esriTOCControlItem.esriTOCControlItemNone;
                layer = null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_buddy == null) return;
            for (int i = 0; i < m_buddy.LayerCount; i++)
                e.Graphics.DrawString(m_buddy.get_Layer(i).Name, Font, Brushes.Black, 4, i * RowHeight + 3);
        }
    }

    /// <summary>工具条：只有“添加数据”一个按钮，把 shapefile 或影像加到伙伴地图</summary>
    public class AxToolbarControl : Control
    {
        private AxMapControl m_buddy;
        private readonly Button m_addData = new Button { Text = "添加数据", AutoSize = true, Dock = DockStyle.Left };

        public AxToolbarControl()
        {
            Height = 28;
            Controls.Add(m_addData);
            m_addData.Click += (s, e) => AddData();
        }

        public void SetBuddyControl(object buddy) { m_buddy = (AxMapControl)buddy; }

        private void AddData()
        {
            if (m_buddy == null) return;
            using (var dialog = new OpenFileDialog { Title = "添加数据", Multiselect = true, Filter = "数据 (*.shp;*.tif;*.png;*.jpg;*.bmp)|*.shp;*.tif;*.png;*.jpg;*.bmp|所有文件 (*.*)|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                foreach (string file in dialog.FileNames)
                {
                    if (file.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                        m_buddy.AddShapeFile(Path.GetDirectoryName(file), Path.GetFileName(file));
                    else
                        m_buddy.AddLayer(RasterLayerClass.FromFile(file));
                }
            }
        }
    }

    /// <summary>许可控件：不做任何事，也不授予任何许可</summary>
    public class AxLicenseControl : Control { }

    /// <summary>打开地图文档命令</summary>
    public class ControlsOpenDocCommandClass : ICommand
    {
        private AxMapControl m_mapControl;

        public void OnCreate(object hook) { m_mapControl = (AxMapControl)hook; }

        public void OnClick()
        {
            using (var dialog = new OpenFileDialog { Title = "打开地图文档", Filter = "地图文档 (*.mxd)|*.mxd" })
            {
                if (dialog.ShowDialog() == DialogResult.OK && m_mapControl.CheckMxFile(dialog.FileName))
                    m_mapControl.LoadMxFile(dialog.FileName);
            }
        }
    }

    /// <summary>另存地图文档命令：写出后作为当前文档重新载入</summary>
    public class ControlsSaveAsDocCommandClass : ICommand
    {
        private AxMapControl m_mapControl;

        public void OnCreate(object hook) { m_mapControl = (AxMapControl)hook; }

        public void OnClick()
        {
            using (var dialog = new SaveFileDialog { Title = "另存为", Filter = "地图文档 (*.mxd)|*.mxd", DefaultExt = "mxd" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                MapDocumentClass.Write(dialog.FileName, ((MapClass)m_mapControl.Map).m_layers);
                m_mapControl.LoadMxFile(dialog.FileName);
            }
        }
    }

    /// <summary>选择要素工具：点击处的要素成为地图各矢量图层的新选择集</summary>
    public class ControlsSelectFeaturesToolClass : ControlsSelectFeaturesTool, ICommand, ITool
    {
        private AxMapControl m_mapControl;

        public void OnCreate(object hook) { m_mapControl = (AxMapControl)hook; }
        public void OnClick() { }

        public void OnMouseDown(int button, int shift, int x, int y)
        {
            // This stub selects only what lies within about three pixels of the click and ignores
            // shift, so each click replaces the selection. The ArcObjects tool also supports
            // dragging a box and adding to the selection.
            IPoint point = m_mapControl.ToMapPoint(x, y);
            double tolerance = Math.Abs(m_mapControl.ToMapPoint(x + 3, y).X - point.X);
            ISpatialFilter filter = new SpatialFilterClass { Geometry = ((ITopologicalOperator)point).Buffer(tolerance) };
            var map = (MapClass)m_mapControl.Map;
            map.ClearSelection();
            foreach (FeatureLayerClass layer in map.m_layers.OfType<FeatureLayerClass>())
                layer.SelectFeatures(filter, esriSelectionResultEnum.esriSelectionResultNew, false);
            map.Refresh();
        }

        public void OnMouseMove(int button, int shift, int x, int y) { }
        public void OnMouseUp(int button, int shift, int x, int y) { }
        public void OnDblClick() { }
    }

    /// <summary>
    /// 编辑器：所有实例共用一个编辑会话。开始编辑时记下会话内各图层的要素，
    /// 不保存而结束编辑时恢复它们。
    /// </summary>
    public class EngineEditorClass : IEngineEditor, IEngineEditTask, IEngineEditLayers
    {
        private class Session
        {
            public IWorkspace Workspace;
            public IMap Map;
            public IFeatureLayer TargetLayer;
            public Dictionary<ShapefileFeatureClass, List<FeatureRow>> Saved;
        }

        private static readonly Session s_session = new Session();

        public esriEngineEditState EditState => s_session.Saved != null ? esriEngineEditState.esriEngineStateEditing : esriEngineEditState.esriEngineStateNotEditing;
        public esriEngineEditSessionMode EditSessionMode { get; set; }
        /// <summary>
        /// This returns this editor for any name in this stub, whereas ArcObjects looks up the task
        /// by its unique name.
        /// </summary>
        public IEngineEditTask GetTaskByUniqueName(string name) => this;
        public IEngineEditTask CurrentTask { get; set; }
        /// <summary>
        /// This does nothing in this stub, whereas ArcObjects turns undo and redo of edit
        /// operations on or off.
        /// </summary>
        public void EnableUndoRedo(bool enabled) { }
        public IWorkspace EditWorkspace => s_session.Workspace;
        public IMap Map => s_session.Map;

        public void StartEditing(IWorkspace workspace, IMap map)
        {
            s_session.Workspace = workspace;
            s_session.Map = map;
            string folder = ((ShapefileWorkspace)workspace).m_folder;
            s_session.Saved = ((MapClass)map).m_layers.OfType<IFeatureLayer>().Select(l => l.FeatureClass).OfType<ShapefileFeatureClass>()
                .Where(c => ShapefileFeatureClass.Key(Path.GetDirectoryName(c.m_path)) == ShapefileFeatureClass.Key(folder))
                .Distinct().ToDictionary(c => c, c => c.Snapshot());
        }

        public void StopEditing(bool saveChanges)
        {
            if (s_session.Saved == null) return;
            if (!saveChanges)
                foreach (var saved in s_session.Saved) saved.Key.Restore(saved.Value);
            s_session.Saved = null;
            ((MapClass)s_session.Map).ClearSelection();
        }

        public void SetTargetLayer(IFeatureLayer layer, int subtype) { s_session.TargetLayer = layer; }
        public IFeatureLayer TargetLayer => s_session.TargetLayer;
    }
}
