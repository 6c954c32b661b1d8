/*
 * Writes the calculation reports as Shift_JIS CSV tables, with directive rows that carry the
 * column formats and ruling codes. A menu handler passes the report kind, the layout switches
 * packed by prn_ls and the item switches to prn_menu. prn_menu checks the protect key and the
 * sections, prn_out asks for a file name, and prn_write builds the table. prn_write fills a list
 * of PrnRec rows and a list of PrnCol columns whose f closures read a value from a row, so
 * prn_table writes every kind, and the band summaries from prn_band, in the same way. Volume
 * values pass through prn_cv, which rescales and rounds them and rebuilds the cut and fill totals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

// 計算書 (計算書メニュー): 格子点・メッシュ土量・メッシュ土量(詳細)・メッシュ内運土・ブロック土量・ブロック内運土・ブロック間運土・土量換算.
// 書き出すのは Shift_JIS の表ファイル (.csv)。1 行目が表題、"#F" 行が列の数値書式 (Excel2)、"#L" 行が以降の行の罫線コード
// (prt11: 3 = 見出し, 0 = 明細, 1 = 小計・合計)、続いて見出し行と明細行 (工区別)。vdc.CSVRun_SW = 1 なら csv_write と同じく書出し後に開く。
// レイアウト (vlkh, vlmv, vlmt, vlbv, vlbt, vltr, vlhy) は prn_ls で ls[] = {dl 数量区分, rsw 合計行, gsw 工区小計, tsw 重心座標,
// lsw 距離・勾配・仕事量, bsw 距離・勾配分類集計 (lb, rb), ssw 手動運土 (vst), sgp 手動運土グループ (0 = 全部)} にする (-1 = その項目なし)。
// dwsw[] は項目の表示 (作図と同じ並び): 土量は 0..12 = v[1..13], 13 = 切土計, 14..16 = v[16..18], 17 = 盛土計, 18 = 差引, 19 = 面積;
// 格子点は 0..13 = h[0..13], 14, 15 = h[16], h[17]。全部 0 のときは全項目を出す。
namespace VOL4_Win
{
public partial class MainForm : Form
{
	/// <summary>
	/// These values index prnTitle and prnFile and choose the branch in prn_write, prn_items and
	/// prn_dls, so both arrays must keep this order.
	/// </summary>
	public const int PRN_KH = 0, PRN_MV = 1, PRN_MVP = 2, PRN_MT = 3, PRN_BV = 4, PRN_BT = 5, PRN_AT = 6, PRN_HY = 7;
	static readonly string[] prnTitle = { "格子点計算書", "メッシュ土量計算書", "メッシュ土量計算書（詳細）", "メッシュ内運土計算書",
		"ブロック土量計算書", "ブロック内運土計算書", "ブロック間運土計算書", "土量換算表" };
	static readonly string[] prnFile = { "KoushiR.csv", "MeshVR.csv", "MeshPR.csv", "MeshTR.csv", "BlockVR.csv", "BlockTR.csv", "BlockAR.csv", "ConvR.csv" };
	/// <summary>
	/// These are the headers for the 19 values that prn_write packs into PrnRec.x for the detailed
	/// mesh report, in the same order: aa, the four aa14, h, the four h14, the five hh05, then x1,
	/// y1, x2, y2.
	/// </summary>
	static readonly string[] prnMvp = { "法Ａｔ", "法Ａｔ斜1", "法Ａｔ斜2", "法Ａｔ斜3", "法Ａｔ斜4", "法垂直", "法垂直斜1", "法垂直斜2", "法垂直斜3",
		"法垂直斜4", "水平分割1", "水平分割2", "水平分割3", "水平分割4", "水平分割5", "残土1層高", "残土1層長", "残土2層高", "残土2層長" };

	// 表の 1 行 (key = 文字の列, 数値は列の f が読む; raw = 運土の換算前の土量)
	class PrnRec { public int k; public string[] key; public double aa, xc, yc, zc, xb, yb, zb, lt, rt, wt; public double[] v, raw, x; }
	// 表の列: 見出し, 書式区分 g (num_to_str の sw; -1 = 整数, -2 = そのまま), 小計・合計するか, 値
	class PrnCol { public string h; public int g; public bool sum; public Func<PrnRec, double> f; }

	/// <summary>
	/// A slot that the layout type lacks is -1, so every ls[k] == 1 test in prn_write is false for
	/// it, and prn_write treats a negative dl as choice 0.
	/// </summary>
	public static int[] prn_ls(laykh l) { return new[] { l.dl, -1, -1, -1, -1, -1, -1, -1 }; }
	public static int[] prn_ls(laymv l) { return new[] { l.dl, l.rsw, l.gsw, l.tsw, -1, -1, -1, -1 }; }
	public static int[] prn_ls(laymt l) { return new[] { l.dl, l.rsw, l.gsw, -1, l.lsw, l.bsw, -1, -1 }; }
	public static int[] prn_ls(laytr l) { return new[] { l.dl, l.rsw, l.gsw, -1, l.lsw, l.bsw, l.ssw, l.sgp }; }
	public static int[] prn_ls(layhy l) { return new[] { l.dl, -1, -1, -1, -1, l.bsw, -1, -1 }; }

	// dwsw の項目名
	public string[] prn_items(int kind)
	{
		var s = new List<string>();
		if (kind == PRN_KH) {
			s.Add("計 画 高"); s.Add("現 況 高");
			for (int j = 2; j < 14; j++) s.Add(vds.name[j]);
			s.Add(vds.name[16]); s.Add(vds.name[17]);
			return s.ToArray();
		}
		// Item s takes name s + 1 below 13 and name s + 2 from 13 on. For example, item 13 gives
		// name 15 and item 17 gives name 19, so name 14 is never listed. prn_vcols and the
		// conversion table use the same mapping.
		for (int j = 0; j < 18; j++) s.Add(vds.name[j < 13 ? j + 1 : j + 2]);
		// Appending these two makes them items 18 and 19, which prn_write tests with on(18) and
		// on(19).
		if (kind == PRN_MV || kind == PRN_MVP || kind == PRN_BV) { s.Add("差 引"); s.Add("面 積"); }
		return s.ToArray();
	}

	// dl (数量区分) の選択肢
	public string[] prn_dls(int kind)
	{
		// Grid points have no choices, so prn_write keeps dl at 0 and adds nothing to the title.
		if (kind == PRN_KH) return new string[0];
		if (kind == PRN_HY) return new[] { "全運土", "メッシュ内運土", "ブロック内運土", "ブロック間運土" };
		if (kind == PRN_MT || kind == PRN_BT || kind == PRN_AT) return new[] { "地山", "換算", "運搬中" };
		string a = kind == PRN_BV ? "ブロック内運土" : "メッシュ内運土";
		// Choices 0 to 2 are the before values and 3 to 5 the after values. prn_write picks the
		// source list and the mc conversion code from this index.
		return new[] { a + "前－地山", a + "前－換算", a + "前－運搬中", a + "後－地山", a + "後－換算", a + "後－運搬中" };
	}

	// 計算書メニュー (ダイアログなし): プロテクト認証、工区確認の後に書き出す
	void prn_menu(int kind, int[] ls, int[] dwsw)
	{
		// When the key check fails, the menus are refreshed through main_mnu and nothing is
		// written.
		if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
			main_mnu();
			return;
		}
		if (kouku_chk() == false) return;
		prn_out(kind, ls, dwsw);
	}
	private void PrKoushiMenuItem_Click(object sender, EventArgs e) { prn_menu(PRN_KH, prn_ls(vlkh), vlkh.dwsw); }
	private void PrMVolMenuItem_Click(object sender, EventArgs e) { prn_menu(PRN_MV, prn_ls(vlmv), vlmv.dwsw); }
	private void PrMParaMenuItem_Click(object sender, EventArgs e) { prn_menu(PRN_MVP, prn_ls(vlmv), vlmv.dwsw); }
	private void PrMTransMenuItem_Click(object sender, EventArgs e) { prn_menu(PRN_MT, prn_ls(vlmt), vlmt.dwsw); }
	private void PrBVolMenuItem_Click(object sender, EventArgs e) { prn_menu(PRN_BV, prn_ls(vlbv), vlbv.dwsw); }

	// 保存先を聞いて書き出し、Excel スイッチが入っていれば開く。書けなければ false
	public bool prn_out(int kind, int[] ls, int[] dwsw)
	{
		// If the dialog is cancelled, the method returns false with no message.
		saveFileDialog1.InitialDirectory = venv.dpath;
		saveFileDialog1.DefaultExt = "csv";
		saveFileDialog1.Filter = "CSVファイル|*.csv";
		saveFileDialog1.FilterIndex = 1;
		saveFileDialog1.FileName = prnFile[kind];
		if (saveFileDialog1.ShowDialog() != DialogResult.OK) return false;
		string fn = saveFileDialog1.FileName;
		// A result of -1 covers both an empty source and a failed write. After a failed write,
		// prn_write has already shown the exception text, so two messages appear.
		if (prn_write(fn, kind, ls, dwsw) < 0) {
			MsgBox(prnTitle[kind] + "の書き込みができませんでした。");
			MessageText("");
			return false;
		}
		if (vdc.CSVRun_SW == 1) {
			try {
				// The report is already written when this runs, so a failure to open it only shows
				// a message and prn_out still returns true.
				Process.Start(fn);
			}
			catch {
				MsgBox("計算書ファイル(" + fn + ")のオープンに失敗しました");
			}
		}
		MessageText("");
		return true;
	}

	// 計算書の書出し。明細の行数を返す (対象データ無し・書込み失敗は -1)
	public int prn_write(string fname, int kind, int[] ls, int[] dwsw)
	{
		var rs = new List<PrnRec>();    // 明細
		var tr = new List<PrnRec>();    // 分類集計の対象運土
		var cols = new List<PrnCol>();
		void C(string h, int g, bool sum, Func<PrnRec, double> f) { cols.Add(new PrnCol { h = h, g = g, sum = sum, f = f }); }
		string[] kh;
		// prn_write sets sects to null for kinds that are not split by section, and prn_table then
		// writes all rows as one group.
		List<int> sects = prn_sects();
		bool all = true;
		// Only the first 20 switches are checked, so dwsw needs at least 20 entries. When all of
		// them are 0, on returns true for every item.
		for (int s = 0; s < 20; s++) if (dwsw[s] != 0) all = false;
		bool on(int s) { return all || dwsw[s] != 0; }
		string[] dls = prn_dls(kind);
		// A choice out of range falls back to 0, e.g. ls[0] = 7 with six choices.
		int dl = (ls[0] < 0 || ls[0] >= dls.Length) ? 0 : ls[0];
		string title = prnTitle[kind] + (dls.Length > 0 ? "（" + dls[dl] + "）" : "");
		// The index is the transport choice. Choice 0 divides by rit1 (prn_cv code 2), choice 1
		// leaves the values as stored (code 0), and choice 2 divides by rit1 and multiplies by
		// rit2 (code 3).
		int[] tc = { 2, 0, 3 };         // 運土の数量区分 → prn_cv の換算

		if (kind == PRN_KH) {
			if (vkh.Count == 0) return -1;
			kh = new[] { "Ｉ", "Ｊ" };
			sects = null;
			// Rows follow the vkhc order, and rows with k < 0 are left out. v refers to the stored
			// height array itself, not a copy.
			foreach (int i in vkhc) {
				if (vkh[i].k >= 0) rs.Add(new PrnRec { k = vkh[i].k, key = new[] { "" + vkh[i].i, "" + vkh[i].j }, v = vkh[i].h });
			}
			string[] nm = prn_items(kind);
			for (int s = 0; s < 16; s++) {
				// Items 0 to 13 read h[0..13], and items 14 and 15 read h[16] and h[17].
				int h = s < 14 ? s : s + 2;
				if (on(s)) C(nm[s], 0, false, r => r.v[h]);
			}
		}
		else if (kind == PRN_MV || kind == PRN_MVP || kind == PRN_BV) {
			// This maps the choice to a prn_cv code. Choices 0, 1 and 4 use the values as stored,
			// 2 multiplies by rit2, 3 divides by rit1, and 5 does both. For example, choice 5
			// reads vbv2 or vmv2 with code 3.
			int[] mc = { 0, 0, 1, 2, 0, 3 };
			if (kind == PRN_BV) {
				if (vbv.Count == 0) return -1;
				kh = new[] { "工区番号", "B.No", "Imin", "Jmin", "Imax", "Jmax" };
				// The loop runs over vbv.Count and filters on vbv[i].k, so vbv1 and vbv2 must hold
				// at least as many rows as vbv. The reader gives all three lists the same count.
				var src = dl == 1 ? vbv1 : dl >= 3 ? vbv2 : vbv;
				for (int i = 0; i < vbv.Count; i++) {
					bvdata b = src[i];
					if (vbv[i].k < 0) continue;
					rs.Add(new PrnRec { k = b.k, key = new[] { "" + b.k, "" + b.no, "" + b.iS, "" + b.jS, "" + b.iE, "" + b.jE },
						aa = b.aa, xc = b.xc, yc = b.yc, zc = b.zc, xb = b.xb, yb = b.yb, zb = b.zb, v = prn_cv(b.v, mc[dl]) });
				}
			}
			else {
				if (vmv.Count == 0 || (kind == PRN_MVP && vmvp.Count == 0)) return -1;
				kh = new[] { "工区番号", "Ｉ", "Ｊ" };
				var src = dl == 1 ? vmv1 : dl >= 3 ? vmv2 : vmv;
				foreach (int i in vmvc) {
					if (i < 0 || vmv[i].k < 0) continue;
					mvdata m = src[i];
					var r = new PrnRec { k = m.k, key = new[] { "" + m.k, "" + m.i, "" + m.j },
						aa = m.aa, xc = m.xc, yc = m.yc, zc = m.zc, xb = m.xb, yb = m.yb, zb = m.zb, v = prn_cv(m.v, mc[dl]) };
					// The detail values come from the vmvp row at the same index. When there is no
					// such row, x stays null and those columns print empty through NaN.
					if (kind == PRN_MVP && i < vmvp.Count) {
						mvpdata p = vmvp[i];
						var x = new List<double> { p.aa };
						x.AddRange(p.aa14); x.Add(p.h); x.AddRange(p.h14); x.AddRange(p.hh05);
						x.AddRange(new[] { p.x1, p.y1, p.x2, p.y2 });
						r.x = x.ToArray();
					}
					rs.Add(r);
				}
			}
			if (on(19)) C("面\u3000\u3000積", 1, true, r => r.aa);
			if (ls[3] == 1) prn_xyz(C);
			prn_vcols(C, on);
			// This is the cut total v[15] minus the fill total v[19], both rebuilt by prn_cv from
			// the rounded parts.
			if (on(18)) C("差\u3000\u3000引", 2, true, r => r.v[15] - r.v[19]);
			if (kind == PRN_MVP) {
				for (int n = 0; n < prnMvp.Length; n++) {
					int q = n;
					// q is a fresh copy on each pass, so each closure reads its own column.
					// Capturing the for variable n directly would make every column read the value
					// n holds after the loop.
					C(prnMvp[n], n < 5 ? 1 : 3, false, r => r.x == null ? double.NaN : r.x[q]);
				}
			}
		}
		else if (kind == PRN_HY) {
			// Choice 0 gathers all three transport sources; any other choice d reads only source d
			// - 1, e.g. choice 2 reads the block-internal list. Manual transports are always
			// included.
			int[] sr = dl == 0 ? new[] { 0, 1, 2 } : new[] { dl - 1 };
			foreach (int s in sr) prn_trs(tr, s, 0, true, -1);
			if (tr.Count == 0) return -1;
			kh = new[] { "土\u3000\u3000質" };
			sects = null;
			// Each item gets one row. The row holds totals over all gathered transports, converted
			// from raw three ways: natural (code 2), as stored (code 0) and in transit (code 3),
			// with rit1 and rit2 placed between them.
			for (int s = 0; s < 18; s++) {
				if (!on(s)) continue;
				int j = s < 13 ? s + 1 : s + 2;
				var r = new PrnRec { k = 0, key = new[] { vds.name[j] }, v = new double[5] };
				foreach (var t in tr) {
					r.v[0] += prn_cv(t.raw, 2)[j];
					r.v[2] += prn_cv(t.raw, 0)[j];
					r.v[4] += prn_cv(t.raw, 3)[j];
				}
				r.v[1] = vds.rit1[j];
				r.v[3] = vds.rit2[j];
				rs.Add(r);
			}
			string[] hn = { "地\u3000\u3000山", "換算係数", "換\u3000\u3000算", "運搬係数", "運 搬 中" };
			for (int n = 0; n < 5; n++) {
				int q = n;
				// The two factor columns use format -2, so they print unformatted.
				C(hn[n], n % 2 == 1 ? -2 : 2, false, r => r.v[q]);
			}
		}
		else {
			int sr = kind == PRN_MT ? 0 : kind == PRN_BT ? 1 : 2;
			if ((sr == 0 && vmt.Count == 0) || (sr == 1 && vbt.Count == 0) || (sr == 2 && vat.Count + vst.Count == 0)) return -1;
			// ls[6] adds the manual transports, and ls[7] limits them to one group.
			prn_trs(rs, sr, tc[dl], ls[6] == 1, ls[7]);
			// Because tr is the same list, the band summaries count exactly the rows that the main
			// table prints.
			tr = rs;
			kh = sr == 0 ? new[] { "工区番号", "Ｉ", "Ｊ" } : sr == 1 ? new[] { "工区番号", "B.No", "Imin", "Jmin", "Imax", "Jmax" }
				: new[] { "工区番号", "区\u3000分", "切土番号", "盛土番号" };
			prn_xyz(C);
			prn_vcols(C, on);
			if (ls[4] == 1) {
				C("距離(ｍ)", 3, false, r => r.lt);
				C(vdc.ktsw == 1 ? "勾配(度)" : "勾配(％)", 6, false, r => r.rt);
				C("仕 事 量", 5, true, r => r.wt);
			}
		}
		try {
			using (var w = new StreamWriter(fname, false, Encoding.GetEncoding("Shift_JIS"))) {
				MessageText(prnTitle[kind] + "書出し中");
				// ls[2] turns on the section subtotals and ls[1] the grand total.
				prn_table(w, title, kh, cols, rs, sects, ls[2] == 1, ls[1] == 1);
				// Both band tables are written to the same file after the main table, using the
				// band lists lb and rb.
				if (ls[5] == 1) {
					prn_band(w, "距離分類集計", lb, tr, r => r.lt);
					prn_band(w, "勾配分類集計", rb, tr, r => r.rt);
				}
			}
		}
		catch (Exception ex) {
			// Any exception, including a failure to create the file, is shown and reported as -1.
			MsgBox(ex.Message);
			return -1;
		}
		// A non-empty source can still give 0 rows when every row is filtered out, and prn_out
		// treats that as success.
		return rs.Count;
	}

	// 工区の並び (csv_*_write と同じ: 工区が無ければ 0 だけ、あれば vkkg の pn > 0 を最初に出た順に 1 回ずつ)
	List<int> prn_sects()
	{
		// For example, pn values 3, 0, 3, 5 give 3, 5. When vkkg has entries but none is positive,
		// the list is empty and prn_table writes no detail rows.
		var l = new List<int>();
		if (vkkg.Count == 0) l.Add(0);
		foreach (var g in vkkg) if (g.pn > 0 && !l.Contains(g.pn)) l.Add(g.pn);
		return l;
	}

	// 数量区分の換算 (csv_*_write と同じ): c bit1 = rit1 で割る (1E-07 未満は 0), bit0 = rit2 を掛ける。
	// 切土計 v[15] と盛土計 v[19] は丸めた v[1..13], v[16..18] から作り直す
	double[] prn_cv(double[] s, int c)
	{
		// The source is cloned so the stored values stay unconverted. s must hold at least 20
		// values.
		double[] v = (double[])s.Clone();
		for (int j = 0; j < 20; j++) {
			// The 1E-07 test only matters when dividing, since r is 1 otherwise. For example, code
			// 3 with rit1 0.8 and rit2 1.1 turns 8 into 8 / 0.8 * 1.1 = 11 before marume with 2.
			double r = (c & 2) != 0 ? vds.rit1[j] : 1.0;
			v[j] = r < 1E-07 ? 0.0 : marume(v[j] / r * ((c & 1) != 0 ? vds.rit2[j] : 1.0), 2);
		}
		// Rebuilding the totals keeps each of them equal to the sum of its converted items, not to
		// a separately converted total.
		v[15] = 0.0;
		for (int j = 1; j < 14; j++) v[15] += v[j];
		v[19] = 0.0;
		for (int j = 16; j < 19; j++) v[19] += v[j];
		return v;
	}

	/// <summary>
	/// The centroid columns use format 4 and are never summed. NaN coordinates from a one-sided
	/// transport print empty.
	/// </summary>
	void prn_xyz(Action<string, int, bool, Func<PrnRec, double>> C)
	{
		C("Ｘｃ", 4, false, r => r.xc); C("Ｙｃ", 4, false, r => r.yc); C("Ｚｃ", 4, false, r => r.zc);
		C("Ｘｂ", 4, false, r => r.xb); C("Ｙｂ", 4, false, r => r.yb); C("Ｚｂ", 4, false, r => r.zb);
	}

	/// <summary>
	/// j is declared inside the loop, so each closure keeps its own index.
	/// </summary>
	void prn_vcols(Action<string, int, bool, Func<PrnRec, double>> C, Func<int, bool> on)
	{
		for (int s = 0; s < 18; s++) {
			int j = s < 13 ? s + 1 : s + 2;
			if (on(s)) C(vds.name[j], 2, true, r => r.v[j]);
		}
	}

	// 運土の明細: src 0 = メッシュ内 vmt, 1 = ブロック内 vbt, 2 = ブロック間 vat (st なら手動 vst も、grp > 0 ならそのグループだけ)
	void prn_trs(List<PrnRec> rs, int src, int c, bool st, int grp)
	{
		if (src == 0) foreach (var t in vmt)
			prn_tr(rs, t.k, new[] { "" + t.k, "" + t.i, "" + t.j }, t.v, c, t.xc, t.yc, t.zc, t.xb, t.yb, t.zb, t.lt, t.rt, true, true);
		if (src == 1) foreach (var t in vbt)
			prn_tr(rs, t.k, new[] { "" + t.k, "" + t.no, "" + t.iS, "" + t.jS, "" + t.iE, "" + t.jE }, t.v, c, t.xc, t.yc, t.zc, t.xb, t.yb, t.zb, t.lt, t.rt, true, true);
		// The mesh and block sources end here. Only source 2 adds the automatic and manual
		// transports.
		if (src != 2) return;
		foreach (var t in vat)
			prn_tr(rs, t.k, new[] { "" + t.k, "自動", prn_no(t.ck, t.cn, true), prn_no(t.bk, t.bn, false) }, t.v, c,
				t.xc, t.yc, t.zc, t.xb, t.yb, t.zb, t.lt, t.rt, t.ck >= 0, t.bk >= 0);
		if (st) foreach (var t in vst) {
			// A grp of 0 or -1 keeps every group.
			if (grp > 0 && t.g != grp) continue;
			prn_tr(rs, t.k, new[] { "" + t.k, "手動" + t.g, prn_no(t.ck, t.cn, true), prn_no(t.bk, t.bn, false) }, t.v, c,
				t.xc, t.yc, t.zc, t.xb, t.yb, t.zb, t.lt, t.rt, true, true);
		}
	}

	// 切土・盛土の両方がある運土だけ (csv_*_write と同じ)。片側が無いときは座標・距離・勾配・仕事量を空にする
	void prn_tr(List<PrnRec> rs, int k, string[] key, double[] v, int c, double xc, double yc, double zc,
		double xb, double yb, double zb, double lt, double rt, bool cut, bool fill)
	{
		// The check uses the unconverted totals. For example, a row with cut total 5 and fill
		// total 0 is never printed and never counted in the bands.
		if (k < 0 || v[15] < 1e-7 || v[19] < 1e-7) return;
		double na = double.NaN;
		// raw keeps the unconverted values so that the conversion table can convert them again
		// with each code.
		var r = new PrnRec { k = k, key = key, raw = v, v = prn_cv(v, c), xc = cut ? xc : na, yc = cut ? yc : na, zc = cut ? zc : na,
			xb = fill ? xb : na, yb = fill ? yb : na, zb = fill ? zb : na, lt = na, rt = na, wt = na };
		if (cut && fill) {
			r.lt = marume(lt, 3);
			r.rt = rt;
			r.wt = 0.0;
			// Work adds items 1 to 13 of the converted volume times the rounded distance, each
			// product rounded to 5 places. For example, an item of 10.5 over distance 12.345 adds
			// marume(129.6225, 5).
			for (int m = 1; m < 14; m++) r.wt += marume(r.v[m] * r.lt, 5);
		}
		rs.Add(r);
	}

	// 切土元・盛土先の番号 (csv_at_write と同じ書き方)
	string prn_no(int kd, int n, bool cut)
	{
		// kd 0 looks the number up in vbv, and kd 1 on the cut side gives "H". kd 2 on the fill
		// side gives "H" plus the vhout number padded to width 3, so 7 gives "H  7". Any other
		// case gives "S" plus the padded vhio number.
		if (kd < 0) return cut ? "不足" : "残土";
		if (kd == 0) return vbv[n].no.ToString();
		if (cut && kd == 1) return "H";
		if (!cut && kd == 2) return "H" + string.Format("{0,3}", vhout[n].no);
		return "S" + string.Format("{0,3}", vhio[n].no);
	}

	string prn_num(double v, int g)
	{
		if (double.IsNaN(v)) return "";
		// Math.Round rounds halves to even, so 2.5 prints as 2. Format -2 prints the plain
		// ToString text.
		if (g == -1) return Math.Round(v).ToString();
		if (g == -2) return v.ToString();
		return num_to_str(v, g);
	}

	// 表を 1 つ書く: 表題, 書式, 罫線, 見出し, 工区ごとの明細 (sub なら小計), tot なら合計
	void prn_table(StreamWriter w, string title, string[] kh, List<PrnCol> cols, List<PrnRec> rs, List<int> sects, bool sub, bool tot)
	{
		int n = kh.Length + cols.Count;
		// One format entry with -1 covers all key columns, followed by one entry per column with
		// its g.
		string s = Excel2(kh.Length, -1);
		foreach (var c in cols) s += Excel2(1, c.g);
		w.WriteLine("\"" + title + "\"");
		w.WriteLine("#F" + s);
		w.WriteLine("#L" + prt11(n, 3));
		s = "\"" + string.Join("\",\"", kh) + "\"";
		foreach (var c in cols) s += ",\"" + c.h + "\"";
		w.WriteLine(s);
		w.WriteLine("#L" + prt11(n, 0));
		double[] all = new double[cols.Count];
		// With no sections, a single pass runs with no filtering.
		foreach (int l in sects ?? new List<int> { 0 }) {
			double[] sm = new double[cols.Count];
			int cnt = 0;
			foreach (var r in rs) {
				// Rows whose k is not in sects are never printed.
				if (sects != null && r.k != l) continue;
				s = string.Join(",", r.key);
				for (int c = 0; c < cols.Count; c++) {
					double v = cols[c].f(r);
					s += "," + prn_num(v, cols[c].g);
					// NaN cells are left out of the sums. all keeps adding across sections, so it
					// ends as the grand total.
					if (cols[c].sum && !double.IsNaN(v)) { sm[c] += v; all[c] += v; }
				}
				w.WriteLine(s);
				cnt++;
			}
			// A section with no rows gets no subtotal.
			if (sub && cnt > 0) prn_sum(w, "小計", kh.Length, cols, sm);
		}
		if (tot) prn_sum(w, "合計", kh.Length, cols, all);
	}

	void prn_sum(StreamWriter w, string name, int nk, List<PrnCol> cols, double[] sm)
	{
		// The label fills the first key column, and nk - 1 empty cells pad the rest. nk must be at
		// least 1, or new string throws.
		string s = "\"" + name + "\"" + new string(',', nk - 1);
		for (int c = 0; c < cols.Count; c++) s += "," + (cols[c].sum ? prn_num(sm[c], cols[c].g) : "");
		// Ruling code 1 marks the total row, and code 0 is restored for the rows after it.
		w.WriteLine("#L" + prt11(nk + cols.Count, 1));
		w.WriteLine(s);
		w.WriteLine("#L" + prt11(nk + cols.Count, 0));
	}

	// 分類表 (bs ≦ 値 < be) ごとの件数・切土量・仕事量 (分類表が空なら書かない)
	void prn_band(StreamWriter w, string title, List<brinf> bl, List<PrnRec> tr, Func<PrnRec, double> key)
	{
		// Bands are half-open. A distance of 50 with bands 0～50 and 50～100 counts only in the
		// second band, and NaN values fall in no band.
		if (bl.Count == 0) return;
		var rs = new List<PrnRec>();
		foreach (var b in bl) {
			var r = new PrnRec { key = new[] { b.bs + "～" + b.be }, v = new double[] { b.bw, 0, 0, 0 } };
			foreach (var t in tr) {
				double x = key(t);
				// Each match counts the row and adds its converted cut total v[15] and its work.
				if (b.bs <= x && b.be > x) { r.v[1]++; r.v[2] += t.v[15]; r.v[3] += t.wt; }
			}
			rs.Add(r);
		}
		var cols = new List<PrnCol> {
			new PrnCol { h = "係\u3000数", g = -2, f = r => r.v[0] },
			new PrnCol { h = "件\u3000数", g = -1, sum = true, f = r => r.v[1] },
			new PrnCol { h = "切 土 計", g = 2, sum = true, f = r => r.v[2] },
			new PrnCol { h = "仕 事 量", g = 5, sum = true, f = r => r.v[3] } };
		// Band tables are not split by section and always end with a total.
		prn_table(w, title, new[] { "区\u3000分" }, cols, rs, null, false, true);
	}
}
}
