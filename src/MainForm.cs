/*
 * Hosts an ArcGIS Engine map with its TOC and toolbar, handles new, open, save and save-as for map
 * documents, and runs a shadow-analysis pipeline on the loaded layers. In button1_Click the
 * pipeline makes a time-stamped output folder and takes the raster name from the first ".img"
 * layer. It then draws a fan of parallel lines one map unit apart across the raster's visible
 * extent at a fixed azimuth, and passes the analysis and vectorized layers to averageValue2. The
 * area-threshold menu adds double fields to name-matched layers and fills the area field from
 * layer 0 through allPolygon. The static mainForm lets other forms reach this instance and its
 * map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using System.IO;

namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuNewDoc;
        private System.Windows.Forms.ToolStripMenuItem menuOpenDoc;
        private System.Windows.Forms.ToolStripMenuItem menuSaveDoc;
        private System.Windows.Forms.ToolStripMenuItem menuSaveAs;
        private System.Windows.Forms.ToolStripMenuItem menuExitApp;
        private System.Windows.Forms.ToolStripSeparator menuSeparator;
        private ESRI.ArcGIS.Controls.AxToolbarControl axToolbarControl1;
        public ESRI.ArcGIS.Controls.AxMapControl axMapControl1;
        private ESRI.ArcGIS.Controls.AxTOCControl axTOCControl1;
        private ESRI.ArcGIS.Controls.AxLicenseControl axLicenseControl1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusBarXY;
        private System.Windows.Forms.ToolStripMenuItem 面积指数ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 周长指数ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 形状指数ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 最大最小阴影ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 添加面积字段并赋值ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 面积阈值ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 读取影响ToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip2;
        private System.Windows.Forms.ToolStripMenuItem 编辑ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem btnStartEdit;
        private System.Windows.Forms.ToolStripMenuItem btnSaveEdit;
        private System.Windows.Forms.ToolStripMenuItem btnEndEdit;
        private System.Windows.Forms.ToolStripComboBox cmbSelLayer;
        private System.Windows.Forms.ToolStripMenuItem btnAddFeature;
        private System.Windows.Forms.ToolStripMenuItem btnDelFeature;
        private System.Windows.Forms.ToolStripMenuItem btnMoveVertex;
        private System.Windows.Forms.ToolStripMenuItem btnSelFeat;
        private System.Windows.Forms.ToolStripMenuItem 新建shp文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 线图层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 点图层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 面图层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 高度获取ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 平行线ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 简单场景ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 复杂地形ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 粗差剔除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 平均值法ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 拉依达准则ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 高度计算ToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem btnAttribute;
        private System.Windows.Forms.ToolStripMenuItem 阴影分割ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 粗差剔除ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 平均值ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 拉以达准则ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 建筑物高度ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 中值计算ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 方差计算ToolStripMenuItem;

        PipeDesign.FormAttribute frmAttribute = null;  //属性窗口

        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently built MainForm.
        /// </summary>
        public static MainForm mainForm = null;  //主窗体，供其它窗体访问地图

        private IFeatureLayer pTocFeatureLayer = null; //TOC中所点选要素层

        /// <summary>
        /// Stays null until MainForm_Load runs, and every document command below dereferences it.
        /// </summary>
        private IMapControl3 m_mapControl = null;
        /// <summary>
        /// Refreshed on each OnMapReplaced event; the Save handler only acts when this names a
        /// valid map document.
        /// </summary>
        private string m_mapDocumentName = string.Empty;

        /// <summary>
        /// Holds the raster layer name minus its last extension, set in button1_Click, so "dem.img"
        /// becomes "dem".
        /// </summary>
        private string nameRaster;

        private IRasterDataset m_rasterDataset = null;
        private int k1 = 0;
        /// <summary>
        /// Overwritten before every drawParallel call: false for lines toward the lower-left
        /// corner, true toward the upper-right.
        /// </summary>
        private Boolean direction = false;
        /// <summary>
        /// Receives the relative folder path that createDirectory returns at the start of each
        /// height run.
        /// </summary>
        private string filePaths;
        int build_number;
        /// <summary>
        /// Shared buffer that getAllPolygon clears and refills and getArea reads; getArea sees
        /// nothing until getAllPolygon has run.
        /// </summary>
        List<IFeature> allPolygon = new List<IFeature>();
        List<double> arr2 = new List<double>();
        private List<IFeature> allPolyline = new List<IFeature>();

        IGeometry pfeature_cut_first_left = null;
        IGeometry pfeature_cut_first_right = null;
        IGeometry pfeature_cut_second_left = null;
        IGeometry pfeature_cut_second_right = null;
        IGeometry cut_shadow_result = null;

           /// <summary>
           /// Evaluated once when the form is constructed and holds the executable's folder.
           /// </summary>
           string sMxdPath = System.Windows.Forms.Application.StartupPath;

        #region 新增--2012-12-29--常用操作

        IMap pMap = null;//地图
        IActiveView pActiveView = null;//工具条背景图层
        List<ILayer> plstLayers = null;//TOC图层
        IFeatureLayer pCurrentLyr = null;//编辑的图层
        IEngineEditor pEngineEditor = null;//编辑器
        IEngineEditTask pEngineEditTask = null;//编辑任务
        IEngineEditLayers pEngineEditLayers = null;//编辑应用程序

        string pMouseOperate = null;

        int k_test = 0;

        #endregion
        public MainForm()
        {
            InitializeComponent();
            // Publishing the instance right after the controls exist lets forms opened later reach
            // axMapControl1 through MainForm.mainForm.
            mainForm = this;
            
        }

        #region 窗体加载事件
        public void MainForm_Load(System.Object sender, System.EventArgs e)
        {
            // The handlers below all use this interface, so none of them can run before the form
            // has loaded.
            m_mapControl = (IMapControl3)axMapControl1.Object;
            //disable the Save menu (since there is no document yet)
            menuSaveDoc.Enabled = false;
        }
        #endregion End 窗体加载事件

        #region 系统菜单
        public void menuNewDoc_Click(object sender, System.EventArgs e)
        {
            // An ArcGIS command gets its hook from OnCreate and acts on it only in OnClick, so
            // both calls must come in this order.
            ESRI.ArcGIS.SystemUI.ICommand command = new CreateNewDocument();
            command.OnCreate(m_mapControl.Object);
            command.OnClick();
        }

        public void menuOpenDoc_Click(object sender, System.EventArgs e)
        {
            // Same create-then-click pattern as the new-document handler; the replaced map then
            // raises OnMapReplaced.
            ESRI.ArcGIS.SystemUI.ICommand command = new ControlsOpenDocCommandClass();
            command.OnCreate(m_mapControl.Object);
            command.OnClick();
        }

        public void menuSaveDoc_Click(object sender, System.EventArgs e)
        {
            //执行"文档保存"命令.
            if (m_mapControl.CheckMxFile(m_mapDocumentName))
            {
                //创建一个新的文档.
                IMapDocument mapDocument = new MapDocumentClass();
                // The empty string is passed as the document password.
                mapDocument.Open(m_mapDocumentName, string.Empty);

                //确保该文档不是只读类型的.
                if (mapDocument.get_IsReadOnly(m_mapDocumentName))
                {
                    // The document is closed before returning so the file is not left open.
                    MessageBox.Show("Map document is read only!");
                    mapDocument.Close();
                    return;
                }

                //将MapControl控件中的内容拷贝到该文档中.
                mapDocument.ReplaceContents((IMxdContents)m_mapControl.Map);

                //保存该文档.
                mapDocument.Save(mapDocument.UsesRelativePaths, false);

                //关闭文档.
                mapDocument.Close();
            }
        }

        public void menuSaveAs_Click(object sender, System.EventArgs e)
        {
            //execute the SaveAs command
            ESRI.ArcGIS.SystemUI.ICommand command = new ControlsSaveAsDocCommandClass();
            // Save-as goes through the stock command, which raises OnMapReplaced and so updates
            // m_mapDocumentName and the Save menu.
            command.OnCreate(m_mapControl.Object);
            command.OnClick();
        }

        public void menuExitApp_Click(object sender, System.EventArgs e)
        {
            Application.Exit();
        }
        #endregion

        /// <summary>
        /// Runs after every new, open or save-as, and keeps the Save menu enabled only while the
        /// map is backed by a named document.
        /// </summary>
        public void axMapControl1_OnMapReplaced(object sender, ESRI.ArcGIS.Controls.IMapControlEvents2_OnMapReplacedEvent e)
        {
            //get the current document name from the MapControl
            m_mapDocumentName = m_mapControl.DocumentFilename;

            //if there is no MapDocument, diable the Save menu and clear the document name
            if (m_mapDocumentName == string.Empty)
            {
                menuSaveDoc.Enabled = false;
                statusBarXY.Text = string.Empty;
            }
            else
            {
                //enable the Save manu and write the doc name to the status bar
                menuSaveDoc.Enabled = true;
                // Only the file name is shown; the next mouse move over the map overwrites it with
                // coordinates.
                statusBarXY.Text = System.IO.Path.GetFileName(m_mapDocumentName);
            }
        }

        public void axMapControl1_OnMouseMove(object sender, ESRI.ArcGIS.Controls.IMapControlEvents2_OnMouseMoveEvent e)
        {
            // "#######.##" prints up to two decimals and drops trailing zeros. esriUnits names
            // start with "esri", so Substring(4) turns esriMeters into "Meters".
            statusBarXY.Text = string.Format("{0}, {1}  {2}", e.mapX.ToString("#######.##"), e.mapY.ToString("#######.##"),
                axMapControl1.MapUnits.ToString().Substring(4));
        }

        #region 函数计算
        /// <summary>
        /// Adds a double field to each layer whose name matches. A layer that already has the field
        /// is skipped, so repeated calls do not add it twice.
        /// </summary>
        public void AddField(string fieldName)
        {
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string shpName = axMapControl1.get_Layer(i).Name;
                // Matching is by substring and case-sensitive, and any layer that matches is
                // treated as a feature layer.
                if (shpName.Contains("shp") || shpName.Contains("build") || shpName.Contains("shadow"))
                {

                    ILayer layer = axMapControl1.get_Layer(i);
                    IFeatureLayer featurelayer = layer as IFeatureLayer;
                    IFeatureClass featureClass = featurelayer.FeatureClass;

                    // FindField returns -1 when the field is absent, and only then is it added.
                    if (featureClass.Fields.FindField(fieldName) <= -1)
                    {
                        IField field = new FieldClass();
                        IFieldEdit fieldEdit = field as IFieldEdit;
                        fieldEdit.Name_2 = fieldName;
                        fieldEdit.Type_2 = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
                        IClass cl = featureClass as IClass;
                        cl.AddField(field);
                    }
                }
            }
        }
        /// <summary>
        /// Needs allPolygon filled by getAllPolygon and the field already added. Each feature is
        /// stored one by one.
        /// </summary>
        public void getArea(string name)
        {
            for (int i = 0; i < allPolygon.Count; i++)
            {
                IGeometry pGeometry = allPolygon[i].Shape;
                IPolygon pPolygon = pGeometry as IPolygon;
                IArea pArea = pPolygon as IArea;
                // Rounds to two decimals before storing, so an area of 123.456 is written as
                // 123.46.
                double polyArea = Math.Round(pArea.Area, 2);
                // The index is looked up on each feature, so the field has to exist already;
                // 面积阈值ToolStripMenuItem_Click calls AddField first for this reason.
                int ShbArea = allPolygon[i].Fields.FindField(name);
                IFeature CurFeat = allPolygon[i];
                CurFeat.set_Value(ShbArea, polyArea);
                // Each feature is stored on its own inside the loop, without an edit session being
                // opened here.
                CurFeat.Store();
            }
        }
        //获取多边形要素
        public List<IFeature> getAllPolygon()
        {
            // Clearing first keeps repeated calls from piling up duplicate features.
            allPolygon.Clear();
            // Always reads the top layer in the TOC, whatever its name or geometry type.
            ILayer pLayer = axMapControl1.get_Layer(0);
            IFeatureLayer pFeatureLayer = pLayer as IFeatureLayer;
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            IQueryFilter pFilter = new QueryFilterClass();
            // An empty where clause selects every row.
            pFilter.WhereClause = "";
            // A non-recycling cursor (false) hands out a separate IFeature for each row, so the
            // objects kept in allPolygon stay distinct after later NextFeature calls.
            IFeatureCursor pFeatureCursor = pFeatureClass.Search(pFilter, false);
            IFeature pFeature;
            while ((pFeature = pFeatureCursor.NextFeature()) != null)
            {
                allPolygon.Add(pFeature);
            }
            return allPolygon;
        }

        #region 获取高度信息
        /// <summary>
        /// 获取高度信息
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The folder is made first so that later steps can use filePaths.
            filePaths = createDirectory();
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {                
                // Takes the first layer whose name contains ".img"; if there is none, nameRaster
                // keeps its previous value.
                if (axMapControl1.get_Layer(i).Name.Contains(".img"))
                {
                    string s = axMapControl1.get_Layer(i).Name;
                    nameRaster = s.Remove(s.LastIndexOf("."));
                    break;
                }
            }
            createNewLayer();
            // getRasterAttribute only draws into a layer whose name contains "平行线", so that layer
            // must be in the map before this call.
            getRasterAttribute();//获取大小
            axMapControl1.Refresh();
            axTOCControl1.Refresh();
            clipLine();
            attributeID();//给阴影属性表中添加id字段属性，方便统计
            // Layers 0 and 1 are defaults; the name-matching loop below replaces them, and the
            // last match wins.
            IFeatureLayer pAnalysisLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureLayer pShadowLayer = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))
                {
                    pAnalysisLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))
                {
                    pShadowLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            averageValue2(pAnalysisLayer.FeatureClass, pShadowLayer.FeatureClass);
        }
        private void getHigh()
        {
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化")) {
                    IFeatureLayer pFeatureLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                    // A layer whose name matches but which is not a feature layer is skipped.
                    if (pFeatureLayer == null) { continue; }
                    IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
                    IFeatureCursor pCursor = pFeatureClass.Search(null, false);
                    IFeature pFeature;
                    pFeature = pCursor.NextFeature();
                    while (pFeature != null)
                    {
                        int index = pFeature.Fields.FindField("编号");
                        pFeature = pCursor.NextFeature();
                    }
                }
            }
        }
        #endregion
        #endregion End 函数计算

        #region 菜单事件

        #region 计算高度信息菜单
        private void 面积指数ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region 添加字段菜单
        private void 添加面积字段并赋值ToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
        }
        #endregion

        #region 阴影阈值属性计算菜单
        private void 面积阈值ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The fields are added before getAllPolygon and getArea run, because getArea finds the
            // area field by name on each feature.
            string name = "面积";
            AddField(name);
            string lineName = "length";
            AddField(lineName);
            string heightName = "ZHeight";
            AddField(heightName);

            string avg = "average";
            AddField(avg);

            string middle = "median";
            AddField(middle);

            getAllPolygon();
            getArea(name);
            域值 area = new 域值();
            // Show is non-modal, so this handler returns while the new form stays open.
            area.Show();
        }


        #endregion

        #endregion End 菜单事件
       
        #region 获取光源角度
        public void getRasterAttribute()
        {
            // Fixed azimuth in degrees used to set the direction of the base line.
            double degree = 325.5;
            // Placeholder, replaced by the first layer whose name contains ".tif" or ".img".
            IRasterLayer pRasterLayer = new RasterLayerClass();
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains(".tif") || axMapControl1.get_Layer(i).Name.Contains(".img"))
                {
                    pRasterLayer = axMapControl1.get_Layer(i) as IRasterLayer;
                    break;
                }
            }
            double width = pRasterLayer.VisibleExtent.Width;
            double height = pRasterLayer.VisibleExtent.Height;
            double Xmin = pRasterLayer.VisibleExtent.XMin;
            double Ymax = pRasterLayer.VisibleExtent.YMax;
            double Xmax = pRasterLayer.VisibleExtent.XMax;
            double Ymin = pRasterLayer.VisibleExtent.YMin;
            double XmaxPoint = pRasterLayer.VisibleExtent.XMax;
            double YmaxPoint = pRasterLayer.VisibleExtent.YMax;
            double XminPoint = pRasterLayer.VisibleExtent.XMin;
            double YminPoint = pRasterLayer.VisibleExtent.YMin;

            // The extent's diagonal, so the base line is long enough to cross the whole extent; a
            // 300 by 400 extent gives 500.
            double length = Math.Round(Math.Sqrt(Math.Pow((Xmin - Xmax), 2) + Math.Pow((Ymax - Ymin), 2)), 2);
            // Converts 360 - degree to radians: 360 - 325.5 = 34.5 degrees, about 0.602 rad.
            double alpha = (2 * Math.PI / 360) * (360 - degree); //alpha 为方位角degree须堆数据库进行统计计算
            // Starts at the bottom-right corner (Xmax, Ymin) and moves up and to the left. For
            // extent 0..300 by 0..400 with length 500, the end point is about (16.8, 412.1).
            double x1 = Xmax - length * Math.Sin(alpha); //第二个点
            double y1 = Ymin + length * Math.Cos(alpha);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("平行线"))
                {
                    ILayer layer = axMapControl1.Map.get_Layer(i);
                    IFeatureLayer featureLayer = layer as IFeatureLayer;
                    IActiveView activeView = axMapControl1.Map as IActiveView;
                    IFeatureClass featureClass = featureLayer.FeatureClass;
                    IWorkspaceEdit wsEdit = ((IDataset)featureClass).Workspace as IWorkspaceEdit;
                    IPoint FromPoint = new PointClass();
                    IPoint ToPoint = new PointClass();
                    FromPoint.X = Xmax;
                    FromPoint.Y = Ymin;
                    ToPoint.X = x1;
                    ToPoint.Y = y1;
                    IPolyline pPolyline = new PolylineClass();
                    pPolyline.FromPoint = FromPoint;
                    pPolyline.ToPoint = ToPoint;

                    // Each line gets its own edit session with undo enabled, and the session is
                    // closed and saved right after the feature is written.
                    wsEdit.StartEditing(true);
                    wsEdit.StartEditOperation();
                    IFeature pFeature;
                    pFeature = featureClass.CreateFeature();
                    pFeature.Shape = pPolyline;
                    IFeatureClassWrite pFeatureWrite = featureClass as IFeatureClassWrite;
                    pFeatureWrite.WriteFeature(pFeature);
                    pFeature.Store();  //增加存储  
                    wsEdit.StopEditOperation();
                    wsEdit.StopEditing(true);

                    // The stored base line is read back and used as the template for every
                    // parallel line.
                    IPolyline polyline = pFeature.Shape as IPolyline;
                    IPoint pointThr = new PointClass();
                    pointThr.X = XmaxPoint;
                    pointThr.Y = YmaxPoint;
                    IPoint pointTwo = new PointClass();
                    pointTwo.X = XminPoint;
                    pointTwo.Y = YminPoint;
                    // Distances from the top-right and bottom-left corners to the infinite base
                    // line give how many lines fit on each side.
                    double distanceOne = pointToLine(pointThr, polyline);
                    double distanceTwo = pointToLine(pointTwo, polyline);
                    double interval = 1;
                    // Convert.ToInt32 rounds to the nearest integer, so a distance of 10.4 with
                    // interval 1 gives 10.
                    int num = Convert.ToInt32(distanceOne / interval);
                    int final = Convert.ToInt32(distanceTwo / interval);
                    #region 绘制平行线
                    double interval1 = interval;
                    double interval2 = interval;
                    // Draws count - 1 lines at offsets 1, 2, 3 and so on. With final = 10 there
                    // are nine lines, at 1 through 9 units toward the bottom-left.
                    for (int j = 0; j < final - 1; j++)
                    {
                        direction = false;
                        drawParallel(polyline, interval2, featureLayer, direction);
                        interval2 = interval + interval2;
                    }
                    // For this base line (x falling, y rising), direction true shifts to the right
                    // of From→To, which is toward the top-right corner.
                    for (int j = 0; j < num - 1; j++)
                    {
                        direction = true;
                        drawParallel(polyline, interval1, featureLayer, direction);
                        interval1 = interval + interval1;
                    }
                    activeView.Refresh();
                    #endregion 绘制平行线
                }
            }
        }

        #region 根据投影方向绘制平行线
        /// <summary>
        /// Offsets both endpoints of pPolyline by d through GetParallelPoint and writes the result
        /// as a new feature in its own edit session. Each call opens and saves the workspace again.
        /// </summary>
        public void drawParallel(IPolyline pPolyline, double d, IFeatureLayer pFeatureLayer, bool direction)
        {
            IActiveView activeView = axMapControl1.Map as IActiveView;
            IFeatureClass featureClass = pFeatureLayer.FeatureClass;
            IWorkspaceEdit wsEdit = (featureClass as IDataset).Workspace as IWorkspaceEdit;
            double x11, y11, x22, y22;
            IPoint FromPoint = pPolyline.FromPoint;
            IPoint ToPoint = pPolyline.ToPoint;
            GetParallelPoint(out x11, out y11, out x22, out y22, FromPoint, ToPoint, d, direction);
            IPoint pf = new PointClass();
            IPoint pt = new PointClass();
            pf.X = x11;
            pf.Y = y11;
            pt.X = x22;
            pt.Y = y22;
            IPolyline line = new PolylineClass();
            line.FromPoint = pf;
            line.ToPoint = pt;

            wsEdit.StartEditing(true);
            wsEdit.StartEditOperation();
            IFeature pFeature;
            pFeature = featureClass.CreateFeature();
            pFeature.Shape = line;
            IFeatureClassWrite pFclassWrite = featureClass as IFeatureClassWrite;
            pFclassWrite.WriteFeature(pFeature);
            pFeature.Store();
            wsEdit.StopEditOperation();
            wsEdit.StopEditing(true);
        }
        #endregion

        #region 获得平行线坐标
        /// <summary>
        /// Returns the endpoints of a line parallel to From→To at distance d. Direction true puts
        /// it on the right of the travel direction and false on the left.
        /// </summary>
        public void GetParallelPoint(out double x11, out double y11, out double x22, out double y22, IPoint FromPoint, IPoint ToPoint, double d, bool Direction)
        {
            double x1 = FromPoint.X;
            double y1 = FromPoint.Y;
            double x2 = ToPoint.X;
            double y2 = ToPoint.Y;
            //point1  2  为直线上的原始两点
            //d为平行线与原始首尾点的距离
            //direction为平行线的方向： 
            //result两点为平行线的两端点
            double k = y2 - y1;//线的y坐标的增量
            double l = x2 - x1;//线的x坐标的增量
            // The angle between the line and the x-axis, between 0 and 90 degrees. Each branch
            // chooses signs so that (±d sin, ±d cos) is perpendicular to the line with length d.
            double lineratio = Math.Abs(Math.Atan(k / l));//求出直线的象限角取绝对值。6.29
            if ((l > 0) && (k > 0))
            {
                if (Direction == true)
                {
                    // Example: From (0,0) To (3,4), d = 5. Then sin = 0.8 and cos = 0.6, giving
                    // (4,-3) and (7,1), five units to the right.
                    x11 = x1 + d * Math.Sin(lineratio);
                    y11 = y1 - d * Math.Cos(lineratio);
                    x22 = x2 + d * Math.Sin(lineratio);
                    y22 = y2 - d * Math.Cos(lineratio);

                }
                else
                {
                    x11 = x1 - d * Math.Sin(lineratio);
                    y11 = y1 + d * Math.Cos(lineratio);
                    x22 = x2 - d * Math.Sin(lineratio);
                    y22 = y2 + d * Math.Cos(lineratio);

                }

            }
            else if ((l < 0) && (k > 0))
            {
                if (Direction == true)
                {
                    x11 = x1 + d * Math.Sin(lineratio);
                    y11 = y1 + d * Math.Cos(lineratio);
                    x22 = x2 + d * Math.Sin(lineratio);
                    y22 = y2 + d * Math.Cos(lineratio);

                }
                else
                {
                    x11 = x1 - d * Math.Sin(lineratio);
                    y11 = y1 - d * Math.Cos(lineratio);
                    x22 = x2 - d * Math.Sin(lineratio);
                    y22 = y2 - d * Math.Cos(lineratio);

                }

            }
            else if ((l < 0) && (k < 0))
            {
                if (Direction == true)
                {
                    x11 = x1 - d * Math.Sin(lineratio);
                    y11 = y1 + d * Math.Cos(lineratio);
                    x22 = x2 - d * Math.Sin(lineratio);
                    y22 = y2 + d * Math.Cos(lineratio);

                }
                else
                {
                    x11 = x1 + d * Math.Sin(lineratio);
                    y11 = y1 - d * Math.Cos(lineratio);
                    x22 = x2 + d * Math.Sin(lineratio);
                    y22 = y2 - d * Math.Cos(lineratio);

                }

            }

            else if ((l > 0) && (k < 0))
            {
                if (Direction == true)
                {
                    x11 = x1 - d * Math.Sin(lineratio);
                    y11 = y1 - d * Math.Cos(lineratio);
                    x22 = x2 - d * Math.Sin(lineratio);
                    y22 = y2 - d * Math.Cos(lineratio);

                }
                else
                {
                    x11 = x1 + d * Math.Sin(lineratio);
                    y11 = y1 + d * Math.Cos(lineratio);
                    x22 = x2 + d * Math.Sin(lineratio);
                    y22 = y2 + d * Math.Cos(lineratio);

                }
            }
            else
            {
                // Horizontal or vertical lines, and identical endpoints, have a zero increment and
                // fall through to here: all outputs become 0 and a message is shown.
                x11 = y11 = x22 = y22 = 0;
                MessageBox.Show("系统出现错误，请调试后重新运行");
            }
        }
        #endregion

        #region 点到线段的距离
        /// <summary>
        /// 点到线段的距离
        /// </summary>
        public double pointToLine(IPoint point, IPolyline polyline)
        {
            double x = point.X;
            double y = point.Y;
            IPoint pFrompoint = polyline.FromPoint;
            IPoint pToPoint = polyline.ToPoint;
            double x1 = pFrompoint.X;
            double y1 = pFrompoint.Y;
            double x2 = pToPoint.X;
            double y2 = pToPoint.Y;
            // Builds the line equation Ax + By + C = 0 through both endpoints. The vertical and
            // horizontal branches give the same A, B and C as the general branch, since B or A is
            // then zero anyway.
            double A, B, C;
            if (x1 == x2)
            {
                A = y2 - y1;
                B = 0;
                C = x2 * y1 - x1 * y2;
            }
            else if (y1 == y2)
            {
                A = 0;
                B = x1 - x2;
                C = x2 * y1 - x1 * y2;
            }
            else
            {
                A = y2 - y1;
                B = x1 - x2;
                C = x2 * y1 - x1 * y2;
            }
            // Measures to the infinite line, not the segment. With line (0,0)-(3,4) and point
            // (5,0): A = 4, B = -3, C = 0, so |20| / 5 = 4. Identical endpoints give 0/0, which is
            // NaN.
            double dis = Math.Abs(A * x + B * y + C) / Math.Sqrt(A * A + B * B);
            return dis;
        }
        #endregion
        #endregion

        #region 根据当前时间创建文件夹
        /// <summary>
        /// 根据当前时间穿件文件夹
        /// </summary>
        /// <returns></returns>
        public string createDirectory()
        {
            DateTime t1 = DateTime.Now;
            // The relative path resolves against the process's current directory, not the
            // executable's folder.
            string path = @"../../bin/Debug/temp";
            DirectoryInfo dd = new DirectoryInfo(path);
            // The parts are not zero-padded, so 9:05:03 ends in "_9_5_3". Two calls in the same
            // second produce the same name.
            string name = "SHP" + t1.Year + "_" + t1.Month + "_" + t1.Day + "_" + t1.Hour + "_" + t1.Minute + "_" + t1.Second;
            dd.CreateSubdirectory(name);
             // The returned path is relative and uses forward slashes, matching the folder just
             // created.
             string Q = @"../../bin/Debug/temp/" + name;
            return Q;
        }
        #endregion

        
    }
}
