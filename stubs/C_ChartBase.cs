/*
 * Stand-in for the host program's layer base (basic.C_ChartBase), its property base
 * (C_ChartBase_Property), the z-order entries a layer adds to the host's drawing list and the
 * legend control. The host keeps renderer caches, so the cache calls do nothing here.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Micaps.Core;
using basic.OPENGL.Entities;
using C_SharpGL;

public class C_ChartBase_Property
{
    public ResourceManager rm;
}

namespace basic
{
    public enum enLayerElementDrawingType { normal, legend }

    public class LayerZOrder
    {
        public object obj;
        public int zOrder;
        public enLayerElementDrawingType drawingType;
    }

    public class ColorLegend : UserControl
    {
        public Bitmap colorBarBitmap;

        protected override void OnPaint(PaintEventArgs e)
        {
            if (colorBarBitmap != null) e.Graphics.DrawImage(colorBarBitmap, 0, 0);
            base.OnPaint(e);
        }
    }

    public abstract class C_ChartBase
    {
        public C_Map map;
        public Control viewArea;
        public BitmapGL bitmapGL;
        public ColorLegend cB;
        public string cb_filename;
        public int cb_fileType;

        public Control ViewArea
        {
            get { return viewArea; }
        }

        public C_Map Map
        {
            get { return map; }
            set
            {
                map = value;
                viewArea = value.ViewWidget;
            }
        }

        public DateTime CreatedDateTime { get; set; }

        public void ClearAllBuildedEntitiesList()
        {
        }

        public void DeleteList(string name)
        {
        }

        public abstract int Z_Order { get; set; }
        public abstract void AddLayer(ArrayList list);
        public abstract void Draw(GLGraphics pDC);
        public abstract string ReadFile(string filename);
        public abstract void beforeDispose();
        public abstract object GetPropertyInstance();
        public abstract string Description();
        public abstract void setIsShown(bool show);
        public abstract void ProcessMouseMove(int mouseId, int statusId, int KEYStatus, int x, int y);
        public abstract DateTime NextDateTime();
        public abstract DateTime PreviousDateTime();
        public abstract string ReadXmlFile(string filename);
        public abstract string ReadDB(object obj);

        public virtual void ProcessMouseDown(int mouseId, int statusId, int KEYStatus, int x, int y)
        {
        }
    }
}
