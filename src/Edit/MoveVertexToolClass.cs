/*
 * A map tool that drags one vertex of a selected feature in the target layer. Mouse down records
 * the first vertex in the selection that lies within the click tolerance, with its feature and a
 * copy of the feature's shape. Mouse move updates the copy, and mouse up writes it back and resets
 * the state. An index of -1 means no drag is active.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 移动节点：拖动选中要素的节点，松开鼠标时保存形状
    /// </summary>
    public class MoveVertexToolClass : ICommand, ITool
    {
        private IMapControl3 m_mapControl = null;
        private IFeature m_feature = null;                 //正在编辑的要素
        private IPointCollection m_pointCollection = null; //要素形状的副本
        private int m_vertexIndex = -1;                    //拖动中的节点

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
            if (button != 1 || pFeatureLayer == null) return;
            IPoint pPoint = m_mapControl.ToMapPoint(x, y);
            // The tolerance is about four pixels, expressed in map units.
            double tolerance = MapManager.SearchTolerance(m_mapControl, x, y);
            ICursor pCursor;
            (pFeatureLayer as IFeatureSelection).SelectionSet.Search(null, false, out pCursor);
            IFeatureCursor pFeatureCursor = pCursor as IFeatureCursor;
            IFeature pFeature = pFeatureCursor.NextFeature();
            while (pFeature != null)
            {
                // ShapeCopy gives a separate geometry, so moved points do not reach the stored
                // shape until mouse up assigns it back; shapes that are not point collections come
                // out null and are skipped.
                IPointCollection pPointCollection = pFeature.ShapeCopy as IPointCollection;
                for (int i = 0; pPointCollection != null && i < pPointCollection.PointCount; i++)
                {
                    IPoint pVertex = pPointCollection.get_Point(i);
                    double dx = pVertex.X - pPoint.X, dy = pVertex.Y - pPoint.Y;
                    // Squared distances avoid a square root: with a tolerance of 2, a vertex at dx
                    // 1, dy 1 gives 2 <= 4 and is picked.
                    if (dx * dx + dy * dy <= tolerance * tolerance)
                    {
                        m_feature = pFeature;
                        m_pointCollection = pPointCollection;
                        m_vertexIndex = i;
                        // The search stops at the first match, so where vertices overlap, the
                        // earlier feature and the lower index win.
                        return;
                    }
                }
                pFeature = pFeatureCursor.NextFeature();
            }
        }

        public void OnMouseMove(int button, int shift, int x, int y)
        {
            if (m_vertexIndex < 0) return;
            m_pointCollection.UpdatePoint(m_vertexIndex, m_mapControl.ToMapPoint(x, y));
        }

        public void OnMouseUp(int button, int shift, int x, int y)
        {
            if (m_vertexIndex < 0) return;
            // The release position is applied once more before storing, so the saved vertex is
            // where the button was let go.
            m_pointCollection.UpdatePoint(m_vertexIndex, m_mapControl.ToMapPoint(x, y));
            m_feature.Shape = m_pointCollection as IGeometry;
            m_feature.Store();
            m_feature = null;
            m_pointCollection = null;
            m_vertexIndex = -1;
            (m_mapControl.Map as IActiveView).Refresh();
        }

        public void OnDblClick()
        {
        }
    }
}
