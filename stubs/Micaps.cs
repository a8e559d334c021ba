/*
 * Stand-in for the host program's core, workspace and main-view types that the plug-in calls:
 * the string registry (nothing reads it here), the projection codes, the map, the opened file,
 * the layer wrapper and display binding, and the active view. The map is a plain longitude /
 * latitude projection of a lon/lat window onto its view's client area.
 */
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using basic;
using Micaps.Core;

namespace Micaps.Core
{
    public static class ResourceService
    {
        public static void RegisterStrings(string name, Assembly assembly)
        {
        }

        public static void RegisterNeutralStrings(ResourceManager manager)
        {
        }
    }

    public static class enumMultiGridProjType
    {
        public const int MICAPS_PolarStereoGraphic = 0;
        public const int MICAPS_Lambert = 1;
        public const int MICAPS_EquidistantCylindrical = 2;
        public const int MICAPS_Projection360 = 3;
    }

    public class C_Map
    {
        public int projType = enumMultiGridProjType.MICAPS_EquidistantCylindrical;
        public float centerLon;
        public float centerLat;
        public Control ViewWidget;

        private float _lonW, _lonE, _latN, _latS;

        public C_Map(Control view, float lonW, float lonE, float latN, float latS)
        {
            ViewWidget = view;
            _lonW = lonW;
            _lonE = lonE;
            _latN = latN;
            _latS = latS;
            centerLon = (lonW + lonE) / 2;
            centerLat = (latN + latS) / 2;
        }

        public void MemTY(float lon, float lat, ref float x, ref float y)
        {
            x = (lon - _lonW) * ViewWidget.ClientSize.Width / (_lonE - _lonW);
            y = (_latN - lat) * ViewWidget.ClientSize.Height / (_latN - _latS);
        }

        public void RevScrTY(float x, float y, ref float lon, ref float lat)
        {
            lon = _lonW + x * (_lonE - _lonW) / ViewWidget.ClientSize.Width;
            lat = _latN - y * (_latN - _latS) / ViewWidget.ClientSize.Height;
        }
    }
}

namespace Micaps.Base
{
    public class OpenedFile
    {
        public string FileName;
        private Stream _stream;

        public OpenedFile(string fileName)
        {
            FileName = fileName;
        }

        public Stream OpenRead()
        {
            _stream = File.OpenRead(FileName);
            return _stream;
        }

        public void CloseIfAllViewsClosed()
        {
            if (_stream != null) _stream.Close();
        }
    }

    public interface ILayer
    {
    }

    public class MicapsDataLayerWrapper : ILayer
    {
        public readonly C_ChartBase layer;
        public string LayerName;

        public MicapsDataLayerWrapper(C_ChartBase layer)
        {
            this.layer = layer;
        }

        public void Load(OpenedFile file, Stream stream)
        {
            layer.ReadFile(file.FileName);
        }
    }

    public interface ILayerDisplayBinding
    {
        bool CanCreateForFile(string filename);
        ILayer CreateLayerForFile(OpenedFile file);
    }

    public interface IRenderView
    {
    }

    public class Workspace
    {
        public object ActiveViewContent;
    }

    public static class Gui
    {
        public static class WorkspaceSingleton
        {
            public static Workspace Workspace = new Workspace();
        }
    }
}

namespace Micaps.AddIn.MainView
{
    public interface IMicapsMainView : Micaps.Base.IRenderView
    {
        C_Map Map { get; }
    }

    public class MainView : IMicapsMainView
    {
        public C_Map Map { get; set; }
    }
}
