/*
 * A read-only grid window that shows every field and every feature of a feature layer. The caller
 * sets CurFeatureLayer and then calls InitUI. InitUI copies the data into a DataTable of strings
 * and binds it to the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace PipeDesign
{
    /// <summary>
    /// 属性表窗口：列出图层的字段与要素
    /// </summary>
    public class FormAttribute : Form
    {
        private DataGridView dgvAttribute;

        public IFeatureLayer CurFeatureLayer { get; set; }  //当前图层

        public FormAttribute()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgvAttribute = new DataGridView();
            this.dgvAttribute.Dock = DockStyle.Fill;
            this.dgvAttribute.ReadOnly = true;
            this.dgvAttribute.AllowUserToAddRows = false;
            this.Controls.Add(this.dgvAttribute);
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Text = "属性表";
        }

        /// <summary>
        /// 用当前图层的字段与要素填充表格
        /// </summary>
        public void InitUI()
        {
            // Without a layer the grid stays empty and the title stays unchanged.
            if (CurFeatureLayer == null) return;
            IFeatureClass pFeatureClass = CurFeatureLayer.FeatureClass;
            IFields pFields = pFeatureClass.Fields;
            DataTable pTable = new DataTable();
            for (int i = 0; i < pFields.FieldCount; i++)
            {
                // Columns are added in field order, so column i of each row matches field index i,
                // which is read below.
                pTable.Columns.Add(pFields.get_Field(i).Name);
            }
            IFeatureCursor pCursor = pFeatureClass.Search(null, false);
            IFeature pFeature = pCursor.NextFeature();
            while (pFeature != null)
            {
                DataRow pRow = pTable.NewRow();
                for (int i = 0; i < pFields.FieldCount; i++)
                {
                    // Values other than geometry go through Convert.ToString, so null or DBNull
                    // values show as empty text.
                    IField pField = pFields.get_Field(i);
                    // 几何字段只显示类型名
                    pRow[i] = pField.Type == esriFieldType.esriFieldTypeGeometry ? pFeatureClass.ShapeType.ToString().Replace("esriGeometry", "") : Convert.ToString(pFeature.get_Value(i));
                }
                pTable.Rows.Add(pRow);
                pFeature = pCursor.NextFeature();
            }
            this.Text = "属性表 - " + CurFeatureLayer.Name;
            dgvAttribute.DataSource = pTable;
        }
    }
}
