/*
 * A dialog that takes a sun elevation angle in degrees and writes a computed height into the
 * features of every map layer named exactly "build". The click handler parses the text, converts
 * degrees to radians and passes the result to CalculateHeight. CalculateHeight reads each
 * feature's shadow_len, stores shadow_len × tan(angle) in build_h, saves the feature and then
 * refreshes the map. The map is reached through the static MainForm.mainForm, so that form must
 * already exist.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace 非建筑物阴影剔除
{
    /// <summary>
    /// 建筑物高度：build_h = shadow_len × tan(太阳高度角)
    /// </summary>
    public class build_height : Form
    {
        private Label lblAngle;
        private TextBox txtAngle;
        private Button btnCalculate;

        public build_height()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblAngle = new Label();
            this.txtAngle = new TextBox();
            this.btnCalculate = new Button();
            this.lblAngle.Text = "太阳高度角（度）：";
            this.lblAngle.Location = new System.Drawing.Point(12, 15);
            this.lblAngle.AutoSize = true;
            this.txtAngle.Location = new System.Drawing.Point(130, 12);
            this.txtAngle.Size = new System.Drawing.Size(100, 21);
            this.btnCalculate.Text = "计算";
            this.btnCalculate.Location = new System.Drawing.Point(240, 10);
            this.btnCalculate.Click += new EventHandler(this.btnCalculate_Click);
            this.Controls.Add(this.lblAngle);
            this.Controls.Add(this.txtAngle);
            this.Controls.Add(this.btnCalculate);
            this.ClientSize = new System.Drawing.Size(330, 50);
            this.Text = "建筑物高度";
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            double angle;
            // Empty or non-numeric text shows a prompt and returns before any feature is touched.
            if (!double.TryParse(txtAngle.Text, out angle))
            {
                MessageBox.Show("请输入太阳高度角！");
                return;
            }
            // Math.Tan works in radians. For example, 45 degrees becomes about 0.785, so a shadow
            // of 10 gives a height of about 10.
            CalculateHeight(angle * Math.PI / 180);
        }

        // 名为 build 的图层中每个建筑物：高度 = 阴影长度 × tan(高度角)
        private void CalculateHeight(double elevation)
        {
            ESRI.ArcGIS.Controls.AxMapControl axMapControl1 = MainForm.mainForm.axMapControl1;
            for (int i = 0; i < axMapControl1.LayerCount; i++)
            {
                // The name match is exact and case-sensitive, and the loop goes on past a match,
                // so every layer with this name is processed.
                if (!axMapControl1.get_Layer(i).Name.Equals("build")) continue;
                IFeatureLayer pFeatureLayer = axMapControl1.get_Layer(i) as IFeatureLayer;
                // A null filter makes the search return every feature, and Store below writes each
                // new value back.
                IFeatureCursor pCursor = pFeatureLayer.FeatureClass.Search(null, false);
                IFeature pFeature = pCursor.NextFeature();
                while (pFeature != null)
                {
                    int shadowIndex = pFeature.Fields.FindField("shadow_len");
                    int heightIndex = pFeature.Fields.FindField("build_h");
                    double shadowLen = Convert.ToDouble(pFeature.get_Value(shadowIndex));
                    pFeature.set_Value(heightIndex, shadowLen * Math.Tan(elevation));
                    pFeature.Store();
                    pFeature = pCursor.NextFeature();
                }
            }
            axMapControl1.Refresh();
        }
    }
}
