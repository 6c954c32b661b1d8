// 図面ダイアログ (図面>格子点図 … 地形解析図)。DrwFormBase が共通部: 文字サイズ・桁数、図面枠の格子スイッチ fmsw[3]、
// 凡例 rsw、項目 dwsw[32] と位置 xx/yy、プレビュー (owner.dr_inf / owner.dw に写して owner.dr_dispall)、作図/OK/キャンセル。
// 各図面はスタイルの受け渡し (Bind/Put)、項目名、作図ルーチン (Plot: owner.dr_plot に枠ごとの中身を渡す) だけを書く。
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// Subclasses fill their fields in Bind, which Build calls before creating any control. Fields
    /// left null (dwsw, xx, fmsw) or rsw &lt; 0 mean that row is not built.
    /// </summary>
    public class DrwFormBase : DialogBase
    {
        /// <summary>
        /// int.MinValue marks "no preview box", because the psw values in use include zero and
        /// negatives.
        /// </summary>
        protected const int NoPreview = int.MinValue;
        protected string plt;                       // PLT ファイル名の頭
        protected int psw = NoPreview;              // dr_dispall の種別
        protected string[] names = new string[0];   // 項目名 (dw[].nm)。個数 = dr_inf.cnt
        /// <summary>
        /// Slots may name items past the end of names; DrwVColForm adds 31 this way.
        /// </summary>
        protected int[] slots;                      // 一覧に出す項目番号 (既定 0..cnt-1)
        protected string[] slotNames;               // slots の表示名
        protected bool hasSz = true, hasDl = true;
        protected int sz, dl, rsw = -1;             // rsw < 0: 凡例スイッチなし
        protected int[] dwsw, xx, yy, fmsw;         // null: その設定なし
        TextBox tSz, tDl, tX, tY;
        CheckedListBox lst;
        PictureBox pic;
        bool built;

        public DrwFormBase(MainForm o, string title, string plt, int psw) : base(o, title)
        {
            this.plt = plt;
            this.psw = psw;
        }

        protected virtual void Bind() { }           // スタイル → sz, dl, rsw, 配列
        protected virtual void Put() { }            // sz, dl, rsw → スタイル
        protected virtual void Extra() { }          // 図面固有の行
        protected virtual void Plot() { }           // owner.dr_plot で枠ごとに書く

        protected override void Build()
        {
            // Draw also calls Build, so this guard keeps a second call from adding the controls
            // again.
            if (built) return;
            built = true;
            Bind();
            if (slots == null) { slots = Enumerable.Range(0, names.Length).ToArray(); slotNames = names; }
            if (hasSz) tSz = Row("文字サイズ", sz.ToString());
            if (hasDl) tDl = Row("桁数", dl.ToString());
            if (fmsw != null)
            {
                string[] fn = { "平面格子１", "平面格子２", "基本格子" };
                for (int k = 0; k < 3; k++) Check(fn[k], fmsw, k);
            }
            if (rsw >= 0)
            {
                CheckBox c = new CheckBox { Text = "凡例", Left = 12, Top = rowY, Width = 263, Checked = rsw == 1 };
                c.CheckedChanged += (s, e) => { rsw = c.Checked ? 1 : 0; };
                Controls.Add(c);
                rowY += 24;
            }
            if (dwsw != null && slots.Length > 0)
            {
                lst = new CheckedListBox { Left = 12, Top = rowY, Width = 263, Height = 200, CheckOnClick = true };
                // An item starts checked when its dwsw entry is nonzero, so any value other than 0
                // shows as on.
                for (int k = 0; k < slots.Length; k++) lst.Items.Add(slotNames[k], dwsw[slots[k]] != 0);
                // ItemCheck fires before the check state changes, so the new state comes from
                // NewValue and not from the list.
                lst.ItemCheck += (s, e) => { dwsw[slots[e.Index]] = e.NewValue == CheckState.Checked ? 1 : 0; Preview(); };
                Controls.Add(lst);
                rowY += 206;
                if (xx != null)
                {
                    tX = Row("横位置", "");
                    tY = Row("縦位置", "");
                    // Selecting an item shows its position, and the preview marks it through
                    // dr_inf.ps.
                    lst.SelectedIndexChanged += (s, e) =>
                    {
                        int n = Sel();
                        tX.Text = n < 0 ? "" : xx[n].ToString();
                        tY.Text = n < 0 ? "" : yy[n].ToString();
                        Preview();
                    };
                    // Typing writes to the selected item only when the text parses; the selection
                    // handler's own Text assignment fires this too and writes the same value back.
                    tX.TextChanged += (s, e) => SetPos(xx, tX);
                    tY.TextChanged += (s, e) => SetPos(yy, tY);
                }
                else lst.SelectedIndexChanged += (s, e) => Preview();
            }
            // Size is applied live for the preview; text that does not parse sets sz to 0, since
            // TryParse zeroes its out value.
            if (tSz != null) tSz.TextChanged += (s, e) => { int.TryParse(tSz.Text, out sz); Preview(); };
            Extra();

            Button draw = new Button { Text = "作図", Left = 30, Top = rowY + 8, Width = 75 };
            draw.Click += (s, e) => Draw();
            Controls.Add(draw);
            Buttons();
            // Without a preview the form is 290 wide. With one it is 782 wide and at least 504
            // high, to fit the 480-pixel picture.
            int w = 290, h = rowY + 45;
            if (psw != NoPreview)
            {
                pic = new PictureBox { Left = 290, Top = 12, Width = 480, Height = 480 };
                // Every paint copies the settings into owner.dr_inf and owner.dw first, so each
                // change only needs an Invalidate.
                pic.Paint += (s, e) => { Apply(); owner.dr_dispall(e.Graphics, pic.Width, pic.Height, psw); };
                Controls.Add(pic);
                w = 782;
                h = Math.Max(h, 504);
            }
            ClientSize = new Size(w, h);
        }

        protected CheckBox Check(string text, int[] a, int k)
        {
            CheckBox c = new CheckBox { Text = text, Left = 12, Top = rowY, Width = 263, Checked = a[k] == 1 };
            c.CheckedChanged += (s, e) => { a[k] = c.Checked ? 1 : 0; Preview(); };
            Controls.Add(c);
            rowY += 24;
            return c;
        }

        // 一覧で選ばれている項目番号 (なし -1)
        int Sel()
        {
            // The list index is mapped through slots, so the result is an item number and not a
            // row position.
            return lst == null || lst.SelectedIndex < 0 ? -1 : slots[lst.SelectedIndex];
        }

        void SetPos(int[] a, TextBox t)
        {
            int n = Sel(), v;
            if (n >= 0 && int.TryParse(t.Text, out v)) { a[n] = v; Preview(); }
        }

        void Preview()
        {
            if (pic != null) pic.Invalidate();
        }

        /// <summary>設定を owner.dr_inf / owner.dw に写す (プレビューと作図ルーチンが読む)。</summary>
        protected void Apply()
        {
            draw_info d = owner.dr_inf;
            d.cnt = names.Length;
            d.sz = sz;
            d.dl = dl;
            int n = Sel();
            // A selected slot past the end of names, such as 31 in DrwVColForm, gives ps = -1; no
            // selection also stays -1.
            d.ps = n < names.Length ? n : -1;
            d.md = 0;
            // All 32 dw entries are rewritten. Without dwsw every item is on, without xx/yy
            // positions are 0, and entries past names get an empty name.
            for (int i = 0; i < 32; i++)
            {
                draw_work w = owner.dw[i];
                w.sw = dwsw == null ? 1 : dwsw[i];
                w.xx = xx == null ? 0 : xx[i];
                w.yy = yy == null ? 0 : yy[i];
                w.nm = i < names.Length ? names[i] : "";
            }
        }

        bool Read()
        {
            // tSz and tDl are null when hasSz or hasDl is off, so those checks pass without
            // reading.
            return (tSz == null || Int(tSz, out sz)) && (tDl == null || Int(tDl, out dl));
        }

        protected override bool Accept()
        {
            if (!Read()) return false;
            // Put runs only after both numbers parse, so a rejected entry leaves the style object
            // unchanged.
            Put();
            return true;
        }

        /// <summary>作図ボタン: 今の設定で図面枠ごとの PLT を書き、ViewPLT に渡す。</summary>
        public void Draw()
        {
            // Build comes first so Draw also works before the form is shown. A failed Read stops
            // before anything is plotted, and Apply runs before Plot so the routines read the
            // current settings.
            Build();
            if (!Read()) return;
            Apply();
            Plot();
        }

        // 凡例を書くか
        protected bool Legend => rsw != 0;

        // 土質行 r の名前 (高さの 1 行目は現況高)
        protected string Soil(int r)
        {
            // Row 1 is always shown as 現況高 instead of its soil name.
            return r == 1 ? "現況高" : owner.vds.name[r];
        }
    }

    /// <summary>格子点図 (KH_Drawing, KH_Hanrei)。項目 i は h[i] (14 以降は h[i+2])。</summary>
    public class DrwKoushiForm : DrwFormBase
    {
        public drwkh vdkh = new drwkh();
        public DrwKoushiForm(MainForm o) : base(o, "格子点図", "Koushi", -1) { }
        protected override void Bind()
        {
            // The arrays are taken by reference, so list and position edits go straight into vdkh,
            // while sz and dl go back only through Put.
            sz = vdkh.sz; dl = vdkh.dl; dwsw = vdkh.dwsw; xx = vdkh.xx; yy = vdkh.yy; fmsw = vdkh.fmsw;
            // There are DSO - 2 items. The first DSO - 10 use soil rows 0 onward, and the
            // remaining eight use rows two further on, matching the h[i+2] layout.
            names = Enumerable.Range(0, MainForm.DSO - 2).Select(i => Soil(i < MainForm.DSO - 10 ? i : i + 2)).ToArray();
        }
        protected override void Put() { vdkh.sz = sz; vdkh.dl = dl; }
        protected override void Plot()
        {
            // Each frame gets a callback. ij[0..3] go to the legend routines as the frame area,
            // and ij[4], ij[5], ij[6] go to every drawing routine in the same order.
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (int n in owner.vkhc)
                {
                    khdata kh = owner.vkh[n];
                    // Only points with k >= 0 inside the frame are drawn.
                    if (kh.k >= 0 && owner.dr_in(ij, kh.i, kh.j)) owner.KH_Drawing(sw, ij[4], ij[5], ij[6], kh);
                }
                owner.KH_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 1);
            });
        }
    }

    /// <summary>切盛高着色図 (KHV_Drawing, KHV_Hanrei)。項目 16..18 は切盛高、項目 31 は２断面。</summary>
    public class DrwVColForm : DrwFormBase
    {
        public drwkh vdv = new drwkh();
        public DrwVColForm(MainForm o) : base(o, "切盛高着色図", "VCol", -3) { }
        protected override void Bind()
        {
            int d = MainForm.DSO;
            sz = vdv.sz; dl = vdv.dl; dwsw = vdv.dwsw; xx = vdv.xx; yy = vdv.yy; fmsw = vdv.fmsw;
            // There are d - 5 items: those below d - 8 are soil rows as in the grid-point drawing,
            // then d - 8, d - 7 and d - 6 are the cut/fill, cut and fill heights.
            names = Enumerable.Range(0, d - 5).Select(i => i < d - 8 ? Soil(i < d - 10 ? i : i + 2) : i == d - 8 ? "切 盛 高" : i == d - 7 ? "切    高" : "盛    高").ToArray();
            // Item 31 is listed after the named items, so dwsw[31] can be switched here although
            // names is shorter.
            slots = Enumerable.Range(0, names.Length).Concat(new[] { 31 }).ToArray();
            slotNames = names.Concat(new[] { "２断面" }).ToArray();
        }
        protected override void Put() { vdv.sz = sz; vdv.dl = dl; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (int n in owner.vkhc)
                {
                    // kh_check2 takes kh by ref and works on this new khdata built from the stored
                    // point.
                    khdata kh = new khdata(owner.vkh[n]);
                    if (kh.k < 0 || !owner.dr_in(ij, kh.i, kh.j)) continue;
                    owner.kh_check2(ref kh);
                    owner.KHV_Drawing(sw, ij[4], ij[5], ij[6], kh);
                }
                owner.KHV_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 1);
            });
        }
    }

    /// <summary>切盛高線図 (KH_Drawing1, KH_Hanrei1)。dsw = 表示する高さ (0: 現況高と計画高、n: 土質行 n+1 の高さ)。</summary>
    public class DrwCBHeightForm : DrwFormBase
    {
        public drwcb vdcb = new drwcb();
        public DrwCBHeightForm(MainForm o) : base(o, "切盛高線図", "CBHeight", -2) { }
        protected override void Bind()
        {
            sz = vdcb.sz; dl = vdcb.dl; fmsw = vdcb.fmsw;
            // These three names are placeholders; KH_Drawing1 rewrites them.
            names = new[] { "現 況 高", "計 画 高", "切 盛 高" };       // KH_Drawing1 が書き換える
        }
        protected override void Extra()
        {
            ComboBox c = new ComboBox { Left = 125, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            for (int r = 1; r < MainForm.DSO; r++) c.Items.Add(Soil(r));
            // dsw is clamped only for display; for example, dsw = 99 shows the last item, and
            // vdcb.dsw changes only when the user picks.
            c.SelectedIndex = Math.Max(0, Math.Min(vdcb.dsw, c.Items.Count - 1));
            c.SelectedIndexChanged += (s, e) => { vdcb.dsw = c.SelectedIndex; };
            Controls.Add(new Label { Text = "表示する高さ", Left = 12, Top = rowY + 3, Width = 110 });
            Controls.Add(c);
            rowY += 26;
        }
        protected override void Put() { vdcb.sz = sz; vdcb.dl = dl; }
        protected override void Plot()
        {
            // dsw 0 gives kh1 = 1 and kh2 = -1. Any other dsw, such as 2, gives kh1 = 3 and kh2 =
            // DSO.
            int kh1 = vdcb.dsw + 1, kh2 = kh1 == 1 ? -1 : MainForm.DSO;
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (int n in owner.vkhc)
                {
                    khdata kh = owner.vkh[n];
                    if (kh.k >= 0 && owner.dr_in(ij, kh.i, kh.j)) owner.KH_Drawing1(sw, ij[4], ij[5], ij[6], kh1, kh2, new khdata(kh), 0);
                }
                owner.KH_Hanrei1(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], kh1, kh2, 0);
            });
        }
    }

    /// <summary>メッシュ土量図 (MV_Drawing, 凡例 KH_Hanrei)。項目 i は v[i+1] (13 以降 v[i+2])、18 は切土計－盛土計、19 は aa。</summary>
    public class DrwMVolForm : DrwFormBase
    {
        public drwmv vdmv = new drwmv();
        public DrwMVolForm(MainForm o) : base(o, "メッシュ土量図", "MVol", 0) { }
        protected override void Bind()
        {
            sz = vdmv.sz; dl = vdmv.dl; rsw = vdmv.rsw; dwsw = vdmv.dwsw; xx = vdmv.xx; yy = vdmv.yy; fmsw = vdmv.fmsw;
            // Items 0-12 use names 1-13 and items 13-17 use names 15-19 (i = 13 gives name[15]).
            // Item 18 is name[15]－name[19] and item 19 is 切土面積.
            names = Enumerable.Range(0, 20).Select(i => i == 18 ? owner.vds.name[15] + "－" + owner.vds.name[19] : i == 19 ? "切土面積" : owner.vds.name[i < 13 ? i + 1 : i + 2]).ToArray();
        }
        protected override void Put() { vdmv.sz = sz; vdmv.dl = dl; vdmv.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (mvdata m in owner.vmv)
                {
                    // A mesh is tested at its centre, i + 0.5 and j + 0.5.
                    if (owner.dr_in(ij, m.i + 0.5, m.j + 0.5)) owner.MV_Drawing(sw, ij[4], ij[5], ij[6], m);
                }
                if (Legend) owner.KH_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 0);
            });
        }
    }

    /// <summary>ブロック土量図 (BV_Drawing, 凡例 KH_Hanrei)。項目 0 はブロック番号、i は v[i] (14 以降 v[i+1])、19 は切土計－盛土計、20 は aa。</summary>
    public class DrwBVolForm : DrwFormBase
    {
        public drwmv vdbv = new drwmv();
        public DrwBVolForm(MainForm o) : base(o, "ブロック土量図", "BVol", 0) { }
        protected override void Bind()
        {
            sz = vdbv.sz; dl = vdbv.dl; rsw = vdbv.rsw; dwsw = vdbv.dwsw; xx = vdbv.xx; yy = vdbv.yy; fmsw = vdbv.fmsw;
            // Item 0 is the block number, items 1-13 use names 1-13, and items 14-18 use names
            // 15-19; 19 and 20 are the difference and the area.
            names = Enumerable.Range(0, 21).Select(i => i == 0 ? "(B.No)" : i == 19 ? owner.vds.name[15] + "－" + owner.vds.name[19] : i == 20 ? "切土面積" : owner.vds.name[i < 14 ? i : i + 1]).ToArray();
        }
        protected override void Put() { vdbv.sz = sz; vdbv.dl = dl; vdbv.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (bvdata b in owner.vbv)
                {
                    // A block is tested at the centre of its cell range; for example, iS = 2 and
                    // iE = 5 give (2 + 5 + 1) / 2 = 4.0.
                    if (owner.dr_in(ij, (b.iS + b.iE + 1) / 2.0, (b.jS + b.jE + 1) / 2.0)) owner.BV_Drawing(sw, ij[4], ij[5], ij[6], b);
                }
                if (Legend) owner.KH_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 0);
            });
        }
    }

    /// <summary>メッシュ土量プロット図 (MTVP_Drawing, 凡例 MT_Hanrei 矢線なし)。</summary>
    public class DrwMPlotForm : DrwFormBase
    {
        public drwbt vdmp = new drwbt();
        public DrwMPlotForm(MainForm o) : base(o, "メッシュ土量プロット図", "MPlot", 11) { }
        protected override void Bind()
        {
            sz = vdmp.sz; dl = vdmp.dl; rsw = vdmp.rsw; dwsw = vdmp.dwsw; xx = vdmp.xx; yy = vdmp.yy; fmsw = vdmp.fmsw;
            names = new[] { "(I，J)", "切土", "盛土" };
        }
        protected override void Put() { vdmp.sz = sz; vdmp.dl = dl; vdmp.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (mvdata m in owner.vmv)
                {
                    // Mesh plot points use the same centre test as the mesh volume drawing.
                    if (owner.dr_in(ij, m.i + 0.5, m.j + 0.5)) owner.MTVP_Drawing(sw, ij[4], ij[5], ij[6], m);
                }
                // The plot drawings pass legend mode 10 to MT_Hanrei, while the transport drawings
                // pass 0 and 1.
                if (Legend) owner.MT_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 10);
            });
        }
    }

    /// <summary>ブロック土量プロット図 (BTP_Drawing, 凡例 MT_Hanrei 矢線なし)。</summary>
    public class DrwBPlotForm : DrwFormBase
    {
        public drwbt vdbp = new drwbt();
        public DrwBPlotForm(MainForm o) : base(o, "ブロック土量プロット図", "BPlot", 12) { }
        protected override void Bind()
        {
            sz = vdbp.sz; dl = vdbp.dl; rsw = vdbp.rsw; dwsw = vdbp.dwsw; xx = vdbp.xx; yy = vdbp.yy; fmsw = vdbp.fmsw;
            names = new[] { "(B.No)", "切土", "盛土" };
        }
        protected override void Put() { vdbp.sz = sz; vdbp.dl = dl; vdbp.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (bvdata b in owner.vbv)
                {
                    if (owner.dr_in(ij, (b.iS + b.iE + 1) / 2.0, (b.jS + b.jE + 1) / 2.0)) owner.BTP_Drawing(sw, ij[4], ij[5], ij[6], b);
                }
                if (Legend) owner.MT_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 10);
            });
        }
    }

    /// <summary>メッシュ内運土図 (MTY_Drawing の矢線、MTP_Drawing の重心、凡例 MT_Hanrei)。項目 0:L 1:V。</summary>
    public class DrwMTransForm : DrwFormBase
    {
        public drwmt vdmt = new drwmt();
        public DrwMTransForm(MainForm o) : base(o, "メッシュ内運土図", "MTrans", 1) { }
        protected override void Bind()
        {
            sz = vdmt.sz; dl = vdmt.dl; rsw = vdmt.rsw; dwsw = vdmt.dwsw; fmsw = vdmt.fmsw;
            names = new[] { "L=運土距離", "V=運土量" };
        }
        protected override void Put() { vdmt.sz = sz; vdmt.dl = dl; vdmt.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (mvdata m in owner.vmv)
                {
                    // Mesh centroids are drawn first, and the transport arrows are drawn over
                    // them.
                    if (owner.dr_in(ij, m.i + 0.5, m.j + 0.5)) owner.MTP_Drawing(sw, ij[4], ij[5], ij[6], m);
                }
                foreach (mtdata t in owner.vmt)
                {
                    if (owner.dr_in(ij, t.i + 0.5, t.j + 0.5)) owner.MTY_Drawing(sw, ij[4], ij[5], ij[6], t);
                }
                if (Legend) owner.MT_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 0);
            });
        }
    }

    /// <summary>ブロック内運土図 (BTP_Drawing の番号と重心、BTY_Drawing の矢線、凡例 MT_Hanrei)。項目 3:L 4:V は矢線に付く。</summary>
    public class DrwBTransForm : DrwFormBase
    {
        public drwbt vdbt = new drwbt();
        public DrwBTransForm(MainForm o) : base(o, "ブロック内運土図", "BTrans", 2) { }
        protected override void Bind()
        {
            sz = vdbt.sz; dl = vdbt.dl; rsw = vdbt.rsw; dwsw = vdbt.dwsw; xx = vdbt.xx; yy = vdbt.yy; fmsw = vdbt.fmsw;
            names = new[] { "(B.No)", "切土", "盛土", "L=運土距離", "V=運土量" };
        }
        protected override void Put() { vdbt.sz = sz; vdbt.dl = dl; vdbt.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                foreach (bvdata b in owner.vbv)
                {
                    if (owner.dr_in(ij, (b.iS + b.iE + 1) / 2.0, (b.jS + b.jE + 1) / 2.0)) owner.BTP_Drawing(sw, ij[4], ij[5], ij[6], b);
                }
                foreach (btdata t in owner.vbt)
                {
                    // Transport arrows are tested by their xc, yc coordinates with dr_in_xy, not
                    // by grid cell.
                    if (owner.dr_in_xy(ij, t.xc, t.yc)) owner.BTY_Drawing(sw, ij[4], ij[5], ij[6], t);
                }
                if (Legend) owner.MT_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], 1);
            });
        }
    }

    /// <summary>ブロック間運土図 (ATP_Drawing、ATY_Drawing、sw = 1 で手動運土 STY_Drawing のグループ grp、
    /// 迂回点・工区境界線・障害線、凡例 AT_Hanrei)。</summary>
    public class DrwATransForm : DrwFormBase
    {
        public drwtr vdtr = new drwtr();
        public DrwATransForm(MainForm o) : base(o, "ブロック間運土図", "ATrans", 3) { }
        protected override void Bind()
        {
            // This drawing has no digit count, so no 桁数 row is built and dl is not stored.
            hasDl = false;
            sz = vdtr.sz; rsw = vdtr.rsw; dwsw = vdtr.dwsw; fmsw = vdtr.fmsw;
            names = new[] { "切土", "盛土", "迂回点", "工区境界線", "障害線" };
        }
        protected override void Extra()
        {
            // Check needs an int array, so vdtr.sw is copied into a one-element array and copied
            // back on every change.
            int[] a = { vdtr.sw };
            Check("手動運土", a, 0).CheckedChanged += (s, e) => { vdtr.sw = a[0]; };
            TextBox t = Row("グループ", vdtr.grp.ToString());
            // Text that does not parse sets grp to 0.
            t.TextChanged += (s, e) => { int.TryParse(t.Text, out vdtr.grp); };
        }
        protected override void Put() { vdtr.sz = sz; vdtr.rsw = rsw; }
        protected override void Plot()
        {
            owner.dr_plot(plt, Text, fmsw, (sw, ij) =>
            {
                double gx = ij[4], gy = ij[5], s = ij[6];
                // Every block is passed with the frame area and not tested with dr_in here.
                foreach (bvdata b in owner.vbv) owner.ATP_Drawing(sw, gx, gy, s, b, ij[0], ij[1], ij[2], ij[3]);
                // vat[i] is drawn with avld[i], and the loop stops at the shorter list.
                for (int i = 0; i < owner.vat.Count && i < owner.avld.Count; i++)
                {
                    owner.ATY_Drawing(sw, gx, gy, s, owner.vat[i], owner.avld[i], ij[0], ij[1], ij[2], ij[3]);
                }
                // Manual transport is drawn only with sw == 1, and only entries in group grp with
                // bn >= 0.
                for (int i = 0; vdtr.sw == 1 && i < owner.vst.Count && i < owner.svld.Count; i++)
                {
                    if (owner.vst[i].g == vdtr.grp && owner.vst[i].bn >= 0) owner.STY_Drawing(sw, gx, gy, s, owner.vst[i], owner.svld[i], ij[0], ij[1], ij[2], ij[3]);
                }
                // Items 2-4 in names switch the detour points, zone boundary lines and obstacle
                // lines.
                if (dwsw[2] == 1) owner.Ukai_Drawing(sw, ij[0], ij[1], ij[2], ij[3], gx, gy, s);
                if (dwsw[3] == 1) owner.Kouku_Drawing(sw, ij[0], ij[1], ij[2], ij[3], gx, gy, s);
                if (dwsw[4] == 1) owner.Syougai_Drawing(sw, ij[0], ij[1], ij[2], ij[3], gx, gy, s);
                if (Legend) owner.AT_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], gx, gy, s);
            });
        }
    }

    /// <summary>等高線図 (コンター図)。図面枠の格子スイッチ cnt_fmsw と、コンター条件 (cnt_inf[cnt_pltsw]) による等高線。</summary>
    public class DrwContForm : DrwFormBase
    {
        /// <summary>
        /// There is no style object here, so Bind points fmsw at this array and the frame
        /// checkboxes write straight into it.
        /// </summary>
        public int[] cnt_fmsw = new int[3];
        public DrwContForm(MainForm o) : base(o, "等高線図", "Cont", NoPreview) { }
        protected override void Bind()
        {
            hasSz = hasDl = false;
            fmsw = cnt_fmsw;
        }
        protected override void Plot()
        {
            // cont_plot is passed as the per-frame routine directly.
            owner.dr_plot(plt, Text, fmsw, owner.cont_plot);
        }
    }

    /// <summary>地形解析図。tki_inf (参照のまま) の sw[0..3] で流向・方向・標高区分・勾配区分の図を 1 枚ずつ書く。</summary>
    public class DrwAnalysForm : DrwFormBase
    {
        public tikei_data tki_inf = new tikei_data();
        static readonly string[] kinds = { "流向図", "方向図", "標高区分図", "勾配区分図" };
        TextBox tL, tS, tK;
        DataGridView grid;

        public DrwAnalysForm(MainForm o) : base(o, "地形解析図", "Analys", NoPreview) { }
        protected override void Bind()
        {
            hasSz = hasDl = false;
        }
        protected override void Extra()
        {
            // The four kind checkboxes write straight into tki_inf.sw, which Plot reads.
            for (int k = 0; k < 4; k++) Check(kinds[k], tki_inf.sw, k);
            tL = Row("矢印長さ", tki_inf.YLength.ToString());
            tS = Row("文字サイズ", tki_inf.YMSize.ToString());
            tK = Row("小数桁数", tki_inf.YMKeta.ToString());
            grid = new DataGridView { Left = 12, Top = rowY, Width = 263, Height = 230, AllowUserToAddRows = false, RowHeadersVisible = false };
            foreach (string h in new[] { "方向", "幅", "標高記号", "from", "to", "勾配記号", "from", "to" }) grid.Columns.Add(h, h);
            for (int r = 0; r < 9; r++)
            {
                // Nine rows. Each row has a direction range, a height mark with its range and a
                // slope mark with its range.
                grid.Rows.Add(tki_inf.RFrom[r], tki_inf.RTo[r], tki_inf.HMark[r], tki_inf.HFrom[r], tki_inf.HTo[r], tki_inf.KMark[r], tki_inf.KFrom[r], tki_inf.KTo[r]);
            }
            Controls.Add(grid);
            rowY += 236;
        }
        protected override void Put()
        {
            double v;
            // Text that fails Num or Int shows a message and keeps the old value; the rest is
            // still stored.
            if (Num(tL, out v)) tki_inf.YLength = v;
            if (Num(tS, out v)) tki_inf.YMSize = v;
            int k;
            if (Int(tK, out k)) tki_inf.YMKeta = k;
            for (int r = 0; r < 9; r++)
            {
                DataGridViewCellCollection c = grid.Rows[r].Cells;
                // Cells go through "" + Value, so an empty cell becomes "" before StrToDouble.
                tki_inf.RFrom[r] = MainForm.StrToDouble("" + c[0].Value); tki_inf.RTo[r] = MainForm.StrToDouble("" + c[1].Value);
                tki_inf.HMark[r] = "" + c[2].Value; tki_inf.HFrom[r] = MainForm.StrToDouble("" + c[3].Value); tki_inf.HTo[r] = MainForm.StrToDouble("" + c[4].Value);
                tki_inf.KMark[r] = "" + c[5].Value; tki_inf.KFrom[r] = MainForm.StrToDouble("" + c[6].Value); tki_inf.KTo[r] = MainForm.StrToDouble("" + c[7].Value);
            }
        }
        protected override void Plot()
        {
            // Put runs first so grid and text edits reach tki_inf even when the dialog is not
            // closed with OK.
            Put();
            for (int k = 0; k < 4; k++)
            {
                if (tki_inf.sw[k] != 1) continue;
                // kind is a copy made in each pass, so the callback sees this pass's value even if
                // it runs later.
                int kind = k;
                // Each kind gets its own file name, Analys1 to Analys4, and an all-zero frame
                // switch array.
                owner.dr_plot(plt + (k + 1), kinds[k], new int[3], (sw, ij) =>
                {
                    owner.tki_plot(sw, ij, tki_inf, kind);
                    // The flow-direction kind (0) draws no legend.
                    if (kind == 1) owner.TKI2_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], tki_inf.RFrom, tki_inf.RTo);
                    else if (kind == 2) owner.TKI3_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], tki_inf.HMark, tki_inf.HFrom, tki_inf.HTo);
                    else if (kind == 3) owner.TKI4_Hanrei(sw, ij[0], ij[1], ij[2], ij[3], ij[4], ij[5], ij[6], tki_inf.KMark, tki_inf.KFrom, tki_inf.KTo);
                });
            }
        }
    }
}
