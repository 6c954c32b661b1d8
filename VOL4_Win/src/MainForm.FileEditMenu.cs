/*
 * Holds the main window's file and edit command handlers, a routine that shares per-section
 * amounts out to the vkt entries, and the form-wide fields they all use. The file commands share
 * one guard: if venv.vdtch is 1 the user is asked to save, and a save that leaves vdtch at 1 stops
 * the command. After that guard, data is read or written through vd6_read and vd6_write, and the
 * title, display and labels are refreshed with all_disp and Lbl_Change. The edit commands set
 * venv.vhensyu, venv.vreturn, display switches in vdsp and the pick mode venv.vpic_sw. They
 * rebuild drawing data with mdsp_dat only when a switch shows it is needed, then redraw with
 * screen_disp. calKDso reads vat, vst, vhout and vbplace, and overwrites the v and w arrays of
 * every vkt entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        // *******************************************************
        // 
        //      算定プログラム
        // 
        // *******************************************************
        private void calKDso()
        {
            // Builds working copies of per-section totals, then walks vkt in order and gives each
            // entry whose ck is 2 or 4 a share of its section's remaining amounts in slots 1 to 13
            // of v. It then fills the w products for every entry. daa and haa hold one row per
            // vhout element, and daa1 and haa1 hold one row per vbplace element. The row is picked
            // by vkt[i].cn, so cn must be a valid index into the list chosen by ck. Shares are
            // subtracted from the working rows, so entries later in vkt see only what earlier
            // entries left.
            List<double[]> daa = new List<double[]>();
            List<double> haa = new List<double>();
            List<double[]> daa1 = new List<double[]>();
            List<double> haa1 = new List<double>();
            List<dplace> daa2 = new List<dplace>();

            double zk, yk;
            int i, j;

            // *** 区画別累積体積配列の作成 ***
            for (i = 0; i < vhout.Count; i++)
            {
                // Row i sums slots 1 to 13 of every vat and vst entry with bk equal to 2 and bn
                // equal to i. Slot 0 and slots 14 and up stay zero, apart from slot 15. Example:
                // two vat entries in section 0 with v[3] of 4 and 6 give daa[0][3] = 10. DSO must
                // be at least 16 for the slot 15 write to fit.
                double[] duu = new double[DSO];
                duu[DSO - 1] = 0;
                for (j = 0; j < DSO - 1; j++) duu[j] = 0;
                for (j = 0; j < vat.Count; j++)
                {
                    if (vat[j].bk == 2)
                    {
                        if (vat[j].bn == i)
                        {
                            for (int k = 1; k <= 14 - 1; k++)
                            {
                                duu[k] += vat[j].v[k];
                            }
                        }
                    }
                }
                for (j = 0; j < vst.Count; j++)
                {
                    if (vst[j].bk == 2)
                    {
                        if (vst[j].bn == i)
                        {
                            for (int k = 1; k <= 14 - 1; k++)
                            {
                                duu[k] += vst[j].v[k];
                            }
                        }
                    }
                }
                // Slot 15 takes the section's own total vhout[i].v rather than the sum of slots 1
                // to 13, and haa starts from the same value. The first allocation in a section
                // therefore divides by vhout[i].v.
                duu[16 - 1] = vhout[i].v;
                daa.Add(duu);
                haa.Add(vhout[i].v);
            }
            // Rows built from vbplace carry their whole amount in slot 1 (index 2 - 1) and in the
            // slot 15 total. Allocations for entries with ck 4 therefore only ever fill v[1].
            for (i = 0; i < vbplace.Count; i++)
            {
                double[] duu = new double[DSO];
                duu[DSO - 1] = 0;
                for (j = 0; j < DSO - 1; j++) duu[j] = 0;
                duu[2 - 1] = vbplace[i].v;
                duu[16 - 1] = vbplace[i].v;
                daa1.Add(duu);
                haa1.Add(vbplace[i].v);
            }
            for (i = 0; i < vdplace.Count; i++)
            {
                daa2.Add(vdplace[i]);
            }
            for (i = 0; i < vkt.Count; i++)
            {
                // Every vkt entry starts from zero in slots 0 to 19, so each v needs at least 20
                // elements. An entry whose ck is neither 2 nor 4 keeps zeros in slots 0 to 15.
                for (j = 0; j < 20; j++) vkt[i].v[j] = 0;
                if (vkt[i].ck == 2)
                {
                    // *** 区画別累積体積から各接合点へ按分 ***
                    zk = vkt[i].vt;
                    // zk is the amount still to hand out and yk the section total still unclaimed.
                    // Each slot j gets d_j * zk / yk, then both shrink, so each share comes from
                    // what the earlier slots left. Example before marume: vt 10, total 40, d1 10,
                    // d2 30 gives v1 = 10*10/40 = 2.5, then zk 7.5 and yk 30 give v2 = 30*7.5/30 =
                    // 7.5, summing back to 10. When yk equals the sum of the remaining slots, the
                    // last share is exactly the leftover zk.
                    yk = marume(haa[vkt[i].cn], 2);
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        // The 1e-7 floor ends the sharing once nothing is left to give or the
                        // section is empty, and keeps yk from being used as a divisor near zero.
                        // Slots past that point get 0.
                        if ((yk > 0.0000001) && (zk > 0.0000001))
                        {
                            vkt[i].v[j] = marume(marume(daa[vkt[i].cn][j], 2) * zk / yk, 2);
                            zk -= vkt[i].v[j];
                            yk -= marume(daa[vkt[i].cn][j], 2);
                        }
                        else
                        {
                            vkt[i].v[j] = 0;
                        }
                    }
                    // v[15] is the entry's own total of its thirteen shares. It can be less than
                    // vt when the section held less, or differ from it when yk did not match the
                    // slot sum.
                    vkt[i].v[16 - 1] = 0;
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        vkt[i].v[16 - 1] += vkt[i].v[j];
                    }
                    // The shares are removed from the working row, then slot 15 and haa are
                    // recomputed as the sum of slots 1 to 13. The next vkt entry with the same cn
                    // therefore divides by the leftover amount rather than by the vhout total.
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        daa[vkt[i].cn][j] -= vkt[i].v[j];
                    }
                    daa[vkt[i].cn][16 - 1] = 0;
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        daa[vkt[i].cn][16 - 1] += daa[vkt[i].cn][j];
                    }
                    haa[vkt[i].cn] = daa[vkt[i].cn][16 - 1];
                }
                // Same allocation, made against the vbplace rows. Example: a row of 50 with vt 20
                // gives v[1] = 50*20/50 = 20, leaving 30 in daa1 and haa1 for the next ck 4 entry
                // with that cn.
                if (vkt[i].ck == 4)
                {
                    // *** 基礎地盤線上	****
                    // **** 区画別累積体積から各接合まで按分 ***
                    zk = vkt[i].vt;
                    yk = marume(haa1[vkt[i].cn], 2);
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        if ((yk > 0.0000001) && (zk > 0.0000001))
                        {
                            vkt[i].v[j] = marume(marume(daa1[vkt[i].cn][j], 2) * zk / yk, 2);
                            zk -= vkt[i].v[j];
                            yk -= marume(daa1[vkt[i].cn][j], 2);
                        }
                        else
                        {
                            vkt[i].v[j] = 0;
                        }
                    }
                    vkt[i].v[16 - 1] = 0;
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        vkt[i].v[16 - 1] += vkt[i].v[j];
                    }
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        daa1[vkt[i].cn][j] -= vkt[i].v[j];
                    }
                    daa1[vkt[i].cn][16 - 1] = 0;
                    for (j = 1; j <= 14 - 1; j++)
                    {
                        daa1[vkt[i].cn][16 - 1] += daa1[vkt[i].cn][j];
                    }
                    haa1[vkt[i].cn] = daa1[vkt[i].cn][16 - 1];
                }

                // *** 以降の計算 ***
                for (j = 16; j < 20; j++) vkt[i].v[j] = 0;
                // Slots 18 and 19 get vt after marume at 2 decimals for every entry, whatever its
                // ck. Slots 16 and 17 stay zero.
                vkt[i].v[18] = marume(vkt[i].vt, 2);
                vkt[i].v[19] = marume(vkt[i].vt, 2);
                // w is v multiplied by lt slot by slot, with marume at 5 decimals. Because v[0],
                // v[16] and v[17] are zero, w[0], w[16] and w[17] come out zero as well.
                for (j = 0; j < 20; j++)
                {
                    vkt[i].w[j] = marume(vkt[i].v[j] * vkt[i].lt, 5);
                }
                // w[15] is rebuilt as the sum of w[1] to w[13], so it matches the per-slot
                // products after their own marume, not the product v[15] * lt.
                vkt[i].w[16 - 1] = 0;
                for (j = 1; j <= 14 - 1; j++)
                {
                    vkt[i].w[16 - 1] += vkt[i].w[j];
                }
                // w[19] sums w[16] to w[18]; with w[16] and w[17] at zero it ends equal to w[18].
                vkt[i].w[20 - 1] = 0;
                for (j = 16; j < 19; j++)
                {
                    vkt[i].w[20 - 1] += vkt[i].w[j];
                }
            }
        }

        public string atcal_msg = "";

        /// <summary>
        /// Tolerance of 1e-11. calKDso uses its own literal 1e-7 floor rather than this field.
        /// </summary>
        public double less = 0.00000000001;

        public List<bvdata> vbvbk = new List<bvdata>();
        public List<hio> vhiobk = new List<hio>();
        public List<hout> vhoutbk = new List<hout>();
        public kLinePatttun kPtn = new kLinePatttun();
        /// <summary>
        /// Seeded from Environment.TickCount, so runs started at different times get different
        /// sequences.
        /// </summary>
        public Random rndm = new Random(Environment.TickCount);
        public envData venv = new envData();
        public dzinf vdz = new dzinf();
        public dcinf vdc = new dcinf();
        public dsinf vds = new dsinf();
        public List<brinf> lb = new List<brinf>();
        public List<brinf> rb = new List<brinf>();
        public dspinf vdsp = new dspinf();
        public drwenv vdenv = new drwenv();
        public layer_data[] lydata = new layer_data[lyCount];
        public haiinf vdsp2 = new haiinf();
        public List<haikeizu> gg = new List<haikeizu>();
        public List<haikeizu> kk = new List<haikeizu>();
        public List<haikeizu> g2 = new List<haikeizu>();
        public List<haikeizu> k2 = new List<haikeizu>();
        public sumvol vsv = new sumvol();
        public List<khdata> vkh = new List<khdata>();
        public List<int> vkhc = new List<int>();
        public List<int> vpkk = new List<int>();
        public List<mvdata> vmv = new List<mvdata>();
        public List<mvdata> vmv1 = new List<mvdata>();
        public List<mvdata> vmv2 = new List<mvdata>();
        public List<int> vmvc = new List<int>();
        public List<mvpdata> vmvp = new List<mvpdata>();
        public List<mtdata> vmt = new List<mtdata>();
        public List<bvdata> vbv = new List<bvdata>();
        public List<bvdata> vbv1 = new List<bvdata>();
        public List<bvdata> vbv2 = new List<bvdata>();
        public List<bvdata> vbv3 = new List<bvdata>();
        public List<btdata> vbt = new List<btdata>();
        /// <summary>
        /// vst and vat are the inputs calKDso sums per section. Only entries with bk 2 count, and
        /// they are grouped by bn.
        /// </summary>
        public List<stdata> vst = new List<stdata>();
        public List<atdata> vat = new List<atdata>();
        public List<ar_drw> svld = new List<ar_drw>();
        public List<ar_drw> avld = new List<ar_drw>();
        public List<dist> vdist = new List<dist>();
        /// <summary>
        /// calKDso reads ck, cn, vt and lt of each vkt entry and overwrites its v and w arrays.
        /// </summary>
        public List<ktdata> vkt = new List<ktdata>();
        public List<ptdata> vsgt = new List<ptdata>();
        public List<ptdata> vukt = new List<ptdata>();
        public List<ptdata> vkkt = new List<ptdata>();
        public List<ptdata> vkkg = new List<ptdata>();
        public List<ptdata> vpkt = new List<ptdata>();
        public List<lndata> vsgl = new List<lndata>();
        public List<lndata> vkkl = new List<lndata>();
        public List<lndata> vpkl = new List<lndata>();
        public List<hio> vhio = new List<hio>();
        public List<hio> vhio3 = new List<hio>();
        public List<hio> pvhio = new List<hio>();
        /// <summary>
        /// vhout supplies one section per element to calKDso. Its count sets the valid cn range for
        /// entries with ck 2.
        /// </summary>
        public List<hout> vhout = new List<hout>();
        public List<hout> vhout3 = new List<hout>();
        public List<hout> pvhout = new List<hout>();
        /// <summary>
        /// vbplace plays the same role for entries with ck 4.
        /// </summary>
        public List<bplace> vbplace = new List<bplace>();
        public List<dplace> vdplace = new List<dplace>();
        public laykh vlkh = new laykh();
        public laymv vlmv = new laymv();
        public laymt vlmt = new laymt();
        public laymv vlbv = new laymv();
        public laymt vlbt = new laymt();
        public laytr vltr = new laytr();
        public laykr vlkr = new laykr();
        public layhy vlhy = new layhy();
        public draw_work[] dw = new draw_work[32];
        public draw_info dr_inf = new draw_info();
        public List<ptdata> vdfrm = new List<ptdata>();
        public drwkh vdkh = new drwkh();
        public drwcb vdcb = new drwcb();
        public drwkh vdv = new drwkh();
        public drwmv vdmv = new drwmv();
        public drwmt vdmt = new drwmt();
        public drwmv vdbv = new drwmv();
        public drwbt vdbt = new drwbt();
        public drwtr vdtr = new drwtr();
        public drwhy vdhy = new drwhy();
        public drwbt vdmp = new drwbt();
        public drwbt vdbp = new drwbt();
        public tikei_data tki_inf = new tikei_data();
        /// <summary>
        /// cnt_inf and cnt_pos each have two elements, indexed 0 and 1. FNewMenuItem_Click clears
        /// both lists and replaces both cont_info objects.
        /// </summary>
        public cont_info[] cnt_inf = new cont_info[2];
        public List<cont_posi>[] cnt_pos = new List<cont_posi>[2];
        public List<cont_post> cnt_posc = new List<cont_post>();
        public List<cont_data> cnt_dat = new List<cont_data>();
        public double cnt_csize = 2.0;
        public int[] cnt_fmsw = new int[3];
        public int contmsgsw = 1;
        public List<ptdata> gai = new List<ptdata>();
        /// <summary>
        /// A span of 300 milliseconds, built with the days, hours, minutes, seconds, milliseconds
        /// constructor.
        /// </summary>
        public TimeSpan span = new TimeSpan(0, 0, 0, 0, 300);

        /// <summary>
        /// Creates the designer controls, then attaches pictureBox1_MouseWheel to
        /// pictureBox1.MouseWheel. The handler can only be attached after InitializeComponent,
        /// because that call creates pictureBox1.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // MouseWheelイベントハンドラを追加
            this.pictureBox1.MouseWheel
                += new System.Windows.Forms.MouseEventHandler(pictureBox1_MouseWheel);
        }

        //  起動時の初期化
        //
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Activate plus switching TopMost on and then off brings the window to the front
            // without leaving it always on top.
            Activate();
            TopMost = true;
            TopMost = false;
            MessageText("プログラムを起動しています");
            // env_read fills venv before anything else reads it. The later FNewMenuItem_Click call
            // tests venv.vdtch, and itself writes and re-reads the environment.
            env_read();
            // The window is centred on its screen before being maximized, so the centred bounds
            // are what it returns to when restored.
            this.Top = (Screen.GetBounds(this).Height - this.Height) / 2;
            this.Left = (Screen.GetBounds(this).Width - this.Width) / 2;
            this.Text = "造成計画計算６ - 無題";
            WindowState = FormWindowState.Maximized;
            Set_Dfile("");
            InitDisp();
            Lbl_Change(2);
            // The pop-up form is created once, bound to this form, and kept hidden.
            popf = new PopUpForm(this);
            popf.Hide();
            this.Cursor = Cursors.Default;
            pictureBox1.Cursor = Cursors.Default;
            MessageText("");
            // Start-up goes through the same path as the New command, giving an empty document
            // with the voldata.ini settings. The custom cursors below are only loaded after it
            // returns.
            FNewMenuItem_Click(sender, e);

            // カーソルの読み込み
            using (MemoryStream ms = new MemoryStream(Resource1.hand_p))
            {
                // Each resource stream is disposed when its using block ends, after the Cursor has
                // been built from it.
                pHand = new Cursor(ms);
            }
            using (MemoryStream ms = new MemoryStream(Resource1.hand_g))
            {
                gHand = new Cursor(ms);
            }
            using (MemoryStream ms = new MemoryStream(Resource1.magnify))
            {
                magnify = new Cursor(ms);
            }
        }

        //  窓を閉じるときに環境情報を退避         0.6.N
        //
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // status holds MsgBoxYNC's result. A result of 0 triggers a save, and any value of 2
            // or more cancels the close. If the save leaves vdtch at 1, status is forced to 2 so
            // the window stays open and the changes stay in memory.
            int status = 0;
            if (venv.vdtch == 1)
            {
                status = MsgBoxYNC("ファイルが保存されていません。保存しますか?");
                if (status == 0)
                {
                    FSaveMenuItem_Click(sender, e);
                    if (venv.vdtch == 1) status = 2;
                }
            }
            if (status < 2)
            {
                // env_write and Protect.check_end run only when the close goes ahead; a cancelled
                // close skips both.
                env_write();
                Protect.check_end();
            }
            else e.Cancel = true;
        }

        //  新規作成                                0.6.N
        //
        private void FNewMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same save prompt as closing, so a declined dialog or a save that leaves
            // vdtch at 1 stops the reset.
            int status = 0;
            if (venv.vdtch == 1)
            {
                status = MsgBoxYNC("ファイルが保存されていません。保存しますか?");
                if (status == 0)
                {
                    FSaveMenuItem_Click(sender, e);
                    if (venv.vdtch == 1) status = 2;
                }
            }

            if (status < 2)
            {
                MessageText("データを初期化します");
                // Writing and then re-reading the environment reloads venv from storage before the
                // document fields are cleared.
                env_write();
                env_read();
                Set_Dfile("");

                // Clearing vdtch and fname means the next Save goes through the Save As dialog.
                venv.vdtch = 0;
                venv.mstch = 0;
                venv.fname = "";
                // Settings objects are replaced with new instances, while most data lists are
                // cleared in place. Any other reference to one of those list objects therefore
                // sees it empty.
                vdz = new dzinf();
                vdc = new dcinf();
                vds = new dsinf();
                lb = new List<brinf>();
                rb = new List<brinf>();
                vdsp = new dspinf();
                vdenv = new drwenv();
                vdsp2 = new haiinf();
                vkh.Clear();
                vkhc.Clear();
                vmv.Clear();
                vmv1.Clear();
                vmv2.Clear();
                vmvc.Clear();
                vmvp.Clear();
                vbv.Clear();
                vbv1.Clear();
                vbv2.Clear();
                vbv3.Clear();
                vmt.Clear();
                vbt.Clear();
                vst.Clear();
                svld.Clear();
                vat.Clear();
                avld.Clear();
                vdist.Clear();
                vkt.Clear();
                vsgt.Clear();
                vsgl.Clear();
                vukt.Clear();
                vkkt.Clear();
                vkkl.Clear();
                vkkg.Clear();
                vpkt.Clear();
                vpkl.Clear();
                vhout.Clear();
                vhout3.Clear();
                pvhout.Clear();
                vhio.Clear();
                vhio3.Clear();
                pvhio.Clear();
                vbplace.Clear();
                vdplace.Clear();
                vdfrm.Clear();

//////// May.12.2007 add        //
                cnt_pos[0].Clear();
                cnt_pos[1].Clear();
                cnt_posc.Clear();

                g2.Clear();
                k2.Clear();

                cnt_inf[0] = new cont_info();
                cnt_inf[1] = new cont_info();

                MessageText("");
                // snapshot_dispose runs after the clear, so no snapshot of the previous document
                // is kept.
                snapshot_dispose();

                // 環境読み込み
                if (vd6_read("voldata.ini", 2) == false)
                {
                    // Mode 2 of vd6_read loads the default settings file. If it fails, the user
                    // only gets this message and the reset still completes.
                    MsgBox("初期設定ファイル(voldata.ini)が見つかりませんでした");
                }

                // Web更新でのバーション確認スイッチ  v_1.10.2 Mar.07.2011
                if (venv.VerCheckSW == 1)
                {
                    // Menu check marks are synced from the settings just loaded; these two are
                    // checked when their switch is 1.
                    HpUpdateChkMenuItem.Checked = true;
                }
                else
                {
                    HpUpdateChkMenuItem.Checked = false;
                }

                // Excel連携起動
                if (vdc.CSVRun_SW == 1)
                {
                    ExcelSwitchMenuItem.Checked=true;
                }
                else
                {
                    ExcelSwitchMenuItem.Checked = false;
                }

                //  Apr.22.2013 add
                if (vdc.mvsw == 0)
                {
                    // The mesh and block check marks are set when mvsw or bvsw is 0, the opposite
                    // of the two switches above.
                    MeshSwitchMenuItem.Checked = true;
                }
                else
                {
                    MeshSwitchMenuItem.Checked = false;
                }
                if (vdc.bvsw == 0)
                {
                    BlockSwitchMenuItem.Checked = true;
                }
                else
                {
                    BlockSwitchMenuItem.Checked = false;
                }

                this.Text = "造成計画計算６ - 無題";
                all_disp();
                Lbl_Change(2);

            }
        }

        //  ファイルを開く                          0.6.N
        //
        private void FOpenMenuItem_Click(object sender, EventArgs e)
        {
            // Same save prompt as New. Cancelling the file dialog returns before any redraw or
            // kouku_chk.
            int status = 0;
            if (venv.vdtch == 1)
            {
                status = MsgBoxYNC("ファイルが保存されていません。保存しますか?");
                if (status == 0)
                {
                    FSaveMenuItem_Click(sender, e);
                    if (venv.vdtch == 1) status = 2;
                }
            }

            if (status < 2)
            {
                MessageText("データファイルを読み込みます");
                openFileDialog1.FileName = "";
                openFileDialog1.InitialDirectory = venv.dpath;
                openFileDialog1.Filter = "vd6ファイル(*.vd6)|*.vd6|すべてのファイル(*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.Title = "開くファイルを選択してください";

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string ftemp = openFileDialog1.FileName;
                    // Mode 0 reads a whole data file. Only a successful read updates dpath, fname
                    // and vdtch. snapshot_dispose, the title, the redraw and kouku_chk run either
                    // way, so the title shows the chosen name even when fname keeps the old one.
                    if (vd6_read(ftemp, 0) == true)
                    {
                        venv.dpath = Path.GetDirectoryName(ftemp);
                        venv.fname = ftemp;
                        venv.vdtch = 0;
                    }
                    snapshot_dispose();
                    MessageText("");
                    this.Text = "造成計画計算６ - " + System.IO.Path.GetFileName(ftemp);
                }
                else
                {
                    return;
                }
                all_disp();
                Lbl_Change(2);

                kouku_chk();
            }
        }

        //  ファイルの条件を開く             v_1.11.2 Feb.27.2012
        //
        private void FJokenMenuItem_Click(object sender, EventArgs e)
        {
            // Reads a chosen file with mode 1 into the current document. There is no save prompt,
            // and fname and vdtch are left as they are. On success the user is told to
            // recalculate.
            MessageText("指定したデータファイルから各種条件を読み込みます");
            openFileDialog1.FileName = "";
            openFileDialog1.InitialDirectory = venv.dpath;
            openFileDialog1.Filter = "vd6ファイル(*.vd6)|*.vd6|すべてのファイル(*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "各種条件を読み込むファイルを選択してください";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (vd6_read(openFileDialog1.FileName, 1) == true)
                {
                    MsgBox("条件を変更すると計算結果が異なることがあります。再計算を行ってください。");
                }
            }
            else
            {
                return;
            }
            MessageText("");
            all_disp();
            Lbl_Change(2);
        }


        //  名前を付けて保存                          0.6.N
        //
        private void FSaveASMenuItem_Click(object sender, EventArgs e)
        {
            // When Protect.check_key returns false the save is dropped without a message and vdtch
            // stays 1. A caller that tests vdtch afterwards, such as FormClosing, then cancels.
            if (Protect.check_key(2, Application.StartupPath) == false)
            {
                return;
            }
            MessageText("名前を付けてファイルを保存します");
            // The dialog starts from the current file's name and folder; before any save or open,
            // fname is empty.
            saveFileDialog1.FileName = Path.GetFileName(venv.fname);
            saveFileDialog1.InitialDirectory = venv.dpath;
            saveFileDialog1.Filter = "vd6ファイル(*.vd6)|*.vd6|すべてのファイル(*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.Title = "保存するファイルを選択してください";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string ftemp = saveFileDialog1.FileName;
                // vd6_write's result decides whether the new path becomes current. On failure
                // fname, dpath and vdtch keep their earlier values, and the message line is still
                // cleared.
                if (vd6_write(ftemp) == true )
                {
                    venv.dpath = Path.GetDirectoryName(ftemp);
                    venv.fname = ftemp;
                    venv.vdtch = 0;
                    this.Text = "造成計画計算６ - " + System.IO.Path.GetFileName(venv.fname);
                    Lbl_Change(2);
                }
            }
            else
            {
                return;
            }
            MessageText("");
        }

        //  上書き保存                              0.6.N
        //
        private void FSaveMenuItem_Click(object sender, EventArgs e)
        {
            // check_key runs here and, when fname is empty, a second time inside
            // FSaveASMenuItem_Click.
            if (Protect.check_key(2, Application.StartupPath) == false)
            {
                return;
            }
            // fname is empty after New and until a save or successful open sets it, so saving then
            // falls through to the Save As dialog.
            if (venv.fname == "")
            {
                //  保存ファイル無しの時は名前を付けて保存と同じ。
                FSaveASMenuItem_Click(sender, e);
            }
            else
            {
                string ftemp = venv.fname;
                if (vd6_write(ftemp) == true)
                {
                    venv.dpath = Path.GetDirectoryName(ftemp);
                    venv.fname = ftemp;
                    venv.vdtch = 0;
                    this.Text = "造成計画計算６ - " + System.IO.Path.GetFileName(venv.fname);
                    Lbl_Change(2);
                }
            }
        }

        //  過去開いたファイル                      0.6.N
        //
        private void FRirekiMenuItem_Click(object sender, EventArgs e)
        {
            // Shared handler for five history menu items; the sender picks one of venv.dfile[0] to
            // venv.dfile[4]. A sender matching none of them leaves ftemp empty, and it is passed
            // to vd6_read as it is.
            int status = 0;
            if (venv.vdtch == 1)
            {
                status = MsgBoxYNC("ファイルが保存されていません。保存しますか?");
                if (status == 0)
                {
                    FSaveMenuItem_Click(sender, e);
                    if (venv.vdtch == 1) status = 2;
                }
            }

            if (status < 2)
            {

                MessageText("データファイルを読み込みます");
                string ftemp = "";
                if (sender == FRireki1MenuItem)
                {
                    ftemp = venv.dfile[0];
                }
                else if (sender == FRireki2MenuItem)
                {
                    ftemp = venv.dfile[1];
                }
                else if (sender == FRireki3MenuItem)
                {
                    ftemp = venv.dfile[2];
                }
                else if (sender == FRireki4MenuItem)
                {
                    ftemp = venv.dfile[3];
                }
                else if (sender == FRireki5MenuItem)
                {
                    ftemp = venv.dfile[4];
                }
                // As with opening, only a successful read updates dpath, fname and vdtch. The
                // title, display refresh and kouku_chk follow regardless.
                if (vd6_read(ftemp, 0) == true)
                {
                    venv.dpath = Path.GetDirectoryName(ftemp);
                    venv.fname = ftemp;
                    venv.vdtch = 0;
                }
                snapshot_dispose();
                MessageText("");

                this.Text = "造成計画計算６ - " + System.IO.Path.GetFileName(ftemp);
                all_disp();
                Lbl_Change(2);

                kouku_chk();
            }
        }

        //  終了                                    0.6.N
        //
        private void FEndMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so the unsaved-changes prompt and env_write happen there.
            Close();
        }

        //  格子点の追加                            0.6.N
        //
        private void EKAddMenuItem_Click(object sender, EventArgs e)
        {
            // vhensyu 0 and vreturn -1 are copied into KoushiForm below.
            pictureBox1.Cursor = Cursors.Default;
            //  画面表示 
            venv.vhensyu = 0;
            venv.vreturn = -1;
            // When vdsp.khsw is not 1, ksline is set and mdsp_dat(0) rebuilds the drawing data
            // before the redraw; otherwise no redraw happens before the dialog.
            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0);                    //  変更したフラグが建っているので
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
            }

            Lbl_Change(0);

            // The dialog is modal and disposed by the using block. Only when it reports
            // ValueChange of 1 is its vreturn kept and vdtch set, which turns on the save prompts.
            using (KoushiForm form_kous = new KoushiForm(this))
            {
                form_kous.SamePointSW = venv.SamePointSW;
                form_kous.vreturn = venv.vreturn;
                form_kous.vhensyu = venv.vhensyu;
                form_kous.ShowDialog();

                if (form_kous.ValueChange == 1)
                {
                    venv.vreturn = form_kous.vreturn;
                    venv.vdtch = 1;
                }
            }
            // Redraws after the dialog closes, whether or not anything changed.
            screen_disp();
        }

        //  格子点の訂正                            0.6.N
        //
        private void EKCorrectMenuItem_Click(object sender, EventArgs e)
        {
            // Correction edits nothing here. It sets vhensyu 1, pick mode vpic_sw 0 and il_x -1,
            // and updates the menus with mdsp_mnu(1).
            pictureBox1.Cursor = Cursors.Default;
            //  指定 
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0);                //  変更したフラグが建っているので
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
            }

            Lbl_Change(0);

            MessageText("訂正する格子点を指定して下さい。");
            venv.vpic_sw = 0;
            mdsp_mnu(1);
            il_x = -1;
        }

        //  格子点の削除                            0.6.N
        //
        private void EKDeleteMenuItem_Click(object sender, EventArgs e)
        {
            // Differs from correction in two ways: snapshot_flag is set to 1, and screen_disp runs
            // even when khsw is already 1.
            pictureBox1.Cursor = Cursors.Default;
            //  指定 
            venv.vhensyu = 2;
            venv.vreturn = -1;
            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0);                //  変更したフラグが建っているので
            }

            snapshot_flag = 1;
            this.Cursor = Cursors.WaitCursor;
            screen_disp();
            this.Cursor = Cursors.Default;
            Lbl_Change(0);

            MessageText("削除する格子点を指定して下さい。");
            venv.vpic_sw = 0;
            mdsp_mnu(1);
            il_x = -1;

        }

        //  格子点の範囲指定削除                    0.6.N
        //
        private void EKAreaDeleteMenuItem_Click(object sender, EventArgs e)
        {
            // Area delete uses pick mode 40, resets im_x rather than il_x, and switches
            // pictureBox1 to a cross cursor. It leaves vhensyu and vreturn as they were.
            venv.vpic_sw = 40;

            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0); //  変更したフラグが建っているので
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
            }

            Lbl_Change(0);

            MessageText("格子点を削除する範囲(１点目)を指定して下さい。");
            mdsp_mnu(1);
            im_x = -1;
            pictureBox1.Cursor = Cursors.Cross;

        }

        //  格子点情報の表示                        0.6.N
        //
        private void EKDispMenuItem_Click(object sender, EventArgs e)
        {
            // Display uses vhensyu 3; the rest matches correction.
            pictureBox1.Cursor = Cursors.Default;
            //  指定 
            venv.vhensyu = 3;
            venv.vreturn = -1;
            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0);                //  変更したフラグが建っているので
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
            }

            Lbl_Change(0);
            MessageText("確認する格子点を指定して下さい。");

            venv.vpic_sw = 0;
            mdsp_mnu(1);
            il_x = -1;
        }

        //  メッシュ土量情報の造成前数量の訂正      0.6.N
        //
        private void EMBeforeJMenuItem_Click(object sender, EventArgs e)
        {
            // Mesh correction needs K_Check to return 0. Otherwise only the cursor, vhensyu and
            // vreturn above have changed.
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                // The three mesh corrections differ in dkbn and ukbn: 0/0 here, 1/0 for the next
                // handler and 1/1 for the one after. The last one also tests a different switch
                // and passes a different mdsp_dat argument.
                vdc.dkbn = 0;
                vdc.ukbn = 0;
                if (vdsp.mvsw != 1)
                {
                    vdsp.kkline = 1;//格子点は全部不必要
                    vdsp.mvline = 1;
                    mdsp_dat(1);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するメッシュ土量を指定して下さい。");

                // Pick mode 70 is set before screen_disp and mdsp_mnu run.
                venv.vpic_sw = 70;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;


                mdsp_mnu(1);
            }
        }

        //  メッシュ土量情報の造成前面積の訂正      0.6.N
        //
        private void EMBeforeKMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                vdc.dkbn = 1;
                vdc.ukbn = 0;
                if (vdsp.mvsw != 1)
                {
                    vdsp.kkline = 1;//格子点は全部不必要
                    vdsp.mvline = 1;
                    mdsp_dat(1);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するメッシュ土量を指定して下さい。");
                venv.vpic_sw = 70;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;


                mdsp_mnu(1);
            }
        }

        //  メッシュ土量情報の造成後面積の訂正      0.6.N
        //
        private void EMAfterKMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                vdc.dkbn = 1;
                vdc.ukbn = 1;
                // The after-area case tests mvvsw and rebuilds with mdsp_dat(9), instead of
                // testing mvsw and rebuilding with mdsp_dat(1).
                if (vdsp.mvvsw != 1)
                {
                    vdsp.kkline = 1;//格子点は全部不必要
                    vdsp.mvline = 1;
                    mdsp_dat(9);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するメッシュ土量を指定して下さい。");

                venv.vpic_sw = 70;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
                mdsp_mnu(1);
            }
        }

        //  メッシュ土量情報の表示                  0.6.N
        //
        private void EMDispMenuItem_Click(object sender, EventArgs e)
        {
            // Mesh display skips K_Check, unlike the mesh corrections and the block display.
            pictureBox1.Cursor = Cursors.Default;
            //  表示
            venv.vhensyu = 3;
            venv.vreturn = -1;

            vdc.dkbn = 0;
            vdc.ukbn = 0;
            if (vdsp.mvsw != 1)
            {
                vdsp.kkline = 1;//格子点は全部不必要
                vdsp.mvline = 1;
                mdsp_dat(1);               //  変更したフラグが建っているので
            }

            Lbl_Change(1);

            //  指定 
            MessageText("確認するメッシュ土量を指定して下さい。");

            venv.vpic_sw = 70;
            this.Cursor = Cursors.WaitCursor;
            screen_disp();
            this.Cursor = Cursors.Default;

            mdsp_mnu(1);

        }

        //  ブロック土量情報の造成前数量の訂正      0.6.N
        //
        private void EBBeforeJMenuItem_Click(object sender, EventArgs e)
        {
            // Block handlers mirror the mesh ones but turn mvline off and bvline on, rebuild with
            // mdsp_dat(2) and pick with vpic_sw 75.
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                vdc.dkbn = 0;
                vdc.ukbn = 0;
                if (vdsp.bvsw != 1)
                {
                    vdsp.kkline = 1;
                    vdsp.mvline = 0;
                    vdsp.bvline = 1;
                    mdsp_dat(2);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するブロック土量を指定して下さい。");
                venv.vpic_sw = 75;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;

                mdsp_mnu(1);
            }
        }

        //  ブロック土量情報の造成前面積の訂正      0.6.N
        //
        private void EBBeforeKMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                vdc.dkbn = 1;
                vdc.ukbn = 0;
                if (vdsp.bvsw != 1)
                {
                    vdsp.kkline = 1;
                    vdsp.mvline = 0;
                    vdsp.bvline = 1;
                    mdsp_dat(2);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するブロック土量を指定して下さい。");

                venv.vpic_sw = 75;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;

                mdsp_mnu(1);
            }
        }

        //  ブロック土量情報の造成後面積の訂正      0.6.N
        //
        private void EBAfterKMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = Cursors.Default;
            //  訂正
            venv.vhensyu = 1;
            venv.vreturn = -1;
            if (K_Check() == 0)
            {

                vdc.dkbn = 1;
                vdc.ukbn = 1;
                // Here the rebuild also runs when kkline is not 1, and it uses bvvsw with
                // mdsp_dat(10).
                if ( (vdsp.kkline != 1) || (vdsp.bvvsw != 1) )
                {
                    vdsp.kkline = 1;
                    vdsp.mvline = 0;
                    vdsp.bvline = 1;
                    mdsp_dat(10);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("訂正するブロック土量を指定して下さい。");

                venv.vpic_sw = 75;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;
                mdsp_mnu(1);
            }
        }

        //  ブロック土量情報の表示                  0.6.N
        //
        private void EBDispJMenuItem1_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = Cursors.Default;
            //  表示
            venv.vhensyu = 3;
            venv.vreturn = -1;
            // Block display, unlike mesh display, requires K_Check to return 0.
            if ( K_Check() == 0 )
            {

                vdc.dkbn = 0;
                vdc.ukbn = 0;
                if (vdsp.bvsw != 1)
                {
                    vdsp.kkline = 1;
                    vdsp.mvline = 0;
                    vdsp.bvline = 1;
                    mdsp_dat(2);               //  変更したフラグが建っているので
                }

                Lbl_Change(1);

                //  指定 
                MessageText("確認するブロック土量を指定して下さい。");

                venv.vpic_sw = 75;
                this.Cursor = Cursors.WaitCursor;
                screen_disp();
                this.Cursor = Cursors.Default;

                mdsp_mnu(1);
            }
        }

    }
}
