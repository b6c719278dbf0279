/*
 * Exercises the simple-scene and per-shadow statistics commands on small hand-made layers.
 * AnalysisMap loads two shadows and an already clipped 裁剪分析结果 layer, whose lines carry a shadow
 * number (编号) and a length (长度). Mean, Pauta and median commands filter or summarise these lengths
 * per shadow and write the result into that shadow's field. Complex terrain instead takes line-end
 * elevations from an 等高线 contour layer, giving differentZ per line and ZHeight per shadow. Every
 * expected value is worked out by hand from the lengths and contour positions passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>简单场景、平均值法、拉依达准则、中值计算、复杂地形与高度计算</summary>
    public class SimpleSceneTests
    {
        private static LineString Line(double x1, double y1, double x2, double y2) =>
            TestHelper.Factory.CreateLineString(new[] { new Coordinate(x1, y1), new Coordinate(x2, y2) });

        /// <summary>矢量化shp（面积阈值加过字段）与一个已裁剪、已赋值的分析结果图层</summary>
        private static MainForm AnalysisMap(params (double id, double length)[] lines)
        {
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            TestHelper.WriteShapefile(data, "矢量化shp",
                (TestHelper.Rect(0, 0, 100, 100), new object[] { "ID", 1.0, "length", 0.0, "ZHeight", 0.0, "median", 0.0 }),
                (TestHelper.Rect(200, 0, 300, 100), new object[] { "ID", 2.0, "length", 0.0, "ZHeight", 0.0, "median", 0.0 }));
            // Line k runs vertically from (k,0) to (k,length), so its geometry matches its 长度
            // attribute and its ends sit at y = 0 and y = length.
            TestHelper.WriteShapefile(data, "裁剪分析结果", lines.Select((l, k) =>
                ((Geometry)Line(k, 0, k, l.length), new object[] { "编号", l.id, "长度", l.length, "sPointZ", 0.0, "ePointZ", 0.0, "differentZ", 0.0 })).ToArray());
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "矢量化shp.shp");
            form.axMapControl1.AddShapeFile(data, "裁剪分析结果.shp");
            return form;
        }

        private static double[] Lengths(MainForm form, double id) =>
            TestHelper.Rows(form, "裁剪分析结果").Where(r => (double)r["编号"] == id).Select(r => (double)r["长度"]).ToArray();

        private static double Shadow(MainForm form, double id, string field) =>
            (double)TestHelper.Rows(form, "矢量化shp").Single(r => (double)r["ID"] == id)[field];

        [Fact]
        public void SimpleSceneDrawsTheParallelsAndClipsThemToTheShadows()
        {
            string root = TestHelper.NewWorkDir();
            string data = Path.Combine(root, "data");
            string image = TestHelper.WriteImage(data, "scene", 30, 30, 0, 0);
            TestHelper.WriteShapefile(data, "矢量化shp",
                (TestHelper.Rect(8, 8, 14, 12), new object[] { "ID", 1 }),
                (TestHelper.Rect(18, 14, 24, 20), new object[] { "ID", 2 }));
            MainForm form = TestHelper.StartForm();
            TestHelper.AddImage(form, image);
            form.axMapControl1.AddShapeFile(data, "矢量化shp.shp");

            TestHelper.Click(form, "简单场景ToolStripMenuItem");

            // 右上角距底线 16.99、左下角 24.72：底线加 16 + 24 条平行线
            Assert.Equal(41, TestHelper.Rows(form, "平行线").Count);
            var clipped = TestHelper.Rows(form, "裁剪分析结果");
            Assert.Equal(new[] { 1.0, 2.0 }, clipped.Select(r => (double)r["编号"]).Distinct().OrderBy(v => v));
            // The top layer is read as the clipped result, since each of its rows is checked for
            // 长度 and 编号.
            var layer = (ESRI.ArcGIS.Carto.IFeatureLayer)form.axMapControl1.get_Layer(0);
            var cursor = layer.FeatureClass.Search(null, false);
            for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
            {
                var line = (ESRI.ArcGIS.Geometry.IPolyline)f.Shape;
                double length = Math.Sqrt(Math.Pow(line.FromPoint.X - line.ToPoint.X, 2) + Math.Pow(line.FromPoint.Y - line.ToPoint.Y, 2));
                // The stored length must equal the drawn length rounded to 2 decimals.
                Assert.Equal(Math.Round(length, 2), (double)f.get_Value(f.Fields.FindField("长度")));
                // The bounds are the shadow diagonals: shadow 1 is 6×4, √52 ≈ 7.21, and shadow 2
                // is 6×6, √72 ≈ 8.49. No clipped piece can be longer.
                Assert.InRange(length, 0.01, (double)f.get_Value(f.Fields.FindField("编号")) == 1 ? 7.22 : 8.49);
            }
            form.Close();
        }

        [Fact]
        public void MeanMethodDeletesLinesOutsideTheRangeAndWritesTheMean()
        {
            // Shadow 2 has a single line of 12. It is its own mean, so it is kept and 12 is
            // written.
            MainForm form = AnalysisMap((1, 30), (1, 30), (1, 30), (1, 30), (1, 5), (2, 12));
            TestHelper.Click(form, "平均值法ToolStripMenuItem");
            // 均值 25，保留 [16.67, 50]：长度 5 的线被删除，剩余均值 30
            Assert.Equal(new[] { 30.0, 30, 30, 30 }, Lengths(form, 1));
            Assert.Equal(30, Shadow(form, 1, "length"));
            Assert.Equal(12, Shadow(form, 2, "length"));
            form.Close();
        }

        [Fact]
        public void PautaCriterionDeletesAnOutlierAmongElevenLines()
        {
            // Eleven lines let one outlier stand out: the mean is 18.18, σ is about 26–27, and 100
            // lies 81.8 from the mean, beyond 3σ.
            var lines = Enumerable.Repeat((1.0, 10.0), 10).Concat(new[] { (1.0, 100.0) }).ToArray();
            MainForm form = AnalysisMap(lines);
            TestHelper.Click(form, "拉依达准则ToolStripMenuItem");
            Assert.Equal(Enumerable.Repeat(10.0, 10), Lengths(form, 1));
            form.Close();
        }

        [Fact]
        public void PautaCriterionStopsAfterTwoPasses()
        {
            // 每一遍只有最远的一条超过 3σ：第一遍删 2000，第二遍删 200，第三遍才会删的 55 留下
            var lines = Enumerable.Repeat((1.0, 10.0), 30).Concat(new[] { (1.0, 55.0), (1.0, 200.0), (1.0, 2000.0) }).ToArray();
            MainForm form = AnalysisMap(lines);
            TestHelper.Click(form, "拉依达准则ToolStripMenuItem");
            Assert.Equal(Enumerable.Repeat(10.0, 30).Concat(new[] { 55.0 }), Lengths(form, 1));
            form.Close();
        }

        [Fact]
        public void MedianWritesTheUpperMiddleLength()
        {
            // Shadow 1's lengths sort to 2, 3, 5, 7. With an even count the element at index n/2 =
            // 2 is taken, which is 5.
            MainForm form = AnalysisMap((1, 7), (1, 2), (1, 5), (1, 3), (2, 4));
            TestHelper.Click(form, "中值计算ToolStripMenuItem");
            Assert.Equal(5, Shadow(form, 1, "median"));
            Assert.Equal(4, Shadow(form, 2, "median"));
            form.Close();
        }

        [Fact]
        public void MedianSkipsAShadowWithoutLines()
        {
            // 阴影 1 没有平行线：它的中值不写，阴影 2 照常得到中值
            MainForm form = AnalysisMap((2, 4));
            TestHelper.Click(form, "中值计算ToolStripMenuItem");
            Assert.Equal(0, Shadow(form, 1, "median"));
            Assert.Equal(4, Shadow(form, 2, "median"));
            form.Close();
        }

        [Fact]
        public void ComplexTerrainTakesEndElevationsFromTheNearestContours()
        {
            MainForm form = AnalysisMap((1, 10), (1, 10), (2, 10));
            // From the working folder root/a/b this resolves to root/data, the folder AnalysisMap
            // wrote to.
            string data = Path.Combine(Directory.GetCurrentDirectory(), "..", "..", "data");
            // 等高线：起点 y=0 附近 105 米，终点 y=10 附近 100 米；x≥2 的线起点附近是 107 米
            TestHelper.WriteShapefile(data, "等高线",
                (Line(-1, 0.3, 1.5, 0.3), new object[] { "Contour", 105.0 }),
                (Line(1.5, 0.2, 5, 0.2), new object[] { "Contour", 107.0 }),
                (Line(-1, 9.8, 5, 9.8), new object[] { "Contour", 100.0 }));
            form.axMapControl1.AddShapeFile(data, "等高线.shp");

            TestHelper.Click(form, "复杂地形ToolStripMenuItem");

            var rows = TestHelper.Rows(form, "裁剪分析结果");
            // Start points (0,0) and (1,0) are nearest the 105 contour at y = 0.3. (2,0) is
            // nearest the 107 contour at y = 0.2. Every end point (k,10) is nearest the 100
            // contour at y = 9.8.
            Assert.Equal(new[] { 105.0, 105, 107 }, rows.Select(r => (double)r["sPointZ"]));
            Assert.Equal(new[] { 100.0, 100, 100 }, rows.Select(r => (double)r["ePointZ"]));
            // differentZ is start elevation minus end elevation. ZHeight is its mean per shadow: 5
            // for shadow 1 and 7 for shadow 2.
            Assert.Equal(new[] { 5.0, 5, 7 }, rows.Select(r => (double)r["differentZ"]));
            Assert.Equal(5, Shadow(form, 1, "ZHeight"));
            Assert.Equal(7, Shadow(form, 2, "ZHeight"));
            form.Close();
        }

        [Fact]
        public void ComplexTerrainKeepsLinesWithinThreeSigmaAndDropsLinesWithoutAnEndContour()
        {
            // 阴影 1 的十条线高差为 0×9 与 10：均值 1，σ=√10，10 偏离 9 < 3σ，应保留；
            // 阴影 2 的第二条线终点 20.5 以内没有等高线，求不出高差，被删除
            var lines = Enumerable.Repeat((1.0, 10.0), 10).Concat(new[] { (2.0, 10.0), (2.0, 40.0) }).ToArray();
            MainForm form = AnalysisMap(lines);
            string data = Path.Combine(Directory.GetCurrentDirectory(), "..", "..", "data");
            TestHelper.WriteShapefile(data, "等高线",
                (Line(-1, 0.3, 8.5, 0.3), new object[] { "Contour", 100.0 }),
                (Line(8.5, 0.2, 12, 0.2), new object[] { "Contour", 110.0 }),
                (Line(-1, 9.8, 12, 9.8), new object[] { "Contour", 100.0 }));
            form.axMapControl1.AddShapeFile(data, "等高线.shp");

            TestHelper.Click(form, "复杂地形ToolStripMenuItem");

            var rows = TestHelper.Rows(form, "裁剪分析结果");
            Assert.Equal(Enumerable.Repeat(0.0, 9).Concat(new[] { 10.0, 10.0 }), rows.Select(r => (double)r["differentZ"]));
            Assert.Equal(1, Shadow(form, 1, "ZHeight"));
            Assert.Equal(10, Shadow(form, 2, "ZHeight"));
            form.Close();
        }

        [Fact]
        public void HeightCalculationOpensItsWindow()
        {
            TestHelper.NewWorkDir();
            MainForm form = TestHelper.StartForm();
            TestHelper.Click(form, "高度计算ToolStripMenuItem");
            // The window is not modal, so it is found among the open forms after Click returns.
            Form window = Application.OpenForms.Cast<Form>().Single(f => f is HeightCalculation);
            Assert.Equal("高度计算", window.Text);
            window.Close();
            form.Close();
        }
    }
}
