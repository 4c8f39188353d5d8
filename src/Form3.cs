using System;
using System.IO;
using System.Windows.Forms;

namespace TimTool
{
    /// <summary>
    /// Shows the CLUT facts of the TIM named by Form1.strTIMClutFile.
    /// </summary>
    public partial class Form3 : Form
    {
        public Form3()
        {
            InitializeComponent();

            FileStream fs = new FileStream(Form1.strTIMClutFile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);

            // Only the low byte is checked; 0x10 is the TIM ID.
            if ((br.ReadInt32() & 0xff) == 16)
            {
                int tmp = br.ReadInt32();
                int pmode = tmp & 0x7;
                string[] modes = { "4-bit", "8-bit", "16-bit", "24-bit" };
                if (pmode < 4)
                {
                    label1.Text = "Pixel mode: " + modes[pmode] + "\n";
                }
                else
                {
                    label1.Text = "Pixel mode: mixed\n";
                }
                if ((tmp >> 3 & 0x1) == 1)
                {
                    // As in get_info: 32 bytes a 4-bit CLUT, 512 bytes otherwise.
                    if (pmode == 0)
                    {
                        tmp = (br.ReadInt32() - 12) / 32;
                    }
                    else
                    {
                        tmp = (br.ReadInt32() - 12) / 512;
                    }
                    label1.Text += "CLUTs: " + tmp.ToString() + "\n";
                    label1.Text += "CLUT X: " + br.ReadInt16().ToString() + "\n";
                    label1.Text += "CLUT Y: " + br.ReadInt16().ToString() + "\n";
                    label1.Text += "CLUT width: " + br.ReadInt16().ToString() + "\n";
                    label1.Text += "CLUT height: " + br.ReadInt16().ToString();
                }
                else
                {
                    label1.Text += "This TIM has no CLUT.";
                }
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
