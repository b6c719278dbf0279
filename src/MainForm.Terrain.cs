/*
 * Estimates heights for vectorized features from terrain contours. The button handlers find layers
 * by name, copy every analysis line into the shared allPolyline list, tag each line's start and
 * end with the elevation of a nearby contour, and turn the two elevations into a height
 * difference. Per-ID statistics then run in a fixed order: outliers are deleted by a three-sigma
 * test that reports its deletions through the shared k1 field, and the mean of what remains is
 * written to the matching vectorized features' ZHeight. Length passes take an upper median or drop
 * lengths outside a band around the mean. The remaining methods set up an ArcGIS Engine edit
 * session and its buttons.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;  //IFeature, IFeatureClass, etc..
using ESRI.ArcGIS.Geometry;    //IPolygon, IPoint, etc..
using ESRI.ArcGIS.Carto;       //IMap, IMapControl3, ILayer, IFeatureLayer, ILayerFields, ESRI.ArcGIS.Carto.IFeatureSelection, etc..
using ESRI.ArcGIS.Display;     //IDisplay, ISymbol, etc...
using ESRI.ArcGIS.Controls;   //AxMapControl, ..
using ESRI.ArcGIS.SystemUI;   //ICommand
using System.Windows.Forms;

using System;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;   //ShapefileWorkspaceFactory
using ESRI.ArcGIS;

namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        /// <summary>
        /// The steps must run in this order: allPolyline is filled before endpoints are matched,
        /// both endpoint elevations are written before differentZ is computed, and differentZ
        /// exists before averageValue1 averages it. Each named layer must be loaded in the map,
        /// because the lookup results are dereferenced directly.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            allPolyline = getAllPolylines();

            string orl = "等高线";
            IFeatureLayer layer = GetLayerByName(orl) as IFeatureLayer;
            // Contours come from the layer named 等高线. It must hold a field named Contour with
            // double values, because findFromContour and findToContour unbox that field straight
            // to double.
            matchPointAndContour(layer);

            startAndEndHeight();

            string name = "分析结果";
            IFeatureLayer pFeatureLayerAnalysis = GetLayerByName(name) as IFeatureLayer;
            IFeatureClass analysisLayer = pFeatureLayerAnalysis.FeatureClass;

            // Read result of vectorization by raster analysis
            string str = "矢量化shp";
            IFeatureLayer pFeatureLayer = GetLayerByName(str) as IFeatureLayer;
            IFeatureClass vectorLayer = pFeatureLayer.FeatureClass;

            // The analysis class supplies the lines with their 编号 and differentZ. The vectorized
            // class supplies the ID range and receives ZHeight.
            averageValue1(analysisLayer, vectorLayer);
        }

        // Get all line features of the analysis layer
        public List<IFeature> getAllPolylines()
        {
            // The shared list is cleared first so that repeated clicks do not add each line twice.
            // The method returns the same list object it fills, and button4_Click assigns it back
            // to allPolyline.
            allPolyline.Clear();

            string name = "分析结果";
            IFeatureLayer pFeatureLayerAnalysis = GetLayerByName(name) as IFeatureLayer;
            IFeatureClass pFeatureClassAnalysis = pFeatureLayerAnalysis.FeatureClass;

            IQueryFilter qf = new QueryFilterClass();
            // An empty where clause matches every row.
            qf.WhereClause = "";

            // A non-recycling cursor (false) gives each row its own feature object. The objects
            // are kept in the list and used after the cursor moves on. A recycling cursor would
            // reuse one object for every row.
            IFeatureCursor fc = pFeatureClassAnalysis.Search(qf, false);
            IFeature f1 = fc.NextFeature();

            while (f1 != null)
            {
                allPolyline.Add(f1);
                f1 = fc.NextFeature();
            }

            return allPolyline;
        }

        // Attribute subcontour elevation to terminal point of line-feature
        public void matchPointAndContour(IFeatureLayer pFeatureLayer)
        {
            IPoint pPoint;

            // Works on the features gathered by getAllPolylines, so it sees the layer as it was
            // when that list was built.
            for (int i = 0; i < allPolyline.Count; i++)
            {
                IGeometry pGeometry = allPolyline[i].Shape;
                IPolyline pPolyline = pGeometry as IPolyline;
                int findSPointZ = allPolyline[i].Fields.FindField("sPointZ");
                int findEPointZ = allPolyline[i].Fields.FindField("ePointZ");
                // The values are compared as text, so a field counts as unfilled only when it
                // formats as "0". A line whose sPointZ is 0 and whose ePointZ is 135 is still
                // processed. Its filled end is kept, because each find method writes only a field
                // that still reads "0".
                string sElevationAdded = allPolyline[i].get_Value(findSPointZ).ToString();
                string eElevationAdded = allPolyline[i].get_Value(findEPointZ).ToString();

                // A line will not be processed repeatedly
                if (sElevationAdded != "0" && eElevationAdded != "0")
                {
                }
                else
                {
                    // k = 0 handles the start vertex and k = 1 handles the end vertex, so the loop
                    // amounts to two calls in that order.
                    for (int k = 0; k < 2; k++)
                    {
                        if (k == 0)
                        {
                            pPoint = pPolyline.FromPoint;
                            findFromContour(pFeatureLayer, pPoint, allPolyline[i]);
                        }
                        else
                        {
                            pPoint = pPolyline.ToPoint;
                            findToContour(pFeatureLayer, pPoint, allPolyline[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the elevation of a contour near pPoint into the line's sPointZ. The search box
        /// grows from radius 0.5 in steps of 0.5 until a contour matches. After 20.0 passes the r
        /// &lt;= 20 test, r becomes 20.5, which is tried and then ends the loop, so 41 searches are
        /// made at most. If none matches, the field stays at 0, and startAndEndHeight later deletes
        /// the line.
        /// </summary>
        public void findFromContour(IFeatureLayer pFeatureLayer, IPoint pPoint, IFeature pPolyline)
        {
            IMap pMap = axMapControl1.Map;
            IActiveView pActiveView = pMap as IActiveView;

            IFeatureClass pFCls = pFeatureLayer.FeatureClass;

            // ArcObjects point geometries implement ITopologicalOperator. Buffer returns a circle
            // around the point, and only that circle's envelope is used as the search box.
            ITopologicalOperator pTopo = (ITopologicalOperator)pPoint;

            // Search radius starts at 0.5
            double r = 0.5;
            IGeometry pBufferPolygon;
            IGeometry pEnvelope;
            ICursor pC;
            IFeatureCursor pFCur;
            IFeature pFeature;

            // Enlarge the search envelope until a contour is hit
            while (true)
            {
                pBufferPolygon = pTopo.Buffer(r);
                // Because the bounding square is searched rather than the circle, a contour near a
                // corner of the box can match even when it lies farther than r from the point.
                pEnvelope = pBufferPolygon.Envelope;

                // Target features to identify from input layer
                ISpatialFilter pSF = new SpatialFilterClass();
                pSF.Geometry = pEnvelope;

                switch (pFCls.ShapeType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        break;

                    case esriGeometryType.esriGeometryPolyline:
                        // For a polyline contour layer the relation is Crosses, so a contour
                        // matches when it passes through the box's boundary, running from inside
                        // to outside. For point or polygon layers the filter keeps its default
                        // relation.
                        pSF.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                        break;

                    case esriGeometryType.esriGeometryPolygon:
                        break;
                }

                IFeatureSelection pFeatureSelection = pFeatureLayer as IFeatureSelection;
                // esriSelectionResultNew replaces the layer's previous selection, so the set holds
                // only this search's matches. Each search changes the layer's selection as a side
                // effect.
                pFeatureSelection.SelectFeatures(pSF, esriSelectionResultEnum.esriSelectionResultNew, false);
                ISelectionSet pSelectSet = pFeatureSelection.SelectionSet;
                // A recycling search (true) reuses one feature object for every row. That works
                // here because each row is fully read before the next NextFeature call.
                pSelectSet.Search(null, true, out pC);
                pFCur = (IFeatureCursor)pC;
                pFeature = pFCur.NextFeature();

                // The first match is also passed to the map's selection.
                pMap.SelectFeature(pFeatureLayer, pFeature);

                // Stop once a contour is found
                if (pFeature != null)
                {
                    break;
                }

                if (r <= 20)
                {
                    // Expand the radius in steps of 0.5
                    r += 0.5;
                }
                else
                {
                    break;
                }
            }

            // Elevation is attributed to start point
            while (pFeature != null)
            {
                // Unboxing requires Contour to hold a double; a boxed int or a DBNull makes this
                // cast throw.
                double findZ = (double)pFeature.get_Value(pFeature.Fields.FindField("Contour"));

                int findSPointZ = pPolyline.Fields.FindField("sPointZ");
                string sElevationAdded = pPolyline.get_Value(findSPointZ).ToString();

                // Only the first contour with a nonzero value is kept: after it is written, the
                // next contour in the cursor finds sPointZ filled and the method returns. A
                // contour valued 0 leaves the field reading "0", so the next contour may overwrite
                // it.
                if (sElevationAdded == "0")
                {
                    pPolyline.set_Value(findSPointZ, findZ);
                    pPolyline.Store();
                }
                else
                {
                    return;
                }

                pFeature = pFCur.NextFeature();
            }
        }

        /// <summary>
        /// Works like findFromContour for the line's end vertex, with the same search from 0.5 up
        /// to 20.5, but the elevation found goes into ePointZ.
        /// </summary>
        public void findToContour(IFeatureLayer pFeatureLayer, IPoint pPoint, IFeature pPolyline)
        {
            IMap pMap = axMapControl1.Map;
            IActiveView pActiveView = pMap as IActiveView;

            IFeatureClass pFCls = pFeatureLayer.FeatureClass;

            ITopologicalOperator pTopo = (ITopologicalOperator)pPoint;

            // Search radius starts at 0.5
            double r = 0.5;
            IGeometry pBufferPolygon;
            IGeometry pEnvelope;
            ICursor pC;
            IFeatureCursor pFCur;
            IFeature pFeature;

            // Enlarge the search envelope until a contour is hit
            while (true)
            {
                pBufferPolygon = pTopo.Buffer(r);
                pEnvelope = pBufferPolygon.Envelope;

                // Target features to identify from input layer
                ISpatialFilter pSF = new SpatialFilterClass();
                pSF.Geometry = pEnvelope;

                switch (pFCls.ShapeType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        break;

                    case esriGeometryType.esriGeometryPolyline:
                        pSF.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                        break;

                    case esriGeometryType.esriGeometryPolygon:
                        break;
                }

                IFeatureSelection pFeatureSelection = pFeatureLayer as IFeatureSelection;
                pFeatureSelection.SelectFeatures(pSF, esriSelectionResultEnum.esriSelectionResultNew, false);
                ISelectionSet pSelectSet = pFeatureSelection.SelectionSet;
                pSelectSet.Search(null, true, out pC);
                pFCur = (IFeatureCursor)pC;
                pFeature = pFCur.NextFeature();

                pMap.SelectFeature(pFeatureLayer, pFeature);

                // Stop once a contour is found
                if (pFeature != null)
                {
                    break;
                }

                if (r <= 20)
                {
                    // Expand the radius in steps of 0.5
                    r += 0.5;
                }
                else
                {
                    break;
                }
            }

            // As in findFromContour, the first contour with a nonzero value wins, and the method
            // returns once ePointZ is filled.
            while (pFeature != null)
            {
                double findZ = (double)pFeature.get_Value(pFeature.Fields.FindField("Contour"));

                int findEPointZ = pPolyline.Fields.FindField("ePointZ");
                string eElevationAdded = pPolyline.get_Value(findEPointZ).ToString();

                if (eElevationAdded == "0")
                {
                    pPolyline.set_Value(findEPointZ, findZ);
                    pPolyline.Store();
                }
                else
                {
                    return;
                }

                pFeature = pFCur.NextFeature();
            }
        }

        // Subtract the elevation of terminal points to obtain the relative elevation
        public void startAndEndHeight()
        {
            string name = "分析结果";
            IFeatureLayer pFeatureLayerAnalysis = GetLayerByName(name) as IFeatureLayer;
            IFeatureClass pFeatureClassAnalysis = pFeatureLayerAnalysis.FeatureClass;

            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = "";

            // Every row of the analysis layer is visited, including lines that
            // matchPointAndContour skipped because both ends were already filled.
            IFeatureCursor fc = pFeatureClassAnalysis.Search(qf, false);
            IFeature f1 = fc.NextFeature();

            double differentZ = 0.0;

            while (f1 != null)
            {
                int sPointZ = f1.Fields.FindField("sPointZ");
                double sHeight = Convert.ToDouble(f1.get_Value(sPointZ).ToString());

                int ePointZ = f1.Fields.FindField("ePointZ");
                double eHeight = Convert.ToDouble(f1.get_Value(ePointZ).ToString());

                // 端点高程仍为 0，说明搜索半径内没有等高线，这条线求不出高差，删除它，
                // 免得 0 被当作真实高程拉偏均值
                if (sHeight == 0 || eHeight == 0)
                {
                    f1.Delete();
                    f1 = fc.NextFeature();
                    continue;
                }

                int findDifferentZ = f1.Fields.FindField("differentZ");
                // The result is start minus end. A line from a 120 contour to a 110 contour gets
                // differentZ 10, and the same line digitized the other way gets −10, so the sign
                // follows the line's direction.
                differentZ = sHeight - eHeight;
                f1.set_Value(findDifferentZ, differentZ);
                f1.Store();

                f1 = fc.NextFeature();
            }
        }

        // For each ID: remove outliers, average the height differences, then match
        public void averageValue1(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {
            // ii becomes the largest ID in the vectorized layer, but never less than 1. IDs 1
            // through ii are then processed in turn, including values no feature carries. IDs of 0
            // or below are never processed.
            int ii = 1;
            int i = ii;

            IFeatureCursor pFCursor1 = pfeatureclass.Search(null, false);
            IFeature pFeature1 = pFCursor1.NextFeature();

            while (pFeature1 != null)
            {
                int result = pFeature1.Fields.FindField("ID");
                int result1 = Convert.ToInt32(pFeature1.get_Value(result));

                if (result1 > ii)
                {
                    ii = result1;
                }

                pFeature1 = pFCursor1.NextFeature();
            }

            while (i <= ii)
            {
                // 先剔除粗差，再对剩下的线求高差均值
                pautaCriterion1(featureclass, i);

                // k1 is the shared field in which pautaCriterion1 leaves the number of lines it
                // deleted. If the first pass removed any, one more pass runs on the reduced set
                // with a fresh mean and threshold. A third pass never runs, even if the second one
                // deletes more lines.
                if (k1 != 0)
                {
                    pautaCriterion1(featureclass, i);
                }

                List<double> zValues = new List<double>();
                List<IFeature> features = new List<IFeature>();
                zValues.Clear();

                // The analysis class is read again after the deletions, so only surviving lines
                // whose 编号 equals i contribute. For differentZ values 8, 10 and 12 the mean
                // written is 10.00.
                IFeatureCursor pF2Cursor2 = featureclass.Search(null, false);
                IFeature pFeature = pF2Cursor2.NextFeature();
                while (pFeature != null)
                {
                    int result = pFeature.Fields.FindField("编号");
                    int result1 = Convert.ToInt32(pFeature.get_Value(result));
                    int findDifferentZ = pFeature.Fields.FindField("differentZ");
                    double zHeight = Convert.ToDouble(pFeature.get_Value(findDifferentZ));

                    if (result1 == i)
                    {
                        zValues.Add(zHeight);
                        features.Add(pFeature);
                    }

                    pFeature = pF2Cursor2.NextFeature();
                }

                double[] array = zValues.ToArray();
                double sum = 0.0;
                foreach (double d in zValues)
                {
                    sum += d;
                }

                // The mean is taken after outliers are removed. An ID with no lines has no mean
                // (0/0), so its ZHeight is left as it is.
                double arrayAverage = Math.Round(sum / array.Length, 2);

                if (array.Length > 0)
                {
                    matchPolylinePolygonHeight(featureclass, pfeatureclass, i, arrayAverage);
                }

                i++;
            }
        }

        // Pauta criterion: delete features whose differentZ deviates too far from the mean
        public int pautaCriterion1(IFeatureClass featureclass, int i)
        {
            // Returns the number of lines with 编号 i that it deleted and also leaves that count in
            // k1, which averageValue1 reads. Values are gathered through one cursor, and deletions
            // go through a separate update cursor over the whole class.
            List<double> pValue = new List<double>();
            pValue.Clear();

            IFeatureCursor pFeatureCursor = featureclass.Search(null, false);
            IFeature pFeature = pFeatureCursor.NextFeature();
            while (pFeature != null)
            {
                int result = pFeature.Fields.FindField("编号");
                int result1 = Convert.ToInt32(pFeature.get_Value(result));
                int findDifferentZ = pFeature.Fields.FindField("differentZ");
                double zHeight = Convert.ToDouble(pFeature.get_Value(findDifferentZ));

                if (result1 == i)
                {
                    pValue.Add(zHeight);
                }

                pFeature = pFeatureCursor.NextFeature();
            }

            // k1 is reset on every call, so the count covers only this call's deletions.
            k1 = 0;

            double sum0 = 0.0;
            double[] array = pValue.ToArray();
            foreach (double d in pValue)
            {
                sum0 += d;
            }
            // The mean is rounded to two decimals first, so the deviations, the threshold and the
            // deletion test all use the rounded mean.
            double arrayAverage = Math.Round(sum0 / array.Length, 2);

            double Sigma = 0.0;

            for (int x = 0; x < array.Length; x++)
            {
                double subt1 = array[x];
                double powNum = Math.Pow(subt1 - arrayAverage, 2);
                Sigma += powNum;
            }

            // The threshold is 3·sqrt(Σ(x−mean)²/(n−1)), three sample deviations. For 1, 2, 3 the
            // mean is 2 and Σ is 2, giving 3. With one value, 0/0 is NaN, so no comparison
            // succeeds and nothing is deleted.
            double gross = 3 * Math.Sqrt(Sigma / (array.Length - 1));

            // An update cursor is used because DeleteFeature removes the row the cursor is
            // currently on. The loop keeps advancing after a delete.
            IFeatureCursor pFeatureCursor1 = featureclass.Update(null, false);
            IFeature pFeature1 = pFeatureCursor1.NextFeature();
            while (pFeature1 != null)
            {
                int findResult = pFeature1.Fields.FindField("编号");
                int result1 = Convert.ToInt32(pFeature1.get_Value(findResult));

                if (i == result1)
                {
                    int findZ = pFeature1.Fields.FindField("differentZ");
                    double valueZ = Convert.ToDouble(pFeature1.get_Value(findZ));

                    // With ten lines at 10 and one at 40, the mean is 12.73 and the threshold is
                    // about 27.14. Only 40 deviates by more (27.27), so only that line is deleted.
                    double vV = Math.Abs(valueZ - arrayAverage);

                    if (vV > gross)
                    {
                        pFeatureCursor1.DeleteFeature();
                        k1++;
                    }
                }

                pFeature1 = pFeatureCursor1.NextFeature();
            }

            return k1;
        }

        /// <summary>
        /// Writes result into ZHeight of every vectorized feature whose ID equals i and stores each
        /// one. Features with other IDs are left untouched, and an ID that no feature carries
        /// changes nothing. The whole class is scanned on each call, so averageValue1 scans it once
        /// per ID that has lines.
        /// </summary>
        public void matchPolylinePolygonHeight(IFeatureClass featureclass, IFeatureClass pfeatureclass, int i, double result)
        {
            IFeatureCursor pFCursor1 = pfeatureclass.Search(null, false);
            IFeature pFeature1 = pFCursor1.NextFeature();
            while (pFeature1 != null)
            {
                int indexId = pFeature1.Fields.FindField("ID");
                int Id = Convert.ToInt32(pFeature1.get_Value(indexId));
                if (Id == i)
                {
                    // 高差均值写入对应阴影的 ZHeight 字段
                    int fldindex = pFeature1.Fields.FindField("ZHeight");
                    pFeature1.set_Value(fldindex, result);
                    pFeature1.Store();
                }
                pFeature1 = pFCursor1.NextFeature();
            }
        }

        /// <summary>
        /// Sets rightL to cTT, which stays 0.0, on every feature of the 矢量化shp layer. The length
        /// field is still read and converted, so a value that does not parse as a number throws
        /// before that feature is written.
        /// </summary>
        public void correctionLength()
        {
            double result = 0.0;
            double result1 = 0.0;

            string name = "矢量化shp";
            IFeatureLayer pFeatureLayer = GetLayerByName(name) as IFeatureLayer;
            IFeatureClass featureclass = pFeatureLayer.FeatureClass;

            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = "";

            IFeatureCursor fc = featureclass.Search(qf, false);
            IFeature f1 = fc.NextFeature();

            double cTT = 0.0;

            while (f1 != null)
            {
                int fLength = f1.Fields.FindField("length");
                double length = Convert.ToDouble(f1.get_Value(fLength).ToString());
                int fRightL = f1.Fields.FindField("rightL");
                f1.set_Value(fRightL, cTT);
                f1.Store();

                f1 = fc.NextFeature();
            }
        }

        /// <summary>
        /// Starts from the first two map layers, then replaces them with any layer whose name
        /// contains 分析结果 or 矢量化shp. If several names match, the last one in layer order wins. Both
        /// must be feature layers, because their FeatureClass is read directly.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            IFeatureLayer analysisLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureLayer vectorLayer = axMapControl1.get_Layer(1) as IFeatureLayer;

            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))
                {
                    analysisLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }

                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))
                {
                    vectorLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }

            averageValuess(analysisLayer.FeatureClass, vectorLayer.FeatureClass);
        }

        /// <summary>
        /// Writes the median 长度 of each ID's lines into the median field of the vectorized features
        /// with that ID, for IDs 1 through the largest ID (at least 1). The vectorized class is
        /// scanned once to find that range, and once more for each ID that has lines.
        /// </summary>
        public void medianValue1(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {
            int ii = 1;
            int i = ii;

            IFeatureCursor pFCursor1 = pfeatureclass.Search(null, false);
            IFeature pFeature1 = pFCursor1.NextFeature();

            while (pFeature1 != null)
            {
                int result = pFeature1.Fields.FindField("ID");
                int result1 = Convert.ToInt32(pFeature1.get_Value(result));
                if (result1 > ii)
                {
                    ii = result1;
                }

                pFeature1 = pFCursor1.NextFeature();
            }

            while (i <= ii)
            {
                List<double> sValue = new List<double>();
                List<IFeature> features = new List<IFeature>();
                sValue.Clear();

                IFeatureCursor pF2Cursor2 = featureclass.Search(null, false);
                IFeature pFeature = pF2Cursor2.NextFeature();

                while (pFeature != null)
                {
                    int result = pFeature.Fields.FindField("编号");
                    int result1 = Convert.ToInt32(pFeature.get_Value(result));
                    int findL = pFeature.Fields.FindField("长度");
                    double pianL = Convert.ToDouble(pFeature.get_Value(findL));

                    if (result1 == i)
                    {
                        sValue.Add(pianL);
                        features.Add(pFeature);
                    }

                    pFeature = pF2Cursor2.NextFeature();
                }

                double[] array = sValue.ToArray();
                // The ascending sort is what lets the middle index pick the median.
                Array.Sort(array);

                // Integer division picks the upper middle for even counts. For [1, 2, 3, 4], index
                // 2 gives 3. An ID with no lines has no median, and its polygons are left as they
                // are.
                if (array.Length == 0)
                {
                    i++;
                    continue;
                }
                int size = array.Length / 2;
                double result2 = array[size];

                IFeatureCursor fCursor1 = pfeatureclass.Search(null, false);
                IFeature fFeature1 = fCursor1.NextFeature();

                while (fFeature1 != null)
                {
                    int result = fFeature1.Fields.FindField("ID");
                    int result1 = Convert.ToInt32(fFeature1.get_Value(result));

                    if (result1 == i)
                    {
                        int findL = fFeature1.Fields.FindField("median");
                        fFeature1.set_Value(findL, result2);
                        fFeature1.Store();
                    }

                    fFeature1 = fCursor1.NextFeature();
                }

                i++;
            }
        }

        /// <summary>
        /// Finds the largest ID (at least 1) and passes each ID from 1 up to it to
        /// matchPolylinePolygon2, one call per ID, whether or not any feature carries that ID.
        /// </summary>
        public void medianValue2(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {
            int ii = 1;
            int i = ii;

            IFeatureCursor pFCursor1 = pfeatureclass.Search(null, false);
            IFeature pFeature1 = pFCursor1.NextFeature();

            while (pFeature1 != null)
            {
                int result = pFeature1.Fields.FindField("ID");
                int result1 = Convert.ToInt32(pFeature1.get_Value(result));
                if (result1 > ii)
                {
                    ii = result1;
                }

                pFeature1 = pFCursor1.NextFeature();
            }

            while (i <= ii)
            {
                List<double> sValue = new List<double>();
                List<IFeature> features = new List<IFeature>();
                sValue.Clear();

                matchPolylinePolygon2(featureclass, pfeatureclass, i);

                i++;
            }
        }

        /// <summary>
        /// For each ID, deletes the analysis lines whose 长度 falls outside a band around that ID's
        /// mean length, then passes the ID to matchPolylinePolygon. The band is computed once from
        /// all of the ID's lines, outliers included.
        /// </summary>
        public void averageValuess(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {
            int ii = 1;
            int i = ii;

            IFeatureCursor pFCursor1 = pfeatureclass.Search(null, false);
            IFeature pFeature1 = pFCursor1.NextFeature();

            while (pFeature1 != null)
            {
                int result = pFeature1.Fields.FindField("ID");
                int result1 = Convert.ToInt32(pFeature1.get_Value(result));
                if (result1 > ii)
                {
                    ii = result1;
                }

                pFeature1 = pFCursor1.NextFeature();
            }

            while (i <= ii)
            {
                List<double> sValue = new List<double>();
                List<IFeature> features = new List<IFeature>();
                sValue.Clear();

                IFeatureCursor pF2Cursor2 = featureclass.Search(null, false);
                IFeature pFeature = pF2Cursor2.NextFeature();

                while (pFeature != null)
                {
                    int result = pFeature.Fields.FindField("编号");
                    int result1 = Convert.ToInt32(pFeature.get_Value(result));
                    int findL = pFeature.Fields.FindField("长度");
                    double pianL = Convert.ToDouble(pFeature.get_Value(findL));

                    if (result1 == i)
                    {
                        sValue.Add(pianL);
                        features.Add(pFeature);
                    }

                    pFeature = pF2Cursor2.NextFeature();
                }

                double[] array = sValue.ToArray();
                double sum = 0.0;
                foreach (double d in sValue)
                {
                    sum += d;
                }
                double result2 = Math.Round(sum / array.Length, 2);

                // A line is kept when range1 ≤ 长度 ≤ range2. For a mean of 30 the band runs from 20
                // to 60, so lines of 15 or 75 are deleted. With no lines the mean is NaN, every
                // comparison is false, and nothing is deleted.
                double range1 = 2 * result2 / 3;
                double range2 = 2 * result2;

                // This loop zeroes entries of the local array only. The layer itself changes only
                // through the update cursor below.
                for (int x = 0; x < array.Length; x++)
                {
                    if (range1 > array[x])
                    {
                        int position1 = Array.IndexOf(array, array[x]);
                        Array.Clear(array, position1, 1);
                    }
                }

                // The update cursor walks the whole class. The 编号 test limits deletions to the
                // current ID, and DeleteFeature removes the current row.
                IFeatureCursor pFeatureCursor1 = featureclass.Update(null, false);
                IFeature pFeature2 = pFeatureCursor1.NextFeature();
                while (pFeature2 != null)
                {
                    int findL = pFeature2.Fields.FindField("长度");
                    double pianL = Convert.ToDouble(pFeature2.get_Value(findL));

                    int findResult = pFeature2.Fields.FindField("编号");
                    // Here 编号 is read as a double and compared with the integer i.
                    double result1 = Convert.ToDouble(pFeature2.get_Value(findResult));

                    if ((range1 > pianL || range2 < pianL) && result1 == i)
                    {
                        pFeatureCursor1.DeleteFeature();
                    }

                    pFeature2 = pFeatureCursor1.NextFeature();
                }

                // Runs after the deletions for ID i are done.
                matchPolylinePolygon(featureclass, pfeatureclass, i);

                i++;
            }
        }

        /// <summary>
        /// Uses the same layer lookup as button5_Click, but passes the two feature classes to
        /// averageValue.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            IFeatureLayer analysisLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureLayer vectorLayer = axMapControl1.get_Layer(1) as IFeatureLayer;

            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))
                {
                    analysisLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }

                if (axMapControl1.get_Layer(i).Name.Contains("矢量化shp"))
                {
                    vectorLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }

            averageValue(analysisLayer.FeatureClass, vectorLayer.FeatureClass);
        }

        #region private method
        /// <summary>
        /// 初始化编辑对象
        /// </summary>
        private void InitObject()
        {
            // The editor must exist before it is cast to IEngineEditTask and IEngineEditLayers,
            // which are two views of the same object. pMap must be set before pActiveView and
            // plstLayers are derived from it. Any exception is caught and dropped, so the fields
            // after the failing step keep their earlier values.
            try
            {
                // The form starts in the non-editing state: the start button is enabled and the
                // editing controls are disabled.
                ChangeButtonState(false);
                this.pEngineEditor = new EngineEditorClass();
                Edit.MapManager.EngineEditor = pEngineEditor;
                this.pEngineEditTask = (IEngineEditTask)pEngineEditor;
                this.pEngineEditLayers = (IEngineEditLayers)pEngineEditor;
                this.pMap = axMapControl1.Map;
                this.pActiveView = (IActiveView)pMap;
                this.plstLayers = Edit.MapManager.GetLayers(pMap);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 根据统一工作空间加载的图层要素信息初始化Combobox
        /// </summary>
        private void InitComboxBox(List<ILayer> plstLyr)
        {
            // Clearing first keeps the list matching plstLyr across repeated calls.
            cmbSelLayer.Items.Clear();
            for (int i = 0; i < plstLyr.Count; i++)
            {
                //过滤当前添加空间的重复图层名,不考虑不同空间的图层重名
                if (!cmbSelLayer.Items.Contains(plstLyr[i].Name))
                {
                    cmbSelLayer.Items.Add(plstLyr[i].Name);
                }
            }
            // The first name is selected when any exist; an empty list leaves no selection.
            if (cmbSelLayer.Items.Count != 0) cmbSelLayer.SelectedIndex = 0;
        }

        /// <summary>
        /// 改变界面按钮的状态
        /// </summary>
        private void ChangeButtonState(bool bEnable)
        {
            // true puts the form in editing mode: the start button is disabled and the save, end,
            // layer-list and feature-tool controls are enabled. false does the reverse.
            this.btnStartEdit.Enabled = !bEnable;
            this.btnSaveEdit.Enabled = bEnable;
            this.btnEndEdit.Enabled = bEnable;
            this.cmbSelLayer.Enabled = bEnable;

            btnSelFeat.Enabled = bEnable;
            btnAddFeature.Enabled = bEnable;
            btnDelFeature.Enabled = bEnable;
            btnMoveVertex.Enabled = bEnable;
        }
        #endregion

        #region Private Event
        /// <summary>
        /// 开始编辑
        /// </summary>
        private void btnStartEdit_Click(object sender, EventArgs e)
        {
            //启动编辑之前清除地图的选中集合
            try
            {
                // plstLayers is filled by InitObject. Without layers no session can start, so the
                // user is told and nothing changes.
                if (plstLayers == null || plstLayers.Count == 0)
                {
                    MessageBox.Show("请加载编辑图层！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                pMap.ClearSelection();
                pActiveView.Refresh();

                InitComboxBox(plstLayers);
                // The buttons are enabled before the checks below. If a session is already running
                // or pCurrentLyr is null, the method returns with the editing controls enabled and
                // no new session started.
                ChangeButtonState(true);
                if (pEngineEditor.EditState != esriEngineEditState.esriEngineStateNotEditing) return;
                if (pCurrentLyr == null) return;
                IDataset pCurrentDS = (IDataset)(pCurrentLyr.FeatureClass);
                IWorkspace pWorkspace = pCurrentDS.Workspace;

                // Remote database workspaces get a versioned session, and all other workspace
                // types get a non-versioned one.
                if (pWorkspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                {
                    pEngineEditor.EditSessionMode = esriEngineEditSessionMode.esriEngineEditSessionModeVersioned;
                }
                else
                {
                    pEngineEditor.EditSessionMode = esriEngineEditSessionMode.esriEngineEditSessionModeNonVersioned;
                }
                // The task with this unique name becomes the editor's current task before editing
                // starts.
                pEngineEditTask = pEngineEditor.GetTaskByUniqueName("ControlToolsEditing_CreateNewFeatureTask");
                pEngineEditor.CurrentTask = pEngineEditTask;
                // Undo and redo are enabled before StartEditing opens the session on the current
                // layer's workspace with this map.
                pEngineEditor.EnableUndoRedo(true);
                pEngineEditor.StartEditing(pWorkspace, pMap);
            }
            catch (Exception ex)
            {
                // 没能开始编辑：编辑按钮恢复原状，并告诉用户
                ChangeButtonState(false);
                MessageBox.Show("开始编辑失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
