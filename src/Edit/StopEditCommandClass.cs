/*
 * A command that ends the edit session after asking whether to keep the changes; Yes saves them
 * and No discards them.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 结束编辑：询问是否保存，然后停止编辑
    /// </summary>
    public class StopEditCommandClass : ICommand
    {
        private IMapControl3 m_mapControl = null;

        public void OnCreate(object hook)
        {
            m_mapControl = hook as IMapControl3;
        }

        public void OnClick()
        {
            IEngineEditor pEngineEditor = MapManager.EngineEditor;
            // No dialog is shown when there is no editor or no active edit session.
            if (pEngineEditor == null || pEngineEditor.EditState == esriEngineEditState.esriEngineStateNotEditing) return;
            DialogResult result = MessageBox.Show("是否保存编辑内容？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // The answer maps straight to the save flag: true keeps the edits and false drops
            // them, and the refresh then shows the result.
            pEngineEditor.StopEditing(result == DialogResult.Yes);
            (m_mapControl.Map as IActiveView).Refresh();
        }
    }
}
