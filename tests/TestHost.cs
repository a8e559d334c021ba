/*
 * Gives every test class its files, host view and drawing. WriteAwx writes a synthetic AWX grid to
 * a new temporary path. Open makes a fresh MainView with its own map the workspace's active view,
 * then asks the binding to create the layer from that file. Draw collects the layer's z-order
 * entries and draws it onto a new white bitmap. The static constructor runs before any member is
 * first used, so its settings are in place before any layer is opened.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using basic;
using C_SharpGL;
using Micaps.AddIn.MainView;
using Micaps.Base;
using Micaps.Core;

namespace renvofen.micaps3
{
    /// <summary>
    /// Does the host's part for the tests: writes AWX grid products, opens one through the
    /// plug-in's binding onto an 800 x 400 view of lon 95..135, lat 45..25 (20 pixels a degree),
    /// and draws the layer in z-order onto a white bitmap.
    /// </summary>
    static class TestHost
    {
        static TestHost()
        {
            GlobalRes.noMessageBox = true;
            // A program's folder ends with a separator, to which the plug-in adds "AddIns\...";
            // the test runner's domain leaves it off.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetMethod("getSetup",
                BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AppDomain.CurrentDomain, null);
            if (!setup.ApplicationBase.EndsWith("/")) setup.ApplicationBase += "/";
        }

        /// <summary>
        /// A peak of 45 at the middle of a 41 x 41 grid over lon 110..120, lat 40..30: at pixel
        /// (400, 200) of the view, falling to about 0 at the edges.
        /// </summary>
        public static float Peak(int column, int row)
        {
            // Height 45 at column 20, row 20, falling as exp(-r² / 72), rounded to one decimal.
            // Column 20, row 0 gives 45 * e^-5.56 ≈ 0.17, stored as 0.2.
            return (float)Math.Round(45 * Math.Exp(-((column - 20) * (column - 20) + (row - 20) * (row - 20)) / 72.0), 1);
        }

        public static string WriteAwx(short element, Func<int, int, float> value, short bytes = 2, short baseValue = 0, short scale = 10)
        {
            int columns = 41, rows = 41, recordLength = columns * bytes;
            // The header takes whole records of at least 120 bytes. Two-byte values give 82-byte
            // records, two of them (164 bytes); one-byte values give 41-byte records, three of
            // them (123 bytes).
            int headerRecords = (120 + recordLength - 1) / recordLength;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".AWX");
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("TEST.AWX\0\0\0\0"));
                // The fourth word is headerRecords * recordLength - 120, which is 44 for two-byte
                // values.
                short[] head1 = { 0, 40, 80, (short)(headerRecords * recordLength - 120), (short)recordLength, (short)headerRecords, (short)rows, 3, 0 };
                foreach (short word in head1) writer.Write(word);
                writer.Write(Encoding.ASCII.GetBytes("SAT2004\0\0\0FY2E\0\0\0\0"));
                // The element number, value width, base and scale come first and vary with the
                // arguments. The remaining words are the same in every file.
                short[] head2 = { element, bytes, baseValue, scale, 2, 2026, 12, 18, 6, 0, 2026, 12, 18, 12, 0,
                    4000, 11000, 3000, 12000, 1, 25, 25, (short)columns, (short)rows };
                foreach (short word in head2) writer.Write(word);
                // Data starts at the first record boundary after the header, row by row, with
                // column 0 first in each row.
                writer.Seek(headerRecords * recordLength, SeekOrigin.Begin);
                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < columns; column++)
                    {
                        // round(value * scale) - baseValue is cast to the value width, so a byte
                        // keeps its low 8 bits and a short its low 16.
                        int raw = (int)Math.Round(value(column, row) * scale) - baseValue;
                        if (bytes == 1) writer.Write((byte)raw);
                        else writer.Write((short)raw);
                    }
                }
            }
            return path;
        }

        public static C_AwxProduct3Common Open(string file, out MicapsDataLayerWrapper wrapper)
        {
            // Each call builds a new control, map and MainView and makes that view active, so the
            // layer reads its map from the newest view.
            Control view = new Control();
            view.Size = new Size(800, 400);
            MainView mainView = new MainView();
            mainView.Map = new C_Map(view, 95, 135, 45, 25);
            Gui.WorkspaceSingleton.Workspace.ActiveViewContent = mainView;
            ILayerDisplayBinding binding = new AwxProduct3CommonDataBindings();
            wrapper = (MicapsDataLayerWrapper)binding.CreateLayerForFile(new OpenedFile(file));
            return (C_AwxProduct3Common)wrapper.layer;
        }

        public static C_AwxProduct3Common Open(string file)
        {
            MicapsDataLayerWrapper wrapper;
            return Open(file, out wrapper);
        }

        public static C_AwxProduct3Common_Property Property(C_AwxProduct3Common layer)
        {
            return (C_AwxProduct3Common_Property)layer.GetPropertyInstance();
        }

        public static Bitmap Draw(C_AwxProduct3Common layer)
        {
            // AddLayer fills the list with the layer's LayerZOrder entries. Each entry gives one
            // Draw, lowest order first, with Z_Order set to that entry, all onto the same white
            // bitmap.
            ArrayList list = new ArrayList();
            layer.AddLayer(list);
            Bitmap bitmap = new Bitmap(800, 400);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                GLGraphics pDC = new GLGraphics(graphics);
                foreach (LayerZOrder entry in list.Cast<LayerZOrder>().OrderBy(entry => entry.zOrder))
                {
                    layer.Z_Order = entry.zOrder;
                    layer.Draw(pDC);
                }
            }
            return bitmap;
        }

        public static bool Same(Color a, Color b)
        {
            // Compares ARGB values because Color equality also compares names, so Color.Red would
            // not equal the same colour read back from a bitmap.
            return a.ToArgb() == b.ToArgb();
        }
    }
}
