/*
 * Example host: does the map program's part for the plug-in and no more. A window with a map view
 * (the stand-in C_Map on a panel), a status line, a property grid and a "show layer" check box
 * opens the AWX file named on the command line through the plug-in's display binding, found in
 * its assembly by reflection, and drives the layer: AddLayer and Draw in z-order on each paint,
 * mouse moves and clicks to the layer, the property grid on GetPropertyInstance, the check box on
 * setIsShown and beforeDispose on close. "--legend" shows an example of ColorLegendAWX instead.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using basic;
using C_SharpGL;
using Micaps.AddIn.MainView;
using Micaps.Base;
using Micaps.Core;

namespace renvofen.micaps3.examples
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : "";
            Application.Run(file == "--legend" ? LegendWindow() : new HostWindow(file));
        }

        static Form LegendWindow()
        {
            ColorLegendAWX legend = new ColorLegendAWX();
            legend.m_text = "ColorLegendAWX example: precipitation (mm/6h)";
            for (int i = 0; i < 256; i++)
                legend.m_color[i] = Color.FromArgb(i, 255 - Math.Abs(2 * i - 255), 255 - i);
            for (int i = 0; i < 255; i++)
                legend.m_value[i] = i * 50f / 254;
            Form form = new Form();
            form.Text = "ColorLegendAWX";
            form.ClientSize = new Size(legend.Width, legend.Height + 10);
            form.Controls.Add(legend);
            return form;
        }
    }

    class HostWindow : Form
    {
        private Panel _view = new Panel();
        private StatusStrip _statusStrip = new StatusStrip();
        private ToolStripStatusLabel _status = new ToolStripStatusLabel();
        private PropertyGrid _grid = new PropertyGrid();
        private CheckBox _show = new CheckBox();
        private C_ChartBase _layer;

        public HostWindow(string file)
        {
            Text = "AWX grid product: " + file;
            FormBorderStyle = FormBorderStyle.FixedSingle;      // the map keeps its window
            ClientSize = new Size(1100, 652);
            _show.Text = "show layer";
            _show.Checked = true;
            _show.Dock = DockStyle.Top;
            _grid.Dock = DockStyle.Right;
            _grid.Width = 300;
            _view.Dock = DockStyle.Fill;
            _view.BackColor = Color.White;
            _status.Text = file;
            _statusStrip.AutoSize = false;                      // an empty status line keeps its height,
            _statusStrip.Height = 24;                           // so the map view keeps its size
            _statusStrip.Items.Add(_status);
            Controls.AddRange(new Control[] { _view, _grid, _show, _statusStrip });

            MainView mainView = new MainView();
            mainView.Map = new C_Map(_view, 105, 125, 43, 28);
            Gui.WorkspaceSingleton.Workspace.ActiveViewContent = mainView;
            Type type = Assembly.Load("awxProduct3Common").GetTypes()
                .First(t => typeof(ILayerDisplayBinding).IsAssignableFrom(t));
            ILayerDisplayBinding binding = (ILayerDisplayBinding)Activator.CreateInstance(type, true);
            if (!binding.CanCreateForFile(file))
            {
                _status.Text = "not a grid product that the plug-in opens: " + file;
                return;
            }
            MicapsDataLayerWrapper wrapper = (MicapsDataLayerWrapper)binding.CreateLayerForFile(new OpenedFile(file));
            _layer = wrapper.layer;
            Text = wrapper.LayerName;
            _grid.SelectedObject = _layer.GetPropertyInstance();

            _view.Paint += DrawLayer;
            _view.MouseMove += (sender, e) =>
            {
                _layer.ProcessMouseMove(0, 0, 0, e.X, e.Y);
                _status.Text = GlobalRes.userMessage4StatusBar;
                _view.Invalidate();
            };
            _view.MouseDown += (sender, e) =>
            {
                _layer.ProcessMouseDown(0, 0, 0, e.X, e.Y);
                _grid.Refresh();
                _view.Invalidate();
            };
            _grid.PropertyValueChanged += (sender, e) => _view.Invalidate();
            _show.CheckedChanged += (sender, e) =>
            {
                _layer.setIsShown(_show.Checked);
                _view.Invalidate();
            };
            FormClosed += (sender, e) => _layer.beforeDispose();
        }

        private void DrawLayer(object sender, PaintEventArgs e)
        {
            if (!_show.Checked) return;
            ArrayList list = new ArrayList();
            _layer.AddLayer(list);
            GLGraphics pDC = new GLGraphics(e.Graphics);
            foreach (LayerZOrder entry in list.Cast<LayerZOrder>().OrderBy(entry => entry.zOrder))
            {
                _layer.Z_Order = entry.zOrder;
                _layer.Draw(pDC);
            }
        }
    }
}
