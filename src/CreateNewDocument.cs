/*
 * A map control command whose click puts a new, empty map in place of the one the control shows.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;

namespace 非建筑物阴影剔除
{
    /// <summary>
    /// 新建地图文档：用一个空地图替换地图控件中的地图
    /// </summary>
    public class CreateNewDocument : ICommand
    {
        private IMapControl3 m_mapControl = null;

        public void OnCreate(object hook)
        {
            // OnClick uses this field, so OnCreate must run first.
            m_mapControl = hook as IMapControl3;
        }

        public void OnClick()
        {
            IMap pMap = new MapClass();
            m_mapControl.Map = pMap;
        }
    }
}
