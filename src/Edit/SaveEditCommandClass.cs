/*
 * A command that saves pending edits by stopping the editor with saving and then starting it again
 * on the same workspace and map.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 保存编辑：写入编辑内容后继续编辑
    /// </summary>
    public class SaveEditCommandClass : ICommand
    {
        public void OnCreate(object hook)
        {
        }

        public void OnClick()
        {
            IEngineEditor pEngineEditor = MapManager.EngineEditor;
            if (pEngineEditor == null || pEngineEditor.EditState == esriEngineEditState.esriEngineStateNotEditing) return;
            // The workspace and map are read before StopEditing so that the same ones can be
            // passed to StartEditing.
            IWorkspace pWorkspace = pEngineEditor.EditWorkspace;
            IMap pMap = pEngineEditor.Map;
            pEngineEditor.StopEditing(true);
            pEngineEditor.StartEditing(pWorkspace, pMap);
        }
    }
}
