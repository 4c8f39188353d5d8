using System;
using System.IO;
using System.Windows.Forms;

namespace TimTool
{
    /// <summary>
    /// Manual TIM info values. Writes Form1.strInfoFile in the layout createDummyInfoFile writes:
    /// CLUT x, y, w, h, then image x, y for 4/8-bit, and only image x, y for 16/24-bit.
    /// </summary>
    public partial class Form2 : Form
    {
        public Form2()
        {
            InitializeComponent();

            // The fields start from createDummyInfoFile's values.
            if (Form1.intBitInfo == 8)
            {
                numericUpDown3.Value = 256;
            }
            else
            {
                numericUpDown3.Value = 16;
            }
            numericUpDown4.Value = 1;

            // 16 and 24-bit images have no CLUT.
            if (Form1.intBitInfo == 16 || Form1.intBitInfo == 24)
            {
                numericUpDown1.Enabled = false;
                numericUpDown2.Enabled = false;
                numericUpDown3.Enabled = false;
                numericUpDown4.Enabled = false;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FileStream fs = new FileStream(Form1.strInfoFile, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);

            if (numericUpDown1.Enabled == true)
            {
                bw.Write((int)numericUpDown1.Value); //dx
                bw.Write((int)numericUpDown2.Value); //dy
                bw.Write((int)numericUpDown3.Value); //w
                bw.Write((int)numericUpDown4.Value); //h
            }
            bw.Write((int)numericUpDown5.Value); //dx
            bw.Write((int)numericUpDown6.Value); //dy

            bw.Close();
            fs.Close();
            Close();
        }
    }
}
