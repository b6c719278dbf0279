/*
 * Xunit tests that drive the editing toolbar and the map control the way a user would. Buttons are
 * pressed at their centres through the owner's mouse handlers, and map coordinates are turned into
 * screen pixels before mouse events are sent to the map. StartEditing builds two shadow squares
 * and one build square, adds shadow last, and opens an edit session. Several tests read the editor
 * state through new EngineEditorClass instances and expect it to be the form's session. Each test
 * either stops editing or ends it through the toolbar, so no session is left open for the next
 * test.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>编辑菜单：开始编辑、目标图层、选择、添加、删除、移动节点与结束编辑</summary>
    public class EditingTests
    {
        private static MainForm StartEditing()
        {
            string data = Path.Combine(TestHelper.NewWorkDir(), "data");
            TestHelper.WriteShapefile(data, "shadow",
                (TestHelper.Rect(0, 0, 10, 10), new object[] { "OBJECTID", 1.0 }),
                (TestHelper.Rect(20, 0, 30, 10), new object[] { "OBJECTID", 2.0 }));
            TestHelper.WriteShapefile(data, "build", (TestHelper.Rect(0, 20, 10, 30), new object[] { "OBJECTID", 1.0 }));
            MainForm form = TestHelper.StartForm();
            form.axMapControl1.AddShapeFile(data, "build.shp");
            // Shadow is added last and is expected at index 0. The tests read get_Layer(0) as the
            // shadow layer, and the layer list as shadow then build.
            form.axMapControl1.AddShapeFile(data, "shadow.shp");
            Press(form, "编辑ToolStripMenuItem");
            Press(form, "btnStartEdit");
            return form;
        }

        // 像用户那样左键点击编辑条上显示着的按钮
        private static void Press(MainForm form, string item)
        {
            ToolStripItem button = TestHelper.Field<ToolStripItem>(form, item);
            // A hidden or disabled button fails here, with the item name as the message, instead
            // of being clicked silently.
            Assert.True(button.Visible && button.Enabled, item);
            System.Drawing.Point p = new System.Drawing.Point(button.Bounds.X + button.Bounds.Width / 2, button.Bounds.Y + button.Bounds.Height / 2);
            TestHelper.Mouse(button.Owner, "OnMouseMove", MouseButtons.None, p.X, p.Y);
            TestHelper.Mouse(button.Owner, "OnMouseDown", MouseButtons.Left, p.X, p.Y);
            TestHelper.Mouse(button.Owner, "OnMouseUp", MouseButtons.Left, p.X, p.Y);
            // DoEvents lets messages queued by the click run before the test checks the result.
            Application.DoEvents();
        }

        // 地图点到屏幕点：ToMapPoint 是线性的
        private static System.Drawing.Point Screen(MainForm form, double x, double y)
        {
            // Two samples 1000 pixels apart along x give the map units per pixel. The same scale
            // is then used for y, which assumes square pixels and no rotation.
            IPoint origin = form.axMapControl1.ToMapPoint(0, 0), unit = form.axMapControl1.ToMapPoint(1000, 0);
            double scale = 1000 / (unit.X - origin.X);
            // Y is flipped because screen y grows downward. For example, if the origin is (0, 40)
            // and the scale is 20 pixels per unit, map (10, 10) becomes pixel (200, 600).
            return new System.Drawing.Point((int)System.Math.Round((x - origin.X) * scale), (int)System.Math.Round((origin.Y - y) * scale));
        }

        private static void Mouse(MainForm form, string method, System.Drawing.Point p, int clicks = 1) =>
            TestHelper.Mouse(form.axMapControl1, method, MouseButtons.Left, p.X, p.Y, clicks);

        private static void Click(MainForm form, double x, double y)
        {
            System.Drawing.Point p = Screen(form, x, y);
            Mouse(form, "OnMouseDown", p);
            Mouse(form, "OnMouseUp", p);
        }

        private static double[] Ids(MainForm form) => TestHelper.Rows(form, "shadow").Select(r => (double)r["OBJECTID"]).ToArray();

        [Fact]
        public void StartEditingWithoutLayersSaysSo()
        {
            TestHelper.NewWorkDir();
            MainForm form = TestHelper.StartForm();
            string message = null;
            Timer answer = TestHelper.Answer(f =>
            {
                // The message box text is read from its private msgbox_text field. If that field
                // is absent, the ?. leaves message null and the assertion fails.
                message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                return TestHelper.ClickButton(f, "OK");
            });
            Press(form, "编辑ToolStripMenuItem");
            Press(form, "btnStartEdit");
            answer.Stop();
            Assert.Equal("请加载编辑图层！", message);
            Assert.False(TestHelper.Field<ToolStripMenuItem>(form, "btnSaveEdit").Enabled);
            form.Close();
        }

        [Fact]
        public void StartEditingFillsTheLayerListAndSetsTheTarget()
        {
            MainForm form = StartEditing();
            ToolStripComboBox list = TestHelper.Field<ToolStripComboBox>(form, "cmbSelLayer");
            Assert.Equal(new[] { "shadow", "build" }, list.Items.Cast<string>());
            // A new EngineEditorClass is expected to report the same session the form started,
            // with shadow, the first list entry, as the target.
            Assert.Equal("shadow", ((IEngineEditLayers)new EngineEditorClass()).TargetLayer.Name);
            Assert.Equal(esriEngineEditState.esriEngineStateEditing, new EngineEditorClass().EditState);
            Assert.True(TestHelper.Field<ToolStripMenuItem>(form, "btnAddFeature").Enabled);

            // Changing the list selection is expected to retarget the editor to build at once.
            list.SelectedIndex = 1;
            Assert.Equal("build", ((IEngineEditLayers)new EngineEditorClass()).TargetLayer.Name);
            new EngineEditorClass().StopEditing(false);
            form.Close();
        }

        [Fact]
        public void ClicksAddAPolygonToTheTargetLayer()
        {
            MainForm form = StartEditing();
            Press(form, "btnAddFeature");
            Click(form, 12, 2);
            Click(form, 18, 2);
            Click(form, 15, 8);
            // The double click at the last vertex finishes the sketch, sent as a down event with a
            // click count of 2 followed by OnDoubleClick.
            Mouse(form, "OnMouseDown", Screen(form, 15, 8), 2);
            Mouse(form, "OnDoubleClick", Screen(form, 15, 8), 2);

            var layer = (ESRI.ArcGIS.Carto.IFeatureLayer)form.axMapControl1.get_Layer(0);
            var cursor = layer.FeatureClass.Search(null, false);
            // The first two features are the original squares, so the third one read is the
            // polygon just added.
            cursor.NextFeature();
            cursor.NextFeature();
            var added = cursor.NextFeature();
            // 三角形底 6、高 6，面积 18（屏幕取整带来少许误差）
            Assert.Equal(18, ((IArea)added.Shape).Area, 0);
            Press(form, "btnSaveEdit");
            new EngineEditorClass().StopEditing(false);
            // Saving before StopEditing(false) keeps the triangle, so the shadow table holds three
            // rows.
            Assert.Equal(3, TestHelper.Rows(form, "shadow").Count);
            form.Close();
        }

        [Fact]
        public void SelectedFeaturesAreDeleted()
        {
            MainForm form = StartEditing();
            Press(form, "btnSelFeat");
            // (25, 5) lies inside the second shadow square, which runs from 20 to 30 in x, so
            // OBJECTID 2 is selected and deleted.
            Click(form, 25, 5);
            Press(form, "btnDelFeature");
            Assert.Equal(new[] { 1.0 }, Ids(form));
            new EngineEditorClass().StopEditing(true);
            form.Close();
        }

        [Fact]
        public void DraggingAVertexMovesItAndStoresTheShape()
        {
            MainForm form = StartEditing();
            Press(form, "btnSelFeat");
            Click(form, 5, 5);
            Press(form, "btnMoveVertex");
            // The drag starts on the square's corner at (10, 10). The move goes to (14, 12) and
            // the release to (15, 15), and the expected area shows that the vertex ends at the
            // release point.
            Mouse(form, "OnMouseDown", Screen(form, 10, 10));
            Mouse(form, "OnMouseMove", Screen(form, 14, 12));
            Mouse(form, "OnMouseUp", Screen(form, 15, 15));

            var feature = ((ESRI.ArcGIS.Carto.IFeatureLayer)form.axMapControl1.get_Layer(0)).FeatureClass.Search(null, false).NextFeature();
            // 正方形 (0,0)-(10,10) 的右上角拖到 (15,15)：面积 100 + 2 × 25
            Assert.Equal(150, ((IArea)feature.Shape).Area, 0);
            new EngineEditorClass().StopEditing(true);
            form.Close();
        }

        [Fact]
        public void EndEditingWithoutSavingUndoesTheEdits()
        {
            MainForm form = StartEditing();
            Press(form, "btnSelFeat");
            Click(form, 5, 5);
            Press(form, "btnDelFeature");
            Assert.Equal(new[] { 2.0 }, Ids(form));

            // The end-edit prompt is answered No, so the deletion is discarded instead of saved.
            Timer answer = TestHelper.Answer(f => TestHelper.ClickButton(f, "No"));
            Press(form, "btnEndEdit");
            answer.Stop();
            // Both squares are back, and the start button is enabled again so a new session can
            // begin.
            Assert.Equal(new[] { 1.0, 2.0 }, Ids(form));
            Assert.Equal(esriEngineEditState.esriEngineStateNotEditing, new EngineEditorClass().EditState);
            Assert.True(TestHelper.Field<ToolStripMenuItem>(form, "btnStartEdit").Enabled);
            form.Close();
        }
    }
}
