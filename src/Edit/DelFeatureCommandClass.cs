/*
 * A command that deletes every selected feature in the editor's target layer, then clears the map
 * selection and redraws.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 删除要素：删除目标图层中选中的要素
    /// </summary>
    public class DelFeatureCommandClass : ICommand
    {
        private IMapControl3 m_mapControl = null;

        public void OnCreate(object hook)
        {
            m_mapControl = hook as IMapControl3;
        }

        public void OnClick()
        {
            IFeatureLayer pFeatureLayer = MapManager.TargetLayer;
            // With no target layer the command does nothing.
            if (pFeatureLayer == null) return;
            ICursor pCursor;
            (pFeatureLayer as IFeatureSelection).SelectionSet.Search(null, false, out pCursor);
            IFeatureCursor pFeatureCursor = pCursor as IFeatureCursor;
            // All features are collected first and deleted afterwards, so nothing is deleted while
            // the selection cursor is still being read.
            List<IFeature> plstFeature = new List<IFeature>();
            IFeature pFeature = pFeatureCursor.NextFeature();
            while (pFeature != null)
            {
                plstFeature.Add(pFeature);
                pFeature = pFeatureCursor.NextFeature();
            }
            foreach (IFeature pDelFeature in plstFeature)
            {
                pDelFeature.Delete();
            }
            // This clears the selection of the whole map, not just the target layer, so no layer
            // keeps a selection.
            m_mapControl.Map.ClearSelection();
            (m_mapControl.Map as IActiveView).Refresh();
        }
    }
}
