/*
 * Paints a horizontal colour-scale legend: a caption on the left, then, from x = 400, a 255-cell
 * colour bar with tick marks and value labels below it. Callers fill m_color, m_value and m_text,
 * and the control draws them on each paint. Cell i uses m_color[i + 1], so m_color[0] is never
 * drawn, while labels read m_value by cell index.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591

namespace renvofen.micaps3
{
    public class ColorLegendAWX : System.Windows.Forms.UserControl
    {
        public Color[] m_color;
        public float[] m_value; // 用于数值等值面所使用。
        public string m_text;
        private System.ComponentModel.IContainer components = null;
      

        public ColorLegendAWX()
        {
            InitializeComponent();

            m_color = new Color[256];
            m_value = new float[255];
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Font font = new Font(GlobalRes.language == "中文" ? "宋体" : "Arial", 9);
            e.Graphics.DrawLine(Pens.Black, 0, 0, this.Width - 1, 0);
            e.Graphics.DrawString(m_text, font, Brushes.Black, 0, 9);
            // The bar takes the width right of x = 400, at least 300, trimmed to a multiple of 255
            // cells. Example: the default 700-pixel control gives 300, StepWidth 1 and a 255-pixel
            // bar; a 1000-pixel control gives 600, StepWidth 2 and a 510-pixel bar.
            int BarWidth = this.Width - 400;
            if (BarWidth < 300) BarWidth = 300;
            int BarHeight = 10;
            int StepWidth = BarWidth / 255;
            BarWidth = StepWidth * 255;
            int StartX = 400;
            int StartY = 3;
            for (int i = 0; i < 255; i++)
            {
                int x = StartX + i * StepWidth;
                using (SolidBrush brush = new SolidBrush(m_color[i + 1]))
                    e.Graphics.FillRectangle(brush, x, StartY, StepWidth, BarHeight);
            }
            // Ticks run up to the start of the last cell, about every 60 pixels. Example: with a
            // 255-pixel bar the width becomes 254, PartCount 4 and PartWidth 63.5. The labels then
            // read m_value[0], [63], [127], [190] and [254], so the last index stays within
            // m_value's 255 slots.
            BarWidth = BarWidth - StepWidth;
            int LineHeight = 2;
            int PartCount = BarWidth / 60;
            float PartWidth = BarWidth * 1.0f / PartCount;
            int BeginX = StartX;
            int BeginY = StartY + BarHeight;
            for (int i = 0; i < PartCount + 1; i++)
            {
                int x = BeginX + (int)(i * PartWidth);
                e.Graphics.DrawLine(Pens.Black, x, BeginY, x, BeginY + LineHeight);
            }
            int TextX = BeginX - 10;
            int TextY = StartY + BarHeight + LineHeight + 2;
            for (int i = 0; i < PartCount + 1; i++)
            {
                int x = TextX + (int)(i * PartWidth);
                int j = (int)(i * PartWidth / StepWidth);
                e.Graphics.DrawString(m_value[j].ToString("f2"), font, Brushes.Black, x, TextY);
            }
            font.Dispose();

            base.OnPaint(e);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ColorLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorLegend";
            this.Size = new System.Drawing.Size(700, 30);
            this.ResumeLayout(false);

        }
    }

}
