// EditForm: 断面の追加（EditMode 1）と修正（EditMode 2）。断面名、追加距離、計算スイッチ、土層線ごとの点の表。
// 確定で EditMode はそのまま（> 0）、取り消しで 0。PoDan は呼出し側のコピーを直接書き換える。
// CheckForm: 全断面（Owner の oDan）を調べ、修正ボタンで直す。直したら ReturnMode = 1。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public class EditForm : OdanDialog
    {
        public int EditMode;                // 1:追加 2:修正（戻り 0:取り消し）
        public Odan_Dan PoDan;
        MainForm main;
        TextBox tName, tTd;
        CheckBox cSW;
        ComboBox cLine;
        DataGridView grid;
        /// <summary>
        /// Stays at -1 until the first Show, which tells the selection handler there is no grid to
        /// store yet.
        /// </summary>
        int line = -1;                      // 表に出している土層線

        public EditForm(MainForm m) : base("断面", 460)
        {
            main = m;
            tName = Row("断面名");
            tTd = Row("追加距離");
            cSW = Check("土量計算に使う");
            Controls.Add(new Label { Text = "土層線", Left = 12, Top = rowY + 3, Width = 120 });
            cLine = new ComboBox { Left = 135, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(cLine);
            rowY += 30;
            grid = Grid(300, "距離", "区間距離", "標高", "高低差");
            // Store reads only distance and elevation and writes 0 for these two, so they are not
            // editable.
            grid.Columns[1].ReadOnly = grid.Columns[3].ReadOnly = true;
            cLine.SelectedIndexChanged += (s, e) =>
            {
                // Reverting the selection below re-enters this handler with the same index, and
                // this check turns that into a no-op.
                if (cLine.SelectedIndex == line) return;
                // The grid is stored into PoDan before another line is shown. If it holds a bad
                // value, the selection goes back and the grid keeps the user's input.
                if (line >= 0 && !Store()) { cLine.SelectedIndex = line; return; }
                Show(cLine.SelectedIndex);
            };
            Buttons();
            // Any close without OK, including the window's close box, reports EditMode 0 to the
            // caller.
            FormClosed += (s, e) => { if (DialogResult != DialogResult.OK) EditMode = 0; };
        }

        protected override void Fill()
        {
            Text = EditMode == 1 ? "断面追加" : "断面修正";
            tName.Text = PoDan.dname;
            // Left empty when adding, so Accept takes the chainage from the name.
            tTd.Text = EditMode == 1 ? "" : Fmt(PoDan.td, 3);
            cSW.Checked = PoDan.DanSW != 0;
            foreach (object o in main.ComboBox_Dosou.Items) cLine.Items.Add(o);
            // Setting the index fires the handler while line is still -1, which shows the grid
            // without storing.
            cLine.SelectedIndex = Math.Max(0, main.ocl.LinePnt);
        }

        void Show(int n)
        {
            line = n;
            grid.Rows.Clear();
            foreach (OdanLH p in PoDan.lh[n])
                grid.Rows[grid.Rows.Add(Fmt(p.ll, 3), Fmt(p.dl, 3), Fmt(p.hh, 3), Fmt(p.dh, 3))].HeaderCell.Value = p.no.ToString();
        }

        // 表を PoDan.lh[line] へ。空の行は飛ばす。数値でなければ拒否（PoDan は変えない）
        bool Store()
        {
            List<OdanLH> lh = new List<OdanLH>();
            foreach (DataGridViewRow r in grid.Rows)
            {
                if (r.IsNewRow) continue;
                string l = Convert.ToString(r.Cells[0].Value), h = Convert.ToString(r.Cells[2].Value);
                // A row is skipped only when both distance and elevation are blank; one blank
                // alone is refused.
                if (l.Trim() == "" && h.Trim() == "") continue;
                double ll, hh;
                if (!ToNum(l, out ll) || !ToNum(h, out hh))
                {
                    grid.CurrentCell = r.Cells[0];
                    return Refuse(grid, (r.Index + 1) + "行目の距離・標高に数値を入力して下さい。");
                }
                // Gap points get a negative running number and other points 0; interval distance,
                // height difference, fi and ra start at 0.
                lh.Add(new OdanLH(Math.Abs(hh) > 9000 ? -(lh.Count + 1) : 0, ll, 0, hh, 0, 0, 0));
            }
            PoDan.lh[line] = lh;
            main.DLH_Cal(PoDan, line);
            return true;
        }

        protected override bool Accept()
        {
            string name = tName.Text.Trim();
            if (name == "") return Refuse(tName, "断面名を入力して下さい。");
            int i = main.oDan.FindIndex(x => x.dname == name);
            // When adding, any section with the same name is refused. When editing, the only
            // allowed match is the section at ocl.DanPnt, the one being edited.
            if (i >= 0 && (EditMode == 1 || i != main.ocl.DanPnt)) return Refuse(tName, "同じ名前の断面があります。");
            // The chainage comes from the name unless the box is non-empty.
            double td = DanCalc.NameToTd(name, main.ocal.kankaku);
            if (tTd.Text.Trim() != "" && !Num(tTd, out td)) return false;
            // Store runs after the name and chainage checks and before they are assigned, so a
            // refusal leaves the name, chainage and switch unchanged. Lines stored earlier, when
            // the user switched lines, are already in PoDan.
            if (!Store()) return false;
            PoDan.dname = name;
            PoDan.td = td;
            PoDan.DanSW = cSW.Checked ? 1 : 0;
            return true;
        }
    }

    public class CheckForm : OdanDialog
    {
        public int ReturnMode;              // 1:データを直した
        ListBox list;

        public CheckForm() : base("断面チェック", 460)
        {
            list = Add(new ListBox(), 240);
            Buttons("修正する", "閉じる");
        }

        protected override void Fill()
        {
            // Listing runs without mend, so opening the dialog changes nothing.
            list.Items.AddRange(Check(mf.oDan, false).ToArray());
            if (list.Items.Count == 0) list.Items.Add("問題はありません");
        }

        protected override bool Accept()
        {
            // With no problems the form closes with ValueChange 1 but ReturnMode 0.
            if (Check(mf.oDan, true).Count == 0) return true;
            ReturnMode = 1;
            // The name is read after mending, so a renamed current section is still found after
            // sorting; if it is not found, the pointer goes to the first section.
            string name = mf.ocl.DanPnt >= 0 ? mf.oDan[mf.ocl.DanPnt].dname : null;
            mf.OdanSort(mf.oDan);
            mf.ocl.DanPnt = Math.Max(0, mf.oDan.FindIndex(x => x.dname == name));
            mf.ComboBox_Name.SelectedIndex = mf.ocl.DanPnt;
            // PoDan is replaced with a new Odan_Dan built from the sorted entry.
            mf.PoDan = new Odan_Dan(mf.oDan[mf.ocl.DanPnt]);
            return true;
        }

        // 調べた結果の一覧。mend なら直す（名前の重複は末尾に番号、点は距離順・同じ点は 1 つ、
        // 点番号・区間距離・高低差は計算し直す）。追加距離の重複は知らせるだけ
        public List<string> Check(List<Odan_Dan> dan, bool mend)
        {
            List<string> m = new List<string>();
            for (int i = 0; i < dan.Count; i++)
            {
                Odan_Dan d = dan[i];
                // FindIndex finds the first holder of a name, so only later copies are flagged and
                // the first keeps its name.
                if (d.dname.Trim() == "" || dan.FindIndex(x => x.dname == d.dname) < i)
                {
                    m.Add(d.dname + ": 断面名が空か重複しています");
                    if (mend)
                    {
                        string b = d.dname.Trim() == "" ? "断面" : d.dname.TrimEnd();
                        d.dname = b;
                        // Numbers count up from 2 until no other section has the name; e.g. a
                        // second "No.1" becomes "No.1(2)" and a third "No.1(3)".
                        for (int k = 2; dan.Exists(x => x != d && x.dname == d.dname); k++) d.dname = b + "(" + k + ")";
                    }
                }
                // Chainages within MainForm.GOSA count as equal; this is never mended.
                if (dan.FindIndex(x => Math.Abs(x.td - d.td) < MainForm.GOSA) < i) m.Add(d.dname + ": 追加距離が他の断面と同じです");
                for (int n = 0; n < DanCalc.NLine; n++)
                {
                    List<OdanLH> lh = d.lh[n];
                    List<OdanLH> ok = lh.OrderBy(p => p.ll).ToList();
                    // A point is dropped only when it repeats both the distance and the elevation
                    // of the one before it; the same distance with another elevation stays. E.g.
                    // (5,2),(0,1),(5,2) becomes (0,1),(5,2).
                    ok = ok.Where((p, j) => j == 0 || p.ll != ok[j - 1].ll || p.hh != ok[j - 1].hh).ToList();
                    // Any change from sorting or dropping marks the line bad before the per-point
                    // checks run.
                    bool bad = !ok.SequenceEqual(lh);
                    for (int j = 0; j < lh.Count && !bad; j++)
                        bad = (lh[j].no >= 0 && lh[j].no != j + 1) || (DanCalc.Gap(lh[j]) != lh[j].no < 0)
                            || Math.Abs(lh[j].dl - (j == 0 ? 0 : lh[j].ll - lh[j - 1].ll)) > MainForm.GOSA
                            || Math.Abs(lh[j].dh - (j == 0 ? 0 : lh[j].hh - lh[j - 1].hh)) > MainForm.GOSA;
                    if (!bad) continue;
                    m.Add(d.dname + " " + mf.ComboBox_Dosou.Items[n] + ": 点の並び・重複・区間距離・高低差に誤りがあります");
                    if (!mend) continue;
                    // Gap points get negative positions and all others 0 before DLH_Cal runs on
                    // the line.
                    for (int j = 0; j < ok.Count; j++) ok[j].no = DanCalc.Gap(ok[j]) ? -(j + 1) : 0;
                    d.lh[n] = ok;
                    mf.DLH_Cal(d, n);
                }
            }
            return m;
        }
    }
}
