/*
 * Holds the form's working state and the steps that reset, draw and save it. init_param restores
 * every condition block to its defaults but keeps the folders and history. Pixel2X/Pixel2Y and
 * X2Pixel/Y2Pixel convert between screen pixels and section coordinates around the center td, dl
 * at scl pixels per metre, and ScreenDisp uses them to paint the current section PoDan into
 * pictureBox1's bitmap. MenuDsp enables commands for a mode and rebuilds the history items from
 * env.dfile, which FormClosing writes to FilePath2.env. OdanSort and DLH_Cal keep the section list
 * ordered and each line's numbering consistent after edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public partial class MainForm : Form
    {
        //****  作業環境・表示・条件  ****
        public static Denv env = new Denv();            // 環境（YMSChk からも参照するので static）
        public odn_disp odsp = new odn_disp();          // 表示（scl = 1m あたりの画素数、td/dl = 画面中心）
        public odn_ctrl ocl = new odn_ctrl { DanPnt = -1, LinePnt = -1, BLinePnt = -1 };  // 選択中の断面・土層線（-1:なし）
        public odn_zumen ozm = new odn_zumen();         // 作図条件
        public odn_cal ocal = new odn_cal();            // 計算条件
        public odn_dosou vds = new odn_dosou();         // 土層条件（土層線 N の下の土 = vds[N-1]）
        public List<Odan_Dan> oDan = new List<Odan_Dan>();  // 全断面
        public Odan_Dan PoDan = new Odan_Dan();         // 表示・編集中の断面
        public Odan_Dan PoDan_Bak = new Odan_Dan();     // 取り消し用
        public Odan_Dan PoDan_Mou = new Odan_Dan();     // マウス編集のプレビュー元
        public Odan_Kei PoKei = new Odan_Kei();
        public WakuForm wf;                             // 作図枠（モードレス）
        public Cursor pHand, gHand, magnify;
        public const double GOSA = 0.0001;

        //  起動後（ライセンスの確認と有効期限の警告）
        //
        private void MainForm_Shown(object sender, EventArgs e)
        {
            Protect.check_start();
            MainForm_Resize(sender, e);     // Mono は Load 中の最大化で Resize を出さない: 今の大きさで描き直し、読んだ履歴をメニューへ
        }

        //  窓を閉じるときに環境情報を退避
        //
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (env.vdtch == 1)
            {
                DialogResult ret = MessageBox.Show("ファイルが保存されていません。保存しますか?", "", MessageBoxButtons.YesNoCancel);
                // Saving goes through the overwrite handler; the check below treats vdtch still
                // being 1 as an unsaved file and keeps the window open.
                if (ret == DialogResult.Yes) OverWriteMenuItem_Click(sender, e);
                // キャンセル、または保存されなかったときは閉じない
                if (ret == DialogResult.Cancel || (ret == DialogResult.Yes && env.vdtch == 1))
                {
                    e.Cancel = true;
                    return;
                }
            }
            try
            {
                // Written on every close that gets past the prompt, even after the user declines
                // to save: data folder, base name, then the five history paths, one per line, in
                // Shift_JIS.
                using (StreamWriter sw = new StreamWriter(Path.Combine(env.vpath, "FilePath2.env"), false, Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.WriteLine("{0}", env.dpath);
                    sw.WriteLine("{0}", env.bname);
                    for (int i = 0; i < 5; i++)
                        sw.WriteLine("{0}", env.dfile[i]);
                }
            }
            catch (Exception e2)
            {
                // A failed write only shows the message; closing still goes ahead and the license
                // logout below still runs.
                MessageBox.Show(e2.Message);
            }
            Protect.check_end();
        }

        //  終了
        //
        private void EndMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        //  パラメータの初期化（起動時と新規作成時。フォルダと履歴は残す）
        //
        public void init_param()
        {
            // vpath always becomes the program folder, while dpath keeps any earlier value and
            // falls back to vpath only when unset.
            env.vpath = Application.StartupPath;
            if (env.dpath == null) env.dpath = env.vpath;
            for (int i = 0; i < 5; i++)
                if (env.dfile[i] == null) env.dfile[i] = "";
            env.fname = "";
            env.bname = "";
            // vdtch 0 marks the data as saved, so closing right after a reset does not prompt.
            env.vdtch = 0;
            env.mstch = 0;
            env.edit_mode = 0;
            env.mouse_mode = 0;
            env.MouseSelect = 0;
            env.CurPoint = 0;
            env.CurPoint1 = 0;
            env.CurLine = 0;
            env.CurDanmen = 0;

            // A fresh odn_disp drops the earlier view; only scl (1 pixel per metre) and zoom are
            // set here.
            odsp = new odn_disp();
            odsp.scl = 1.0;
            odsp.zoom = 1.0;
            Color[] col = { Color.Red, Color.Lime, Color.Yellow, Color.Cyan, Color.Magenta, Color.Orange, Color.White, Color.Pink,
                            Color.LightGreen, Color.SkyBlue, Color.Violet, Color.Gold, Color.DimGray, Color.White, Color.Gray, Color.Gray };
            col.CopyTo(odsp.color, 0);      // 0～11:土層線 12:グリッド 13:作図枠

            // -1 means nothing is selected; MenuDsp disables the section commands while DanPnt is
            // below 0.
            ocl = new odn_ctrl { DanPnt = -1, LinePnt = -1, BLinePnt = -1 };

            ocal = new odn_cal();
            ocal.kankaku = 20.0;
            ocal.keta_k = 2;
            ocal.keta_v = 1;
            ocal.keta_a = 2;
            ocal.kc_file = "";
            ocal.km_file = "";
            ocal.ka_file = "";
            // All 20 calculation switches start on.
            for (int i = 0; i < 20; i++) ocal.CalSW[i] = 1;

            vds = new odn_dosou();
            string[] nm = { "土　　砂", "軟 岩 Ⅰ", "軟 岩 Ⅱ", "中 硬 岩", "硬　　岩", "予 備 １", "予 備 ２", "予 備 ３", "予 備 ４", "予 備 ５", "予 備 ６" };
            for (int i = 0; i < 20; i++)
            {
                // Only the first 11 of the 20 soil names are filled; the rest become empty
                // strings.
                vds.name[i] = i < nm.Length ? nm[i] : "";
                vds.usw[i] = 0;
                vds.rit1[i] = 1.0;
                vds.rit2[i] = 1.0;
            }
            // Only soil 0 starts enabled; PopUpForm lists a soil only when its usw is 1.
            vds.usw[0] = 1;

            ozm = new odn_zumen();
            ozm.SclH = 100.0;       // 縮尺 1/SclH（横）
            ozm.SclV = 100.0;       // 縮尺 1/SclV（縦）
            ozm.SizeH = 420.0;      // 用紙 mm
            ozm.SizeV = 297.0;
            ozm.GridH = 1.0;        // グリッド m
            ozm.GridV = 1.0;
            ozm.MojiS = 5.0;        // 断面名の文字高 mm
            ozm.MojiH = 3.0;
            ozm.NameX = 20.0;       // 断面名の位置（枠左上から mm）
            ozm.NameY = 20.0;

            // The list is cleared in place rather than replaced, so other holders of oDan see it
            // empty as well.
            oDan.Clear();
            PoDan = new Odan_Dan();
            ComboBox_Name.Items.Clear();
        }

        //  画素 ⇔ 座標（画面中心が td, dl。高さは上向き）
        //
        public double Pixel2X(int px)
        {
            // Example: with gsx 800, td 100 and scl 2, pixel 500 maps to 100 + (500 - 400) / 2 =
            // 150.
            return odsp.td + (px - odsp.gsx / 2.0) / odsp.scl;
        }
        public double Pixel2Y(int py)
        {
            // Screen y grows downward while height grows upward, hence the minus: with gsy 600, dl
            // 50 and scl 2, pixel 100 gives 50 - (100 - 300) / 2 = 150.
            return odsp.dl - (py - odsp.gsy / 2.0) / odsp.scl;
        }
        public int X2Pixel(double x)
        {
            // Clamped to ±1e6 before the int cast, so a far-off point under heavy zoom still gives
            // a bounded pixel instead of an out-of-range cast.
            return (int)Math.Max(-1e6, Math.Min(1e6, Math.Round((x - odsp.td) * odsp.scl + odsp.gsx / 2.0)));
        }
        public int Y2Pixel(double y)
        {
            return (int)Math.Max(-1e6, Math.Min(1e6, Math.Round(odsp.gsy / 2.0 - (y - odsp.dl) * odsp.scl)));
        }

        //  画面表示（PoDan の土層線、選択中の土層線、作図モードでは作図枠とグリッド）
        //
        public bool ScreenDisp()
        {
            Bitmap bmp = (Bitmap)pictureBox1.Image;
            // Nothing is drawn until pictureBox1 has an image; the caller sees false.
            if (bmp == null) return false;
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // Edit modes from 300 up also draw the grid and the drawing frame.
            if (env.edit_mode >= 300)
            {
                Pen gp = new Pen(odsp.color[12]);
                // A grid direction is drawn only when its spacing is at least 4 pixels: GridH 1 m
                // at scl 3 gives 3 px and is skipped. x starts at the first multiple of GridH at
                // or right of the left edge.
                if (ozm.GridH * odsp.scl >= 4)
                    for (double x = Math.Ceiling(Pixel2X(0) / ozm.GridH) * ozm.GridH; x <= Pixel2X(odsp.gsx); x += ozm.GridH)
                        g.DrawLine(gp, X2Pixel(x), 0, X2Pixel(x), odsp.gsy);
                // Starts at the lowest visible height, Pixel2Y(gsy), rounded up to a multiple of
                // GridV, and steps up to the top edge Pixel2Y(0).
                if (ozm.GridV * odsp.scl >= 4)
                    for (double y = Math.Ceiling(Pixel2Y(odsp.gsy) / ozm.GridV) * ozm.GridV; y <= Pixel2Y(0); y += ozm.GridV)
                        g.DrawLine(gp, 0, Y2Pixel(y), odsp.gsx, Y2Pixel(y));
                gp.Dispose();
                // 作図枠（WakuX, WakuY が枠の中心）
                double w = ozm.SizeH * ozm.SclH / 1000.0, h = ozm.SizeV * ozm.SclV / 1000.0;
                // w and h are the paper size in metres at scale, for example 420 mm at 1/100 gives
                // 42 m. y1 uses the top edge WakuY + h/2 because pixel y runs downward.
                int x1 = X2Pixel(ozm.WakuX - w / 2), y1 = Y2Pixel(ozm.WakuY + h / 2);
                Pen fp = new Pen(odsp.color[13]);
                g.DrawRectangle(fp, x1, y1, X2Pixel(ozm.WakuX + w / 2) - x1, Y2Pixel(ozm.WakuY - h / 2) - y1);
                fp.Dispose();
            }

            for (int k = 0; k < 12; k++)
            {
                Pen p = new Pen(odsp.color[k], k == ocl.LinePnt ? 3 : 1);
                List<OdanLH> lh = PoDan.lh[k];
                for (int i = 0; i < lh.Count; i++)
                {
                    // A point with a negative no or a coordinate beyond ±9000 is skipped, and a
                    // segment needs both ends to pass the same test, so such a point splits the
                    // line.
                    if (lh[i].no < 0 || Math.Abs(lh[i].ll) > 9000 || Math.Abs(lh[i].hh) > 9000) continue;
                    int sx = X2Pixel(lh[i].ll), sy = Y2Pixel(lh[i].hh);
                    if (k == ocl.LinePnt) g.DrawRectangle(Pens.White, sx - 2, sy - 2, 4, 4);
                    if (i + 1 < lh.Count && lh[i + 1].no >= 0 && Math.Abs(lh[i + 1].ll) <= 9000 && Math.Abs(lh[i + 1].hh) <= 9000)
                        g.DrawLine(p, sx, sy, X2Pixel(lh[i + 1].ll), Y2Pixel(lh[i + 1].hh));
                }
                p.Dispose();
            }
            g.Dispose();
            pictureBox1.Image = bmp;
            return true;
        }

        //  メニューの切り替え
        //  0:通常 1:マウス編集 2:横断作図 3:作図枠配置 9:すべて無効
        //
        public bool MenuDsp(int mode)
        {
            // dan is true while a section is selected; the edit, delete, mouse and draw commands
            // follow it in every mode.
            bool m0 = mode == 0, dan = ocl.DanPnt >= 0;
            FileMenuItem.Enabled = m0;
            DispMenuItem.Enabled = mode <= 2;
            DanmenMenuItem.Enabled = m0;
            MouseEditModeMenuItem.Enabled = mode == 1;
            DanDrawModeMenuItem.Enabled = mode == 2;
            SetModeMenuItem.Enabled = m0;
            HelpMenuItem.Enabled = m0;
            DanEditMenuItem.Enabled = CDanEditMenuItem.Enabled = dan;
            DanDeleteMenuItem.Enabled = CDanDeketeMenuItem.Enabled = dan;
            MouseModeMenuItem.Enabled = CMouseModeMenuItem.Enabled = dan;
            DrawModeMenuItem.Enabled = CDrawModeMenuItem.Enabled = dan;
            ComboBox_Name.Enabled = m0;
            ComboBox_Dosou.Enabled = mode <= 1;
            foreach (ToolStripButton b in new ToolStripButton[] { NewButton, OpenButton, SaveButton, CsvInButton, CsvOutButton, DispSetButton })
                b.Enabled = m0;
            foreach (ToolStripButton b in new ToolStripButton[] { AllDispButton, ZoomInButton, ZoomOutButton, AreaInButton, AreaOutButton, AreaMoveButton })
            {
                b.Enabled = mode <= 2;
                // In modes 0 to 2 every view button is unchecked; in modes 3 and 9 they are only
                // disabled and keep their checked state.
                if (mode <= 2) b.Checked = false;
            }
            // Releases any confinement of the mouse pointer in modes 0 to 2.
            if (mode <= 2) Cursor.Clip = Rectangle.Empty;

            // 履歴
            ToolStripMenuItem[] rr = { Rereki1MenuItem, Rereki2MenuItem, Rereki3MenuItem, Rereki4MenuItem, Rereki5MenuItem };
            // The separator is shown only when at least one history item is.
            toolStripSeparator3.Visible = false;
            for (int i = 0; i < 5; i++)
            {
                rr[i].Visible = !string.IsNullOrEmpty(env.dfile[i]);
                // Available is read rather than Visible because Visible stays false while the menu
                // is closed, whereas Available returns the value just set.
                if (rr[i].Available)
                {
                    // Example: the second entry is shown as its path followed by (&2), which makes
                    // 2 its access key.
                    rr[i].Text = env.dfile[i] + "(&" + (i + 1) + ")";
                    toolStripSeparator3.Visible = true;
                }
            }
            return true;
        }

        //  断面を追加距離順に並べ、断面名称の一覧を作り直す
        //
        public void OdanSort(List<Odan_Dan> dan)
        {
            // The combo items are rebuilt after sorting, so item k names list element k.
            dan.Sort(Odan_Dan.CompareX);
            ComboBox_Name.Items.Clear();
            foreach (Odan_Dan d in dan)
                ComboBox_Name.Items.Add(d.dname);
        }

        //  点番号・区間距離・高低差の再計算
        //
        public void DLH_Cal(Odan_Dan dan, int line)
        {
            List<OdanLH> lh = dan.lh[line];
            for (int i = 0; i < lh.Count; i++)
            {
                // Points with a negative no keep it as a marker; the others are renumbered from 1
                // by position.
                if (lh[i].no >= 0) lh[i].no = i + 1;
                // dl and dh are differences from the previous point and 0 at the first point:
                // points at ll 0, 5 and 12 give dl 0, 5 and 7.
                lh[i].dl = i == 0 ? 0 : lh[i].ll - lh[i - 1].ll;
                lh[i].dh = i == 0 ? 0 : lh[i].hh - lh[i - 1].hh;
            }
        }
    }
}
