using System;
using System.IO;
using System.Windows.Forms;

namespace TimTool
{
    /// <summary>
    /// Shows where the image of the TIM named by Form1.strTIMClutFile sits in VRAM.
    /// </summary>
    public partial class Form4 : Form
    {
        public Form4()
        {
            InitializeComponent();

            FileStream fs = new FileStream(Form1.strTIMClutFile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);

            if ((br.ReadInt32() & 0xff) == 16)
            {
                int tmp = br.ReadInt32();
                int pmode = tmp & 0x7;
                // The image block follows the CLUT block, whose length includes its header.
                if ((tmp >> 3 & 0x1) == 1)
                {
                    fs.Position = 8 + br.ReadInt32();
                }
                // Skip the image block's length.
                fs.Position = fs.Position + 4;
                label1.Text = "Image X: " + br.ReadInt16().ToString() + "\n";
                label1.Text += "Image Y: " + br.ReadInt16().ToString() + "\n";
                int w = br.ReadInt16();
                label1.Text += "Width: " + w.ToString() + " (16-bit words)\n";
                // Pixels per word as in tim_to_bmp: 4, 2, 1 or 2/3.
                switch (pmode)
                {
                    case 0:
                        w = w * 4;
                        break;
                    case 1:
                        w = w * 2;
                        break;
                    case 3:
                        w = (w / 3) * 2;
                        break;
                }
                label1.Text += "Width: " + w.ToString() + " pixels\n";
                label1.Text += "Height: " + br.ReadInt16().ToString();
            }
            else
            {
                label1.Text = "Not a TIM file!";
            }
            br.Close();
            fs.Close();
        }
    }
}
