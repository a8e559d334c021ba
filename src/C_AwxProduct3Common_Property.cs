/*
 * Holds the display settings for an AWX product chart layer and exposes them to a property grid:
 * map bounds, display mode, image palette and value range, and contour line and label styling. The
 * constructor loads starting values from an INI file in the AddIns module folder. ReadSubConfig
 * later overlays a per-product INI whose name it looks up in that same file. Both choose Chinese
 * or English section and key names by GlobalRes.language. Property setters check some values and
 * set the m_needUpdate flags and the m_borderline change marker, while both loaders assign backing
 * fields directly and set neither. Palette files are parsed into the 256-entry m_palette, with a
 * gray ramp when parsing fails, and line colors are claimed from a static preset table shared by
 * all instances.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>
    /// Only properties appear in a property grid. The four scope bounds, DataFileName, isoEndValue,
    /// noteFont and the grid label settings are marked non-browsable, so they are changed from code
    /// only.
    /// </summary>
    [TypeConverter(typeof(renvofen.micaps3.MyPropertyConverter))]
    public class C_AwxProduct3Common_Property : C_ChartBase_Property
    {
        /// <summary>
        /// Shared Font converter used only by the constructor's contour fallback; the other font
        /// parses fetch a converter through TypeDescriptor each time.
        /// </summary>
        public static TypeConverter converter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));

        /// <summary>
        /// Receives every bound accepted by the four scope setters, which dereference it. It is
        /// created as the last constructor step and never reassigned here.
        /// </summary>
        public Satellite.Borderline m_borderline;

        #region        //如文件名、目录名等数据的定义

        /// <summary>
        /// Module folder with a trailing backslash; the main INI, sub-config and PAL paths are all
        /// built by plain string concatenation onto it.
        /// </summary>
        public string m_pathModule;//整个模块所在的位置

        [CategoryAttribute("baseInfomation"),
        ReadOnlyAttribute(true),
        Browsable(false)]
        public string DataFileName
        {
            // Plain wrapper over _dataName with no checks or update flags.
            set { _dataName = value; }
            get { return _dataName; }
        }

        /// <summary>
        /// Main INI path; ReadSubConfig reopens it to find the product's sub-config file name.
        /// </summary>
        public string m_iniFileName;
        private string _appName;
        private string _dataName;

        #endregion

        #region     //如数据范围，数据表格大小等等的定义

        /// <summary>
        /// Extent of the loaded data, used only as limits by the scope setters. They default to 0,
        /// and with zero extents every scope setter falls back to 0: leftLon = 100 exceeds
        /// m_dataLonR = 0, so _lonL becomes m_dataLonL, which is 0.
        /// </summary>
        public float m_dataLonL;
        public float m_dataLonR;
        public float m_dataLatU;
        public float m_dataLatD;

        /// <summary>
        /// Visible bounds. The loaders write these directly, bypassing the setter checks and the
        /// borderline update.
        /// </summary>
        private float _lonL;
        private float _lonR;
        private float _latU;
        private float _latD;

        /// <summary>
        /// Dirty flags raised by setters and all set true at the end of the constructor; this class
        /// never clears them.
        /// </summary>
        public bool m_needUpdatePalette;
        public bool m_needUpdateLocation;
        public bool m_needUpdateBitmap;
        public bool m_needUpdateContour;

        /// <summary>
        /// Keeps at least one degree to the right bound and stays inside the data extent; any
        /// violation resets to m_dataLonL instead of clamping. With data 70–140 and right bound
        /// 140, setting 139.5 fails 139.5 &gt; 139 and yields 70, while 100 is kept.
        /// </summary>
        [Browsable(false),
        CategoryAttribute("Scope"),
        Description("left lon")]
        public float leftLon
        {
            get { return _lonL; }
            set
            {
                _lonL = value;
                if ((_lonL > (_lonR - 1.0f)) || (_lonL < m_dataLonL) || (_lonL > m_dataLonR))
                    _lonL = m_dataLonL;
                this.m_needUpdateLocation = true;

                // Mirror the accepted value into the borderline and mark it changed; the other
                // three setters do the same for their edge.
                m_borderline.m_currentLonW = _lonL;
                m_borderline.m_borderChanged = true;

            }
        }
        /// <summary>
        /// Resets to m_dataLonR when the value is less than one degree east of the left bound or
        /// exceeds the data's east edge. It also resets when the current left bound lies west of
        /// m_dataLonL. With left bound 100, setting 100.5 is below 101 and becomes m_dataLonR.
        /// </summary>
        [Browsable(false),
        CategoryAttribute("Scope"),
        Description("Right Lon")]
        public float rightLon
        {
            get { return _lonR; }
            set
            {
                _lonR = value;
                if ((_lonR < (_lonL + 1.0f)) || (_lonL < m_dataLonL) || (_lonR > m_dataLonR))
                    _lonR = m_dataLonR;
                this.m_needUpdateLocation = true;

                m_borderline.m_currentLonE = _lonR;
                m_borderline.m_borderChanged = true;


            }
        }
        /// <summary>
        /// Resets to m_dataLatU when the value is less than one degree above the south bound or
        /// lies north of the data. It also resets when the current south bound lies south of
        /// m_dataLatD. With south 0 and data 0–55, setting 60 becomes 55.
        /// </summary>
        [Browsable(false),
        CategoryAttribute("Scope"),
        Description("Max Lat")]
        public float maxLat
        {
            get { return _latU; }
            set
            {
                _latU = value;
                if ((_latU < (_latD + 1.0f)) || (_latD < m_dataLatD) || (_latU > m_dataLatU))
                    _latU = m_dataLatU;
                this.m_needUpdateLocation = true;

                m_borderline.m_currentLatN = _latU;
                m_borderline.m_borderChanged = true;


            }
        }

        /// <summary>
        /// Resets to m_dataLatD when the value is less than one degree below the north bound or
        /// lies south of the data. It also resets when the current north bound exceeds m_dataLatU.
        /// With north 55, setting 54.5 passes 54.5 &gt; 54 and becomes m_dataLatD.
        /// </summary>
        [Browsable(false),
        CategoryAttribute("Scope"),
        Description("min Lat")]
        public float minLat
        {
            get { return _latD; }
            set
            {
                _latD = value;
                if ((_latD > (_latU - 1.0f)) || (_latD < m_dataLatD) || (_latU > m_dataLatU))
                    _latD = m_dataLatD;
                this.m_needUpdateLocation = true;

                m_borderline.m_currentLatS = _latD;
                m_borderline.m_borderChanged = true;


            }
        }

        #endregion

        #region      //云图显示属性定义 为C_HDF5GridPicture中的属性

        /// <summary>
        /// Values 0, 1 and 2 match the integers accepted from the INI display-mode key; the loaders
        /// map anything outside that range to Image.
        /// </summary>
        public enum SHOW_MODE { Image, ContourLine, ContourLineandImage }

        private SHOW_MODE _showMode;

        /// <summary>
        /// Stores the mode only; unlike the image and contour properties it raises no update flag.
        /// </summary>
        [CategoryAttribute("Display Mode Config")]
        public SHOW_MODE displayMode
        {
            get { return _showMode; }
            set { _showMode = value; }
        }
        /// <summary>
        /// Loads the palette at once from the PAL subfolder. On any failure the name is cleared and
        /// m_palette holds the gray ramp ReadFilePalette writes; the palette flag is raised either
        /// way.
        /// </summary>
        [CategoryAttribute("imageConfig")]
        public string palFilename
        {
            get { return _paletteFile; }
            set
            {
                _paletteFile = value;
                if (!ReadFilePalette(m_pathModule + "PAL\\" + _paletteFile, ref m_palette))
                    _paletteFile = string.Empty;

                m_needUpdatePalette = true;
            }
        }

        /// <summary>
        /// Image value range: changes raise only the palette flag, and no ordering between minimum
        /// and maximum is enforced.
        /// </summary>
        [CategoryAttribute("imageConfig")]
        public float minValue
        {
            get { return _imageValueMin; }
            set
            {
                _imageValueMin = value;
                m_needUpdatePalette = true;
            }
        }
        [CategoryAttribute("imageConfig")]
        public float maxValue
        {
            get { return _imageValueMax; }
            set
            {
                _imageValueMax = value;
                m_needUpdatePalette = true;
            }
        }
        /// <summary>
        /// Contour settings raise the contour flag; apart from dataSampleDensity, none is
        /// range-checked.
        /// </summary>
        [CategoryAttribute("isolineConfig")]
        public float isoStartValue
        {
            get { return _contourValueStart; }
            set
            {
                _contourValueStart = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig"),
        Browsable(false)]
        public float isoEndValue
        {
            get { return _contourValueEnd; }
            set
            {
                _contourValueEnd = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public float isoIntervalValue
        {
            get { return _contourValueInv; }
            set
            {
                _contourValueInv = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public float boldValue
        {
            get { return _lineBoldValue; }
            set
            {
                _lineBoldValue = value;
                m_needUpdateContour = true;
            }
        }

        /// <summary>
        /// Out-of-range samples are replaced with 10, not clamped: 0 and 150 both become 10, while
        /// 50 is kept.
        /// </summary>
        [CategoryAttribute("isolineConfig")]
        public int dataSampleDensity
        {
            get { return _contourDataSample; }
            set
            {
                _contourDataSample = value;
                if ((_contourDataSample < 1) || (_contourDataSample > 100))
                    _contourDataSample = 10;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public Color isolineColor
        {
            get { return _contourLineColor; }
            set
            {
                _contourLineColor = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public int isolineWidth
        {
            get { return _contourLineWidth; }
            set
            {

                _contourLineWidth = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public E_LineType isolineType
        {
            get { return _contourLineType; }
            set
            {
                _contourLineType = value;
                m_needUpdateContour = true;
            }
        }
        [CategoryAttribute("isolineConfig")]
        public bool noteDisplay
        {
            get { return _contourMarkVisible; }
            set
            {
                _contourMarkVisible = value;
                m_needUpdateContour = true;
            }
        }
        /// <summary>
        /// Exposed as a size only. The setter builds a new font from the current family at that
        /// size, so _contourMarkFont must be non-null, which the constructor's null check
        /// guarantees.
        /// </summary>
        [CategoryAttribute("isolineConfig"),
        Browsable(false)]

        public float noteFont
        {

            get { return _contourMarkFont.Size; }
            set
            {
                _contourMarkFont = new Font(_contourMarkFont.FontFamily, value);
                m_needUpdateContour = true;
            }

        }
        /// <summary>
        /// This and the grid label settings below store the value without raising any update flag.
        /// </summary>
        [CategoryAttribute("isolineConfig")]
        public Color noteColor
        {
            get { return _contourMarkColor; }
            set
            {
                _contourMarkColor = value;
            }
        }
        [CategoryAttribute("isolineConfig"),
        Browsable(false)]
        public bool gridDisplay
        {
            get { return _gridMarkVisible; }
            set
            {
                _gridMarkVisible = value;
            }
        }
        [CategoryAttribute("isolineConfig"),
        Browsable(false)]
        public Font gridValueFont
        {
            get { return _gridMarkFont; }
            set
            {
                _gridMarkFont = value;
            }
        }
        [CategoryAttribute("isolineConfig"),
        Browsable(false)]
        public Color gridValueColor
        {
            get { return _gridMarkColor; }
            set
            {
                _gridMarkColor = value;
            }
        }

        #region     //图像显示封含

        /// <summary>
        /// 256 entries. Index 0 is set transparent by ReadFilePalette and 1–255 come from the file
        /// or a gray ramp. Allocated in the constructor but filled only when a palette is loaded.
        /// </summary>
        public Color[] m_palette;//调色板定义

        private string _paletteFile;
        #endregion

        #region     //等值线显示封含

        /// <summary>
        /// Constructor defaults are 0 and 100; ReadSubConfig's failure path uses 0 and 720.
        /// </summary>
        private float _imageValueMin;
        private float _imageValueMax;
        private float _contourValueStart;       // 等值线起始值
        private float _contourValueEnd;         // 等值线终止值
        private float _contourValueInv;         // 等值线间隔值
        private float _lineBoldValue;            //加粗值
        /// <summary>
        /// Kept in 1–100 by dataSampleDensity's setter, but the loaders store whatever integer they
        /// read.
        /// </summary>
        private int _contourDataSample;             // 数据采样率
        private Color _contourLineColor;            // 等值线颜色
        private E_LineType _contourLineType;        // 线型
        private int _contourLineWidth;              // 线宽
        private bool _contourMarkVisible;           // 等值线标注是否显示
        public Font _contourMarkFont;               // 标注字体大小
        private Color _contourMarkColor;            // 标注颜色
        private bool _gridMarkVisible;              // 格点值是否显示
        private Font _gridMarkFont;                 // 格点值字体大小
        private Color _gridMarkColor;               // 格点值颜色
        #endregion

        #endregion

        /// <summary>
        /// Static, so every instance shares the preset colors and their in-use marks. The length 20
        /// is also the cap applied to the configured count.
        /// </summary>
        private static Color[] _presetColor = new Color[20];
        private static bool[] _presetColorState = new bool[20];

        /// <summary>
        /// Per instance: how many presets this instance loaded, and which slot GetColor last
        /// picked, which ReleaseColor frees.
        /// </summary>
        private int _presetColorCount;                      //预加载颜色数
        private int _presetColorCurrentIndex;               //当前选择项

        //初始化函数
        public C_AwxProduct3Common_Property()
        {
            // Settings are read in groups, each in its own try block, so a bad value only drops
            // its group to fallback values while other groups keep what they read.
            _appName = "AWX Product Display V1.0";
            // Module folder under AddIns beneath the application base directory.
            string path = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "AddIns\\awxProduct3Common";
            if (path == null)
                return;

            m_pathModule = path + @"\";//模块目录名

            m_iniFileName = m_pathModule + "awxProduct3Common.ini";//取得配置文件名

            // Must exist before any palette load, because ReadFilePalette writes into it by index
            // 0–255.
            m_palette = new Color[256];//初始调色内存            

            int i;

            // A missing main INI only produces a warning; the same reads still run afterwards.
            if (!File.Exists(m_iniFileName))               //INI目录是否存在
                if (GlobalRes.language == "中文")
                    MessageBox.Show(string.Format("文件[{0}]不存在！", m_iniFileName), "主配置文件不存在",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(string.Format("File [{0}] does not exist", m_iniFileName), "Main setup file does not exits",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

            IniFile InsideMainFile = new IniFile(m_iniFileName);

            try
            {
                if (GlobalRes.language == "中文")
                {
                    // Default strings give a 70–140 longitude, 0–55 latitude extent.
                    _lonL = Convert.ToSingle(InsideMainFile.ReadString("范围设置", "西边界经度", "70.0"));
                    _lonR = Convert.ToSingle(InsideMainFile.ReadString("范围设置", "东边界经度", "140.0"));
                    _latU = Convert.ToSingle(InsideMainFile.ReadString("范围设置", "北边界纬度", "55.0"));
                    _latD = Convert.ToSingle(InsideMainFile.ReadString("范围设置", "南边界纬度", "0.0"));
                }
                else
                {
                    _lonL = Convert.ToSingle(InsideMainFile.ReadString("Scope", "West", "70.0"));
                    _lonR = Convert.ToSingle(InsideMainFile.ReadString("Scope", "East", "140.0"));
                    _latU = Convert.ToSingle(InsideMainFile.ReadString("Scope", "North", "55.0"));
                    _latD = Convert.ToSingle(InsideMainFile.ReadString("Scope", "South", "0.0"));
                }
            }
            catch
            {
                // Any failed parse in the scope group resets all four bounds. A West value of
                // "abc" throws FormatException and discards a valid East as well.
                _lonL = 70.0f;
                _lonR = 140.0f;
                _latU = 55.0f;
                _latD = 0.0f;
            }

            try
            {
                if (GlobalRes.language == "中文")
                    i = Convert.ToInt32(InsideMainFile.ReadString("显示方式设置", "显示方式", "0"));
                else
                    i = Convert.ToInt32(InsideMainFile.ReadString("DisplaySetting", "method", "0"));
            }
            catch
            {
                i = 0;
            }
            // An unknown mode falls back to Image: a stored 5 becomes 0.
            if ((i < 0) || (i > 2))
                i = 0;

            _showMode = (SHOW_MODE)i;

            try
            {
                if (GlobalRes.language == "中文")
                {
                    _contourLineWidth = Convert.ToInt32(InsideMainFile.ReadString("等值线显示设置", "线条宽度", "1"));
                    _contourMarkVisible = Convert.ToBoolean(InsideMainFile.ReadString("等值线显示设置", "标注显示", "false"));
                    _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(InsideMainFile.ReadString("等值线显示设置", "标注字体字号", "宋体, 9pt"));
                }
                else
                {
                    _contourLineWidth = Convert.ToInt32(InsideMainFile.ReadString("ContourLineSetting", "linewidth", "1"));
                    _contourMarkVisible = Convert.ToBoolean(InsideMainFile.ReadString("ContourLineSetting", "labeldisplay", "false"));
                    _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(InsideMainFile.ReadString("ContourLineSetting", "labelfont", "Arial, 9pt"));
                }
            }
            catch
            {
                // Fallback for the contour group: width 1, labels hidden, 9pt default font.
                _contourLineWidth = 1;
                _contourMarkVisible = false;
                if (GlobalRes.language == "中文")
                    _contourMarkFont = (Font)converter.ConvertFromString("宋体, 9pt");
                else
                    _contourMarkFont = (Font)converter.ConvertFromString("Arial, 9pt");
            }


            // Covers a converter that yields no font, so noteFont's setter can always read the
            // family.
            if (_contourMarkFont == null)
            {
                if (GlobalRes.language == "中文")
                    _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString("宋体, 9pt");
                else
                    _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString("Arial, 9pt");
            }



            try
            {
                if (GlobalRes.language == "中文")
                {
                    _contourMarkColor = Color.FromName(InsideMainFile.ReadString("等值线显示设置", "标注颜色", "Black"));
                    _gridMarkVisible = Convert.ToBoolean(InsideMainFile.ReadString("等值线显示设置", "格点值显示", "false"));
                    _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(InsideMainFile.ReadString("等值线显示设置", "格点值字体字号", "宋体, 9pt"));
                }
                else
                {
                    _contourMarkColor = Color.FromName(InsideMainFile.ReadString("ContourLineSetting", "labelcolor", "Black"));
                    _gridMarkVisible = Convert.ToBoolean(InsideMainFile.ReadString("ContourLineSetting", "griddisplay", "false"));
                    _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(InsideMainFile.ReadString("ContourLineSetting", "gridfont", "Arial, 9pt"));
                }
            }
            catch
            {
                // Only visibility is reset here; a grid font left unassigned is caught by the null
                // check below.
                _gridMarkVisible = false;
            }

            if (_gridMarkFont == null)
            {

                if (GlobalRes.language == "中文")
                    _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString("宋体, 9pt");
                else
                    _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString("Arial, 9pt");
            }



            try
            {
                if (GlobalRes.language == "中文")
                {
                    _gridMarkColor = Color.FromName(InsideMainFile.ReadString("等值线显示设置", "格点值颜色", "Black"));
                    _contourDataSample = Convert.ToInt32(InsideMainFile.ReadString("等值线显示设置", "数据抽样点数", "10"));


                    // Only the palette file name is read here; m_palette is not filled until
                    // palFilename is set or ReadSubConfig runs.
                    _paletteFile = Convert.ToString(InsideMainFile.ReadString("图像显示设置", "调色板", ""));
                    _imageValueMin = Convert.ToSingle(InsideMainFile.ReadString("图像显示设置", "图像显示最小值", "0"));
                    _imageValueMax = Convert.ToSingle(InsideMainFile.ReadString("图像显示设置", "图像显示最大值", "100"));
                }
                else
                {
                    _gridMarkColor = Color.FromName(InsideMainFile.ReadString("ContourLineSetting", "gridcolor", "Black"));
                    _contourDataSample = Convert.ToInt32(InsideMainFile.ReadString("ContourLineSetting", "gridsample", "10"));


                    _paletteFile = Convert.ToString(InsideMainFile.ReadString("imagedisplaysetting", "colorpalanet", ""));
                    _imageValueMin = Convert.ToSingle(InsideMainFile.ReadString("imagedisplaysetting", "imagedisplaymin", "0"));
                    _imageValueMax = Convert.ToSingle(InsideMainFile.ReadString("imagedisplaysetting", "imagedispalymax", "100"));
                }
            }
            catch
            {
                // Only the grid color is reset. Sample count, palette name and image range keep
                // whatever was read before the failure, or their field defaults.
                _gridMarkColor = Color.Black;
            }

            try
            {
                // When the key yields its empty default, Convert.ToInt32 throws and the empty
                // catch leaves the count at 0, so no presets load.
                if (GlobalRes.language == "中文")
                    _presetColorCount = Convert.ToInt32(InsideMainFile.ReadString("预置线条颜色", "颜色数", ""));
                else
                    _presetColorCount = Convert.ToInt32(InsideMainFile.ReadString("predefinedlinecolor", "colornum", ""));
                // Cap at the static table size; a negative count makes the loop run zero times.
                if (_presetColorCount > 20)
                    _presetColorCount = 20;
                for (int j = 0; j < _presetColorCount; j++)
                {
                    if (GlobalRes.language == "中文")
                        _presetColor[j] = Color.FromName(InsideMainFile.ReadString("预置线条颜色", "颜色" + j, "Black"));
                    else
                        _presetColor[j] = Color.FromName(InsideMainFile.ReadString("predefinedlinecolor", "color" + j, "Black"));
                }
            }
            catch
            {
            }

            // Claim a preset color not yet taken by another instance for this instance's contour
            // lines.
            _contourLineColor = GetColor();


            // Replaces the mode read above, so a new instance always starts in Image mode; the
            // configured mode takes effect through ReadSubConfig.
            _showMode = SHOW_MODE.Image;

            // Mark every part as needing an update.
            m_needUpdatePalette = true;
            m_needUpdateLocation = true;
            m_needUpdateBitmap = true;
            m_needUpdateContour = true;

            m_needUpdateContour = true;

            // Created last; the constructor's direct field writes never reach it, only later scope
            // setter calls do.
            m_borderline = new Satellite.Borderline();
        }

        //从已知颜色数组中，取得一个为布尔假的颜色，赋给设置表后并返回
        private Color GetColor()
        {
            // Takes the first free slot within this instance's preset count, marks it in the
            // shared table and remembers it. With count 3 and states [true, false, ...], slot 1 is
            // claimed. With count 0 or every slot taken, slot 0 is returned without being marked.
            _presetColorCurrentIndex = 0;
            for (int i = 0; i < _presetColorCount; i++)
            {
                if (!_presetColorState[i])
                {
                    _presetColorState[i] = true;
                    _presetColorCurrentIndex = i;
                    break;
                }
            }
            return _presetColor[_presetColorCurrentIndex];
        }

        //释放调所占颜色
        public void ReleaseColor()
        {
            // Frees the slot recorded by GetColor so a later GetColor, in any instance, can claim
            // it.
            _presetColorState[_presetColorCurrentIndex] = false;
        }

        // 读调色板信息，取得颜色值数组
        // 其中pal是必须大小为256长度的数组，否则会出问题
        private bool ReadFilePalette(string palFile, ref Color[] pal)
        {
            // Expects a header line followed by 255 color lines for entries 1–255; returns true
            // only when all of them parse.
            string s;
            StreamReader sr = null;
            char[] separator = { ' ' };
            try
            {
                // A missing file becomes an exception so it takes the same catch path and fallback
                // as a malformed one.
                if (!File.Exists(palFile))
                    if (GlobalRes.language == "中文")
                        throw new Exception(string.Format("调色板文件[{0}]不存在！", palFile));
                    else
                        throw new Exception(string.Format("colorpalanet file [{0}] does not exist！", palFile));
                sr = new StreamReader(palFile);
                // Header line, read and discarded.
                s = sr.ReadLine();
                for (int i = 1; i < 256; i++)
                {
                    s = sr.ReadLine();
                    // Splitting on single spaces leaves empty tokens where spaces repeat. The loop
                    // below moves the non-empty tokens to the front of fields, which has the same
                    // length and so always has room.
                    string[] parts = s.Split(separator);
                    //expand value            
                    string[] fields = s.Split(separator);
                    int q = 0;
                    for (int j = 0; j < parts.Length; j++)
                        if (parts[j] != string.Empty)
                        {
                            fields[q] = parts[j];
                            q++;
                        }
                    // The fourth token becomes red, the third green and the second blue; the first
                    // is not used. "12  30 60 90" compacts to 12, 30, 60, 90 and gives R=90, G=60,
                    // B=30. A file with fewer lines makes ReadLine return null and Split throw,
                    // reaching the catch.
                    pal[i] = Color.FromArgb(Convert.ToInt32(fields[3]),
                        Convert.ToInt32(fields[2]), Convert.ToInt32(fields[1]));
                }
                // Entry 0 is fully transparent black whatever the file held.
                pal[0] = Color.FromArgb(0, Color.Black);
                sr.Close();
            }
            catch (Exception es)
            {
                // These dialogs appear regardless of GlobalRes.noMessageBox. Entries already read
                // from the file are overwritten by the ramp below.
                if (sr != null) sr.Close();
                if (GlobalRes.language == "中文")
                {
                    MessageBox.Show(es.Message, "调色板文件格式错误或不存在",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    MessageBox.Show("自动生成黑白线性调色板！", "默认调色板",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(es.Message, "colorpalanet file format is error or does not exits",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    MessageBox.Show("atuo make black-white colorpalanet！", "default colorpalanet",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Gray ramp: entry i+1 gets gray level i, so entry 1 is 0 and entry 255 is 254.
                for (int i = 0; i < 255; i++)
                {
                    pal[i + 1] = Color.FromArgb(i, i, i);
                }
                pal[0] = Color.FromArgb(0, Color.Black);
                return false;
            }
            return true;
        }

        //读取子配置文件 设置显示属性 范围 填值等等
        public void ReadSubConfig(int productID)
        {
            // The sub-config file name is looked up in the main INI under a key built from
            // productID; in the English layout, productID 3 gives key product3. The name is
            // resolved against the module folder.
            string productKey;
            string subConfigFile;

            IniFile MainFile = new IniFile(m_iniFileName);
            int i;

            if (GlobalRes.language == "中文")
            {
                productKey = "产品" + productID;
                subConfigFile = m_pathModule + MainFile.ReadString("子配置文件", productKey, "");
            }
            else
            {
                productKey = "product" + productID;
                subConfigFile = m_pathModule + MainFile.ReadString("subConfigFile", productKey, "");
            }

            // A missing sub-config only warns, and only when message boxes are enabled; the reads
            // below still run against that path.
            if (!File.Exists(subConfigFile))               //INI目录是否存在
                if (!GlobalRes.noMessageBox)
                    if (GlobalRes.language == "中文")
                        MessageBox.Show(string.Format("文件[{0}]不存在！", subConfigFile), "子配置文件不存在",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show(string.Format("file[{0}]does not exist!", subConfigFile), "sub configfile does not exist",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);

            string strTemp;
            try
            {
                // Each key overrides its field only when it yields a non-empty string, so keys
                // absent from the sub-config keep the current values. Fields are written directly:
                // no setter validation, update flag or borderline change happens here.
                MainFile = new IniFile(subConfigFile);
                if (GlobalRes.language == "中文")
                {
                    strTemp = MainFile.ReadString("范围设置", "西边界经度", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _lonL = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("范围设置", "东边界经度", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _lonR = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("范围设置", "北边界纬度", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _latU = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("范围设置", "南边界纬度", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _latD = Convert.ToSingle(strTemp);

                    // Read with default 0 and no empty check, so a sub-config without this key
                    // sets Image mode.
                    i = Convert.ToInt32(MainFile.ReadString("显示方式设置", "显示方式", "0"));

                    if ((i < 0) || (i > 2))
                        i = 0;

                    _showMode = (SHOW_MODE)i;

                    strTemp = MainFile.ReadString("等值线显示设置", "线条宽度", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourLineWidth = Convert.ToInt32(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "标注显示", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkVisible = Convert.ToBoolean(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "标注字体字号", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "标注颜色", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkColor = Color.FromName(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "格点值显示", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkVisible = Convert.ToBoolean(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "格点值字体字号", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "格点值颜色", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkColor = Color.FromName(strTemp);

                    strTemp = MainFile.ReadString("等值线显示设置", "数据抽样点数", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourDataSample = Convert.ToInt32(strTemp);


                    strTemp = MainFile.ReadString("图像显示设置", "调色板", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _paletteFile = strTemp;
                    // Reloaded even when the key is absent, using the current name. An empty name
                    // points at the PAL folder itself, which File.Exists rejects, giving the gray
                    // ramp and a cleared name.
                    if (!ReadFilePalette(m_pathModule + "PAL\\" + _paletteFile, ref m_palette))
                        _paletteFile = string.Empty;

                    strTemp = MainFile.ReadString("图像显示设置", "图像显示最小值", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _imageValueMin = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("图像显示设置", "图像显示最大值", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _imageValueMax = Convert.ToSingle(strTemp);
                }
                else //english configfile 
                {

                    // Scope
                    strTemp = MainFile.ReadString("Scope", "West", string.Empty);
                    // The English layout mirrors the Chinese branch key for key.
                    if (!string.IsNullOrEmpty(strTemp))
                        _lonL = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("Scope", "East", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _lonR = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("Scope", "North", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _latU = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("Scope", "South", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _latD = Convert.ToSingle(strTemp);

                    //display
                    i = Convert.ToInt32(MainFile.ReadString("DisplaySetting", "method", "0"));
                    // Same default-0 mode read as the Chinese branch; an absent key means Image.
                    if ((i < 0) || (i > 2))
                        i = 0;
                    _showMode = (SHOW_MODE)i;

                    strTemp = MainFile.ReadString("ContourLineSetting", "linewidth", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourLineWidth = Convert.ToInt32(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "labeldisplay", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkVisible = Convert.ToBoolean(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "labelfont", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "labelcolor", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourMarkColor = Color.FromName(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "griddisplay", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkVisible = Convert.ToBoolean(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "gridfont", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkFont = (Font)TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "gridcolor", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _gridMarkColor = Color.FromName(strTemp);

                    strTemp = MainFile.ReadString("ContourLineSetting", "gridsample", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _contourDataSample = Convert.ToInt32(strTemp);


                    strTemp = MainFile.ReadString("imagedisplaysetting", "colorpalanet", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _paletteFile = strTemp;
                    // Same unconditional palette reload as the Chinese branch.
                    if (!ReadFilePalette(m_pathModule + "PAL\\" + _paletteFile, ref m_palette))
                        _paletteFile = string.Empty;

                    strTemp = MainFile.ReadString("imagedisplaysetting", "imagedisplaymin", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _imageValueMin = Convert.ToSingle(strTemp);

                    strTemp = MainFile.ReadString("imagedisplaysetting", "imagedispalymax", string.Empty);
                    if (!string.IsNullOrEmpty(strTemp))
                        _imageValueMax = Convert.ToSingle(strTemp);

                }


            }

            catch
            {
                // A malformed number, boolean or font string in either branch lands here. Every
                // setting is replaced with fixed defaults, discarding values already applied. They
                // differ from the constructor's fallbacks: both modes shown, width 2, 10pt fonts,
                // sample 1 and image range 0–720.
                _showMode = SHOW_MODE.ContourLineandImage;

                _lonL = 70.0f;
                _lonR = 140.0f;
                _latU = 55.0f;
                _latD = 0.0f;

                _contourLineWidth = 2;
                _contourMarkVisible = false;
                if (GlobalRes.language == "中文")
                    _contourMarkFont = new Font("宋体", 10.0f);
                else
                    _contourMarkFont = new Font("Arial", 10.0f);
                _contourMarkColor = Color.Black;
                _gridMarkVisible = false;
                if (GlobalRes.language == "中文")
                    _gridMarkFont = new Font("宋体", 10.0f);
                else
                    _gridMarkFont = new Font("Arial", 10.0f);
                _gridMarkColor = Color.Black;
                // Within the 1–100 range dataSampleDensity accepts.
                _contourDataSample = 1;

                // Fixed palette name; if it cannot be loaded the name is cleared and the gray ramp
                // remains.
                _paletteFile = "AWX-PRE.pal";
                if (!ReadFilePalette(m_pathModule + "PAL\\" + _paletteFile, ref m_palette))
                    _paletteFile = string.Empty;

                _imageValueMin = 0.0f;
                _imageValueMax = 720.0f;



            }

        }
    }
}
