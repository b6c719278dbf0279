/*
 * A map tool that replaces the selection with target-layer features near the clicked point. Any
 * mouse button triggers it. The whole map selection is cleared first, so other layers lose their
 * selection too.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 选择要素：点击处的目标图层要素成为选择集
    /// </summary>
    public class SelectFeatureToolClass : ICommand, ITool
    {
        private IMapControl3 m_mapControl = null;

        public void OnCreate(object hook)
        {
            m_mapControl = hook as IMapControl3;
        }

        public void OnClick()
        {
        }

        public void OnMouseDown(int button, int shift, int x, int y)
        {
            IFeatureLayer pFeatureLayer = MapManager.TargetLayer;
            if (pFeatureLayer == null) return;
            IPoint pPoint = m_mapControl.ToMapPoint(x, y);
            ITopologicalOperator pTopo = pPoint as ITopologicalOperator;
            ISpatialFilter pSpatialFilter = new SpatialFilterClass();
            // Buffering the point by the click tolerance turns it into a small circle, so point
            // and line features near the click can be hit.
            pSpatialFilter.Geometry = pTopo.Buffer(MapManager.SearchTolerance(m_mapControl, x, y));
            IMap pMap = m_mapControl.Map;
            pMap.ClearSelection();
            IFeatureSelection pFeatureSelection = pFeatureLayer as IFeatureSelection;
            // esriSelectionResultNew replaces the selection instead of adding to it, and the final
            // true keeps only one feature even when several touch the circle.
            pFeatureSelection.SelectFeatures(pSpatialFilter, esriSelectionResultEnum.esriSelectionResultNew, true);
            (pMap as IActiveView).Refresh();
        }

        public void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public void OnMouseUp(int button, int shift, int x, int y)
        {
        }

        public void OnDblClick()
        {
        }
    }
}
