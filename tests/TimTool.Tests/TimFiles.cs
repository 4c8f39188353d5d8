using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TimTool.Tests
{
    /// <summary>
    /// Builds small BMP and TIM files in a fresh folder, and closes the message boxes that
    /// the code under test shows while a test runs.
    /// </summary>
    public abstract class TimFiles : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "timtool-" + Guid.NewGuid().ToString("N"));
        protected readonly Form1 Form = new Form1();
        private readonly Timer closer = new Timer { Interval = 200 };

        protected TimFiles()
        {
            Directory.CreateDirectory(Dir);
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(box is Form1))
                    {
                        box.Close();
                    }
                }
            };
            closer.Start();
        }

        public void Dispose()
        {
            closer.Dispose();
            Form.Dispose();
            Directory.Delete(Dir, true);
        }

        protected string P(string name)
        {
            return Path.Combine(Dir, name);
        }

        /// <summary>An info file path joined with "\\", as button2_Click joins it.</summary>
        protected string Info
        {
            get { return Dir + "\\info.bin"; }
        }

        protected T Control<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Writes a bottom-up BMP with a 40-byte header. palette holds 0x00RRGGBB entries for 4
        /// and 8 bits; pixel(x, y) gives an index, a 16-bit 5-5-5 value or 0xRRGGBB.
        /// </summary>
        protected static void WriteBmp(string path, int bits, int w, int h, uint[] palette, Func<int, int, int> pixel)
        {
            int row = (w * bits + 7) / 8;
            int pad = (4 - row % 4) % 4;
            int offset = 54 + (palette == null ? 0 : palette.Length * 4);
            BinaryWriter bw = new BinaryWriter(new FileStream(path, FileMode.Create));
            bw.Write((byte)'B');
            bw.Write((byte)'M');
            bw.Write(offset + (row + pad) * h);
            bw.Write(0);
            bw.Write(offset);
            bw.Write(40);
            bw.Write(w);
            bw.Write(h);
            bw.Write((short)1);
            bw.Write((short)bits);
            bw.Write(new byte[24]);
            foreach (uint c in palette ?? new uint[0])
            {
                bw.Write(c);
            }
            for (int y = h - 1; y >= 0; y--)
            {
                for (int x = 0; x < w; x++)
                {
                    int v = pixel(x, y);
                    if (bits == 4)
                    {
                        bw.Write((byte)(v << 4 | pixel(++x, y)));
                    }
                    else if (bits == 8)
                    {
                        bw.Write((byte)v);
                    }
                    else if (bits == 16)
                    {
                        bw.Write((ushort)v);
                    }
                    else
                    {
                        bw.Write((byte)v);
                        bw.Write((byte)(v >> 8));
                        bw.Write((byte)(v >> 16));
                    }
                }
                bw.Write(new byte[pad]);
            }
            bw.Close();
        }

        /// <summary>
        /// Writes a TIM: header, a CLUT block when clut is given, then the image block.
        /// </summary>
        protected static void WriteTim(string path, int pmode, ushort[] clut, short clutX, short clutY, short clutW, short imageX, short imageY, short wordsW, short h, byte[] data)
        {
            BinaryWriter bw = new BinaryWriter(new FileStream(path, FileMode.Create));
            bw.Write(0x10);
            bw.Write(pmode | (clut == null ? 0 : 8));
            if (clut != null)
            {
                bw.Write(12 + clut.Length * 2);
                bw.Write(clutX);
                bw.Write(clutY);
                bw.Write(clutW);
                bw.Write((short)(clut.Length / clutW));
                foreach (ushort c in clut)
                {
                    bw.Write(c);
                }
            }
            bw.Write(12 + data.Length);
            bw.Write(imageX);
            bw.Write(imageY);
            bw.Write(wordsW);
            bw.Write(h);
            bw.Write(data);
            bw.Close();
        }

        /// <summary>A 4-bit TIM, 8 x 2 pixels, with two CLUTs at 0, 480 and its image at 320, 256.</summary>
        protected static void WriteTwoClutTim(string path)
        {
            ushort[] clut = new ushort[32];
            for (int i = 0; i < 32; i++)
            {
                clut[i] = (ushort)(i * 0x421);
            }
            WriteTim(path, 0, clut, 0, 480, 16, 320, 256, 2, 2, new byte[] { 0x10, 0x32, 0x54, 0x76, 0x98, 0xba, 0xdc, 0xfe });
        }

        /// <summary>The bytes of a BMP from its pixel offset on, rows and padding as stored.</summary>
        protected static byte[] Pixels(string bmp)
        {
            byte[] file = File.ReadAllBytes(bmp);
            int offset = BitConverter.ToInt32(file, 0x0A);
            int w = BitConverter.ToInt32(file, 0x12);
            int h = BitConverter.ToInt32(file, 0x16);
            int bits = BitConverter.ToInt16(file, 0x1C);
            int row = ((w * bits + 7) / 8 + 3) / 4 * 4;
            return file.Skip(offset).Take(row * h).ToArray();
        }
    }
}
