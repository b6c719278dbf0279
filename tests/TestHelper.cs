/*
 * Shared plumbing for the UI tests. Each test gets a fresh temporary working folder and a shown
 * MainForm, reaches private controls through reflection, and writes its own shapefiles and images.
 * A modal dialog is answered by a WinForms timer whose ticks run inside the dialog's own message
 * loop. So a test starts Answer, then clicks, then stops the timer. Parallel runs are switched off
 * for the whole assembly because tests change the process's current directory and the mouse
 * cursor, which all tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace 非建筑物阴影剔除.Tests
{
    /// <summary>测试公用：临时工作目录、启动主窗体、点击菜单、应答对话框、造数据</summary>
    internal static class TestHelper
    {
        /// <summary>
        /// A default factory: floating precision and SRID 0, shared by every geometry the tests
        /// build.
        /// </summary>
        public static readonly GeometryFactory Factory = new GeometryFactory();

        /// <summary>新的工作目录 root/a/b：createDirectory 的 ../../bin/Debug/temp 落在 root 下</summary>
        public static string NewWorkDir()
        {
            // The "N" format gives 32 hex digits with no dashes, so each test gets its own folder.
            string root = Path.Combine(Path.GetTempPath(), "shadow_" + Guid.NewGuid().ToString("N"));
            string work = Path.Combine(root, "a", "b");
            Directory.CreateDirectory(work);
            // The current directory is process-wide. Relative paths the form uses, such as
            // ../../data, therefore land inside root.
            Directory.SetCurrentDirectory(work);
            return root;
        }

        public static MainForm StartForm()
        {
            // Placed at (50,50), away from the screen corner where the cursor is parked next.
            var form = new MainForm { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(50, 50) };
            // 指针放在窗体外，免得真实的鼠标移动改写状态栏
            Cursor.Position = new System.Drawing.Point(0, 0);
            form.Show();
            // Lets Load and the first layout run before the test touches any control.
            Application.DoEvents();
            return form;
        }

        public static T Field<T>(object owner, string name)
        {
            // Finds public and non-public instance fields. An unknown name makes GetField return
            // null, so the call throws instead of yielding a default.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>像用户一样点击菜单项</summary>
        public static void Click(MainForm form, string item)
        {
            // PerformClick runs the handlers synchronously. A handler that shows a modal dialog
            // blocks here until it closes, which is why Answer is started first.
            Field<ToolStripItem>(form, item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// 应答模态对话框：定时器在对话框的消息循环里运行，把打开着的窗体交给 answer，
        /// answer 返回 true 表示已处理。应答后对话框仍开着（Mono 的文件对话框有时只进了文件夹），
        /// 下一次就再应答一遍，直到测试停下定时器；一分钟后还开着的对话框被关掉，测试不会一直等下去。
        /// </summary>
        public static Timer Answer(Func<Form, bool> answer)
        {
            var timer = new Timer { Interval = 100 };
            var clock = System.Diagnostics.Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                // The list is copied because answering may close forms while OpenForms is being
                // walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f is MainForm || !f.Visible) continue;
                    // Stops after the first form answer handles, so at most one dialog is answered
                    // per tick. After one minute, dialogs are cancelled and closed instead.
                    if (clock.Elapsed < TimeSpan.FromMinutes(1)) { if (answer(f)) break; }
                    else { f.DialogResult = DialogResult.Cancel; f.Close(); }
                }
            };
            timer.Start();
            return timer;
        }

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c)) yield return child;
            }
        }

        /// <summary>
        /// 在文件对话框里填入文件名并确认。Mono 的对话框在后台列出所在文件夹，列完才算好；
        /// 列完后另一个线程给影像做缩略图，它持锁 Invoke 回界面线程，这时点“打开”会在
        /// StopThumbnailCreation 里等这把锁，两边互等。所以等列完，再拿着这把锁应答：这时它不会在等界面线程。
        /// </summary>
        public static bool FillFileDialog(Form dialog, string fileName)
        {
            // The last visible editable drop-down is taken as the file-name box, and the dialog's
            // AcceptButton as the button to press.
            ComboBox name = AllControls(dialog).OfType<ComboBox>().LastOrDefault(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown);
            Button ok = AllControls(dialog).OfType<Button>().FirstOrDefault(b => b.Visible && b == dialog.AcceptButton);
            // Returning false means the dialog is not ready yet. The timer simply tries again on
            // its next tick.
            if (name == null || ok == null) return false;
            Control view = AllControls(dialog).FirstOrDefault(c => c.GetType().Name == "MWFFileView");
            object thumbLock = null;
            if (view != null)
            {
                object creator = Field<object>(view, "thumbCreator");
                if (creator == null) return false;
                thumbLock = Field<object>(creator, "lockobject");
                // TryEnter fails while the thumbnail thread holds the lock. This tick then gives
                // up rather than block the UI thread.
                if (!System.Threading.Monitor.TryEnter(thumbLock)) return false;
            }
            try
            {
                name.Text = fileName;
                ok.PerformClick();
            }
            finally
            {
                // Released even if the click throws, so the thumbnail thread is not left waiting.
                if (thumbLock != null) System.Threading.Monitor.Exit(thumbLock);
            }
            return true;
        }

        /// <summary>按钮文字含 text 的按钮被点击</summary>
        public static bool ClickButton(Form dialog, string text)
        {
            // Ampersand mnemonic markers are removed before matching, so "&计算" matches "计算".
            Button button = AllControls(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "").Contains(text));
            if (button == null) return false;
            button.PerformClick();
            return true;
        }

        /// <summary>在控件上触发一次鼠标事件（OnMouseDown、OnMouseMove、OnMouseUp、OnDoubleClick）</summary>
        public static void Mouse(Control control, string method, MouseButtons button, int x, int y, int clicks = 1)
        {
            // Calls the control's protected On… method with the given button, clicks, position and
            // zero wheel delta, raising the event without moving the real cursor.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(control, new object[] { new MouseEventArgs(button, clicks, x, y, 0) });
        }

        /// <summary>浮点数按 1e-9 比较</summary>
        public class Close : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            /// <summary>
            /// A constant hash is needed because values within 1e-9 of each other must hash alike.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }

        /// <summary>写一个 shapefile：每个要素一行属性</summary>
        public static string WriteShapefile(string folder, string name, params (Geometry shape, object[] attributes)[] rows)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".shp");
            var features = rows.Select(r =>
            {
                var table = new AttributesTable();
                // Attributes alternate field name and value. A trailing name with no value is
                // skipped by the i + 1 < Length test.
                for (int i = 0; i + 1 < r.attributes.Length; i += 2) table.Add((string)r.attributes[i], r.attributes[i + 1]);
                return (IFeature)new Feature(r.shape, table);
            }).ToList();
            // UTF-8 keeps the Chinese field names and values intact in the attribute table.
            Shapefile.WriteAllFeatures(features, path, encoding: System.Text.Encoding.UTF8);
            return path;
        }

        public static Polygon Rect(double x0, double y0, double x1, double y1)
        {
            // The outer ring runs clockwise, as shapefiles expect for a polygon's outer ring.
            return Factory.CreatePolygon(new[] { new Coordinate(x0, y0), new Coordinate(x0, y1), new Coordinate(x1, y1), new Coordinate(x1, y0), new Coordinate(x0, y0) });
        }

        /// <summary>像工具条的“添加数据”一样把影像加到地图上</summary>
        public static void AddImage(MainForm form, string image)
        {
            var raster = new ESRI.ArcGIS.Carto.RasterLayerClass();
            var workspace = (ESRI.ArcGIS.DataSourcesRaster.IRasterWorkspace)new ESRI.ArcGIS.DataSourcesRaster.RasterWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(image), 0);
            raster.CreateFromDataset(workspace.OpenRasterDataset(Path.GetFileName(image)));
            form.axMapControl1.AddLayer(raster);
        }

        /// <summary>图层的全部要素属性，按图层名从地图上找</summary>
        public static List<Dictionary<string, object>> Rows(MainForm form, string layerName)
        {
            var layer = (ESRI.ArcGIS.Carto.IFeatureLayer)Enumerable.Range(0, form.axMapControl1.LayerCount)
                .Select(form.axMapControl1.get_Layer).First(l => l.Name == layerName);
            var rows = new List<Dictionary<string, object>>();
            ESRI.ArcGIS.Geodatabase.IFeatureCursor cursor = layer.FeatureClass.Search(null, false);
            for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
            {
                var row = new Dictionary<string, object>();
                // Every field is copied, keyed by field name, including the id and shape columns.
                for (int i = 0; i < f.Fields.FieldCount; i++) row[f.Fields.get_Field(i).Name] = f.get_Value(i);
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>一幅 width×height 的 TIFF 与世界文件，左下角在 (x0, y0)，像元 1</summary>
        public static string WriteImage(string folder, string name, int width, int height, double x0, double y0)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".tif");
            // The pixels stay blank; only the size and the world file matter.
            using (var bitmap = new System.Drawing.Bitmap(width, height)) bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Tiff);
            // World-file lines give x pixel size 1, zero rotation, y pixel size −1, then the
            // centre of the top-left pixel. For height 200 at (0,0) that centre is (0.5, 199.5),
            // so the image covers (0,0)–(200,200).
            File.WriteAllLines(Path.ChangeExtension(path, "tfw"), new[] { "1", "0", "0", "-1", (x0 + 0.5).ToString(), (y0 + height - 0.5).ToString() });
            return path;
        }
    }
}
