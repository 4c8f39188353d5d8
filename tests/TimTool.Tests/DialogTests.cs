using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TimTool.Tests
{
    public class DialogTests : TimFiles
    {
        [Theory]
        [InlineData(4, new[] { 3, 480, 16, 2, 320, 256 })]
        [InlineData(16, new[] { 320, 256 })]
        public void Form2WritesTheTypedValues(int bits, int[] expected)
        {
            Form1.strInfoFile = P("info.bin");
            Form1.intBitInfo = bits;
            Form2 dialog = new Form2();
            dialog.Show();
            int[] typed = { 3, 480, 16, 2, 320, 256 };
            for (int i = 0; i < 6; i++)
            {
                ((NumericUpDown)dialog.Controls.Find("numericUpDown" + (i + 1).ToString(), true)[0]).Value = typed[i];
            }

            ((Button)dialog.Controls.Find("button1", true)[0]).PerformClick();

            byte[] info = File.ReadAllBytes(P("info.bin"));
            Assert.Equal(expected, Enumerable.Range(0, info.Length / 4).Select(i => BitConverter.ToInt32(info, 4 * i)));
        }

        [Fact]
        public void Form3ShowsTheClutFacts()
        {
            WriteTwoClutTim(P("tex.tim"));
            Form1.strTIMClutFile = P("tex.tim");

            string text = new Form3().Controls.Find("label1", true)[0].Text;

            Assert.Contains("4-bit", text);
            Assert.Contains("CLUTs: 2", text);
            Assert.Contains("CLUT X: 0\n", text);
            Assert.Contains("CLUT Y: 480\n", text);
        }

        [Fact]
        public void Form4ShowsTheImagePosition()
        {
            WriteTwoClutTim(P("tex.tim"));
            Form1.strTIMClutFile = P("tex.tim");

            string text = new Form4().Controls.Find("label1", true)[0].Text;

            Assert.Equal("Image X: 320\nImage Y: 256\nWidth: 2 (16-bit words)\nWidth: 8 pixels\nHeight: 2", text);
        }
    }
}
