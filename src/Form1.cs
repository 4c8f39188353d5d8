/*
 * Converts between TIM images and Windows BMP files from a WinForms window. Opening a TIM reads
 * its header in get_info, which fills the CLUT list; the list's selection handler draws a preview
 * through tim_to_tmp into a .tmp BMP. tim_to_bmp writes the BMP plus a "_data" folder holding an
 * info file of CLUT and image positions and a palette file. bmp_to_tim goes the other way: it
 * reads that info file (or a dummy one), and addAllCluts can then put back all CLUTs of an
 * original TIM. A separate path packs 2-4 two-colour 4-bit BMPs into one multi-CLUT TIM through
 * bmpStoTim, the combine methods and combineTims. State passes between steps through file names,
 * the static size fields set by bmpBit, and checkboxes read deep inside the converters.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TimTool
{
    /// <summary>
    /// Сводка для Form1
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        //---------------------------------
        //  *** INFO ***

        //  4 bit
        //      16 clut -> 16 color
        //      2pixel for byte
        //  8 bit
        //      256 clut -> 256 color
        //      1pixel for byte


        //---------------------------------

        private struct BMPCOLOR
        {
            /// <summary>
            /// Colour triple used only by clut_change to hold one colour per pixel for each of the
            /// two bitmaps it compares; there the values are 5-bit, because the palette bytes are
            /// shifted right by 3 before they are stored.
            /// </summary>
            public int R;
            public int G;
            public int B;
        }

        /// <summary>
        /// One CLUT entry. In bmp_to_tim the colour fields hold 5-bit values (BMP bytes &gt;&gt;
        /// 3). In tim_to_bmp and tim_to_tmp they hold 8-bit values (TIM fields &lt;&lt; 3, so 31
        /// becomes 248). STP is the 0/1 flag kept in bit 15 of the 16-bit TIM entry word.
        /// </summary>
        private struct CLUT
        {
            public int STP;
            public int R;
            public int G;
            public int B;
        }

        /// <summary>
        /// Palette entry read from a .pal file or from a BMP palette. readPaletteData,
        /// writePaletteFromFile4bit and bmpStoTim reduce A to a 0/1 flag, but bmpData keeps the raw
        /// byte; R, G and B stay 8-bit everywhere.
        /// </summary>
        public struct paletteARGB
        {
            public int A;
            public int R;
            public int G;
            public int B;
        }

        /// <summary>
        /// Parsed TIM header. PMODE is bits 0-2 of the flag word (the readers map 0, 1, 2 and 3 to
        /// 4, 8, 16 and 24 bits) and CF is bit 3. CLUT_data is indexed [clut, entry].
        /// </summary>
        private struct TIM
        {
            /// <summary>
            /// Low byte of the first word; every reader here accepts a file only when it equals
            /// 0x10.
            /// </summary>
            public int ID;
            public int version;
            public int reserved;
            public int PMODE;
            public int CF;
            public int reserved2;
            /// <summary>
            /// Derived from the CLUT block length as (length - 12) / 32 for 4-bit or / 512
            /// otherwise: 12 header bytes are followed by 16 or 256 two-byte entries per CLUT.
            /// </summary>
            public int CLUT_num;
            /// <summary>
            /// Read from the TIM as 16-bit values but written to the info file as 32-bit ints,
            /// because these fields are int; bmp_to_tim reads them back with ReadInt32 and cuts
            /// them to 16 bits again.
            /// </summary>
            public int CLUT_dx;
            public int CLUT_dy;
            public int CLUT_w;
            public int CLUT_h;
            public CLUT[,] CLUT_data;
        }

        /// <summary>
        /// Pixel buffer for one image. Image_w means pixels in bmp_to_tim but the TIM width in
        /// 16-bit units in tim_to_bmp and tim_to_tmp, where pixel_count converts it (× 4 for 4-bit,
        /// × 2 for 8-bit, × 2/3 for 24-bit).
        /// </summary>
        private struct ImageTim
        {
            public int pixel_count;
            public int Image_dx;
            public int Image_dy;
            public int Image_w;
            public int Image_h;
            /// <summary>
            /// For 4- and 8-bit images the entries are CLUT indices; for 16-bit the raw pixel word;
            /// for 24-bit the int R | G&lt;&lt;8 | B&lt;&lt;16, the layout both directions of
            /// conversion build and unpack.
            /// </summary>
            public int[] pix; //color idx
            public System.Drawing.Color[] pix_color;
        }

        /// <summary>
        /// Path of the TIM last chosen with "Open Tim"; button3_Click derives every output name
        /// from it.
        /// </summary>
        public string tim_File;
        /// <summary>
        /// Source path of the BMP-to-BMP depth conversion, set by button6_Click and read by
        /// button7_Click.
        /// </summary>
        public string bmp1_File;
        public int bit1_File;
        /// <summary>
        /// The same TIM path kept apart so that the preview file, this path plus ".tmp", can still
        /// be found and deleted after tim_File is replaced; it starts empty.
        /// </summary>
        public string name_tim_file = "";

        public Form1()
        {
            //
            // Требуемый метод для поддержки конструктора — не изменяйте 
            // содержимое этого метода с помощью редактора кода.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Turns a CLUT entry into a GDI+ colour: alpha 0 when the STP flag a is 0 and 255 for any
        /// other value. R, G and B must already be 0-255, since Color.FromArgb throws
        /// ArgumentException otherwise.
        /// </summary>
        public System.Drawing.Color ColorConvert(int r, int g, int b, int a)
        {
            System.Drawing.Color color;
            int alpha_min = 0;
            int alpha_max = 255;

            if (a == 0)
            {
                color = Color.FromArgb(alpha_min, r, g, b);
            }
            else
            {
                color = Color.FromArgb(alpha_max, r, g, b);
            }

            return color;
        }

        /// <summary>
        /// Reads only the TIM header to fill the CLUT selector and enable the options that fit the
        /// pixel mode. The CLUT count comes from the CLUT block length: a 4-bit file whose block
        /// length is 0x4C (76) gives (76 - 12) / 32 = 2 CLUTs, listed as "0" and "1".
        /// </summary>
        public void get_info(string timFile)
        {
            bool cf;
            int clutBlock = 0;

            // FileMode.Open throws if the file has vanished since it was chosen; the exception is
            // not caught in this method.
            FileStream fs = new FileStream(timFile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);

            int tmp;

            // Only the low byte is compared with 16, so the version and reserved bytes of the
            // first word do not matter.
            tmp = br.ReadInt32() & 0xff;
            comboBox1.Items.Clear();
            if (tmp == 16)
            {
                // Second word: bits 0-2 hold the pixel mode and bit 3 the CLUT flag, e.g. 0x08 is
                // a 4-bit image with CLUT and 0x02 a 16-bit image without one.
                tmp = br.ReadInt32();
                int pmode = tmp & 0x7;

                cf = (tmp >> 3 & 0x1) == 1;

                // Disabled first and enabled below only when more than one CLUT exists, so a file
                // with one CLUT never offers "Extract all clut".
                checkBox1.Enabled = false;

                if (cf)
                {
                    if (pmode == 0)
                    {
                        // A 4-bit CLUT is 16 two-byte entries = 32 bytes; the 12 bytes subtracted
                        // are the block's own length word plus its x, y, width and height.
                        clutBlock = (br.ReadInt32() - 12) / 32;
                    }
                    else
                    {
                        // Any other mode that has a CLUT is counted in 512-byte CLUTs, i.e. 256
                        // entries each.
                        clutBlock = (br.ReadInt32() - 12) / 512;
                    }
                    for (int n = 0; n < clutBlock; n++)
                    {
                        comboBox1.Items.Add(n.ToString());
                    }
                    if (clutBlock > 1)
                    {
                        checkBox1.Enabled = true;
                    }
                }
                else
                {
                    // Without a CLUT a single index "0" is listed, so a selection, and with it a
                    // preview, still exists for 16- and 24-bit images.
                    comboBox1.Items.Add("0");
                }
                // The file is closed before SelectedIndex is set, because that assignment raises
                // comboBox1_SelectedIndexChanged, which reopens the same TIM through tim_to_tmp
                // with FileMode.Open; a second FileStream on a file still open here for writing
                // would fail.
                br.Close();
                fs.Close();
                comboBox1.SelectedIndex = 0;
                switch (pmode)
                {
                    case 0:
                        {
                            label2.Text = "(4 Bit image) - ";
                            // Indexed modes carry a palette, so the palette-format choice is
                            // enabled and reset to its first item.
                            comboBox3.Enabled = true;
                            comboBox3.SelectedIndex = 0;
                            break;
                        }
                    case 1:
                        {
                            label2.Text = "(8 Bit image) - ";
                            comboBox3.Enabled = true;
                            comboBox3.SelectedIndex = 0;
                            break;
                        }
                    case 2:
                        {
                            label2.Text = "(16 Bit image) - ";
                            // Only 16-bit pixels carry the bit 15 flag that tim_to_bmp can export
                            // as a separate mask BMP, so the mask option is offered for this mode
                            // alone.
                            checkBox8.Enabled = true;
                            checkBox1.Enabled = false;
                            break;
                        }
                    case 3:
                        {
                            label2.Text = "(24 Bit image) - ";
                            checkBox1.Enabled = false;
                            break;
                        }
                    default:
                        {
                            // Modes 4-7 end here; button1_Click still appends the file name and
                            // enables export, which tim_to_bmp then reports as unsupported.
                            label2.Text = "(Wrong image) - ";
                            break;
                        }
                }
            }
            else
            {
                // Not a TIM: the file is closed and the CLUT list stays empty, so no preview is
                // drawn.
                br.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Chooses a TIM, throws away the previous preview and its temporary file, then reads the
        /// new header through get_info and enables export and CLUT selection.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            // The extraction options are reset because they depend on the next file's mode;
            // get_info enables again the ones that apply.
            checkBox1.Checked = false;
            checkBox8.Checked = false;
            checkBox8.Enabled = false;
            OpenFileDialog ip = new OpenFileDialog();
            ip.Filter = "PSX Tim File|*.tim";
            if (ip.ShowDialog() == DialogResult.OK)
            {
                comboBox3.Enabled = false;
                // Image.FromFile keeps the .tmp file locked until the image is disposed, so the
                // preview is released before that file is deleted.
                if (pictureBox1.Image != null)
                {
                    pictureBox1.Image.Dispose();
                    pictureBox1.Image = null;
                }
                // name_tim_file still names the previous TIM here, so its preview file is removed
                // before the field is overwritten with the new path.
                if (System.IO.File.Exists(name_tim_file + ".tmp") == true)
                {
                    System.IO.File.Delete(name_tim_file + ".tmp");
                }
                name_tim_file = ip.FileName;
                // Emptied because get_info writes the mode prefix into it and the file name is
                // appended right after.
                label2.Text = "";
                get_info(ip.FileName);
                tim_File = ip.FileName;
                // Appends the part after the last directory separator, giving e.g. "(4 Bit image)
                // - face.tim".
                label2.Text = label2.Text + tim_File.Substring(tim_File.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                button3.Enabled = true;
                comboBox1.Enabled = true;
            }
        }

        /// <summary>
        /// Returns the STP bit to force for a palette colour: 1 for pure black when "Set black as
        /// transparent" is ticked, 1 for every other colour when "Set all color transparent" is
        /// ticked, else 0. bmp_to_tim passes 5-bit values, so a BMP colour such as (5, 3, 7) is
        /// already (0, 0, 0) there and counts as black.
        /// </summary>
        public int checkAlpha(int r, int g, int b)
        {
            int ret;
            if (r == 0 && g == 0 && b == 0)
            {
                if (checkBox2.Checked == true)
                {
                    ret = 1;
                }
                else
                {
                    ret = 0;
                }
            }
            else
            {
                if (checkBox3.Checked == true)
                {
                    ret = 1;
                }
                else
                {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Fills paletteList from a text palette beginning with "CLRX" or, failing that, from the
        /// binary palette layout tim_to_bmp writes. Returns 1 only when a CLRX palette's colour
        /// count does not match the requested depth, 0 otherwise. paletteList must hold at least 16
        /// or 256 entries, or the writes past its end throw.
        /// </summary>
        public int readPaletteData(string paletteFile, ref paletteARGB[] paletteList, int bit)
        {
            int ret = 0;
            int nColor = 0;
            int nColor_bmp = 0;
            int colorN = 0;
            int i = 0;


            FileStream fs = new FileStream(paletteFile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            StreamReader sr = null;
            string str;
            //palette type?
            str = new string(br.ReadChars(4));
            // The first four bytes, read as characters, decide the format; the test ignores case,
            // so "clrx" matches as well.
            if (str.ToLower().Equals("clrx"))
            {
                //act
                br.Close();
                // The text format is reopened from the start with a StreamReader, so the header
                // line is the first one read.
                fs.Close();
                fs = new FileStream(paletteFile, FileMode.Open);
                sr = new StreamReader(fs);
                str = sr.ReadLine();
                // The colour count is the last space-separated token of the header, e.g. 16 in
                // "CLRX 8 16"; int.Parse accepts the leading space the Substring keeps.
                nColor = int.Parse(str.Substring(str.LastIndexOf(" ")));
                // 16 colours means a 4-bit palette; any other count is taken as 8-bit.
                if (nColor == 16)
                {
                    nColor_bmp = 4;
                }
                else
                {
                    nColor_bmp = 8;
                }
                // A palette of the other depth is not read at all; bmp_to_tim then falls back to
                // the BMP's own palette and unticks the option.
                if (nColor_bmp == bit)
                {
                    // Each line carries four colours, so 16 colours take 4 lines and 256 take 64.
                    nColor = nColor / 4;
                    colorN = 0;
                    for (i = 0; i < nColor; i++)
                    {
                        str = sr.ReadLine();
                        string[] color = str.Split(' ');
                        //color 1
                        str = color[0].Substring(2, 2);
                        // Each token has the form dataToPalette writes, "0xAABBGGRR": characters
                        // 2-3 are alpha, 4-5 blue, 6-7 green, 8-9 red. Only an alpha of ff sets
                        // the flag. E.g. "0xff0800f8" gives A = 1, B = 8, G = 0, R = 248.
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            paletteList[colorN].A = 1;
                        }
                        else
                        {
                            paletteList[colorN].A = 0;
                        }
                        str = color[0].Substring(4, 2);
                        paletteList[colorN].B = Convert.ToInt32(str, 16);
                        str = color[0].Substring(6, 2);
                        paletteList[colorN].G = Convert.ToInt32(str, 16);
                        str = color[0].Substring(8, 2);
                        paletteList[colorN].R = Convert.ToInt32(str, 16);

                        colorN = colorN + 1;

                        //color 2
                        str = color[1].Substring(2, 2);
                        // Colours 2 to 4 repeat the same parsing on tokens 1 to 3 of the line; the
                        // writers end each token with a space, so Split also yields an empty fifth
                        // token that is never read.
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            paletteList[colorN].A = 1;
                        }
                        else
                        {
                            paletteList[colorN].A = 0;
                        }
                        str = color[1].Substring(4, 2);
                        paletteList[colorN].B = Convert.ToInt32(str, 16);
                        str = color[1].Substring(6, 2);
                        paletteList[colorN].G = Convert.ToInt32(str, 16);
                        str = color[1].Substring(8, 2);
                        paletteList[colorN].R = Convert.ToInt32(str, 16);

                        colorN = colorN + 1;

                        //color 3
                        str = color[2].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            paletteList[colorN].A = 1;
                        }
                        else
                        {
                            paletteList[colorN].A = 0;
                        }
                        str = color[2].Substring(4, 2);
                        paletteList[colorN].B = Convert.ToInt32(str, 16);
                        str = color[2].Substring(6, 2);
                        paletteList[colorN].G = Convert.ToInt32(str, 16);
                        str = color[2].Substring(8, 2);
                        paletteList[colorN].R = Convert.ToInt32(str, 16);

                        colorN = colorN + 1;

                        //color 4
                        str = color[3].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            paletteList[colorN].A = 1;
                        }
                        else
                        {
                            paletteList[colorN].A = 0;
                        }
                        str = color[3].Substring(4, 2);
                        paletteList[colorN].B = Convert.ToInt32(str, 16);
                        str = color[3].Substring(6, 2);
                        paletteList[colorN].G = Convert.ToInt32(str, 16);
                        str = color[3].Substring(8, 2);
                        paletteList[colorN].R = Convert.ToInt32(str, 16);

                        colorN = colorN + 1;
                    }
                }
                else
                {
                    ret = 1;
                }
                sr.Close();
            }
            else
            {
                //bmp
                ret = 0;
                // Binary palette: the number of entries follows the requested depth, not anything
                // stored in the file.
                if (bit == 4)
                {
                    nColor = 16;
                }
                else
                {
                    nColor = 256;
                }

                // 0x18 skips the 24-byte header tim_to_bmp writes before the entries; each entry
                // is R, G, B and then a 0 or 255 flag byte.
                fs.Position = 0x18;
                for (i = 0; i < nColor; i++)
                {
                    paletteList[i].R = br.ReadByte();
                    paletteList[i].G = br.ReadByte();
                    paletteList[i].B = br.ReadByte();
                    paletteList[i].A = br.ReadByte();
                    // Only 255 sets the flag; every other value gives 0.
                    if (paletteList[i].A == 255)
                    {
                        paletteList[i].A = 1;
                    }
                    else
                    {
                        paletteList[i].A = 0;
                    }
                }
                br.Close();
            }
            fs.Close();
            return ret;
        }

        /// <summary>
        /// Loads a 16-bit mask BMP into one int per pixel: 1 where the pixel word is 0 (black), 0
        /// elsewhere, in file order, i.e. bottom row first. An empty path returns null, which
        /// bmp_to_tim treats as "no mask".
        /// </summary>
        public int[] readMaskFile(string mask, int imgH, int imgW)
        {
            int[] data = null;

            if (mask != "")
            {
                FileStream fs = new FileStream(mask, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);
                int w, h;
                // Width and height are at 0x12; the pixel data is assumed to start at 0x36, right
                // after a 40-byte header with no palette.
                fs.Position = 0x12;
                w = br.ReadInt32();
                h = br.ReadInt32();
                // A size mismatch is only reported; reading continues with the mask's own width
                // and height.
                if (w != imgW || h != imgH)
                {
                    System.Windows.Forms.MessageBox.Show("Incorrect mask size!");
                }
                data = new int[w * h];
                fs.Position = 0x36;
                for (int i = 0; i < (w * h); i++)
                {
                    // Any non-zero word leaves the entry 0. This is the inverse of writeMaskFile,
                    // which writes the word 0 for an entry of 1, so an exported mask reads back
                    // unchanged.
                    if (br.ReadInt16() == 0)
                    {
                        data[i] = 1;
                    }
                    // A row of odd width ends with 2 pad bytes.
                    if (w % 2 == 1 && i % w == w - 1)
                    {
                        fs.Position = fs.Position + 2;
                    }
                }
                br.Close();
                fs.Close();
            }
            return data;
        }

        /// <summary>
        /// Writes the info file bmp_to_tim needs when tim_to_bmp never saved one, with every
        /// position 0: 32-bit ints for CLUT x, y, width, height and image x, y for indexed depths,
        /// or just image x and y for 16 and 24 bits. CreateNew throws if the file exists, so it is
        /// called only after File.Exists returned false.
        /// </summary>
        public void createDummyInfoFile(string infoFile, int bit)
        {
            int number = 0;

            FileStream fs = new FileStream(infoFile, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs);

            switch (bit)
            {
                case 4:
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    // A 4-bit CLUT is described as 16 entries wide and 1 high; the 8-bit case
                    // below uses 256 × 1.
                    number = 16;
                    bw.Write(number); //w
                    number = 1;
                    bw.Write(number); //h
                    number = 0;
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    break;
                case 8:
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    number = 256;
                    bw.Write(number); //w
                    number = 1;
                    bw.Write(number); //h
                    number = 0;
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    break;
                // Direct-colour TIMs have no CLUT, so only the image position is written;
                // bmp_to_tim reads exactly these two ints for 16 and 24 bits.
                case 16:
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    //The other data will be create after...
                    break;
                case 24:
                    bw.Write(number); //dx
                    bw.Write(number); //dy
                    //The other data will be create after...
                    break;
            }
            bw.Close();
            fs.Close();
        }

        /// <summary>
        /// Converts one BMP of 4, 8, 16 or 24 bits into a TIM with one CLUT (indexed depths) or
        /// none, taking positions from infoFile. paletteFile is a .pal for indexed images or the
        /// mask BMP for 16-bit ones. Returns the TIM pixel mode 0-3 on success, 1001 when the BMP
        /// header is not 40 bytes, and 1002 for a width error or any exception. bmpBit must have
        /// run first, since it places indexed pixel data right after a full palette, where the
        /// reads here expect it.
        /// </summary>
        public int bmp_to_tim(string bmpImage, string timImg, string infoFile, string paletteFile, int bmpBit)
        {
            OpenFileDialog paletteFileIput = new OpenFileDialog();
            paletteFileIput.Filter = "Palette file|*.pal";

            // Folder of the info file, e.g. "dir\face_data\" for "dir\face_data\face_info.bin"; it
            // is created before a manual or dummy info file is written into it.
            string dir = infoFile.Substring(0, infoFile.LastIndexOf("\\")) + "\\";

            if (System.IO.File.Exists(infoFile) == false)
            {
                // Yes hands the info path and depth to Form2 through the static fields and shows
                // it modally; No writes zero positions with createDummyInfoFile. If the info file
                // still does not exist afterwards, opening it below throws and the catch returns
                // 1002.
                if (System.Windows.Forms.MessageBox.Show("No Tim info file!\nSet manual value?", "Tim Tool", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    strInfoFile = infoFile;
                    intBitInfo = bmpBit;
                    Form2 fm = new Form2();
                    fm.ShowDialog();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("The info file will be automatically created with dummy values!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    createDummyInfoFile(infoFile, bmpBit);
                }
            }

            FileStream fs_bmp = null;
            FileStream fs_tim = null;
            FileStream fs_info = null;
            try
            {
                fs_bmp = new FileStream(bmpImage, FileMode.Open);
                BinaryReader br_bmp = new BinaryReader(fs_bmp);

                // An existing output is deleted because FileMode.CreateNew below throws on an
                // existing file.
                if (System.IO.File.Exists(timImg) == true)
                {
                    System.IO.File.Delete(timImg);
                }

                fs_tim = new FileStream(timImg, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs_tim);

                fs_info = new FileStream(infoFile, FileMode.Open);
                BinaryReader br_info = new BinaryReader(fs_info);
                int tmp;
                int i;
                int j;
                int nColor = 0;
                int start = 0;
                int bit = -1;
                int colorR = 0, colorG = 0, colorB = 0;
                int[] maskData;

                TIM TIMdata = new TIM();
                ImageTim iTIM = new ImageTim();

                // The pixel-data offset at 0x0A is read and discarded; the header size at 0x0E
                // decides whether this BMP is parsed at all.
                fs_bmp.Position = 0x0A;
                br_bmp.ReadInt32();
                byte padValue = 0;
                byte[] rgb = new byte[4];
                start = br_bmp.ReadInt32();
                // Only the 40-byte BITMAPINFOHEADER is handled; any other size skips conversion
                // and returns 1001.
                if (start == 40)
                {
                    // Width is in pixels. The height is used as stored, so the rows are expected
                    // bottom-up, as a positive BMP height means.
                    iTIM.Image_w = br_bmp.ReadInt32(); //w
                    iTIM.Image_h = br_bmp.ReadInt32(); //h

                    // Zero-filled so that without a mask no pixel gets bit 15 added below.
                    maskData = new int[iTIM.Image_w * iTIM.Image_h];

                    //WORD num_plane;
                    fs_bmp.Position = fs_bmp.Position + 2;

                    //WORD color_depth;
                    tmp = br_bmp.ReadInt16();

                    // The bit count at 0x1C decides the CLUT size; any depth other than 4 gets a
                    // 256-entry array.
                    if (tmp == 4)
                    {
                        nColor = 16;
                    }
                    else
                    {
                        nColor = 256;
                    }

                    // Target array for readPaletteData when the palette comes from a .pal file.
                    paletteARGB[] color = new paletteARGB[nColor];

                    int skip = 0;

                    switch (tmp)
                    {
                        case 4:
                            TIMdata.PMODE = 0;
                            // Per-row padding: a 4-bit row is w / 2 bytes, rounded up to a
                            // multiple of 4. A width of 20 gives 10 bytes and 2 pad bytes. The 8-,
                            // 16- and 24-bit cases do the same for w, w*2 and w*3 bytes.
                            skip = iTIM.Image_w / 2;
                            if (skip % 4 != 0)
                            {
                                skip = (4 - (skip % 4));
                            }
                            else
                            {
                                skip = 0;
                            }
                            break;
                        case 8:
                            TIMdata.PMODE = 1;
                            skip = iTIM.Image_w;
                            if (skip % 4 != 0)
                            {
                                skip = (4 - (skip % 4));
                            }
                            else
                            {
                                skip = 0;
                            }
                            break;
                        case 16:
                            TIMdata.PMODE = 2;
                            skip = iTIM.Image_w * 2;
                            if (skip % 4 != 0)
                            {
                                skip = (4 - (skip % 4));
                            }
                            else
                            {
                                skip = 0;
                            }
                            break;
                        case 24:
                            TIMdata.PMODE = 3;
                            // Example for 24 bits: a width of 10 is 30 bytes per row, so 2 pad
                            // bytes; a width of 4 is 12 bytes and needs none.
                            skip = iTIM.Image_w * 3;
                            if (skip % 4 != 0)
                            {
                                skip = (4 - (skip % 4));
                            }
                            else
                            {
                                skip = 0;
                            }
                            break;
                    }

                    // The pixel mode doubles as the success return value, 0-3.
                    bit = TIMdata.PMODE;

                    // The stream is at 0x1E after the bit count, so adding 0x18 lands on 0x36: the
                    // first palette entry for indexed images, the first pixel for 16 and 24 bits.
                    fs_bmp.Position = fs_bmp.Position + 0x18;

                    int count = 0;
                    // Indexed BMPs become a TIM with CF set and exactly one CLUT.
                    if (tmp == 4 || tmp == 8) //IS CLUT
                    {
                        TIMdata.CF = 1;
                        TIMdata.CLUT_num = 1;

                        if (tmp == 4)
                        {
                            // The 4-bit TIM width is written as w / 4 16-bit units, so w must
                            // divide by 4; the 8-bit case writes w / 2 units and needs an even
                            // width.
                            if (iTIM.Image_w % 4 != 0)
                            {
                                System.Windows.Forms.MessageBox.Show("The image width is not a multiple of 4!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                // On these early returns every reader and stream is closed by
                                // hand; the catch below runs only for exceptions.
                                br_info.Close();
                                fs_info.Close();
                                bw.Close();
                                fs_tim.Close();
                                br_bmp.Close();
                                fs_bmp.Close();
                                return 1002;
                            }
                        }
                        else
                        {
                            if (iTIM.Image_w % 2 != 0)
                            {
                                System.Windows.Forms.MessageBox.Show("The image width is not an even number!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                br_info.Close();
                                fs_info.Close();
                                bw.Close();
                                fs_tim.Close();
                                br_bmp.Close();
                                fs_bmp.Close();
                                return 1002;
                            }
                        }

                        //read palette in external file
                        if (checkBox4.Checked == true)
                        {
                            // "Get clut info from palette": the .pal next to the info file is used
                            // when present, otherwise the user picks one. A palette of the wrong
                            // depth or a cancelled dialog unticks the option, so the loops below
                            // read the BMP palette instead.
                            if (System.IO.File.Exists(paletteFile) == true)
                            {
                                if (readPaletteData(paletteFile, ref color, bmpBit) == 1)
                                {
                                    System.Windows.Forms.MessageBox.Show("Wrong palette for selected image\nPalette color reading from bmp file!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                    checkBox4.Checked = false;
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("No palette file found!\nChoose the file manually", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                                if (paletteFileIput.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    paletteFile = paletteFileIput.FileName;
                                    if (readPaletteData(paletteFile, ref color, bmpBit) == 1)
                                    {
                                        System.Windows.Forms.MessageBox.Show("Wrong palette for selected image\nPalette color reading from bmp file!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                        checkBox4.Checked = false;
                                    }
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show("No file selected!\nPalette color reading from bmp file!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                    checkBox4.Checked = false;
                                }
                            }
                        }

                        if (tmp == 4)
                        {
                            // BMP palette entries are B, G, R, reserved; each colour is cut to 5
                            // bits with >> 3, e.g. 200 becomes 25.
                            TIMdata.CLUT_data = new CLUT[1, 16];
                            i = 0;
                            while (i < 16)
                            {
                                if (checkBox4.Checked == false)
                                {
                                    TIMdata.CLUT_data[0, i].B = br_bmp.ReadByte() >> 3;
                                    TIMdata.CLUT_data[0, i].G = br_bmp.ReadByte() >> 3;
                                    TIMdata.CLUT_data[0, i].R = br_bmp.ReadByte() >> 3;
                                    // The reserved byte is taken as alpha: 255 gives STP 1,
                                    // anything else 0, and checkAlpha may then still force it to
                                    // 1.
                                    TIMdata.CLUT_data[0, i].STP = br_bmp.ReadByte();
                                    if (TIMdata.CLUT_data[0, i].STP == 255)
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 1;
                                    }
                                    else
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 0;
                                    }
                                    if (checkAlpha(TIMdata.CLUT_data[0, i].R, TIMdata.CLUT_data[0, i].G, TIMdata.CLUT_data[0, i].B) == 1)
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 1;
                                    }
                                }
                                else
                                {
                                    // The BMP's own entry is skipped so the stream still ends at
                                    // the first pixel byte when the loop finishes.
                                    fs_bmp.Position = fs_bmp.Position + 4;
                                    TIMdata.CLUT_data[0, i].B = color[i].B >> 3;
                                    TIMdata.CLUT_data[0, i].G = color[i].G >> 3;
                                    TIMdata.CLUT_data[0, i].R = color[i].R >> 3;
                                    TIMdata.CLUT_data[0, i].STP = color[i].A;
                                }

                                iTIM.pixel_count = iTIM.Image_h * iTIM.Image_w;
                                iTIM.pix = new int[iTIM.pixel_count];
                                // Recomputed on every pass with the same result; count is the
                                // number of pixel bytes to read, h × w/2, two pixels per byte.
                                count = iTIM.Image_h * (iTIM.Image_w / 2);
                                i++;
                            }
                        }
                        else
                        {
                            // Same as the 4-bit loop for 256 entries; the pixel bytes then start
                            // at 0x436.
                            TIMdata.CLUT_data = new CLUT[1, 256];
                            i = 0;
                            while (i < 256)
                            {
                                if (checkBox4.Checked == false)
                                {
                                    TIMdata.CLUT_data[0, i].B = br_bmp.ReadByte() >> 3;
                                    TIMdata.CLUT_data[0, i].G = br_bmp.ReadByte() >> 3;
                                    TIMdata.CLUT_data[0, i].R = br_bmp.ReadByte() >> 3;
                                    TIMdata.CLUT_data[0, i].STP = br_bmp.ReadByte();
                                    if (TIMdata.CLUT_data[0, i].STP == 255)
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 1;
                                    }
                                    else
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 0;
                                    }
                                    if (checkAlpha(TIMdata.CLUT_data[0, i].R, TIMdata.CLUT_data[0, i].G, TIMdata.CLUT_data[0, i].B) == 1)
                                    {
                                        TIMdata.CLUT_data[0, i].STP = 1;
                                    }
                                }
                                else
                                {
                                    fs_bmp.Position = fs_bmp.Position + 4;
                                    TIMdata.CLUT_data[0, i].B = color[i].B >> 3;
                                    TIMdata.CLUT_data[0, i].G = color[i].G >> 3;
                                    TIMdata.CLUT_data[0, i].R = color[i].R >> 3;
                                    TIMdata.CLUT_data[0, i].STP = color[i].A;
                                }

                                iTIM.pixel_count = iTIM.Image_h * iTIM.Image_w;
                                iTIM.pix = new int[iTIM.pixel_count];
                                // Same formula, but here count is the number of 16-bit reads, each
                                // holding two 8-bit pixels.
                                count = iTIM.Image_h * (iTIM.Image_w / 2);
                                i++;
                            }
                        }
                    }
                    else //NO CLUT
                    {
                        // Direct-colour BMPs become a TIM without CLUT.
                        TIMdata.CF = 0;

                        if (tmp == 16)
                        {
                            iTIM.pixel_count = iTIM.Image_h * iTIM.Image_w;
                            iTIM.pix = new int[iTIM.pixel_count];

                            // With "Apply alpha mask" ticked, paletteFile holds the mask BMP
                            // chosen in button2_Click; an empty path from a cancelled choice makes
                            // readMaskFile return null, and the image is built without mask.
                            if (checkBox7.Checked == true)
                            {
                                maskData = readMaskFile(paletteFile, iTIM.Image_h, iTIM.Image_w);
                                if (maskData == null)
                                {
                                    System.Windows.Forms.MessageBox.Show("No mask file!\nCreating image without mask...", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                    checkBox7.Checked = false;
                                    maskData = new int[iTIM.Image_w * iTIM.Image_h];
                                }
                            }

                            count = iTIM.pixel_count;
                        }
                        if (tmp == 24)
                        {
                            // The 24-bit TIM width is written as (w / 2) × 3 16-bit units, so w
                            // must be even.
                            if (iTIM.Image_w % 2 != 0)
                            {
                                System.Windows.Forms.MessageBox.Show("The image width is not an even number!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                br_info.Close();
                                fs_info.Close();
                                bw.Close();
                                fs_tim.Close();
                                br_bmp.Close();
                                fs_bmp.Close();
                                return 1002;
                            }

                            iTIM.pixel_count = iTIM.Image_h * iTIM.Image_w;
                            iTIM.pix = new int[iTIM.pixel_count];

                            count = iTIM.pixel_count;
                        }
                    }
                    int skipCount = 0;
                    int cSkip = 0;
                    ushort clut_col_tmp = 0;
                    // Raw reads in file order: one entry per byte (4-bit), per 16-bit word (8- and
                    // 16-bit) or per 3-byte pixel (24-bit).
                    int[] pixel_tmp = new int[count];

                    //Get pixel value
                    for (i = 0; i < count; i++)
                    {
                        if (TIMdata.PMODE == 0)
                        {
                            // cSkip counts reads within a row; once a row is complete the padding
                            // is skipped before the next read. After the last row no skip is
                            // needed because reading stops.
                            if (cSkip == iTIM.Image_w / 2)
                            {
                                fs_bmp.Position = fs_bmp.Position + skip;
                                cSkip = 0;
                            }
                            pixel_tmp[i] = br_bmp.ReadByte();
                            cSkip++;
                        }
                        else
                        {
                            if (TIMdata.PMODE == 1)
                            {
                                if (cSkip == iTIM.Image_w / 2)
                                {
                                    fs_bmp.Position = fs_bmp.Position + skip;
                                    cSkip = 0;
                                }
                                // One 16-bit read takes two 8-bit pixels, so a row is w / 2 reads.
                                pixel_tmp[i] = br_bmp.ReadUInt16();
                                cSkip++;
                            }
                            else
                            {
                                if (TIMdata.PMODE == 2)
                                {
                                    if (cSkip == iTIM.Image_w)
                                    {
                                        fs_bmp.Position = fs_bmp.Position + skip;
                                        cSkip = 0;
                                    }
                                    pixel_tmp[i] = br_bmp.ReadUInt16();
                                    cSkip++;
                                }
                                else
                                {
                                    if (TIMdata.PMODE == 3)
                                    {
                                        if (cSkip == iTIM.Image_w)
                                        {
                                            fs_bmp.Position = fs_bmp.Position + skip;
                                            cSkip = 0;
                                        }
                                        // The BMP stores B, G, R; putting them in rgb[2], rgb[1],
                                        // rgb[0] makes the int R | G<<8 | B<<16.
                                        rgb[2] = br_bmp.ReadByte();
                                        rgb[1] = br_bmp.ReadByte();
                                        rgb[0] = br_bmp.ReadByte();
                                        pixel_tmp[i] = BitConverter.ToInt32(rgb, 0);
                                        cSkip++;
                                    }
                                }
                            }
                        }
                    }

                    br_bmp.Close();
                    fs_bmp.Close();

                    // BMP rows run bottom-up. cSkip starts at the last pixel index; each file row
                    // fills indices cSkip - (w-1) to cSkip, then cSkip drops by w, so pix ends up
                    // top row first. E.g. w = 4, h = 2: the first file row goes to indices 4-7,
                    // the second to 0-3.
                    cSkip = iTIM.Image_w * iTIM.Image_h - 1;

                    if (TIMdata.PMODE == 0)
                    {
                        for (j = 0; j < iTIM.Image_h; j++)
                        {
                            for (i = iTIM.Image_w - 1; i > 0; i--)
                            {
                                // The high nibble is the left pixel, the low nibble the right one.
                                iTIM.pix[cSkip - i] = pixel_tmp[skipCount] >> 4; //pixel 1
                                i--;
                                iTIM.pix[cSkip - i] = pixel_tmp[skipCount] & 0x0F; //pixel 2
                                skipCount++;
                            }
                            cSkip = cSkip - iTIM.Image_w;
                        }
                    }
                    else
                    {
                        if (TIMdata.PMODE == 1)
                        {
                            for (j = 0; j < iTIM.Image_h; j++)
                            {
                                for (i = iTIM.Image_w - 1; i > 0; i--)
                                {
                                    // The 16-bit read put the file's first pixel in the low byte,
                                    // yet that byte lands in the right-hand slot and the second
                                    // pixel in the left one; the 8-bit packing below swaps them
                                    // back, so the TIM keeps the BMP's byte order.
                                    iTIM.pix[cSkip - i] = pixel_tmp[skipCount] >> 8; //pixel 1
                                    i--;
                                    iTIM.pix[cSkip - i] = pixel_tmp[skipCount] & 0xff; //pixel 2
                                    skipCount++;
                                }
                                cSkip = cSkip - iTIM.Image_w;
                            }
                        }
                        else
                        {
                            if (TIMdata.PMODE == 2)
                            {
                                for (j = 0; j < iTIM.Image_h; j++)
                                {
                                    for (i = iTIM.Image_w - 1; i > -1; i--)
                                    {

                                        // maskData is in the same file order as pixel_tmp, so
                                        // skipCount indexes both; a 1 sets bit 15 of that pixel.
                                        if (maskData[skipCount] == 1 && checkBox7.Checked == true)
                                        {
                                            pixel_tmp[skipCount] = pixel_tmp[skipCount] | 0x8000;
                                        }
                                        //clut_col_tmp= A, BBBBB, GGGGG, RRRRR
                                        iTIM.pix[cSkip - i] = pixel_tmp[skipCount];
                                        skipCount++;
                                    }
                                    cSkip = cSkip - iTIM.Image_w;
                                }
                            }
                            else
                            {
                                if (TIMdata.PMODE == 3)
                                {
                                    for (j = 0; j < iTIM.Image_h; j++)
                                    {
                                        for (i = iTIM.Image_w - 1; i > -1; i--)
                                        {
                                            iTIM.pix[cSkip - i] = pixel_tmp[skipCount];
                                            skipCount++;
                                        }
                                        cSkip = cSkip - iTIM.Image_w;
                                    }
                                }
                            }
                        }
                    }
                    // TIM header: the ID word 0x10, then the flag word with CF in bit 3 and the
                    // mode in bits 0-2, e.g. 0x08 for a 4-bit image with CLUT.
                    tmp = 0x00000010;
                    bw.Write(tmp);
                    tmp = (TIMdata.CF << 3) | (TIMdata.PMODE);
                    bw.Write(tmp);

                    if (TIMdata.CF == 1)
                    {
                        if (TIMdata.PMODE == 0)
                        {
                            // CLUT block length 0x2C = 12 header bytes + 16 entries × 2 bytes.
                            tmp = 0x0000002c;
                            bw.Write(tmp);
                            // CLUT x, y, width and height are the info file's first four ints,
                            // written here as 16-bit values.
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            for (i = 0; i < 16; i++)
                            {
                                // Entry word: STP in bit 15, then B, G and R in 5-bit fields from
                                // bit 10 down to bit 0.
                                tmp = TIMdata.CLUT_data[0, i].STP << 5 | TIMdata.CLUT_data[0, i].B;
                                tmp = tmp << 5 | TIMdata.CLUT_data[0, i].G;
                                tmp = tmp << 5 | TIMdata.CLUT_data[0, i].R;
                                clut_col_tmp = (ushort)tmp;
                                bw.Write(clut_col_tmp);
                            }

                            // Image block length: two 4-bit pixels per byte plus 12 header bytes,
                            // e.g. a 16 × 16 image gives 128 + 12 = 140.
                            tmp = ((iTIM.pix.Length) / 2) + 12;
                            bw.Write(tmp);
                            // The last two info ints are the image x and y.
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            // Width in 16-bit units of four 4-bit pixels each, so 16 pixels give
                            // 4.
                            clut_col_tmp = (ushort)(iTIM.Image_w / 4);
                            bw.Write(clut_col_tmp);
                            clut_col_tmp = (ushort)(iTIM.Image_h);
                            bw.Write(clut_col_tmp);

                            count = (iTIM.Image_w / 4) * iTIM.Image_h;
                            i = 0;
                            cSkip = 0;
                            // Packs four indices per word with the leftmost pixel in the lowest
                            // nibble.
                            for (i = 0; i < count; i++)
                            {
                                tmp = iTIM.pix[cSkip];
                                cSkip++;
                                tmp = tmp | (iTIM.pix[cSkip] << 4);
                                cSkip++;
                                tmp = tmp | (iTIM.pix[cSkip] << 8);
                                cSkip++;
                                tmp = tmp | (iTIM.pix[cSkip] << 12);
                                cSkip++;
                                clut_col_tmp = (ushort)tmp;
                                bw.Write(clut_col_tmp);
                            }
                        }
                        if (TIMdata.PMODE == 1)
                        {
                            // 0x20C = 12 + 256 entries × 2 bytes.
                            tmp = 0x0000020C;
                            bw.Write(tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            for (i = 0; i < 256; i++)
                            {
                                tmp = TIMdata.CLUT_data[0, i].STP << 5 | TIMdata.CLUT_data[0, i].B;
                                tmp = tmp << 5 | TIMdata.CLUT_data[0, i].G;
                                tmp = tmp << 5 | TIMdata.CLUT_data[0, i].R;
                                clut_col_tmp = (ushort)tmp;
                                bw.Write(clut_col_tmp);
                            }

                            // One byte per pixel plus the 12 header bytes.
                            tmp = (iTIM.pix.Length) + 12;
                            bw.Write(tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            // Two 8-bit pixels per 16-bit unit.
                            clut_col_tmp = (ushort)(iTIM.Image_w / 2);
                            bw.Write(clut_col_tmp);
                            clut_col_tmp = (ushort)(iTIM.Image_h);
                            bw.Write(clut_col_tmp);

                            count = (iTIM.Image_w / 2) * iTIM.Image_h;
                            i = 0;
                            cSkip = 0;
                            for (i = 0; i < count; i++)
                            {
                                // The left slot, which holds the BMP's second byte (see the
                                // unpacking above), goes to the high byte, so the word's low byte
                                // written first is the BMP's first pixel.
                                tmp = iTIM.pix[cSkip] << 8;
                                cSkip++;
                                tmp = tmp | iTIM.pix[cSkip];
                                cSkip++;
                                clut_col_tmp = (ushort)tmp;
                                bw.Write(clut_col_tmp);
                            }
                        }
                    }
                    else
                    {
                        if (TIMdata.PMODE == 2)
                        {
                            tmp = iTIM.pix.Length * 2 + 12 + 2;
                            bw.Write(tmp);
                            // Only the image x and y are read, matching the two ints tim_to_bmp
                            // and createDummyInfoFile write for direct-colour images.
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            // A 16-bit pixel is one unit, so the width is written unchanged.
                            clut_col_tmp = (ushort)(iTIM.Image_w);
                            bw.Write(clut_col_tmp);
                            clut_col_tmp = (ushort)(iTIM.Image_h);
                            bw.Write(clut_col_tmp);

                            count = (iTIM.Image_w) * iTIM.Image_h;
                            i = 0;
                            cSkip = 0;

                            for (i = 0; i < count; i++)
                            {
                                tmp = iTIM.pix[cSkip];
                                // The three 5-bit fields are split out only for the all-zero black
                                // test below.
                                colorB = (tmp >> 10) & 31;
                                colorG = (tmp >> 5) & 31;
                                colorR = (tmp) & 31;
                                // STP bit: black gets 1 only with "Set black as transparent",
                                // other colours only with "Set all color transparent"; otherwise
                                // it is the mask bit put in bit 15 above, or 0 without a mask, so
                                // the BMP's own bit 15 is dropped when no mask applies.
                                if (colorB == 0 && colorG == 0 && colorR == 0)
                                {
                                    if (checkBox2.Checked == true)
                                    {
                                        //Black
                                        padValue = 1;
                                    }
                                    else
                                    {
                                        if (checkBox7.Checked == true)
                                        {
                                            padValue = (byte)(tmp >> 15);
                                        }
                                        else
                                        {
                                            padValue = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    if (checkBox3.Checked == true)
                                    {
                                        //no black, add alpha bit
                                        padValue = 1;
                                    }
                                    else
                                    {
                                        if (checkBox7.Checked == true)
                                        {
                                            padValue = (byte)(tmp >> 15);
                                        }
                                        else
                                        {
                                            padValue = 0;
                                        }
                                    }
                                }
                                // Shifted by 5 here and by 10 more in the next line, the flag ends
                                // at bit 15. That line also trades the fields at bits 0-4 and
                                // 10-14 and keeps bits 5-9, e.g. 0x7C00 becomes 0x001F.
                                padValue = (byte)(padValue << 5);
                                //BBBBBGGGGGRRRRR
                                tmp = (((padValue | (tmp & 31)) << 5 | (tmp >> 5 & 31)) << 5) | (tmp >> 10 & 31);

                                cSkip++;
                                clut_col_tmp = (ushort)tmp;
                                bw.Write(clut_col_tmp);
                            }
                            padValue = 0;
                            // Zero bytes pad the file to a multiple of 8; e.g. at position 26, 6
                            // bytes are added.
                            tmp = int.Parse(fs_tim.Position.ToString());
                            if (tmp % 8 != 0)
                            {
                                tmp = 8 - (tmp % 8);
                                for (; tmp > 0; tmp--)
                                {
                                    bw.Write(padValue);
                                }
                            }
                        }
                        if (TIMdata.PMODE == 3)
                        {
                            tmp = iTIM.pix.Length * 3 + 12 + 2;
                            bw.Write(tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);
                            tmp = br_info.ReadInt32();
                            clut_col_tmp = (ushort)tmp;
                            bw.Write(clut_col_tmp);

                            // 24-bit width in 16-bit units: two pixels fill three units, so 20
                            // pixels give 30.
                            clut_col_tmp = (ushort)((iTIM.Image_w / 2) * 3);
                            bw.Write(clut_col_tmp);
                            clut_col_tmp = (ushort)(iTIM.Image_h);
                            bw.Write(clut_col_tmp);

                            count = (iTIM.Image_w) * iTIM.Image_h;
                            i = 0;
                            cSkip = 0;
                            for (i = 0; i < count; i++)
                            {
                                // pix holds R in its low byte, so writing bytes 0-2 gives R, G, B,
                                // the reverse of the BMP's B, G, R.
                                rgb = BitConverter.GetBytes(iTIM.pix[cSkip]);
                                cSkip++;
                                bw.Write(rgb[0]);
                                bw.Write(rgb[1]);
                                bw.Write(rgb[2]);
                            }
                            padValue = 0;
                            tmp = int.Parse(fs_tim.Position.ToString());
                            if (tmp % 8 != 0)
                            {
                                tmp = 8 - (tmp % 8);
                                for (; tmp > 0; tmp--)
                                {
                                    bw.Write(padValue);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // button2_Click reports 1001 as a BMP error.
                    bit = 1001;
                }

                // Also closes the BMP on the 1001 path, where it is still open at this point.
                if (br_bmp != null)
                {
                    br_bmp.Close();
                }
                if (fs_bmp != null)
                {
                    fs_bmp.Close();
                }

                bw.Close();
                fs_tim.Close();
                br_info.Close();
                fs_info.Close();
                return bit;
            }
            catch (Exception ex)
            {
                // The files opened so far are released, so a later try can open them again.
                if (fs_bmp != null)
                {
                    fs_bmp.Close();
                }
                if (fs_tim != null)
                {
                    fs_tim.Close();
                }
                if (fs_info != null)
                {
                    fs_info.Close();
                }
                System.Windows.Forms.MessageBox.Show("An error occured during this operation:\n"+ex.Message, "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                // The same code the width checks return.
                return 1002;
            }
        }

        /// <summary>
        /// Replaces the single CLUT of a freshly written TIM with the whole CLUT block of an
        /// original TIM, keeping the new file's ID, flags and image block. Both files must have a
        /// CLUT block right after the 8-byte header. The result goes to newTim + "tmp" and then
        /// replaces newTim.
        /// </summary>
        public void addAllCluts(string newTim, string oldTim)
        {
            FileStream fs_new = new FileStream(newTim, FileMode.Open);
            FileStream fs_old = new FileStream(oldTim, FileMode.Open);

            BinaryReader br_new = new BinaryReader(fs_new);
            BinaryReader br_old = new BinaryReader(fs_old);

            // The temporary name has no dot: "face.tim" gets "face.timtmp".
            if (System.IO.File.Exists(newTim+"tmp") == true)
            {
                System.IO.File.Delete(newTim+"tmp");
            }

            FileStream fs_tmp = new FileStream(newTim + "tmp", FileMode.CreateNew);
            BinaryWriter bw_tmp = new BinaryWriter(fs_tmp);

            //HEADER
            bw_tmp.Write(br_new.ReadBytes(8));
            //OLD CLUTS
            fs_old.Position = 8;
            // The block length counts its own 4 bytes and the 8 bytes of x, y, width and height,
            // so rewinding to 8 and reading dataLen bytes copies the whole block.
            int dataLen = br_old.ReadInt32();
            fs_old.Position = 8;
            bw_tmp.Write(br_old.ReadBytes(dataLen));
            br_old.Close();
            fs_old.Close();

            //SKIP PRIMARY CLUT
            dataLen = br_new.ReadInt32();
            // Jumps over the rest of the new CLUT block, reads the image block length, then steps
            // back 4 so the copy below includes that length word.
            fs_new.Position = fs_new.Position + (dataLen - 4);
            dataLen = br_new.ReadInt32();
            fs_new.Position = fs_new.Position - 4;

            //my image
            bw_tmp.Write(br_new.ReadBytes(dataLen));

            bw_tmp.Close();
            fs_tmp.Close();

            br_new.Close();
            fs_new.Close();

            System.IO.File.Delete(newTim);
            System.IO.File.Move(newTim + "tmp", newTim);
        }

        /// <summary>
        /// Merges the block TIMs written by bmpStoTim (timBase_block0.tim, _block1.tim, ...) into
        /// one TIM: header and CLUT block from block 0, then the CLUT entries of every later block,
        /// then block 0's image. Only block 0's pixels are kept, and each block file is deleted
        /// once used.
        /// </summary>
        public void combineTims(string timBase, int numBlock)
        {
            string imageTim;
            imageTim = timBase + ".tim";
            // An existing timBase.tim is kept and the output becomes timBase_new.tim, which
            // replaces an older _new file.
            if (System.IO.File.Exists(imageTim) == true)
            {
                imageTim = timBase + "_new.tim";
                if (System.IO.File.Exists(imageTim) == true)
                {
                    System.IO.File.Delete(imageTim);
                }
            }
            //single block
            if (numBlock == 1)
            {
                System.IO.File.Move(timBase + "_block0.tim", imageTim);
            }
            else
            {
                FileStream fs_output = new FileStream(imageTim, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs_output);

                FileStream fs_input = new FileStream(timBase + "_block0.tim", FileMode.Open);
                BinaryReader br_tmp = new BinaryReader(fs_input);

                int dataLen, pcl;

                //open first tim
                fs_input.Position = 0x8;
                // After the length read the stream is at 0x0C, so adding dataLen - 4 reaches 8 +
                // dataLen, the image block. For two images the CLUT length is 0x4C, giving offset
                // 84.
                dataLen = br_tmp.ReadInt32();
                fs_input.Position = fs_input.Position + dataLen - 4;
                // dataLen now counts only the CLUT entries: 76 - 12 = 64 bytes for two 16-entry
                // CLUTs.
                dataLen = dataLen - 12;

                // pcl is the length of header plus CLUT block, copied verbatim below.
                pcl = int.Parse(fs_input.Position.ToString());

                // The whole image block, its header included, is kept until the end.
                int imageBlockLen = br_tmp.ReadInt32();
                fs_input.Position = fs_input.Position - 0x4;
                byte[] imageBlock = br_tmp.ReadBytes(imageBlockLen);
                fs_input.Position = 0;
                bw.Write(br_tmp.ReadBytes(pcl));
                br_tmp.Close();
                fs_input.Close();

                System.IO.File.Delete(timBase + "_block0.tim");

                for (int i = 1; i < numBlock; i++)
                {
                    fs_input = new FileStream(timBase + "_block" + i.ToString() + ".tim", FileMode.Open);
                    br_tmp = new BinaryReader(fs_input);
                    // 0x14 = 8-byte header + 12 bytes of CLUT header, the first entry of this
                    // block's CLUTs.
                    fs_input.Position = 0x14;
                    bw.Write(br_tmp.ReadBytes(dataLen));
                    br_tmp.Close();
                    fs_input.Close();

                    System.IO.File.Delete(timBase + "_block" + i.ToString() + ".tim");
                }

                bw.Write(imageBlock);

                // New CLUT block length: all entries plus the 12 header bytes, e.g. 64 × 2 + 12 =
                // 140 for two blocks, written over block 0's value at 0x08.
                int pl = (dataLen * numBlock) + 12;
                fs_output.Position = 0x8;
                bw.Write(pl);

                bw.Close();
                fs_input.Close();
            }
        }

        /// <summary>
        /// Rewrites an indexed BMP so its pixels start at 0x76 (14 + 40 + 64) for 4-bit, or at
        /// 0x436 (14 + 40 + 1024) for 8-bit. Zero entries are inserted after the existing palette
        /// and the offset at 0x0A is patched. A file already at that offset is copied unchanged,
        /// and the original is then replaced.
        /// </summary>
        public void bmpClutFixer(string bmpFile)
        {
            FileStream fs_bmp = new FileStream(bmpFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);
            if (System.IO.File.Exists(bmpFile + ".tmp") == true)
            {
                System.IO.File.Delete(bmpFile + ".tmp");
            }


            FileStream fs_tmp = null;
            BinaryWriter bw_tmp = null;
            fs_bmp.Position = 0x0A;
            // bt1 is the current pixel-data offset.
            int bt1 = br_bmp.ReadInt32();
            int bt2 = 0x76; // (4bit)
            int vl = 0;
            int dwt = 0;

            fs_bmp.Position = 0x1c;
            // Low byte of the bit count: 8 selects the 0x436 target, anything else keeps 0x76.
            byte hdr2 = br_bmp.ReadByte();
            if (hdr2 == 0x08)
            {
                bt2 = 0x436; //(8bit)
            }
            // Only depths under 16 are rewritten; bmpBit calls this for 4 and 8 bits alone.
            if (hdr2 < 16)
            {
                fs_tmp = new FileStream(bmpFile + ".tmp", FileMode.CreateNew);
                bw_tmp = new BinaryWriter(fs_tmp);
                fs_bmp.Position = 0;
                // Copies the headers and the palette already present, everything before the
                // pixels.
                bw_tmp.Write(br_bmp.ReadBytes(bt1));

                // Zero entries fill the gap: a 4-bit BMP with 2 palette entries has bt1 = 62, so
                // (118 - 62) / 4 = 14 entries are added.
                dwt = (bt2 - bt1) / 4;
                for (int i = 0; i < dwt; i++)
                {
                    bw_tmp.Write(vl);
                }

                // The rest of the file, from the first pixel byte on, is copied unchanged.
                dwt = int.Parse((fs_bmp.Length - fs_bmp.Position).ToString());
                bw_tmp.Write(br_bmp.ReadBytes(dwt));
                // Patches the pixel offset in the copy to the new value.
                fs_tmp.Position = 0x0a;
                bw_tmp.Write(bt2);

                bw_tmp.Close();
                fs_tmp.Close();
            }
            br_bmp.Close();
            fs_bmp.Close();

            System.IO.File.Delete(bmpFile);
            System.IO.File.Move(bmpFile + ".tmp", bmpFile);
        }

        /// <summary>
        /// Returns the BMP's bit count from 0x1C and stores its width and height in the static
        /// bmpWlen and bmpHlen, which checkMaskFileWH compares against. As a side effect a 4- or
        /// 8-bit file is rewritten in place by bmpClutFixer, so later readers find a full 16- or
        /// 256-entry palette right before the pixels.
        /// </summary>
        public int bmpBit(string bmpFile)
        {
            int bit = 0;
            FileStream fs_bmp = new FileStream(bmpFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);

            fs_bmp.Position = 0x12;
            bmpWlen = br_bmp.ReadInt32();
            bmpHlen = br_bmp.ReadInt32();

            fs_bmp.Position = 0x1c;
            bit = br_bmp.ReadInt16();

            br_bmp.Close();
            fs_bmp.Close();

            if (bit == 4 || bit == 8)
            {
                bmpClutFixer(bmpFile);
            }

            return bit;
        }

        /// <summary>
        /// Returns 1 only when the mask has the size bmpBit last stored and a bit count of 16, else
        /// 0, so bmpBit must have read the image first.
        /// </summary>
        public int checkMaskFileWH(string maskFile)
        {
            int ret = 0;

            FileStream fs_bmp = new FileStream(maskFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);

            fs_bmp.Position = 0x12;

            int bmpW = br_bmp.ReadInt32();
            int bmpH = br_bmp.ReadInt32();

            if (bmpW == bmpWlen && bmpH == bmpHlen)
            {
                // After width and height the stream is at 0x1A; skipping the plane count reaches
                // the bit count at 0x1C.
                fs_bmp.Position = fs_bmp.Position + 2;
                if (br_bmp.ReadInt16() == 16)
                {
                    ret = 1;
                }
            }

            br_bmp.Close();
            fs_bmp.Close();

            return ret;
        }

        /// <summary>
        /// BMP-to-TIM conversion. Without "Multi image" one BMP goes through bmp_to_tim, optionally
        /// with a mask (16-bit only) or followed by addAllCluts (4/8-bit). With it, several 4-bit
        /// two-colour BMPs are grouped into blocks for bmpStoTim and merged by combineTims.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog ip = new OpenFileDialog();
            OpenFileDialog maskIput = new OpenFileDialog();

            int ret = 0;
            int bit = 0;
            // error: 0 none, 1 a mask was asked for a non-16-bit image, 2 the mask size or depth
            // does not match; both are reported after the branches.
            int error = 0;

            if (checkBox6.Checked == false)
            //single image or multi clut
            {
                ip.Multiselect = false;
                ip.Filter = "Bmp File|*.bmp";
                if (ip.ShowDialog() == DialogResult.OK)
                {

                    // bmpBit runs first because it rewrites indexed BMPs and stores the size
                    // checkMaskFileWH needs.
                    bit = bmpBit(ip.FileName);
                    //Set path
                    string tmpStr = "";
                    //write info files on different path
                    if (ip.FileName.LastIndexOf("_") != -1)
                    {
                        // A name with an underscore, such as "dir\face_1.bmp" from a multi-CLUT
                        // export, maps to base "dir\face" when "dir\face_data\" exists; otherwise
                        // only the extension is removed.
                        tmpStr = ip.FileName.Substring(0, ip.FileName.LastIndexOf("_"));

                        if (System.IO.Directory.Exists(tmpStr + "_data\\") == false)
                        {
                            tmpStr = ip.FileName.Substring(0, ip.FileName.LastIndexOf("."));
                        }
                    }
                    else
                    {
                        tmpStr = ip.FileName.Substring(0, ip.FileName.LastIndexOf("."));
                    }
                    // timInfo is "<base>_data\<name>", e.g. "dir\face_data\face", the prefix
                    // tim_to_bmp used for _info.bin and .pal.
                    string timInfo = tmpStr + "_data\\" + tmpStr.Substring(tmpStr.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                    string paletteFile = timInfo + ".pal";
                    string imgFile = tmpStr;

                    // The chosen mask path is carried in paletteFile, which bmp_to_tim passes on
                    // to readMaskFile for 16-bit images.
                    if (checkBox7.Checked == true)
                    //Mask check
                    {
                        if (bit == 16)
                        {
                            maskIput.Filter = "Mask image|*.bmp";
                            if (maskIput.ShowDialog() == DialogResult.OK)
                            {
                                paletteFile = maskIput.FileName;
                                if (checkMaskFileWH(paletteFile) == 0)
                                {
                                    error = 2;
                                }
                            }
                            else
                            {
                                // An empty path makes readMaskFile return null, so bmp_to_tim
                                // warns and converts without a mask.
                                paletteFile = "";
                            }
                        }
                        else
                        {
                            error = 1;
                        }
                    }

                    if (error == 0)
                    {
                        // An existing TIM is kept and the output becomes "<base>_new.tim".
                        if (System.IO.File.Exists(imgFile + ".tim") == true)
                        {
                            imgFile = imgFile + "_new.tim";
                        }
                        else
                        {
                            imgFile = imgFile + ".tim";
                        }
                        ret = bmp_to_tim(ip.FileName, imgFile, timInfo + "_info.bin", paletteFile, bit);
                        // ret below 2 means a 4- or 8-bit TIM was written, the only modes whose
                        // CLUT can be replaced from the original.
                        if (checkBox5.Checked == true && ret < 2)
                        {
                            maskIput.Filter = "Original Tim File|*.tim";
                            if (maskIput.ShowDialog() == DialogResult.OK)
                            {
                                addAllCluts(imgFile, maskIput.FileName);
                                System.Windows.Forms.MessageBox.Show("New " + bit.ToString() + "-bit Tim file has been created!\nAll cluts have been added!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("New " + bit.ToString() + "-bit Tim file has been created!\nAll cluts have not been added!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            }
                        }
                        else
                        {
                            if (ret == 1000)
                            {
                                System.Windows.Forms.MessageBox.Show("Info file error!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            }
                            else
                            {
                                if (ret == 1001)
                                {
                                    System.Windows.Forms.MessageBox.Show("Bmp file error!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }
                                else
                                {
                                    if (ret == 1002)
                                    {
                                        System.Windows.Forms.MessageBox.Show("Bmp file error!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                    }
                                    else
                                    {
                                        // ret 0-3 is the pixel mode of a written file; the error
                                        // codes were handled above.
                                        if (ret < 4)
                                        {
                                            System.Windows.Forms.MessageBox.Show("New Tim file has been created!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            //multi image
            {
                ip.Filter = "Bmp File|*.bmp";
                ip.Multiselect = true;
                if (ip.ShowDialog() == DialogResult.OK)
                {
                    // Sorted as strings, so "face_10" comes before "face_2"; images are grouped in
                    // this order.
                    string[] fileNames = ip.FileNames;
                    Array.Sort(fileNames);
                    string info_path = "";
                    // Base, info file and output names all come from the first file's name up to
                    // its last underscore: "dir\face_0.bmp" gives base "dir\face" and info
                    // "dir\face_data\face_info.bin".
                    string info_name = fileNames[0].Substring(0, fileNames[0].LastIndexOf("_"));
                    info_name = info_name.Substring(info_name.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string info_file = fileNames[0].Substring(0, fileNames[0].LastIndexOf("_")) + "_data\\" + info_name;
                    string info_output = info_file + "_info.bin";
                    string tim_base = fileNames[0].Substring(0, fileNames[0].LastIndexOf("_"));
                    int numImages = fileNames.Length;
                    // Number of images merged per block, 2 to 4 from comboBox2.
                    int numClut = int.Parse(comboBox2.SelectedItem.ToString());
                    int numBlock = 0;

                    int num = 0, n = 0;

                    //Check bit
                    for (n = 0; n < numImages; n++)
                    {
                        // Each file is checked, and re-laid out by bmpBit, until one is not 4-bit;
                        // n reaching numImages means all are.
                        bit = bmpBit(fileNames[n]);
                        if (bit != 4)
                        {
                            break;
                        }
                    }

                    if (n == numImages)//images are all 4bit
                    {
                        // The files must split evenly: 4 files with 2 per block give 2 blocks, 5
                        // files are refused.
                        if (numImages % numClut == 0)
                        {
                            numBlock = numImages / numClut;

                            string[] pathFiles = new string[numClut];

                            // At most 16 files are accepted.
                            if (fileNames.Length < 17)
                            {
                                for (n = 0; n < numBlock; n++)
                                {
                                    for (int i = 0; i < numClut; i++)
                                    {
                                        // num runs across blocks, so each block takes the next
                                        // numClut files in sorted order.
                                        pathFiles[i] = fileNames[num];
                                        num++;
                                    }

                                    // A block's palette is named after its first file's suffix:
                                    // "dir\face_2.bmp" gives "dir\face_data\face_2.pal", which
                                    // bmpStoTim creates from that file if missing.
                                    info_path = pathFiles[0].Substring(0, pathFiles[0].LastIndexOf("."));
                                    info_path = info_path.Substring(info_path.LastIndexOf("_"));
                                    info_path = info_file + info_path + ".pal";

                                    // Each block goes to "<base>_blockN.tim", the names
                                    // combineTims reads back.
                                    ret = bmpStoTim(pathFiles, info_path, info_output, tim_base + "_block" + n.ToString() + ".tim");
                                    // bmpStoTim returns 0 when it wrote no block; the loop then
                                    // stops and nothing is combined.
                                    if (ret == 0)
                                    {
                                        break;
                                    }
                                }
                                // ret is 1 only when every block was written.
                                if (ret == 1)
                                {
                                    combineTims(tim_base, numBlock);
                                    System.Windows.Forms.MessageBox.Show("New " + bit.ToString() + "-bit Multi-Clut-Tim file has been created!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Choose a maximum of 16 images!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Incorrect number of images or\nincorrect value of different images!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("The selected images are not 4bit!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
            }
            // Both error codes are set only in the single-image path.
            if (error == 1)
            {
                System.Windows.Forms.MessageBox.Show("No 16bit image!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            if (error == 2)
            {
                System.Windows.Forms.MessageBox.Show("Mask file error!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Writes a 16-colour CLRX text palette from a 4-bit BMP, in the form readPaletteData and
        /// bmpStoTim parse. CreateNew throws if paletteFile already exists, so bmpStoTim calls this
        /// only for a missing file.
        /// </summary>
        public void writePaletteFromFile4bit(string bmpFile, string paletteFile)
        {
            FileStream fs_palette = new FileStream(paletteFile, FileMode.CreateNew);
            StreamWriter sw = new StreamWriter(fs_palette);

            FileStream fs_bmp = new FileStream(bmpFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);
            int paletteStart = 0;

            paletteARGB[] palette = new paletteARGB[16];
            fs_bmp.Position = 0x0A;
            // The palette is taken as the 64 bytes ending at the pixel offset, which bmpClutFixer
            // guarantees for files that passed through bmpBit.
            paletteStart = br_bmp.ReadInt32() - 64;
            fs_bmp.Position = paletteStart;

            for (int i = 0; i < 16; i++)
            {
                // BMP entries are B, G, R, reserved; a reserved byte above 1 becomes the flag 1,
                // so 255 maps to 1.
                palette[i].B = br_bmp.ReadByte();
                palette[i].G = br_bmp.ReadByte();
                palette[i].R = br_bmp.ReadByte();
                palette[i].A = br_bmp.ReadByte();
                if (palette[i].A > 1)
                {
                    palette[i].A = 1;
                }
            }
            br_bmp.Close();
            fs_bmp.Close();

            int color = 0;
            // Header "CLRX 8 16", then 4 lines of 4 "0xAABBGGRR" tokens, each followed by a space.
            sw.WriteLine("CLRX 8 16");
            for (int i = 0; i < 4; i++)
            {
                sw.Write(dataToPalette(palette[color].A, palette[color].R, palette[color].G, palette[color].B) + " ");
                color = color + 1;
                sw.Write(dataToPalette(palette[color].A, palette[color].R, palette[color].G, palette[color].B) + " ");
                color = color + 1;
                sw.Write(dataToPalette(palette[color].A, palette[color].R, palette[color].G, palette[color].B) + " ");
                color = color + 1;
                sw.WriteLine(dataToPalette(palette[color].A, palette[color].R, palette[color].G, palette[color].B) + " ");
                color = color + 1;
            }
            sw.Close();
            fs_palette.Close();
        }

        /// <summary>
        /// Builds one block TIM at timFile from 2-4 two-colour 4-bit BMPs. The two colours are the
        /// palette's first entry and the first entry that differs from it in A, R, G or B. A
        /// missing palette file is first created from the first image. Returns 1 when the block is
        /// written, and 0 after an exception or the palette and image-count error messages.
        /// </summary>
        public int bmpStoTim(string[] bmpImage, string paletteFile, string infoFile, string timFile)
        {
            FileStream fs_clr = null;
            BinaryReader br_clr = null;
            StreamReader sr = null;
            int[] paletteBase = new int[4];
            int[] palette = new int[4];
            long pos = 0;
            int nImg = bmpImage.Length;

            int colorCount;
            int i;

            int R, G, B, A;

            try
            {
                // The palette's folder is created first, since FileMode.CreateNew cannot make a
                // file in a folder that does not exist.
                if (System.IO.File.Exists(paletteFile) == false)
                {
                    if (Directory.Exists(paletteFile.Substring(0, paletteFile.LastIndexOf("\\")) + "\\") != true)
                    {
                        Directory.CreateDirectory(paletteFile.Substring(0, paletteFile.LastIndexOf("\\")) + "\\");

                    }
                    writePaletteFromFile4bit(bmpImage[0], paletteFile);
                }

                fs_clr = new FileStream(paletteFile, FileMode.Open);
                br_clr = new BinaryReader(fs_clr);

                string str;
                //palette type?
                str = new string(br_clr.ReadChars(4));
                // Text palettes start with "CLRX"; anything else is read as the binary layout at
                // 0x18.
                if (str.ToLower().Equals("clrx"))
                {
                    br_clr.Close();
                    fs_clr.Close();
                    fs_clr = new FileStream(paletteFile, FileMode.Open);
                    sr = new StreamReader(fs_clr);
                    str = sr.ReadLine();
                    // colorCount becomes the number of palette lines, 4 for 16 colours; i then
                    // counts lines, not colours.
                    colorCount = int.Parse(str.Substring(str.LastIndexOf(" ")));
                    colorCount = colorCount / 4;

                    str = sr.ReadLine();
                    string[] color = str.Split(' ');
                    //color 1
                    str = color[0].Substring(2, 2);
                    // The first token of the first line is the base colour, kept as A, R, G, B in
                    // paletteBase[0..3].
                    if (Convert.ToInt32(str, 16) == 255)
                    {
                        paletteBase[0] = 1;
                    }
                    else
                    {
                        paletteBase[0] = 0;
                    }
                    str = color[0].Substring(4, 2);
                    paletteBase[3] = Convert.ToInt32(str, 16);
                    str = color[0].Substring(6, 2);
                    paletteBase[2] = Convert.ToInt32(str, 16);
                    str = color[0].Substring(8, 2);
                    paletteBase[1] = Convert.ToInt32(str, 16);

                    // The reader has buffered the file, so it is rewound with the stream and the
                    // header line is skipped again.
                    fs_clr.Position = pos;
                    sr.DiscardBufferedData();
                    sr.ReadLine();
                    i = 0;
                    while (i < colorCount)
                    {
                        str = sr.ReadLine();
                        color = str.Split(' ');
                        //color 1
                        str = color[0].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            A = 1;
                        }
                        else
                        {
                            A = 0;
                        }
                        str = color[0].Substring(4, 2);
                        B = Convert.ToInt32(str, 16);
                        str = color[0].Substring(6, 2);
                        G = Convert.ToInt32(str, 16);
                        str = color[0].Substring(8, 2);
                        R = Convert.ToInt32(str, 16);
                        // The first colour differing from the base in any field becomes the second
                        // colour and ends the search with i below colorCount; if every entry
                        // equals the base, i reaches colorCount and "Palette error!" follows.
                        if (paletteBase[0] != A || paletteBase[1] != R || paletteBase[2] != G || paletteBase[3] != B)
                        {
                            palette[0] = A; palette[1] = R; palette[2] = G; palette[3] = B;
                            break;
                        }

                        //color 2
                        str = color[1].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            A = 1;
                        }
                        else
                        {
                            A = 0;
                        }
                        str = color[1].Substring(4, 2);
                        B = Convert.ToInt32(str, 16);
                        str = color[1].Substring(6, 2);
                        G = Convert.ToInt32(str, 16);
                        str = color[1].Substring(8, 2);
                        R = Convert.ToInt32(str, 16);
                        if (paletteBase[0] != A || paletteBase[1] != R || paletteBase[2] != G || paletteBase[3] != B)
                        {
                            palette[0] = A; palette[1] = R; palette[2] = G; palette[3] = B;
                            break;
                        }

                        //color 3
                        str = color[2].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            A = 1;
                        }
                        else
                        {
                            A = 0;
                        }
                        str = color[2].Substring(4, 2);
                        B = Convert.ToInt32(str, 16);
                        str = color[2].Substring(6, 2);
                        G = Convert.ToInt32(str, 16);
                        str = color[2].Substring(8, 2);
                        R = Convert.ToInt32(str, 16);
                        if (paletteBase[0] != A || paletteBase[1] != R || paletteBase[2] != G || paletteBase[3] != B)
                        {
                            palette[0] = A; palette[1] = R; palette[2] = G; palette[3] = B;
                            break;
                        }

                        //color 4
                        str = color[3].Substring(2, 2);
                        if (Convert.ToInt32(str, 16) == 255)
                        {
                            A = 1;
                        }
                        else
                        {
                            A = 0;
                        }
                        str = color[3].Substring(4, 2);
                        B = Convert.ToInt32(str, 16);
                        str = color[3].Substring(6, 2);
                        G = Convert.ToInt32(str, 16);
                        str = color[3].Substring(8, 2);
                        R = Convert.ToInt32(str, 16);
                        if (paletteBase[0] != A || paletteBase[1] != R || paletteBase[2] != G || paletteBase[3] != B)
                        {
                            palette[0] = A; palette[1] = R; palette[2] = G; palette[3] = B;
                            break;
                        }
                        i++;
                    }
                    sr.Close();
                }
                else
                {
                    // Binary palette: 16 entries of R, G, B and flag after the 24-byte header; i
                    // counts entries from 1 because entry 0 is the base.
                    colorCount = 16;

                    fs_clr.Position = 0x18;
                    paletteBase[1] = br_clr.ReadByte();
                    paletteBase[2] = br_clr.ReadByte();
                    paletteBase[3] = br_clr.ReadByte();
                    paletteBase[0] = br_clr.ReadByte();
                    if (paletteBase[0] == 255)
                    {
                        paletteBase[0] = 1;
                    }
                    else
                    {
                        paletteBase[0] = 0;
                    }
                    i = 1;
                    while (i < colorCount)
                    {
                        R = br_clr.ReadByte();
                        G = br_clr.ReadByte();
                        B = br_clr.ReadByte();
                        A = br_clr.ReadByte();
                        if (A == 255)
                        {
                            A = 1;
                        }
                        else
                        {
                            A = 0;
                        }
                        if (paletteBase[0] != A || paletteBase[1] != R || paletteBase[2] != G || paletteBase[3] != B)
                        {
                            palette[0] = A; palette[1] = R; palette[2] = G; palette[3] = B;
                            break;
                        }
                        i++;
                    }
                }
                br_clr.Close();
                fs_clr.Close();
                // i < colorCount means a second colour was found.
                if (i < colorCount)
                {
                    // The block's image count picks the combiner; the two colours go on unchanged
                    // as color1 and color2.
                    switch (nImg)
                    {
                        case 2:
                            combine2Image(bmpImage[0], bmpImage[1], infoFile, timFile, paletteBase, palette);
                            break;
                        case 3:
                            combine3Image(bmpImage[0], bmpImage[1], bmpImage[2], infoFile, timFile, paletteBase, palette);
                            break;
                        case 4:
                            combine4Image(bmpImage[0], bmpImage[1], bmpImage[2], bmpImage[3], infoFile, timFile, paletteBase, palette);
                            break;
                        default:
                            System.Windows.Forms.MessageBox.Show("Num image error!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            return 0;
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Palette error!", "Tim tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                if (fs_clr != null)
                {
                    fs_clr.Close();
                }
                System.Windows.Forms.MessageBox.Show("An error occured during this operation:\n"+ex.Message, "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return 0;
            }
        }

        /// <summary>
        /// Builds one CLUT per image so that CLUT k shows image k alone. The combined index puts
        /// image 1's bit highest, so with n images CLUT k gives color2 where bit n-1-k is set and
        /// color1 elsewhere; entries past 2^n keep their default zero fields. For two images: CLUT
        /// 0 = c1, c1, c2, c2 and CLUT 1 = c1, c2, c1, c2.
        /// </summary>
        public void createPaletteCombination(ref paletteARGB[,] paletteList, int numImage, int[] color1, int[] color2)
        {
            switch (numImage)
            {
                case 2:
                    {
                        //First RGB 0;0;0
                        paletteList[0, 0].A = color1[0];
                        paletteList[0, 0].R = color1[1];
                        paletteList[0, 0].G = color1[2];
                        paletteList[0, 0].B = color1[3];

                        //0
                        paletteList[0, 1] = paletteList[0, 0];

                        // Indices 2 and 3 have image 1's bit (value 2) set.
                        paletteList[0, 2].A = color2[0];
                        paletteList[0, 2].R = color2[1];
                        paletteList[0, 2].G = color2[2];
                        paletteList[0, 2].B = color2[3];

                        //3
                        paletteList[0, 3] = paletteList[0, 2];
                        
                        paletteList[1, 0].A = color1[0];
                        paletteList[1, 0].R = color1[1];
                        paletteList[1, 0].G = color1[2];
                        paletteList[1, 0].B = color1[3];

                        // CLUT 1 follows image 2's bit (value 1): odd indices get color2.
                        paletteList[1, 1].A = color2[0];
                        paletteList[1, 1].R = color2[1];
                        paletteList[1, 1].G = color2[2];
                        paletteList[1, 1].B = color2[3];

                        paletteList[1, 2] = paletteList[1, 0];
                        paletteList[1, 3] = paletteList[1, 1];

                        break;
                    }
                case 3:
                    {
                        //First RGB 0;0;0
                        paletteList[0, 0].A = color1[0];
                        paletteList[0, 0].R = color1[1];
                        paletteList[0, 0].G = color1[2];
                        paletteList[0, 0].B = color1[3];

                        //0
                        paletteList[0, 1] = paletteList[0, 0];
                        paletteList[0, 2] = paletteList[0, 0];
                        paletteList[0, 3] = paletteList[0, 0];

                        //255;255;255
                        paletteList[0, 4].A = color2[0];
                        // For three images CLUT 0 tests bit value 4 (indices 4-7), CLUT 1 value 2
                        // and CLUT 2 value 1.
                        paletteList[0, 4].R = color2[1];
                        paletteList[0, 4].G = color2[2];
                        paletteList[0, 4].B = color2[3];

                        //0 
                        paletteList[0, 5] = paletteList[0, 4];
                        paletteList[0, 6] = paletteList[0, 4];
                        paletteList[0, 7] = paletteList[0, 4];

                        //1
                        paletteList[1, 0] = paletteList[0, 0];
                        paletteList[1, 1] = paletteList[0, 0];
                        paletteList[1, 4] = paletteList[0, 0];
                        paletteList[1, 5] = paletteList[0, 0];

                        paletteList[1, 2] = paletteList[0, 4];
                        paletteList[1, 3] = paletteList[0, 4];
                        paletteList[1, 6] = paletteList[0, 4];
                        paletteList[1, 7] = paletteList[0, 4];

                        //2
                        paletteList[2, 0] = paletteList[0, 0];
                        paletteList[2, 2] = paletteList[0, 0];
                        paletteList[2, 4] = paletteList[0, 0];
                        paletteList[2, 6] = paletteList[0, 0];

                        paletteList[2, 1] = paletteList[0, 4];
                        paletteList[2, 3] = paletteList[0, 4];
                        paletteList[2, 5] = paletteList[0, 4];
                        paletteList[2, 7] = paletteList[0, 4];

                        break;
                    }
                case 4:
                    {
                        //First RGB 0;0;0
                        paletteList[0, 0].A = color1[0];
                        paletteList[0, 0].R = color1[1];
                        paletteList[0, 0].G = color1[2];
                        paletteList[0, 0].B = color1[3];

                        //0
                        paletteList[0, 1] = paletteList[0, 0];
                        paletteList[0, 2] = paletteList[0, 0];
                        paletteList[0, 3] = paletteList[0, 0];

                        paletteList[0, 4] = paletteList[0, 0];
                        paletteList[0, 5] = paletteList[0, 0];
                        paletteList[0, 6] = paletteList[0, 0];
                        paletteList[0, 7] = paletteList[0, 0];                        

                        //255;255;255
                        paletteList[0, 8].A = color2[0];
                        // For four images the tested bit values are 8, 4, 2 and 1 for CLUTs 0 to
                        // 3.
                        paletteList[0, 8].R = color2[1];
                        paletteList[0, 8].G = color2[2];
                        paletteList[0, 8].B = color2[3];

                        //0
                        paletteList[0, 9] = paletteList[0, 8];
                        paletteList[0, 10] = paletteList[0, 8];
                        paletteList[0, 11] = paletteList[0, 8];

                        paletteList[0, 12] = paletteList[0, 8];
                        paletteList[0, 13] = paletteList[0, 8];
                        paletteList[0, 14] = paletteList[0, 8];
                        paletteList[0, 15] = paletteList[0, 8];

                        //1
                        paletteList[1, 0] = paletteList[0, 0];
                        paletteList[1, 1] = paletteList[0, 0];
                        paletteList[1, 2] = paletteList[0, 0];
                        paletteList[1, 3] = paletteList[0, 0];

                        paletteList[1, 8] = paletteList[0, 0];
                        paletteList[1, 9] = paletteList[0, 0];
                        paletteList[1, 10] = paletteList[0, 0];
                        paletteList[1, 11] = paletteList[0, 0];

                        paletteList[1, 4] = paletteList[0, 8];
                        paletteList[1, 5] = paletteList[0, 8];
                        paletteList[1, 6] = paletteList[0, 8];
                        paletteList[1, 7] = paletteList[0, 8];

                        paletteList[1, 12] = paletteList[0, 8];
                        paletteList[1, 13] = paletteList[0, 8];
                        paletteList[1, 14] = paletteList[0, 8];
                        paletteList[1, 15] = paletteList[0, 8];

                        //2
                        paletteList[2, 0] = paletteList[0, 0];
                        paletteList[2, 1] = paletteList[0, 0];
                        paletteList[2, 4] = paletteList[0, 0];
                        paletteList[2, 5] = paletteList[0, 0];

                        paletteList[2, 8] = paletteList[0, 0];
                        paletteList[2, 9] = paletteList[0, 0];
                        paletteList[2, 12] = paletteList[0, 0];
                        paletteList[2, 13] = paletteList[0, 0];

                        paletteList[2, 2] = paletteList[0, 8];
                        paletteList[2, 3] = paletteList[0, 8];
                        paletteList[2, 6] = paletteList[0, 8];
                        paletteList[2, 7] = paletteList[0, 8];

                        paletteList[2, 10] = paletteList[0, 8];
                        paletteList[2, 11] = paletteList[0, 8];
                        paletteList[2, 14] = paletteList[0, 8];
                        paletteList[2, 15] = paletteList[0, 8];

                        //3
                        paletteList[3, 0] = paletteList[0, 0];
                        paletteList[3, 2] = paletteList[0, 0];
                        paletteList[3, 4] = paletteList[0, 0];
                        paletteList[3, 6] = paletteList[0, 0];

                        paletteList[3, 8] = paletteList[0, 0];
                        paletteList[3, 10] = paletteList[0, 0];
                        paletteList[3, 12] = paletteList[0, 0];
                        paletteList[3, 14] = paletteList[0, 0];

                        paletteList[3, 1] = paletteList[0, 8];
                        paletteList[3, 3] = paletteList[0, 8];
                        paletteList[3, 5] = paletteList[0, 8];
                        paletteList[3, 7] = paletteList[0, 8];

                        paletteList[3, 9] = paletteList[0, 8];
                        paletteList[3, 11] = paletteList[0, 8];
                        paletteList[3, 13] = paletteList[0, 8];
                        paletteList[3, 15] = paletteList[0, 8];

                        break;
                    }
            }
        }

        /// <summary>
        /// Reads a 4-bit BMP and returns one bit per pixel, top row first: 0 where the pixel's R,
        /// G, B equal color1 and 1 where they equal color2; alpha is not compared. Any other colour
        /// shows "Palette error!" and leaves 0. Pixels are read right after the 16 entries at 0x36,
        /// so the file must have passed through bmpClutFixer.
        /// </summary>
        public int[] bmpData(string bmpFile, int[] color1, int[] color2)
        {
            paletteARGB[] palette = new paletteARGB[16];
            paletteARGB pal_cur;

            FileStream fs_bmp = new FileStream(bmpFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);

            // Reads past the pixel offset and the header size to reach width and height at 0x12.
            fs_bmp.Position = 10;
            br_bmp.ReadInt32();

            fs_bmp.Position = fs_bmp.Position + 4; //skip bmp header 

            int w, h;
            int count = 0;
            int counter = 0;

            int x = 0;
            int y = 0;
            w = br_bmp.ReadInt32();
            h = br_bmp.ReadInt32();

            //skip bmp header
            fs_bmp.Position = 54;
            // Palette entries are B, G, R, reserved.
            for (x = 0; x < 16; x++)
            {
                palette[x].B = br_bmp.ReadByte();
                palette[x].G = br_bmp.ReadByte();
                palette[x].R = br_bmp.ReadByte();
                palette[x].A = br_bmp.ReadByte();
            }
            int[] colorIndex = new int[w * h];
            int[] colorIndexBit = new int[w * h];

            count = 0;
            // Same bottom-up unpacking as bmp_to_tim: each file row fills the indices ending at
            // counter, high nibble left.
            counter = ((h * w) - 1);
            byte tmpByte = 0;

            for (x = 0; x < h; x++)
            {
                for (y = w - 1; y > 0; y--)
                {
                    tmpByte = br_bmp.ReadByte();
                    colorIndex[counter - y] = (tmpByte >> 4);
                    y--;
                    colorIndex[counter - y] = (tmpByte & 0x0F);
                    count++;
                }
                counter = counter - w;
                // Each row is padded to a multiple of 4 bytes.
                fs_bmp.Position = fs_bmp.Position + (4 - (w / 2) % 4) % 4;
            }
            br_bmp.Close();
            fs_bmp.Close();
            for (x = 0; x < colorIndex.Length; x++)
            {
                // colorIndex values are 0-15, always within the 16-entry palette.
                pal_cur = palette[colorIndex[x]];
                if (pal_cur.R == color1[1] && pal_cur.G == color1[2] && pal_cur.B == color1[3])
                {
                    colorIndexBit[x] = 0; //00
                }
                else
                {
                    if (pal_cur.R == color2[1] && pal_cur.G == color2[2] && pal_cur.B == color2[3])
                    {
                        colorIndexBit[x] = 1; //01
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Palette error!");
                    }
                }
            }

            return colorIndexBit;
        }

        /// <summary>
        /// Returns width and height from 0x12, past the 14-byte file header and the 4-byte header
        /// size.
        /// </summary>
        public int[] bmpInfo(string bmpFile)
        {
            int[] wh = new int[2];

            FileStream fs_bmp = new FileStream(bmpFile, FileMode.Open);
            BinaryReader br_bmp = new BinaryReader(fs_bmp);

            fs_bmp.Position = 0x0E + 0x04; //skip bmp header 
            wh[0] = br_bmp.ReadInt32();
            wh[1] = br_bmp.ReadInt32();

            br_bmp.Close();
            fs_bmp.Close();

            return wh;
        }

        /// <summary>
        /// Merges two same-size two-colour images into one 4-bit TIM with two CLUTs. Each index is
        /// image 1's bit followed by image 2's bit read as binary, e.g. 1 and 0 give "10" = 2;
        /// createPaletteCombination makes CLUT 0 show image 1 and CLUT 1 show image 2. Positions
        /// come from infoFile.
        /// </summary>
        public void combine2Image(string img1, string img2, string infoFile, string newTimFile, int[] color1, int[] color2)
        {
            int[] pixel1 = bmpData(img1, color1, color2);
            int[] pixel2 = bmpData(img2, color1, color2);
            // Sized from the first image; the second must have at least as many pixels.
            int[] pixelc = new int[pixel1.Length];
            string tmpBin = "";
            int i;
            int y;

            for (i = 0; i < pixel1.Length; i++)
            {
                tmpBin = pixel1[i].ToString() + pixel2[i].ToString();
                //conver in int
                pixelc[i] = System.Convert.ToInt32(tmpBin, 2);
            }
            //New clut c
            paletteARGB[,] palette = new paletteARGB[2, 16];
            createPaletteCombination(ref palette, 2, color1, color2);

            if (System.IO.File.Exists(newTimFile) == true)
            {
                System.IO.File.Delete(newTimFile);
            }

            FileStream fs_info = new FileStream(infoFile, FileMode.Open);
            BinaryReader br_info = new BinaryReader(fs_info);

            FileStream fs_tim = new FileStream(newTimFile, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs_tim);

            int tmp;
            
            ushort clut_col_tmp; //BBBBBGG GGGRRRRR

            //HEADER
            tmp = (0x10);
            bw.Write(tmp);

            // Flag word 0x8: CF set, pixel mode 0 (4-bit).
            tmp = (0x8);
            bw.Write(tmp);
            //CLUT
            tmp = (0x4c);
            // CLUT block length 0x4C = 12 + 2 CLUTs × 32 bytes.
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);

            for (i = 0; i < 2; i++)
            {
                for (y = 0; y < 16; y++)
                {
                    // 8-bit palette values are cut to 5 bits here; the 0/1 A lands in bit 15.
                    tmp = palette[i, y].A << 5 | (palette[i, y].B >> 3);
                    tmp = tmp << 5 | (palette[i, y].G >> 3);
                    tmp = tmp << 5 | (palette[i, y].R >> 3);
                    clut_col_tmp = (ushort)tmp;
                    bw.Write(clut_col_tmp);
                }
            }
            // Two pixels per byte plus 12 header bytes.
            tmp = (pixelc.Length / 2) + 12;
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            //close the file
            br_info.Close();
            fs_info.Close();

            // Width and height come from the first image file.
            int[] wh = bmpInfo(img1);
            int bmpW = wh[0];
            int bmpH = wh[1];

            // TIM width in 16-bit units of four pixels each.
            clut_col_tmp = (ushort)(bmpW / 4);
            bw.Write(clut_col_tmp);
            clut_col_tmp = (ushort)bmpH;
            bw.Write(clut_col_tmp);

            int count;
            count = (bmpW / 4) * bmpH; //number pixel
            int counter = 0;
            // Packs four indices per word, leftmost pixel in the lowest nibble, as bmp_to_tim
            // does.
            for (i = 0; i < count; i++)
            {
                tmp = pixelc[counter];
                counter++;
                tmp = tmp | (pixelc[counter] << 4);
                counter++;
                tmp = tmp | (pixelc[counter] << 8);
                counter++;
                tmp = tmp | (pixelc[counter] << 12);
                counter++;
                clut_col_tmp = (ushort)tmp;
                bw.Write(clut_col_tmp);
            }
            bw.Close();
            fs_tim.Close();
        }

        /// <summary>
        /// Same as combine2Image for three images: indices are 3-bit binary numbers, 0-7, and the
        /// CLUT block holds three CLUTs.
        /// </summary>
        public void combine3Image(string img1, string img2, string img3, string infoFile, string newTimFile, int[] color1, int[] color2)
        {
            int[] pixel1 = bmpData(img1, color1, color2);
            int[] pixel2 = bmpData(img2, color1, color2);
            int[] pixel3 = bmpData(img3, color1, color2);
            int[] pixelc = new int[pixel1.Length];
            string tmpBin = "";
            int i;
            int y;

            for (i = 0; i < pixel1.Length; i++)
            {
                tmpBin = pixel1[i].ToString() + pixel2[i].ToString() + pixel3[i].ToString();
                //conver in int
                pixelc[i] = System.Convert.ToInt32(tmpBin, 2);
            }
            //New clut c
            paletteARGB[,] palette = new paletteARGB[3, 16];
            createPaletteCombination(ref palette, 3, color1, color2);

            if (System.IO.File.Exists(newTimFile) == true)
            {
                System.IO.File.Delete(newTimFile);
            }

            FileStream fs_info = new FileStream(infoFile, FileMode.Open);
            BinaryReader br_info = new BinaryReader(fs_info);

            FileStream fs_tim = new FileStream(newTimFile, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs_tim);

            int tmp;

            ushort clut_col_tmp; //BBBBBGG GGGRRRRR

            tmp = (0x10);
            bw.Write(tmp);

            tmp = (0x8);
            bw.Write(tmp);
            //CLUT
            tmp = (0x6c);
            // 0x6C = 12 + 3 × 32.
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);

            for (i = 0; i < 3; i++)
            {
                for (y = 0; y < 16; y++)
                {
                    tmp = palette[i, y].A << 5 | (palette[i, y].B >> 3);
                    tmp = tmp << 5 | (palette[i, y].G >> 3);
                    tmp = tmp << 5 | (palette[i, y].R >> 3);
                    clut_col_tmp = (ushort)tmp;
                    bw.Write(clut_col_tmp);
                }
            }
            tmp = (pixelc.Length / 2) + 12;
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            //close the file
            br_info.Close();
            fs_info.Close();

            int[] wh = bmpInfo(img1);
            int bmpW = wh[0];
            int bmpH = wh[1];

            clut_col_tmp = (ushort)(bmpW / 4);
            bw.Write(clut_col_tmp);
            clut_col_tmp = (ushort)bmpH;
            bw.Write(clut_col_tmp);

            int count;
            count = (bmpW / 4) * bmpH; //number pixel
            int counter = 0;
            for (i = 0; i < count; i++)
            {
                tmp = pixelc[counter];
                counter++;
                tmp = tmp | (pixelc[counter] << 4);
                counter++;
                tmp = tmp | (pixelc[counter] << 8);
                counter++;
                tmp = tmp | (pixelc[counter] << 12);
                counter++;
                clut_col_tmp = (ushort)tmp;
                bw.Write(clut_col_tmp);
            }
            bw.Close();
            fs_tim.Close();
        }

        /// <summary>
        /// Same for four images: indices use all 16 entries, one CLUT per image.
        /// </summary>
        public void combine4Image(string img1, string img2, string img3, string img4, string infoFile, string newTimFile, int[] color1, int[] color2)
        {
            int[] pixel1 = bmpData(img1, color1, color2);
            int[] pixel2 = bmpData(img2, color1, color2);
            int[] pixel3 = bmpData(img3, color1, color2);
            int[] pixel4 = bmpData(img4, color1, color2);
            int[] pixelc = new int[pixel1.Length];
            string tmpBin = "";
            int i;
            int y;

            for (i = 0; i < pixel1.Length; i++)
            {
                tmpBin = pixel1[i].ToString() + pixel2[i].ToString() + pixel3[i].ToString() + pixel4[i].ToString();
                //conver in int
                pixelc[i] = System.Convert.ToInt32(tmpBin, 2);
            }
            //New clut c
            paletteARGB[,] palette = new paletteARGB[4, 16];
            createPaletteCombination(ref palette, 4, color1, color2);

            if (System.IO.File.Exists(newTimFile) == true)
            {
                System.IO.File.Delete(newTimFile);
            }

            FileStream fs_info = new FileStream(infoFile, FileMode.Open);
            BinaryReader br_info = new BinaryReader(fs_info);

            FileStream fs_tim = new FileStream(newTimFile, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs_tim);

            int tmp;

            ushort clut_col_tmp; //BBBBBGG GGGRRRRR

            tmp = (0x10);
            bw.Write(tmp);

            tmp = (0x8);
            bw.Write(tmp);
            //CLUT
            tmp = (0x8c);
            // 0x8C = 12 + 4 × 32.
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);

            for (i = 0; i < 4; i++)
            {
                for (y = 0; y < 16; y++)
                {
                    tmp = palette[i, y].A << 5 | (palette[i, y].B >> 3);
                    tmp = tmp << 5 | (palette[i, y].G >> 3);
                    tmp = tmp << 5 | (palette[i, y].R >> 3);
                    clut_col_tmp = (ushort)tmp;
                    bw.Write(clut_col_tmp);
                }
            }
            tmp = (pixelc.Length / 2) + 12;
            bw.Write(tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            tmp = br_info.ReadInt32();
            clut_col_tmp = (ushort)tmp;
            bw.Write(clut_col_tmp);
            //close the file
            br_info.Close();
            fs_info.Close();

            int[] wh = bmpInfo(img1);
            int bmpW = wh[0];
            int bmpH = wh[1];

            clut_col_tmp = (ushort)(bmpW / 4);
            bw.Write(clut_col_tmp);
            clut_col_tmp = (ushort)bmpH;
            bw.Write(clut_col_tmp);

            int count;
            count = (bmpW / 4) * bmpH; //number pixel
            int counter = 0;
            for (i = 0; i < count; i++)
            {
                tmp = pixelc[counter];
                counter++;
                tmp = tmp | (pixelc[counter] << 4);
                counter++;
                tmp = tmp | (pixelc[counter] << 8);
                counter++;
                tmp = tmp | (pixelc[counter] << 12);
                counter++;
                clut_col_tmp = (ushort)tmp;
                bw.Write(clut_col_tmp);
            }
            bw.Close();
            fs_tim.Close();
        }

        /// <summary>
        /// Formats one CLRX token "0xAABBGGRR". Alpha is "00" for a = 0; for any other a the custom
        /// format "ff" has no digit placeholder, so it prints the literal "ff". R, G, B get two
        /// lowercase hex digits: (1, 248, 0, 8) gives "0xff0800f8".
        /// </summary>
        public string dataToPalette(int a, int r, int g, int b)
        {
            string tmp = "0x";
            if (a == 0)
            {
                tmp += a.ToString("00");
            }
            else
            {
                tmp += a.ToString("ff");
            }
            tmp += b.ToString("x2");
            tmp += g.ToString("x2");
            tmp += r.ToString("x2");

            return tmp;
        }

        /// <summary>
        /// Converts one CLUT of a TIM into a BMP, rewriting infoFile with the CLUT and image
        /// positions bmp_to_tim reads back and, for indexed images, a palette file in the format
        /// chosen in comboBox3. 16-bit images can also yield a mask BMP through writeMaskFile.
        /// Returns 1 on success and 0 for a non-TIM, an unsupported mode or any exception, which is
        /// shown in a message box.
        /// </summary>
        public int tim_to_bmp(string timName, string newImage, string infoFile, string paletteFile, int clut_index, string maskFile)
        {
            FileStream fs_tim = null;
            BinaryReader br_tim = null;
            FileStream fs_info = null;
            BinaryWriter bw_info = null;
            FileStream fs_pal = null;
            StreamWriter sw_pal = null;
            BinaryWriter bw_pal = null;

            FileStream fs_bmp = null;
            BinaryWriter bw_bmp = null;

            // Starts at the success value 1; each failure path sets it to 0.
            int bit = 1;

            // Fixed 24-byte header of the binary palette; readPaletteData and bmpStoTim skip
            // exactly these 24 bytes.
            byte[] palet24bit = { 0x52, 0x49, 0x46, 0x46, 0x10, 0x04, 0x00, 0x00, 0x50, 0x41, 0x4C, 0x20, 0x64, 0x61, 0x74, 0x61, 0x04, 0x04, 0x00, 0x00, 0x00, 0x03, 0x00, 0x01 };
            // Four zero bytes used as empty palette entries; the array is later replaced by the
            // row-padding buffer.
            byte[] vwp = new byte[4]; //vuoto
            // Three zero bytes written for unused .act entries.
            byte[] blu = new byte[3]; //blu per spazi vuoti


            // The second palette format also writes a .act file beside the .pal.
            string palettePathFile = paletteFile.Substring(0, paletteFile.LastIndexOf(".")) + ".act";

            try
            {
                fs_tim = new FileStream(timName, FileMode.Open);
                br_tim = new BinaryReader(fs_tim);

                //Info
                if (System.IO.File.Exists(infoFile) == true)
                {
                    // Recreated on every call, so exporting all CLUTs rewrites the same contents
                    // once per CLUT.
                    System.IO.File.Delete(infoFile);
                }
                fs_info = new FileStream(infoFile, FileMode.CreateNew);
                bw_info = new BinaryWriter(fs_info);

                //
                TIM TIMdata = new TIM();
                ImageTim TIMdataImg = new ImageTim();

                int tmp;
                int i;
                int j;
                int skipCount, count;
                byte[] rgb;
                int skip, skip_after;
                byte padValue;
                ushort clut_col_tmp;

                //read header
                tmp = br_tim.ReadInt32();
                TIMdata.ID = tmp & 0xFF;
                TIMdata.version = (tmp >> 8) & 0xFF;
                TIMdata.reserved = (tmp >> 16);
                // Only ID 0x10 is handled; otherwise 0 is returned and the info file just created
                // stays empty.
                if (TIMdata.ID == 0x00000010)
                {
                    //is a tim image
                    //read image info
                    tmp = br_tim.ReadInt32();
                    //bits 0-2 sono il pixelmode, bit 3 è CF (CLUT FLAG)
                    TIMdata.PMODE = 0x00000007 & tmp;
                    TIMdata.CF = 1 & (tmp >> 3);
                    TIMdata.reserved2 = tmp >> 4;

                    if (TIMdata.CF == 1)
                    {
                        //clut data exist
                        if (TIMdata.PMODE == 0)
                        {
                            //if bpp 4bit then start clut 148 then next clut each 32 byte
                            TIMdata.CLUT_num = (br_tim.ReadInt32() - 12) / 32;

                        }
                        else
                        {
                            //if bpp 8bit then start clut 548 then next clut each 512 byte
                            TIMdata.CLUT_num = (br_tim.ReadInt32() - 12) / 512;
                        }
                        // The 16-bit CLUT x, y, width and height go to the info file as four
                        // 32-bit ints, the layout bmp_to_tim reads.
                        TIMdata.CLUT_dx = br_tim.ReadInt16();
                        TIMdata.CLUT_dy = br_tim.ReadInt16();
                        TIMdata.CLUT_w = br_tim.ReadInt16();
                        TIMdata.CLUT_h = br_tim.ReadInt16();

                        bw_info.Write(TIMdata.CLUT_dx);
                        bw_info.Write(TIMdata.CLUT_dy);
                        bw_info.Write(TIMdata.CLUT_w);
                        bw_info.Write(TIMdata.CLUT_h);

                        if (TIMdata.PMODE == 0)
                        {
                            TIMdata.CLUT_data = new CLUT[TIMdata.CLUT_num, 16];
                            count = 16;
                        }
                        else
                        {
                            TIMdata.CLUT_data = new CLUT[TIMdata.CLUT_num, 256];
                            count = 256;
                        }

                        // Every CLUT is decoded though only clut_index is used, which also leaves
                        // the stream at the image block.
                        i = 0;
                        while (i < TIMdata.CLUT_num)
                        {
                            j = 0;
                            while (j < count)
                            {
                                tmp = br_tim.ReadUInt16();

                                // 5-bit fields are scaled to 8 bits with << 3, so 31 becomes 248;
                                // R sits in the low bits.
                                TIMdata.CLUT_data[i, j].R = (tmp & 0x001f) << 3; //31
                                TIMdata.CLUT_data[i, j].G = ((tmp >> 5) & 0x001f) << 3; //992
                                TIMdata.CLUT_data[i, j].B = ((tmp >> 10) & 0x001f) << 3; //31744
                                TIMdata.CLUT_data[i, j].STP = ((tmp >> 15) & 0x0001);
                                j++;
                            }
                            i++;
                        }


                        //write palette
                                                 
                        if (System.IO.File.Exists(paletteFile) == true)
                        {
                            System.IO.File.Delete(paletteFile);
                        }
                        fs_pal = new FileStream(paletteFile, FileMode.CreateNew);
                        byte ptn = 0;

                        // The first palette format is the CLRX text palette.
                        if (comboBox3.SelectedIndex == 0)
                        {
                            sw_pal = new StreamWriter(fs_pal);
                            // Header "CLRX 8 16" or "CLRX 8 256", then lines of four tokens.
                            sw_pal.WriteLine("CLRX 8 " + count.ToString()); //CLRX   8   16  -->   0x01';  

                            j = 0;
                            if (TIMdata.PMODE == 0)
                            {
                                for (i = 0; i < 4; i++)
                                {
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.WriteLine(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                }
                            }
                            else
                            {
                                // 64 lines × 4 = 256 colours.
                                for (i = 0; i < 64; i++)
                                {
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.Write(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                    sw_pal.WriteLine(dataToPalette(TIMdata.CLUT_data[clut_index, j].STP, TIMdata.CLUT_data[clut_index, j].R, TIMdata.CLUT_data[clut_index, j].G, TIMdata.CLUT_data[clut_index, j].B) + " ");
                                    j++;
                                }
                            }
                            sw_pal.Close();
                        }
                        else
                        {
                            // The second format writes the fixed header, then 256 entries of R, G,
                            // B and a 0/255 flag.
                            bw_pal = new BinaryWriter(fs_pal);
                            bw_pal.Write(palet24bit); //WAV header + 01

                            for (i = 0; i < 256; i++)
                            {
                                // A 4-bit CLUT has 16 entries; the other 240 are written as zero
                                // bytes, which also keeps the index inside the CLUT array.
                                if (i > 15 && TIMdata.PMODE == 0)
                                {
                                    bw_pal.Write(vwp); //Create WAV file BIN(non necessario)
                                }
                                else
                                {
                                    // byte.Parse accepts these values because the << 3 scaling
                                    // keeps them at most 248.
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].R.ToString());
                                    bw_pal.Write(ptn);
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].G.ToString());
                                    bw_pal.Write(ptn);
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].B.ToString());
                                    bw_pal.Write(ptn);
                                    if (TIMdata.CLUT_data[clut_index, i].STP == 0)
                                    {
                                        ptn = 0;
                                    }
                                    else
                                    {
                                        ptn = 255;
                                    }
                                    bw_pal.Write(ptn);
                                }
                            }
                            bw_pal.Close();
                            fs_pal.Close();

                            //write act
                            if (System.IO.File.Exists(palettePathFile) == true)
                            {
                                System.IO.File.Delete(palettePathFile);
                            }
                            // .act: 256 R, G, B triplets without flag; for 4-bit images every
                            // triplet after entry 15 is zero.
                            fs_pal = new FileStream(palettePathFile, FileMode.CreateNew);
                            bw_pal = new BinaryWriter(fs_pal);
                            for (i = 0; i < 256; i++)
                            {
                                if (i > 15 && TIMdata.PMODE == 0)
                                {
                                    bw_pal.Write(blu);
                                }
                                else
                                {
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].R.ToString());
                                    bw_pal.Write(ptn);
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].G.ToString());
                                    bw_pal.Write(ptn);
                                    ptn = byte.Parse(TIMdata.CLUT_data[clut_index, i].B.ToString());
                                    bw_pal.Write(ptn);
                                }
                            }
                            bw_pal.Close();
                        }                        
                        fs_pal.Close();
                    }

                    // tmpBit maps the mode to a BMP bit count; 0 means unsupported and skips the
                    // image.
                    int tmpBit = 0;

                    switch (TIMdata.PMODE)
                    {
                        case 0:
                            {
                                tmpBit = 4;

                                break;
                            }
                        case 1:
                            {
                                tmpBit = 8;
                                break;
                            }
                        case 2:
                            {
                                tmpBit = 16;
                                break;
                            }
                        case 3:
                            {
                                tmpBit = 24;
                                break;
                            }
                        default:
                            {
                                System.Windows.Forms.MessageBox.Show("Mixed mode image unsupported!");
                                break;
                            }
                    }
                    if (tmpBit != 0)
                    {
                        // Skips the image block length; for a TIM without CLUT this comes directly
                        // after the 8-byte header.
                        fs_tim.Position = fs_tim.Position + 4; //skip image data
                        TIMdataImg.Image_dx = br_tim.ReadInt16(); //w
                        TIMdataImg.Image_dy = br_tim.ReadInt16(); //h

                        // Image x and y end the info file; for a TIM without CLUT they are its
                        // only contents.
                        bw_info.Write(TIMdataImg.Image_dx);
                        bw_info.Write(TIMdataImg.Image_dy);

                        // Image_w is in 16-bit units here, not pixels.
                        TIMdataImg.Image_w = br_tim.ReadInt16(); //w
                        TIMdataImg.Image_h = br_tim.ReadInt16(); //h
                        // Pixel count from the width in units: × 4 for 4-bit, × 2 for 8-bit, × 1
                        // for 16-bit and × 2/3 for 24-bit, so a 24-bit width of 30 gives 20 pixels
                        // per row.
                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    //4 bit each pixth
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w * 4) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 8:
                                {
                                    //2 bit each pixel
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w * 2) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 16:
                                {
                                    //use all 16 bit for each pixel
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 24: //ok
                                {
                                    //24bit make image width less
                                    TIMdataImg.pixel_count = ((TIMdataImg.Image_w / 3) * 2) * TIMdataImg.Image_h; //2/3
                                    break;
                                }
                        }

                        TIMdataImg.pix = new int[TIMdataImg.pixel_count];
                        TIMdataImg.pix_color = new System.Drawing.Color[TIMdataImg.pixel_count];

                        count = TIMdataImg.pixel_count;
                        // vwp becomes the BMP row padding. Rows of 4-, 8- and 16-bit images are w
                        // × 2 bytes (w in units), so 2 pad bytes when w is odd; for 4-bit the test
                        // here always yields none and plt adds the 2 bytes. A 24-bit row is (w/3)
                        // × 6 bytes, e.g. w = 3 gives 6 bytes and 2 pad bytes.
                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    skip = TIMdataImg.Image_w * 4;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);
                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    skip = TIMdataImg.Image_w * 2;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);
                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    skip = TIMdataImg.Image_w * 2;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);
                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 24:
                                {
                                    skip = (TIMdataImg.Image_w / 3) * 2 * 3;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);
                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            default:
                                {
                                    vwp = new byte[0];
                                    break;
                                }
                        }

                        // The 4- and 8-bit cases advance i inside the case for the pixels of one
                        // word, and the i++ after the switch moves on to the next word.
                        i = 0;
                        while (i < count)
                        {
                            switch (tmpBit)
                            {
                                case 4:
                                    {
                                        // Low nibble first: the word's first pixel is in bits 0-3.
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = (tmp & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 4 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 8 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 12 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        break;
                                    }
                                case 8:
                                    {
                                        // The low byte is the first pixel.
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = (tmp & 255);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = ((tmp >> 8) & 255);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        break;
                                    }
                                case 16:
                                    {
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = tmp;
                                        //clut_col_tmp= A, BBBBB, GGGGG, RRRRR
                                        break;
                                    }
                                case 24:
                                    {
                                        // TIM 24-bit bytes are R, G, B; pix becomes R | G<<8 |
                                        // B<<16.
                                        rgb = new byte[4];
                                        rgb[0] = br_tim.ReadByte();
                                        rgb[1] = br_tim.ReadByte();
                                        rgb[2] = br_tim.ReadByte();
                                        TIMdataImg.pix[i] = BitConverter.ToInt32(rgb, 0);
                                        break;
                                    }
                            }
                            i++;
                        }

                        byte[] TMPImageHeader = { (byte)'B', (byte)'M' };
                        int padding = 0;
                        ushort zero16 = 0;
                        if (System.IO.File.Exists(newImage) == true)
                        {
                            System.IO.File.Delete(newImage);
                        }
                        fs_bmp = new FileStream(newImage, FileMode.Create);
                        bw_bmp = new BinaryWriter(fs_bmp);
                        // File header with size 0 and pixel offset 118 as placeholders; both are
                        // patched once the data is written.
                        bw_bmp.Write(TMPImageHeader); //0x0000h
                        bw_bmp.Write(padding); //0x0002h
                        bw_bmp.Write(padding); //0x0006
                        //Write bmp header all image
                        //bit for color depth

                        tmp = 118;
                        bw_bmp.Write(tmp);
                        tmp = 40;
                        bw_bmp.Write(tmp); //0x000ah
                        // BMP width in pixels from the TIM width in units, as for pixel_count.
                        switch (TIMdata.PMODE)
                        {
                            case 0:
                                {
                                    tmp = TIMdataImg.Image_w * 4;
                                    break;
                                }
                            case 1:
                                {
                                    tmp = TIMdataImg.Image_w * 2;
                                    break;
                                }
                            case 2:
                                {
                                    tmp = TIMdataImg.Image_w;
                                    break;
                                }
                            case 3:
                                {
                                    tmp = (TIMdataImg.Image_w / 3) * 2;
                                    break;
                                }
                        }
                        bw_bmp.Write(tmp); //0x0012 always w 1
                        bw_bmp.Write(TIMdataImg.Image_h); //0x0016 always h 1
                        // Planes 1, the bit count at 0x1C, then six zero ints for compression,
                        // image size, resolutions and colour counts, ending at offset 54.
                        zero16 = 1;
                        bw_bmp.Write(zero16);
                        zero16 = ushort.Parse(tmpBit.ToString());
                        bw_bmp.Write(zero16); //0x001ch
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);

                        byte tmpParse = 0;
                        int[] maskData = new int[TIMdataImg.pix.Length];
                        int maskCheck = 0;
                        byte[] plt = new byte[2];

                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    // BMP palette entries are B, G, R and a byte set to 255 where
                                    // STP is 1.
                                    for (i = 0; i < 16; i++) //palette RGB
                                    {
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].B;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].G;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].R;
                                        bw_bmp.Write(tmpParse);

                                        if (TIMdata.CLUT_data[clut_index, i].STP == 1)
                                        {
                                            tmpParse = 255;
                                        }
                                        else
                                        {
                                            tmpParse = 0;
                                        }
                                        bw_bmp.Write(tmpParse);
                                    }
                                    // count now holds the pixel offset, 54 + 64 = 118 here,
                                    // written to 0x0A at the end.
                                    count = int.Parse(fs_bmp.Position.ToString());

                                    // Rows are written bottom-up: skip_after starts at the last
                                    // pixel, each row covers skip_after - (width - 1) to
                                    // skip_after, and skip_after then drops by one row.
                                    skip_after = (TIMdataImg.Image_w * 4) * TIMdataImg.Image_h - 1;
                                    //padding 
                                    if (((TIMdataImg.Image_w * 2) % 4) == 0)
                                    {
                                        skipCount = 0;
                                    }
                                    else
                                    {
                                        skipCount = 1;
                                    }

                                    for (i = 0; i < TIMdataImg.Image_h; i++) //h
                                    {
                                        // Pairs of pixels: the left one in the high nibble, the
                                        // right in the low one.
                                        for (j = (TIMdataImg.Image_w * 4) - 1; j > 0; j--) //w
                                        {
                                            tmp = TIMdataImg.pix[skip_after - j];
                                            tmp = tmp << 4;
                                            j--;
                                            tmp = tmp | (TIMdataImg.pix[skip_after - j]); //pixel, pixel, next byte and j--
                                            tmpParse = (byte)tmp;
                                            bw_bmp.Write(tmpParse);
                                        }
                                        bw_bmp.Write(vwp);
                                        // A TIM width of 5 units is 20 pixels = 10 bytes, so the 2
                                        // bytes of plt bring the row to 12.
                                        if (skipCount == 1)
                                        {
                                            bw_bmp.Write(plt);
                                        }
                                        skip_after = skip_after - (TIMdataImg.Image_w * 4);
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    for (i = 0; i < 256; i++) //palette RGB
                                    {
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].B;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].G;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].R;
                                        bw_bmp.Write(tmpParse);

                                        if (TIMdata.CLUT_data[clut_index, i].STP == 1)
                                        {
                                            tmpParse = 255;
                                        }
                                        else
                                        {
                                            tmpParse = 0;
                                        }
                                        bw_bmp.Write(tmpParse);
                                    }
                                    // Pixel offset 54 + 1024 = 1078.
                                    count = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = (TIMdataImg.Image_w * 2) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = (TIMdataImg.Image_w * 2) - 1; j > 0; j--)
                                        {
                                            tmp = TIMdataImg.pix[skip_after - j];
                                            j--;
                                            // The left pixel goes in the low byte, so it is
                                            // written first.
                                            tmp = tmp | (TIMdataImg.pix[skip_after - j] << 8); //pixel 2

                                            zero16 = (ushort)tmp;
                                            bw_bmp.Write(zero16);
                                        }
                                        bw_bmp.Write(vwp);
                                        
                                        skip_after = skip_after - (TIMdataImg.Image_w * 2);
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    // No palette for 16 bits, so the pixel offset is 54.
                                    count = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = (TIMdataImg.Image_w) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = (TIMdataImg.Image_w) - 1; j > -1; j--)
                                        {
                                            tmp = (TIMdataImg.pix[skip_after - j]);
                                            // Bit 15 of each word is kept for the mask BMP, in the
                                            // same bottom-up order writeMaskFile writes its rows.
                                            maskData[maskCheck] = tmp >> 15;
                                            maskCheck++;
                                            //clut_col_tmp = A, BBBBB, GGGGG, RRRRR
                                            clut_col_tmp = (ushort)((((tmp >> 15) << 5 | (tmp & 31)) << 5 | ((tmp >> 5) & 31)) << 5 | ((tmp >> 10) & 31));
                                            // Same field swap as in bmp_to_tim, turned toward BMP
                                            // 555, with bit 15 left in place; e.g. 0x801F becomes
                                            // 0xFC00.
                                            bw_bmp.Write(clut_col_tmp);
                                        }
                                        bw_bmp.Write(vwp);
                                        skip_after = skip_after - (TIMdataImg.Image_w);
                                    }

                                    padValue = 0;
                                    tmp = int.Parse((fs_bmp.Position).ToString());

                                    // The file is padded with zero bytes to a multiple of 8.
                                    if (tmp % 8 != 0)
                                    {
                                        tmp = 8 - (tmp % 8);
                                        for (; tmp > 0; tmp--)
                                        {
                                            bw_bmp.Write(padValue);
                                        }
                                    }
                                    break;
                                }
                            case 24:
                                {
                                    count = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = ((TIMdataImg.Image_w / 3) * 2) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = ((TIMdataImg.Image_w / 3) * 2) - 1; j > -1; j--)
                                        {
                                            // Bytes written as B, G, R, the reverse of the TIM
                                            // order.
                                            rgb = BitConverter.GetBytes(TIMdataImg.pix[skip_after - j]);
                                            bw_bmp.Write(rgb[2]);
                                            bw_bmp.Write(rgb[1]);
                                            bw_bmp.Write(rgb[0]);
                                        }
                                        skip_after = skip_after - ((TIMdataImg.Image_w / 3) * 2);
                                        bw_bmp.Write(vwp);
                                    }

                                    padValue = 0;
                                    tmp = int.Parse((fs_bmp.Position).ToString());

                                    if (tmp % 8 != 0)
                                    {
                                        tmp = 8 - (tmp % 8);
                                        for (; tmp > 0; tmp--)
                                        {
                                            bw_bmp.Write(padValue);
                                        }
                                    }
                                    break;
                                }
                        }
                        //aggiorno l'header del file bmp la dimensione dell'imagine. ATTENZIONE partendo da 0x0000
                        tmp = int.Parse(fs_bmp.Position.ToString());
                        // The final position is the file size, patched at 0x02; the pixel offset
                        // saved in count goes to 0x0A.
                        fs_bmp.Position = 0x02;
                        bw_bmp.Write(tmp);

                        fs_bmp.Position = 0x0a;
                        bw_bmp.Write(count);
                        bw_bmp.Close();
                        fs_bmp.Close();

                        // "Extract mask image" is enabled by get_info only for 16-bit images; for
                        // other depths maskData stays all 0 and writeMaskFile would only show its
                        // message.
                        if (checkBox8.Checked == true)
                        {
                            writeMaskFile(newImage, maskFile, maskData);
                        }
                    }
                    else
                    {
                        bit = 0;
                    }
                }
                else
                {
                    bit = 0;
                }

                //chiudo
                bw_info.Close();
                fs_info.Close();
                br_tim.Close();
                fs_tim.Close();
                bw_info.Close();
                fs_info.Close();
            }
            catch(Exception ex)
            {
                if(br_tim != null)
                {
                    br_tim.Close();
                }
                if (fs_tim != null)
                {
                    fs_tim.Close();
                }
                if (bw_info != null)
                {
                    bw_info.Close();
                }
                if (fs_info!= null)
                {
                    fs_info.Close();
                }
                if(sw_pal != null)
                {
                    sw_pal.Close();
                }
                if (bw_pal != null)
                {
                    bw_pal.Close();
                }
                if(fs_pal != null)
                {
                    fs_pal.Close();
                }
                if (bw_bmp != null)
                {
                    bw_bmp.Close();
                }
                if (fs_bmp != null)
                {
                    fs_bmp.Close();
                }

                System.Windows.Forms.MessageBox.Show("An error occured during this operation:\n" + ex.Message, "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                bit = 0;
            }

            return bit;
        }

        /// <summary>
        /// Writes a 16-bit mask BMP with the headers of bmpImage: 0x0000 where the mask entry is 1
        /// and 0x7FFF elsewhere, which readMaskFile reads back as 1 and 0. With no entry equal to
        /// 1, no file is written and a message is shown. maskData must be in the BMP's bottom-up
        /// row order.
        /// </summary>
        public void writeMaskFile(string bmpImage, string maskImage, int[] maskData)
        {
            int i = 0;
            for (i = 0; i < maskData.Length; i++)
            {
                if (maskData[i] == 1)
                {
                    break;
                }
            }
            if (i < maskData.Length)
            {
                if (System.IO.File.Exists(maskImage) == true)
                {
                    System.IO.File.Delete(maskImage);
                }

                FileStream fs_input = new FileStream(bmpImage, FileMode.Open);
                BinaryReader br_in = new BinaryReader(fs_input);

                fs_input.Position = 0x0A;
                int bmpOffset = br_in.ReadInt32();

                fs_input.Position = 0x12;
                int bmpW = br_in.ReadInt32(); //w
                int bmpH = br_in.ReadInt32(); //h
                int skip = 0;
                int maskCount = 0;
                // Rows of w 16-bit pixels need 2 pad bytes when w is odd.
                if ((bmpW * 2) % 4 != 0)
                {
                    skip = 1;
                }
                fs_input.Position = 0;

                FileStream fs_output = new FileStream(maskImage, FileMode.CreateNew);
                BinaryWriter bw_out = new BinaryWriter(fs_output);
                // Everything before the pixels is copied, so size, depth and pixel offset match
                // the source image.
                bw_out.Write(br_in.ReadBytes(bmpOffset));
                br_in.Close();
                fs_input.Close();

                ushort write16 = 0;
                //write mask bit =0/white=1
                ushort writeMask = 0x7fff;
                for (i = 0; i < bmpH; i++)//pixel per row w*h
                {
                    for (int k = 0; k < bmpW; k++)
                    {
                        if (maskData[maskCount] == 1)
                        {
                            bw_out.Write(write16);
                        }
                        else
                        {
                            bw_out.Write(writeMask);
                        }
                        maskCount++;
                    }
                    if (skip == 1)//pad 2 bytes
                    {
                        // The pad is one 0x7FFF word.
                        bw_out.Write(writeMask);
                    }
                }
                // Then zero bytes up to a multiple of 8, as tim_to_bmp does.
                skip = int.Parse(fs_output.Position.ToString());
                byte padValue = 0;
                if (skip % 8 != 0) //pad last 2 byte
                {
                    skip = 8 - (skip % 8);
                    for (; skip > 0; skip--)
                    {
                        bw_out.Write(padValue);
                    }
                }
                bw_out.Close();
                fs_output.Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("No mask file found!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Exports the loaded TIM beside itself: "dir\face.tim" gives "dir\face.bmp", with info and
        /// palette in "dir\face_data\". With "Extract all clut" each CLUT gets its own "face_N.bmp"
        /// and "face_N.pal", names button2_Click maps back to "face".
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            // The preview is released and its .tmp deleted first; this handler does not draw it
            // again.
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }
            if (System.IO.File.Exists(name_tim_file + ".tmp") == true)
            {
                System.IO.File.Delete(name_tim_file + ".tmp");
            }
            string dir = tim_File.Substring(0, tim_File.LastIndexOf("."));
            string dir2 = dir + "_data\\";
            if (!Directory.Exists(dir2))
            {
                Directory.CreateDirectory(dir2);
            }
            dir2 = dir2 + dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            int ret = 0;
            //Single image
            if (checkBox1.Checked == false)
            {
                // When the option is disabled or only one CLUT exists, CLUT 0 is exported.
                if (checkBox1.Enabled == false || comboBox1.Items.Count == 1)
                {
                    ret = tim_to_bmp(tim_File, dir + ".bmp", dir2 + "_info.bin", dir2 + ".pal", 0, dir + "_mask.bmp");
                }
                else
                {
                    ret = tim_to_bmp(tim_File, dir + ".bmp", dir2 + "_info.bin", dir2 + ".pal", comboBox1.SelectedIndex, dir + "_mask.bmp");
                }
                if (ret == 1)
                {
                    System.Windows.Forms.MessageBox.Show("Bmp image extracted correctly!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Unsupported image!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else//Multi clut output
            {
                for (int i = 0; i < comboBox1.Items.Count; i++)
                {
                    ret = tim_to_bmp(tim_File, dir + "_" + i.ToString() + ".bmp", dir2 + "_info.bin", dir2 + "_" + i.ToString() + ".pal", i, dir + "_" + i.ToString() + "_mask.bmp");
                    // The loop stops at the first failure, so ret reports the last call made.
                    if (ret == 0)
                        break;
                }
                if (ret == 1)
                {
                    System.Windows.Forms.MessageBox.Show("All Bmp image extracted correctly!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Unsupported image!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Re-indexes a 4-bit BMP against the palette of an original 4-bit BMP: each pixel of
        /// newBmp is looked up by colour in orBmp's palette, the original palette is copied over
        /// the new one, and the pixels are rewritten with the indices found. Any other depth leaves
        /// both files as they are.
        /// </summary>
        public void clut_change(string newBmp, string orBmp)
        {
            // Opened once for reading and writing; the reader and the writer share this stream's
            // position.
            FileStream fs_new = new FileStream(newBmp, FileMode.OpenOrCreate);
            BinaryReader br_new = new BinaryReader(fs_new);
            BinaryWriter bw_new = new BinaryWriter(fs_new);

            FileStream fs_old = new FileStream(orBmp, FileMode.Open);
            BinaryReader br_old = new BinaryReader(fs_old);

            fs_new.Position = 0x1c;
            fs_old.Position = 0x1c;

            // Bit count of the original at 0x1C; only 4 is processed below, so 8 ends without
            // change.
            byte bit = br_old.ReadByte();

            if (bit == 4 || bit == 8)
            {
                fs_old.Position = 0x0A;
                fs_new.Position = 0x0A;
                int dataOld = br_old.ReadInt32();
                int dataNew = br_new.ReadInt32();

                fs_old.Position = 0x12;
                int bmpW = br_old.ReadInt32(); //w
                int bmpH = br_old.ReadInt32(); //h

                int sizeRow = 0;
                int sizeCol = 0;
                int contPalette = 0;

                byte color0 = 0;
                byte color1 = 0;

                int i = 0, k = 0;

                if (bit == 4)
                {
                    // sizeRow is the number of pixel bytes and sizeCol the number of pixels; both
                    // files are read back to back from their pixel offsets.
                    sizeRow = (bmpW / 2) * bmpH;
                    sizeCol = bmpW * bmpH;

                    //Create 2 palette
                    CLUT[] color = new CLUT[16];
                    CLUT[] colorAll = new CLUT[16];
                    fs_new.Position = 0x36; //clut start RGB A
                    fs_old.Position = 0x36; //clut start RGB A
                    // Both palettes start at 0x36 and are compared as 5-bit values, so colours
                    // differing only in their low 3 bits match.
                    for (k = 0; k < 16; k++)
                    {
                        color[k].R = br_old.ReadByte() >> 3;
                        color[k].G = br_old.ReadByte() >> 3;
                        color[k].B = br_old.ReadByte() >> 3;
                        color[k].STP = br_old.ReadByte();

                        colorAll[k].R = br_new.ReadByte() >> 3;
                        colorAll[k].G = br_new.ReadByte() >> 3;
                        colorAll[k].B = br_new.ReadByte() >> 3;
                        colorAll[k].STP = br_new.ReadByte();
                    }

                    BMPCOLOR[] bmpcolold;
                    BMPCOLOR[] bmpcolnew;

                    //Find colors between palette and save index
                    int[] colorSel = new int[sizeCol];
                    int[] colorAllIndex = new int[sizeCol];

                    bmpcolold = new BMPCOLOR[sizeCol];
                    bmpcolnew = new BMPCOLOR[sizeCol];

                    //set all byte color
                    fs_new.Position = dataNew;
                    fs_old.Position = dataOld;
                    System.Drawing.Color[] colorPlt = new System.Drawing.Color[sizeCol];
                    System.Drawing.Color[] colorPltAll = new System.Drawing.Color[sizeCol];

                    contPalette = 0;
                    for (k = 0; k < sizeRow; k++)
                    {
                        color0 = br_old.ReadByte();
                        color1 = br_new.ReadByte();

                        // Low nibble first, then the high nibble of the same byte.
                        colorSel[contPalette] = color0 & 0x0f;
                        colorAllIndex[contPalette] = color1 & 0x0f;
                        bmpcolold[contPalette].R = color[colorSel[contPalette]].R;
                        bmpcolold[contPalette].G = color[colorSel[contPalette]].G;
                        bmpcolold[contPalette].B = color[colorSel[contPalette]].B;

                        bmpcolnew[contPalette].R = colorAll[colorAllIndex[contPalette]].R;
                        bmpcolnew[contPalette].G = colorAll[colorAllIndex[contPalette]].G;
                        bmpcolnew[contPalette].B = colorAll[colorAllIndex[contPalette]].B;

                        colorPlt[contPalette] = System.Drawing.Color.FromArgb(bmpcolold[contPalette].R, bmpcolold[contPalette].G, bmpcolold[contPalette].B);
                        colorPltAll[contPalette] = System.Drawing.Color.FromArgb(bmpcolnew[contPalette].R, bmpcolnew[contPalette].G, bmpcolnew[contPalette].B);

                        contPalette++;

                        colorSel[contPalette] = color0 >> 4;
                        colorAllIndex[contPalette] = color1 >> 4;
                        bmpcolold[contPalette].R = color[colorSel[contPalette]].R;
                        bmpcolold[contPalette].G = color[colorSel[contPalette]].G;
                        bmpcolold[contPalette].B = color[colorSel[contPalette]].B;

                        bmpcolnew[contPalette].R = colorAll[colorAllIndex[contPalette]].R;
                        bmpcolnew[contPalette].G = colorAll[colorAllIndex[contPalette]].G;
                        bmpcolnew[contPalette].B = colorAll[colorAllIndex[contPalette]].B;

                        colorPlt[contPalette] = System.Drawing.Color.FromArgb(bmpcolold[contPalette].R, bmpcolold[contPalette].G, bmpcolold[contPalette].B);
                        colorPltAll[contPalette] = System.Drawing.Color.FromArgb(bmpcolnew[contPalette].R, bmpcolnew[contPalette].G, bmpcolnew[contPalette].B);

                        contPalette++;
                    }

                    // Each pixel takes the first index k whose original colour equals its new
                    // colour. The search expects every colour to exist in the original palette;
                    // otherwise k passes 15 and the array access throws IndexOutOfRangeException.
                    for (i = 0; i < sizeCol; i++)
                    {
                        k = 0;
                        while (colorPltAll[i] != System.Drawing.Color.FromArgb(color[k].R, color[k].G, color[k].B))
                        {
                            k++;
                        }
                        colorAllIndex[i] = k;
                    }

                    fs_new.Position = 0x36;
                    fs_old.Position = 0x36;
                    // The original's 64-byte palette replaces the new file's palette.
                    bw_new.Write(br_old.ReadBytes(64));

                    fs_new.Position = dataNew;
                    fs_old.Position = dataOld;
                    // Indices are packed two per byte in the order they were read, the first in
                    // the low nibble.
                    for (i = 0; i < sizeCol; i++)
                    {
                        k = colorAllIndex[i];
                        i++;
                        color0 = (byte)(k | (colorAllIndex[i] << 4));
                        bw_new.Write(color0);
                    }
                }
            }
            bw_new.Close();
            br_new.Close();
            fs_new.Close();
            br_old.Close();
            fs_old.Close();
        }

        /// <summary>
        /// Stores the chosen TIM in the static strTIMClutFile before Form3 is created and shown
        /// modally.
        /// </summary>
        private void button4_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog ip = new OpenFileDialog();
            ip.Filter = "Ps1 TIM Image|*.tim";
            if (ip.ShowDialog() == DialogResult.OK)
            {
                strTIMClutFile = ip.FileName;
                Form3 fm = new Form3();
                fm.ShowDialog();
            }
        }

        /// <summary>
        /// A palette from file supplies its own flag per colour, so the black and all-colour
        /// options are disabled while it is on; both are cleared either way.
        /// </summary>
        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox4.Checked == true)
            {
                checkBox2.Enabled = false;
                checkBox3.Enabled = false;
                checkBox2.Checked = false;
                checkBox3.Checked = false;
            }
            else
            {
                checkBox2.Enabled = true;
                checkBox3.Enabled = true;
                checkBox2.Checked = false;
                checkBox3.Checked = false;
            }
        }

        /// <summary>
        /// Multi-image mode uses none of the single-image options, so they are cleared and disabled
        /// and the images-per-block selector appears with "2" selected; unticking enables them
        /// again, all cleared.
        /// </summary>
        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox6.Checked == true)
            {
                checkBox4.Enabled = false;
                checkBox4.Checked = false;
                checkBox2.Enabled = false;
                checkBox3.Enabled = false;
                checkBox5.Enabled = false;
                checkBox7.Enabled = false;
                checkBox2.Checked = false;
                checkBox3.Checked = false;
                checkBox5.Checked = false;
                checkBox7.Checked = false;
                comboBox2.Enabled = true;
                comboBox2.Visible = true;
                label4.Visible = true;
                comboBox2.SelectedIndex = 0;
            }
            else
            {
                checkBox4.Enabled = true;
                checkBox4.Checked = false;
                checkBox2.Enabled = true;
                checkBox3.Enabled = true;
                checkBox5.Enabled = true;
                checkBox7.Enabled = true;
                checkBox2.Checked = false;
                checkBox3.Checked = false;
                checkBox5.Checked = false;
                checkBox7.Checked = false;
                comboBox2.Enabled = false;
                comboBox2.Visible = false;
                label4.Visible = false;
            }
        }

        /// <summary>
        /// Writes a preview BMP of one CLUT of a TIM, decoding it as tim_to_bmp does but without
        /// the info, palette and mask files. Returns 1 on success and 0 otherwise.
        /// </summary>
        public int tim_to_tmp(string timName, string newImage, int clut_index)
        {
            FileStream fs_tim = null;
            BinaryReader br_tim = null;
            FileStream fs_bmp = null;
            BinaryWriter bw_bmp = null;

            TIM TIMdata = new TIM();
            ImageTim TIMdataImg = new ImageTim();

            int tmp;
            int cskip, count, count2 = 0;
            byte[] rgb;
            byte[] vwp;
            int skip, skip_after;
            byte padValue;
            byte[] plt = new byte[2];

            int bit = 1;
            int i, j;

            try
            {
                fs_tim = new FileStream(timName, FileMode.Open);
                br_tim = new BinaryReader(fs_tim);
                tmp = br_tim.ReadInt32();
                TIMdata.ID = tmp & 0xFF;
                TIMdata.version = (tmp >> 8) & 0xFF;
                TIMdata.reserved = (tmp >> 16);
                if (TIMdata.ID == 0x00000010)
                {
                    //is a tim image
                    //read image info
                    tmp = br_tim.ReadInt32();
                    TIMdata.PMODE = 0x00000007 & tmp;
                    TIMdata.CF = 1 & (tmp >> 3);
                    TIMdata.reserved2 = tmp >> 4;
                    if (TIMdata.CF == 1)
                    {
                        //clut data exist
                        if (TIMdata.PMODE == 0)
                        {
                            // Same CLUT count formula as get_info, so the list's indices select
                            // CLUTs decoded here.
                            TIMdata.CLUT_num = (br_tim.ReadInt32() - 12) / 32;

                        }
                        else
                        {
                            TIMdata.CLUT_num = (br_tim.ReadInt32() - 12) / 512;
                        }
                        TIMdata.CLUT_dx = br_tim.ReadInt16();
                        TIMdata.CLUT_dy = br_tim.ReadInt16();
                        TIMdata.CLUT_w = br_tim.ReadInt16();
                        TIMdata.CLUT_h = br_tim.ReadInt16();

                        if (TIMdata.PMODE == 0)
                        {
                            TIMdata.CLUT_data = new CLUT[TIMdata.CLUT_num, 16];
                            count = 16;
                        }
                        else
                        {
                            TIMdata.CLUT_data = new CLUT[TIMdata.CLUT_num, 256];
                            count = 256;
                        }

                        i = 0;
                        while (i < TIMdata.CLUT_num)
                        {
                            j = 0;
                            while (j < count)
                            {
                                tmp = br_tim.ReadUInt16();

                                TIMdata.CLUT_data[i, j].R = (tmp & 0x001f) << 3; //31
                                TIMdata.CLUT_data[i, j].G = ((tmp >> 5) & 0x001f) << 3; //992
                                TIMdata.CLUT_data[i, j].B = ((tmp >> 10) & 0x001f) << 3; //31744
                                TIMdata.CLUT_data[i, j].STP = ((tmp >> 15) & 0x0001);
                                j++;
                            }
                            i++;
                        }
                    }
                    int tmpBit = 0;

                    switch (TIMdata.PMODE)
                    {
                        case 0:
                            {
                                tmpBit = 4;
                                break;
                            }
                        case 1:
                            {
                                tmpBit = 8;
                                break;
                            }
                        case 2:
                            {
                                tmpBit = 16;
                                break;
                            }
                        case 3:
                            {
                                tmpBit = 24;
                                break;
                            }
                        default:
                            {
                                System.Windows.Forms.MessageBox.Show("Mixed mode image unsupported!");
                                break;
                            }
                    }
                    if (tmpBit != 0)
                    {
                        fs_tim.Position = fs_tim.Position + 4; //skip image data
                        TIMdataImg.Image_dx = br_tim.ReadInt16(); //w
                        TIMdataImg.Image_dy = br_tim.ReadInt16(); //h
                        TIMdataImg.Image_w = br_tim.ReadInt16(); //w
                        TIMdataImg.Image_h = br_tim.ReadInt16(); //h
                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    //4 bit each pixth
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w * 4) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 8:
                                {
                                    //2 bit each pixel
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w * 2) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 16:
                                {
                                    //use all 16 bit for each pixel
                                    TIMdataImg.pixel_count = (TIMdataImg.Image_w) * TIMdataImg.Image_h;
                                    break;
                                }
                            case 24: //ok
                                {
                                    //24bit make image width less
                                    TIMdataImg.pixel_count = ((TIMdataImg.Image_w / 3) * 2) * TIMdataImg.Image_h; //2/3
                                    break;
                                }
                        }

                        TIMdataImg.pix = new int[TIMdataImg.pixel_count];
                        TIMdataImg.pix_color = new System.Drawing.Color[TIMdataImg.pixel_count];

                        count = TIMdataImg.pixel_count;
                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    skip = TIMdataImg.Image_w * 4;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);
                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    skip = TIMdataImg.Image_w * 2;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);

                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    skip = TIMdataImg.Image_w * 2;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);

                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            case 24:
                                {
                                    skip = (TIMdataImg.Image_w / 3) * 2 * 3;
                                    if (skip % 4 != 0)
                                    {
                                        skip = 4 - (skip % 4);

                                        vwp = new byte[skip];
                                    }
                                    else
                                    {
                                        vwp = new byte[0];
                                    }
                                    break;
                                }
                            default:
                                {
                                    vwp = new byte[0];
                                    break;
                                }
                        }

                        i = 0;
                        while (i < count)
                        {
                            switch (tmpBit)
                            {
                                case 4:
                                    {
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = (tmp & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 4 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 8 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = (tmp >> 12 & 15);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        break;
                                    }
                                case 8:
                                    {
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = (tmp & 255);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        i++;

                                        TIMdataImg.pix[i] = ((tmp >> 8) & 255);
                                        TIMdataImg.pix_color[i] = ColorConvert(TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].R, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].G, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].B, TIMdata.CLUT_data[clut_index, TIMdataImg.pix[i]].STP);
                                        break;
                                    }
                                case 16:
                                    {
                                        tmp = br_tim.ReadUInt16();
                                        TIMdataImg.pix[i] = tmp;
                                        //clut_col_tmp= A, BBBBB, GGGGG, RRRRR
                                        break;
                                    }
                                case 24:
                                    {
                                        rgb = new byte[4];
                                        rgb[0] = br_tim.ReadByte();
                                        rgb[1] = br_tim.ReadByte();
                                        rgb[2] = br_tim.ReadByte();
                                        TIMdataImg.pix[i] = BitConverter.ToInt32(rgb, 0);
                                        break;
                                    }
                            }
                            i++;
                        }

                        byte[] TMPImageHeader = { (byte)'B', (byte)'M' };
                        int padding = 0;
                        ushort zero16 = 0;
                        if (System.IO.File.Exists(newImage) == true)
                        {
                            System.IO.File.Delete(newImage);
                        }
                        fs_bmp = new FileStream(newImage, FileMode.Create);
                        bw_bmp = new BinaryWriter(fs_bmp);
                        bw_bmp.Write(TMPImageHeader); //0x0000h
                        bw_bmp.Write(padding); //0x0002h
                        bw_bmp.Write(padding); //0x0006
                        //Write bmp header all image
                        //bit for color depth

                        tmp = 118;
                        bw_bmp.Write(tmp);
                        tmp = 40;
                        bw_bmp.Write(tmp); //0x000ah
                        switch (TIMdata.PMODE)
                        {
                            case 0:
                                {
                                    tmp = TIMdataImg.Image_w * 4;
                                    break;
                                }
                            case 1:
                                {
                                    tmp = TIMdataImg.Image_w * 2;
                                    break;
                                }
                            case 2:
                                {
                                    tmp = TIMdataImg.Image_w;
                                    break;
                                }
                            case 3:
                                {
                                    tmp = (TIMdataImg.Image_w / 3) * 2;
                                    break;
                                }
                        }
                        bw_bmp.Write(tmp); //0x0012 always w 1
                        bw_bmp.Write(TIMdataImg.Image_h); //0x0016 always h 1
                        zero16 = 1;
                        bw_bmp.Write(zero16);
                        zero16 = ushort.Parse(tmpBit.ToString());
                        bw_bmp.Write(zero16); //0x001ch
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);
                        bw_bmp.Write(padding);

                        byte tmpParse = 0;
                        int[] maskData = new int[TIMdataImg.pix.Length];
                        int maskCheck = 0;

                        switch (tmpBit)
                        {
                            case 4:
                                {
                                    for (i = 0; i < 16; i++) //palette RGB
                                    {
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].B;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].G;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].R;
                                        bw_bmp.Write(tmpParse);
                                        // The fourth palette byte is always 0 here, while
                                        // tim_to_bmp writes 255 where STP is 1.
                                        tmpParse = 0;
                                        bw_bmp.Write(tmpParse);
                                    }
                                    // count2 holds the pixel offset written to 0x0A, 118 for 4-bit
                                    // images.
                                    count2 = int.Parse(fs_bmp.Position.ToString());

                                    skip_after = (TIMdataImg.Image_w * 4) * TIMdataImg.Image_h - 1;
                                    //padding 
                                    if (((TIMdataImg.Image_w * 2) % 4) == 0)
                                    {
                                        cskip = 0;
                                    }
                                    else
                                    {
                                        cskip = 1;
                                    }

                                    for (i = 0; i < TIMdataImg.Image_h; i++) //h
                                    {
                                        for (j = (TIMdataImg.Image_w * 4) - 1; j > 0; j--) //w
                                        {
                                            tmp = TIMdataImg.pix[skip_after - j];
                                            tmp = tmp << 4;
                                            j--;
                                            tmp = tmp | (TIMdataImg.pix[skip_after - j]); //pixel, pixel, next byte and j--
                                            tmpParse = (byte)tmp;
                                            bw_bmp.Write(tmpParse);
                                        }
                                        bw_bmp.Write(vwp);
                                        if (cskip == 1)
                                        {
                                            bw_bmp.Write(plt);
                                        }
                                        skip_after = skip_after - (TIMdataImg.Image_w * 4);
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    for (i = 0; i < 256; i++) //palette RGB
                                    {
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].B;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].G;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = (byte)TIMdata.CLUT_data[clut_index, i].R;
                                        bw_bmp.Write(tmpParse);
                                        tmpParse = 0;
                                        bw_bmp.Write(tmpParse);
                                    }
                                    count2 = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = (TIMdataImg.Image_w * 2) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = (TIMdataImg.Image_w * 2) - 1; j > 0; j--)
                                        {
                                            tmp = TIMdataImg.pix[skip_after - j];
                                            j--;
                                            tmp = tmp | (TIMdataImg.pix[skip_after - j] << 8); //pixel 2

                                            zero16 = (ushort)tmp;
                                            bw_bmp.Write(zero16);
                                        }
                                        bw_bmp.Write(vwp);
                                        skip_after = skip_after - (TIMdataImg.Image_w * 2);
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    count2 = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = (TIMdataImg.Image_w) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = (TIMdataImg.Image_w) - 1; j > -1; j--)
                                        {
                                            tmp = TIMdataImg.pix[skip_after - j];
                                            maskData[maskCheck] = tmp >> 15;
                                            maskCheck++;
                                            //clut_col_tmp = A, BBBBB, GGGGG, RRRRR
                                            zero16 = (ushort)((((tmp >> 15) << 5 | (tmp & 31)) << 5 | ((tmp >> 5) & 31)) << 5 | ((tmp >> 10) & 31));
                                            bw_bmp.Write(zero16);
                                        }
                                        bw_bmp.Write(vwp);
                                        skip_after = skip_after - (TIMdataImg.Image_w);
                                    }
                                    padValue = 0;
                                    tmp = int.Parse(fs_bmp.Position.ToString());

                                    if (tmp % 8 != 0)
                                    {
                                        tmp = 8 - (tmp % 8);
                                        for (; tmp > 0; tmp--)
                                        {
                                            bw_bmp.Write(padValue);
                                        }
                                    }
                                    break;
                                }
                            case 24:
                                {
                                    count2 = int.Parse(fs_bmp.Position.ToString());

                                    //the skip write where read image data
                                    skip_after = ((TIMdataImg.Image_w / 3) * 2) * TIMdataImg.Image_h - 1;
                                    for (i = 0; i < TIMdataImg.Image_h; i++)
                                    {
                                        for (j = ((TIMdataImg.Image_w / 3) * 2) - 1; j > -1; j--)
                                        {
                                            rgb = BitConverter.GetBytes(TIMdataImg.pix[skip_after - j]);
                                            bw_bmp.Write(rgb[2]);
                                            bw_bmp.Write(rgb[1]);
                                            bw_bmp.Write(rgb[0]);
                                        }
                                        skip_after = skip_after - ((TIMdataImg.Image_w / 3) * 2);
                                        bw_bmp.Write(vwp);
                                    }
                                    padValue = 0;
                                    tmp = int.Parse(fs_bmp.Position.ToString());

                                    if (tmp % 8 != 0)
                                    {
                                        tmp = 8 - (tmp % 8);
                                        for (; tmp > 0; tmp--)
                                        {
                                            bw_bmp.Write(padValue);
                                        }
                                    }
                                    break;
                                }
                        }
                        //aggiorno l'header del file bmp la dimensione dell'imagine. ATTENZIONE partendo da 0x0000
                        tmp = int.Parse(fs_bmp.Position.ToString());
                        // File size and pixel offset are patched last, as in tim_to_bmp.
                        fs_bmp.Position = 0x02;
                        bw_bmp.Write(tmp);

                        fs_bmp.Position = 0x0a;
                        bw_bmp.Write(count2);
                        bw_bmp.Close();
                        fs_bmp.Close();
                    }
                    else
                    {
                        bit = 0;
                    }
                }
                else
                {
                    bit = 0;
                }
                br_tim.Close();
                fs_tim.Close();
            }
            catch (Exception ex)
            {
                if (br_tim != null)
                {
                    br_tim.Close();
                }
                if (fs_tim != null)
                {
                    fs_tim.Close();
                }
                System.Windows.Forms.MessageBox.Show("An error occured during this operation:\n" + ex.Message, "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                bit = 0;
            }
            return bit;
        }

        /// <summary>
        /// Draws the chosen CLUT into name_tim_file + ".tmp" and shows it. The old image is
        /// disposed first because Image.FromFile keeps that file locked, while tim_to_tmp deletes
        /// and rewrites it.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pictureBox1.Image != null)
                {
                    pictureBox1.Image.Dispose();
                    pictureBox1.Image = null;
                }
                // tim_to_tmp shows its own errors and returns 0; loading a missing or partial file
                // then throws and ends in the catch.
                tim_to_tmp(name_tim_file, name_tim_file + ".tmp", comboBox1.SelectedIndex);
                pictureBox1.Image = Image.FromFile(name_tim_file + ".tmp");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Wrong Bmp image:\n" + ex.Message, "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                pictureBox1.Image = null;
            }
        }

        /// <summary>
        /// Disposes the preview to unlock the temporary BMP, then deletes it.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }
            if (System.IO.File.Exists(name_tim_file + ".tmp") == true)
            {
                System.IO.File.Delete(name_tim_file + ".tmp");
            }
        }

        /// <summary>
        /// Selects the first palette format by default.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            comboBox3.SelectedIndex = 0;
        }

        /// <summary>
        /// Stores the chosen TIM in the static strTIMClutFile before Form4 is created and shown
        /// modally.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            OpenFileDialog ip = new OpenFileDialog();
            ip.Filter = "Ps1 TIM Image|*.tim";
            if (ip.ShowDialog() == DialogResult.OK)
            {
                strTIMClutFile = ip.FileName;
                Form4 fm = new Form4();
                fm.ShowDialog();
            }
        }

        /// <summary>
        /// Picks a BMP for depth conversion. bmpBit reads its depth and, for a 4- or 8-bit file,
        /// also rewrites it through bmpClutFixer. The target list holds every depth except the
        /// current one, so an 8-bit file offers 4, 16 and 24.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            comboBox4.Items.Clear();
            OpenFileDialog ip = new OpenFileDialog();
            ip.Filter = "BMP Image file|*.bmp";
            if (ip.ShowDialog() == DialogResult.OK)
            {
                int bit = bmpBit(ip.FileName);
                label8.Text = bit.ToString();
                bmp1_File = ip.FileName;
                bit1_File = bit;
                button7.Enabled = true;
                if (bit != 4)
                {
                    comboBox4.Items.Add("4");
                }
                if (bit != 8)
                {
                    comboBox4.Items.Add("8");
                }
                if (bit != 16)
                {
                    comboBox4.Items.Add("16");
                }
                if (bit != 24)
                {
                    comboBox4.Items.Add("24");
                }
                // Index 0 always exists, since at least three depths were added.
                comboBox4.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Saves a copy of the chosen BMP in the selected depth as
        /// "&lt;name&gt;_&lt;bits&gt;bit.bmp" through Bitmap.Clone with the matching PixelFormat,
        /// e.g. "face.bmp" at 16 bits gives "face_16bit.bmp". The button is then disabled until
        /// another file is opened.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            int bitSel = int.Parse(comboBox4.SelectedItem.ToString());

            // The source Bitmap keeps its file open until it is disposed after saving.
            Bitmap myBmp = new Bitmap(bmp1_File);
            string newBmpFile = bmp1_File.Substring(0, bmp1_File.LastIndexOf(".")) + "_" + bitSel.ToString() + "bit.bmp";
            if (System.IO.File.Exists(newBmpFile) == true)
            {
                System.IO.File.Delete(newBmpFile);
            }
            Bitmap myNewBmp = null;

            switch (bitSel)
            {
                case 4:
                    {
                        myNewBmp = myBmp.Clone(new Rectangle(0, 0, myBmp.Width, myBmp.Height), System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
                        break;
                    }
                case 8:
                    {
                        myNewBmp = myBmp.Clone(new Rectangle(0, 0, myBmp.Width, myBmp.Height), System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                        break;
                    }
                case 16:
                    {
                        myNewBmp = myBmp.Clone(new Rectangle(0, 0, myBmp.Width, myBmp.Height), System.Drawing.Imaging.PixelFormat.Format16bppRgb555);
                        break;
                    }
                case 24:
                    {
                        myNewBmp = myBmp.Clone(new Rectangle(0, 0, myBmp.Width, myBmp.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        break;
                    }
            }
            myNewBmp.Save(newBmpFile);
            myBmp.Dispose();
            myNewBmp.Dispose();

            System.Windows.Forms.MessageBox.Show("Image converted!", "Tim Tool", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            button7.Enabled = false;
            comboBox4.Items.Clear();
        }
    }
}
