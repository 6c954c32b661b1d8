/*
 * Drives the main window of the average-end-area earthwork program. On load it restores the last
 * data folder, the base name and a five-entry file history from FilePath2.env, rewriting that file
 * from the current values if reading fails, then centres and maximises the window and loads three
 * custom cursors. The file commands share one pattern: MenuDsp(9) at entry, an unsaved-changes
 * prompt driven by env.vdtch, od6_Read, od6_Write or CsvForm for the I/O, then OdanSort and
 * selection of the first section before MenuDsp(0). The section and soil-layer combo boxes keep
 * ocl.DanPnt and ocl.LinePnt in step and rebuild PoDan and PoKei from them. View commands store a
 * number in env.mouse_mode, which the picture box's click, move and down handlers read as a state
 * machine; for area zoom and panning, a left press moves 130, 140 or 150 to 131, 141 or 151, and a
 * right press leaves the mode.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

namespace VOL4_Odan
{
    public partial class MainForm : Form
    {
        //---------------------------
        // アプリケーションの初期処理　
        // 作業環境の初期化をする
        //---------------------------
        private void MainForm_Load(object sender, EventArgs e)
        {
            // init_param runs first so env holds default paths and history before the settings
            // file overrides them, and so the catch below has values to write back.
            init_param(); // パラメータの初期化

            // ファイル履歴(5つ保持するのだが)の読み込み
            try
            {
                // Shift_JIS is used both here and in the rewrite below, so the file is always read
                // with the encoding it was written in.
                Encoding code = Encoding.GetEncoding("Shift_JIS");
                using (StreamReader sr = new StreamReader(Path.Combine(env.vpath, "FilePath2.env"), code))
                {
                    int n = 0;
                    while (sr.EndOfStream == false)
                    {
                        string line = sr.ReadLine();
                        if (n == 0)
                            env.dpath = line;
                        else if (n == 1)
                            env.bname = line;
                        else if (n >= 2)
                            env.dfile[n - 2] = line;
                        n++;
                    }
                    sr.Close();
                }
            }
            catch (Exception)
            {
                // Any exception from the read, including a missing file, lands here. The file is
                // then rewritten from env in the order the reader expects, so values read before a
                // mid-file failure are kept. If that write also fails, only its message is shown
                // and startup continues.
                try
                {
                    Encoding code = Encoding.GetEncoding("Shift_JIS");
                    using (StreamWriter sw = new StreamWriter(Path.Combine(env.vpath, "FilePath2.env"), false, code))
                    {
                        sw.WriteLine("{0}", env.dpath);
                        sw.WriteLine("{0}", env.bname);
                        // Exactly five history entries are written, one for each history menu
                        // item.
                        for (int i = 0; i < 5; i++)
                            sw.WriteLine("{0}", env.dfile[i]);
                        sw.Close();
                    }
                }
                catch (Exception e2)
                {
                    MessageBox.Show(e2.Message);
                }
            }

            // ウィンドウをスクリーンの真ん中あたりに置く
            this.Top = (Screen.GetBounds(this).Height - this.Height) / 2;
            this.Left = (Screen.GetBounds(this).Width - this.Width) / 2;

            this.Text = "造成計画計算６　平均断面法";
            this.WindowState = FormWindowState.Maximized;

            // Each cursor is built from a resource byte array wrapped in a MemoryStream. pHand is
            // shown while panning is armed, gHand while dragging, and magnify for point zoom.
            using (MemoryStream stream = new MemoryStream(Resource1.hand_p))
            {
                pHand = new Cursor(stream);
            }
            using (MemoryStream stream = new MemoryStream(Resource1.hand_g))
            {
                gHand = new Cursor(stream);
            }
            using (MemoryStream stream = new MemoryStream(Resource1.magnify))
            {
                magnify = new Cursor(stream);
            }
        }

        //===========================================================
        // ウィンドウサイズが小さくなると表示がおかしくなるので変更
        //
        private void MainForm_Resize(object sender, EventArgs e)
        {
            // The window is clamped to at least 800 by 600. Assigning Height or Width changes the
            // size and can raise Resize again, and that second pass gets through these checks.
            if (this.Height < 600) this.Height = 600;
            if (this.Width < 800) this.Width = 800;

            // ウィンドウを狭くしていくと画像サイズと合わなくなるのでイメージを破棄する
            if (pictureBox1.Image != null)
            {
                // The old bitmap is disposed before the reference is dropped, so its native memory
                // is released at once rather than at garbage collection.
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }
            // A picture box with zero width or height leaves nothing to draw into, so the handler
            // stops here and the image stays null.
            if (pictureBox1.Width == 0 || pictureBox1.Height == 0) return;

            // The redraw runs InitDisp, then AllDisp, then MenuDsp(0). MenuDsp(0) is called
            // whatever env.edit_mode holds.
            InitDisp(); // 編集画面の初期表示
            AllDisp();
            MenuDsp(0);
        }
        //===========================================================
        // 区画名選択　変更時
        //
        private void ComboBox_Name_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ComboBox_Name.Items.Count == 0)
            {
                // With no section names, both pointers become -1. Assigning -1 to ComboBox_Dosou
                // can raise its change handler, which then stores -1 in ocl.LinePnt and skips
                // building PoKei.
                ocl.DanPnt = -1;
                ocl.LinePnt = -1;
                ComboBox_Dosou.SelectedIndex = ocl.LinePnt;
            }
            else
            {
                // PoDan is rebuilt from the chosen oDan entry, and the soil-layer selection goes
                // back to the first entry.
                ocl.DanPnt = ComboBox_Name.SelectedIndex;
                PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
                ocl.LinePnt = 0;
                // Setting index 0 raises the soil-layer handler only when the index actually
                // changes. PoKei is therefore also built directly on the next line, which covers
                // the case where 0 was already selected.
                ComboBox_Dosou.SelectedIndex = ocl.LinePnt;
                PoKei = new Odan_Kei(ocl.LinePnt, PoDan);
            }
            AllDisp();
        }
        //===========================================================
        // 土層選択　変更時
        //
        private void ComboBox_Dosou_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dosou index 0 has no vds entry; an index i above 0 maps to vds entry i-1. For
            // example, choosing item 3 checks vds.usw[2]. If that value is 0, the name in
            // vds.name[2] is shown as set to 計算しない and the selection returns to ocl.LinePnt.
            if (ComboBox_Dosou.SelectedIndex > 0 && vds.usw[ComboBox_Dosou.SelectedIndex - 1] == 0)
            {
                MessageBox.Show("[" + vds.name[ComboBox_Dosou.SelectedIndex - 1] + "]は、土層条件で" + Environment.NewLine + "[計算しない]を指定しています");
                // Restoring the previous index raises this handler again for that index, which
                // rebuilds PoKei and redraws. The return then stops the refused index from being
                // stored.
                ComboBox_Dosou.SelectedIndex = ocl.LinePnt;
                return;
            }

            // A -1 index (nothing selected) is stored but leaves PoKei as it was. ScreenDisp
            // redraws in either case, and env.CurLine mirrors the stored index.
            ocl.LinePnt = ComboBox_Dosou.SelectedIndex;
            if (ocl.LinePnt >= 0)
            {
                PoKei = new Odan_Kei(ocl.LinePnt, PoDan);
            }
            ScreenDisp();
            env.CurLine = ocl.LinePnt;
        }
        //===========================================================
        // 新規ファイルメニュー選択時
        //
        private void NewFileMenuItem_Click(object sender, EventArgs e)
        {
            // MenuDsp(9) at entry and MenuDsp(0) on each way out bracket the command. The open,
            // history and CSV handlers below follow the same pattern.
            MenuDsp(9); // 無効にしておく

            if (env.vdtch == 1)
            {
                DialogResult ret = MessageBox.Show("ファイルが保存されていません。保存しますか?", "", MessageBoxButtons.YesNoCancel);
                // Yes saves first and goes on to reset only if the save completed; No discards the
                // changes; Cancel aborts and leaves the data as it was.
                if (ret == DialogResult.Yes)
                {
                    OverWriteMenuItem_Click(sender, e);
                    if (env.vdtch == 1)
                    {
                        MenuDsp(0);
                        return;
                    }
                }
                if (ret == DialogResult.Cancel)
                {
                    MenuDsp(0);
                    return;
                }
            }

            // Resetting restores the init_param defaults and clears both change flags, the file
            // name, the base name and both modes. The title then drops any file name.
            StatusLabel.Text = "データを初期化します";
            init_param();
            env.vdtch = 0;
            env.mstch = 0;
            env.fname = "";
            env.bname = "";
            env.edit_mode = 0;
            env.mouse_mode = 0;
            this.Text = "造成計画計算６　平均断面法";
            AllDisp();
            MenuDsp(0);
        }
        //===========================================================
        // 開くメニュー選択時
        //
        private void OpenFileMenuItem_Click(object sender, EventArgs e)
        {
            MenuDsp(9);

            // 保存されていないかチェック
            if (env.vdtch == 1)
            {
                DialogResult ret = MessageBox.Show("ファイルが保存されていません。保存しますか?", "", MessageBoxButtons.YesNoCancel);
                if (ret == DialogResult.Yes)
                {
                    // OverWriteMenuItem_Click falls through to save-as when env.fname is empty, so
                    // saving works even for data that was never saved. If env.vdtch is still 1
                    // afterwards, no save took place and the open is abandoned.
                    OverWriteMenuItem_Click(sender, e);
                    if (env.vdtch == 1)
                    {
                        MenuDsp(0);
                        return;
                    }
                }
                if (ret == DialogResult.Cancel)
                {
                    MenuDsp(0);
                    return;
                }
            }
            StatusLabel.Text = "データファイルを読み込みます";
            //ダイアログの初期設定
            openFileDialog1.FileName = "";
            // The dialog starts in env.dpath, the folder of the last file opened or saved, and
            // offers od6 files first with an all-files fallback.
            openFileDialog1.InitialDirectory = env.dpath;
            openFileDialog1.Filter = "od6ファイル(*.od6)|*.od6|すべてのファイル(*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "開くファイルを選択してください";

            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                MenuDsp(0);
                return;
            }

            string path = openFileDialog1.FileName;
            // od6_Read is called with mode 0 here and with mode 1 in the conditions reader. Only a
            // true return changes the folder, the path and the title and clears the unsaved flag;
            // a false return leaves env.fname and the title as they were.
            if (od6_Read(path, 0) == true)
            {
                env.dpath = Path.GetDirectoryName(path);
                env.fname = path;
                env.vdtch = 0;
                // タイトルに開いたファイル名を表示
                this.Text = "造成計画計算６　平均断面法 (" + Path.GetFileName(path) + ")";

                if (oDan.Count > 0)
                {
                    // Sections are sorted before the first one is selected, so index 0 is the
                    // first section after OdanSort. Setting ComboBox_Name.SelectedIndex can run
                    // its change handler. The next lines still set ocl.DanPnt and PoDan directly,
                    // because no event fires when the index was already 0.
                    OdanSort(oDan);

                    ComboBox_Name.SelectedIndex = 0;
                    ocl.DanPnt = 0;
                    PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
                    AllDisp();
                }
                else
                {
                    // With no sections, the name list is emptied and the section pointer is set to
                    // -1.
                    ComboBox_Name.Items.Clear();
                    ComboBox_Name.SelectedIndex = -1;
                    ocl.DanPnt = -1;
                }
            }
            MenuDsp(0);
        }
        //===========================================================
        // ju_disp.iniのみ読み込むメニュー選択時
        //
        private void JokenReadMenuItem_Click(object sender, EventArgs e)
        {
            // This reads with mode 1. Unlike opening, it skips the unsaved-data prompt and leaves
            // env.fname, env.dpath and the title unchanged.
            MenuDsp(9);

            StatusLabel.Text = "条件をファイルから読み込みます";
            //ダイアログの初期設定
            openFileDialog1.FileName = "";
            openFileDialog1.InitialDirectory = env.dpath;
            openFileDialog1.Filter = "od6ファイル(*.od6)|*.od6|すべてのファイル(*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "開くファイルを選択してください";

            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                MenuDsp(0);
                return;
            }

            if (od6_Read(openFileDialog1.FileName, 1) == true)
            {
                if (oDan.Count > 0)
                {
                    OdanSort(oDan);

                    ComboBox_Name.SelectedIndex = 0;
                    ocl.DanPnt = 0;
                    PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
                    AllDisp();
                }
                else
                {
                    ComboBox_Name.Items.Clear();
                    ComboBox_Name.SelectedIndex = -1;
                    ocl.DanPnt = -1;
                }
                // The loaded data now differs from any saved file, so the unsaved flag is raised.
                // A later overwrite still targets env.fname, the file that was current before this
                // read.
                env.vdtch = 1;
            }
            MenuDsp(0);
        }
         //===========================================================
        // 上書き保存選択時
        //
        private void OverWriteMenuItem_Click(object sender, EventArgs e)
        {
            // A false check_key(0) ends the save before anything is written. The same check guards
            // save-as and CSV export.
            if (MainForm.Protect.check_key(0) == false)
            {
                MenuDsp(0);
                return;
            }

            if (env.fname == "")
            {
                // With no file name yet, the save goes through the save-as dialog, which sets
                // env.fname and clears env.vdtch only if the write succeeds.
                SaveAsNameMenuItem_Click(sender, e);
            }
            else
            {
                StatusLabel.Text = "ファイルを上書保存します";
                // The unsaved flag is cleared only when the write succeeds, as in save-as.
                if (od6_Write(env.fname) == true) env.vdtch = 0;
            }
            MenuDsp(0);
        }
        //===========================================================
        // 名前を付けて保存選択時
        //
        private void SaveAsNameMenuItem_Click(object sender, EventArgs e)
        {
            if (MainForm.Protect.check_key(0) == false)
            {
                MenuDsp(0);
                return;
            }

            // In save-as, MenuDsp(9) comes after the key check, so a refused check returns having
            // run only MenuDsp(0).
            MenuDsp(9);

            StatusLabel.Text = "名前を付けてファイルを保存します";
            //ダイアログの初期設定
            saveFileDialog1.FileName = "";
            saveFileDialog1.InitialDirectory = env.dpath;
            saveFileDialog1.Filter = "od6ファイル(*.od6)|*.od6|すべてのファイル(*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.Title = "保存するファイルを選択してください";

            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                MenuDsp(0);
                return;
            }

            string path = saveFileDialog1.FileName;
            // On a failed write, the folder, the name and the flag stay as they were, so callers
            // that test env.vdtch afterwards see the save as not done.
            if (od6_Write(path) == true)
            {
                env.dpath = Path.GetDirectoryName(path);
                env.fname = path; env.vdtch = 0;
                // タイトルに開いたファイル名を表示
                this.Text = "造成計画計算６　平均断面法 (" + Path.GetFileName(path) + ")";
            }
            MenuDsp(0);
        }

        //=======================================================
        // CSV形式のファイルの読み込み
        private void CsvReadMenuItem_Click(object sender, EventArgs e)
        {
            MenuDsp(9);

            StatusLabel.Text = "CSV形式のファイルを読み込みます";
            // The CSV dialog is handed env and oDan, and after ShowDialog returns both are read
            // back unconditionally. The section list is then rebuilt as it is after opening a
            // file. No unsaved-data prompt runs before this.
            CsvForm dlg = new CsvForm();
            dlg.Owner = this;
            dlg.Mode = 0;
            dlg.env = env;
            dlg.oDan = oDan;
            dlg.ShowDialog();
            env = dlg.env;
            oDan = dlg.oDan;
            dlg.Dispose();

            if (oDan.Count > 0)
            {
                OdanSort(oDan);

                ComboBox_Name.SelectedIndex = 0;
                ocl.DanPnt = 0;
                PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
                AllDisp();
            }
            else
            {
                ComboBox_Name.Items.Clear();
                ComboBox_Name.SelectedIndex = -1;
                ocl.DanPnt = -1;
            }
            MenuDsp(0);
        }
        //=======================================================
        // CSV形式のファイルの書き込み
        private void CsvWriteMenuItem_Click(object sender, EventArgs e)
        {
            if (MainForm.Protect.check_key(0) == false)
            {
                MenuDsp(0);
                return;
            }

            MenuDsp(9);

            StatusLabel.Text = "CSV形式のファイルを書き出します";
            // Export mode 1 reads back only env from the dialog; oDan is handed over but not
            // replaced.
            CsvForm dlg = new CsvForm();
            dlg.Owner = this;
            dlg.Mode = 1;
            dlg.env = env;
            dlg.oDan = oDan;
            dlg.ShowDialog();
            env = dlg.env;
            dlg.Dispose();

            MenuDsp(0);
        }
        //===========================================================
        // 履歴のサブメニュー選択時
        //
        private void RerekiMenuItem_Click(object sender, EventArgs e)
        {
            MenuDsp(9);

            // 保存されていないかチェック
            if (env.vdtch == 1)
            {
                DialogResult ret = MessageBox.Show("ファイルが保存されていません。保存しますか?", "", MessageBoxButtons.YesNoCancel);
                if (ret == DialogResult.Yes)
                {
                    OverWriteMenuItem_Click(sender, e);
                    if (env.vdtch == 1)
                    {
                        MenuDsp(0);
                        return;
                    }
                }
                if (ret == DialogResult.Cancel)
                {
                    MenuDsp(0);
                    return;
                }
            }

            StatusLabel.Text = "履歴にあるデータファイルを読み込みます";
            string path;
            // The five history items map to env.dfile[0] through [4]. Any sender that is not one
            // of the first four items gets dfile[4].
            if (sender == Rereki1MenuItem)
                path = env.dfile[0];
            else if (sender == Rereki2MenuItem)
                path = env.dfile[1];
            else if (sender == Rereki3MenuItem)
                path = env.dfile[2];
            else if (sender == Rereki4MenuItem)
                path = env.dfile[3];
            else
                path = env.dfile[4];

            // A successful read makes the history entry the current file, title included, exactly
            // as the open dialog would.
            if (od6_Read(path, 0) == true)
            {
                env.dpath = Path.GetDirectoryName(path);
                env.fname = path;
                env.vdtch = 0;
                // タイトルに開いたファイル名を表示
                this.Text = "造成計画計算６　平均断面法 (" + Path.GetFileName(path) + ")";
                if (oDan.Count > 0)
                {
                    OdanSort(oDan);

                    ComboBox_Name.SelectedIndex = 0;
                    ocl.DanPnt = 0;
                    PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
                    AllDisp();
                }
                else
                {
                    ComboBox_Name.Items.Clear();
                    ComboBox_Name.SelectedIndex = -1;
                    ocl.DanPnt = -1;
                }
            }
            MenuDsp(0);
        }
        //============================================================
        // 全体表示選択時
        //
        private void AllDispMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "全表示します";
            AllDisp();
            // After a full redraw, the menu state follows env.edit_mode: below 200 gives
            // MenuDsp(0), 200 to 299 gives MenuDsp(1), and 300 and up gives MenuDsp(2). The mouse
            // handlers use the same mapping when a right click ends a mode.
            if (env.edit_mode < 200) 
                MenuDsp(0);
            else if (env.edit_mode < 300) 
                MenuDsp(1);
            else 
                MenuDsp(2);
        }
        //============================================================
        // 拡大メニュー選択時
        //
        private void ZoomInMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "マウスで指定した位置を中心に画面を拡大します";
            // mouse_mode is zeroed before MenuDsp(9) and given its new value only afterwards. The
            // five view commands all follow this order and differ only in toolbar button, cursor
            // and mode number (110, 120, 130, 140, 150).
            env.mouse_mode = 0;
            MenuDsp(9);
            ZoomInButton.Checked = true;
            this.Cursor = magnify;
            env.mouse_mode = 110;
            XYStatusLabel.Visible = true;
            // Setting Cursor.Clip to the form's Bounds keeps the pointer inside the window while
            // the mode is active.
            Cursor.Clip = Bounds;
        }
        //============================================================
        // 縮小メニュー選択時
        //
        private void ZoomOutMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "マウスで指定した位置を中心に画面を縮小します";
            env.mouse_mode = 0;
            MenuDsp(9);
            ZoomOutButton.Checked = true;
            this.Cursor = magnify;
            // Like 110, mode 120 is served by pictureBox1_MouseClick rather than MouseDown.
            env.mouse_mode = 120;
            XYStatusLabel.Visible = true;
            Cursor.Clip = Bounds;
        }
        //============================================================
        // 部分拡大メニュー選択時
        //
        private void AreaInMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "マウスで指定した領域が画面全体になるように拡大します";
            env.mouse_mode = 0;
            MenuDsp(9);
            AreaInButton.Checked = true;
            this.Cursor = Cursors.Cross;
            // Mode 130 waits for a left press in pictureBox1_MouseDown, which records the corner
            // and moves the mode to 131.
            env.mouse_mode = 130;
            XYStatusLabel.Visible = true;
            Cursor.Clip = Bounds;
        }
        //============================================================
        // 部分縮小メニュー選択時
        //
        private void AreaOutMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "マウスで指定した領域に画面全体が収まるように縮小します";
            env.mouse_mode = 0;
            MenuDsp(9);
            AreaOutButton.Checked = true;
            this.Cursor = Cursors.Cross;
            env.mouse_mode = 140;
            XYStatusLabel.Visible = true;
            Cursor.Clip = Bounds;
        }
        //============================================================
        // 移動メニュー選択時
        //
        private void AreaMoveMenuItem_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "マウスで画面全体を平行移動します";
            env.mouse_mode = 0;
            MenuDsp(9);
            AreaMoveButton.Checked = true;
            this.Cursor = pHand;
            // Mode 150 becomes 151 on a left press, and pictureBox1_MouseMove pans while in 151.
            env.mouse_mode = 150;
            XYStatusLabel.Visible = true;
            Cursor.Clip = Bounds;
        }
        //==================================================
        // マウスクリック時（クリック後はボタンが上がったら移動）
        //
        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // Only modes 110 and 120 act on a click. Area zoom, panning and the editing modes are
            // driven by pictureBox1_MouseDown instead.
            if (env.mouse_mode == 0) return;
            // 拡大の指示
            if (env.mouse_mode == 110)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // The clicked pixel is converted with Pixel2X and Pixel2Y into odsp.td and
                        // odsp.dl before the scale changes, then ScreenDisp redraws. Each left
                        // click multiplies odsp.scl by 1.5, so a scale of 2 becomes 3 and then
                        // 4.5.
                        odsp.td = Pixel2X(e.X);
                        odsp.dl = Pixel2Y(e.Y);
                        odsp.scl *= 1.5;
                        ScreenDisp();
                        break;
                    // 拡大モードを解除
                    case MouseButtons.Right:
                        // A right click ends the mode, restores the default cursor and picks the
                        // menu for the current edit_mode band.
                        ZoomInButton.Checked = false;
                        this.Cursor = Cursors.Default;
                        env.mouse_mode = 0;
                        if (env.edit_mode < 200)
                            MenuDsp(0);
                        else if (env.edit_mode < 300)
                            MenuDsp(1);
                        else
                            MenuDsp(2);
                        break;
                }
                return;
            }
            // 縮小の指示
            else if (env.mouse_mode == 120)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        odsp.td = Pixel2X(e.X);
                        odsp.dl = Pixel2Y(e.Y);
                        // Dividing by 1.5 undoes one zoom-in step: 4.5 goes back to 3.
                        odsp.scl /= 1.5;
                        ScreenDisp();
                        break;
                    // 縮小モードを解除
                    case MouseButtons.Right:
                        ZoomInButton.Checked = false;
                        this.Cursor = Cursors.Default;
                        env.mouse_mode = 0;
                        if (env.edit_mode < 200)
                            MenuDsp(0);
                        else if (env.edit_mode < 300)
                            MenuDsp(1);
                        else
                            MenuDsp(2);
                        break;
                }
                return;
            }
        }
        //==================================================
        // マウスカーソルが動いた時
        //
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is read from Cursor.Position and converted to picture-box coordinates.
            // apos keeps the screen position for placing the window in mode 301.
            Point apos = Cursor.Position; // スクリーン座標
            Point pos = pictureBox1.PointToClient(apos); // ピクチャ座標系に変換  

            // 囲み線を引く
            if (e.Button == MouseButtons.Left)
            {
                if (env.mouse_mode == 131 || env.mouse_mode == 141 || env.mouse_mode == 111)
                {
                    // ScreenDisp repaints the view first, which wipes the previous rectangle. The
                    // four sides from the press point (env.msx, env.msy) to the current point are
                    // then drawn in yellow on the displayed bitmap.
                    ScreenDisp();

                    Bitmap pimg = (Bitmap)pictureBox1.Image;
                    Graphics g = Graphics.FromImage(pimg);
                    env.mex = pos.X; env.mey = pos.Y;
                    Pen pen1 = new Pen(Color.Yellow);
                    g.DrawLine(pen1, new Point(env.msx, env.msy), new Point(env.mex, env.msy));
                    g.DrawLine(pen1, new Point(env.msx, env.msy), new Point(env.msx, env.mey));
                    g.DrawLine(pen1, new Point(env.mex, env.msy), new Point(env.mex, env.mey));
                    g.DrawLine(pen1, new Point(env.msx, env.mey), new Point(env.mex, env.mey));
                    g.Dispose();

                    pictureBox1.Image = (Image)pimg;
                }
                else if (env.mouse_mode == 101)
                {
                    // Mode 101 draws a single yellow line from the press point to the pointer
                    // instead of a box.
                    ScreenDisp();

                    Bitmap pimg = (Bitmap)pictureBox1.Image;
                    Graphics g = Graphics.FromImage(pimg);
                    env.mex = pos.X; env.mey = pos.Y;
                    Pen pen1 = new Pen(Color.Yellow);
                    g.DrawLine(pen1, new Point(env.msx, env.msy), new Point(env.mex, env.mey));
                    g.Dispose();

                    pictureBox1.Image = (Image)pimg;
                }
                else if (env.mouse_mode == 151)
                {
                    // All four Pixel2X and Pixel2Y calls use the view as it was before this step.
                    // odsp.td gains Pixel2X(msx) minus Pixel2X(mex), and odsp.dl gains the same
                    // difference in y. The press point is then reset to the current pixel, so each
                    // move applies only the step since the previous one.
                    this.Cursor = gHand;
                    env.mex = pos.X; env.mey = pos.Y;
                    double sx = Pixel2X(env.msx);
                    double sy = Pixel2Y(env.msy);
                    double ex = Pixel2X(env.mex);
                    double ey = Pixel2Y(env.mey);
                    odsp.td = odsp.td + sx - ex;
                    odsp.dl = odsp.dl + sy - ey;
                    ScreenDisp();
                    env.msx = pos.X;
                    env.msy = pos.Y;
                }
            }

            // メニューがない時はこれで終わり
            if (env.edit_mode == 0) return;

            // ウィンドウのどこでもカーソル座標を表示
            XYStatusLabel.Text = Pixel2X(e.X).ToString("F2") + " , " + Pixel2Y(e.Y).ToString("F2") + "(" + env.edit_mode.ToString() + ") (" + env.mouse_mode.ToString() + ")";
   
            // 用紙の位置を動かす場合
            if(env.mouse_mode == 301)
            {
                // Mode 301 snaps the pointer to the grid. With ozm.GridH = 10 and px = 23.7, px /
                // GridH is 2.37, which rounds to 2, so gx = 20. Math.Round rounds halves to even,
                // so px = 25 also snaps to 20.
                double px = Pixel2X(pos.X);
                double py = Pixel2Y(pos.Y);
                double gx = Math.Round(px / ozm.GridH, 0) * ozm.GridH;
                double gy = Math.Round(py / ozm.GridV, 0) * ozm.GridV;
                // X2Pixel and Y2Pixel give the snapped point in picture-box pixels. Subtracting
                // pos and adding apos turns it into screen coordinates, and subtracting half of
                // wf's width and height centres wf on it.
                int xx = X2Pixel(gx) - pos.X + apos.X;
                int yy = Y2Pixel(gy) - pos.Y + apos.Y;               
                wf.Location = new Point(xx - wf.Width / 2, yy - wf.Height / 2);
            }
        }
        //==================================================
        // マウスのボタンを押したとき
        //
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // 部分拡大の指示
            if (env.mouse_mode == 130)
            {
                switch (e.Button)
                {
                    // A left press stores the start and current corners at the same pixel and
                    // moves to 131, where pictureBox1_MouseMove draws the box as the pointer is
                    // dragged.
                    case MouseButtons.Left:
                        // 原点移動
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        env.msx = pos.X; env.msy = pos.Y;
                        env.mex = pos.X; env.mey = pos.Y;
                        env.mouse_mode = 131;
                        break;
                    // 拡大モードを解除
                    case MouseButtons.Right:
                        AreaInButton.Checked = false;
                        this.Cursor = Cursors.Default;
                        env.mouse_mode = 0;
                        if (env.edit_mode < 200)
                            MenuDsp(0);
                        else if (env.edit_mode < 300)
                            MenuDsp(1);
                        else
                            MenuDsp(2);
                        break;
                }
                return;
            }
            // 部分縮小の指示
            else if (env.mouse_mode == 140)
            {
                switch (e.Button)
                {
                    // This is the same as the 130 case but enters 141.
                    case MouseButtons.Left:
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        env.msx = pos.X; env.msy = pos.Y;
                        env.mex = pos.X; env.mey = pos.Y;
                        env.mouse_mode = 141;
                        break;
                    // 縮小モードを解除
                    case MouseButtons.Right:
                        AreaOutButton.Checked = false;
                        this.Cursor = Cursors.Default;
                        env.mouse_mode = 0;
                        if (env.edit_mode < 200)
                            MenuDsp(0);
                        else if (env.edit_mode < 300)
                            MenuDsp(1);
                        else
                            MenuDsp(2);
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 150)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // 原点移動
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        // The closed-hand cursor appears on the press, and mode 151 starts panning
                        // from this pixel.
                        this.Cursor = gHand;
                        env.msx = pos.X; env.msy = pos.Y;
                        env.mex = pos.X; env.mey = pos.Y;
                        env.mouse_mode = 151;
                        break;

                    // 移動モードを解除
                    case MouseButtons.Right:
                        AreaMoveButton.Checked = false;
                        this.Cursor = Cursors.Default;
                        env.mouse_mode = 0;
                        if (env.edit_mode < 200)
                            MenuDsp(0);
                        else if (env.edit_mode < 300)
                            MenuDsp(1);
                        else
                            MenuDsp(2);
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 201 || env.mouse_mode == 211)
            {
                // The editing modes pass the picture-box position and button to their handlers. In
                // 201/211, 221, 231, 241 and 251, a right press calls MouseMove5. In 202/212, 232,
                // 242, 252 and 253, the right button has its own handler, which also receives the
                // position.
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseMove1(pos2.X, pos2.Y, e.Button); // 盛土区画の左脇の線の移動
                        }
                        break;

                    case MouseButtons.Right:
                        MouseMove5();
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 202 || env.mouse_mode == 212)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseMove2(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseMove4(pos2.X, pos2.Y, e.Button);
                        }
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 221)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDelete(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        MouseMove5();
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 231)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MousePFit1(pos2.X, pos2.Y, e.Button); 
                        }
                        break;

                    case MouseButtons.Right:
                        MouseMove5();
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 232)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MousePFit2(pos2.X, pos2.Y, e.Button); 
                        }
                        break;

                    case MouseButtons.Right:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MousePFit3(pos2.X, pos2.Y, e.Button); 
                        }
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 241)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseLFit1(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        MouseMove5();
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 242)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseLFit2(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseLFit3(pos2.X, pos2.Y, e.Button);
                        }
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 251)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDFit1(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        MouseMove5();
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 252)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDFit2(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDFit3(pos2.X, pos2.Y, e.Button); 
                        }
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 253)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDFit4(pos2.X, pos2.Y, e.Button);
                        }
                        break;

                    case MouseButtons.Right:
                        {
                            Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                            MouseDFit5(pos2.X, pos2.Y, e.Button);
                        }
                        break;
                }
                return;
            }
            else if (env.mouse_mode == 301)
            {
                // Both buttons take the settings back from wf.ozm and close wf. Only the left
                // button also moves ozm.WakuX and ozm.WakuY to the grid point under the pointer,
                // computed as in pictureBox1_MouseMove. Either way the mode returns to 0, followed
                // by MenuDsp(2) and a redraw.
                Point pos2 = pictureBox1.PointToClient(Cursor.Position);
                Point pos = Cursor.Position;
                double px = Pixel2X(pos2.X);
                double py = Pixel2Y(pos2.Y);
                double gx = Math.Round(px / ozm.GridH, 0) * ozm.GridH;
                double gy = Math.Round(py / ozm.GridV, 0) * ozm.GridV;

                switch (e.Button)
                {
                    case MouseButtons.Left:
                        ozm = wf.ozm;
                        wf.Close();
                        ozm.WakuX = gx;
                        ozm.WakuY = gy;
                        env.mouse_mode = 0;
                        MenuDsp(2);
                        ScreenDisp();
                        break;

                    case MouseButtons.Right:
                        ozm = wf.ozm;
                        wf.Close();
                        env.mouse_mode = 0;
                        MenuDsp(2);
                        ScreenDisp();

                        break;
                }
                return;
            }
            // Any other non-zero mode, such as 110, 120, 131 or 151, ignores presses here.
            if (env.mouse_mode > 0) return;
            // 各種編集方法の指示
            switch (e.Button)
            {
                // With no mouse mode active, a left press does nothing.
                case MouseButtons.Left:
                    break;

                case MouseButtons.Right: // 右ボタンの処理
                    // The context menu depends on env.edit_mode: below 200 shows
                    // contextMenuStrip1, 200 to 299 shows contextMenuStrip2, and 300 to 399 shows
                    // contextMenuStrip3. At 400 and above, no menu appears.
                    if (env.edit_mode < 200)
                    {
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        contextMenuStrip1.Show(pos); // メニューを生成して表示する
                    }
                    else if (env.edit_mode < 300)
                    {
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        contextMenuStrip2.Show(pos); // メニューを生成して表示する
                    }
                    else if (env.edit_mode < 400)
                    {
                        Point pos = pictureBox1.PointToClient(Cursor.Position);
                        contextMenuStrip3.Show(pos); // メニューを生成して表示する
                    }
                    break;
            }
        }
    }
}
