/*
 * Lets the host check whether a file is one of these products and open it as a map layer.
 * CanCreateForFile reads only the header and accepts the file when that read succeeds and
 * m_head2.elementID is not 21. CreateLayerForFile builds a C_AwxProduct3Common layer and attaches
 * the active view's map when that view is a main map view. It then loads the layer through the
 * wrapper and names the wrapper after the layer's Description.
 */
using System;

using Micaps.AddIn.MainView;
using Micaps.Base;

namespace renvofen.micaps3
{
    class AwxProduct3CommonDataBindings : ILayerDisplayBinding
    {
        #region ILayerDisplayBinding Members

        bool ILayerDisplayBinding.CanCreateForFile(string filename)
        {
            AWXToolbox.AWXProduct3 awxProduct3 = new AWXToolbox.AWXProduct3();

            bool isSuccess =  awxProduct3.ReadHead(filename);
            if (isSuccess)
            {
                isSuccess = awxProduct3.m_head2.elementID != 21;
                return isSuccess;
            }
            else
                return false;
        }

        ILayer ILayerDisplayBinding.CreateLayerForFile(OpenedFile file)
        {
            C_AwxProduct3Common layer = new C_AwxProduct3Common();
            layer.CreatedDateTime = DateTime.Now;
            MicapsDataLayerWrapper wrapper = new MicapsDataLayerWrapper(layer);
            IRenderView view = Gui.WorkspaceSingleton.Workspace.ActiveViewContent as IRenderView;
            IMicapsMainView mainView = view as IMicapsMainView;
            if (mainView != null) layer.Map = mainView.Map;
            wrapper.Load(file, file.OpenRead());
            file.CloseIfAllViewsClosed();
            wrapper.LayerName = layer.Description();
            return wrapper;
        }

        #endregion
    }
}
