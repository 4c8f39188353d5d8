using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TimTool.Tests
{
    public class Form1Tests : TimFiles
    {
        private static readonly uint[] Palette16 = Enumerable.Range(0, 16).Select(i => (uint)(i * 0x111111)).ToArray();

        private static uint[] Palette(int bits)
        {
            return bits == 4 ? Palette16 : bits == 8 ? Enumerable.Range(0, 256).Select(i => (uint)(i * 0x010203)).ToArray() : null;
        }

        private static int Image(int bits, int x, int y)
        {
            return bits == 4 ? (x + 3 * y) % 16 : bits == 8 ? x * 40 + y : bits == 16 ? (x * 1234 + y * 99) & 0x7fff : x * 0x1f3d5b + y * 0x70605;
        }

        [Fact]
        public void StartShowsTheIconAndThePicture()
        {
            Assert.NotNull(Form.Icon);
            Assert.NotNull(Control<PictureBox>("pictureBox2").Image);
        }

        [Fact]
        public void OpenTimListsItsClutsAndShowsAPreview()
        {
            WriteTwoClutTim(P("tex.tim"));
            Form.name_tim_file = P("tex.tim");
            Form.get_info(P("tex.tim"));

            Assert.Equal(2, Control<ComboBox>("comboBox1").Items.Count);
            Assert.Equal("(4 Bit image) - ", Control<Label>("label2").Text);
            Assert.NotNull(Control<PictureBox>("pictureBox1").Image);
        }

        // Widths with row padding: 8-bit and 16-bit rows at these widths were shifted or sheared.
        [Theory]
        [InlineData(4, 4)]
        [InlineData(8, 6)]
        [InlineData(16, 5)]
        [InlineData(24, 6)]
        public void BmpToTimAndBackKeepsThePixels(int bits, int w)
        {
            WriteBmp(P("tex.bmp"), bits, w, 3, Palette(bits), (x, y) => Image(bits, x, y));
            Form.createDummyInfoFile(Info, bits);
            Assert.Equal(bits, Form.bmpBit(P("tex.bmp")));

            Assert.True(Form.bmp_to_tim(P("tex.bmp"), P("tex.tim"), Info, "", bits) < 4);
            Assert.Equal(1, Form.tim_to_bmp(P("tex.tim"), P("out.bmp"), P("out_info.bin"), P("out.pal"), 0, P("mask.bmp")));

            Assert.Equal(Pixels(P("tex.bmp")), Pixels(P("out.bmp")));
            byte[] source = File.ReadAllBytes(P("tex.bmp"));
            byte[] output = File.ReadAllBytes(P("out.bmp"));
            Assert.Equal(source.Skip(0x12).Take(12), output.Skip(0x12).Take(12));
            for (int i = 0x36; i < 0x36 + (bits <= 8 ? 4 << bits : 0); i++)
            {
                Assert.Equal(source[i] & 0xf8, output[i]);
            }
            Assert.Equal(File.ReadAllBytes(Info), File.ReadAllBytes(P("out_info.bin")));
            Assert.Equal(bits <= 8, File.Exists(P("out.pal")));

            // The preview is the same BMP.
            Assert.Equal(1, Form.tim_to_tmp(P("tex.tim"), P("tex.tim.tmp"), 0));
            Assert.Equal(output, File.ReadAllBytes(P("tex.tim.tmp")));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void ClutFromTheExtractedPaletteGivesTheSameTim(int paletteType)
        {
            WriteBmp(P("tex.bmp"), 4, 8, 2, Palette16, (x, y) => x + y);
            Form.createDummyInfoFile(Info, 4);
            Form.bmp_to_tim(P("tex.bmp"), P("first.tim"), Info, "", 4);
            Control<ComboBox>("comboBox3").SelectedIndex = paletteType;
            Form.tim_to_bmp(P("first.tim"), P("out.bmp"), Info, P("tex.pal"), 0, P("mask.bmp"));

            Control<CheckBox>("checkBox4").Checked = true;
            Assert.Equal(0, Form.bmp_to_tim(P("tex.bmp"), P("second.tim"), Info, P("tex.pal"), 4));

            Assert.Equal(File.ReadAllBytes(P("first.tim")), File.ReadAllBytes(P("second.tim")));
            Assert.Equal(paletteType == 1, File.Exists(P("tex.act")));
        }

        [Fact]
        public void AddAllClutsTakesTheOldClutsAndKeepsTheNewPixels()
        {
            WriteTwoClutTim(P("old.tim"));
            WriteBmp(P("tex.bmp"), 4, 8, 2, Palette16, (x, y) => 15 - x);
            Form.createDummyInfoFile(Info, 4);
            Form.bmp_to_tim(P("tex.bmp"), P("tex.tim"), Info, "", 4);
            byte[] before = File.ReadAllBytes(P("tex.tim"));

            Form.addAllCluts(P("tex.tim"), P("old.tim"));

            byte[] old = File.ReadAllBytes(P("old.tim"));
            byte[] after = File.ReadAllBytes(P("tex.tim"));
            Assert.Equal(before.Take(8).Concat(old.Skip(8).Take(76)).Concat(before.Skip(8 + 44)), after);
        }

        // An odd width: the mask's rows end with pad bytes.
        [Fact]
        public void MaskExtractedFromA16BitTimSetsStpOnTheSamePixels()
        {
            ushort[] pixels = { 0x801f, 0x03e0, 0x8000, 0x7c00, 0x0000, 0xffff };
            WriteTim(P("tex.tim"), 2, null, 0, 0, 0, 64, 0, 3, 2, pixels.SelectMany(BitConverter.GetBytes).ToArray());
            Control<CheckBox>("checkBox8").Checked = true;
            Form.tim_to_bmp(P("tex.tim"), P("tex.bmp"), Info, P("tex.pal"), 0, P("tex_mask.bmp"));
            Assert.True(File.Exists(P("tex_mask.bmp")));

            WriteBmp(P("plain.bmp"), 16, 3, 2, null, (x, y) => x * 0x421 + y);
            Control<CheckBox>("checkBox7").Checked = true;
            Assert.Equal(2, Form.bmp_to_tim(P("plain.bmp"), P("new.tim"), Info, P("tex_mask.bmp"), 16));

            byte[] tim = File.ReadAllBytes(P("new.tim"));
            for (int i = 0; i < pixels.Length; i++)
            {
                Assert.Equal(pixels[i] >> 15, BitConverter.ToUInt16(tim, 20 + 2 * i) >> 15);
            }
        }

        [Fact]
        public void FilesOfAnotherFormatAreRefused()
        {
            File.WriteAllBytes(P("bad.tim"), new byte[64]);
            Form.get_info(P("bad.tim"));
            Form1.strTIMClutFile = P("bad.tim");
            Assert.Equal("Not a TIM file!", new Form3().Controls.Find("label1", true)[0].Text);
            Assert.Equal(0, Form.tim_to_bmp(P("bad.tim"), P("bad.bmp"), P("bad_info.bin"), P("bad.pal"), 0, P("mask.bmp")));

            byte[] core = new byte[64];
            core[0x0E] = 12;
            File.WriteAllBytes(P("core.bmp"), core);
            Form.createDummyInfoFile(Info, 24);
            Assert.Equal(1001, Form.bmp_to_tim(P("core.bmp"), P("core.tim"), Info, "", 24));
        }

        [Fact]
        public void BlackAsTransparentSetsStpOnBlackEntriesOnly()
        {
            uint[] palette = Enumerable.Range(0, 16).Select(i => i % 2 == 0 ? 0u : 0xff0000u).ToArray();
            WriteBmp(P("tex.bmp"), 4, 8, 2, palette, (x, y) => x);
            Form.createDummyInfoFile(Info, 4);
            Control<CheckBox>("checkBox2").Checked = true;

            Form.bmp_to_tim(P("tex.bmp"), P("tex.tim"), Info, "", 4);

            byte[] tim = File.ReadAllBytes(P("tex.tim"));
            for (int i = 0; i < 16; i++)
            {
                Assert.Equal(i % 2 == 0 ? 0x8000 : 0x001f, BitConverter.ToUInt16(tim, 20 + 2 * i));
            }
        }

        // The palette reversed: each index n of the new image becomes 15 - n.
        [Fact]
        public void ClutChangeMapsTheNewPixelsOntoTheOriginalPalette()
        {
            WriteBmp(P("old.bmp"), 4, 8, 2, Palette16, (x, y) => x + 8 * y);
            WriteBmp(P("new.bmp"), 4, 8, 2, Palette16.Reverse().ToArray(), (x, y) => (3 * x + y) % 16);
            byte[] before = Pixels(P("new.bmp"));

            Form.clut_change(P("new.bmp"), P("old.bmp"));

            Assert.Equal(File.ReadAllBytes(P("old.bmp")).Skip(0x36).Take(64), File.ReadAllBytes(P("new.bmp")).Skip(0x36).Take(64));
            Assert.Equal(before.Select(b => (byte)(0xff - b)), Pixels(P("new.bmp")));
        }

        // 12 pixels a row: 6 bytes and 2 pad bytes.
        [Fact]
        public void MultiImagePacksOneClutPerImage()
        {
            uint[] palette = new uint[16];
            palette[1] = 0xffffff;
            WriteBmp(P("tex_0.bmp"), 4, 12, 2, palette, (x, y) => x % 2);
            WriteBmp(P("tex_1.bmp"), 4, 12, 2, palette, (x, y) => (x / 3 + y) % 2);
            Directory.CreateDirectory(P("tex_data"));
            Form.createDummyInfoFile(P("tex_data\\tex_info.bin"), 4);
            Assert.Equal(4, Form.bmpBit(P("tex_0.bmp")));
            Assert.Equal(4, Form.bmpBit(P("tex_1.bmp")));

            Assert.Equal(1, Form.bmpStoTim(new[] { P("tex_0.bmp"), P("tex_1.bmp") }, P("tex_data\\tex_0.pal"), P("tex_data\\tex_info.bin"), P("tex_block0.tim")));
            Form.combineTims(P("tex"), 1);

            byte[] tim = File.ReadAllBytes(P("tex.tim"));
            Assert.Equal(76, BitConverter.ToInt32(tim, 8));
            for (int k = 0; k < 24; k++)
            {
                int index = (tim[96 + k / 2] >> (4 * (k % 2))) & 15;
                Assert.Equal(k % 12 % 2 * 2 + (k % 12 / 3 + k / 12) % 2, index);
            }
        }

        // File names are split on "/" here, and the preview must not stay disposed in its box.
        [Fact]
        public void ToBmpButtonWritesBesideTheTimAndKeepsTheWindowPaintable()
        {
            WriteTwoClutTim(P("tex.tim"));
            Form.Show();
            Form.name_tim_file = P("tex.tim");
            Form.get_info(P("tex.tim"));
            Form.tim_File = P("tex.tim");
            Control<Button>("button3").Enabled = true;
            PictureBox preview = Control<PictureBox>("pictureBox1");

            Control<Button>("button3").PerformClick();

            Assert.True(File.Exists(P("tex.bmp")));
            Assert.True(File.Exists(Path.Combine(P("tex_data"), "tex_info.bin")));
            Assert.True(File.Exists(Path.Combine(P("tex_data"), "tex.pal")));
            Assert.True(Form.Visible);
            preview.DrawToBitmap(new Bitmap(preview.Width, preview.Height), preview.ClientRectangle);
        }

        [Fact]
        public void SaveBmpWritesTheCopy()
        {
            WriteBmp(P("tex.bmp"), 24, 4, 2, null, (x, y) => x * 0x405060);
            Form.Show();
            Form.bmp1_File = P("tex.bmp");
            Control<ComboBox>("comboBox4").Items.Add("8");
            Control<ComboBox>("comboBox4").SelectedIndex = 0;
            Control<Button>("button7").Enabled = true;

            Control<Button>("button7").PerformClick();

            Assert.True(File.Exists(P("tex_8bit.bmp")));
        }
    }
}
