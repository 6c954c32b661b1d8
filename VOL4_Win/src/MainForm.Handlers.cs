/*
 * Sets the screen state and starts the editing modes and calculations behind the menus. mdsp_dat
 * keeps exactly one data view on, and every edit command goes through mode_start, which clears the
 * selection, redraws, sets venv.vpic_sw and locks the menus with mdsp_mnu until main_mnu restores
 * them. Calculations pass calc_key first and end in calc_end; the automatic transport runs atcal
 * on backgroundWorker1 and reports through atcal_msg and the progress bar. Whenever data changes,
 * venv.vdtch is set to 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Win
{
    // 計算・運土・工区・計画メニューのハンドラと画面状態の設定
    public partial class MainForm : System.Windows.Forms.Form
    {
        //-------------------------------------------------
        // 画面状態
        //-------------------------------------------------

        // 座標表示ラベル  0:格子番号(I,J)  1:座標(X,Y)  2:消去
        private void Lbl_Change(int sw)
        {
            Label_IX.Text = sw == 0 ? "I:" : sw == 1 ? "X:" : "";
            Label_JY.Text = sw == 0 ? "J:" : sw == 1 ? "Y:" : "";
            if (sw == 2)
            {
                IX_Value.Text = "";
                JY_Value.Text = "";
            }
        }

        // 表示データの切替（１つだけ表示）とメニューのチェック
        // 0:格子点 1/7:メッシュ運土前(7:番号付) 9:メッシュ運土後 2/8:ブロック運土前(8:番号付) 10:ブロック運土後
        // 3:メッシュ内運土 4:ブロック内運土 5:手動運土 6:自動運土 11:コンター
        private void mdsp_dat(int sw)
        {
            // Every view flag is cleared first, so exactly one view is on afterwards; an unknown
            // sw leaves none on.
            vdsp.khsw = vdsp.mvsw = vdsp.mvvsw = vdsp.bvsw = vdsp.bvvsw = 0;
            vdsp.mtsw = vdsp.btsw = vdsp.stsw = vdsp.atsw = vdsp.c = 0;
            switch (sw)
            {
                case 0: vdsp.khsw = 1; break;
                case 1: vdsp.mvsw = 1; break;
                // Views 7 and 8 reuse the before-transport flags with value 2 for numbered
                // display.
                case 7: vdsp.mvsw = 2; break;
                case 9: vdsp.mvvsw = 1; break;
                case 2: vdsp.bvsw = 1; break;
                case 8: vdsp.bvsw = 2; break;
                case 10: vdsp.bvvsw = 1; break;
                case 3: vdsp.mtsw = 1; break;
                case 4: vdsp.btsw = 1; break;
                case 5: vdsp.stsw = 1; break;
                case 6: vdsp.atsw = 1; break;
                case 11: vdsp.c = 1; break;
            }
            DDKoushiMenuItem.Checked = vdsp.khsw != 0;
            DDMeshBMenuItem.Checked = vdsp.mvsw != 0;
            DDMeshAMenuItem.Checked = vdsp.mvvsw != 0;
            DDBlockBMenuItem.Checked = vdsp.bvsw != 0;
            DDBlockAMenuItem.Checked = vdsp.bvvsw != 0;
            DDMeshUMenuItem.Checked = vdsp.mtsw != 0;
            DDBlockUMenuItem.Checked = vdsp.btsw != 0;
            DDTransSMenuItem.Checked = vdsp.stsw != 0;
            DDTransAMenuItem.Checked = vdsp.atsw != 0;
            DDContMenuItem.Checked = vdsp.c != 0;
            // 運土グループは手動運土の表示中、標高の選択はコンター表示中だけ
            SeparatorUndo.Visible = LabelUndo.Visible = ComboUndo.Visible = vdsp.stsw != 0;
            // The group list is rebuilt each time the manual view is on, so it matches the shown
            // work area.
            if (vdsp.stsw != 0) undo_set();
            // This only hides the contour selector; nothing here shows it.
            if (vdsp.c == 0) SeparatorCont.Visible = LabelCont.Visible = ComboCont.Visible = false;
        }

        // 画面指定中のメニュー制御  1:表示・拡大縮小以外を止める  その他:通常に戻す
        private void mdsp_mnu(int sw)
        {
            if (sw != 1)
            {
                main_mnu();
                return;
            }
            // Only the top-level display menu stays enabled, and some of its items are then turned
            // off as well.
            foreach (ToolStripItem m in menuStrip1.Items) m.Enabled = m == DispMenuItem;
            DDataMenuItem.Enabled = DOptionMenuItem.Enabled = DTableMenuItem.Enabled = DCheckMenuItem.Enabled = false;
            ButtonNew.Enabled = ButtonOpen.Enabled = ButtonSave.Enabled = false;
            ComboKouku.Enabled = false;
        }

        // 計画境界線が閉じていなければ境界を使う計画高設定(方法2,3)・計画高変更を止める
        private void PLineCheck()
        {
            // cnt counts how many valid plan lines meet at each plan point.
            int[] cnt = new int[vpkt.Count];
            int n = 0;
            foreach (lndata l in vpkl)
            {
                // Lines with ln 0 or less, both ends on one point, or an end outside vpkt are not
                // counted.
                if (l.ln <= 0 || l.ls == l.le || l.ls < 0 || l.le < 0 || l.ls >= cnt.Length || l.le >= cnt.Length) continue;
                cnt[l.ls]++;
                cnt[l.le]++;
                n++;
            }
            // The boundary counts as closed only with at least three lines and an even count at
            // every point: a triangle gives 2 everywhere, while an open chain leaves its ends at
            // 1.
            bool ok = n >= 3;
            foreach (int c in cnt) if (c % 2 != 0) ok = false;
            PSetType2MenuItem.Enabled = PSetType3MenuItem.Enabled = ok;
            // A closed boundary leaves the change menu as main_mnu set it; this never enables it.
            if (!ok) PChangeMenuItem.Enabled = false;
        }

        // 工区の選択（一覧の作り直しで「全体」だけの間は、表示工区を変えない）
        private void ComboKouku_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (venv.end_switch == 1 || ComboKouku.SelectedIndex < 0) return;
            Zoom_Clr();
            // Item 0 is the whole area, number 0; any other item's text is parsed as the work-area
            // number.
            int kno = ComboKouku.SelectedIndex == 0 ? 0 : StrToInt(ComboKouku.SelectedItem.ToString());
            // While the list holds only the whole-area item, the shown work area is kept.
            if (kno != vdsp.kno && ComboKouku.Items.Count > 1)
            {
                vdsp.kno = kno;
                venv.vdtch = 1;
            }
            if (vdsp.stsw != 0) undo_set();
            screen_disp();
        }

        // 運土グループの選択
        private void ComboUndo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the group already shown does nothing, so undo_set setting SelectedIndex
            // does not mark the data changed.
            if (ComboUndo.SelectedIndex < 0 || ComboUndo.SelectedIndex == vdsp.stgrp) return;
            Zoom_Clr();
            vdsp.stgrp = ComboUndo.SelectedIndex;
            venv.vdtch = 1;
            screen_disp();
        }

        // 運土グループの選択肢: 表示工区の手動運土にあるグループと新しいグループ１つ
        private void undo_set()
        {
            int n = vdsp.stgrp;
            // n is the highest group that manual transports in the shown area use, or the current
            // group if that is higher.
            foreach (stdata s in vst) if (s.k == vdsp.kno && s.g > n) n = s.g;
            ComboUndo.Items.Clear();
            // Items run from 1 to n + 2, the last one a new empty group; group 0 current with
            // groups 0 and 2 in use gives items 1 to 4.
            for (int i = 0; i <= n + 1; i++) ComboUndo.Items.Add((i + 1).ToString());
            ComboUndo.SelectedIndex = vdsp.stgrp;
        }

        // 拡大縮小後に Dsp_Mdata が扱わないモードの選択表示を戻す
        private void Dsp_Mdata2()
        {
            double x, y;
            switch (venv.vpic_sw)
            {
                case 0:         // 格子点
                    if (il_x < 0) break;
                    ms_to_xy(il_x, il_y, out x, out y);
                    kpnt_disp_g(x, y, dClr.Sel_Color, 1);
                    break;
                case 70:        // メッシュ土量
                    // Volumes at or below 0.0000001 are not marked.
                    if (dvc > 0.0000001) kpnt_disp_g(dxc, dyc, dClr.Sel_Color, 0);
                    if (dvb > 0.0000001) kpnt_disp_g(dxb, dyb, dClr.Sel_Color, 0);
                    break;
                case 75:        // ブロック土量
                    // Needs the block popup visible and a valid index into vbv.
                    if (popf == null || !popf.Visible || popf.vreturn < 0 || popf.vreturn >= vbv.Count) break;
                    if (dvc > 0.0000001) doryo_disp(vbv[popf.vreturn].no, dxc, dyc, 0);
                    if (dvb > 0.0000001) doryo_disp(vbv[popf.vreturn].no, dxb, dyb, 0);
                    break;
                case 90:        // 手動運土の入力中
                    if (venv.vhensyu != 0 || img_st != 10) break;
                    stdata wst = vst[venv.vreturn];
                    sst_disp_g(0);
                    // With no detour points yet, the rubber line starts at the transport's start
                    // point; otherwise it starts at the last detour point, rounded to 4 places.
                    if (wst.ku.Count == 0)
                        line_disp_g(wst.xc, wst.yc, wl_x, wl_y, dClr.Sel_Color);
                    else
                        line_disp_g(marume(vukt[wst.ku[wst.ku.Count - 1]].px, 4), marume(vukt[wst.ku[wst.ku.Count - 1]].py, 4),
                            wl_x, wl_y, dClr.Sel_Color);
                    break;
            }
        }

        //-------------------------------------------------
        // 画面指定モードの開始（編集メニュー共通）
        // pic:venv.vpic_sw  hensyu:0 追加 1 訂正/移動 2 削除 3 確認  lbl:Lbl_Change
        //-------------------------------------------------
        private void mode_start(int pic, int hensyu, int lbl, string msg)
        {
            pictureBox1.Cursor = Cursors.Default;
            venv.vhensyu = hensyu;
            // Selection state is reset so the new mode starts with nothing picked.
            venv.vreturn = -1;
            img_st = 0;
            snapshot_flag = 1;
            Cursor = Cursors.WaitCursor;
            screen_disp();
            Cursor = Cursors.Default;
            Lbl_Change(lbl);
            MessageText(msg);
            venv.vpic_sw = pic;
            // The menus stay locked until main_mnu runs again.
            mdsp_mnu(1);
            // 点の追加中は座標入力ボタンを使える
            ButtonXY.Visible = hensyu == 0 && (pic == 50 || pic == 55 || pic == 60 || pic == 80);
        }

        //-------------------------------------------------
        // 計算
        //-------------------------------------------------

        // 計算の前: プロテクト認証
        private bool calc_key()
        {
            // A failed check restores the menus and cancels the calculation.
            if (Protect.check_key(2, Application.StartupPath) == false) { // プロテクト認証
                main_mnu();
                return false;
            }
            return true;
        }

        // 計算の後: 結果を表示
        private void calc_end(int dsp)
        {
            venv.vdtch = 1;
            MessageText("");
            main_mnu();
            // While numbers are shown, dsp 1 becomes view 7 and dsp 2 becomes view 8.
            mdsp_dat(vdsp.pnsw != 0 && (dsp == 1 || dsp == 2) ? dsp + 6 : dsp);     // 番号表示中の土量は 7, 8
            Cursor = Cursors.WaitCursor;
            screen_disp();
            Cursor = Cursors.Default;
        }

        // メッシュ土量計算
        private void CMeshV6MenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            Cursor = Cursors.WaitCursor;
            mvcal(0);
            calc_end(1);
        }

        // メッシュ土量計算(従来方式)
        private void CMeshVMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            Cursor = Cursors.WaitCursor;
            mvcal(1);
            calc_end(1);
        }

        // メッシュ内運土計算
        private void CMeshTMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            Cursor = Cursors.WaitCursor;
            mtcal();
            calc_end(3);
        }

        // ブロック土量計算
        private void CBlockVMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            // Block volumes also need kouku_chk to pass.
            if (kouku_chk() == false) return;
            Cursor = Cursors.WaitCursor;
            bvcal();
            calc_end(2);
        }

        // ブロック内運土計算
        private void CBlockTMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            Cursor = Cursors.WaitCursor;
            btcal();
            calc_end(4);
        }

        // 手動運土計算
        private void CTransSMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            Cursor = Cursors.WaitCursor;
            stcal();
            calc_end(5);
        }

        // 自動運土計算 (1):atcal_switch 1  (2):atcal_switch 2。ButtonXY で中止
        private void CTransAMenuItem_Click(object sender, EventArgs e)
        {
            if (!calc_key()) return;
            // A start while the worker is still running is ignored.
            if (backgroundWorker1.IsBusy) return;
            // Only CTransA1MenuItem selects variant 1; any other sender runs variant 2.
            atcal_switch = sender == CTransA1MenuItem ? 1 : 2;
            mdsp_mnu(1);
            // end_switch stays -1 until the completion handler sets it back to 0; meanwhile
            // ButtonXY is the stop button.
            venv.end_switch = -1;                           // 自動計算中
            pictureBox1.Enabled = false;
            ButtonXY.Text = "中止";
            ButtonXY.Visible = true;
            ProgressBar.Value = 0;
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; atcal gets the worker so it can report progress.
            e.Result = atcal((BackgroundWorker)sender);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The text comes from the shared atcal_msg, not from the event arguments.
            Message.Text = atcal_msg;
            ProgressBar.Value = e.ProgressPercentage;
            statusStrip1.Refresh();
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            atcal_switch = 0;
            venv.end_switch = 0;
            ButtonXY.Text = "座標入力";
            ProgressBar.Value = 0;
            if (e.Error != null) MsgBox(e.Error.Message);
            // An error from atcal is shown, and the results are then displayed as for any other
            // calculation, which also restores the menus.
            calc_end(6);
        }

        // 自動運土の交差チェック: 表示工区で交差する自動運土を選択色で表示
        private void TCrossMenuItem_Click(object sender, EventArgs e)
        {
            int n = 0, iz = venv.vreturn;
            if (vdsp.atsw != 1) mdsp_dat(6);
            screen_disp();
            Bitmap bmp = (Bitmap)pictureBox1.Image;
            Graphics g = Graphics.FromImage(bmp);
            // Each automatic transport in the shown area is tested against every other; break
            // counts it once, so one crossing pair counts as two.
            for (int i = 0; i < vat.Count; i++)
            {
                if (vat[i].k != vdsp.kno) continue;
                for (int j = 0; j < vat.Count; j++)
                {
                    if (j == i || vat[j].k != vdsp.kno || !ATCross(i, j)) continue;
                    // venv.vreturn points at i for aat_disp and gets its saved value back after
                    // the loop.
                    venv.vreturn = i;
                    aat_disp(g, 0);
                    n++;
                    break;
                }
            }
            g.Dispose();
            pictureBox1.Image = bmp;
            venv.vreturn = iz;
            MsgBox(n == 0 ? "交差する自動運土はありません。" : "交差する自動運土が" + n + "件あります。");
        }

        // メッシュ計算を行わない
        private void MeshSwitchMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles between 0 and 1.
            vdc.mvsw = vdc.mvsw == 0 ? 1 : 0;
            venv.vdtch = 1;
            main_mnu();
        }

        // ブロック計算を行わない
        private void BlockSwitchMenuItem_Click(object sender, EventArgs e)
        {
            vdc.bvsw = vdc.bvsw == 0 ? 1 : 0;
            venv.vdtch = 1;
            main_mnu();
        }

        // 従来方式で計算
        private void CalSwitchMenuItem_Click(object sender, EventArgs e)
        {
            venv.Cal3Switch = venv.Cal3Switch == 1 ? 0 : 1;
            venv.vdtch = 1;
            main_mnu();
        }

        //-------------------------------------------------
        // 運土
        //-------------------------------------------------

        // 障害点・障害線・迂回点を表示して開始
        private void syogai_start(int pic, int hensyu, string msg)
        {
            vdsp.sgline = 1;
            vdsp.ukpnt = 1;
            mode_start(pic, hensyu, 1, msg);
        }

        private void TSPAddMenuItem_Click(object sender, EventArgs e) { syogai_start(55, 0, "追加する障害点の位置を指定して下さい。"); }
        private void TSPMoveMenuItem_Click(object sender, EventArgs e) { syogai_start(55, 1, "移動する障害点を指定して下さい。"); }
        private void TSPDeleteMenuItem_Click(object sender, EventArgs e) { syogai_start(55, 2, "削除する障害点を指定して下さい。"); }
        private void TSLAddMenuItem_Click(object sender, EventArgs e) { syogai_start(56, 0, "障害線(始点)を指定して下さい。"); }
        private void TSDeleteMenuItem_Click(object sender, EventArgs e) { syogai_start(56, 1, "削除する障害線を指定して下さい。"); }
        private void TUPAddMenuItem_Click(object sender, EventArgs e) { syogai_start(60, 0, "追加する迂回点の位置を指定して下さい。"); }
        private void TUPMoveMenuItem_Click(object sender, EventArgs e) { syogai_start(60, 1, "移動する迂回点を指定して下さい。"); }
        private void TUPDeleteMenuItem_Click(object sender, EventArgs e) { syogai_start(60, 2, "削除する迂回点を指定して下さい。"); }

        // 運土グループ: 手動運土を表示し、グループを画面上部で選ぶ
        private void TSTGroupMenuItem_Click(object sender, EventArgs e)
        {
            if (K_Check() != 0) return;
            // Turns the manual transport view on before mode 5 is forced.
            DDTransSMenuItem_Click(sender, e);
            mdsp_dat(5);
            MsgBox("運土グループは画面上部のコンボボックスで指定してください");
        }

        // 手動運土・運土量記入: 工区を確かめ、表示を切り替えて開始
        private void undo_start(int dsp, int pic, int hensyu, string msg)
        {
            if (K_Check() != 0) return;
            // Switches to the manual or automatic view first if it is not already on.
            if (dsp == 5 && vdsp.stsw != 1) DDTransSMenuItem_Click(null, null);
            if (dsp == 6 && vdsp.atsw != 1) DDTransAMenuItem_Click(null, null);
            mode_start(pic, hensyu, 1, msg);
        }

        private void TSTAddMenuItem_Click(object sender, EventArgs e) { undo_start(5, 90, 0, "切土/搬入点を指定して下さい。"); }
        private void TSTCorrectMenuItem_Click(object sender, EventArgs e) { undo_start(5, 90, 1, "訂正する運土の切土/搬入点を指定して下さい。"); }
        private void TSTDel1MenuItem_Click(object sender, EventArgs e) { undo_start(5, 90, 2, "削除する運土の切土/搬入点を指定して下さい。"); }

        // 手動運土の一括削除（表示工区・表示グループ）
        private void TSTDel2MenuItem_Click(object sender, EventArgs e)
        {
            if (K_Check() != 0) return;
            if (!MsgBoxYN("表示中のグループの手動運土を全て削除します。よろしいですか？")) return;
            // The loop runs backwards, so deleting an entry does not shift the ones still to
            // visit.
            for (int i = vst.Count - 1; i >= 0; i--)
            {
                if (vst[i].k != vdsp.kno || vst[i].g != vdsp.stgrp) continue;
                syudo_del(i);
                del_st(i);
            }
            // Clears every automatic transport, in all areas.
            vat.Clear();
            venv.vdtch = 1;
            main_mnu();
            screen_disp();
        }

        private void TVLSAdd1MenuItem_Click(object sender, EventArgs e) { undo_start(6, 101, 0, "切土/搬入点を指定して下さい。"); }
        private void TVLSAdd2MenuItem_Click(object sender, EventArgs e) { undo_start(5, 102, 0, "切土/搬入点を指定して下さい。"); }
        // 削除は表示中の運土（手動運土の表示中は手動、その他は自動）
        private void TVLSDeleteMenuItem_Click(object sender, EventArgs e)
        {
            // The shown view chooses the mode: manual view uses 104 for manual transports,
            // anything else uses 103 for automatic ones.
            if (vdsp.stsw == 1) undo_start(5, 104, 2, "切土/搬入点を指定して下さい。");
            else undo_start(6, 103, 2, "切土/搬入点を指定して下さい。");
        }

        //-------------------------------------------------
        // 工区
        //-------------------------------------------------

        private void kouku_start(int pic, int hensyu, string msg)
        {
            vdsp.kkline = 1;
            mode_start(pic, hensyu, 1, msg);
        }

        private void KPointAddMenuItem_Click(object sender, EventArgs e) { kouku_start(50, 0, "追加する工区境界点の位置を指定して下さい。"); }
        private void KPointMoveMenuItem_Click(object sender, EventArgs e) { kouku_start(50, 1, "移動する工区境界点を指定して下さい。"); }
        private void KPointDelMenuItem_Click(object sender, EventArgs e) { kouku_start(50, 2, "削除する工区境界点を指定して下さい。"); }
        private void KLineAddMenuItem_Click(object sender, EventArgs e) { kouku_start(51, 0, "工区境界線(始点)を指定して下さい。"); }
        private void KLineDelMenuItem_Click(object sender, EventArgs e) { kouku_start(51, 1, "削除する工区境界線を指定して下さい。"); }
        private void KCenterAddMenuItem_Click(object sender, EventArgs e) { kouku_start(52, 0, "追加する工区の位置を指定して下さい。"); }
        private void KCenterDelMenuItem_Click(object sender, EventArgs e) { kouku_start(52, 1, "削除する工区を指定して下さい。"); }
        private void KCenterCheckMenuItem_Click(object sender, EventArgs e) { kouku_start(52, 2, "確認する工区を指定して下さい。"); }

        //-------------------------------------------------
        // 計画
        //-------------------------------------------------

        private void keikak_start(int pic, int hensyu, string msg)
        {
            vdsp.pkline = 1;
            mode_start(pic, hensyu, 1, msg);
        }

        private void PPointAddMenuItem_Click(object sender, EventArgs e) { keikak_start(80, 0, "追加する計画境界点の位置を指定して下さい。"); }
        private void PPointMoveMenuItem_Click(object sender, EventArgs e) { keikak_start(80, 1, "移動する計画境界点を指定して下さい。"); }
        private void PPointDelMenuItem_Click(object sender, EventArgs e) { keikak_start(80, 2, "削除する計画境界点を指定して下さい。"); }
        private void PLineAddMenuItem_Click(object sender, EventArgs e) { keikak_start(81, 0, "計画境界線(始点)を指定して下さい。"); }
        private void PLineDelMenuItem_Click(object sender, EventArgs e) { keikak_start(81, 1, "削除する計画境界線を指定して下さい。"); }

        // 計画高設定・変更: 格子点を表示して開始（方法1は格子番号、その他は計画境界内の座標で指定）
        private void keikakh_start(int pic, string msg)
        {
            // Grid lines and the grid point view are turned on only if grid points are not already
            // shown.
            if (vdsp.khsw != 1)
            {
                vdsp.ksline = 1;
                mdsp_dat(0);
            }
            vdsp.pkline = 1;
            // Mode 96 picks grid points, so it shows I/J; the other methods show X/Y.
            mode_start(pic, 0, pic == 96 ? 0 : 1, msg);
        }

        private void PSetType1MenuItem_Click(object sender, EventArgs e) { keikakh_start(96, "計画高を設定する格子点を指定して下さい。"); }
        private void PSetType2MenuItem_Click(object sender, EventArgs e) { keikakh_start(97, "計画高を設定する計画境界内を指定して下さい。"); }
        private void PSetType3MenuItem_Click(object sender, EventArgs e) { keikakh_start(98, "計画高を設定する計画境界内を指定して下さい。"); }
        private void PChgAbsoluteMenuItem_Click(object sender, EventArgs e) { keikakh_start(87, "計画高を変更する計画境界内を指定して下さい。"); }
        private void PChgRelativeMenuItem_Click(object sender, EventArgs e) { keikakh_start(88, "計画高を変更する計画境界内を指定して下さい。"); }
    }
}
