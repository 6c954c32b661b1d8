/*
 * Builds the condition and settings dialogs from labelled fields and grids. Each helper in
 * JDlgBase adds a control and registers three things through Bind: a loader that copies a value
 * from the caller's object into the control, an optional check, and a store that writes the value
 * back. LoadValues runs the loaders once. OkClick runs every check in order and stops at the first
 * failure; if all pass, it runs every store and sets ValueChange to 1. The subclasses only declare
 * their fields and which members each control reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace VOL4_Win
{
    //==================================================
    // 条件・設定ダイアログの共通部（JokenForms / DispForms / ToolForms / HelpForms）
    // 項目（ラベル＋入力）を枠ごとに並べ、表は DataGridView。呼出し側は ShowDialog の前に写しを渡すので
    // 値は Load で表示し、OK で全項目を検査してから写しへ戻す（ValueChange = 1）。キャンセルは何もしない。
    //==================================================
    public class JDlgBase : Form
    {
        /// <summary>
        /// Stays 0 on cancel or after a failed check; OkClick sets it to 1 only after every store
        /// has run.
        /// </summary>
        public int ValueChange = 0;
        protected MainForm mf;
        protected Panel body = new Panel { AutoSize = true };
        TableLayoutPanel tbl;
        /// <summary>
        /// Parallel lists filled by Bind in the order the controls are created, so loads, checks
        /// and stores run top to bottom in the dialog's order.
        /// </summary>
        readonly List<Action> loads = new List<Action>();
        readonly List<Func<bool>> checks = new List<Func<bool>>();
        readonly List<Action> stores = new List<Action>();
        /// <summary>
        /// Keeps LoadValues from running twice; a second run would append the grid rows again.
        /// </summary>
        bool loaded = false;

        public JDlgBase(MainForm owner, string title, bool ok = true)
        {
            mf = owner;
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var all = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            var bp = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
            // With ok false the single button is 閉じる, carries DialogResult.Cancel, and no
            // AcceptButton is set, so such a dialog can never store.
            var bc = new Button { Text = ok ? "キャンセル" : "閉じる", DialogResult = DialogResult.Cancel };
            if (ok)
            {
                // The OK button has no DialogResult, so the form closes only when OkClick succeeds
                // and sets DialogResult; a failed check leaves it open.
                var bo = new Button { Text = "OK", Name = "OK" };
                bo.Click += (s, e) => OkClick();
                bp.Controls.Add(bo);
                AcceptButton = bo;
            }
            bp.Controls.Add(bc);
            CancelButton = bc;
            all.Controls.Add(body);
            all.Controls.Add(bp);
            Controls.Add(all);
        }

        // 写しの値を画面へ（OnLoad で一度。テストからも呼べる）
        public void LoadValues()
        {
            if (loaded) return;
            loaded = true;
            foreach (Action a in loads) a();
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadValues();
            // 枠を上から並べ、高さ 640 を超えたら右の列へ
            int x = 0, y = 0, w = 0;
            foreach (Control c in body.Controls)
            {
                if (y > 0 && y + c.Height > 640) { x += w + 6; y = 0; w = 0; }
                c.Location = new Point(x, y);
                y += c.Height + 6;
                w = Math.Max(w, c.Width);
            }
            base.OnLoad(e);
        }

        // OK: 検査が全部通れば格納して閉じる
        public bool OkClick()
        {
            // Loads first, so a call made before OnLoad (for example from a test) checks and
            // stores the caller's values rather than empty controls.
            LoadValues();
            foreach (Func<bool> c in checks)
            {
                // The failing check has already shown its message and focused its control; nothing
                // is stored, so the caller's copy stays unchanged.
                if (!c()) return false;
            }
            foreach (Action a in stores) a();
            ValueChange = 1;
            DialogResult = DialogResult.OK;
            return true;
        }

        protected void Bind(Action load, Func<bool> check, Action store)
        {
            // Any part may be null; grids register their number check in a separate Bind from
            // their loader and store.
            if (load != null) loads.Add(load);
            if (check != null) checks.Add(check);
            if (store != null) stores.Add(store);
        }

        // 項目の枠（以降の項目はこの枠に入る）
        protected void Group(string title)
        {
            var gb = new GroupBox { Text = title, AutoSize = true, Padding = new Padding(6, 3, 6, 3) };
            // The new two-column table receives later rows, with the label in column 0 and the
            // control in column 1, until the next Group or Grid call.
            tbl = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Location = new Point(6, 18) };
            gb.Controls.Add(tbl);
            body.Controls.Add(gb);
        }

        void Row(string label, Control c)
        {
            // Rows added before any Group call, or right after a Grid has cleared tbl, get an
            // untitled frame of their own.
            if (tbl == null) Group("");
            if (label != null) tbl.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            tbl.Controls.Add(c);
            // A control without a label, such as a CheckBox carrying its own text, spans both
            // columns.
            if (label == null) tbl.SetColumnSpan(c, 2);
        }

        public static bool ToNum(string s, out double d)
        {
            // Null becomes empty and is rejected. Invariant culture makes '.' the decimal mark,
            // and Float allows a sign and an exponent but no thousands separator, so "1e3" gives
            // 1000 and "1,000" fails.
            return double.TryParse((s ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        // 数値欄の検査（空欄・数値でない・整数欄の小数を拒否）
        protected static bool NumOK(string s, bool isInt, string label, Control c)
        {
            double d;
            // For integer fields the value must also be whole and smaller in size than
            // int.MaxValue: "3.0" passes as 3, while "2.5" is rejected.
            if (ToNum(s, out d) && (!isInt || (d == Math.Floor(d) && Math.Abs(d) < int.MaxValue))) return true;
            MainForm.MsgBox(label + "に" + (isInt ? "整数" : "数値") + "を入力して下さい。");
            if (c != null) c.Focus();
            return false;
        }

        /// <summary>
        /// Shows at most nine decimals with trailing zeros dropped: 2.50 shows as 2.5 and 3 as 3.
        /// </summary>
        static string Fmt(double d) { return d.ToString("0.#########", CultureInfo.InvariantCulture); }

        protected TextBox Num(string name, string label, Func<double> get, Action<double> set)
        {
            var t = new TextBox { Name = name, Width = 90, TextAlign = HorizontalAlignment.Right };
            Row(label, t);
            double d;
            // The store parses the text again; the check has passed by then, so the parse
            // succeeds.
            Bind(() => t.Text = Fmt(get()), () => NumOK(t.Text, false, label, t), () => { ToNum(t.Text, out d); set(d); });
            return t;
        }

        protected TextBox Int(string name, string label, Func<int> get, Action<int> set)
        {
            var t = new TextBox { Name = name, Width = 90, TextAlign = HorizontalAlignment.Right };
            Row(label, t);
            double d;
            // The cast truncates, but the check already limited the text to whole numbers in int
            // range, so the stored value is exact.
            Bind(() => t.Text = get().ToString(), () => NumOK(t.Text, true, label, t), () => { ToNum(t.Text, out d); set((int)d); });
            return t;
        }

        protected TextBox Str(string name, string label, Func<string> get, Action<string> set)
        {
            var t = new TextBox { Name = name, Width = 240 };
            Row(label, t);
            // No check: any text, empty included, is stored as typed.
            Bind(() => t.Text = get(), null, () => set(t.Text));
            return t;
        }

        // 表示だけの項目
        protected Label Info(string name, string label, Func<string> get)
        {
            var l = new Label { Name = name, AutoSize = true, Anchor = AnchorStyles.Left };
            Row(label, l);
            // Load only, so the label is filled once and never written back.
            Bind(() => l.Text = get(), null, null);
            return l;
        }

        // 選択（値 = 項目番号 + off）
        protected ComboBox Sel(string name, string label, string[] items, Func<int> get, Action<int> set, int off = 0)
        {
            var c = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
            c.Items.AddRange(items);
            Row(label, c);
            // The stored value minus off picks the item. A result out of range leaves no
            // selection, and the store then keeps the old value.
            Bind(() => { int v = get() - off; c.SelectedIndex = v >= 0 && v < c.Items.Count ? v : -1; }, null,
                () => { if (c.SelectedIndex >= 0) set(c.SelectedIndex + off); });
            return c;
        }

        // 0/1 スイッチ
        protected CheckBox Chk(string name, string label, Func<int> get, Action<int> set)
        {
            var c = new CheckBox { Name = name, Text = label, AutoSize = true };
            Row(null, c);
            // Any nonzero value checks the box, but the store writes 1 or 0, so a stored 2 comes
            // back as 1 after OK.
            Bind(() => c.Checked = get() != 0, null, () => set(c.Checked ? 1 : 0));
            return c;
        }

        // 表（label の枠に単独で置く）。列見出しの先頭 '#' は数値列、'?' はチェック列。数値列は OK 時に検査する
        protected DataGridView Grid(string name, string label, int w, int h, bool addRows, params string[] cols)
        {
            var g = new DataGridView
            {
                Name = name, Width = w, Height = h, AllowUserToAddRows = addRows, AllowUserToDeleteRows = addRows,
                AllowUserToResizeRows = false, RowHeadersWidth = 50, ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize
            };
            foreach (string s in cols)
            {
                // The first character only marks the column type and is cut from the header. Plain
                // text columns are 120 wide, number columns 80 wide and right-aligned, and check
                // columns 50 wide.
                DataGridViewColumn c = s[0] == '?' ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                c.HeaderText = s[0] == '?' || s[0] == '#' ? s.Substring(1) : s;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (s[0] == '#') c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                c.Width = s[0] == '?' ? 50 : s[0] == '#' ? 80 : 120;
                g.Columns.Add(c);
            }
            var gb = new GroupBox { Text = label, AutoSize = true };
            g.Location = new Point(6, 18);
            gb.Controls.Add(g);
            body.Controls.Add(gb);
            // Clears tbl so rows added after the grid go into a new frame rather than the frame
            // above it.
            tbl = null;
            Bind(null, () =>
            {
                // Commits the cell still being edited, so its text is checked too.
                g.EndEdit();
                foreach (DataGridViewRow r in g.Rows)
                {
                    if (r.IsNewRow) continue;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        // Only '#' columns are checked, and the user's add-row is skipped. The
                        // message names the frame, row and column, as in 距離区分 2行目の開始, and focus
                        // goes to the grid.
                        if (cols[i][0] == '#' && !NumOK(Convert.ToString(r.Cells[i].Value), false, label + " " + (r.Index + 1) + "行目の" + cols[i].Substring(1), g))
                            return false;
                    }
                }
                return true;
            }, null);
            return g;
        }

        protected static double GNum(DataGridViewRow r, int c)
        {
            double d;
            // A null or non-numeric cell yields 0, because TryParse sets d to 0 on failure.
            ToNum(Convert.ToString(r.Cells[c].Value), out d);
            return d;
        }
        protected static string GFmt(double d) { return Fmt(d); }
    }

    //--------------------------------------------------
    // 土質条件（vds: 土質名・集計・展開図表示・変化率）
    //--------------------------------------------------
    public class JDosouForm : JDlgBase
    {
        public Misc.dsinf vds = new Misc.dsinf();
        public Misc.dzinf vdz = new Misc.dzinf();

        public JDosouForm(MainForm owner) : base(owner, "土質条件")
        {
            var g = Grid("vds", "土質", 520, 560, false, "土質名", "?集計", "?展開図", "#切土変化率", "#盛土変化率");
            Bind(() =>
            {
                // Builds one fixed row per soil 0..DSO-1, with the row header showing the 0-based
                // index. Rows cannot be added or deleted, so the store can index g.Rows[i] up to
                // DSO-1.
                for (int i = 0; i < MainForm.DSO; i++)
                {
                    g.Rows.Add(vds.name[i], vds.usw[i] != 0, vds.isw[i] != 0, GFmt(vds.rit1[i]), GFmt(vds.rit2[i]));
                    g.Rows[i].HeaderCell.Value = i.ToString();
                }
            }, null, () =>
            {
                for (int i = 0; i < MainForm.DSO; i++)
                {
                    DataGridViewRow r = g.Rows[i];
                    vds.name[i] = Convert.ToString(r.Cells[0].Value) ?? "";
                    // Only a boxed true counts as checked; a null cell stores 0.
                    vds.usw[i] = true.Equals(r.Cells[1].Value) ? 1 : 0;
                    vds.isw[i] = true.Equals(r.Cells[2].Value) ? 1 : 0;
                    // Both rate columns are '#' columns checked at OK, so GNum reads valid numbers
                    // here.
                    vds.rit1[i] = GNum(r, 3);
                    vds.rit2[i] = GNum(r, 4);
                }
            });
        }
    }

    //--------------------------------------------------
    // 計算条件（vdc: 計算方式・桁数・丸め、vdz: 業務名・格子・ブロック・座標変換）
    //--------------------------------------------------
    public class JKentouForm : JDlgBase
    {
        public Misc.dcinf vdc = new Misc.dcinf();
        public Misc.dzinf vdz = new Misc.dzinf();

        public JKentouForm(MainForm owner) : base(owner, "計算条件")
        {
            Group("業務");
            Str("gyome", "業務名", () => vdz.gyome, v => vdz.gyome = v);
            Str("bikou", "備考", () => vdz.bikou, v => vdz.bikou = v);
            Group("計算方法");
            // off 1 shifts the values: calsw 3 selects index 2 (3:3x3 節点メッシュ), and picking index 4
            // stores 5. The other Sel fields here use off 0, so their value is the item index.
            Sel("calsw", "メッシュ計算", new[] { "1:格子点中心のメッシュ", "2:2x2 節点メッシュ", "3:3x3 節点メッシュ", "4", "5:メッシュ計算なし" }, () => vdc.calsw, v => vdc.calsw = v, 1);
            Sel("mnsw", "mnsw", new[] { "0", "1", "2:4隅の格子点が必要" }, () => vdc.mnsw, v => vdc.mnsw = v);
            Sel("kbsw", "勾配の基準高", new[] { "0:計画高と現況高の平均", "1:現況高", "2:計画高" }, () => vdc.kbsw, v => vdc.kbsw = v);
            Sel("ktsw", "勾配の単位", new[] { "0:%", "1:度" }, () => vdc.ktsw, v => vdc.ktsw = v);
            Num("trans", "運搬距離の補正(mm)", () => vdc.trans, v => vdc.trans = v);
            Chk("Marume_SW", "丸め処理をする", () => vdc.Marume_SW, v => vdc.Marume_SW = v);
            Group("小数桁数");
            string[] kn = { "1", "2", "3 (土量)", "4", "5 (座標)", "6", "7" };
            // kg and ks hold the getter and setter for kt1..kt7 at the same index as kn, so the
            // loop makes fields kt1..kt7 labelled 桁数1 to 桁数7.
            Func<int>[] kg = { () => vdc.kt1, () => vdc.kt2, () => vdc.kt3, () => vdc.kt4, () => vdc.kt5, () => vdc.kt6, () => vdc.kt7 };
            Action<int>[] ks = { v => vdc.kt1 = v, v => vdc.kt2 = v, v => vdc.kt3 = v, v => vdc.kt4 = v, v => vdc.kt5 = v, v => vdc.kt6 = v, v => vdc.kt7 = v };
            for (int i = 0; i < 7; i++) Int("kt" + (i + 1), "桁数" + kn[i], kg[i], ks[i]);
            Group("格子");
            // Num fields accept decimals; the Int fields below reject them at OK.
            Num("mi", "格子間隔 i", () => vdz.mi, v => vdz.mi = v);
            Num("mj", "格子間隔 j", () => vdz.mj, v => vdz.mj = v);
            Int("ki", "基準格子 i", () => vdz.ki, v => vdz.ki = v);
            Int("kj", "基準格子 j", () => vdz.kj, v => vdz.kj = v);
            Num("zx", "基準点 X", () => vdz.zx, v => vdz.zx = v);
            Num("zy", "基準点 Y", () => vdz.zy, v => vdz.zy = v);
            Sel("ksw", "格子の向き", new[] { "0:i と j を入れ替え", "1:i を反転", "2:そのまま" }, () => vdz.ksw, v => vdz.ksw = v);
            Sel("zsw", "座標の向き", new[] { "0:X と Y を入れ替え", "1:Y を反転", "2:そのまま" }, () => vdz.zsw, v => vdz.zsw = v);
            Group("ブロック");
            Sel("bsw", "ブロック範囲", new[] { "0:範囲を指定", "1:工区の範囲" }, () => vdz.bsw, v => vdz.bsw = v);
            Int("bi", "ブロック格子数 i", () => vdz.bi, v => vdz.bi = v);
            Int("bj", "ブロック格子数 j", () => vdz.bj, v => vdz.bj = v);
            Int("bis", "開始格子 i", () => vdz.bis, v => vdz.bis = v);
            Int("bjs", "開始格子 j", () => vdz.bjs, v => vdz.bjs = v);
            Int("bie", "終了格子 i", () => vdz.bie, v => vdz.bie = v);
            Int("bje", "終了格子 j", () => vdz.bje, v => vdz.bje = v);
            Group("座標変換（背景図・CSV）");
            // Chk stores 1 or 0 into vdz.zhen; the five numbers below are loaded and stored
            // whatever that box shows.
            Chk("zhen", "図面座標を変換する", () => vdz.zhen, v => vdz.zhen = v);
            Num("rd", "回転角(度)", () => vdz.rd, v => vdz.rd = v);
            Num("kx", "図面原点 X", () => vdz.kx, v => vdz.kx = v);
            Num("ky", "図面原点 Y", () => vdz.ky, v => vdz.ky = v);
            Num("vx", "移動量 X", () => vdz.vx, v => vdz.vx = v);
            Num("vy", "移動量 Y", () => vdz.vy, v => vdz.vy = v);
        }
    }

    //--------------------------------------------------
    // 計算方法（vdc の計算区分スイッチ）
    //--------------------------------------------------
    public class JHogoForm : JDlgBase
    {
        public Misc.dcinf vdc = new Misc.dcinf();

        public JHogoForm(MainForm owner) : base(owner, "計算方法")
        {
            // Each box stores 1 when checked and 0 otherwise into the vdc member of the same name.
            Group("計算区分");
            Chk("mvsw", "メッシュ土量を計算する", () => vdc.mvsw, v => vdc.mvsw = v);
            Chk("mtsw", "メッシュ内運土を計算する", () => vdc.mtsw, v => vdc.mtsw = v);
            Chk("bvsw", "ブロック土量を計算する", () => vdc.bvsw, v => vdc.bvsw = v);
            Chk("btsw", "ブロック内運土を計算する", () => vdc.btsw, v => vdc.btsw = v);
            Chk("stsw", "手動運土を行う", () => vdc.stsw, v => vdc.stsw = v);
            Chk("atsw", "自動運土を行う", () => vdc.atsw, v => vdc.atsw = v);
            Group("土層の扱い");
            Chk("atinka", "切土部の圧密沈下を計上しない", () => vdc.atinka, v => vdc.atinka = v);
            Chk("ftinka", "切土部の踏込沈下を計上しない", () => vdc.ftinka, v => vdc.ftinka = v);
            Chk("hyodo", "盛土部の表土を計上しない", () => vdc.hyodo, v => vdc.hyodo = v);
            // ftsw and hdsw use off 0, so the selected index is the stored value; a value beyond
            // the list leaves no selection and is kept on OK.
            Sel("ftsw", "踏込沈下", new[] { "0", "1", "2:打設/埋戻厚として計画高から差し引く" }, () => vdc.ftsw, v => vdc.ftsw = v);
            Sel("hdsw", "表土", new[] { "0", "1", "2:土砂に含める", "3:計上しない" }, () => vdc.hdsw, v => vdc.hdsw = v);
        }
    }

    //--------------------------------------------------
    // 分類条件（距離区分 lb、勾配区分 rb: 開始・終了・係数）
    //--------------------------------------------------
    public class JBunruiForm : JDlgBase
    {
        /// <summary>
        /// The grids hold the list objects present when the constructor runs, and the store clears
        /// and refills those same objects. A caller must therefore fill lb and rb in place rather
        /// than assign new lists.
        /// </summary>
        public List<Misc.brinf> lb = new List<Misc.brinf>();
        public List<Misc.brinf> rb = new List<Misc.brinf>();

        public JBunruiForm(MainForm owner) : base(owner, "分類条件")
        {
            Band("距離区分", "lb", lb);
            Band("勾配区分", "rb", rb);
        }

        void Band(string title, string name, List<Misc.brinf> l)
        {
            // Rows can be added and deleted here. All three columns are '#', so a new row with an
            // empty cell fails the OK check.
            var g = Grid(name, title, 320, 260, true, "#開始", "#終了", "#係数");
            Bind(() => { foreach (Misc.brinf b in l) g.Rows.Add(GFmt(b.bs), GFmt(b.be), GFmt(b.bw)); }, null, () =>
            {
                // The list is rebuilt from scratch in grid order, and the user's unfinished
                // add-row is skipped.
                l.Clear();
                foreach (DataGridViewRow r in g.Rows)
                {
                    if (!r.IsNewRow) l.Add(new Misc.brinf { bs = GNum(r, 0), be = GNum(r, 1), bw = GNum(r, 2) });
                }
            });
        }
    }

    //--------------------------------------------------
    // 図面条件（vdenv）
    //--------------------------------------------------
    public class JDraw1Form : JDlgBase
    {
        public Misc.drwenv vdenv = new Misc.drwenv();

        public JDraw1Form(MainForm owner) : base(owner, "図面条件")
        {
            Group("図面");
            Int("scl", "縮尺 1/", () => vdenv.scl, v => vdenv.scl = v);
            Int("icnt", "図枠のメッシュ数 i", () => vdenv.icnt, v => vdenv.icnt = v);
            Int("jcnt", "図枠のメッシュ数 j", () => vdenv.jcnt, v => vdenv.jcnt = v);
            Num("msize", "メッシュ番号の文字サイズ", () => vdenv.msize, v => vdenv.msize = v);
            // hougan and hnrei use off 0, so the value stored is the item index.
            Sel("hougan", "図枠", new[] { "0", "1", "2", "3:図枠なし" }, () => vdenv.hougan, v => vdenv.hougan = v);
            Group("凡例");
            Sel("hnrei", "凡例の位置", new[] { "0", "1", "2", "3" }, () => vdenv.hnrei, v => vdenv.hnrei = v);
            Int("hanare", "凡例の離れ", () => vdenv.hanare, v => vdenv.hanare = v);
        }
    }

    //--------------------------------------------------
    // レイヤ設定（lydata 42 層: 線種・線幅・色・ペン）
    //--------------------------------------------------
    public class JDraw2Form : JDlgBase
    {
        /// <summary>
        /// Holds one entry per layer, MainForm.lyCount long; entries may be null until the store
        /// fills them.
        /// </summary>
        public layer_data[] lydata = new layer_data[MainForm.lyCount];

        public JDraw2Form(MainForm owner) : base(owner, "レイヤ設定")
        {
            var g = Grid("lydata", "レイヤ", 420, 560, false, "#線種", "#線幅", "#色", "#ペン");
            Bind(() =>
            {
                for (int i = 0; i < lydata.Length; i++)
                {
                    // A null entry shows the defaults of a new layer_data. The store then writes a
                    // fresh object for every row, so no entry stays null after OK.
                    layer_data l = lydata[i] ?? new layer_data();
                    g.Rows.Add(l.lno.ToString(), l.lwd.ToString(), l.clno.ToString(), l.pno.ToString());
                    // Row headers count from 1, unlike the 0-based soil grid.
                    g.Rows[i].HeaderCell.Value = (i + 1).ToString();
                }
            }, null, () =>
            {
                for (int i = 0; i < lydata.Length; i++)
                {
                    DataGridViewRow r = g.Rows[i];
                    // These columns are checked as plain numbers, not integers, so the cast
                    // truncates: 2.7 in 線幅 stores 2.
                    lydata[i] = new layer_data((int)GNum(r, 0), (int)GNum(r, 1), (int)GNum(r, 2), (int)GNum(r, 3));
                }
            });
        }
    }
}
