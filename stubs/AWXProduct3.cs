/*
 * Working replacement of the AWX toolbox's grid-field product reader (AWXToolbox.AWXProduct3),
 * written from its callers and the AWX 2.1 layout (little-endian): a 40-byte first header, for
 * product category 3 an 80-byte second header, then the data from header records x record length
 * on, rows north to south, value = (raw + base) / scale.
 */
using System;
using System.IO;
using System.Text;

namespace AWXToolbox
{
    public class AWXHead2
    {
        public string satellite;
        public short elementID;
        public short bytesPerValue;
        public short baseValue;
        public short scale;
        public string startTime;
        public int columns;
        public int rows;
    }

    public class AWXParam
    {
        public float valueMin, valueMax;
        public float lonLeft, lonRight, latUp, latDown;
        public float lonInv, latInv;
    }

    public class AWXProduct3
    {
        public AWXHead2 m_head2 = new AWXHead2();
        public AWXParam m_param = new AWXParam();

        private int _dataOffset;
        private float[] _values;

        /// <summary>
        /// Reads both headers; true only for a little-endian grid-field product (category 3).
        /// </summary>
        public bool ReadHead(string fileName)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
                    return ReadHead(reader);
            }
            catch (IOException)
            {
                return false;
            }
        }

        private bool ReadHead(BinaryReader reader)
        {
            reader.ReadBytes(12);                       // file name
            short[] head1 = new short[9];
            for (int i = 0; i < head1.Length; i++) head1[i] = reader.ReadInt16();
            // byte order 0 = little-endian, first header of 40 bytes, product category 3
            if (head1[0] != 0 || head1[1] != 40 || head1[7] != 3) return false;
            reader.ReadBytes(10);                       // format name and quality flag
            _dataOffset = head1[4] * head1[5];          // record length x header records

            m_head2.satellite = Encoding.ASCII.GetString(reader.ReadBytes(8)).TrimEnd('\0', ' ');
            short[] head2 = new short[36];
            for (int i = 0; i < head2.Length; i++) head2[i] = reader.ReadInt16();
            m_head2.elementID = head2[0];
            m_head2.bytesPerValue = head2[1];
            m_head2.baseValue = head2[2];
            m_head2.scale = head2[3];
            m_head2.startTime = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}",
                head2[5], head2[6], head2[7], head2[8], head2[9]);
            m_param.latUp = head2[15] / 100f;
            m_param.lonLeft = head2[16] / 100f;
            m_param.latDown = head2[17] / 100f;
            m_param.lonRight = head2[18] / 100f;
            m_param.lonInv = head2[20] / 100f;
            m_param.latInv = -head2[21] / 100f;         // rows run south
            m_head2.columns = head2[22];
            m_head2.rows = head2[23];
            return true;
        }

        /// <summary>
        /// Reads the headers and the data: 1-byte values unsigned, 2-byte values signed.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                if (!ReadHead(reader)) return false;
                reader.BaseStream.Seek(_dataOffset, SeekOrigin.Begin);
                _values = new float[m_head2.columns * m_head2.rows];
                m_param.valueMin = float.MaxValue;
                m_param.valueMax = float.MinValue;
                for (int i = 0; i < _values.Length; i++)
                {
                    int raw = m_head2.bytesPerValue == 1 ? reader.ReadByte() : reader.ReadInt16();
                    _values[i] = (raw + m_head2.baseValue) / (float)m_head2.scale;
                    m_param.valueMin = Math.Min(m_param.valueMin, _values[i]);
                    m_param.valueMax = Math.Max(m_param.valueMax, _values[i]);
                }
            }
            return true;
        }

        public float GetValue(int column, int row)
        {
            if (column < 0 || column >= m_head2.columns || row < 0 || row >= m_head2.rows)
                throw new ArgumentOutOfRangeException("column, row", "outside the grid");
            return _values[row * m_head2.columns + column];
        }

        /// <summary>
        /// The value of the grid point nearest to lon/lat.
        /// </summary>
        public float GetValue(float lon, float lat)
        {
            return GetValue((int)Math.Round((lon - m_param.lonLeft) / m_param.lonInv),
                (int)Math.Round((lat - m_param.latUp) / m_param.latInv));
        }

        public string GetProductTypeString()
        {
            switch (m_head2.elementID)
            {
                case 1: return "sea surface temperature (K)";
                case 4: return "outgoing longwave radiation (W/m2)";
                case 22: return "precipitation estimate (mm/6h)";
                default: return "element " + m_head2.elementID;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", m_head2.satellite, GetProductTypeString(), m_head2.startTime);
        }
    }
}
