/*
 * Xunit tests that drive MainForm's data menu items through TestHelper and then check the
 * resulting map layers, shapefiles and open windows. Menu items that open a modal dialog are
 * answered by a timer set up before the click. The area-threshold tests share one setup helper.
 * That helper writes two rectangles, loads them and clicks the menu item, and it leaves the
 * threshold window open for the caller to use or close.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.IO.Esri;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>读取影响、线图层、面积阈值与域值</summary>
    public class DataJobTests
    {
        [Fact]
        public void ReadImageAddsARasterLayerWithTheWorldFileExtent()
        {
            string root = TestHelper.NewWorkDir();
            string image = TestHelper.WriteImage(Path.Combine(root, "data"), "scene", 40, 30, 100, 200);
            MainForm form = TestHelper.StartForm();
            // The file dialog opened by the click is modal, so the answer timer must already be
            // running when the click happens. It is stopped once the click returns.
            Timer answer = TestHelper.Answer(f => TestHelper.FillFileDialog(f, image));
            TestHelper.Click(form, "读取影响ToolStripMenuItem");
            answer.Stop();

            var layer = form.axMapControl1.get_Layer(0) as IRasterLayer;
            Assert.NotNull(layer);
            Assert.Equal("scene.tif", layer.Name);
            // The expected extent runs from 100 to 140 in x and from 200 to 230 in y, matching the
            // 40 by 30 size and the 100, 200 origin passed to WriteImage.
            Assert.Equal(new[] { 100.0, 140, 200, 230 }, new[] { layer.VisibleExtent.XMin, layer.VisibleExtent.XMax, layer.VisibleExtent.YMin, layer.VisibleExtent.YMax });
            form.Close();
        }

        [Fact]
        public void LineLayerCreatesAPolylineShapefileWithNineDoubleFields()
        {
            string root = TestHelper.NewWorkDir();
            string data = Path.Combine(root, "data");
            TestHelper.WriteShapefile(data, "矢量化shp", (TestHelper.Rect(0, 0, 10, 10), new object[] { "ID", 1 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "矢量化shp.shp");

            TestHelper.Click(form, "线图层ToolStripMenuItem");

            Assert.Equal("手动选取建筑物边缘线矢量化", form.axMapControl1.get_Layer(0).Name);
            // The shapefile is searched for in every folder under bin/Debug/temp of the work
            // directory. Single also requires that exactly one such file exists.
            string file = Directory.GetFiles(Path.Combine(root, "bin", "Debug", "temp"), "手动选取建筑物边缘线矢量化.shp", SearchOption.AllDirectories).Single();
            using (var reader = Shapefile.OpenRead(file))
            {
                Assert.Equal(ShapeType.PolyLine, reader.ShapeType);
                Assert.Equal(new[] { "编号", "长度", "sPointZ", "ePointZ", "differentZ", "startX", "startY", "endX", "endY" }, reader.Fields.Select(f => f.Name));
                // Every one of the nine attributes must be numeric, including 编号, so a text field
                // would fail the test.
                Assert.All(reader.Fields, f => Assert.Equal(NetTopologySuite.IO.Esri.Dbf.DbfType.Numeric, f.FieldType));
            }
            form.Close();
        }

        private static (MainForm form, string shp) AreaThreshold()
        {
            string root = TestHelper.NewWorkDir();
            string data = Path.Combine(root, "data");
            // The areas are 2 × 1.5 = 3 and 3.333 × 4 = 13.332. The test reads the second back as
            // 13.33, so the area is expected at two decimals.
            string shp = TestHelper.WriteShapefile(data, "矢量化shp",
                (TestHelper.Rect(0, 0, 2, 1.5), new object[] { "ID", 1 }),
                (TestHelper.Rect(10, 10, 13.333, 14), new object[] { "ID", 2 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "矢量化shp.shp");
            // Clicking the item writes the area fields and leaves the 域值 window open. Each caller
            // must close it.
            TestHelper.Click(form, "面积阈值ToolStripMenuItem");
            return (form, shp);
        }

        [Fact]
        public void AreaThresholdAddsTheFieldsAndWritesEachArea()
        {
            var (form, shp) = AreaThreshold();

            var features = Shapefile.ReadAllFeatures(shp);
            foreach (string field in new[] { "面积", "length", "ZHeight", "average", "median" })
                Assert.Contains(field, features[0].Attributes.GetNames());
            Assert.Equal(new[] { 3.0, 13.33 }, features.Select(f => System.Convert.ToDouble(f.Attributes["面积"])));
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is 域值);
            // The open forms are copied with ToList first because closing a form changes
            // Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
        }

        [Fact]
        public void ThresholdWindowDeletesTheTopLayersSmallerShadows()
        {
            var (form, shp) = AreaThreshold();
            Form window = Application.OpenForms.Cast<Form>().Single(f => f is 域值);
            // The window is expected to hold exactly one TextBox.
            TestHelper.AllControls(window).OfType<TextBox>().Single().Text = "5";
            Assert.True(TestHelper.ClickButton(window, "确定"));

            var features = Shapefile.ReadAllFeatures(shp);
            // With a threshold of 5, the rectangle of area 3 (ID 1) is deleted. The one of area
            // 13.33 (ID 2) is kept.
            Assert.Equal(new[] { 2.0 }, features.Select(f => System.Convert.ToDouble(f.Attributes["ID"])));
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
        }
    }
}
