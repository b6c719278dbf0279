/*
 * A map tool that creates features in the editor's target layer from mouse clicks. On a point
 * layer each left click stores a point at once. On a line or polygon layer each click adds a
 * vertex to a shape in progress, and a double click stores that shape and resets it. Clicking the
 * command again discards an unfinished shape.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 添加要素：点图层单击即添加；线、面图层逐点单击，双击结束
    /// </summary>
    public class CreateFeatureToolClass : ICommand, ITool
    {
        private IMapControl3 m_mapControl = null;
        /// <summary>
        /// Null between shapes; it is built on the first click, so its type follows the target
        /// layer at that moment.
        /// </summary>
        private IPointCollection m_pointCollection = null;  //正在绘制的线或面

        public void OnCreate(object hook)
        {
            m_mapControl = hook as IMapControl3;
        }

        public void OnClick()
        {
            m_pointCollection = null;
        }

        public void OnMouseDown(int button, int shift, int x, int y)
        {
            IFeatureLayer pFeatureLayer = MapManager.TargetLayer;
            // Only button 1, the left button, adds anything, and nothing happens when no edit
            // target is set.
            if (button != 1 || pFeatureLayer == null) return;
            IPoint pPoint = m_mapControl.ToMapPoint(x, y);
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            if (pFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
            {
                StoreFeature(pFeatureClass, pPoint);
                return;
            }
            if (m_pointCollection == null)
            {
                if (pFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                    m_pointCollection = new PolylineClass();
                else
                    m_pointCollection = new PolygonClass();
            }
            // 双击的第二次按下落在同一点上，不重复添加
            int count = m_pointCollection.PointCount;
            // The coordinates must match exactly, so a second press even one pixel away still adds
            // a vertex.
            if (count > 0 && m_pointCollection.get_Point(count - 1).X == pPoint.X && m_pointCollection.get_Point(count - 1).Y == pPoint.Y) return;
            object missing = Type.Missing;
            // Type.Missing for both optional arguments adds the point at the end of the
            // collection.
            m_pointCollection.AddPoint(pPoint, ref missing, ref missing);
        }

        public void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public void OnMouseUp(int button, int shift, int x, int y)
        {
        }

        public void OnDblClick()
        {
            IFeatureLayer pFeatureLayer = MapManager.TargetLayer;
            if (m_pointCollection == null || pFeatureLayer == null) return;
            StoreFeature(pFeatureLayer.FeatureClass, m_pointCollection as IGeometry);
            m_pointCollection = null;
        }

        private void StoreFeature(IFeatureClass pFeatureClass, IGeometry pGeometry)
        {
            IFeature pFeature = pFeatureClass.CreateFeature();
            pFeature.Shape = pGeometry;
            pFeature.Store();
            (m_mapControl.Map as IActiveView).Refresh();
        }
    }
}
