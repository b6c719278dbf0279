/*
 * Splits building shadows into bands bounded by lines drawn along a fixed sun azimuth across a
 * raster. The menu handler at the end drives the whole sequence. It tags building and shadow
 * features with a category, finds or creates the result layers, pairs building OBJECTIDs with
 * shadow OBJECTIDs, and draws the "平行线" lines over the raster extent. It then cuts each paired
 * shadow between its two matching cut lines into "shadow_cut", renumbers the pieces and clips the
 * parallel lines by them. Members share form fields such as cut_shadow_result, direction,
 * nameRaster, filePaths, build_number and the four pfeature_cut_* geometries. The order of calls
 * matters because later steps find their input layers by name only after earlier steps have filled
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        #region "Class Methods"
        /// <summary>
        /// 用建筑物外接矩形右上、左下顶点附近的平行线切割与该建筑物关联的阴影，返回切割结果
        /// </summary>
        /// <param name="pFeature">建筑物要素</param>
        /// <param name="featurelayer_shadows">阴影shp图层</param>

        public IGeometry get_parallellines_shadow(double distance, IFeature pFeature, ILayer featurelayer_shadows, string[,] id_build_shadow)
        {
            // The "平行线" layer is looked up by name on every call, so get_parallellines must
            // already have drawn its lines.
            ILayer pFeaturedlayers_line = GetLayerByName("平行线");
            
            // id_linked stays "0" when no row matches the building, and is then compared against
            // shadow OBJECTIDs as-is; when a building id occurs in several rows, the last row
            // scanned wins.
            string id_linked = "0";
            int build_obj_id = pFeature.Fields.FindField("OBJECTID");
            string build_obj_id_value = (pFeature.get_Value(build_obj_id)).ToString();
            // Length / 2 is the row count of the two-column table: a 5x2 array has Length 10,
            // giving 5 rows; column 0 holds the building OBJECTID and column 1 the linked shadow
            // OBJECTID, both as strings.
            for (int i = 0; i < id_build_shadow.Length / 2; i++)
            {
                string build_id = id_build_shadow[i, 0];
                if (build_obj_id_value == build_id)
                {
                    id_linked = id_build_shadow[i, 1];
                }
               
            }
         
            
            // Full scan of the shadow class with a non-recycling cursor, comparing OBJECTIDs as
            // strings rather than using a where clause.
            IFeatureLayer pFeatureLayer2 = featurelayer_shadows as IFeatureLayer;
            IFeatureClass pFeaturedic2 = pFeatureLayer2.FeatureClass;
            IFeatureCursor pFeaturecrs_shadow2 = pFeaturedic2.Search(null, false);
            IFeature pFeaturedic2_shadow = pFeaturecrs_shadow2.NextFeature();
            List<int[]> listDivision = new List<int[]> { };
            // When no shadow has the linked id there is no cut result, and null is returned.
            cut_shadow_result = null;
            // Only the first shadow whose OBJECTID string equals id_linked is processed; the break
            // below ends the scan there.
            while (pFeaturedic2_shadow != null)
            {
                int shadow_obj_id2 = pFeaturedic2_shadow.Fields.FindField("OBJECTID");
                string shadow_obj_id_value2 = (pFeaturedic2_shadow.get_Value(shadow_obj_id2)).ToString();

                if (shadow_obj_id_value2 == id_linked)
                {
                    // The building's bounding envelope supplies the two corners (top right and
                    // bottom left) that select which parallel lines bound its shadow.
                    IPolygon pPolygon2 = pFeature.Shape as IPolygon;
                    IEnvelope pEnvelope2 = pPolygon2.Envelope;
                    double XMax = pEnvelope2.XMax;
                    double XMin = pEnvelope2.XMin;
                    double YMax = pEnvelope2.YMax;
                    double YMin = pEnvelope2.YMin;

                    //外接矩形右上和左下顶点buffer,将buffer与平行线求交，求出平行线
                    IPoint pPoint1 = new PointClass();
                    // Both corner points are built from envelope extremes, so they may lie outside
                    // the building outline itself.
                    IPoint pPoint2 = new PointClass();
                    pPoint1.X = XMax;
                    pPoint1.Y = YMax;
                    pPoint2.X = XMin;
                    pPoint2.Y = YMin;
        

                    ITopologicalOperator pTopologyOperator_top_right = pPoint1 as ITopologicalOperator;

                    ITopologicalOperator pTopologyOperator_bottom_left = pPoint2 as ITopologicalOperator;

                    #region "定位交点"
                    // Buffer radius is half the line spacing: with distance 20 each corner gets a
                    // circle of radius 10, so a line spaced 20 from its neighbours crosses it only
                    // when it passes within 10 of the corner.
                    IGeometry geoBuffer_top_right = pTopologyOperator_top_right.Buffer(distance / 2);
                    IGeometry geoBuffer_bottom_left = pTopologyOperator_bottom_left.Buffer(distance / 2);
                    IFeatureLayer pFeaturelayer_order1 = pFeaturedlayers_line as IFeatureLayer;
                    IFeatureClass pFeaturedic = pFeaturelayer_order1.FeatureClass;
                    IFeatureCursor pFeaturecrs_orders = pFeaturedic.Search(null, false);
                    IFeature pFeaturedic_orders = pFeaturecrs_orders.NextFeature();
                    // Both picks start at the first line feature so cut_shadow never receives an
                    // unset feature when no line crosses a buffer; when several lines cross, the
                    // last one in cursor order is kept.
                    IFeature pFeaturedic_orders_break_righttop = pFeaturedic_orders; //parallel right top
                    IFeature pFeaturedic_orders_break_leftbottom = pFeaturedic_orders; //parallel left bottom
                    while (pFeaturedic_orders != null)
                    {
                        IGeometry shapeE = pFeaturedic_orders.Shape;
                        IRelationalOperator relationGeo = shapeE as IRelationalOperator;
                        // Crosses between a polyline and a polygon buffer needs the line to pass
                        // through the circle's interior; a line merely touching the circle does
                        // not count.
                        if (relationGeo.Crosses(geoBuffer_top_right))
                        {
                            pFeaturedic_orders_break_righttop = pFeaturedic_orders;
                        }
                        if (relationGeo.Crosses(geoBuffer_bottom_left))
                        {
                            pFeaturedic_orders_break_leftbottom = pFeaturedic_orders;
                        }
                        pFeaturedic_orders = pFeaturecrs_orders.NextFeature();

                    }
                    //阴影切割左边line和右边line
                    cut_shadow_result = cut_shadow(pFeaturedic2_shadow, pFeaturedic_orders_break_righttop, pFeaturedic_orders_break_leftbottom);

                    // The result is stored in the cut_shadow_result field as well as returned, and
                    // the loop stops after the first linked shadow.
                    break;
                    #endregion
                }
                pFeaturedic2_shadow = pFeaturecrs_shadow2.NextFeature();
            }
            // Null when no shadow matched id_linked, otherwise whatever cut_shadow produced.
            return cut_shadow_result;

        }

        /// <summary>
        /// Draws a base line from the raster's lower-right corner along the azimuth, stores it in
        /// the given layer, then adds offset copies on both sides through drawParallel until the
        /// top-right and bottom-left corners are covered.
        /// </summary>
        public void get_parallellines(double angle, double distance, ILayer featurelayer_parallel_line)
        {
            // Placeholder until the loop finds the first layer whose name has a raster extension;
            // nameRaster then gets that name with its last extension removed, e.g. "scene.tif"
            // becomes "scene".
            IRasterLayer lay = new RasterLayerClass();
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string rasterName = axMapControl1.get_Layer(i).Name;
                if (rasterName.Contains(".img")|| rasterName.Contains(".tif") || rasterName.Contains(".tiff"))
                {
                    lay = axMapControl1.get_Layer(i) as IRasterLayer;
                    nameRaster=rasterName.Remove(rasterName.LastIndexOf("."));//去掉后缀
                    break;
                }
            }
            axMapControl1.Refresh();
            // All extents come from the raster's visible extent, so the lines cover what is
            // currently displayed rather than a stored dataset extent.
            double Width = lay.VisibleExtent.Width;
            double Height = lay.VisibleExtent.Height;
            double Xmin = lay.VisibleExtent.XMin;
            double Ymax = lay.VisibleExtent.YMax;
            double Xmax = lay.VisibleExtent.XMax;
            double Ymin = lay.VisibleExtent.YMin;
            double x3max = lay.VisibleExtent.XMax;
            double y3max = lay.VisibleExtent.YMax;
            double x3min = lay.VisibleExtent.XMin;
            double y3min = lay.VisibleExtent.YMin;
            //出射线以影像对角线长度为长度，从影像右下角沿方位角方向引出
            double a_long = Math.Round(Math.Sqrt(Math.Pow(Xmin - Xmax, 2) + Math.Pow(Ymax - Ymin, 2)), 2);
            // Converts the azimuth to radians measured the other way round: angle 341.2 gives 360
            // - 341.2 = 18.8 degrees, about 0.328 radians.
            double angle2 = Math.PI / 180 * (360 - angle); //取正
            // The end point lies a_long away from the lower-right corner; with a_long 1000 and
            // 18.8 degrees it is at (Xmax - 322, Ymin + 947), and because a_long is the raster
            // diagonal the segment is long enough to span the extent.
            double x4 = (Xmax) - a_long * Math.Sin(angle2);
            double y4 = (Ymin) + a_long * Math.Cos(angle2);
            

            #region 创建出射平行线
            IFeatureLayer pFeatureLayer = featurelayer_parallel_line as IFeatureLayer;
            IActiveView pActiveView = axMapControl1.Map as IActiveView;
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            // The edit session wraps only the creation of the base line; the parallels are drawn
            // afterwards through drawParallel.
            IWorkspaceEdit pWorkSpaceEdit = ((pFeatureClass as IDataset).Workspace) as IWorkspaceEdit; //获取编辑需要的工作空间      
            //构造线
            IPoint pIPoint = new PointClass();
            // The base line runs from the lower-right corner (Xmax, Ymin) to the computed end
            // point, which fixes its direction for later left/right offsets.
            IPoint pIPoint2 = new PointClass();
            pIPoint.X = Xmax;
            pIPoint.Y = Ymin;
            pIPoint2.X = x4;
            pIPoint2.Y = y4;
            IPolyline pIPolyline = new PolylineClass();
            pIPolyline.FromPoint = pIPoint;
            pIPolyline.ToPoint = pIPoint2;

            pWorkSpaceEdit.StartEditing(true);
            pWorkSpaceEdit.StartEditOperation();
            IFeature pIFeature = pFeatureClass.CreateFeature();
            //将线赋值给feature            
            pIFeature.Shape = pIPolyline;
            // The geometry is written through IFeatureClassWrite and the feature is then stored
            // before the edit operation closes.
            IFeatureClassWrite pIFeatureCW = pFeatureClass as IFeatureClassWrite;
            pIFeatureCW.WriteFeature(pIFeature);
            pIFeature.Store();

            //结束编辑
            pWorkSpaceEdit.StopEditOperation();
            // StopEditing(true) saves the edits, so the base line is persisted before offsets are
            // measured from it.
            pWorkSpaceEdit.StopEditing(true);
            #endregion

            // The stored base line is the reference that every corner distance and every offset
            // line is measured from.
            IPolyline lines = pIFeature.Shape as IPolyline;
            #region 绘制法向（入射）平行线
            IPoint pPointIn1 = new PointClass();
            pPointIn1.X = x3max;
            pPointIn1.Y = y3max;

            IPoint pPointIn2 = new PointClass();
            pPointIn2.X = x3min;
            pPointIn2.Y = y3min;

            // pointToLine's value for each opposite corner, divided by the spacing, decides how
            // many offset lines each side receives.
            double pPointIn1_k = pointToLine(pPointIn1, lines);
            double pPointIn2_k = pointToLine(pPointIn2, lines);

            //定位起始线，找到线与角点连线的间距
            int numIn1 = Convert.ToInt32(pPointIn1_k / distance);
            // Convert.ToInt32 rounds to the nearest integer (ties to even): 95 / 20 = 4.75 becomes
            // 5, so the loop below runs 4 times with offsets 20, 40, 60 and 80.
            int numIn2 = Convert.ToInt32(pPointIn2_k / distance);

            double pPointIn1_break = distance;
            double pPointIn2_break = distance;
            #region "平行线定位" 
            // Offsets start at one spacing because offset 0 is the base line itself; when a count
            // is 0 or 1, that side gets no lines.
            for (int i = 0; i < numIn2 - 1; i++)
            {
                // direction is a form field read by drawParallel, so it is set before each call:
                // false for the side measured to the bottom-left corner, true for the top-right
                // corner.
                direction = false;
                drawParallel(lines, pPointIn2_break, pFeatureLayer, direction);
                pPointIn2_break = distance + pPointIn2_break;
            }
            for (int i = 0; i < numIn1 - 1; i++)
            {
                direction = true;
                drawParallel(lines, pPointIn1_break, pFeatureLayer, direction);
                pPointIn1_break = distance + pPointIn1_break;
            }
            #endregion
            // Redraws the map once after all lines have been written.
            pActiveView.Refresh();
            #endregion          
        }

        // 遍历建筑物，查找与其外接矩形重叠的阴影
        public void getRasterAttribute_and_parallellines2(ILayer featurelayer_building, ILayer featurelayer_shadow,int build_number,double angle)
        {
            // Both geometries are reassigned on each pass of the loops below.
            IGeometry pshape = null;
            IGeometry pshape_buffer = null;
            #region "求建筑物阴影外接矩形"
            IFeatureLayer pFeatureLayer = featurelayer_building as IFeatureLayer;
            IFeatureClass pFeaturedic = pFeatureLayer.FeatureClass;

            IFeatureCursor pFeaturecrs = pFeaturedic.Search(null, false);

            IFeature pFeaturedic_f = pFeaturecrs.NextFeature();

            // Nested full scans: every shadow feature is tested against every building, so the
            // work grows with buildings times shadows.
            while (pFeaturedic_f != null)
            {
                int id_build = pFeaturedic_f.Fields.FindField("OBJECTID");
                string id_build_value = (pFeaturedic_f.get_Value(id_build)).ToString();

                pshape = pFeaturedic_f.Shape;
                IGeometry pshape2_build = pFeaturedic_f.Shape;
                IPolygon pPolygon_pshape2_build = pshape2_build as IPolygon;
                // The test geometry is the building's bounding rectangle, not its outline.
                IGeometry pEnvelope_shape2_build = pPolygon_pshape2_build.Envelope;

                #region "Cut 选择要切割的几何区域"
                IFeatureLayer pFeatureLayer3 = featurelayer_shadow as IFeatureLayer;
                IFeatureClass pFeaturedic3 = pFeatureLayer3.FeatureClass;
                IFeatureCursor pFeaturecrs3 = pFeaturedic3.Search(null, false);
                IFeature pFeaturedic3_f = pFeaturecrs3.NextFeature();
                while (pFeaturedic3_f != null)
                {
                    pshape_buffer = pFeaturedic3_f.Shape;
                    IRelationalOperator r = pshape_buffer as IRelationalOperator;
                    // Overlaps is true only when the two areas share part of their interiors and
                    // neither contains the other, so a shadow lying wholly inside the rectangle,
                    // or wholly containing it, does not match.
                    if (r.Overlaps(pEnvelope_shape2_build))
                    {
                        // Reads the shadow's value at the field index that was found in the
                        // building class.
                        string id_shadows_value = (pFeaturedic3_f.get_Value(id_build)).ToString();
                    }

                    pFeaturedic3_f = pFeaturecrs3.NextFeature();
                }
                #endregion
                pFeaturedic_f = pFeaturecrs.NextFeature();
            }
            #endregion
        }
        // 为建筑物、阴影图层添加字符串字段
        public void AddField_string(string fieldName)
        {
            // Every map layer is checked, not only the one the caller is working on.
            for (int i = 0; i < this.axMapControl1.LayerCount; i++)
            {

                int count = axMapControl1.LayerCount;
                string head = axMapControl1.get_Layer(i).Name;
            
            // Any layer whose name contains "shp", "build" or "shadow" receives the field, which
            // includes result layers such as "build_shadow" once they exist.
            if (head.Contains("shp")|| head.Contains("build")|| head.Contains("shadow"))
            {
                ILayer pl = axMapControl1.get_Layer(i);
                IFeatureLayer pFeatureLayer = pl as IFeatureLayer;
                IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;

                // FindField returns -1 when the field is absent, so an existing field is left
                // untouched and repeated calls add nothing.
                if (pFeatureClass.Fields.FindField(fieldName) <= -1)
                {
                    IField pField = new FieldClass();
                    IFieldEdit pFieldEdit = pField as IFieldEdit;
                    pFieldEdit.Name = fieldName;
                    pFieldEdit.Type = esriFieldType.esriFieldTypeString;
                    IClass pClass = pFeatureClass as IClass;
                    // The field is added to the class schema, so it appears on every feature of
                    // that class.
                    pClass.AddField(pField);
                }
            }
            }
        }
        // 为建筑物和阴影图层的要素写入类别，返回建筑物个数
        private int WriteCategoryByLayerName(string layerName)
        {          
            // polygons stays 0 unless a matching layer name contains "build"; when several such
            // layers match, the count of the last one is returned.
            ILayer layer = null;
            int polygons = 0;
            for (int i = 0; i < this.axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains(layerName))
                {
                    string layerName2 = axMapControl1.get_Layer(i).Name;
                    layer = axMapControl1.get_Layer(i);
                    string categorys = "categorys";
                    // These calls add the category field and the two fields added through AddField
                    // before any value is written, since FindField on categorys would otherwise
                    // not find the column.
                    AddField_string(categorys);
                    string shadow_len = "shadow_len";
                    AddField(shadow_len);
                    string build_h = "build_h";
                    AddField(build_h);
                    // A layer whose name contains both "build" and "shadow" goes through both
                    // branches, so its features end with the value "shadow".
                    if (layerName2.Contains("build"))
                    {
                        List<IFeature> saveBuildOrshadow = new List<IFeature> { };
                        // The list returned by getAllpolygon_buildinglayer replaces the empty one
                        // passed in, and its size becomes the building count.
                        saveBuildOrshadow = getAllpolygon_buildinglayer(layer, saveBuildOrshadow);
                        polygons = saveBuildOrshadow.Count;
                        for (int j = 0; j < saveBuildOrshadow.Count; j++)
                        {
                            IGeometry shape_p = saveBuildOrshadow[j].Shape;
                            IPolygon p_p = shape_p as IPolygon;
                            int categorys_id = saveBuildOrshadow[j].Fields.FindField(categorys);
                            IFeature shape_update = saveBuildOrshadow[j];
                            // Each feature is stored as soon as its value is set, so a failure
                            // partway leaves earlier features already updated.
                            shape_update.set_Value(categorys_id, "building");
                            shape_update.Store();
                        }
                    }

                    if (layerName2.Contains("shadow"))
                    {
                        List<IFeature> saveBuildOrshadow = new List<IFeature> { };
                        saveBuildOrshadow = getAllpolygon_buildinglayer(layer, saveBuildOrshadow);
                        for (int j = 0; j < saveBuildOrshadow.Count; j++)
                        {
                            IGeometry shape_p = saveBuildOrshadow[j].Shape;
                            IPolygon p_p = shape_p as IPolygon;
                            int categorys_id = saveBuildOrshadow[j].Fields.FindField(categorys);
                            IFeature shape_update = saveBuildOrshadow[j];
                            shape_update.set_Value(categorys_id, "shadow");
                            shape_update.Store();
                        }
                    }
                }
            }
            return polygons;
        }

        /// <summary>
        /// Returns the part of a shadow lying between the first two lines in cut_line_list; the
        /// list must hold at least two features and any beyond the second are ignored.
        /// </summary>
        public IGeometry cut_shadow_with_line(List<IFeature> cut_line_list, IFeature pfeature_shadow)
        {
            IFeature pFeature_cut_first = cut_line_list[0];
            IFeature pFeature_cut_second = cut_line_list[1];
            IGeometry geometry_shadow_cut = pfeature_shadow.ShapeCopy;
            // These form fields are reset on every call so halves from a previous shadow cannot
            // take part in this shadow's intersections.
            pfeature_cut_first_left = null;
            pfeature_cut_first_right = null;
            pfeature_cut_second_left = null;
            pfeature_cut_second_right = null;

            // The default result is the uncut shadow copy, returned when no pairing of halves
            // gives a non-empty area.
            IGeometry cut_featurelayers_copy_Geometry = pfeature_shadow.ShapeCopy;//shadow_cut 0
            IRelationalOperator r1 = pfeature_shadow.ShapeCopy as IRelationalOperator;//shadow_cut 0

            IGeometry geometry_line_first = pFeature_cut_first.Shape;
            IGeometry geometry_line_second = pFeature_cut_second.Shape;
            // A line is used to cut only when it crosses the shadow; otherwise its halves stay
            // null and any pairing involving it is skipped.
            if (r1.Crosses(geometry_line_first))
            {
                #region 将阴影cut_first切分开
                IGeometry cut_left_first = pfeature_shadow.ShapeCopy;
                IPolyline pLine_first_tmp = (IPolyline)pFeature_cut_first.Shape;
                ITopologicalOperator pTopologyOperator_first = cut_left_first as ITopologicalOperator;
                IGeometry pfeature_cut_first_left_tmp;
                IGeometry pfeature_cut_first_right_tmp;
                // Cut splits the copy into the parts left and right of the line as seen along its
                // direction, so which half is "left" depends on how the line was digitised.
                pTopologyOperator_first.Cut(pLine_first_tmp, out pfeature_cut_first_left_tmp, out pfeature_cut_first_right_tmp);
                pfeature_cut_first_left = pfeature_cut_first_left_tmp;
                pfeature_cut_first_right = pfeature_cut_first_right_tmp;
                #endregion
            }

            if (r1.Crosses(geometry_line_second))
            {
                #region 将阴影cut_second切分开
                IGeometry cut_left_first = pfeature_shadow.ShapeCopy;
                IPolyline pLine_first_tmp = (IPolyline)pFeature_cut_second.Shape;
                ITopologicalOperator pTopologyOperator_first = cut_left_first as ITopologicalOperator;
                IGeometry pfeature_cut_second_left_tmp;
                IGeometry pfeature_cut_second_right_tmp;
                pTopologyOperator_first.Cut(pLine_first_tmp, out pfeature_cut_second_left_tmp, out pfeature_cut_second_right_tmp);
                pfeature_cut_second_left = pfeature_cut_second_left_tmp;
                pfeature_cut_second_right = pfeature_cut_second_right_tmp;
                #endregion
            }
            // The left half of the first line intersected with the right half of the second is the
            // band between them when the second line lies to the left of the first.
            if (pfeature_cut_first_left != null && pfeature_cut_second_right != null)
            {
                ITopologicalOperator pfeature_cut_first_left_common_t = pfeature_cut_first_left as ITopologicalOperator;
                // Intersect with the 2D dimension keeps only area, so the result is a polygon that
                // may be empty.
                IGeometry pfeature_cut_first_left_common = pfeature_cut_first_left_common_t.Intersect(pfeature_cut_second_right, esriGeometryDimension.esriGeometry2Dimension);
                if (!pfeature_cut_first_left_common.IsEmpty)
                {
                    geometry_shadow_cut = pfeature_cut_first_left_common;
                }
            }
            // Covers the opposite ordering of the two lines; if both pairings are non-empty, this
            // one overrides the first.
            if (pfeature_cut_first_right != null && pfeature_cut_second_left != null)
            {
                ITopologicalOperator pfeature_cut_first_right_common_t = pfeature_cut_first_right as ITopologicalOperator;
                IGeometry pfeature_cut_first_right_common = pfeature_cut_first_right_common_t.Intersect(pfeature_cut_second_left, esriGeometryDimension.esriGeometry2Dimension);
                if (!pfeature_cut_first_right_common.IsEmpty)
                {
                    geometry_shadow_cut = pfeature_cut_first_right_common;
                }
            }
            return geometry_shadow_cut;
        }

        public void cut_shadow_with_polyline(string[,] id_build_shadow, ILayer shadow_layer, ILayer shadow_layer_line)
        {
            // Layer 0 is the fallback target; it is replaced by the first layer whose name
            // contains "shadow_cut", so without such a layer the pieces are written into layer 0.
            ILayer pFeaturedlayer = axMapControl1.get_Layer(0);
            IFeatureLayer pFeatureLayer = pFeaturedlayer as IFeatureLayer;
            IFeatureClass pFeaturedic = pFeatureLayer.FeatureClass;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string featurename = axMapControl1.get_Layer(i).Name;
                if (featurename.Contains("shadow_cut"))
                {
                    pFeaturedlayer = axMapControl1.get_Layer(i);
                    pFeatureLayer = pFeaturedlayer as IFeatureLayer;
                    pFeaturedic = pFeatureLayer.FeatureClass;
                    break;
                }

            }
            int cut_num = 0;
            // One pass per building-shadow row; each pass rescans all shadows and, for the
            // matching shadow, all cut lines.
            for (int i = 0; i < id_build_shadow.Length/2; i++)
            {
                string id_building = id_build_shadow[i, 0];
                string id_shadow = id_build_shadow[i, 1];
                #region "Cut 选择要切割的几何区域"
                IFeatureLayer pFeatureLayer3 = shadow_layer as IFeatureLayer;
                IFeatureClass pFeaturedic3 = pFeatureLayer3.FeatureClass;
                IFeatureCursor pFeaturecrs3 = pFeaturedic3.Search(null, false);
                IFeature pFeaturedic3_f = pFeaturecrs3.NextFeature();
                while (pFeaturedic3_f != null)
                {
                    int shadow_obj_id2 = pFeaturedic3_f.Fields.FindField("OBJECTID");
                    string shadow_obj_id_value2 = (pFeaturedic3_f.get_Value(shadow_obj_id2)).ToString();
                    // OBJECTIDs are compared as strings, matching how id_build_shadow stores them.
                    if (shadow_obj_id_value2 == id_shadow)
                    {
                        #region 找到与建筑物、阴影对应的两条切割线，切割阴影并写入切割结果
                        IFeatureLayer featurelayer_searchlines2 = shadow_layer_line as IFeatureLayer;
                        IFeatureClass featurelayer_searchlines3 = featurelayer_searchlines2.FeatureClass;
                        IFeatureCursor featurelayer_searchlines_crs = featurelayer_searchlines3.Search(null, false);
                        IFeature featurelayer_searchlines_feature = featurelayer_searchlines_crs.NextFeature();
                        List<IFeature> cut_line_list = new List<IFeature> { };
                        while (featurelayer_searchlines_feature != null)
                        {
                            // Cut lines carry the building and shadow OBJECTIDs they belong to in
                            // the OBJECTID_b and OBJECTID_s fields.
                            int id_building_cut2 = featurelayer_searchlines_feature.Fields.FindField("OBJECTID_b");
                            string id_building_cut_value2 = (featurelayer_searchlines_feature.get_Value(id_building_cut2)).ToString();
                            int id_shadow_cut2 = featurelayer_searchlines_feature.Fields.FindField("OBJECTID_s");
                            string id_shadow_cut_value2 = (featurelayer_searchlines_feature.get_Value(id_shadow_cut2)).ToString();
                            if (id_building_cut_value2 == id_building && id_shadow_cut_value2 == id_shadow)
                            {
                                cut_line_list.Add(featurelayer_searchlines_feature);
                                // The cut happens exactly when the second matching line is added;
                                // a third match makes the count 3 and triggers no further cut.
                                if (cut_line_list.Count == 2)
                                {

                                    IGeometry cut_result = cut_shadow_with_line(cut_line_list, pFeaturedic3_f);
                                    // cut_num counts the pieces written during this call.
                                    cut_num++;
                                    IPolygon cut_polygon = cut_result as IPolygon;
                                    IFeature cut_feature = pFeaturedic.CreateFeature();
                                    cut_feature.Shape = cut_polygon;
                                    // Attributes come from the second matching line, the one that
                                    // completed the pair.
                                    CopyAttribute(featurelayer_searchlines_feature, cut_feature);
                                    // The feature is stored once with geometry and copied
                                    // attributes, then again after the area is set.
                                    cut_feature.Store();
                                    IArea cut_area = cut_polygon as IArea;
                                    // The area is rounded to two decimals, e.g. 123.456 becomes
                                    // 123.46, before being written to the "area" field.
                                    double area = Math.Round(cut_area.Area, 2);
                                    int area_id = cut_feature.Fields.FindField("area");
                                    cut_feature.set_Value(area_id, area);
                                    cut_feature.Store();
                                }
                            }
                            featurelayer_searchlines_feature = featurelayer_searchlines_crs.NextFeature();
                        }
                        #endregion
                    }
                    pFeaturedic3_f = pFeaturecrs3.NextFeature();
                }
                #endregion               
            }

        }
        //对切割的图层线段进行再次切割
        public void clipLine1(ILayer pInputLayer, ILayer pClipLayer)
        {
            // Nothing happens unless both layers are given.
            if (pInputLayer != null && pClipLayer != null)
            {
                IFeatureLayer pInputFeaLayer = pInputLayer as IFeatureLayer;
                IFeatureLayer pClipFeaLayer = pClipLayer as IFeatureLayer;
                // filePaths must already hold the output folder (the menu handler sets it first);
                // "裁剪分析结果" is the name passed for the output class.
                IFeatureClass pResFeatCls = Clip(pInputFeaLayer.FeatureClass, pClipFeaLayer.FeatureClass, filePaths, "裁剪分析结果");
                if (pResFeatCls != null)
                {
                    // Only a non-null clip result is wrapped in a new layer named after the class
                    // alias and added to the map.
                    IFeatureLayer pResFeatLayer = new FeatureLayerClass();
                    pResFeatLayer.FeatureClass = pResFeatCls;
                    pResFeatLayer.Name = pResFeatCls.AliasName;
                    axMapControl1.AddLayer(pResFeatLayer);
                    axMapControl1.Refresh();
                    this.axTOCControl1.Refresh();
                }
            }
        }

        //阴影分割：生成平行线并切割阴影
        private void 阴影分割ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The sun azimuth in degrees and the line spacing in map units are fixed here and
            // passed to every later step.
            double angle = 341.2;
            double distance = 20;
            // filePaths is set first because clipLine1 writes its output there.
            filePaths = createDirectory();
            // The building pass returns the feature count stored in build_number; the shadow pass
            // returns 0 and is ignored.
            build_number = WriteCategoryByLayerName("build");
            WriteCategoryByLayerName("shadow");

            // Layer 1 is the fallback; the else-if means a name containing "build" is never taken
            // as the shadow layer, and the last matching name of each kind wins.
            ILayer layer_building = axMapControl1.get_Layer(1);
            ILayer layer_shadow = axMapControl1.get_Layer(1);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string layerName = axMapControl1.get_Layer(i).Name;
                if (layerName.Contains("build"))
                {
                    layer_building = axMapControl1.get_Layer(i);
                }
                else if (layerName.Contains("shadow"))
                {
                    layer_shadow = axMapControl1.get_Layer(i);
                }
            }

            #region 创建结果图层
            // The five result layers are created only when a raster layer is present, and only
            // once thanks to the break.
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string layerName = axMapControl1.get_Layer(i).Name;
                if (layerName.Contains(".img") || layerName.Contains(".tif") || layerName.Contains(".tiff"))
                {
                    createNewLayer_polygon_layer("build_shadow", "_layer");
                    createNewLayer_polyline_layer("平行线", "_layer");
                    createNewLayer_point_layer("polygon_point", "_layer");
                    createNewLayer_polyline_layer("cut_line", "_layer");
                    createNewLayer_polygon_layer("shadow_cut", "_layer");
                    break;
                }
            }
            #endregion

            // Every result layer defaults to layer 1 until a name match replaces it;
            // "build_shadow" is tested first so it is not taken for another layer.
            ILayer layer_build_shadow = axMapControl1.get_Layer(1);
            ILayer layer_parallel_line = axMapControl1.get_Layer(1);
            ILayer layer_polygon_point = axMapControl1.get_Layer(1);
            ILayer layer_cut_line = axMapControl1.get_Layer(1);
            ILayer layer_shadow_cut = axMapControl1.get_Layer(1);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string layerName = axMapControl1.get_Layer(i).Name;
                if (layerName.Contains("build_shadow"))
                {
                    layer_build_shadow = axMapControl1.get_Layer(i);
                }
                else if (layerName.Contains("平行线"))
                {
                    layer_parallel_line = axMapControl1.get_Layer(i);
                }
                else if (layerName.Contains("polygon_point"))
                {
                    layer_polygon_point = axMapControl1.get_Layer(i);
                }
                else if (layerName.Contains("cut_line"))
                {
                    layer_cut_line = axMapControl1.get_Layer(i);
                }
                else if (layerName.Contains("shadow_cut"))
                {
                    layer_shadow_cut = axMapControl1.get_Layer(i);
                }
            }

            // The steps run in a fixed order: later calls read layers that earlier ones fill, such
            // as the parallel lines and the cut lines that the shadow cut needs.
            merge_building_shadow(layer_building, layer_shadow);
            string[,] id_build_shadow = get_id_build_shadow(layer_building, layer_shadow, build_number);
            get_parallellines(angle, distance, layer_parallel_line);
            get_polygon_point_buffer(layer_building, distance, layer_polygon_point, layer_cut_line);
            point_buffer_polyline(distance, id_build_shadow);
            cut_shadow_with_polyline(id_build_shadow, layer_shadow, layer_cut_line);

            #region 切割结果重新编号
            // Pieces are renumbered 1, 2, 3 in cursor order, and the same string is written to
            // both the ID and OBJECTID fields.
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string layerName = axMapControl1.get_Layer(i).Name;
                if (layerName.Contains("shadow_cut"))
                {
                    ILayer pLayer_cut = axMapControl1.get_Layer(i);
                    IFeatureLayer pFeatureLayer_cut = pLayer_cut as IFeatureLayer;
                    IFeatureClass pFeatureClass_cut = pFeatureLayer_cut.FeatureClass;
                    IFeatureCursor pFeatureCursor_cut = pFeatureClass_cut.Search(null, false);
                    IFeature pFeature_cut = pFeatureCursor_cut.NextFeature();
                    int cut_nums = 0;
                    while (pFeature_cut != null)
                    {
                        cut_nums++;
                        int cut_num_id = pFeature_cut.Fields.FindField("ID");
                        string cut_nums_str = cut_nums.ToString();
                        int cut_num_oid = pFeature_cut.Fields.FindField("OBJECTID");
                        pFeature_cut.set_Value(cut_num_id, cut_nums_str);
                        pFeature_cut.set_Value(cut_num_oid, cut_nums_str);
                        pFeature_cut.Store();
                        pFeature_cut = pFeatureCursor_cut.NextFeature();
                    }
                }
            }
            #endregion

            // The parallel lines are clipped by the shadow pieces, then attributes are matched
            // between the "分析结果" layer and the "shadow_cut" layer.
            clipLine1(layer_parallel_line, layer_shadow_cut);
            IFeatureLayer pFeatureLayer_result = GetLayerByName("分析结果") as IFeatureLayer;
            IFeatureLayer pFeatureLayer_shadow_cut = GetLayerByName("shadow_cut") as IFeatureLayer;
            matchAttribute(pFeatureLayer_result.FeatureClass, pFeatureLayer_shadow_cut.FeatureClass);
        }
        #endregion
    }
}
