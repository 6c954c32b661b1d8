/*
 * Handles mouse clicks for interactive editing of three point lists (vukt, vkkt, vpkt) and the
 * line list vkkl on the main form's drawing. Each handler reads the current world position from
 * the IX_Value and JY_Value label text. It then branches on the edit mode in venv.vhensyu and on
 * the step counter img_st, which the caller owns and passes by ref so the next click resumes at
 * the right step (0, 10 or 20). The left button places, picks or tentatively moves. The right
 * button confirms, cancels, or at step 0 ends the mode by setting venv.vpic_sw to -1, calling
 * Lbl_Change(2) and snapshot_dispose(). Entries are never removed from a list: a deleted point
 * gets pn = -1 and a deleted line gets ln = -1, so indexes stay stable, and these indexes are what
 * line endpoints store.
 */
using System;
using Microsoft.Win32;

namespace VOL4_Win {
    //メインフォーム・クラスの定義
    public partial class MainForm : System.Windows.Forms.Form {

        //迂回点入力処理
        private void ukaip_mos(System.Windows.Forms.MouseButtons Button, ref int img_st)
        {
            // Edits the vukt list. In add mode a left click at step 0 creates or reuses a slot and
            // goes to step 10, and further left clicks reposition it. A right click then asks for
            // confirmation, rejects the position if another vukt point lies within GOSA, and
            // returns to step 0. In modify mode step 0 picks a point, and left clicks from step 10
            // on move it tentatively (step 20 after the first move). A right click at step 20
            // commits the move or restores wd_x and wd_y. In delete mode a single left click picks
            // a point and, after a Yes, soft-deletes it.
            int nw_no, i;
            double x, y;
            if (Button == System.Windows.Forms.MouseButtons.Left) { //マウス左ボタン
                try
                {
                    // Parentheses are stripped from the label text before parsing. If either text
                    // fails to parse, the whole click is ignored and img_st, venv and the lists
                    // stay unchanged.
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
                }
                catch
                {
                    return;
                }
                // venv.vhensyu picks the mode for this handler: 0 adds, 1 picks and moves, and any
                // other value deletes.
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //新規点位置指定
                        // A negative venv.vreturn means no slot is pending, so a new entry is
                        // appended with pn = Count + 1. For example, with 5 entries the new one
                        // has index 5 and pn 6, which keeps pn equal to index + 1.
                        if (venv.vreturn < 0) { //新規の場合、点番号枠追加
                            vukt.Add(new ptdata(vukt.Count + 1, x, y));
                            venv.vreturn = vukt.Count - 1; //最後位置
                        }
                        else { //カーソルが置かれた座標点が表示されていて再選択の場合
                            // Otherwise the slot at venv.vreturn is revived with pn = index + 1
                            // and the clicked position. One such slot is the one a rejected add at
                            // step 10 leaves with pn = -1 while venv.vreturn still points to it.
                            vukt[venv.vreturn].pn = venv.vreturn + 1;
                            vukt[venv.vreturn].px = x;
                            vukt[venv.vreturn].py = y;
                        }
                        // The pending point is drawn in the selection color. Its number is drawn
                        // as well only when vdsp.pnsw is 1, the same rule used for every highlight
                        // below.
                        kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 2);
                        }
                        MessageText("追加する迂回点の位置を指定して下さい。(右:決定)");
                        ButtonXY.Visible = false;
                        // Step 10 means a point is pending. The XY button stays hidden until a
                        // right click confirms or rejects it.
                        img_st = 10;
                    }
                    else if (img_st == 10) { //新規点仮位置指定
                        // Each further left click only moves the pending point. screen_disp runs
                        // before the highlight, so the highlight is drawn over the freshly
                        // displayed screen.
                        vukt[venv.vreturn].px = x;
                        vukt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 2);
                        }
                    }
                }
                else if (venv.vhensyu == 1) { //修正・移動

                    if (img_st == 0) { //指定点置位置指定
                        // The nearest point is searched with the wide tolerance 9999.9. A result
                        // of -1 leaves img_st at 0, so the click has no effect.
                        nw_no = selu_pnt(x, y, 9999.9);
                        if (nw_no != -1) { //点の近くの位置だったら
                            venv.vreturn = nw_no; //点配列番号
                            // The original position is kept in the form fields wd_x and wd_y, so a
                            // rejected or colliding move at step 20 can put the point back.
                            wd_x = vukt[venv.vreturn].px; //元座標値退避
                            wd_y = vukt[venv.vreturn].py; //(移動用)
                            kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                    dClr.Sel_Color, 2);
                            }
                            MessageText("指定迂回点の移動先を指定して下さい。");
                            ButtonXY.Visible = true;
                            // Here step 10 means a point is picked but not yet moved. The XY
                            // button is shown while in this state.
                            img_st = 10;
                        }
                    }
                    else if (img_st >= 10) { //指定点仮移動位置
                        // Any left click from step 10 on writes the new position into the list
                        // immediately. Only the right-click confirmation at step 20 decides
                        // whether it stays.
                        vukt[venv.vreturn].px = x;
                        vukt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 2);
                        }
                        // Only the first move, coming from step 10, changes the prompt and hides
                        // the XY button. Later moves at step 20 only redraw.
                        if (img_st == 10)
                        {
                            MessageText("指定迂回点の移動先を指定して下さい。(右:決定)");
                            ButtonXY.Visible = false;
                        }
                        img_st = 20;
                    }
                }
                else { //配置取消
                    // Deletion needs one left click near a point. The point is highlighted before
                    // the Yes/No question, so the user sees which point is meant.
                    nw_no = selu_pnt(x, y, 9999.9);
                    if (nw_no != -1) { //点の近くの位置だったら仮取消
                        venv.vreturn = nw_no;
                        kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 2);
                        }
                        if (MsgBoxYN("指定迂回点を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            // The entry stays in vukt, marked with pn = -1, so the indexes of
                            // later points do not shift.
                            vukt[venv.vreturn].pn = -1;
                            screen_disp(); //画面表示
                        }
                        else { //取消しない場合、元の色で再表示
                            // On No, the highlight is drawn over in the normal vukt color without
                            // a full screen redraw.
                            kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Uki_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                    dClr.Uki_Color, 2);
                            }
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right) { //マウス右ボタン
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //新規点位置指定処理中

                        // At step 0 the right button leaves add mode: venv.vpic_sw becomes -1, the
                        // label is switched with Lbl_Change(2) and snapshot_dispose() is called.
                        // img_st stays 0.
                        venv.vpic_sw = -1;
                        ButtonXY.Visible = false;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10) { //新規点仮位置指定処理中
                        // The question is asked first, but the slot is kept only if the answer is
                        // Yes and no other vukt point sits at the rounded position.
                        bool black = MsgBoxYN("迂回点を追加します。よろしいですか？");
                        vukt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        // i serves as a collision test: any non-negative index means another point
                        // lies within GOSA of the pending point's rounded position. pn is restored
                        // to index + 1 right after the search.
                        i = selu_pnt(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                            GOSA);
                        vukt[venv.vreturn].pn = venv.vreturn + 1;
                        // Example: Yes with i = -1 commits the point. No, or i = 3, takes the else
                        // branch, which sets pn = -1 so the appended slot remains in the list as
                        // deleted.
                        if (black && i < 0)
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Uki_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4),
                                    marume(vukt[venv.vreturn].py, 4), dClr.Uki_Color, 2);
                            }
                            // The value ukaip_chk returns becomes the next venv.vreturn. It
                            // therefore decides whether the next step-0 click appends a slot
                            // (negative) or reuses one.
                            venv.vreturn = ukaip_chk(); //自動仮位置指定、再リスト更新
                            ButtonXY.Visible = true;
                        }
                        else
                        {
                            ButtonXY.Visible = true;
                            vukt[venv.vreturn].pn = -1; //枠追加分削除
                            screen_disp(); //画面表示
                        }
                        // Both outcomes return to step 0 and keep add mode active for the next
                        // point.
                        img_st = 0;
                        MessageText("追加する迂回点の位置を指定して下さい。");
                    }
                }
                else if (venv.vhensyu == 1) { //修正・移動

                    if (img_st == 0)
                    { //指定点位置指定処理中

                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10) { //指定点仮位置指定処理中(修正)
                        // At step 10 the point has not moved yet, so cancelling only resets pn and
                        // redraws it in the normal color. wd_x and wd_y are not needed here.
                        vukt[venv.vreturn].pn = venv.vreturn + 1;
                        kpnt_disp_g(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                            dClr.Uki_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                                dClr.Uki_Color, 2);
                        }
                        img_st = 0;
                        MessageText("移動する迂回点を指定して下さい。");
                        ButtonXY.Visible = false;
                    }
                    else { //指定点仮位置指定処理中(移動)

                        // This branch is reached at step 20, after at least one tentative move.
                        bool black = MsgBoxYN("迂回点を移動します。よろしいですか？"); //処理確認のみちゃんと

                        vukt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        // As in add mode, pn is cleared only around the search, so j, here i,
                        // reports another point within GOSA of the new rounded position.
                        i = selu_pnt(marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4),
                            GOSA);
                        vukt[venv.vreturn].pn = venv.vreturn + 1;
                        // The move is kept only with Yes and no collision. Example: moving point
                        // index 4 onto the position of index 1 gives i = 1, so the coordinates are
                        // restored from wd_x and wd_y.
                        if (black && i == -1) {
                            venv.vdtch = 1; //データ変更済の認識
                        }
                        else
                        {
                            screen_disp(); //画面表示
                            vukt[venv.vreturn].px = wd_x; //座標値を元に戻す
                            vukt[venv.vreturn].py = wd_y;
                        }
                        // pn is set and screen_disp runs after the coordinates are final, so the
                        // display shows either the kept position or the restored one.
                        vukt[venv.vreturn].pn = venv.vreturn + 1;
                        screen_disp(); //画面表示
                        img_st = 0;
                        MessageText("移動する迂回点を指定して下さい。");
                    }
                }
                else { //配置取消処理中

                    // In delete mode a right click at any step leaves the mode, the same way step
                    // 0 does in the other modes.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }
            }
        }

        //工区境界点入力処理
        private void kyokaip_mos(System.Windows.Forms.MouseButtons Button, ref int img_st)
        {
            // Edits the vkkt list with the same click sequence and step values as the vukt
            // handler, using selk_pnt, kyokaip_chk and the KKi color. The difference is in delete
            // mode. After a confirmed point delete, every active vkkl line whose ls or le equals
            // that point's index is also marked with ln = -1.
            int nw_no, i, j;
            double x, y;
            if (Button == System.Windows.Forms.MouseButtons.Left) { //マウス左ボタン
                try
                {
                    // Parsing works as in the vukt handler, and a failed parse ignores the click.
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
                }
                catch
                {
                    return;
                }
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //新規点位置指定
                        if (venv.vreturn < 0) { //新規の場合、点番号枠追加
                            // New vkkt entries get pn = Count + 1 so that pn stays index + 1. This
                            // matters because vkkl lines refer to points by index.
                            vkkt.Add(new ptdata(vkkt.Count + 1, x, y));
                            venv.vreturn = vkkt.Count - 1; //最後位置
                        }
                        else { //カーソルが置かれた座標点が表示されていて再選択の場合
                            // The pending slot is reused with its numbering reset to index + 1 and
                            // the clicked position.
                            vkkt[venv.vreturn].pn = venv.vreturn + 1;
                            vkkt[venv.vreturn].px = x;
                            vkkt[venv.vreturn].py = y;
                        }
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                            dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 3);
                        }
                        MessageText("追加する工区境界点の位置を指定して下さい。(右:決定)");
                        ButtonXY.Visible = false;
                        // From here left clicks reposition the pending point until a right click
                        // decides.
                        img_st = 10;
                    }
                    else if (img_st == 10) { //新規点仮位置指定
                        vkkt[venv.vreturn].px = x;
                        vkkt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 3);
                        }
                    }
                }
                else if (venv.vhensyu == 1) { //修正・移動

                    if (img_st == 0) { //指定点置位置指定
                        // The nearest vkkt point is picked with tolerance 9999.9. A result of -1
                        // keeps step 0.
                        nw_no = selk_pnt(x, y, 9999.9);
                        if (nw_no != -1) { //点の近くの位置だったら
                            venv.vreturn = nw_no; //点配列番号
                            // Kept so that a declined or colliding move at step 20 can put the
                            // point back.
                            wd_x = vkkt[venv.vreturn].px; //元座標値退避
                            wd_y = vkkt[venv.vreturn].py; //(移動用)
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                    dClr.Sel_Color, 3);
                            }
                            MessageText("指定工区境界点の移動先を指定して下さい。");
                            ButtonXY.Visible = true;
                            img_st = 10;
                        }
                    }
                    else if (img_st >= 10) { //指定点仮移動位置
                        vkkt[venv.vreturn].px = x;
                        vkkt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 3);
                        }
                        // The prompt and XY button change only on the first move from step 10.
                        if (img_st == 10)
                        {
                            MessageText("指定工区境界点の移動先を指定して下さい。(右:決定)");
                            ButtonXY.Visible = false;
                        }
                        // After the first tentative move the state is 20, which the right-button
                        // else branch treats as a move waiting for confirmation.
                        img_st = 20;
                    }
                }
                else { //配置取消
                    // A single left click picks the point to delete, and it is highlighted before
                    // the question is asked.
                    nw_no = selk_pnt(x, y, 9999.9);
                    if (nw_no != -1) { //点の近くの位置だったら仮取消
                        venv.vreturn = nw_no;
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 3);
                        }
                        if (MsgBoxYN("指定工区境界点を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            // Only pn changes here. Lines that use this point are handled by the
                            // loop below.
                            vkkt[venv.vreturn].pn = -1; //境界点削除
                            screen_disp(); //画面表示
                            // Each active line (ln > 0) with the deleted index as its start or end
                            // is marked ln = -1. Example: deleting index 4 drops lines (2,4) and
                            // (4,9) but keeps (2,9). screen_disp runs once for each dropped line.
                            for (i = 0; i < vkkl.Count; i++)
                            { //点に関連する線削除
                                if (vkkl[i].ln > 0) {
                                    if (vkkl[i].ls == venv.vreturn || vkkl[i].le == venv.vreturn)
                                    {
                                        vkkl[i].ln = -1;
                                        screen_disp(); //画面表示
                                    }
                                }
                            }
                        }
                        else { //取消しない場合、元の色で再表示
                            // On No, the point and optionally its number are redrawn in the normal
                            // KKi color.
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 0);
                            if (vdsp.pnsw == 1) {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 3);
                            }
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right) { //マウス右ボタン
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //新規点位置指定処理中

                        // At step 0 the right button ends add mode and hides the XY button.
                        venv.vpic_sw = -1;
                        ButtonXY.Visible = false;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10) { //新規点仮位置指定処理中
                        // Same confirmation rules as for vukt: the point is kept only with Yes and
                        // no other vkkt point within GOSA.
                        bool black = MsgBoxYN("工区境界点を追加します。よろしいですか？");
                        vkkt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        j = selk_pnt(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                            GOSA);
                        vkkt[venv.vreturn].pn = venv.vreturn + 1;
                        // A rejected add keeps the slot in vkkt with pn = -1, and venv.vreturn
                        // still points to it, so the next step-0 click reuses that slot.
                        if (black && j < 0)
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 3);
                            }
                            // kyokaip_chk's result becomes the next venv.vreturn.
                            venv.vreturn = kyokaip_chk(); //自動仮位置指定、再リスト更新
                            ButtonXY.Visible = true;
                        }
                        else
                        {
                            ButtonXY.Visible = true;
                            vkkt[venv.vreturn].pn = -1; //枠追加分削除
                            screen_disp(); //画面表示
                        }
                        img_st = 0;
                        MessageText("追加する工区境界点の位置を指定して下さい。");
                    }
                }
                else if (venv.vhensyu == 1) { //修正・移動

                    if (img_st == 0)
                    { //指定点位置指定処理中

                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10) { //指定点仮位置指定処理中(修正)
                        // Cancelling at step 10 needs no coordinate restore because no move has
                        // happened yet.
                        vkkt[venv.vreturn].pn = venv.vreturn + 1;
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                            dClr.KKi_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.KKi_Color, 3);
                        }
                        img_st = 0;
                        MessageText("移動する工区境界点を指定して下さい。");
                        ButtonXY.Visible = false;
                    }
                    else { //指定点仮位置指定処理中(移動)

                        bool black = MsgBoxYN("工区境界点を移動します。よろしいですか？"); //処理確認のみちゃんと

                        // j >= 0 from this search means another vkkt point is within GOSA of the
                        // moved point's new rounded position.
                        vkkt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        j = selk_pnt(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                            GOSA);
                        vkkt[venv.vreturn].pn = venv.vreturn + 1;
                        // With No or a collision the else branch restores the saved wd_x and wd_y,
                        // so vkkl lines keep their old endpoint position.
                        if (black && j == -1) {
                            venv.vdtch = 1; //データ変更済の認識
                        }
                        else
                        {
                            screen_disp(); //画面表示
                            vkkt[venv.vreturn].px = wd_x; //座標値を元に戻す
                            vkkt[venv.vreturn].py = wd_y;
                        }
                        vkkt[venv.vreturn].pn = venv.vreturn + 1;
                        screen_disp(); //画面表示
                        img_st = 0;
                        MessageText("移動する工区境界点を指定して下さい。");
                    }
                }
                else { //配置取消処理中

                    // In delete mode the right button always ends the mode.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }
            }
        }

        //工区境界線入力処理
        private void kyokail_mos(System.Windows.Forms.MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)
        {
            // Builds and deletes vkkl lines between vkkt points. In add mode a left click near a
            // point at step 0 makes it the start and moves to step 10. Each later left click near
            // a different point stores a line with its endpoints ordered by index, then makes that
            // point the new start, so lines can be chained click after click. X and Y go through
            // mouse_xy, and the result is returned in wl_x and wl_y by ref. Any nonzero
            // venv.vhensyu deletes a line picked with selk_sen.
            int nw_no, nw_no1, i, p1, p2;
            double x, y;
            if (Button == System.Windows.Forms.MouseButtons.Left)
            { //マウス左ボタン
                try
                {
                    // A failed parse of either label ignores the click.
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
                }
                catch
                {
                    return;
                }
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //始点指定
                        // The start must be near a vkkt point. A result of -1 leaves step 0.
                        nw_no = selk_pnt(x, y, 9999.9);
                        if (nw_no != -1)
                        { //境界点の近くの位置だったら
                            venv.vreturn = nw_no;
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 0);
                            if (vdsp.pnsw == 1) {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 3);
                            }
                            // x and y are recomputed from the X and Y arguments through mouse_xy,
                            // replacing the label values. They are kept in wl_x and wl_y, and a
                            // line from the start point to that position is drawn in the selection
                            // color.
                            mouse_xy(X, Y, out x, out y, 0);
                            wl_x = x; wl_y = y;
                            line_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                wl_x, wl_y, dClr.Sel_Color);
                            img_st = 10;
                            MessageText("工区境界線(終点)を指定して下さい。");
                        }
                    }
                    else if (img_st == 10) { //始点指定後、終点指定
                        nw_no = selk_pnt(x, y, 9999.9);
                        // A click that picks the start point itself is ignored, so this path never
                        // joins a point to itself.
                        if (nw_no != -1 && nw_no != venv.vreturn)
                        { //境界点の近くの位置だったら
                            screen_disp(); //画面表示
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.KKi_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 3);
                            }
                            mouse_xy(X, Y, out x, out y, 0);
                            wl_x = x; wl_y = y;
                            line_disp_g(marume(vkkt[nw_no].px, 4), marume(vkkt[nw_no].py, 4), wl_x, wl_y,
                                dClr.Sel_Color);
                            // Endpoints are stored with the smaller index first, so picking 7 then
                            // 3 gives (3,7), the same as picking 3 then 7. The duplicate check
                            // below therefore needs only one comparison.
                            p1 = Math.Min(venv.vreturn, nw_no); //始点は配列若い番号
                            p2 = Math.Max(venv.vreturn, nw_no);
                            // 9999 is a sentinel for no free slot found yet. The loop leaves it,
                            // replaces it with the first free index, or sets -1 on a duplicate.
                            nw_no1 = 9999;
                            for (i = 0; i < vkkl.Count; i++) //削除線含め同じ境界線か検索
                            {
                                // A slot counts as free if it is deleted (ln <= 0) or has equal
                                // endpoints. Only the first free slot is remembered, and the loop
                                // keeps scanning active lines for a duplicate.
                                if (vkkl[i].ln <= 0 || vkkl[i].ls == vkkl[i].le)
                                {
                                    if (nw_no1 == 9999) { //削除線発見
                                        nw_no1 = i;
                                    }
                                }
                                else
                                {
                                    // A duplicate ends the search with -1, so nothing is added or
                                    // reused and venv.vdtch is not touched.
                                    if (vkkl[i].ls == p1 && vkkl[i].le == p2) { //既に登録されていたら
                                        nw_no1 = -1; break;
                                    }
                                }
                            }
                            // With no free slot and no duplicate, a new lndata is appended with ln
                            // = Count + 1, which equals its index + 1.
                            if (nw_no1 == 9999) { //削除線発見されなかったら
                                venv.vdtch = 1; //データ変更済の認識
                                vkkl.Add(new lndata(vkkl.Count + 1, p1, p2)); //線要素追加
                                line_disp_g(marume(vkkt[p1].px, 4), marume(vkkt[p1].py, 4),
                                    marume(vkkt[p2].px, 4), marume(vkkt[p2].py, 4), dClr.KKi_Color);
                            }
                            else if (nw_no1 >= 0) { //削除線発見、かつ同じ線なかったら
                                venv.vdtch = 1; //データ変更済の認識
                                vkkl[nw_no1].ln = nw_no1 + 1;
                                vkkl[nw_no1].ls = p1;
                                vkkl[nw_no1].le = p2;
                                line_disp_g(marume(vkkt[p1].px, 4), marume(vkkt[p1].py, 4),
                                    marume(vkkt[p2].px, 4), marume(vkkt[p2].py, 4), dClr.KKi_Color);
                            }
                            // The end point becomes the new start and img_st stays 10, so the next
                            // click continues the chain from here, even when the line was a
                            // duplicate.
                            venv.vreturn = nw_no;
                            kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 0);
                            if (vdsp.pnsw == 1) {
                                pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 3);
                            }
                        }
                    }
                }
                else { //修正・移動
                    // The nearest line is picked with tolerance 9999.9, and -1 ignores the click.
                    nw_no = selk_sen(x, y, 9999.9);
                    if (nw_no != -1) {
                        venv.vreturn = nw_no;
                        // ls and le are indexes into vkkt, so the highlighted line is drawn
                        // between those two points.
                        line_disp_g(marume(vkkt[vkkl[venv.vreturn].ls].px, 4), marume(vkkt[vkkl[venv.vreturn].ls].py, 4),
                            marume(vkkt[vkkl[venv.vreturn].le].px, 4), marume(vkkt[vkkl[venv.vreturn].le].py, 4), dClr.Sel_Color);
                        if (MsgBoxYN("指定工区境界線を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            // The line is kept in vkkl with ln = -1, which the add path above
                            // treats as a free slot for reuse.
                            vkkl[venv.vreturn].ln = -1;
                            screen_disp(); //画面表示
                        }
                        else { //取消しない場合、元の色で再表示
                            line_disp_g(marume(vkkt[vkkl[venv.vreturn].ls].px, 4), marume(vkkt[vkkl[venv.vreturn].ls].py, 4),
                                marume(vkkt[vkkl[venv.vreturn].le].px, 4), marume(vkkt[vkkl[venv.vreturn].le].py, 4), dClr.KKi_Color);
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right)
            { //マウス右ボタン
                if (venv.vhensyu == 0) { //新規追加

                    if (img_st == 0) { //始点指定処理中

                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10) { //始点指定後、終点指定処理中

                        // At step 10 a right click drops the pending start. The screen is redrawn,
                        // the start point returns to the normal color, and the handler goes back
                        // to step 0 without changing vkkl.
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4),
                                dClr.KKi_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                marume(vkkt[venv.vreturn].py, 4), dClr.KKi_Color, 3);
                        }
                        img_st = 0;
                        MessageText("工区境界線(始点)を指定して下さい。");
                    }
                }
                else { //修正・移動

                    // Outside add mode the right button always ends the mode.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }
            }
        }

        //計画境界点入力処理
        private void keikakp_mos(System.Windows.Forms.MouseButtons Button, ref int img_st)
        {
            // Edits the vpkt list with the same click sequence and step values as the other point
            // handlers, using selp_pnt, keikakp_chk and the PKi color. As in the vkkt handler, a
            // confirmed delete also marks every active vpkl line that uses the deleted index with
            // ln = -1.
            int nw_no, i, j;
            double x, y;
            if (Button == System.Windows.Forms.MouseButtons.Left) { //マウス左ボタン
                try{
                    // A failed parse of either label ignores the click.
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
                }
                catch{
                    return;
                }
                if (venv.vhensyu == 0){ //新規追加

                    if (img_st == 0)
                    { //新規点位置指定

                        if (venv.vreturn < 0)
                        { //新規の場合、点番号枠追加
                            // The new entry gets pn = Count + 1, which keeps pn equal to index +
                            // 1.
                            vpkt.Add(new ptdata(vpkt.Count + 1, x, y));
                            venv.vreturn = vpkt.Count - 1; //最後位置
                        }
                        else
                        { //カーソルが置かれた座標点が表示されていて再選択の場合
                            // The pending slot at venv.vreturn is revived with pn = index + 1 and
                            // the clicked position.
                            vpkt[venv.vreturn].pn = venv.vreturn + 1;
                            vpkt[venv.vreturn].px = x;
                            vpkt[venv.vreturn].py = y;
                        }
                        kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                            dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 4);
                        }
                        MessageText("追加する計画境界点の位置を指定して下さい。(右:決定)");
                        ButtonXY.Visible = false;
                        // Step 10: the point is pending, and the XY button is hidden until a right
                        // click decides.
                        img_st = 10;
                    }
                    else if (img_st == 10)
                    { //新規点仮位置指定

                        // Further left clicks reposition only the pending point.
                        vpkt[venv.vreturn].px = x;
                        vpkt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 4);
                        }
                    }
                }
                else if (venv.vhensyu == 1)
                { //修正・移動

                    if (img_st == 0)
                    { //指定点置位置指定

                        // The nearest vpkt point is picked with tolerance 9999.9. A result of -1
                        // keeps step 0.
                        nw_no = selp_pnt(x, y, 9999.9);
                        if (nw_no != -1)
                        { //点の近くの位置だったら
                            venv.vreturn = nw_no; //点配列番号
                            // Saved so that a declined or colliding move can be undone at step 20.
                            wd_x = vpkt[venv.vreturn].px; //元座標値退避
                            wd_y = vpkt[venv.vreturn].py; //(移動用)
                            kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                    dClr.Sel_Color, 4);
                            }
                            MessageText("指定計画境界点の移動先を指定して下さい。");
                            ButtonXY.Visible = true;
                            img_st = 10;
                        }
                    }
                    else if (img_st >= 10)
                    { //指定点仮移動位置

                        // The list entry moves immediately, and the decision waits for the right
                        // click at step 20.
                        vpkt[venv.vreturn].px = x;
                        vpkt[venv.vreturn].py = y;
                        screen_disp(); //画面表示
                        kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 4);
                        }
                        // Only the first move changes the prompt and hides the XY button.
                        if (img_st == 10)
                        {
                            MessageText("指定計画境界点の移動先を指定して下さい。(右:決定)");
                            ButtonXY.Visible = false;
                        }
                        img_st = 20;
                    }
                }
                else
                { //配置取消

                    // One left click picks the point to delete, and it is highlighted before the
                    // question.
                    nw_no = selp_pnt(x, y, 9999.9);
                    if (nw_no != -1)
                    { //点の近くの位置だったら仮取消
                        venv.vreturn = nw_no;
                        kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.Sel_Color, 4);
                        }
                        if (MsgBoxYN("指定計画境界点を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            // The entry is kept with pn = -1, so the indexes stored in vpkl stay
                            // valid for the other points.
                            vpkt[venv.vreturn].pn = -1; //境界点削除
                            screen_disp(); //画面表示
                            // Each active vpkl line that starts or ends at the deleted index is
                            // marked ln = -1, with a redraw for each one.
                            for (i = 0; i < vpkl.Count; i++)
                            { //点に関連する線削除
                                if (vpkl[i].ln > 0)
                                {
                                    if (vpkl[i].ls == venv.vreturn || vpkl[i].le == venv.vreturn)
                                    {
                                        vpkl[i].ln = -1;
                                        screen_disp(); //画面表示
                                    }
                                }
                            }
                        }
                        else { //取消しない場合、元の色で再表示
                            // On No, the point is redrawn in the normal PKi color.
                            kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.PKi_Color, 0);
                            if (vdsp.pnsw == 1) {
                                pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                    dClr.PKi_Color, 4);
                            }
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right)
            { //マウス右ボタン
                if (venv.vhensyu == 0)
                { //新規追加

                    if (img_st == 0)
                    { //新規点位置指定処理中

                        // At step 0 the right button ends add mode and hides the XY button.
                        venv.vpic_sw = -1;
                        ButtonXY.Visible = false;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10)
                    { //新規点仮位置指定処理中
                        bool black = MsgBoxYN("計画境界点を追加します。よろしいですか？");
                        // pn is cleared during the search, so a non-negative j means another vpkt
                        // point within GOSA of the rounded position.
                        vpkt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        j = selp_pnt(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                            GOSA);
                        vpkt[venv.vreturn].pn = venv.vreturn + 1;
                        // The point is kept only with Yes and no collision. Otherwise its slot
                        // stays with pn = -1 for reuse.
                        if (black && j < 0)
                        {
                            venv.vdtch = 1; //データ変更済の認識
                            kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.PKi_Color, 0);
                            if (vdsp.pnsw == 1)
                            {
                                pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                    dClr.PKi_Color, 4);
                            }
                            // keikakp_chk's result becomes the next venv.vreturn.
                            venv.vreturn = keikakp_chk(); //自動仮位置指定、再リスト更新
                            ButtonXY.Visible = true;
                        }
                        else
                        {
                            ButtonXY.Visible = true;
                            vpkt[venv.vreturn].pn = -1; //枠追加分削除
                            screen_disp(); //画面表示
                        }
                        img_st = 0;
                        MessageText("追加する計画境界点の位置を指定して下さい。");
                    }
                }
                else if (venv.vhensyu == 1)
                { //修正・移動

                    if (img_st == 0)
                    { //指定点位置指定処理中

                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10)
                    { //指定点仮位置指定処理中(修正)

                        // Cancelling at step 10 only restores pn and the normal color, since
                        // nothing has moved yet.
                        vpkt[venv.vreturn].pn = venv.vreturn + 1;
                        kpnt_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.PKi_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp_g(vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                                dClr.PKi_Color, 4);
                        }
                        img_st = 0;
                        MessageText("移動する計画境界点を指定して下さい。");
                        ButtonXY.Visible = false;
                    }
                    else
                    { //指定点仮位置指定処理中(移動)
                        bool black = MsgBoxYN("計画境界点を移動します。よろしいですか？"); //処理確認のみちゃんと
                        // j reports a collision with another vpkt point at the moved position.
                        vpkt[venv.vreturn].pn = -1; //同じ座標点は抽出対象からずらすため
                        j = selp_pnt(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4),
                            GOSA);
                        vpkt[venv.vreturn].pn = venv.vreturn + 1;
                        // With No or a collision the else branch puts back wd_x and wd_y, and the
                        // final redraw shows the kept or restored position.
                        if (black && j == -1) {
                            venv.vdtch = 1; //データ変更済の認識
                        }
                        else
                        {
                            screen_disp(); //画面表示
                            vpkt[venv.vreturn].px = wd_x; //座標値を元に戻す
                            vpkt[venv.vreturn].py = wd_y;
                        }
                        vpkt[venv.vreturn].pn = venv.vreturn + 1;
                        screen_disp(); //画面表示
                        img_st = 0;
                        MessageText("移動する計画境界点を指定して下さい。");
                    }
                }
                else
                { //配置取消処理中

                    // In delete mode the right button always ends the mode.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }
            }
        }
    } //クラスの終わり
} //名前空間の終わり
