/*
 * A plain 300 by 150 window titled for height calculation, with no controls or logic of its own.
 */
using System.Windows.Forms;

namespace 非建筑物阴影剔除
{
    /// <summary>
    /// 高度计算窗口（已淘汰，只保留窗口本身）
    /// </summary>
    public class HeightCalculation : Form
    {
        public HeightCalculation()
        {
            this.ClientSize = new System.Drawing.Size(300, 150);
            this.Text = "高度计算";
        }
    }
}
