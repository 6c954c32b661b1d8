/*
 * Menu and button handlers of the main form for layout output, drawing settings, contour labels,
 * grid-point cleanup, tools, coordinate entry and help. Most settings handlers share one pattern:
 * pass Protect.check_key (calling main_mnu and stopping on failure), usually kouku_chk, hand a
 * newly constructed settings object to a modal dialog, then take the dialog's object back and set
 * venv.vdtch to 1 only when ValueChange is 1. Editing commands instead set mode fields such as
 * venv.vpic_sw, venv.vhensyu and img_st and redraw. ComboCont is filled and shown only by
 * ContAddMenuItem_Click, and the selection handler relies on the edt_hk sentinel set there.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using System.Diagnostics;
using System.Drawing.Printing;

//--------------------------------------------------

namespace VOL4_Win
{
public partial class MainForm : Form
{

//--------------------------------------------------

private void PrBTransMenuItem_Click(object sender, EventArgs e)
{
	// Same gate as every protected handler here: on failure the menu is reset through main_mnu
	// before returning, while a failed kouku_chk below returns without that reset.
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	// The dialog gets a new laymt built from vlbt and new List instances of lb and rb, so adding
	// or removing list entries in the dialog leaves the form's lists as they are; vlbt is replaced
	// only when the dialog reports a change.
	using (PrnBTransForm fb = new PrnBTransForm(this)) {
		fb.vlbt = new laymt(vlbt);
		fb.lb = new List<brinf>(lb);
		fb.rb = new List<brinf>(rb);
		fb.ShowDialog();
		if (fb.ValueChange == 1) {
			vlbt = new laymt(fb.vlbt);
			venv.vdtch = 1;
		}
	}
}
//--------------------------------------------------

private void PrATransMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	// Same pattern as the previous handler, applied to vltr through a laytr built from it.
	using (PrnATransForm fb = new PrnATransForm(this)) {
		fb.vltr = new laytr(vltr);
		fb.lb = new List<brinf>(lb);
		fb.rb = new List<brinf>(rb);
		fb.ShowDialog();
		if (fb.ValueChange == 1) {
			vltr = new laytr(fb.vltr);
			venv.vdtch = 1;
		}
	}
}
//--------------------------------------------------

private void PrKTransMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
        
	// cut is a per-area flag and s collects the names of areas that fail the balance check.
	int i, cut, idx;
	String s;

	cut = 0;
	s = "";

	// For each entry in vkkg, so_cal(1) is run with vsv.kno set to that entry's pn, and the area
	// is flagged if any of the first DSO values of vsv.zf is positive.
	for (idx=0; idx<vkkg.Count; idx++) {
		// Reset for every area so that one flagged area does not carry over to the next.
		cut = 0;
        vsv.kno = vkkg[idx].pn;
		so_cal(1);
		for (i=0; i<DSO; i++) {
			if (vsv.zf[i] > 0) {
				cut = 1;
				break;
			}
		}
		if (cut == 1) {
			// The area name is the ComboKouku item at index pn, so pn must be a valid combo index.
			s = s + ComboKouku.Items[vkkg[idx].pn] + ",";
		}
	}
	if (s != "") {
		// Drops the trailing comma; for example two flagged areas A and B give "A,B," and then
		// "A,B".
		s = s.Remove(s.Length - 1);
		MessageBox.Show("工区" + s + "の土量のバランスがとれていません。\n土量を調整して再度実行してください。");
		// Any unbalanced area stops the run, so ktcal only runs when no checked area has a
		// positive zf value.
		return;
	}
	// The change flag is set before ktcal, so it stays set even if that calculation changes
	// nothing.
	venv.vdtch = 1;

	ktcal();

	main_mnu();
}
//--------------------------------------------------

private void PrJConvMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	using (PrnJConvForm fb = new PrnJConvForm(this)) {
		fb.vlhy = new layhy(vlhy);
		fb.lb = new List<brinf>(lb);
		fb.rb = new List<brinf>(rb);
		fb.ShowDialog();
		if (fb.ValueChange == 1) {
			vlhy = new layhy(fb.vlhy);
			venv.vdtch = 1;
		}
	}
}
//--------------------------------------------------
// 枠配置・編集

private void DrWAddMenuItem_Click(object sender, EventArgs e)
{
	pictureBox1.Cursor = Cursors.Default;
	// vhensyu selects the frame operation: 0 here for placing, 1 for moving and 2 for deleting in
	// the two handlers below, each with the same vpic_sw value of 10.
	venv.vhensyu = 0;
	snapshot_flag = 1;
	Cursor = Cursors.WaitCursor;
	screen_disp();
	Cursor = Cursors.Default;
	Lbl_Change(0);
	MessageText("配置する枠の中心を指定して下さい。");
	venv.vpic_sw = 10;
	img_st = 0;
	mdsp_mnu(1);
	// Frames are switched on and drawn once if hidden, so the user can see the frames being
	// edited.
	if (vdsp.drwfrm != 1) {
		vdsp.drwfrm = 1;
		dfra_disp_g();
	}
}
//--------------------------------------------------
// 枠移動・編集

private void DrWMoveMenuItem_Click(object sender, EventArgs e)
{
	pictureBox1.Cursor = Cursors.Default;
	venv.vhensyu = 1;
	snapshot_flag = 1;
	Cursor = Cursors.WaitCursor;
	screen_disp();
	Cursor = Cursors.Default;
	Lbl_Change(0);
	MessageText("移動する枠の中心を指定して下さい。");
	venv.vpic_sw = 10;
	img_st = 0;
	mdsp_mnu(1);
	if (vdsp.drwfrm != 1) {
		vdsp.drwfrm = 1;
		dfra_disp_g();
	}
}
//--------------------------------------------------
// 枠削除

private void DrWDelMenuItem_Click(object sender, EventArgs e)
{
	pictureBox1.Cursor = Cursors.Default;
	venv.vhensyu = 2;
	snapshot_flag = 1;
	Cursor = Cursors.WaitCursor;
	screen_disp();
	Cursor = Cursors.Default;
	Lbl_Change(0);
	MessageText("削除する枠の中心を指定して下さい。");
	venv.vpic_sw = 10;
	img_st = 0;
	mdsp_mnu(1);
	if (vdsp.drwfrm != 1) {
		vdsp.drwfrm = 1;
		dfra_disp_g();
	}
}
//--------------------------------------------------
// 図面設定

private void DrKoushiMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	MessageText("図面設定を起動しています。");
	using (DrwKoushiForm ff2 = new DrwKoushiForm(this)) {
		// The drawing-settings handlers below repeat this pattern with their own settings field
		// and type; only DrATransMenuItem_Click also redraws after a change.
		ff2.vdkh = new drwkh(vdkh);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdkh = new drwkh(ff2.vdkh);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrMVolMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwMVolForm ff2 = new DrwMVolForm(this)) {
		ff2.vdmv = new drwmv(vdmv);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdmv = new drwmv(ff2.vdmv);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrMPlotMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwMPlotForm ff2 = new DrwMPlotForm(this)) {
		ff2.vdmp = new drwbt(vdmp);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdmp = new drwbt(ff2.vdmp);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrMTransMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	// Unlike the other settings handlers, this one forces the message label visible before writing
	// to it.
	Message.Visible = true;
	MessageText("図面設定を起動しています。");
	using (DrwMTransForm ff2 = new DrwMTransForm(this)) {
		ff2.vdmt = new drwmt(vdmt);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdmt = new drwmt(ff2.vdmt);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrBVolMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwBVolForm ff2 = new DrwBVolForm(this)) {
		ff2.vdbv = new drwmv(vdbv);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdbv = new drwmv(ff2.vdbv);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrBPlotMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwBPlotForm ff2 = new DrwBPlotForm(this)) {
		ff2.vdbp = new drwbt(vdbp);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdbp = new drwbt(ff2.vdbp);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrBTransMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwBTransForm ff2 = new DrwBTransForm(this)) {
		ff2.vdbt = new drwbt(vdbt);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdbt = new drwbt(ff2.vdbt);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrATransMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	if (kouku_chk() == false) return;
	MessageText("図面設定を起動しています。");
	using (DrwATransForm ff2 = new DrwATransForm(this)) {
		ff2.vdtr = new drwtr(vdtr);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdtr = new drwtr(ff2.vdtr);
			venv.vdtch = 1;
			// Redrawn straight away because these settings affect what is shown on screen.
			screen_disp();
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrCBHeightMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	MessageText("図面設定を起動しています。");
	using (DrwCBHeightForm ff2 = new DrwCBHeightForm(this)) {
		ff2.vdcb = new drwcb(vdcb);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdcb = new drwcb(ff2.vdcb);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrVColMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	MessageText("図面設定を起動しています。");
	using (DrwVColForm ff2 = new DrwVColForm(this)) {
		ff2.vdv = new drwkh(vdv);
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			vdv = new drwkh(ff2.vdv);
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrPersMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}
        
	int i, cnt;
	double x0, y0;

	MessageText("図面設定を起動しています。");
	// x0 and y0 scale icnt and jcnt by the mesh sizes, times 1000 and divided by scl; for example
	// icnt 10, mi 5 and scl 500 give x0 = 10*5*1000/500 = 100.
	x0 = vdenv.icnt * vdz.mi * 1000 / vdenv.scl;
	y0 = vdenv.jcnt * vdz.mj * 1000 / vdenv.scl;

	// cnt must equal the number of point records written below, so both loops use the same k >= 0
	// filter over the indices in vkhc.
	cnt = 0;
	for (i = 0; i < vkhc.Count; i++) {
		if (vkh[vkhc[i]].k >= 0) cnt++;
	}

	string directorypath = Path.Combine(venv.vpath, "par.dat");
	try {
		// Record layout: scl, ksw, point count, mi, mj, x0, y0, then for each counted point its i,
		// j, h[0] and h[1]; a reader depends on this exact order and on the field types.
		using (BinaryWriter w = new BinaryWriter(File.OpenWrite(directorypath))) {
			w.Write(vdenv.scl);
			w.Write(vdz.ksw);
			w.Write(cnt);
			w.Write(vdz.mi);
			w.Write(vdz.mj);
			w.Write(x0);
			w.Write(y0);
			for (i = 0; i < vkhc.Count; i++) {
				if (vkh[vkhc[i]].k >= 0) {
					w.Write(vkh[vkhc[i]].i);
					w.Write(vkh[vkhc[i]].j);
					w.Write(vkh[vkhc[i]].h[0]);
					w.Write(vkh[vkhc[i]].h[1]);
				}
			}
			w.Close();
		}
	}
	catch (Exception) {
		MessageBox.Show("パース図ファイルが開けませんでした");
		return;
	}
	// Started only after the using block has closed the file, so the program reads complete data.
	Protect.PStart("VOL6_Par.exe", "");
}
//--------------------------------------------------
// 図面設定

private void DrContMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	MessageText("図面設定を起動しています。");
	using (DrwContForm ff2 = new DrwContForm(this)) {
		// Three switches are copied in and, on change, copied back element by element rather than
		// sharing the array.
		for (int j=0; j<3; j++) {
			ff2.cnt_fmsw[j] = cnt_fmsw[j];
		}
		ff2.ShowDialog();
		if (ff2.ValueChange == 1) {
			for (int j=0; j<3; j++) {
				cnt_fmsw[j] = ff2.cnt_fmsw[j];
			}
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------
// 図面設定

private void DrAnalysMenuItem_Click(object sender, EventArgs e)
{
	if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
		main_mnu();
		return;
	}

	MessageText("図面設定を起動しています。");
	using (DrwAnalysForm fp2 = new DrwAnalysForm(this)) {
		// tki_inf is passed and taken back by plain assignment, not through a copy constructor
		// like the other handlers.
		fp2.tki_inf = tki_inf;
		fp2.ShowDialog();
		if (fp2.ValueChange == 1) {
			tki_inf = fp2.tki_inf;
			venv.vdtch = 1;
		}
	}
	MessageText("");
}
//--------------------------------------------------

private void ContJokenMenuItem_Click(object sender, EventArgs e)
{
	using (ContJokenForm fp2 = new ContJokenForm(this)) {

		// Both contour settings entries, index 0 and 1, are edited together; cnt_pltsw chooses
		// which one later handlers use, with 2 meaning the cut-and-fill label mode.
		fp2.cnt_inf[0] = new cont_info(cnt_inf[0]);
		fp2.cnt_inf[1] = new cont_info(cnt_inf[1]);
		fp2.cnt_csize = cnt_csize;
		fp2.cnt_pltsw = cnt_pltsw;
		fp2.ShowDialog();
		if (fp2.ValueChange == 1) {
			cnt_inf[0] = new cont_info(fp2.cnt_inf[0]);
			cnt_inf[1] = new cont_info(fp2.cnt_inf[1]);
			cnt_csize = fp2.cnt_csize;
			cnt_pltsw = fp2.cnt_pltsw;
			venv.vdtch = 1;
		}
		// When contour display is not active, it is turned on in place of the other line and point
		// layers and the screen is redrawn whether or not anything changed; when it is already
		// active, a redraw happens only after a change.
		if (vdsp.c != 1) {
			vdsp.ksline = 1;
			vdsp.mvline = 0;
			vdsp.bvline = 0;
			vdsp.kkline = 0;
			vdsp.pkline = 0;
			vdsp.sgline = 0;
			vdsp.ukpnt = 0;
			vdsp.drwfrm = 0;
			mdsp_dat(11);
			Cursor = Cursors.WaitCursor;
			screen_disp();
			Cursor = Cursors.Default;
		} else {
			if (fp2.ValueChange == 1) {
				Cursor = Cursors.WaitCursor;
				screen_disp();
				Cursor = Cursors.Default;
			}
		}
	}
}
//--------------------------------------------------
// 記入位置追加

private void ContAddMenuItem_Click(object sender, EventArgs e)
{
	pictureBox1.Cursor = Cursors.Default;
	int i, k;
	double hh, hs, hy;
	String txt;

	// Any out-of-range mode falls back to 1 before it is used as an index into cnt_inf and the
	// point heights.
	if (cnt_pltsw < 0 || cnt_pltsw > 2) cnt_pltsw = 1;

	// vdsp.c is cleared for the DDContMenuItem_Click call and set to 1 afterwards.
	vdsp.c = 0;
	snapshot_flag = 1;
	DDContMenuItem_Click(sender, e);
	vdsp.c = 1;

	// edt_hk stays 0 unless the height list below is built; in mode 2 the height list is skipped
	// and only the position mode is entered.
	edt_hk = 0;
	if (cnt_pltsw != 2)
	{
		// Sentinels for the minimum and maximum height of the points with k >= 0; with no such
		// point they stay crossed and hh > hy ends the method early.
		hh = 999999;
		hy = -999999;
		for (i = 0; i < vkh.Count; i++) {
			if (vkh[i].k >= 0) {
				if (hh > vkh[i].h[cnt_pltsw]) {
					hh = vkh[i].h[cnt_pltsw];
				}
				if (hy < vkh[i].h[cnt_pltsw]) {
					hy = vkh[i].h[cnt_pltsw];
				}
			}
		}
		hh = marume(hh, 0);
		hy = marume(hy, 0);

		if (hh > hy) {
			return;
		}
		// A From/To range narrows the height span only when its ends differ by more than 0.01, and
		// either order of From and To is accepted.
		if (Math.Abs(cnt_inf[cnt_pltsw].To - cnt_inf[cnt_pltsw].From) > 0.01) {
			if (cnt_inf[cnt_pltsw].From < cnt_inf[cnt_pltsw].To) {
				if (hh < cnt_inf[cnt_pltsw].From) hh = cnt_inf[cnt_pltsw].From;
				if (hy > cnt_inf[cnt_pltsw].To) hy = cnt_inf[cnt_pltsw].To;
			}
			else {
				if (hh < cnt_inf[cnt_pltsw].To) hh = cnt_inf[cnt_pltsw].To;
				if (hy > cnt_inf[cnt_pltsw].From) hy = cnt_inf[cnt_pltsw].From;
			}
		}

		ComboCont.Items.Clear();
		// Steps through multiples of Msh2 between the limits; for example Msh2 1, hh 10 and hy 15
		// give six entries, "10 m" to "15 m", and multiples falling outside the limits are
		// skipped.
		for (k = (int)(hh / cnt_inf[cnt_pltsw].Msh2); k <= (int)(hy / cnt_inf[cnt_pltsw].Msh2); k++) {
			hs = k * cnt_inf[cnt_pltsw].Msh2;
			if (hs < hh || hs > hy) continue;
			// Whole-number intervals get no decimals: Msh2 2 gives (int)(20.01) % 10 = 0 and text
			// like "12 m", while Msh2 0.5 gives 5 and text like "12.5 m".
			if ((int)(cnt_inf[cnt_pltsw].Msh2 * 10 + 0.01) % 10 == 0)
				txt = hs.ToString("F0") + " m";
			else
				txt = hs.ToString("F1") + " m";
			ComboCont.Items.Add(txt);
		}
		// If no multiple falls in the span, the method returns without entering the edit mode.
		if (ComboCont.Items.Count == 0) {
			return;
		}
		// Sentinel read by ComboCont_SelectedIndexChanged: a value below -0.01 means no height is
		// highlighted yet, so nothing is erased on the first selection.
		edt_hk = -99999;

		ComboCont.Visible = true;
		LabelCont.Visible = true;
		// Setting the index fires ComboCont_SelectedIndexChanged, which highlights the first
		// height.
		ComboCont.SelectedIndex = 0;
		MsgBox("記入する標高は画面上部のコンボボックスで指定してください");
	}
	Lbl_Change(0);
	MessageText("記入/削除する位置を指定して下さい。");
	venv.vpic_sw = 20;
	mdsp_mnu(1);
}
//--------------------------------------------------
// 記入位置削除

private void ContDelMenuItem_Click(object sender, EventArgs e)
{
	bool yn;

	// Modes 0 and 1 clear the matching list in cnt_pos and mode 2 clears cnt_posc; any other
	// value, or an empty list, does nothing, and nothing is cleared unless the user confirms.
	if (cnt_pltsw == 0 || cnt_pltsw == 1) {
		if (cnt_pos[cnt_pltsw].Count > 0) {
			if (cnt_pltsw == 0) {
				yn = MsgBoxYN("ｺﾝﾀ図(計画)の標高記入位置を全て削除します。よろしいですか？");
			} else {
				yn = MsgBoxYN("ｺﾝﾀ図(現況)の標高記入位置を全て削除します。よろしいですか？");
			}
			if (yn == true) {
				cnt_pos[cnt_pltsw].Clear();
				if (vdsp.c == 1) screen_disp();
				venv.vdtch = 1;
			}
		}
	} else if (cnt_pltsw == 2) {
		if (cnt_posc.Count > 0) {
			yn = MsgBoxYN("切盛分布図の土質記入位置を全て削除します。よろしいですか？");
			if (yn == true) {
				cnt_posc.Clear();
				if (vdsp.c == 1) screen_disp();
				venv.vdtch = 1;
			}
		}
	}
}
//--------------------------------------------------
// 標高値の変更

private void ComboCont_SelectedIndexChanged(object sender, EventArgs e)
{
	Zoom_Clr();
	double h;
	String txt = ComboCont.SelectedItem.ToString();
	txt = txt.Substring(0, txt.Length - 2);
	// Acts only when the selection differs from edt_hk by more than 0.01.
	if (Math.Abs(Convert.ToDouble(txt) - edt_hk) > 0.01) {
		if (edt_hk > -0.01) {
			// The old height is snapped to the mesh, with 0.0000001 added against rounding below a
			// whole step; for example edt_hk 12.5 with Msh2 0.5 gives Floor(25.0000001) * 0.5 =
			// 12.5, drawn with flag 0 before the new height is drawn with flag 1.
			h = Math.Floor(edt_hk / cnt_inf[cnt_pltsw].Msh2 + 0.0000001) * cnt_inf[cnt_pltsw].Msh2;
			cont1_disp1_g(h, 0);
		}
		edt_hk = Convert.ToDouble(txt);
		h = Math.Floor(edt_hk / cnt_inf[cnt_pltsw].Msh2 + 0.0000001) * cnt_inf[cnt_pltsw].Msh2;
		cont1_disp1_g(h, 1);
	}
}
//--------------------------------------------------
// 計画高=0の削除

private void TlPDelMenuItem_Click(object sender, EventArgs e)
{
	double x, y;
	int cnt;

	// The grid view is shown first so the highlighted points are drawn over it.
	DDKoushiMenuItem_Click(sender, e);
	cnt = 0;
	Bitmap image = (Bitmap)pictureBox1.Image;
	Graphics g = Graphics.FromImage(image);
	for (int i = 0; i < vkh.Count; i++) {
		// A plan height within 0.0000001 of zero counts as zero; only points with k >= 0 are
		// checked.
		if (vkh[i].k >= 0 && vkh[i].h[0] > -0.0000001 && vkh[i].h[0] < 0.0000001) {
			ms_to_xy(vkh[i].i, vkh[i].j, out x, out y);
			kpnt_disp(g, x, y, dClr.Sel_Color, 1);
			cnt++;
		}
	}
	g.Dispose();
	pictureBox1.Image = image;
	if (cnt == 0) {
		MsgBox("計画高=0の格子点は存在しません。");
		return;
	}

	if (MsgBoxYN("計画高=0の格子点(黄色表示)を削除します。よろしいですか？") == true) {
		cnt = 0;
		for (int i = 0; i < vkh.Count; i++) {
			if (vkh[i].k >= 0 && vkh[i].h[0] > -0.0000001 && vkh[i].h[0] < 0.0000001) {
				// Points are not removed from vkh; k is set to -999, which the k >= 0 checks in
				// this file then skip.
				vkh[i].k = -999;
				cnt++;
			}
		}
		MsgBox(string.Format("削除した格子点データ数は、{0} 件です。", cnt));
		if (cnt > 0) {
			if (vdsp.khsw == 1) {
				screen_disp();
			}
			venv.vdtch = 1;
		}
	}
	else {
		// Declining redraws the screen so the highlighted points are no longer shown.
		screen_disp();
	}
}
//--------------------------------------------------
// 現況高=0の削除

private void TlGDelMenuItem_Click(object sender, EventArgs e)
{
	double x, y;
	int cnt;

	// Same two-pass flow as the previous handler, but testing the existing height h[1] instead of
	// h[0].
	DDKoushiMenuItem_Click(sender, e);
	cnt = 0;
	Bitmap image = (Bitmap)pictureBox1.Image;
	Graphics g = Graphics.FromImage(image);
	for (int i = 0; i < vkh.Count; i++) {
		if (vkh[i].k >= 0 && vkh[i].h[1] > -0.0000001 && vkh[i].h[1] < 0.0000001) {
			ms_to_xy(vkh[i].i, vkh[i].j, out x, out y);
			kpnt_disp(g, x, y, dClr.Sel_Color, 1);
			cnt++;
		}
	}
	g.Dispose();
	pictureBox1.Image = image;
	if (cnt == 0) {
		MsgBox("現況高=0の格子点は存在しません。");
		return;
	}

	if (MsgBoxYN("現況高=0の格子点(黄色表示)を削除します。よろしいですか？") == true) {
		cnt = 0;
		for (int i = 0; i < vkh.Count; i++) {
			if (vkh[i].k >= 0 && vkh[i].h[1] > -0.0000001 && vkh[i].h[1] < 0.0000001) {
				vkh[i].k = -999;
				cnt++;
			}
		}
		MsgBox(string.Format("削除した格子点データ数は、{0} 件です。", cnt));
		if (cnt > 0) {
			if (vdsp.khsw == 1) {
				screen_disp();
			}
			venv.vdtch = 1;
		}
	}
	else {
		screen_disp();
	}
}
//--------------------------------------------------

private void TlKDistMenuItem_Click(object sender, EventArgs e)
{
	// Nothing to edit without grid points.
	if (vkh.Count == 0) return;
	using (TolKDistForm fp = new TolKDistForm(this)) {
		fp.vdz = new dzinf(vdz);
		fp.ShowDialog();
		if (fp.ValueChange == 1) {
			vdz = new dzinf(fp.vdz);
			// After a change the grid layer is switched on and mdsp_dat(0) runs before the redraw.
			vdsp.ksline = 1;
			mdsp_dat(0);
			screen_disp();
			venv.vdtch = 1;
		}
	}
}
//--------------------------------------------------

private void TlVChangeMenuItem_Click(object sender, EventArgs e)
{

	// A nonzero K_Check result blocks the dialog.
	if (K_Check() != 0) return;
	using (TolVChangeForm fp = new TolVChangeForm(this)) {
		fp.ShowDialog();
		if (fp.ValueChange == 1) {
			screen_disp();
			venv.vdtch = 1;
		}
	}
}
//--------------------------------------------------

private void TlBackReadMenuItem_Click(object sender, EventArgs e)
{
	// Needs at least one of the background lists g2 and k2 to be non-empty.
	if (g2.Count == 0 && k2.Count == 0) {
		MsgBox("背景図が読み込まれていません");
		return;
	}
	using (TolBackReadForm fp = new TolBackReadForm(this)) {
		fp.vdsp2 = new haiinf(vdsp2);

		fp.ShowDialog();
		if (fp.ValueChange == 1) {
			vdsp2 = new haiinf(fp.vdsp2);
			// On a change the picture box enters mode 30 with a cross cursor, and im_x is reset to
			// -1.
			venv.vpic_sw = 30;
			// If the grid is not already shown, it is switched on and drawn first.
			if (vdsp.khsw != 1) {
				vdsp.ksline = 1;
				mdsp_dat(0);
				screen_disp();
			}
			Lbl_Change(0);
			MessageText("高さを付加する範囲を指定して下さい。");
			mdsp_mnu(1);
			im_x = -1;

			screen_disp();
			venv.vdtch =1;
			pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;
		}
	}
	// Lets pending window messages, such as the repaint after the dialog closes, be processed
	// before the handler returns.
	Application.DoEvents();
}
//--------------------------------------------------
// 座標入力

private void ButtonXY_Click(object sender, EventArgs e)
{
	// BackGroundWorker稼働時は、処理をキャンセルする。
	if( backgroundWorker1.IsBusy ){
		backgroundWorker1.CancelAsync();
		// The button then acts only as a cancel for the running background work, clearing
		// atcal_switch, and the rest of the handler is skipped.
		atcal_switch = 0;
		return;
	}
	// 稼働中でない場合は、全処理を実行する。
	
	
	ButtonXY.Visible = false;
	// Modes 55, 60, 50 and 80 each edit their own point list (vsgt, vukt, vkkt, vpkt) with the
	// same steps; other modes go straight to the dialog.
	if (venv.vpic_sw == 55) {
		if (venv.vhensyu == 0) {
			// In add mode a negative vreturn means no point is selected, so a new point numbered
			// Count + 1 is appended at (0, 0); for example with 3 points, Count becomes 4, vreturn
			// 3 and vkouku_no 4, the 1-based number.
			if (venv.vreturn < 0) {
				vsgt.Add(new ptdata(vsgt.Count + 1, 0.0, 0.0));
				venv.vreturn = vsgt.Count - 1;
				venv.vkouku_no = venv.vreturn + 1;
			} else {
				venv.vkouku_no = venv.vreturn + 1;
				// With a point already selected, its coordinates are reset to (0, 0) before the
				// dialog supplies new ones.
				vsgt[venv.vreturn].px = 0.0;
				vsgt[venv.vreturn].py = 0.0;
			}
			kpnt_disp_g(vsgt[venv.vreturn].px, vsgt[venv.vreturn].py, dClr.Sel_Color, 0);
			if (vdsp.pnsw == 1) {
				// The last argument differs per list, 1 to 4 across the four modes.
				pntno_disp_g(venv.vkouku_no, vsgt[venv.vreturn].px, vsgt[venv.vreturn].py, dClr.Sel_Color, 1);
			}
		} else {
			venv.vkouku_no = venv.vreturn + 1;
		}
	} else if (venv.vpic_sw == 60) {

		if (venv.vhensyu == 0) {
			if (venv.vreturn < 0) {
				vukt.Add(new ptdata(vukt.Count + 1, 0.0, 0.0));
				venv.vreturn = vukt.Count - 1;
				venv.vkouku_no = venv.vreturn + 1;
			} else {
				venv.vkouku_no = venv.vreturn + 1;
				vukt[venv.vreturn].px = 0.0;
				vukt[venv.vreturn].py = 0.0;
			}
			kpnt_disp_g(vukt[venv.vreturn].px, vukt[venv.vreturn].py, dClr.Sel_Color, 0);
			if (vdsp.pnsw == 1) {
				pntno_disp_g(venv.vkouku_no, vukt[venv.vreturn].px, vukt[venv.vreturn].py, dClr.Sel_Color, 2);
			}
		} else {
			venv.vkouku_no = venv.vreturn + 1;
		}
	} else if (venv.vpic_sw == 50) {

		if (venv.vhensyu == 0) {
			if (venv.vreturn < 0) {
				vkkt.Add(new ptdata(vkkt.Count + 1, 0.0, 0.0));
				venv.vreturn = vkkt.Count - 1;
				venv.vkouku_no = venv.vreturn + 1;
			} else {
				venv.vkouku_no = venv.vreturn + 1;
				vkkt[venv.vreturn].px = 0.0;
				vkkt[venv.vreturn].py = 0.0;
			}
			kpnt_disp_g(vkkt[venv.vreturn].px, vkkt[venv.vreturn].py, dClr.Sel_Color, 0);
			if (vdsp.pnsw == 1) {
				pntno_disp_g(venv.vkouku_no, vkkt[venv.vreturn].px, vkkt[venv.vreturn].py, dClr.Sel_Color, 3);
			}
		} else {
			venv.vkouku_no = venv.vreturn + 1;
		}
	} else if (venv.vpic_sw == 80) {

		if (venv.vhensyu == 0) {
			if (venv.vreturn < 0) {
				vpkt.Add(new ptdata(vpkt.Count + 1, 0.0, 0.0));
				venv.vreturn = vpkt.Count - 1;
				venv.vkouku_no = venv.vreturn + 1;
			} else {
				venv.vkouku_no = venv.vreturn + 1;
				vpkt[venv.vreturn].px = 0.0;
				vpkt[venv.vreturn].py = 0.0;
			}
			kpnt_disp_g(vpkt[venv.vreturn].px, vpkt[venv.vreturn].py, dClr.Sel_Color, 0);
			if (vdsp.pnsw == 1) {
				pntno_disp_g(venv.vkouku_no, vpkt[venv.vreturn].px, vpkt[venv.vreturn].py, dClr.Sel_Color, 4);
			}
		} else {
			venv.vkouku_no = venv.vreturn + 1;
		}
	}

	// The coordinate labels are cleared while the dialog is open.
	Label_IX.Text = "";
	IX_Value.Text = "";
	Label_JY.Text = "";
	JY_Value.Text = "";

	using (XYInputForm fx = new XYInputForm(this)) {

		// The dialog edits a new envData built from venv, which replaces venv only on a change.
		fx.venv = new envData(venv);
		fx.ShowDialog();
		if (fx.ValueChange == 1) {
			venv = new envData(fx.venv);
			screen_disp();
			venv.vdtch = 1;
		}
	}
	ButtonXY.Visible = true;
	img_st = 0;

	// vreturn is recomputed by the check function of the current mode after the dialog, since the
	// point under edit may have changed.
	if (venv.vpic_sw == 55) {
		venv.vreturn = syogaip_chk();
	} else if (venv.vpic_sw == 60) {
		venv.vreturn = ukaip_chk();
	} else if (venv.vpic_sw == 50) {
		venv.vreturn = kyokaip_chk();
	} else if (venv.vpic_sw == 80) {
		venv.vreturn = keikakp_chk();
	}
}
//--------------------------------------------------
// ヘルプ/操作説明
private void HpManual1MenuItem_Click(object sender, EventArgs e)
{
	try {
	// The PDF name is relative, so it is looked up from the current working directory; any failure
	// to open it shows the message instead of an exception.
	System.Diagnostics.Process.Start("商品概説書.pdf");
	} catch {
		MsgBox("PDFファイルを開けません");
	}
}
private void HpManual2MenuItem_Click(object sender, EventArgs e)
{
	try {
	System.Diagnostics.Process.Start("操作説明－造成計画.pdf");
	} catch {
		MsgBox("PDFファイルを開けません");
	}
}
private void HpManual3MenuItem_Click(object sender, EventArgs e)
{
	try {
	System.Diagnostics.Process.Start("入力操作手順書.pdf");
	} catch {
		MsgBox("PDFファイルを開けません");
	}
}
//--------------------------------------------------

private void HpVersionMenuItem_Click(object sender, EventArgs e)
{
	using (HlpVersionForm fh2 = new HlpVersionForm(this)) {
		fh2.ShowDialog();
		// Redraws only when the dialog reports a change.
		if (fh2.ValueChange == 1) {
			screen_disp();
		}
	}
}
//--------------------------------------------------

private void HpOptionMenuItem_Click(object sender, EventArgs e)
{
	using (HlpOptionForm fh2 = new HlpOptionForm(this)) {
		fh2.ShowDialog();
		if (fh2.ValueChange == 1) {
			main_mnu();   // スクリーンの大きさ変更する関数
			screen_disp();  // ピクチャボックスの大きさ変更する関数
		}
	}
}
//--------------------------------------------------

}
}
