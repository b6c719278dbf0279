/*
 * Runs the shadow segmentation command on a synthetic image plus build and shadow shapefiles, then
 * checks the layers it leaves on the map. Follow-up commands turn strip lengths into each
 * building's shadow_len, and shadow_len into building heights. Band rebuilds the expected strips
 * independently: the region between two parallels offset from a base line through (200,0) at
 * azimuth 341.2°. The last test calls cut_shadow_with_line directly to check that a later call
 * does not reuse an earlier cut.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>阴影分割、拉以达准则、平均值与建筑物高度</summary>
    public class SegmentationTests
    {
        // 一栋建筑物 (40,50)-(100,80)；阴影 1 与它的外接矩形重叠 600，阴影 2 只重叠 25
        private static MainForm Segment() => Segment(200,
            new[] { TestHelper.Rect(40, 50, 100, 80) },
            new[] { TestHelper.Rect(30, 70, 110, 110), TestHelper.Rect(95, 45, 105, 55) });

        /// <summary>先加影像、再加 build 与 shadow（OBJECTID 依次为 1、2…），然后阴影分割</summary>
        private static MainForm Segment(int size, Polygon[] buildings, Polygon[] shadows)
        {
            (Geometry, object[])[] Rows(Polygon[] shapes) => shapes.Select((shape, i) => ((Geometry)shape, new object[] { "OBJECTID", i + 1 })).ToArray();
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            // The blank image covers (0,0)–(size,size) with 1-unit pixels, which fixes the scene
            // the command works on.
            string image = TestHelper.WriteImage(data, "scene", size, size, 0, 0);
            TestHelper.WriteShapefile(data, "build", Rows(buildings));
            TestHelper.WriteShapefile(data, "shadow", Rows(shadows));
            MainForm form = TestHelper.StartForm();
            TestHelper.AddImage(form, image);
            form.axMapControl1.AddShapeFile(data, "build.shp");
            form.axMapControl1.AddShapeFile(data, "shadow.shp");
            TestHelper.Click(form, "阴影分割ToolStripMenuItem");
            return form;
        }

        /// <summary>底线过 (200,0)、方位角 341.2°，法向偏移 s 在 [from, to] 之间的条带</summary>
        private static Geometry Band(double from, double to)
        {
            // length is the 200×200 image diagonal, √80000 ≈ 282.84, and angle is 18.8° in
            // radians.
            double length = Math.Round(Math.Sqrt(2 * 200.0 * 200.0), 2), angle = Math.PI / 180 * (360 - 341.2);
            double ux = -length * Math.Sin(angle), uy = length * Math.Cos(angle), norm = Math.Sqrt(ux * ux + uy * uy);
            // Normalizing cancels length, leaving the unit direction (−sin 18.8°, cos 18.8°) ≈
            // (−0.322, 0.947).
            ux /= norm; uy /= norm;
            // s moves along the normal (uy, −ux) and t along the base line, both measured from
            // (200,0).
            Coordinate P(double s, double t) => new Coordinate(200 + s * uy + t * ux, s * -ux + t * uy);
            // t running from −1000 to 1000 makes the band long enough to cover every shape in
            // these tests.
            return TestHelper.Factory.CreatePolygon(new[] { P(from, -1000), P(from, 1000), P(to, 1000), P(to, -1000), P(from, -1000) });
        }

        [Fact]
        public void ShadowSegmentationCutsThePairedShadowIntoAStripAndClipsTheParallels()
        {
            MainForm form = Segment();

            // 角点缓冲选中偏移 -60 与 -120 的两条平行线，阴影 1 被切成两者之间的条带
            var strip = TestHelper.Rows(form, "shadow_cut_layer").Single();
            Assert.Equal(1.0, strip["ID"]);
            // Rounded to 2 decimals because the area field is checked against this value to 1
            // decimal.
            double expected = Math.Round(TestHelper.Rect(30, 70, 110, 110).Intersection(Band(-120, -60)).Area, 2);
            Assert.Equal(expected, (double)strip["area"], 1);
            Assert.Equal("1", strip["OBJECTID_b"].ToString());
            Assert.Equal("1", strip["OBJECTID_s"].ToString());
            // 条带内的两条平行线（偏移 -80、-100）贯穿阴影上下边：40 / cos 18.8°
            var lines = TestHelper.Rows(form, "裁剪分析结果").Where(r => (double)r["编号"] == 1).ToList();
            Assert.Equal(2, lines.Count);
            Assert.All(lines, r => Assert.Equal(42.25, (double)r["长度"], 1));
            // Only the cut lines inside the strip are kept in cut_line_layer: the two parallels at
            // offsets −80 and −100.
            Assert.Equal(2, TestHelper.Rows(form, "cut_line_layer").Count);
            Assert.Equal(3, TestHelper.Rows(form, "build_shadow_layer").Count);
            form.Close();
        }

        [Fact]
        public void PautaCriterionGivesEachBuildingItsStripLength()
        {
            MainForm form = Segment();
            TestHelper.Click(form, "拉以达准则ToolStripMenuItem");
            // Both lines in the strip are 42.25 long, so whatever the criterion keeps, the strip
            // length and the building's shadow_len both come out as 42.25.
            Assert.Equal(42.25, (double)TestHelper.Rows(form, "shadow_cut_layer").Single()["length"], 1);
            Assert.Equal(42.25, (double)TestHelper.Rows(form, "build").Single()["shadow_len"], 1);
            form.Close();
        }

        [Fact]
        public void MeanGivesEachBuildingItsStripLength()
        {
            MainForm form = Segment();
            TestHelper.Click(form, "平均值ToolStripMenuItem");
            Assert.Equal(42.25, (double)TestHelper.Rows(form, "build").Single()["shadow_len"], 1);
            form.Close();
        }

        [Fact]
        public void MeanCountsOnlyTheLinesInsideEachStrip()
        {
            // 第二个条带边上的平行线与条带边界重合，浮点误差会把它裁成碎段
            MainForm form = Segment(300,
                new[] { TestHelper.Rect(40, 50, 100, 80), TestHelper.Rect(148.47, 156.83, 208.47, 186.83) },
                new[] { TestHelper.Rect(30, 70, 110, 110), TestHelper.Rect(138.47, 176.83, 218.47, 216.83) });
            // The second building and its shadow are the first pair moved by (108.47, 106.83), so
            // the second strip's outline falls on a parallel.
            TestHelper.Click(form, "平均值ToolStripMenuItem");

            // 两个条带里的平行线都贯穿阴影上下边，长 42.25
            Assert.All(TestHelper.Rows(form, "build"), r => Assert.Equal(42.25, (double)r["shadow_len"], 2));
            string folder = TestHelper.Field<string>(form, "filePaths");
            // Strip outlines are keyed by strip ID, so each tagged line can be checked against the
            // boundary of its own strip.
            var strips = Shapefile.ReadAllFeatures(Path.Combine(folder, "shadow_cut_layer.shp")).ToDictionary(f => f.Attributes["ID"].ToString(), f => f.Geometry.Boundary);
            var tagged = Shapefile.ReadAllFeatures(Path.Combine(folder, "裁剪分析结果.shp")).Where(f => Convert.ToDouble(f.Attributes["编号"]) != 0).ToList();
            // Two lines per strip; a sliver cut from a parallel lying on the strip edge would
            // raise this count.
            Assert.Equal(4, tagged.Count);
            // A line covered by the 0.01 buffer of its strip's outline is a sliver along the edge,
            // and none may remain.
            Assert.All(tagged, f => Assert.False(strips[f.Attributes["编号"].ToString()].Buffer(0.01).Covers(f.Geometry)));
            form.Close();
        }

        [Fact]
        public void BuildingHeightIsShadowLengthTimesTheTangentOfTheElevation()
        {
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            TestHelper.WriteShapefile(data, "build",
                (TestHelper.Rect(0, 0, 1, 1), new object[] { "OBJECTID", 1.0, "shadow_len", 10.0, "build_h", 0.0 }),
                (TestHelper.Rect(2, 2, 3, 3), new object[] { "OBJECTID", 2.0, "shadow_len", 4.0, "build_h", 0.0 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "build.shp");
            TestHelper.Click(form, "建筑物高度ToolStripMenuItem");
            // The height window is not modal, so it is still open when Click returns and can be
            // found among the open forms.
            Form window = Application.OpenForms.Cast<Form>().Single(f => f is build_height);
            // An elevation of 30° gives height = shadow_len × tan 30°: 10 → 5.774 and 4 → 2.309.
            TestHelper.AllControls(window).OfType<TextBox>().Single().Text = "30";
            Assert.True(TestHelper.ClickButton(window, "计算"));

            Assert.Equal(new[] { 10 * Math.Tan(Math.PI / 6), 4 * Math.Tan(Math.PI / 6) },
                TestHelper.Rows(form, "build").Select(r => (double)r["build_h"]).ToArray(), new TestHelper.Close());
            window.Close();
            form.Close();
        }

        [Fact]
        public void CutShadowWithALineThatMissesTheShadowKeepsTheWholeShadow()
        {
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            LineString Line(double x) => TestHelper.Factory.CreateLineString(new[] { new Coordinate(x, -10), new Coordinate(x, 20) });
            TestHelper.WriteShapefile(data, "lines", (Line(2), new object[] { "ID", 1 }), (Line(6), new object[] { "ID", 2 }), (Line(50), new object[] { "ID", 3 }));
            TestHelper.WriteShapefile(data, "shadow", (TestHelper.Rect(0, 0, 10, 10), new object[] { "OBJECTID", 1 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "lines.shp");
            form.axMapControl1.AddShapeFile(data, "shadow.shp");
            // shadow.shp was added last, so it sits at layer index 0 and lines.shp at index 1.
            IFeature shadow = ((IFeatureLayer)form.axMapControl1.get_Layer(0)).FeatureClass.Search(null, false).NextFeature();
            IFeatureCursor cursor = ((IFeatureLayer)form.axMapControl1.get_Layer(1)).FeatureClass.Search(null, false);
            // The cursor returns features in write order: the lines at x = 2, x = 6 and x = 50.
            IFeature at2 = cursor.NextFeature(), at6 = cursor.NextFeature(), missing = cursor.NextFeature();

            // 两条线都穿过：取两线之间的条带；随后一条线不穿过：上一次的切割结果不能留用
            Assert.Equal(40, ((IArea)form.cut_shadow_with_line(new System.Collections.Generic.List<IFeature> { at2, at6 }, shadow)).Area, 6);
            // The line at x = 50 misses the square, so the whole 100 must come back, not the 40
            // from the call before.
            Assert.Equal(100, ((IArea)form.cut_shadow_with_line(new System.Collections.Generic.List<IFeature> { missing, at6 }, shadow)).Area, 6);
            form.Close();
        }
    }
}
