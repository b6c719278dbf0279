// Stand-in for ArcGIS Engine (ArcObjects), which cannot be had here.
// 替代 ArcGIS Engine (ArcObjects) 的桩实现：esriSystem、SystemUI、ADF.COMSupport 与 Display。
// 符号与颜色只是记录下来的值，不做渲染。
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>组件标识；CreateFeatureClass 的 CLSID 参数类型</summary>
    public class UID { }

    /// <summary>地图单位；此处不做投影，单位总是未知</summary>
    public enum esriUnits { esriUnknownUnits = 0 }
}

namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        void OnCreate(object hook);
        void OnClick();
    }

    /// <summary>地图上的交互工具，由地图控件转交鼠标事件</summary>
    public interface ITool
    {
        void OnMouseDown(int button, int shift, int x, int y);
        void OnMouseMove(int button, int shift, int x, int y);
        void OnMouseUp(int button, int shift, int x, int y);
        void OnDblClick();
    }
}

namespace ESRI.ArcGIS.ADF.COMSupport
{
    /// <summary>这里没有 COM 运行时需要释放</summary>
    public static class AOUninitialize
    {
        public static void Shutdown() { }
    }
}

namespace ESRI.ArcGIS.Display
{
    /// <summary>
    /// Only the null style is defined in this stub, while the ArcObjects enumeration also has
    /// solid, hatched and other fill styles. Anything outside these members cannot be tested here.
    /// </summary>
    public enum esriSimpleFillStyle { esriSFSNull = 1 }

    public interface IScreenDisplay { }
    public interface IFillSymbol { }
    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { set; }
        RgbColor Color { set; }
    }
    public interface RgbColor
    {
        int Red { set; }
        int Green { set; }
        int Blue { set; }
        byte Transparency { set; }
    }

    public class RgbColorClass : RgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public byte Transparency { get; set; }
    }

    public class SimpleFillSymbolClass : ISimpleFillSymbol
    {
        public esriSimpleFillStyle Style { get; set; }
        public RgbColor Color { get; set; }
    }

    internal class ScreenDisplayClass : IScreenDisplay { }
}
