/*
 * A dialog that takes an area threshold and deletes features from the topmost map layer whose 面积
 * value is below it. The click handler parses the threshold, walks an update cursor over all
 * features of layer 0, deletes matching rows through that cursor, and then refreshes the map.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace 非建筑物阴影剔除
{
    /// <summary>
    /// 面积阈值：删除最上层图层中“面积”小于输入值的要素
    /// </summary>
    public class 域值 : Form
    {
        private Label lblArea;
        private TextBox txtArea;
        private Button btnOK;

        public 域值()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblArea = new Label();
            this.txtArea = new TextBox();
            this.btnOK = new Button();
            this.lblArea.Text = "面积阈值：";
            this.lblArea.Location = new System.Drawing.Point(12, 15);
            this.lblArea.AutoSize = true;
            this.txtArea.Location = new System.Drawing.Point(90, 12);
            this.txtArea.Size = new System.Drawing.Size(120, 21);
            this.btnOK.Text = "确定";
            this.btnOK.Location = new System.Drawing.Point(220, 10);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.Controls.Add(this.lblArea);
            this.Controls.Add(this.txtArea);
            this.Controls.Add(this.btnOK);
            this.ClientSize = new System.Drawing.Size(310, 50);
            this.Text = "域值";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double area;
            if (!double.TryParse(txtArea.Text, out area))
            {
                MessageBox.Show("请输入面积阈值！");
                return;
            }
            // Layer 0 is the top of the map's list, so the target is chosen by layer order and not
            // by name.
            IFeatureLayer pFeatureLayer = MainForm.mainForm.axMapControl1.get_Layer(0) as IFeatureLayer;
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            IFeatureCursor pCursor = pFeatureClass.Update(null, false);
            IFeature pFeature = pCursor.NextFeature();
            while (pFeature != null)
            {
                int index = pFeature.Fields.FindField("面积");
                // 面积小于阈值的阴影视为非建筑物阴影，删除
                if (Convert.ToDouble(pFeature.get_Value(index)) < area)
                {
                    // The comparison is strict. With a threshold of 50, a feature of area 50 is
                    // kept and one of 49.9 is deleted.
                    pCursor.DeleteFeature();
                }
                pFeature = pCursor.NextFeature();
            }
            MainForm.mainForm.axMapControl1.Refresh();
        }
    }
}
