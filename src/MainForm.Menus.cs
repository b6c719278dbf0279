/*
 * Provides the main map form's menu, toolbar and table-of-contents handlers: editing buttons,
 * layer creation and the shadow-analysis menu items. Editing handlers create an ArcGIS Engine
 * command, hook it to axMapControl1 with OnCreate, then either run it with OnClick or install it
 * as the map's current tool. The layer-creation methods build a field set (a geometry field,
 * double attribute fields and, in two of them, one string field), create a shapefile in the folder
 * held in filePaths, and add it to the map, so filePaths (and nameRaster for createNewLayer1) must
 * be set first. Analysis menu items find layers by name substrings such as "分析结果" and "矢量化shp" and
 * pass their feature classes to calculation methods of this form. The shared field
 * pTocFeatureLayer is set by a right-click in the table of contents and read when the attribute
 * window opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using 非建筑物阴影剔除.Edit;
using stdole;
using PipeDesign;
using UID = ESRI.ArcGIS.esriSystem.UID;
namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        //绑定控件事件
        #region 编辑按钮各种事件
        //保存编辑
        private void btnSaveEdit_Click(object sender, EventArgs e)
        {

            try
            {
                // OnCreate must run before OnClick so the command has its hook; here the hook is
                // axMapControl1.Object, the underlying Engine control rather than the WinForms
                // wrapper.
                ICommand pCommand = new SaveEditCommandClass();
                pCommand.OnCreate(axMapControl1.Object);
                pCommand.OnClick();

            }
            catch (Exception ex)
            {
                // Any failure from the save command is reported to the user and the edit session
                // is left as it was.
                MessageBox.Show("保存编辑失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        //结束编辑
        private void btnEndEdit_Click(object sender, EventArgs e)
        {
            try
            {
                ICommand pCommand = new StopEditCommandClass();
                // This handler passes the wrapper axMapControl1 itself as the hook, where the
                // other handlers pass axMapControl1.Object.
                pCommand.OnCreate(axMapControl1);
                pCommand.OnClick();
                // Reached only if the stop command did not throw; on a failure control jumps to
                // the message box and the buttons, tool and pointer stay unchanged.
                ChangeButtonState(false);  //更改按钮状态

                // Clearing the current tool and resetting the pointer stops any editing tool left
                // active from receiving map clicks after the session ends.
                axMapControl1.CurrentTool = null;
                axMapControl1.MousePointer = esriControlsMousePointer.esriPointerDefault;
            }
            catch (Exception ex)
            {
                MessageBox.Show("结束编辑失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        //编辑图层 事件
        private void cmbSelLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null SelectedItem throws here and the empty catch below discards it, so
                // pCurrentLyr and the edit target keep their previous values.
                string aLayerName = cmbSelLayer.SelectedItem.ToString();//获取当前选择要编辑的图层名
                this.pCurrentLyr = MapManager.GetLayerByName(pMap, aLayerName) as IFeatureLayer;//通过图层名获取图层

                // The second argument is the subtype code; 0 is passed, so features created
                // through the editor go to the layer without a specific subtype.
                pEngineEditLayers.SetTargetLayer(this.pCurrentLyr, 0);//把当前的layer 作为编辑图层！     
            }
            catch (Exception)
            {


            }
        }
        //要素选择
        private void btnSelFeat_Click(object sender, EventArgs e)
        {

            // Declared outside the try so the command object exists independent of whether the
            // block below succeeds.
            ICommand pCommand = null;
            try
            {
                pCommand = new SelectFeatureToolClass();
                pCommand.OnCreate(axMapControl1.Object);
                pCommand.OnClick();
                this.axMapControl1.CurrentTool = pCommand as ITool;
                this.axMapControl1.MousePointer = esriControlsMousePointer.esriPointerArrow;
            }
            catch (Exception)
            {
                ;
            }

            // Runs even when the block above threw: whatever tool it installed is cleared and
            // replaced, so the Controls select-features tool is the one active when this handler
            // returns.
            axMapControl1.CurrentTool = null;
            //选择要素 
            ControlsSelectFeaturesTool pSelFeaturesTools = new ControlsSelectFeaturesToolClass();
            pSelFeaturesTools.OnCreate(axMapControl1.Object);
            axMapControl1.CurrentTool = pSelFeaturesTools as ITool;
            // Records the mode name in the shared pMouseOperate field so code that checks the
            // current mouse operation can tell selection mode is on.
            pMouseOperate = "SelFeature";
        }
        //绘制图元
        private void btnAddFeature_Click(object sender, EventArgs e)
        {

            try
            {
                // The create-feature class acts as both command and tool: OnClick activates it,
                // then it is assigned as CurrentTool so map clicks sketch new features.
                ICommand pCommand = new CreateFeatureToolClass();  //实例化增加要素命令
                pCommand.OnCreate(axMapControl1.Object);
                pCommand.OnClick();
                this.axMapControl1.CurrentTool = pCommand as ITool;
                // The crosshair pointer is set only after the tool is installed; if any earlier
                // step throws, the pointer is left unchanged.
                this.axMapControl1.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
            }
            catch (Exception)
            {

            }
        }
        //删除图元事件
        private void btnDelFeature_Click(object sender, EventArgs e)
        {
            try
            {
                // The pointer is set before the command runs, so it becomes an arrow even if the
                // delete command then fails.
                axMapControl1.MousePointer = esriControlsMousePointer.esriPointerArrow;
                ICommand pCommand = new DelFeatureCommandClass();
                pCommand.OnCreate(axMapControl1.Object);
                pCommand.OnClick();

            }
            catch (Exception)
            {
            }
        }
        //移动节点
        private void btnMoveVertex_Click(object sender, EventArgs e)
        {

            try
            {
                // Unlike the add-feature handler, OnClick is not called; the tool becomes active
                // only through the CurrentTool assignment below.
                ICommand pCommand = new MoveVertexToolClass();  //实例化移动节点工具
                pCommand.OnCreate(axMapControl1.Object);
                this.axMapControl1.CurrentTool = pCommand as ITool;
                this.axMapControl1.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
            }
            catch (Exception)
            {

            }
        }
        #endregion
        //编辑工具条 点击事件
        private void 编辑ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opening the editing menu only calls InitObject; the edit buttons depend on whatever
            // that method sets up.
            this.InitObject();
        }
        //创建线图层，添加shp 新建-线图层
        public void  createNewLayer1()
        {
            //创建图层路径
            string file = this.filePaths;
            //创建图层名称
            string newFileName1 = "手动选取建筑物边缘线矢量化" + this.nameRaster;
            // Creates a polyline shapefile named from the fixed prefix plus nameRaster inside
            // filePaths; the 线图层 handler sets both fields before calling this.
            IWorkspaceFactory pWorkspaceFactory;
            pWorkspaceFactory = new ShapefileWorkspaceFactoryClass();
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = (IFieldsEdit)pFields;


            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = (IFieldEdit)pField;
            // The geometry field is named "shape" here while CreateFeatureClass below is given
            // "SHAPE" as the shape field name.
            pFieldEdit.Name_2 = "shape";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = (IGeometryDefEdit)pGeometryDef;
            pGeometryDefEdit.GeometryType_2 = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline;
            // The new layer's spatial reference comes from the map control, not from the layer
            // located in the loop below.
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;
            IMap map = axMapControl1.Map;
            // Layer 0 is the fallback; the loop replaces it with the first layer whose name
            // contains "shp", e.g. "roads.shp". With no layers at all get_Layer(0) throws.
            ILayer layer = axMapControl1.get_Layer(0);
            int i=0;
            for(; i<axMapControl1.LayerCount;i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    layer = axMapControl1.get_Layer(i);
                    break;
                }
            }
            // If the chosen layer is not a feature layer (for example a raster at index 0 when no
            // name contains "shp"), the cast gives null and this line throws; the method has no
            // catch, so the caller receives the exception.
            IFeatureClass featureClass = (layer as IFeatureLayer).FeatureClass;
            ISpatialReference iSpatialReference = (featureClass as IGeoDataset).SpatialReference;
            IProjectedCoordinateSystem iProjectedCoordinateSystem = iSpatialReference as IProjectedCoordinateSystem;

            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem spatialReference1 = spatialReferenceFactory as IProjectedCoordinateSystem;

            // The geometry definition is attached before the field is added, so the field enters
            // the collection complete.
            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);
            // Nine double attribute fields follow the geometry field, in this order, each with the
            // same name and alias.
            string[] fieldname = { "编号", "长度", "sPointZ", "ePointZ", "differentZ", "startX", "startY", "endX", "endY" };
            for (i = 0; i < fieldname.Length; i++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 50;
                pFieldEdit.Name_2 = fieldname[i];
                pFieldEdit.AliasName_2 = fieldname[i];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }

            // OpenFromFile takes the folder path, not a file name; the second argument is the
            // window handle, 0 here.
            IFeatureWorkspace pfeatureWorkSpace = (IFeatureWorkspace)pWorkspaceFactory.OpenFromFile(file, 0);
            // No CLSID or extension CLSID is given (null), the class holds simple features, and
            // the shape field is SHAPE with the default configuration keyword.
            pfeatureWorkSpace.CreateFeatureClass(newFileName1 + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");


            // 添加shp文件
            axMapControl1.AddShapeFile(file, newFileName1 + ".shp");
        }
        //线图层新建
        private void 线图层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The folder returned by createDirectory becomes filePaths, which createNewLayer1
            // reads as the target folder.
            this.filePaths = this.createDirectory();
            // nameRaster is taken from the first layer whose name contains ".img", cutting at the
            // last dot: "dem.img" gives "dem". If none matches, nameRaster keeps its previous
            // value.
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains(".img"))
                {
                    string con = axMapControl1.get_Layer(i).Name;
                    this.nameRaster = con.Remove(con.LastIndexOf("."));
                    break;
                }
            }
            //创建线图层shp文件
            createNewLayer1();
        }
        //新建分析图层
        private void 简单场景ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same folder and raster-name setup as the 线图层 handler; the steps below depend on
            // filePaths and nameRaster.
            this.filePaths = this.createDirectory();
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains(".img"))
                {
                    string con = axMapControl1.get_Layer(i).Name;
                    this.nameRaster = con.Remove(con.LastIndexOf("."));
                    break;
                }
            }
            
            //创建阴影矢量化文件，点、线

            createNewLayer();
            //原栅格文件添加几何信息点属性，

            getRasterAttribute();
            // Both controls are refreshed after the raster attributes are added and before
            // clipLine, so the map and the layer list show the new layers before the export steps
            // run.
            axMapControl1.Refresh();
            axTOCControl1.Refresh();
            

            //阴影矢量化文件数据选择性导出
            clipLine();
            // attributeID runs after clipLine; the two calls keep this order.
            attributeID();
            // Layers 0 and 1 are defaults; the loop has no break, so when several layer names
            // contain a substring the last matching layer wins.
            IFeatureLayer layer1 = axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureLayer layer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)//遍历图层寻找需要的图层
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))//获取结果图层
                {
                    layer1 = axMapControl1.get_Layer(i) as IFeatureLayer;

                }
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))//获取矢量化图层
                {
                    layer2 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
        }
        private void 粗差剔除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        //复杂地形
        private void 复杂地形ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The polylines are stored in the allPolyline field before the contour matching and
            // height steps that follow.
            this.allPolyline = this.getAllPolylines();
            //获取等高线图层
            string name0 = "等高线";
            // GetLayerByName returns null when no layer has this name, and that null is passed on
            // to matchPointAndContour.
            IFeatureLayer layerContour = this.GetLayerByName(name0) as IFeatureLayer;
            this.matchPointAndContour(layerContour);
            //计算起止点高度
            this.startAndEndHeight();

            //获取结果图层
            string name1 = "分析结果";
            IFeatureLayer layerAnalysis = this.GetLayerByName(name1) as IFeatureLayer;
            // Throws if no layer named "分析结果" exists, because layerAnalysis is then null.
            IFeatureClass featureClass1 = layerAnalysis.FeatureClass;

            //获取矢量化shp文件
            string name2 = "矢量化shp";
            IFeatureLayer layervector = this.GetLayerByName(name2) as IFeatureLayer;
            IFeatureClass featureClass2 = layervector.FeatureClass;

            // Receives the analysis result class first and the vectorised class second; the same
            // argument order is used by the other analysis menu items.
            this.averageValue1(featureClass1, featureClass2);
        }
        //平均值法属性表
        private void 平均值法ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //获取图层
            IFeatureLayer layer1 = axMapControl1.get_Layer(0) as IFeatureLayer;
            // Layers 0 and 1 are defaults when no name matches; if a default is not a feature
            // layer, the cast yields null and the FeatureClass access below throws.
            IFeatureLayer layer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)//遍历图层寻找需要的图层
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))//获取结果图层
                {
                    layer1 = axMapControl1.get_Layer(i) as IFeatureLayer;
                    
                }
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))//获取矢量化图层
                {
                    layer2 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            // Receives the result layer's class first and the vectorised layer's class second.
            averageValuess(layer1.FeatureClass, layer2.FeatureClass);
        }
        //中占点值法
        private void 中值计算ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //获取图层
            IFeatureLayer layer1 = axMapControl1.get_Layer(0) as IFeatureLayer;
            // Layer lookup identical to the 平均值法 handler: substring match, no break, last match
            // wins.
            IFeatureLayer layer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)//遍历图层寻找需要的图层
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))//获取结果图层
                {
                    layer1 = axMapControl1.get_Layer(i) as IFeatureLayer;

                }
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))//获取矢量化图层
                {
                    layer2 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            // Only the called method differs from the 平均值法 handler; the arguments are the same two
            // feature classes.
            medianValue2(layer1.FeatureClass, layer2.FeatureClass);
        }
        //拉依达准则
        private void 拉依达准则ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //获取图层
            IFeatureLayer layer1 = axMapControl1.get_Layer(0) as IFeatureLayer;
            // Layer lookup identical to the 平均值法 handler, with the same fallback to layers 0 and
            // 1.
            IFeatureLayer layer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)//遍历图层寻找需要的图层
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))//获取结果图层
                {
                    layer1 = axMapControl1.get_Layer(i) as IFeatureLayer;

                }
                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))//获取矢量化图层
                {
                    layer2 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            // Same argument order as the other analysis items: result class, then vectorised
            // class.
            averageValue(layer1.FeatureClass, layer2.FeatureClass);
        }
        //获得树状图高度-已淘汰
        private void 高度计算ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click opens a new modeless window; earlier windows stay open.
            HeightCalculation formHeight = new HeightCalculation();
            formHeight.Show();
        }
        private void axMapControl1_OnMouseDown(object sender, IMapControlEvents2_OnMouseDownEvent e)
        {
        }
        //图层目录右键菜单
        private void axTOCControl1_OnMouseDown(object sender, ITOCControlEvents_OnMouseDownEvent e)
        {
            try
            {
                // Button 2 is the right mouse button in the Engine control events; other buttons
                // do nothing here.
                if (e.button == 2)
                {
                    esriTOCControlItem pItem = esriTOCControlItem.esriTOCControlItemNone;
                    IBasicMap pBasicMap = null;
                    ILayer pLayer = null;
                    object pUnk = null;
                    object pData = null;
                    // HitTest fills the ref arguments with the item type and layer under the
                    // cursor; all start as none or null so a miss leaves them empty.
                    axTOCControl1.HitTest(e.x, e.y, ref pItem, ref pBasicMap, ref pLayer, ref pUnk, ref pData);
                    // Assigned on every right-click, so it becomes null when the click is on a
                    // non-feature layer or on empty space.
                    pTocFeatureLayer = pLayer as IFeatureLayer;
                    if (pItem == esriTOCControlItem.esriTOCControlItemLayer && pTocFeatureLayer != null)
                    {
                        // Control.MousePosition is in screen coordinates, which is what
                        // ContextMenuStrip.Show expects here.
                        contextMenuStrip1.Show(Control.MousePosition);
                    }
                }
            }
            catch
            {
            }
        }
        //打开属性表
        private void btnAttribute_Click(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is hidden rather than disposed on close, so one
            // instance is normally reused; a new one is made only on first use or after disposal.
            if (frmAttribute == null || frmAttribute.IsDisposed)
            {
                frmAttribute = new FormAttribute();
            }
            // Uses the layer from the last right-click in the table of contents; it is null if no
            // feature layer has been right-clicked yet.
            frmAttribute.CurFeatureLayer = pTocFeatureLayer;
            // InitUI runs on every open so a reused form reflects the current layer, not the
            // previous one.
            frmAttribute.InitUI();
            frmAttribute.ShowDialog();
        }
        private void 高度获取ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        //获取所有图层的多边形数据
        public List<IFeature> getAllpolygon_buildinglayer(ESRI.ArcGIS.Carto.ILayer pLayer, List<IFeature> allPolygons)
        {
            // The caller's list is cleared, filled and returned as the same instance, so any
            // earlier contents are lost.
            allPolygons.Clear();
            IFeatureLayer pFeatureLayerc = pLayer as IFeatureLayer;
            IFeatureClass pFeatureClasslayer = pFeatureLayerc.FeatureClass;
            IQueryFilter pQueryFilterlayer = new QueryFilterClass();
            // An empty where clause selects every row.
            pQueryFilterlayer.WhereClause = "";
            // Recycling is false so each NextFeature returns a separate object; this matters
            // because every feature is kept in the list after the cursor moves on.
            IFeatureCursor pFeatureCursorlayer = pFeatureClasslayer.Search(pQueryFilterlayer, false);
            IFeature pFeaturelayer = pFeatureCursorlayer.NextFeature();
            while (pFeaturelayer != null)
            {
                allPolygons.Add(pFeaturelayer);
                pFeaturelayer = pFeatureCursorlayer.NextFeature();
            }
            return allPolygons;
        }
        //获取多边形上指点高度
        public List<double> get_polygon_point(IPolygon polygon)
        {
            // Returns four values: maximum X, the Y at that X, minimum X, the Y at that X.
            // Example: vertices (1,5),(4,2),(1,7),(4,9) give [4,2,1,5].
            IPointCollection pointCollection1 = polygon as IPointCollection;
            List<double> lengthValues = new List<double>();
            List<double> heightValues = new List<double>();//获取高度值
            List<double> value = new List<double>();
            // X goes into lengthValues and Y into heightValues at the same index, so index i pairs
            // both coordinates of vertex i.
            for (int i = 0; i < pointCollection1.PointCount; i++)
            {
                IPoint point1 = pointCollection1.get_Point(i);
                lengthValues.Add(Convert.ToDouble(point1.X.ToString()));
                heightValues.Add(Convert.ToDouble(point1.Y.ToString()));
            }
            //获取横坐标最大值
            double max_x = lengthValues.Max();
            value.Add(max_x);
            // IndexOf returns the first occurrence, so when several vertices share the extreme X
            // the earliest vertex's Y is used. With no points, Max throws.
            int max_x_index = lengthValues.IndexOf(max_x);
            double max_x_y = heightValues[max_x_index];
            value.Add(max_x_y);
            //获取横坐标最小值
            double min_x = lengthValues.Min();
            value.Add(min_x);
            int min_x_index = lengthValues.IndexOf(min_x);
            double min_x_y = heightValues[min_x_index];
            value.Add(min_x_y);
            return value;
        }

        //创建线图层
        public void createNewLayer_polyline_layer(string layer_name,string name)
        {
            //创建图层路径
            string file = this.filePaths;
            //创建图层名称
            string newFileName1 = layer_name + name;
            // The shapefile name is layer_name followed by name, written into the folder in
            // filePaths.
            IWorkspaceFactory pWorkspaceFactory;
            pWorkspaceFactory = new ShapefileWorkspaceFactoryClass();
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = (IFieldsEdit)pFields;


            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = (IFieldEdit)pField;
            pFieldEdit.Name_2 = "shape";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = (IGeometryDefEdit)pGeometryDef;
            pGeometryDefEdit.GeometryType_2 = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline;
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;
            IMap map = axMapControl1.Map;
            ILayer layer = axMapControl1.get_Layer(0);
            int i = 0;
            for (; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    layer = axMapControl1.get_Layer(i);
                    break;
                }
            }
            IFeatureClass featureClass = (layer as IFeatureLayer).FeatureClass;
            ISpatialReference iSpatialReference = (featureClass as IGeoDataset).SpatialReference;
            IProjectedCoordinateSystem iProjectedCoordinateSystem = iSpatialReference as IProjectedCoordinateSystem;

            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem spatialReference1 = spatialReferenceFactory as IProjectedCoordinateSystem;

            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);
            // Eight double fields; each name is at most ten characters, the dBASE limit for
            // shapefile field names.
            string[] fieldname = { "编号", "长度", "ID", "OBJECTID", "OBJECTID_b", "OBJECTID_s", "shadow_len", "length" };
            for (i = 0; i < fieldname.Length; i++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = fieldname[i];
                pFieldEdit.AliasName_2 = fieldname[i];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }
            // Added after the doubles, so categorys is the last attribute column and the only text
            // field.
            string[] fieldname1 = { "categorys" };
            for (i = 0; i < fieldname1.Length; i++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = fieldname1[i];
                pFieldEdit.AliasName_2 = fieldname1[i];
                // Length 100 is the maximum text length stored for categorys.
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                pFieldsEdit.AddField(pField);
            }
            // Same workspace and creation steps as createNewLayer1; only the field set and the
            // file name differ.
            IFeatureWorkspace pfeatureWorkSpace = (IFeatureWorkspace)pWorkspaceFactory.OpenFromFile(file, 0);
            pfeatureWorkSpace.CreateFeatureClass(newFileName1 + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");


            // 添加shp文件
            axMapControl1.AddShapeFile(file, newFileName1 + ".shp");
        }
        //创建点图层
        public void createNewLayer_point_layer(string layer_name,string name)
        {
            //创建图层路径
            string file = this.filePaths;
            //创建图层名称
            string newFileName1 = layer_name + name;
            // Identical to createNewLayer_polyline_layer in field layout and naming; only the
            // geometry type differs.
            IWorkspaceFactory pWorkspaceFactory;
            pWorkspaceFactory = new ShapefileWorkspaceFactoryClass();
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = (IFieldsEdit)pFields;


            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = (IFieldEdit)pField;
            pFieldEdit.Name_2 = "shape";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = (IGeometryDefEdit)pGeometryDef;
            // Point geometry is the single difference from the polyline variant.
            pGeometryDefEdit.GeometryType_2 = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint;
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;
            IMap map = axMapControl1.Map;
            ILayer layer = axMapControl1.get_Layer(0);
            int i = 0;
            for (; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    layer = axMapControl1.get_Layer(i);
                    break;
                }
            }
            IFeatureClass featureClass = (layer as IFeatureLayer).FeatureClass;
            ISpatialReference iSpatialReference = (featureClass as IGeoDataset).SpatialReference;
            IProjectedCoordinateSystem iProjectedCoordinateSystem = iSpatialReference as IProjectedCoordinateSystem;

            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem spatialReference1 = spatialReferenceFactory as IProjectedCoordinateSystem;

            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);
            // Same eight double fields as the polyline layer, in the same order.
            string[] fieldname = { "编号", "长度", "ID", "OBJECTID", "OBJECTID_b", "OBJECTID_s", "shadow_len", "length" };
            for (i = 0; i < fieldname.Length; i++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = fieldname[i];
                pFieldEdit.AliasName_2 = fieldname[i];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }
            string[] fieldname1 = { "categorys" };
            for (i = 0; i < fieldname1.Length; i++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = fieldname1[i];
                pFieldEdit.AliasName_2 = fieldname1[i];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                pFieldsEdit.AddField(pField);
            }
            IFeatureWorkspace pfeatureWorkSpace = (IFeatureWorkspace)pWorkspaceFactory.OpenFromFile(file, 0);
            // The file is created in filePaths and then added to the map under the same name.
            pfeatureWorkSpace.CreateFeatureClass(newFileName1 + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");


            // 添加shp文件

            axMapControl1.AddShapeFile(file, newFileName1 + ".shp");
        }
    }

}
