/*
 * Builds per-shadow line-length statistics in an ArcGIS map control from a raster and its
 * vectorized shadow polygons. createNewLayer makes an empty polyline shapefile; clipLine cuts the
 * 平行线 layer by the 矢量化shp layer through Clip; attributeID and matchAttribute then give each
 * clipped line the ID of its shadow in 编号 and its endpoint distance in 长度. averageValue runs
 * pautaCriterion for each ID to delete outlier lines, and averageValue2 and the
 * matchPolylinePolygon methods write mean or median lengths back onto the shadow features with
 * that ID. Layers are found by name substring, so layer names link the steps, while the form
 * fields filePaths, nameRaster, k1 and arr2 carry state between methods. createBuffer separately
 * draws buffers around outline polygons that overlap no shadow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Controls;
using System.Windows;
using Microsoft.Win32;




namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        //创建一个新的shapefile
        public void createNewLayer()
        {
            // The shapefile goes into the folder in filePaths, the same folder clipLine passes to
            // Clip, and its name starts with 平行线 so that clipLine can find it with
            // GetLayerByName("平行线").
            string outFilePath = filePaths;
            string filename = "平行线" + nameRaster;
            IWorkspaceFactory pWsF = new ShapefileWorkspaceFactoryClass();
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = (IFieldsEdit)pFields;
            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = (IFieldEdit)pField;
            pFieldEdit.Name_2 = "shape";
            // The geometry field holds polylines in the map control's spatial reference, and it is
            // added to the field set before any attribute field.
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = (IGeometryDefEdit)pGeometryDef;
            pGeometryDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolyline;
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;
            IMap pMap = axMapControl1.Map;

            ILayer pLayer = axMapControl1.get_Layer(0);

            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    pLayer = axMapControl1.get_Layer(i);
                    break;
                }
            }
            IFeatureClass pFeatureClass = (pLayer as IFeatureLayer).FeatureClass;
            ISpatialReference pSR = (pFeatureClass as IGeoDataset).SpatialReference;//得到shp文件坐标系
            IProjectedCoordinateSystem pPS = pSR as IProjectedCoordinateSystem;
            ISpatialReferenceFactory2 m_pSpatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem m_pProjCoordinateSystem = m_pSpatialReferenceFactory as IProjectedCoordinateSystem;
            // The geometry definition is attached before AddField, so the shape field carries it
            // when the class is created.
            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);
            //添加属性字段
            string[] names = {"编号","长度", "sPointZ", "ePointZ", "differentZ", "startX", "startY", "endX", "endY" }; ;
            // Each of these nine names becomes a double field; 编号 and 长度 are the two that
            // matchAttribute fills and that pautaCriterion and the matchPolylinePolygon methods
            // read back by name.
            for (int j = 0; j < names.Length; j++)
            {
                pField = new FieldClass();
                pFieldEdit = (IFieldEdit)pField;
                pFieldEdit.Length_2 = 50;
                pFieldEdit.Name_2 = names[j];
                pFieldEdit.AliasName_2 = names[j];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }
            IWorkspace pWs = (IWorkspace)pWsF.OpenFromFile(outFilePath, 0);
            IFeatureWorkspace pFeatWs = (IFeatureWorkspace)pWs;
            // The class is created empty in the opened folder, and AddShapeFile then loads it from
            // that same folder and file name as a new map layer.
            pFeatWs.CreateFeatureClass(filename + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
            axMapControl1.AddShapeFile(outFilePath, filename + ".shp");
        }

        private void 读取影响ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //读取影像，然后显示出来
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.RestoreDirectory = true;
            ofd.Title = "选择文件";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string filePath = ofd.FileName;
                // The path is split at the last directory separator: the folder is opened as a
                // raster workspace, and the file name is the dataset inside it.
                int pos = filePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                string path = filePath.Substring(0, pos);
                string name = filePath.Substring(pos + 1, filePath.Length - pos - 1);
                IWorkspaceFactory workSpaceFactory = new RasterWorkspaceFactoryClass();
                IWorkspace workSpace = workSpaceFactory.OpenFromFile(path, 0);
                IRasterWorkspace rasterWorkSpace = (IRasterWorkspace)workSpace;
                IRasterDataset rasterDataset = rasterWorkSpace.OpenRasterDataset(name);
                IRasterPyramid3 rasPyramid = rasterDataset as IRasterPyramid3;
                // The opened dataset is kept in the form field m_rasterDataset, not only inside
                // the layer built from it below.
                m_rasterDataset = rasterDataset;
                IRasterLayer rasterLayer = new RasterLayer();
                rasterLayer.CreateFromDataset(rasterDataset);
                axMapControl1.AddLayer(rasterLayer);
                Refresh();
            }
        }
        // 裁剪分析
        public void clipLine()
        {
            // Both layers are found by name substring, and the clip runs only when both exist;
            // otherwise the method returns without doing anything or showing a message.
            ILayer lineLayer = GetLayerByName("平行线");
            ILayer shadowLayer = GetLayerByName("矢量化shp");
            if (lineLayer != null && shadowLayer != null)
            {
                IFeatureLayer pLineFeatureLayer = lineLayer as IFeatureLayer;
                IFeatureLayer pShadowFeatureLayer = shadowLayer as IFeatureLayer;

                IFeatureClass pLineFeatureClass = pLineFeatureLayer.FeatureClass;
                IFeatureClass pShadowFeatureClass = pShadowFeatureLayer.FeatureClass;
                // The result is written as the shapefile 裁剪分析结果 in filePaths; attributeID later
                // finds its layer through the substring 分析结果.
                IFeatureClass pfeatureclass = Clip(pLineFeatureClass, pShadowFeatureClass, filePaths, "裁剪分析结果");//裁剪
                if (pfeatureclass != null)
                {
                    // A null result adds nothing; otherwise the class is wrapped in a new layer
                    // named after its alias, added to the map, and the map and the table of
                    // contents are redrawn.
                    IFeatureLayer layer = new FeatureLayerClass();
                    layer.FeatureClass = pfeatureclass;
                    layer.Name = pfeatureclass.AliasName;
                    axMapControl1.AddLayer(layer);
                    axMapControl1.Refresh();
                    axTOCControl1.Refresh();
                }
            }
        }
        // 裁剪分析
        public IFeatureClass Clip(IFeatureClass pInputFeatureClass, IFeatureClass pClipFeatureClass, string filePath, string _pFileName)
        {
            // The output is described by name, not created here: it copies the input's shape type
            // and shape field name, so clipping polylines gives a polyline output.
            IFeatureClassName inputName = new FeatureClassNameClass();
            inputName.ShapeType = pInputFeatureClass.ShapeType;
            inputName.ShapeFieldName = pInputFeatureClass.ShapeFieldName;
            inputName.FeatureType = esriFeatureType.esriFTSimple;
            IWorkspaceName workspaceName = new WorkspaceNameClass();
            // The ProgID makes the output workspace a shapefile folder, so the result lands as a
            // shapefile named _pFileName inside filePath.
            workspaceName.WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory";
            workspaceName.PathName = filePath;
            IDatasetName datasetName = (IDatasetName)inputName;
            datasetName.Name = _pFileName;
            datasetName.WorkspaceName = workspaceName;
            IBasicGeoprocessor pBasicGeo = new BasicGeoprocessorClass();
            // The output takes the map control's spatial reference, not the input class's.
            pBasicGeo.SpatialReference = axMapControl1.SpatialReference;
            // The input features are clipped by the clip features with a tolerance of 0.01; the
            // input's selection flag is true and the clip's is false. The new class is returned
            // directly to the caller.
            IFeatureClass clipFeatureClass = pBasicGeo.Clip(pInputFeatureClass as ITable, true, pClipFeatureClass as ITable, false, 0.01, inputName);
            return clipFeatureClass;
        }
        // 通过图层名字返回layer
        private ILayer GetLayerByName(string layerName)
        {
            // Returns the first layer in map order whose name contains layerName rather than
            // equals it, so a short name also matches any longer name that includes it; returns
            // null when no layer matches.
            ILayer desLayer = null;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains(layerName))
                {
                    desLayer = axMapControl1.get_Layer(i);
                    break;
                }
            }
            return desLayer;
        }
        // 属性匹配、赋值
        public void matchAttribute(IFeatureClass pInputFeatureClass, IFeatureClass pClipFeatureClass)
        {
            // For each input feature the whole clip class is searched again, so the work grows
            // with the product of the two feature counts.
            IFeatureCursor ipFeatureCursor = pInputFeatureClass.Search(null, false);
            IFeature featOutput = ipFeatureCursor.NextFeature();
            while (featOutput != null)
            {
                int fldindex = featOutput.Fields.FindField("编号");
                IGeometry pInputPolylineGeo = featOutput.Shape;

                IFeatureCursor ipFeatureCursor2 = pClipFeatureClass.Search(null, false);
                IFeature featOutput2 = ipFeatureCursor2.NextFeature();
                while (featOutput2 != null)
                {
                    IGeometry pClipPolygonGeo = featOutput2.Shape;
                    IRelationalOperator rSPolyline = pClipPolygonGeo as IRelationalOperator;
                    // 判断平行线与阴影的空间关系
                    if (rSPolyline.Contains(pInputPolylineGeo) || rSPolyline.Crosses(pInputPolylineGeo))
                    {
                        // A polygon that contains the line or crosses it gives its ID to 编号. The
                        // inner loop does not stop at a match, so when several polygons qualify
                        // the last one in cursor order wins, and a line that matches none keeps
                        // its earlier 编号.
                        int indexID = featOutput2.Fields.FindField("ID");
                        string Id = featOutput2.get_Value(indexID).ToString();                  
                        featOutput.set_Value(fldindex, Id);
                        featOutput.Store();                  
                    }
                    featOutput2 = ipFeatureCursor2.NextFeature();
                }
                int indexLength = featOutput.Fields.FindField("长度");
                IPolyline pInputPolyline = featOutput.Shape as IPolyline;
                double x1 = pInputPolyline.FromPoint.X;
                double y1 = pInputPolyline.FromPoint.Y;
                double x2 = pInputPolyline.ToPoint.X;
                double y2 = pInputPolyline.ToPoint.Y;
                // 长度 is the straight distance from the first point to the last, rounded to two
                // decimals, not the length along any bends: from (0, 0) to (3, 4) it is 5.00. It
                // is set for every line, matched or not.
                double lineLength = System.Math.Round(Math.Sqrt(System.Math.Pow((x1 - x2), 2) + System.Math.Pow((y1 - y2), 2)), 2);   
                featOutput.set_Value(indexLength, lineLength);
                // This Store saves the length; a matched 编号 was already stored inside the inner
                // loop.
                featOutput.Store();
                featOutput = ipFeatureCursor.NextFeature();

            }

        }
        // 属性匹配的包装
        public void attributeID()
        {
            // The lines come from the first layer whose name contains 分析结果, which the clip output
            // named in clipLine does, and the polygons from the layer whose name contains 矢量化shp.
            IFeatureLayer inputFeatureLayer = GetLayerByName("分析结果") as IFeatureLayer;
            IFeatureLayer pClipFeatureLayer = GetLayerByName("矢量化shp") as IFeatureLayer;            
            matchAttribute(inputFeatureLayer.FeatureClass, pClipFeatureLayer.FeatureClass);            
        }




        private void button3_Click(object sender, EventArgs e)
        {
        }

        // 平行线数据优化Pauta criterion
        public void averageValue(IFeatureClass featureclass, IFeatureClass pfeatureclass) {   
            //寻找id最大的值
            int maxId = 1;
            // The loop bound is the largest ID in the shadow class, starting from 1, so every ID
            // from 1 to maxId gets a pass even if it never occurs, and IDs below 1 get none. For
            // example, IDs 3, 7 and 5 give maxId 7 and seven passes.
            IFeatureCursor ThirdfeatureCursor = pfeatureclass.Search(null, false);
            IFeature ThirdfeatOutput = ThirdfeatureCursor.NextFeature();
            while (ThirdfeatOutput != null)
            {                
                int thirdIndexId = ThirdfeatOutput.Fields.FindField("ID");
                int thirdId = Convert.ToInt32(ThirdfeatOutput.get_Value(thirdIndexId)); //阴影ID                
                if (thirdId>maxId)
                {
                    maxId = thirdId;
                }
                ThirdfeatOutput = ThirdfeatureCursor.NextFeature();
            }

            List<double> lineLengths = new List<double>();
            List<IFeature> features = new List<IFeature>();
            //以每个id为单位提取平行线，按拉依达准则剔除异常线段
            for (int i = 1; i <= maxId; i++) {
                lineLengths.Clear();
                // Each pass searches the whole line class again and keeps only lines whose 编号
                // equals i; 编号 is stored as a double and Convert.ToInt32 rounds it to the nearest
                // integer.
                IFeatureCursor featureCursor = featureclass.Search(null, false);//以指定ID为单位提取
                IFeature featOutput = featureCursor.NextFeature();


                while (featOutput != null)
                {
                    int indexId = featOutput.Fields.FindField("编号");
                    int Id = Convert.ToInt32(featOutput.get_Value(indexId));
                    int indexLength = featOutput.Fields.FindField("长度");
                    double lineLength = Convert.ToDouble(featOutput.get_Value(indexLength));
                    if (Id == i)
                    {
                        lineLengths.Add(lineLength);
                        features.Add(featOutput);
                    }
                    featOutput = featureCursor.NextFeature();
                }


                //求平均值,Pauta criterion
                double sum2 = 0;
                foreach (double item in lineLengths)
                {
                    sum2 = sum2 + item;
                }
                double mean2 = Math.Round(sum2 / lineLengths.Count, 2);
                // pautaCriterion collects the lengths for ID i again by itself, deletes lines
                // farther than three standard deviations from their mean, and leaves the number
                // deleted in k1.
                pautaCriterion(featureclass, i);


                // When the first pass deleted anything, a second pass recomputes mean and
                // deviation from the remaining lines; no third pass is made, even if the second
                // one deletes more.
                if (k1 != 0)
                {
                    pautaCriterion(featureclass, i);
                }
            }
        }

        // 指定编号的平行线长度求平均
        public void averageValue2(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {
            //寻找id最大的值
            int maxId = 1;
            // Same search for the largest shadow ID as in averageValue, so IDs 1 to maxId are each
            // handled once.
            IFeatureCursor ThirdfeatureCursor = pfeatureclass.Search(null, false);
            IFeature ThirdfeatOutput = ThirdfeatureCursor.NextFeature();
            while (ThirdfeatOutput != null)
            {
                int thirdIndexId = ThirdfeatOutput.Fields.FindField("ID");
                int thirdId = Convert.ToInt32(ThirdfeatOutput.get_Value(thirdIndexId)); //阴影ID                
                if (thirdId > maxId)
                {
                    maxId = thirdId;
                }
                ThirdfeatOutput = ThirdfeatureCursor.NextFeature();
            }

            List<double> lineLengths = new List<double>();
            List<IFeature> features = new List<IFeature>();
            //以每个id为单位提取平行线，计算平均长度并赋值给对应阴影
            for (int i = 1; i <= maxId; i++)
            {
                lineLengths.Clear();
                IFeatureCursor featureCursor = featureclass.Search(null, false);//以指定ID为单位提取
                IFeature featOutput = featureCursor.NextFeature();


                while (featOutput != null)
                {
                    int indexId = featOutput.Fields.FindField("编号");
                    int Id = Convert.ToInt32(featOutput.get_Value(indexId));
                    int indexLength = featOutput.Fields.FindField("长度");
                    double lineLength = Convert.ToDouble(featOutput.get_Value(indexLength));
                    if (Id == i)
                    {
                        lineLengths.Add(lineLength);
                        features.Add(featOutput);
                    }
                    featOutput = featureCursor.NextFeature();
                }


                //求平均值
                double sum2 = 0;
                foreach (double item in lineLengths)
                {
                    sum2 = sum2 + item;
                }
                double mean2 = Math.Round(sum2 / lineLengths.Count, 2);
                // For ID i, matchPolylinePolygon writes the mean of its nonzero line lengths into
                // the length field of every shadow feature with that ID; an ID with no nonzero
                // lines is left untouched.
                matchPolylinePolygon(featureclass, pfeatureclass, i);
            }
        }


        private void button2_Click(object sender, EventArgs e)
        {
            // 获取矢量数据与平行线数据
            IFeatureLayer vectorLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureLayer lineLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("轮廓"))
                {
                    vectorLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    lineLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            createBuffer(vectorLayer, lineLayer);
        }

        // 根据矢量数据得到缓冲区
        public void createBuffer(IFeatureLayer featurelayer, IFeatureLayer pfeaturelayer)
        {
            // features gets every shadow feature that overlaps some outline; a shadow that
            // overlaps two outlines is added twice, so the count shown at the end counts
            // outline-shadow pairs, not distinct shadows.
            List<IFeature> features = new List<IFeature>();
            IActiveView pActiveView = axMapControl1.Map as IActiveView;
            IGraphicsContainer pGraphicsContainer = pActiveView as IGraphicsContainer;
            IFeatureClass pFeatureClass = featurelayer.FeatureClass;
            IFeatureCursor pCursor = pFeatureClass.Search(null, false);
            IFeature pF = pCursor.NextFeature();
            // The loop ends at the first feature that is not a polygon, so any polygons after it
            // in cursor order are not examined.
            while (pF != null && pF.Shape.GeometryType == esriGeometryType.esriGeometryPolygon)
            {
                    IGeometry pG = pF.Shape;
                    IPolygon polygon = pG as IPolygon;
                    IGeometry pClipGeo;
                    //获取矢量数据对应属性
                    IFeatureClass linefeatureclass = pfeaturelayer.FeatureClass;
                    // The second layer is searched afresh for each outline, and its shapes are
                    // used as polygons in the relation tests.
                    IFeatureCursor featureCursor = pfeaturelayer.Search(null, false);
                    IFeature pLineFeature = featureCursor.NextFeature(); //平行线数据
                    bool isNonselect = true;
                    //判断当前所选的图形是否与阴影数据重叠
                    while (pLineFeature != null)
                    {
                        pClipGeo = pLineFeature.Shape;
                        IPolygon linePolygon = pClipGeo as IPolygon;
                        IRelationalOperator pRSP1 = linePolygon as IRelationalOperator;
                        bool flag = false;
                        // The outline overlaps a shadow when the two areas partly cover each
                        // other, or when one lies wholly inside the other (an equal one included).
                        // An outline that only touches a shadow does not count.
                        flag = pRSP1.Overlaps(polygon) || pRSP1.Contains(polygon) || (polygon as IRelationalOperator).Contains(pClipGeo);
                        if (flag)
                        {
                            features.Add(pLineFeature);
                            isNonselect = false;
                        }
                        pLineFeature = featureCursor.NextFeature();
                    }
                    //若不存在则建立缓冲区，分析数据是否阴影轮廓相符
                    if (isNonselect)
                    {
                        // Only outlines that overlap no shadow get a buffer; Simplify runs on the
                        // outline first, and Buffer(2) grows it by 2 in the units of its
                        // coordinates.
                        ITopologicalOperator pTopo;
                        pTopo = (ITopologicalOperator)pG;
                        pTopo.Simplify();
                        IGeometry pGeo;
                        pGeo = pTopo.Buffer(2);//设置缓冲区的大小
                        IScreenDisplay pScreenDisplay = pActiveView.ScreenDisplay;//创建一个符号来表示一个多边形元素作为一个符号面               
                        ISimpleFillSymbol simpleFillSymbol = new SimpleFillSymbolClass();
                        // The null fill style leaves the buffer's interior unfilled.
                        simpleFillSymbol.Style = esriSimpleFillStyle.esriSFSNull;
                        RgbColor pRgbColor = new RgbColorClass();
                        pRgbColor.Blue = 200;
                        pRgbColor.Red = 211;
                        pRgbColor.Green = 100;
                        pRgbColor.Transparency = 1;
                        simpleFillSymbol.Color = pRgbColor;
                        IFillShapeElement pPolygonElement = new PolygonElementClass();
                        IElement pElement = (IElement)pPolygonElement;
                        pElement.Geometry = pGeo;
                        pPolygonElement.Symbol = simpleFillSymbol as IFillSymbol;
                        // The buffer is added as a graphic element in the map's graphics
                        // container, not as a feature, so it is written to no shapefile.
                        pGraphicsContainer.AddElement((IElement)pPolygonElement, 0);//增加显示
                    }
                    //获取矢量数据的下一条属性信息
                    pF = pCursor.NextFeature();
                
            }
            string stred = features.Count.ToString();
            // The message shows how many entries were added to features.
            MessageBox.Show(stred);
            pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);//刷新地图,没有刷新会导致画出来的面不显示
        }

        // 拉依达准则,第i条id
        public int pautaCriterion(IFeatureClass featureclass, int i)
        {
            List<double> arr1 = new List<double>();
            arr1.Clear();
            IFeatureCursor featurecursor = featureclass.Search(null, false);
            IFeature featureObject = featurecursor.NextFeature();
            while (featureObject != null)
            {
                int indexId = featureObject.Fields.FindField("编号");
                int Id = Convert.ToInt32(featureObject.get_Value(indexId));
                int indexLength = featureObject.Fields.FindField("长度");
                double lineLength = Convert.ToDouble(featureObject.get_Value(indexLength));
                if (Id == i)
                {
                    arr1.Add(lineLength);
                }
                featureObject = featurecursor.NextFeature();
            }
            // k1 is a form field reset here so it counts only this call's deletions; averageValue
            // reads it after the call, and the same count is returned.
            k1 = 0;
            //求平均值,Pauta criterion
            double sum = 0;
            double[] lengths = arr1.ToArray();
            foreach (double item in arr1)
            {
                sum = sum + item;
            }
            // The mean is rounded to two decimals before the deviations are taken from it.
            double mean = Math.Round(sum / lengths.Length, 2);
            //在假设检验Xi的密度函数为正态分布时，拉依达准则可以剔除任何偏差的概率小于0.03%的平行线（所取区域有限，只能近似为正态分布来计算）。
            //估算标准差
            double sqrtDev = 0;
            double sum1 = 0;
            for (int j = 0; j < lengths.Length; j++)
            {
                double temp = lengths[j];
                double cs = Math.Pow((temp - mean),2);
                sum1 += cs;
            }
            // Sample standard deviation, dividing by n - 1. With one line this divides by zero,
            // giving NaN or infinity in double arithmetic, and no deviation exceeds that, so
            // nothing is deleted; with no lines the mean is NaN and no line matches anyway.
            sqrtDev = Math.Sqrt(sum1 / (lengths.Length - 1));
            //根据|v_i|=|l_i-mean|>3*gama，判读数据是否剔除，gama是标准偏差
            IFeatureCursor pCursor3 = featureclass.Update(null, false);
            IFeature f3 = pCursor3.NextFeature();
            while (f3 != null)
            {
                int thirdIndexId = f3.Fields.FindField("编号");
                int thirdId = Convert.ToInt32(f3.get_Value(thirdIndexId));
                if (i == thirdId)
                {
                    int indexLength = f3.Fields.FindField("长度");
                    double lineLength = Convert.ToDouble(f3.get_Value(indexLength));
                    double deviation = Math.Abs(lineLength - mean);
                    // A line is removed only when it lies more than three deviations from the
                    // mean. With ten or fewer lines for an ID no line can ever lie that far, since
                    // the largest possible deviation is (n - 1) / √n times the sample deviation.
                    // Example with eleven lines, ten of 10 and one of 21: mean 11.00, squared
                    // deviations 10 + 100 = 110, deviation √(110 / 10) ≈ 3.317, limit ≈ 9.95, and
                    // |21 - 11| = 10 exceeds it, so that line is deleted.
                    if (deviation > 3 * sqrtDev)
                    {
                        // DeleteFeature removes the current row through the update cursor, and the
                        // cursor then continues with the next feature without restarting.
                        pCursor3.DeleteFeature();//删除不符合的线段
                        k1 = k1 + 1;
                    }
                }
                f3 = pCursor3.NextFeature();
            }           
            return k1;
        }


        // 匹配平行线、阴影中心线，并构造中值属性
        public void matchPolylinePolygon(IFeatureClass featureclass, IFeatureClass pfeatureclass, int i)
        {
            // arr2 is a shared form field, cleared first so lengths gathered for an earlier ID do
            // not carry over.
            arr2.Clear();
            double sum3 = 0;//求平均平行线长度
            int count3 = 0;//平行线数目
            double mean3 = 0;
            IFeatureCursor featurecursor = featureclass.Search(null, false);
            IFeature featObject = featurecursor.NextFeature();
            while (featObject != null)
            {
                int indexId = featObject.Fields.FindField("编号");
                int Id = Convert.ToInt32(featObject.get_Value(indexId));
                int indexLength = featObject.Fields.FindField("长度");
                double lineLength = Convert.ToDouble(featObject.get_Value(indexLength));
                if (Id == i)
                {
                    arr2.Add(lineLength);
                }
                featObject = featurecursor.NextFeature();
            }
            double[] lengths = arr2.ToArray();
            //取值是否为0，求平均值
            for (int k = 0; k < lengths.Length; k++)
            {
                // Zero lengths are left out of both the sum and the count. For example, lengths 0,
                // 4 and 6 give 10 / 2 = 5.00. If every length is zero or the ID has no lines, there
                // is no mean, and nothing is written.
                if (lengths[k] != 0)
                {
                    count3++;
                    sum3 = sum3 + lengths[k];
                }
            }
            if (count3 == 0) return;
            mean3 = Math.Round(sum3 / count3, 2);
            //匹配中值长度
            IFeatureCursor pThirdCursor = pfeatureclass.Search(null, false);
            IFeature thirdf = pThirdCursor.NextFeature();
            while (thirdf != null)
            {

                int thirdIndexId = thirdf.Fields.FindField("ID");
                int thirdId = Convert.ToInt32(thirdf.get_Value(thirdIndexId));
                if (thirdId == i)
                {
                    int fldindex = thirdf.Fields.FindField("length");//赋值对应的中值
                    thirdf.set_Value(fldindex, mean3);
                    thirdf.Store();
                }
                thirdf = pThirdCursor.NextFeature();
            }
        }

        // 匹配平行线、阴影中心线，并构造中值属性(在优化数据中取中值)
        public void matchPolylinePolygon1(IFeatureClass featureclass, IFeatureClass pfeatureclass, int i)
        {
            // Same computation as matchPolylinePolygon: the mean of the nonzero lengths for ID i
            // goes into the length field of the shadows with that ID.
            arr2.Clear();
            double sum3 = 0;//求平均平行线长度
            int count3 = 0;//平行线数目
            double mean3 = 0;
            IFeatureCursor featurecursor = featureclass.Search(null, false);
            IFeature featObject = featurecursor.NextFeature();
            while (featObject != null)
            {
                int indexId = featObject.Fields.FindField("编号");
                int Id = Convert.ToInt32(featObject.get_Value(indexId));
                int indexLength = featObject.Fields.FindField("长度");
                double lineLength = Convert.ToDouble(featObject.get_Value(indexLength));
                if (Id == i)
                {
                    arr2.Add(lineLength);
                }
                featObject = featurecursor.NextFeature();
            }
            double[] lengths = arr2.ToArray();
            //取值是否为0，求平均值
            for (int k = 0; k < lengths.Length; k++)
            {
                if (lengths[k] != 0)
                {
                    count3++;
                    sum3 = sum3 + lengths[k];
                }
            }
            if (count3 == 0) return;
            // Rounded to two decimals before it is written.
            mean3 = Math.Round(sum3 / count3, 2);
            //匹配中值长度
            IFeatureCursor pThirdCursor = pfeatureclass.Search(null, false);
            IFeature thirdf = pThirdCursor.NextFeature();
            while (thirdf != null)
            {

                int thirdIndexId = thirdf.Fields.FindField("ID");
                int thirdId = Convert.ToInt32(thirdf.get_Value(thirdIndexId));
                if (thirdId == i)
                {
                    int fldindex = thirdf.Fields.FindField("length");//赋值对应的中值
                    thirdf.set_Value(fldindex, mean3);
                    thirdf.Store();
                }
                thirdf = pThirdCursor.NextFeature();
            }
        }

        // 匹配平行线、阴影中心线，并构造中值属性，(在优化数据中取中位数)
        public void matchPolylinePolygon2(IFeatureClass featureclass, IFeatureClass pfeatureclass, int i)
        {
            // arr2 is cleared again so this ID's median uses only its own lines.
            arr2.Clear();            
            IFeatureCursor featurecursor = featureclass.Search(null, false);
            IFeature featObject = featurecursor.NextFeature();
            while (featObject != null)
            {
                int indexId = featObject.Fields.FindField("编号");
                int Id = Convert.ToInt32(featObject.get_Value(indexId));
                int indexLength = featObject.Fields.FindField("长度");
                double lineLength = Convert.ToDouble(featObject.get_Value(indexLength));
                if (Id == i)
                {
                    arr2.Add(lineLength);
                }
                featObject = featurecursor.NextFeature();
            }
            double[] lengths = arr2.ToArray();
            //求中位数
            Array.Sort(lengths);
            // Integer division picks the upper of the two middle values when the count is even.
            // For example, [2, 3, 5, 7] gives index 2, so 5, not 4. With no lines for this ID there
            // is no median, and nothing is written.
            if (lengths.Length == 0) return;
            int mid = lengths.Length / 2;
            // Unlike the mean methods, the median counts zero-length lines: lengths 0, 0 and 6
            // give 0.
            double median = lengths[mid];

            //匹配中值长度
            IFeatureCursor pThirdCursor = pfeatureclass.Search(null, false);
            IFeature thirdf = pThirdCursor.NextFeature();
            while (thirdf != null)
            {

                int thirdIndexId = thirdf.Fields.FindField("ID");
                int thirdId = Convert.ToInt32(thirdf.get_Value(thirdIndexId));
                if (thirdId == i)
                {
                    // The median goes into the median field, not length, so a shadow can hold both
                    // a mean and a median.
                    int fldindex = thirdf.Fields.FindField("median");//赋值对应的中值
                    thirdf.set_Value(fldindex, median);
                    thirdf.Store();
                }
                thirdf = pThirdCursor.NextFeature();
            }
        }
    }
}
