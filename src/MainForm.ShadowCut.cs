/*
 * Builds polygon shapefiles with measurement fields and fills the map layers used to split shadows
 * from buildings. Two corner points are written per building. Each building is paired with the
 * shadow whose intersection with its envelope is largest. Each point is then buffered to pick one
 * crossing line from a parallel-line layer, which is stored in a cut-line layer tagged with the
 * building and shadow ids. cut_shadow keeps the part of a shadow between two such lines and passes
 * the cut pieces through four form fields. Layers are found by substrings of their names in
 * axMapControl1, so those names must stay stable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;

namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        /// <summary>
        /// Creates an empty polygon shapefile named layer_name followed by name in the folder held
        /// by filePaths, and adds it to the map. Its attributes are a geometry field in the map
        /// control's spatial reference, nine double fields for ids and measurements and one text
        /// field, categorys. The double fields include OBJECTID_b and OBJECTID_s, the names
        /// point_buffer_polyline writes. Example: layer_name "build_shadow_" and name "1" give
        /// build_shadow_1.shp.
        /// </summary>
        public void createNewLayer_polygon_layer(string layer_name, string name)
        {
            string filepath = filePaths;

            //存储新建的矢量数据的名称
            string shapefileName = layer_name + name;

            //创建一个工作空间工厂
            IWorkspaceFactory pWorkspaceFactory = new ShapefileWorkspaceFactoryClass();

            //创建一个字段集类
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;

            //创建一个字段类
            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = pField as IFieldEdit;

            //开始创建矢量数据
            //创建一个Shape字段，在创建其他属性字段时，初始化时默认设置为ShapeField,
            //IGeometryDef不是CreateObject创建的对象，所以要用New关键字创建新的对象
            pFieldEdit.Name_2 = "shape";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = pGeometryDef as IGeometryDefEdit;
            pGeometryDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;

            //在建立新图层的同时，创建一定的字段记录相关属性测量结果.
            IMap pMap = this.axMapControl1.Map;
            // Starts at layer 0 and takes the first layer whose name contains shp. The map must
            // hold at least one layer, and the chosen layer must be a feature layer or the cast
            // below throws.
            ILayer pLayer = this.axMapControl1.get_Layer(0);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    pLayer = axMapControl1.get_Layer(i);
                    break;
                }
            }

            IFeatureClass pFC = ((IFeatureLayer)pLayer).FeatureClass;

            ISpatialReference pSpatialReference = ((IGeoDataset)pFC).SpatialReference;
            //依据投影坐标系类创建对象
            IProjectedCoordinateSystem pPCS = pSpatialReference as IProjectedCoordinateSystem;

            //依据投影对坐标系之间的变换进行转换
            ISpatialReferenceFactory2 spatialFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem pProject = spatialFactory as IProjectedCoordinateSystem;

            // The geometry definition is attached only after it is fully set, and the shape field
            // is added before the loops, so it comes ahead of all attribute fields.
            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);

            string[] des = new string[] { "编号", "长度", "ID", "OBJECTID", "OBJECTID_b", "OBJECTID_s", "shadow_len", "area", "length" };

            // 循环输入字段.
            for (int n = 0; n < des.Length; n++)
            {
                // A fresh field object is made for each name, so every entry in des becomes its
                // own double field, with the name also used as its alias.
                pField = new FieldClass();
                pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = des[n];
                pFieldEdit.AliasName_2 = des[n];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }

            string[] Shape_category = new string[] { "categorys"};
            // 循环输入字段.
            for (int n = 0; n < Shape_category.Length; n++)
            {
                pField = new FieldClass();
                pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = Shape_category[n];
                pFieldEdit.AliasName_2 = Shape_category[n];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                pFieldsEdit.AddField(pField);
            }

            // The shapefile is written into the filePaths folder and then loaded into the map from
            // that same folder and file name.
            IFeatureWorkspace pFWS = pWorkspaceFactory.OpenFromFile(filepath, 0) as IFeatureWorkspace;
            pFWS.CreateFeatureClass(shapefileName + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
            axMapControl1.AddShapeFile(filepath, shapefileName + ".shp");
        }


        /// <summary>
        /// Same steps as createNewLayer_polygon_layer, with two differences. The file name is name
        /// followed by layer_name, so layer_name "a" and name "b" give ba.shp, not ab.shp. The
        /// double fields also omit OBJECTID_b and OBJECTID_s, which leaves seven.
        /// </summary>
        public void createNewLayer_polygon_layer_1(string layer_name, string name)
        {
            string filepath = filePaths;

            //存储新建的矢量数据的名称
            string shapefileName = name + layer_name;

            //创建一个工作空间工厂
            IWorkspaceFactory pWorkspaceFactory = new ShapefileWorkspaceFactoryClass();

            //创建一个字段集类
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;

            //创建一个字段类
            IField pField = new FieldClass();
            IFieldEdit pFieldEdit = pField as IFieldEdit;

            //开始创建矢量数据
            //创建一个Shape字段，在创建其他属性字段时，初始化时默认设置为ShapeField,
            //IGeometryDef不是CreateObject创建的对象，所以要用New关键字创建新的对象
            pFieldEdit.Name_2 = "shape";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            IGeometryDef pGeometryDef = new GeometryDefClass();
            IGeometryDefEdit pGeometryDefEdit = pGeometryDef as IGeometryDefEdit;
            pGeometryDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
            pGeometryDefEdit.SpatialReference_2 = axMapControl1.SpatialReference;

            //在建立新图层的同时，创建一定的字段记录相关属性测量结果.
            IMap pMap = this.axMapControl1.Map;
            // Same lookup as in createNewLayer_polygon_layer: the first layer whose name contains
            // shp, else layer 0.
            ILayer pLayer = this.axMapControl1.get_Layer(0);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("shp"))
                {
                    pLayer = axMapControl1.get_Layer(i);
                    break;
                }
            }

            IFeatureClass pFC = ((IFeatureLayer)pLayer).FeatureClass;

            ISpatialReference pSpatialReference = ((IGeoDataset)pFC).SpatialReference;
            //依据投影坐标系类创建对象
            IProjectedCoordinateSystem pPCS = pSpatialReference as IProjectedCoordinateSystem;

            //依据投影对坐标系之间的变换进行转换
            ISpatialReferenceFactory2 spatialFactory = new SpatialReferenceEnvironmentClass();
            IProjectedCoordinateSystem pProject = spatialFactory as IProjectedCoordinateSystem;

            pFieldEdit.GeometryDef_2 = pGeometryDef;
            pFieldsEdit.AddField(pField);

            string[] des = new string[] { "编号", "长度", "ID", "OBJECTID", "shadow_len", "area","length"};

            // 循环输入字段.
            for (int n = 0; n < des.Length; n++)
            {
                pField = new FieldClass();
                pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = des[n];
                pFieldEdit.AliasName_2 = des[n];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeDouble;
                pFieldsEdit.AddField(pField);
            }

            string[] Shape_category = new string[] { "categorys" };
            // 循环输入字段.
            for (int n = 0; n < Shape_category.Length; n++)
            {
                pField = new FieldClass();
                pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Length_2 = 100;
                pFieldEdit.Name_2 = Shape_category[n];
                pFieldEdit.AliasName_2 = Shape_category[n];
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                pFieldsEdit.AddField(pField);
            }

            IFeatureWorkspace pFWS = pWorkspaceFactory.OpenFromFile(filepath, 0) as IFeatureWorkspace;
            pFWS.CreateFeatureClass(shapefileName + ".shp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
            axMapControl1.AddShapeFile(filepath, shapefileName + ".shp");
        }

        public void createBuffer_shadow_layer(IPolygon pPolygon, IFeatureLayer featurelayer, double angle)
        {

        }

        /// <summary>
        /// Copies attribute values by field name from one feature to another, passing each value as
        /// text. Object-id, geometry and blob fields are skipped, as are values whose text is
        /// empty, so the target keeps its own value there. Source fields with no same-named target
        /// field are ignored.
        /// </summary>
        private  void CopyAttribute(IFeature pSourceFea, IFeature pTargetFea)
        {
            IFields fields = pSourceFea.Fields;
            for (int i = 0; i < fields.FieldCount; i++)
            {
                IField pField = fields.get_Field(i);
                if (pField.Type == esriFieldType.esriFieldTypeOID||pField.Type == esriFieldType.esriFieldTypeGeometry||pField.Type== esriFieldType.esriFieldTypeBlob)
                {
                    continue;
                }
                // A database null turns into empty text here and is therefore skipped by the next
                // check.
                string pvalue = pSourceFea.get_Value(i).ToString();
                if (string.IsNullOrEmpty(pvalue))
                    continue;
                string pfieldname = pField.Name;
                int fieldIndex = pTargetFea.Fields.FindField(pfieldname);
                if (fieldIndex >= 0)
                    pTargetFea.set_Value(fieldIndex, pvalue);
            }
        }

        /// <summary>
        /// Appends every building feature and then every shadow feature, each with its shape and
        /// copied attributes, to the first map layer whose name contains build_shadow_. Features
        /// already in that layer are left in place; if no such layer exists, nothing is written.
        /// </summary>
        public void merge_building_shadow(ILayer featurelayer_building, ILayer featurelayer_shadow)
        {
            // Both lists are filled by getAllpolygon_buildinglayer, and the variables are set to
            // what it returns.
            List<IFeature> building_area = new List<IFeature>();
            building_area = getAllpolygon_buildinglayer(featurelayer_building, building_area);
            List<IFeature> shadow = new List<IFeature>();
            shadow = getAllpolygon_buildinglayer(featurelayer_shadow, shadow);

            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("build_shadow_"))
                {
                    ILayer pLayer = axMapControl1.get_Layer(i);
                    IFeatureLayer pFeatureLayer = pLayer as IFeatureLayer;
                    IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
                    
                    for (int k = 0; k < building_area.Count; k++)
                    {
                        IFeature pFeature = building_area[k];
                        IGeometry pGeometry = pFeature.Shape;
                        IPolygon pPolygon = pGeometry as IPolygon;
                        IFeature pNewFeature = pFeatureClass.CreateFeature();
                        pNewFeature.Shape = pPolygon;
                        CopyAttribute(pFeature, pNewFeature);
                        pNewFeature.Store();
                    }

                    for (int j = 0; j < shadow.Count; j++)
                    {
                        IFeature pFeature = shadow[j];
                        IGeometry pGeometry = pFeature.Shape;
                        IPolygon pPolygon = pGeometry as IPolygon;
                        IFeature pNewFeature = pFeatureClass.CreateFeature();
                        pNewFeature.Shape = pPolygon;
                        CopyAttribute(pFeature, pNewFeature);
                        pNewFeature.Store();
                    }
                    // Returning here stops after the first matching layer, so a second
                    // build_shadow_ layer never receives copies.
                    return;
                }
            }
        }

        /// <summary>
        /// 找到要素的最小外接矩形
        /// </summary>
        private  IGeometry MinArea(IPolygon pPolygon)
        {
            // Works on the convex hull. For each hull edge, the hull is turned about its centroid
            // so that edge lies along the x axis, and the area of the axis-aligned envelope is
            // taken. The envelope rectangle is then turned back by the same angle. The smallest of
            // these rectangles is returned; on equal areas, IndexOf picks the first edge.
            ITopologicalOperator pTopo = pPolygon as ITopologicalOperator;
            IGeometry pGeo = pTopo.ConvexHull();
            IPoint pPoint2 = (pGeo as IArea).Centroid;
            ITransform2D pTransform = pGeo as ITransform2D;
            ISegmentCollection pSegmentCollection = pGeo as ISegmentCollection;
            List<double> Areas = new List<double>();
            List<IGeometry> Geometrys = new List<IGeometry>();
            ISegment pSegment;
            ILine pLine;
                for (int i = 0; i < pSegmentCollection.SegmentCount; i++)
                {
                    pSegment = pSegmentCollection.get_Segment(i);

                    //将线段转换为指定角度的线
                    pLine = new LineClass() { FromPoint = pSegment.FromPoint, ToPoint = pSegment.ToPoint };
                    // Flashes each edge's start point on the map as the loop visits it.
                    axMapControl1.FlashShape(pLine.FromPoint);
                    // Rotating by the negative edge angle lays that edge flat. pGeo itself is
                    // changed, which is why the rotation by the positive angle at the end of each
                    // pass is needed before the next edge is measured.
                    pTransform.Rotate(pPoint2, pLine.Angle * -1);

                    //求外接矩形面积，矩形转回原来的角度再保存
                    Areas.Add((pGeo.Envelope as IArea).Area);
                    // The rectangle is built from the envelope while the hull is still rotated,
                    // then rotated back about the same centroid so it fits the hull in its
                    // original position.
                    IPolygon pRectangle = new PolygonClass();
                    (pRectangle as ISegmentCollection).SetRectangle(pGeo.Envelope);
                    (pRectangle as ITransform2D).Rotate(pPoint2, pLine.Angle);
                    Geometrys.Add(pRectangle);

                    //还原旋转角度
                    pTransform.Rotate(pPoint2, pLine.Angle);
                }
                // Areas and Geometrys are filled in step, so the index of the minimum area selects
                // the matching rectangle. A hull with no segments leaves both lists empty, and Min
                // throws.
                IGeometry geometry = Geometrys[Areas.IndexOf(Areas.Min())];
            return geometry;
        }


        /// <summary>
        /// Pairs each building with one shadow. Column 0 of row k holds the k-th building's
        /// OBJECTID text. Column 1 holds the OBJECTID of the shadow whose intersection with that
        /// building's envelope has the largest area. build_number must be at least the number of
        /// buildings or writing row k throws; rows past the last building stay null.
        /// </summary>
        public string[,] get_id_build_shadow(ILayer featurelayer_building, ILayer featurelayer_shadow, int build_number)
        {
            IGeometry pGeometry1;
            IGeometry pGeometry2;
            string[,] OBJECTID = new string[build_number, 2];
            IFeatureLayer pFeatureLayer_0 = featurelayer_building as IFeatureLayer;

            IFeatureClass pFeatureclass_0 = pFeatureLayer_0.FeatureClass;
            IFeatureCursor pFeatureCursor_0 = pFeatureclass_0.Search(null, false);
            IFeature pFeature_0 = pFeatureCursor_0.NextFeature();
            int k = 0;
            while (pFeature_0 != null)
            {
                // maxArea restarts at 0 for each building, and only a strictly larger area
                // replaces it. So a zero-area intersection is never chosen, the first shadow wins
                // on equal rounded areas, and a building with no overlapping shadow keeps null in
                // column 1.
                double maxArea = 0;
                int index1 = pFeature_0.Fields.FindField("OBJECTID");
                string shape_id = pFeature_0.get_Value(index1).ToString();
                pGeometry1 = pFeature_0.Shape;
                OBJECTID[k, 0] = shape_id;
                IGeometry pgeometry2 = pFeature_0.Shape;

                IPolygon polygon2 = pgeometry2 as IPolygon;
                // The building is compared through its bounding envelope, not its outline, so a
                // shadow touching only the envelope's empty corners can still match.
                IGeometry pGeometry31 = polygon2.Envelope;

                IFeatureLayer pFeatureLayer_1 = featurelayer_shadow as IFeatureLayer;
                IFeatureClass pFeatureclass_1 = pFeatureLayer_1.FeatureClass;
                // A new cursor over the whole shadow layer is opened for every building, so the
                // work grows as buildings times shadows.
                IFeatureCursor pFeatureCursor_1 = pFeatureclass_1.Search(null, false);
                IFeature pFeature_1 = pFeatureCursor_1.NextFeature();

                while (pFeature_1 != null)
                {
                    pGeometry2 = pFeature_1.Shape;

                    IRelationalOperator polyline1 = (IRelationalOperator)pGeometry2;

                    // Overlaps is true only when the shadow and the envelope share part of their
                    // area and each also has area outside the other. A shadow lying wholly inside
                    // the envelope, or covering it, is skipped.
                    if (polyline1.Overlaps(pGeometry31))
                    {

                        IGeometry pgeometry3 = pFeature_1.Shape;
                        ITopologicalOperator polygon = pgeometry3 as ITopologicalOperator;

                        IGeometry Geo1 = polygon.Intersect(pGeometry31, esriGeometryDimension.esriGeometry2Dimension);
                        IPolygon polygon1 = Geo1 as IPolygon;
                        IArea parea = polygon1 as IArea;
                        // Areas are rounded to two decimals before comparing. For example, 12.344
                        // and 12.341 both become 12.34, so the later one does not replace the
                        // earlier.
                        double area = Math.Round(parea.Area, 2);

                        if (area > maxArea)
                        {
                            int index = pFeature_1.Fields.FindField("OBJECTID");
                            string shape_id1 = pFeature_1.get_Value(index).ToString();
                            OBJECTID[k, 1] = shape_id1;
                            maxArea = area;
                        }
                    }
                    pFeature_1 = pFeatureCursor_1.NextFeature();
                }
                k++;
                pFeature_0 = pFeatureCursor_0.NextFeature();
            }
            return OBJECTID;
        }

        /// <summary>
        /// Returns the part of the shadow polygon that lies between two cut lines. Each line that
        /// crosses the shadow splits a fresh copy into left and right parts, which are kept in form
        /// fields. The result is the intersection of the first line's left part with the second's
        /// right part, or of the first's right part with the second's left. If neither pair is
        /// available, the unchanged shadow copy is returned.
        /// </summary>
        public IGeometry cut_shadow(IFeature pfeature_shadow, IFeature allPolyline_point1, IFeature allPolyline_point2)
        {
            IGeometry pGeometry = pfeature_shadow.ShapeCopy;
            IGeometry pfeatureGeometry = pfeature_shadow.ShapeCopy;
            IRelationalOperator foPolyline = pfeatureGeometry as IRelationalOperator;
            IGeometry pArrowFirst = allPolyline_point1.Shape;
            IGeometry pArrowSecond = allPolyline_point2.Shape;
            IGeometry pLeft;//切割之后的左边线
            IGeometry pRight;//切割之后的右边线
            // Crosses is tested against the first copy. For a polygon and a line, it is true when
            // the line runs through the interior and also outside it, the case in which Cut can
            // split the polygon.
            if (foPolyline.Crosses(pArrowFirst))
            {
                pfeatureGeometry = pfeature_shadow.ShapeCopy;
                IPolyline PArrowFirst = allPolyline_point1.Shape as IPolyline;
                ITopologicalOperator pCur = pfeatureGeometry as ITopologicalOperator;
                pCur.Cut(PArrowFirst, out pLeft, out pRight);
                // The four cut fields are not cleared in this method. When a line does not cross
                // this shadow, the parts left by an earlier call take its place.
                pfeature_cut_first_left = pLeft;
                pfeature_cut_first_right = pRight;
            }
            if (foPolyline.Crosses(pArrowSecond))
            {
                pfeatureGeometry = pfeature_shadow.ShapeCopy;
                IPolyline PArrowSecond = allPolyline_point2.Shape as IPolyline;
                ITopologicalOperator pCur = pfeatureGeometry as ITopologicalOperator;
                pCur.Cut(PArrowSecond, out pLeft, out pRight);
                pfeature_cut_second_left = pLeft;
                pfeature_cut_second_right = pRight;
            }
            if (pfeature_cut_first_left != null && pfeature_cut_second_right != null)
            {
                ITopologicalOperator pCur = pfeature_cut_first_left as ITopologicalOperator;
                pGeometry = pCur.Intersect(pfeature_cut_second_right, esriGeometryDimension.esriGeometry2Dimension);
            }
            // When both pairs are set, this second intersection replaces the first one.
            if (pfeature_cut_first_right != null && pfeature_cut_second_left != null)
            {
                ITopologicalOperator pCur = pfeature_cut_first_right as ITopologicalOperator;
                pGeometry = pCur.Intersect(pfeature_cut_second_left, esriGeometryDimension.esriGeometry2Dimension);
            }
            return pGeometry;
        }

        /// <summary>
        /// 建筑物聚合 指定的线转为polline
        /// </summary>
        public void point_buffer_polyline(double distance, string[,] id_build_shadow)
        {
            // For each point feature, buffers it by distance and copies the first line of the
            // parallel-line layer that crosses the buffer into the cut_line layer. The copy is
            // tagged with the point's OBJECTID, the building id written by
            // get_polygon_point_buffer, in OBJECTID_b, and with the paired shadow id from
            // id_build_shadow in OBJECTID_s.
            ILayer pLayer = this.axMapControl1.get_Layer(0);
            ILayer pLayer1 = this.axMapControl1.get_Layer(0);
            // This loop has no break, so when several layers match, the last matching
            // parallel-line and point layers are used; layer 0 remains the fallback.
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("平行线"))
                {
                    pLayer = axMapControl1.get_Layer(i);
                }
                if (axMapControl1.get_Layer(i).Name.Contains("_point"))
                {
                    pLayer1 = axMapControl1.get_Layer(i);
                }
            }
            // The cut-line layer is the first layer whose name contains cut_line, else layer 0.
            ILayer pLayer3 = this.axMapControl1.get_Layer(0);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("cut_line"))
                {
                    pLayer3 = axMapControl1.get_Layer(i);
                    break;
                }
            }
            IFeatureClass pFC_cut = (pLayer3 as IFeatureLayer).FeatureClass;

            IFeatureLayer pFL_point = pLayer1 as IFeatureLayer;
            IFeatureClass pFC_point = pFL_point.FeatureClass;
            IFeatureCursor pFE_point = pFC_point.Search(null, false);
            IFeature pFeature_point = pFE_point.NextFeature();

            while (pFeature_point != null)
            {
                int index = pFeature_point.Fields.FindField("OBJECTID");
                string OBJECTID = pFeature_point.get_Value(index).ToString();
                // Length of a two-column array counts every cell, so halving it gives the row
                // count: a 5 by 2 table has Length 10 and 5 rows.
                int length = id_build_shadow.Length / 2;
                // If no row matches, OBJECTID1 stays the point's own id. If several rows match,
                // the last one wins, and a matched row whose shadow column is null yields null.
                string OBJECTID1 = OBJECTID;
                for (int k = 0; k < length; k++)
                {
                    string id_build = id_build_shadow[k, 0];
                    if (OBJECTID == id_build)
                    {
                        OBJECTID1 = id_build_shadow[k, 1];
                    }
                }
                IGeometry geometry = pFeature_point.Shape;
                // Only a point with a non-empty extent is buffered; an empty point keeps its own
                // geometry for the crossing test.
                if (!pFeature_point.Extent.IsEmpty)
                {
                    IGeometry pGeometry = pFeature_point.Shape;
                    ITopologicalOperator pTopo = pGeometry as ITopologicalOperator;
                    geometry = pTopo.Buffer(distance);
                }

                IFeatureLayer pFL = pLayer as IFeatureLayer;
                IFeatureClass pFC = pFL.FeatureClass;
                IFeatureCursor pFE = pFC.Search(null, false);
                IFeature pFeature = pFE.NextFeature();
                while (pFeature != null)
                {
                    IGeometry pGeometry1 = pFeature.Shape;
                    IRelationalOperator pRO = pGeometry1 as IRelationalOperator;
                    // Crosses between a line and the buffer polygon is true when the line passes
                    // into the buffer and out again; a line lying wholly inside the buffer does
                    // not count.
                    if (pRO.Crosses(geometry))
                    {
                        IGeometry pg = pFeature.Shape;
                        IPolyline pPolyline = pg as IPolyline;
                        IFeature pFeature_cor = pFC_cut.CreateFeature();
                        pFeature_cor.Shape = pPolyline;
                        CopyAttribute(pFeature, pFeature_cor);
                        // The cut-line class must have OBJECTID_b and OBJECTID_s fields for the
                        // building and shadow ids to be written.
                        int index2 = pFeature_cor.Fields.FindField("OBJECTID_b");
                        int index3 = pFeature_cor.Fields.FindField("OBJECTID_s");
                        pFeature_cor.set_Value(index2, OBJECTID);
                        pFeature_cor.set_Value(index3, OBJECTID1);
                        pFeature_cor.Store();
                        // Only the first crossing line per point is copied, so each point adds at
                        // most one cut line.
                        break;
                    }
                    pFeature = pFE.NextFeature();
                }

                pFeature_point = pFE_point.NextFeature();
            }
        }

        /// <summary>
        /// For each building, writes two point features into the point layer, at the upper-right
        /// and lower-left corners of its envelope shrunk about its centre. Each point is tagged
        /// with the building's OBJECTID so point_buffer_polyline can link it back.
        /// </summary>
        public void get_polygon_point_buffer(ILayer featurelayer_building, double distance, ILayer featurelayer_polygon_point, ILayer featurelayer_shadow_cutline_layer)
        {
            IFeatureLayer pFeatureLayer_0 = featurelayer_polygon_point as IFeatureLayer;
            IFeatureClass pFeatureclass_0 = pFeatureLayer_0.FeatureClass;
            IFeature pFeature_0 = pFeatureclass_0.CreateFeature();

            IFeatureLayer pFeatureLayer_1 = featurelayer_building as IFeatureLayer;
            IFeatureClass pFeatureclass_1 = pFeatureLayer_1.FeatureClass;
            IFeatureCursor pFeatureCursor_1 = pFeatureclass_1.Search(null, false);
            IFeature pFeature_1 = pFeatureCursor_1.NextFeature();
            while (pFeature_1 != null)
            {
                int index1 = pFeature_1.Fields.FindField("OBJECTID");
                string shape_id = pFeature_1.get_Value(index1).ToString();
                IPolygon pgeometry2 = pFeature_1.Shape as IPolygon;

                IEnvelope Envelope = pgeometry2.Envelope;
                // With asRatio true, 0.7 scales width and height to 70 percent about the centre. A
                // 10 by 20 envelope centred at (0,0) becomes 7 by 14, so the points land at
                // (3.5,7) and (-3.5,-7).
                Envelope.Expand(0.7, 0.7, true);
                double maxX = Envelope.XMax;
                double minX = Envelope.XMin;
                double maxY = Envelope.YMax;
                double minY = Envelope.YMin;
                IPoint max_point = new PointClass();
                IPoint min_point = new PointClass();
                max_point.X = maxX;
                max_point.Y = maxY;
                min_point.X = minX;
                min_point.Y = minY;
                
                    // The building's id is stored in the point's field named OBJECTID, the field
                    // that point_buffer_polyline reads back and looks up in column 0 of its id
                    // table.
                    IFeature feature = pFeatureclass_0.CreateFeature();
                    feature.Shape = max_point;
                    int index = feature.Fields.FindField("OBJECTID");
                    feature.set_Value(index, shape_id);
                    feature.Store();


                    IFeature feature1 = pFeatureclass_0.CreateFeature();
                    feature1.Shape = min_point;
                   // The index found on the first point is reused because both points come from
                   // the same feature class.
                   feature1.set_Value(index, shape_id);
                    feature1.Store();
                

                pFeature_1 = pFeatureCursor_1.NextFeature();
            }
        }
    }
}
