/*
 * Static helpers shared by the editing tools: the current editor, the target layer taken from it,
 * layer lookups over a map and a click tolerance in map units. The shown tools read TargetLayer on
 * each event, so a changed target takes effect at once.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;

namespace 非建筑物阴影剔除.Edit
{
    /// <summary>
    /// 编辑用的公共对象与图层查找
    /// </summary>
    public static class MapManager
    {
        /// <summary>当前的编辑器，由主窗体初始化编辑时设置</summary>
        public static IEngineEditor EngineEditor { get; set; }

        /// <summary>地图中的所有矢量图层</summary>
        public static List<ILayer> GetLayers(IMap pMap)
        {
            List<ILayer> plstLayers = new List<ILayer>();
            // Only top-level layers are visited, so feature layers nested inside group layers are
            // not returned.
            for (int i = 0; i < pMap.LayerCount; i++)
            {
                if (pMap.get_Layer(i) is IFeatureLayer)
                {
                    plstLayers.Add(pMap.get_Layer(i));
                }
            }
            return plstLayers;
        }

        /// <summary>按名称查找图层，找不到返回 null</summary>
        public static ILayer GetLayerByName(IMap pMap, string sLyrName)
        {
            // Returns the first top-level layer whose name matches exactly, including case; later
            // layers with the same name are ignored.
            for (int i = 0; i < pMap.LayerCount; i++)
            {
                if (pMap.get_Layer(i).Name == sLyrName)
                {
                    return pMap.get_Layer(i);
                }
            }
            return null;
        }

        /// <summary>当前编辑的目标图层</summary>
        internal static IFeatureLayer TargetLayer
        {
            // Null when no editor is set; otherwise whatever target the editor holds, which may
            // itself be null.
            get { return EngineEditor == null ? null : ((IEngineEditLayers)EngineEditor).TargetLayer; }
        }

        /// <summary>屏幕上几个像素对应的地图距离，作为点选的容差</summary>
        internal static double SearchTolerance(IMapControl3 pMapControl, int x, int y)
        {
            // Measures four pixels horizontally: at 0.5 map units per pixel the result is 2.0.
            return System.Math.Abs(pMapControl.ToMapPoint(x + 4, y).X - pMapControl.ToMapPoint(x, y).X);
        }
    }
}
