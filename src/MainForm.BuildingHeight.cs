/*
 * Estimates building heights from shadow lines in the map control's layers and writes shadow
 * lengths onto building polygons. Each menu handler finds its layers by name and then runs a pass
 * for each number, calling pautaCriterion and matchPolylinePolygon or matchPolylinePolygon alone.
 * It then copies each shadow_cut line's length to the building whose OBJECTID equals its
 * OBJECTID_b. Finally, match_cut_shadow_and_build writes lengths for the building and shadow id
 * pairs returned by get_id_build_shadow. Because that last step runs after match_attribute, its
 * values replace earlier ones for any building it matches. Ids are compared as strings, each
 * lookup rescans a whole feature class, and each write is saved at once with Store.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace 非建筑物阴影剔除
{
    public sealed partial class MainForm : Form
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Shuts down ArcObjects COM support before the form's components and base form are
            // released, and does so whether disposing is true or false.
            ESRI.ArcGIS.ADF.COMSupport.AOUninitialize.Shutdown();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        // 阴影组合要素匹配要素建筑物
        public void match_cut_shadow_and_build()
        {
            // Layers 0 and 1 are defaults kept when no layer name matches below. The scan then
            // overrides them, and when several layers match, the last one in layer order wins.
            ILayer pLayer= axMapControl1.get_Layer(0);
            ILayer pLayer2 = axMapControl1.get_Layer(1);
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                string layer_name = axMapControl1.get_Layer(i).Name;
                if (layer_name.Contains("shadow_cut"))
                {
                    pLayer2 = axMapControl1.get_Layer(i);//阴影的线要素
                }
                // Here the building layer must be named exactly build, while the click handlers
                // accept any name containing build, so the two can pick different layers.
                if (layer_name.Equals("build"))
                {
                    pLayer = axMapControl1.get_Layer(i); // 建筑物面要素  编号是OBJECTID
                }
            }

            // result is read as build_number rows, each holding a building OBJECTID in column 0
            // and a shadow OBJECTID in column 1, both compared as strings.
            string[,] result = get_id_build_shadow(pLayer, pLayer2, build_number);
            // 将阴影对应的阴影长度赋值到建筑物面要素表上
            for (int i = 0; i < build_number; i++)
            {
                string building_id = result[i, 0];
                string shadow_id = result[i, 1];
                IFeatureLayer ifeaturelayer = pLayer as IFeatureLayer;
                IFeatureClass ifeatureclass;
                ifeatureclass = ifeaturelayer.FeatureClass;
                // Every row scans the whole building class again, and each matching building scans
                // the whole shadow class, so the cost grows with rows times buildings times
                // shadows.
                IFeatureCursor ifeaturecursor = ifeatureclass.Search(null, false);
                IFeature ifeature = ifeaturecursor.NextFeature();
                while (ifeature != null)
                {
                    int index = ifeature.Fields.FindField("OBJECTID");
                    string building_objectid = ifeature.get_Value(index).ToString();
                    // The comparison uses the ToString form of OBJECTID, so both ids must print
                    // the same way. A row whose building id matches no feature writes nothing.
                    if (building_id == building_objectid)
                    {
                        // 获得阴影相关线要素长度
                        IFeatureLayer ifeaturelayer2 = pLayer2 as IFeatureLayer;
                        IFeatureClass ifeatureclass2;
                        ifeatureclass2 = ifeaturelayer2.FeatureClass;
                        IFeatureCursor ifeaturecursor2 = ifeatureclass2.Search(null, false);
                        IFeature ifeature2 = ifeaturecursor2.NextFeature();
                        while (ifeature2 != null)
                        {
                            int index2 = ifeature2.Fields.FindField("OBJECTID");
                            string objectid2 = ifeature2.get_Value(index2).ToString();
                            if (shadow_id == objectid2)
                            {
                                // The shadow's length value is written into shadow_len as its
                                // string form, and Store commits each building on its own rather
                                // than in a batch.
                                int index3 = ifeature2.Fields.FindField("length");
                                string cur_len = ifeature2.get_Value(index3).ToString();
                                int shadow_index = ifeature.Fields.FindField("shadow_len");
                                ifeature.set_Value(shadow_index, cur_len);
                                ifeature.Store();
                            }
                            ifeature2 = ifeaturecursor2.NextFeature();
                        }
                        
                    }
                    ifeature = ifeaturecursor.NextFeature();
                }
            }
        }
        public void averageValue_11(IFeatureClass featureclass, IFeatureClass pfeatureclass)//补充空值，平均值获得地物高度
        {
            // maxNum starts at 1, so the numbering loop below runs at least once even when
            // pfeatureclass is empty or every ID is below 2.
            var maxNum = 1;
            IFeatureCursor pCursor = pfeatureclass.Search(null, false);
            IFeature pFeature = pCursor.NextFeature();
            while (pFeature != null)
            {

                // IDs come from pfeatureclass (the shadow_cut layer in the handlers). Lines in
                // featureclass numbered above the largest ID are never processed.
                int nameIndex = pFeature.Fields.FindField("ID");
                int id = Convert.ToInt32(pFeature.get_Value(nameIndex));
                if (id > maxNum)//以最大编号数确定控制循环次数
                {
                    maxNum = id;
                }
                pFeature = pCursor.NextFeature();
            }


            List<double> lengthList = new List<double>();//存储阴影长度
            List<IFeature> list = new List<IFeature>();
            //遍历所有编号的阴影线
            for (int i1 = 1; i1 <= maxNum; i1++)
            {
                lengthList.Clear();
                //遍历特定编号的阴影线
                IFeatureCursor featureCursor = featureclass.Search(null, false);
                IFeature feature = featureCursor.NextFeature();
                while (feature != null)
                {

                    int numIndex = feature.Fields.FindField("编号");
                    int number = Convert.ToInt32(feature.get_Value(numIndex));
                    int lengthIndex = feature.Fields.FindField("长度");
                    double length = Convert.ToDouble(feature.get_Value(lengthIndex));
                    if (number == i1)//找到符合要求的阴影线
                    {
                        lengthList.Add(length);
                        list.Add(feature);
                    }
                    feature = featureCursor.NextFeature();
                }

                double[] lenArray = lengthList.ToArray();
                double averLen = 0.0;
                foreach (var m in lengthList)
                {
                    averLen += m;
                }
                averLen = Math.Round(averLen / lenArray.Length, 2);


                // pautaCriterion is applied to featureclass for number i1. A second call runs only
                // when the field k1 is nonzero at that point.
                pautaCriterion(featureclass, i1);//第一次拉以达准则


                if (k1 != 0)
                {
                    pautaCriterion(featureclass, i1);//第二次拉以达准则
                }

                // matchPolylinePolygon is called after the pautaCriterion steps and receives both
                // classes and the current number.
                matchPolylinePolygon(featureclass, pfeatureclass, i1);

            }

        }



        /// <summary>
        /// Runs the same numbering loop as averageValue_11 without the pautaCriterion calls, so
        /// matchPolylinePolygon is called directly for each number from 1 to the largest ID.
        /// </summary>
        public void averageValue2_2(IFeatureClass featureclass, IFeatureClass pfeatureclass)//补充空值，平均值获得地物高度
        {
            var maxNum = 1;
            IFeatureCursor pCursor = pfeatureclass.Search(null, false);
            IFeature pFeature = pCursor.NextFeature();
            while (pFeature != null)
            {

                int nameIndex = pFeature.Fields.FindField("ID");
                int id = Convert.ToInt32(pFeature.get_Value(nameIndex));
                if (id > maxNum)//以最大编号数确定控制循环次数
                {
                    maxNum = id;
                }
                pFeature = pCursor.NextFeature();
            }


            List<double> lengthList = new List<double>();//存储阴影长度
            List<IFeature> list = new List<IFeature>();
            //遍历所有编号的阴影线
            for (int i1 = 1; i1 <= maxNum; i1++)
            {
                lengthList.Clear();
                //遍历特定编号的阴影线
                IFeatureCursor featureCursor = featureclass.Search(null, false);
                IFeature feature = featureCursor.NextFeature();
                while (feature != null)
                {

                    int numIndex = feature.Fields.FindField("编号");
                    int number = Convert.ToInt32(feature.get_Value(numIndex));
                    int lengthIndex = feature.Fields.FindField("长度");
                    double length = Convert.ToDouble(feature.get_Value(lengthIndex));
                    if (number == i1)//找到符合要求的阴影线
                    {
                        lengthList.Add(length);
                        list.Add(feature);
                        
                    }
                    feature = featureCursor.NextFeature();
                }

                double[] lenArray = lengthList.ToArray();
                double averLen = 0.0;
                foreach (var m in lengthList)
                {
                    averLen += m;
                }
                averLen = Math.Round(averLen / lenArray.Length, 2);


                matchPolylinePolygon(featureclass, pfeatureclass, i1);

            }

        }

        public void match_attribute(IFeatureClass featureclass, IFeatureClass pfeatureclass)
        {

            // Each feature in featureclass (shadow_cut in the handlers) names its building through
            // OBJECTID_b. Its length is copied as a string into that building's shadow_len.
            IFeatureCursor pCursor = featureclass.Search(null, false);
            IFeature pFeature = pCursor.NextFeature();
            while (pFeature != null)
            {
                int building_index = pFeature.Fields.FindField("OBJECTID_b");
                string building_objectid = pFeature.get_Value(building_index).ToString();
                int shadow_index = pFeature.Fields.FindField("length");
                string shadow_len = pFeature.get_Value(shadow_index).ToString();
                // 匹配建筑物
                IFeatureCursor pBuild = pfeatureclass.Search(null, false);
                IFeature pFeatureBuild = pBuild.NextFeature();
                while (pFeatureBuild != null)
                {
                    int shadow_index1 = pFeatureBuild.Fields.FindField("OBJECTID");
                    string objectid = pFeatureBuild.get_Value(shadow_index1).ToString();
                    // break stops at the first building whose OBJECTID string matches. When
                    // several shadow features name the same building, the one read last leaves its
                    // length.
                    if (building_objectid == objectid)
                    {
                        int index2 = pFeatureBuild.Fields.FindField("shadow_len");
                        pFeatureBuild.set_Value(index2, shadow_len);
                        pFeatureBuild.Store();
                        break;
                    }
                    pFeatureBuild = pBuild.NextFeature();
                }
                pFeature = pCursor.NextFeature();
            }
        }
        // 拉以达准则
        private void 拉以达准则ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 地物高度计算
            IFeatureLayer  pFeatureLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            // Layers 0, 1 and 1 are fallbacks that the loop replaces through contains tests on
            // names. The last matching layer wins, and a name containing both shadow_cut and build
            // is taken for both roles.
            IFeatureLayer pFeatureLayer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            IFeatureLayer pFeatureLayer3 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))
                {
                    pFeatureLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("shadow_cut"))
                {
                    pFeatureLayer2 =axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("build"))
                {
                    pFeatureLayer3 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            
            // The order matters. The numbering pass runs first, then match_attribute fills
            // shadow_len from OBJECTID_b links, and match_cut_shadow_and_build runs last, so its
            // values replace earlier ones for the buildings it pairs.
            averageValue_11(pFeatureLayer.FeatureClass, pFeatureLayer2.FeatureClass);
            match_attribute(pFeatureLayer2.FeatureClass, pFeatureLayer3.FeatureClass);
            match_cut_shadow_and_build();
        }



        // 平均值计算       
        private void 平均值ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 地物高度计算
            IFeatureLayer pFeatureLayer = axMapControl1.get_Layer(0) as IFeatureLayer;
            // Uses the same layer lookup as the 拉以达准则 handler, with the same fallbacks and
            // last-match rule.
            IFeatureLayer pFeatureLayer2 = axMapControl1.get_Layer(1) as IFeatureLayer;
            IFeatureLayer pFeatureLayer3 = axMapControl1.get_Layer(1) as IFeatureLayer;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                if (axMapControl1.get_Layer(i).Name.Contains("分析结果"))
                {
                    pFeatureLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("shadow_cut"))
                {
                    pFeatureLayer2 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
                if (axMapControl1.get_Layer(i).Name.Contains("build"))
                {
                    pFeatureLayer3 = axMapControl1.get_Layer(i) as IFeatureLayer;
                }
            }
            // Differs from the 拉以达准则 handler only in calling averageValue2_2, so no pautaCriterion
            // step runs before the same two attribute-copy steps.
            averageValue2_2(pFeatureLayer.FeatureClass, pFeatureLayer2.FeatureClass);
            match_attribute(pFeatureLayer2.FeatureClass, pFeatureLayer3.FeatureClass);
            match_cut_shadow_and_build();
        }

        private void 粗差剔除ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            
        }

        private void 建筑物高度ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show opens the build_height window without blocking, so this form stays usable while
            // it is open.
            build_height build_Height = new build_height();
            build_Height.Show();
        }
    }
}
