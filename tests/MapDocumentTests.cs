/*
 * Drives MainForm's file menu, status bar and layer context menu through real clicks and answered
 * dialogs. It then checks the map control, whether Save is enabled, and the document file on disk.
 * A document here is plain text, one line per layer, holding the shapefile path and the layer name
 * separated by a tab; the tests both write it and read it back. MapWithShadows prepares a fresh
 * folder with two shapefiles and shows one of them. OpenDocument adds a document naming both and
 * opens it through the Open menu, which is where most tests start.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>文件菜单、状态栏坐标与属性表</summary>
    public class MapDocumentTests
    {
        /// <summary>
        /// Only 矢量化shp is put on the map. build.shp is left in the folder so a document can name
        /// it.
        /// </summary>
        private static (MainForm form, string data) MapWithShadows()
        {
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            // The two polygons carry ID 1 and 2, which the attribute-table test expects back as
            // cell values.
            TestHelper.WriteShapefile(data, "矢量化shp",
                (TestHelper.Rect(0, 0, 10, 10), new object[] { "ID", 1.0 }),
                (TestHelper.Rect(20, 0, 30, 10), new object[] { "ID", 2.0 }));
            TestHelper.WriteShapefile(data, "build", (TestHelper.Rect(0, 20, 10, 30), new object[] { "OBJECTID", 1.0 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "矢量化shp.shp");
            return (form, data);
        }

        private static string[] LayerNames(MainForm form) =>
            Enumerable.Range(0, form.axMapControl1.LayerCount).Select(i => form.axMapControl1.get_Layer(i).Name).ToArray();

        private static string Status(MainForm form) => TestHelper.Field<ToolStripStatusLabel>(form, "statusBarXY").Text;

        private static bool SaveEnabled(MainForm form) => TestHelper.Field<ToolStripMenuItem>(form, "menuSaveDoc").Enabled;

        private static (MainForm form, string document) OpenDocument()
        {
            var (form, data) = MapWithShadows();
            string document = Path.Combine(data, "shadows.mxd");
            // build is listed first, so after opening it is expected at layer index 0, the top of
            // the map.
            File.WriteAllLines(document, new[] { Path.Combine(data, "build.shp") + "\tbuild", Path.Combine(data, "矢量化shp.shp") + "\t矢量化shp" });
            // The dialog is modal, so the answering timer must run before the click. It is stopped
            // afterwards so it cannot answer later windows.
            Timer answer = TestHelper.Answer(f => TestHelper.FillFileDialog(f, document));
            TestHelper.Click(form, "menuOpenDoc");
            answer.Stop();
            return (form, document);
        }

        [Fact]
        public void NewDocumentEmptiesTheMapAndDisablesSave()
        {
            var (form, _) = OpenDocument();
            TestHelper.Click(form, "menuNewDoc");
            Assert.Equal(0, form.axMapControl1.LayerCount);
            Assert.False(SaveEnabled(form));
            // Open put the document's file name in the status bar; New must clear it.
            Assert.Equal("", Status(form));
            form.Close();
        }

        [Fact]
        public void OpenDocumentLoadsItsLayersAndEnablesSave()
        {
            var (form, document) = OpenDocument();
            Assert.Equal(new[] { "build", "矢量化shp" }, LayerNames(form));
            Assert.True(SaveEnabled(form));
            Assert.Equal("shadows.mxd", Status(form));
            // 目录控件的第一行是最上面的图层
            var item = esriTOCControlItem.esriTOCControlItemNone;
            IBasicMap map = null; ILayer layer = null; object unk = null, data = null;
            // A point a few pixels from the top-left corner of the table of contents should hit
            // the first listed layer.
            TestHelper.Field<AxTOCControl>(form, "axTOCControl1").HitTest(5, 5, ref item, ref map, ref layer, ref unk, ref data);
            Assert.Equal(esriTOCControlItem.esriTOCControlItemLayer, item);
            Assert.Equal("build", layer.Name);
            form.Close();
        }

        [Fact]
        public void OpenRefusesAFileThatIsNotAMapDocument()
        {
            var (form, document) = OpenDocument();
            string notes = Path.Combine(Path.GetDirectoryName(document), "notes.txt");
            // The file's bytes are kept to prove that the later Save does not write into a file
            // that was refused.
            File.WriteAllLines(notes, new[] { "阴影笔记", "second line" });
            byte[] bytes = File.ReadAllBytes(notes);
            Timer answer = TestHelper.Answer(f => TestHelper.FillFileDialog(f, notes));
            TestHelper.Click(form, "menuOpenDoc");
            answer.Stop();
            // After the refused open, Save must still target shadows.mxd, and the map must keep
            // its layers.
            TestHelper.Click(form, "menuSaveDoc");
            Assert.Equal(new[] { "build", "矢量化shp" }, LayerNames(form));
            Assert.Equal(document, form.axMapControl1.DocumentFilename);
            Assert.Equal("shadows.mxd", Status(form));
            Assert.True(SaveEnabled(form));
            Assert.Equal(bytes, File.ReadAllBytes(notes));
            form.Close();
        }

        [Fact]
        public void SaveWritesTheMapsCurrentLayersIntoTheOpenDocument()
        {
            var (form, document) = OpenDocument();
            string data = Path.GetDirectoryName(document);
            TestHelper.WriteShapefile(data, "shadow", (TestHelper.Rect(0, 0, 1, 1), new object[] { "OBJECTID", 1.0 }));
            form.axMapControl1.AddShapeFile(data, "shadow.shp");
            TestHelper.Click(form, "menuSaveDoc");
            // Save writes layers in map order, newest first, so the added shadow layer precedes
            // build and 矢量化shp.
            Assert.Equal(new[] { "shadow", "build", "矢量化shp" }, File.ReadAllLines(document).Select(l => l.Split('\t')[1]));
            form.Close();
        }

        [Fact]
        public void SaveAsWritesTheDocumentAndMakesItTheOpenOne()
        {
            var (form, data) = MapWithShadows();
            string document = Path.Combine(data, "copy.mxd");
            Timer answer = TestHelper.Answer(f => TestHelper.FillFileDialog(f, document));
            TestHelper.Click(form, "menuSaveAs");
            answer.Stop();
            // Only 矢量化shp is on the map, so the saved document has exactly one line.
            Assert.Equal(new[] { Path.Combine(data, "矢量化shp.shp") + "\t矢量化shp" }, File.ReadAllLines(document));
            Assert.Equal(document, form.axMapControl1.DocumentFilename);
            Assert.True(SaveEnabled(form));
            form.Close();
        }

        [Fact]
        public void MovingTheMouseShowsTheMapCoordinates()
        {
            var (form, _) = MapWithShadows();
            var point = form.axMapControl1.ToMapPoint(40, 60);
            TestHelper.Mouse(form.axMapControl1, "OnMouseMove", MouseButtons.None, 40, 60);
            // The expected text comes from the same ToMapPoint conversion, so the test pins the
            // "#######.##" format, the comma separator and the units suffix.
            Assert.Equal(point.X.ToString("#######.##") + ", " + point.Y.ToString("#######.##") + "  UnknownUnits", Status(form));
            form.Close();
        }

        [Fact]
        public void RightClickOnALayerOpensItsAttributeTable()
        {
            var (form, _) = MapWithShadows();
            // Right-clicking at (10,5) in the table of contents lands on the only layer and must
            // show the layer context menu.
            TestHelper.Mouse(TestHelper.Field<AxTOCControl>(form, "axTOCControl1"), "OnMouseDown", MouseButtons.Right, 10, 5);
            Assert.True(TestHelper.Field<ContextMenuStrip>(form, "contextMenuStrip1").Visible);

            string[][] cells = null;
            // FormAttribute is modal. The answer copies every grid cell as text and closes the
            // form. It returns false for any other form so the timer keeps looking.
            Timer answer = TestHelper.Answer(f =>
            {
                if (!(f is PipeDesign.FormAttribute)) return false;
                DataGridView grid = TestHelper.AllControls(f).OfType<DataGridView>().Single();
                cells = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value.ToString()).ToArray()).ToArray();
                f.Close();
                return true;
            });
            TestHelper.Field<ToolStripMenuItem>(form, "btnAttribute").PerformClick();
            answer.Stop();
            // Each row is the feature id, the shape type and the ID attribute; the ID values 1.0
            // and 2.0 are read as "1" and "2".
            Assert.Equal(new[] { new[] { "0", "Polygon", "1" }, new[] { "1", "Polygon", "2" } }, cells);
            form.Close();
        }
    }
}
