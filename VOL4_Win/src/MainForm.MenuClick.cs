/*
 * Handlers for the main form's menu and toolbar items, which change shared state on the form
 * (venv, vdsp, vdc, vdz and others) and then reload or redraw the picture box. The edit handlers
 * do no editing themselves: they pass K_Check, store the edit kind in venv.vhensyu and a
 * picture-box mode in venv.vpic_sw, show a prompt and wait for a click on pictureBox1. The display
 * handlers set the vdsp layer flags, then call mdsp_dat with a view code, then screen_disp, and
 * that order must be kept. Dialog handlers give each dialog new objects built from the form's
 * fields and copy results back only when the dialog's ValueChange reports a change.
 */
using System;
using System.Windows.Forms;

using VOL4_Win.Misc;

namespace VOL4_Win
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Starts the block-volume check mode for the "確認(換算)" item, using picture-box mode 75 and
        /// vdc.dkbn = 1 with vdc.ukbn = 0.
        /// </summary>
        private void EBDispKMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            // Unlike the other edit handlers, this one sets vhensyu before K_Check. The value 4
            // stays in place even when K_Check stops the handler.
            venv.vhensyu = 4;


            // venv.vreturn is also reset to -1 before the check, so a failed K_Check still leaves
            // it at -1.
            venv.vreturn = -1;
            // A nonzero result from K_Check ends the handler before any display flag or
            // picture-box mode is touched.
            if (K_Check() != 0) return;

            {
                vdc.dkbn = 1; vdc.ukbn = 0;
                // The block data is reloaded with view code 2 only when vdsp.bvsw is not already
                // 1. Code 2 is the same load DDBlockBMenuItem_Click uses when point numbers are
                // off.
                if (vdsp.bvsw != 1)
                {
                    vdsp.kkline = 1; vdsp.mvline = 0; vdsp.bvline = 1;
                    mdsp_dat(2);
                }

                Lbl_Change(1);
                MessageText("確認するブロック土量を指定して下さい。");
                // Mode 75 is set before the redraw, so screen_disp already sees the new
                // picture-box mode.
                venv.vpic_sw = 75;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // Here the redraw always runs, even when the data load above was skipped.
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                // The menu state is refreshed last, after the prompt and the mode are in place, as
                // in every edit handler.
                mdsp_mnu(1);
            }

        }

        /// <summary>
        /// Arms the add mode for "搬入ブロック". The four 搬入 handlers share picture-box mode 67 and
        /// differ only in vhensyu (0 add, 1 correct, 2 delete, 3 move) and the prompt. The 搬出
        /// handlers repeat the same pattern with mode 66.
        /// </summary>
        private void EHiAddMenuItem_Click(object sender, EventArgs e)
        {
            // Puts the picture box back to the default cursor, replacing the magnify, Cross or
            // pHand cursor that the zoom and drag modes leave behind.
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            // vhensyu is written only after K_Check succeeds, so a refused check leaves the
            // previous edit kind unchanged.
            venv.vhensyu = 0;

            // The block-after view (code 10, as in DDBlockAMenuItem_Click) is loaded only when
            // kkline or bvvsw differs from 1. For example, kkline = 1 with bvvsw = 1 skips both
            // the load and the redraw.
            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                // Only kkline and bvline are set here, and bvvsw is left to whatever mdsp_dat does
                // with code 10.
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("追加する搬入ブロックの位置を指定して下さい。");
            // Mode 67 is shared by all four 搬入 handlers, so vhensyu is what tells add, correct,
            // delete and move apart.
            venv.vpic_sw = 67;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Same setup as the add handler, with vhensyu = 1 for correction.
        /// </summary>
        private void EHiCorrectMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            // vhensyu 1 selects correction under the shared mode 67.
            venv.vhensyu = 1;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("訂正する搬入ブロックを指定して下さい。");
            venv.vpic_sw = 67;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Same setup, with vhensyu = 2 for deletion of a 搬入 block.
        /// </summary>
        private void EHiDeleteMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 2;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("削除する搬入ブロックを指定して下さい。");
            venv.vpic_sw = 67;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Move mode for 搬入 blocks (vhensyu 3). Unlike add, correct and delete, it always redraws.
        /// </summary>
        private void EHiMoveMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 3;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
            }

            // snapshot_flag is raised and screen_disp runs whether or not the view was reloaded,
            // so move mode always starts from a fresh redraw with the flag set.
            // DDragMenuItem_Click does the same.
            snapshot_flag = 1;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            screen_disp();
            this.Cursor = System.Windows.Forms.Cursors.Default;

            Lbl_Change(1);
            MessageText("移動する搬入ブロックを指定して下さい。");
            venv.vpic_sw = 67;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Add mode for "搬出ブロック", the same steps as the 搬入 add handler but with picture-box mode
        /// 66.
        /// </summary>
        private void EHoAddMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 0;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("追加する搬出ブロックの位置を指定して下さい。");
            // Mode 66 is shared by the four 搬出 handlers; vhensyu distinguishes them.
            venv.vpic_sw = 66;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Correction for 搬出 blocks: vhensyu 1 under mode 66.
        /// </summary>
        private void EHoCorrectMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 1;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("訂正する搬出ブロックを指定して下さい。");
            venv.vpic_sw = 66;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Deletion for 搬出 blocks: vhensyu 2 under mode 66.
        /// </summary>
        private void EHoDeleteMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 2;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            Lbl_Change(1);
            MessageText("削除する搬出ブロックを指定して下さい。");
            venv.vpic_sw = 66;
            mdsp_mnu(1);

        }

        /// <summary>
        /// Move mode for 搬出 blocks (vhensyu 3). It redraws unconditionally, like the 搬入 move
        /// handler.
        /// </summary>
        private void EHoMoveMenuItem_Click(object sender, EventArgs e)
        {
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;

            if (K_Check() != 0) return;

            venv.vhensyu = 3;

            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.kkline = 1; vdsp.bvline = 1;
                mdsp_dat(10);
            }

            // As in the 搬入 move handler, the flag and the redraw do not depend on the display
            // check above.
            snapshot_flag = 1;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            screen_disp();
            this.Cursor = System.Windows.Forms.Cursors.Default;

            Lbl_Change(1);
            MessageText("移動する搬出ブロックを指定して下さい。");
            venv.vpic_sw = 66;
            mdsp_mnu(1);

        }
        /// <summary>
        /// Shows the grid-point view (code 0) unless vdsp.khsw is already 1. DOptionMenuItem_Click
        /// ties khsw to the check mark on this item.
        /// </summary>
        private void DDKoushiMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.khsw != 1)
            {
                // Every layer flag is written before mdsp_dat, because the load and the redraw
                // read them. Here ksline and kkline are on and the rest are off.
                vdsp.ksline = 1; vdsp.mvline = 0; vdsp.bvline = 0;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(0);
                // Each display handler sets venv.vdtch to 1 after a view change.
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Chooses between two loads for the mesh-before view: code 1 when vdsp.pnsw is 0, code 7
        /// otherwise. The matching mvsw value is 1 or 2, the pair that DPointNoMenuItem_Click keeps
        /// in step.
        /// </summary>
        private void DDMeshBMenuItem_Click(object sender, EventArgs e)
        {
            // Example: pnsw = 1 and mvsw = 1 fails this test, but the second branch runs and loads
            // code 7.
            if (vdsp.pnsw == 0 && vdsp.mvsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 1; vdsp.bvline = 0;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(1);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            else if (vdsp.pnsw != 0 && vdsp.mvsw != 2)
            {
                vdsp.ksline = 0; vdsp.mvline = 1; vdsp.bvline = 0;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                // Code 7 is the load used while point numbers are on (pnsw not 0).
                mdsp_dat(7);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }



        }

        /// <summary>
        /// Mesh transport view (code 3). The guard also tests kkline, so after a view that cleared
        /// kkline (the transport views do) this reloads even when mtsw is 1.
        /// </summary>
        private void DDMeshUMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.mtsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 1; vdsp.bvline = 0;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(3);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Mesh-after view (code 9), using the same guard shape on kkline and mvvsw.
        /// </summary>
        private void DDMeshAMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.mvvsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 1; vdsp.bvline = 0;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(9);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Block-before view, loading code 2 with pnsw 0 or code 8 otherwise. bvsw is 1 or 2 in
        /// step with pnsw, as DPointNoMenuItem_Click sets it.
        /// </summary>
        private void DDBlockBMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.pnsw == 0 && vdsp.bvsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(2);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            else if (vdsp.pnsw != 0 && vdsp.bvsw != 2)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                // Code 8 is the block-before load used while point numbers are on.
                mdsp_dat(8);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }


        }

        /// <summary>
        /// Block transport view (code 4), guarded on kkline and btsw.
        /// </summary>
        private void DDBlockUMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.btsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(4);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Block-after view (code 10). This is the same load the 搬入 and 搬出 edit handlers make
        /// before arming their modes.
        /// </summary>
        private void DDBlockAMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.bvvsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 1;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(10);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Manual transport view (code 5). Unlike the volume views, it turns kkline off and sgline
        /// and ukpnt on.
        /// </summary>
        private void DDTransSMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.stsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 0;
                vdsp.pkline = 0;
                vdsp.sgline = 1;
                vdsp.ukpnt = 1;
                vdsp.drwfrm = 0;
                mdsp_dat(5);
                venv.vdtch = 1;
                // The ComboKouku handler is called directly with this menu's sender and arguments,
                // after the load and before the redraw. The automatic transport view below does
                // not make this call.
                ComboKouku_SelectedIndexChanged(sender, e);
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

        }

        /// <summary>
        /// Automatic transport view (code 6), with the same layer flags as the manual view but
        /// without the ComboKouku call.
        /// </summary>
        private void DDTransAMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.kkline != 1 || vdsp.atsw != 1)
            {
                vdsp.ksline = 0; vdsp.mvline = 0; vdsp.bvline = 1;
                vdsp.kkline = 0;
                vdsp.pkline = 0;
                vdsp.sgline = 1;
                vdsp.ukpnt = 1;
                vdsp.drwfrm = 0;
                mdsp_dat(6);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Contour view (code 11), skipped when vdsp.c is already 1. Only ksline is left on among
        /// the layers.
        /// </summary>
        private void DDContMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.c != 1)
            {
                vdsp.ksline = 1; vdsp.mvline = 0; vdsp.bvline = 0;
                vdsp.kkline = 0;
                vdsp.pkline = 0;
                vdsp.sgline = 0;
                vdsp.ukpnt = 0;
                vdsp.drwfrm = 0;
                mdsp_dat(11);
                venv.vdtch = 1;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                screen_disp();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        /// <summary>
        /// Opens the display settings dialog on new dspinf and haiinf objects built from vdsp and
        /// vdsp2. The form's own settings are replaced only if the dialog reports a change.
        /// </summary>
        private void DOptionMenuItem_Click(object sender, EventArgs e)
        {

            using (DispOptionForms form = new DispOptionForms(this))
            {
                // ValueChange is cleared before the dialog opens, so only a change made in the
                // dialog passes the test below.
                form.ValueChange = 0;
                form.vdsp = new VOL4_Win.Misc.dspinf(vdsp);
                form.vdsp2 = new VOL4_Win.Misc.haiinf(vdsp2);
                form.ShowDialog();

                if (form.ValueChange != 0)
                {
                    venv.vdtch = 1;

                    // The accepted settings replace vdsp and vdsp2 with new objects built from the
                    // dialog's copies.
                    vdsp = new VOL4_Win.Misc.dspinf(form.vdsp);
                    vdsp2 = new VOL4_Win.Misc.haiinf(form.vdsp2);

                    // Only pnsw == 1 checks the point-number item and button; any other value
                    // clears both.
                    if (vdsp.pnsw == 1)
                    {
                        DPointNoMenuItem.Checked = true;
                        ButtonNumDisp.Checked = true;
                    }
                    else
                    {
                        DPointNoMenuItem.Checked = false;
                        ButtonNumDisp.Checked = false;
                    }

                    // All ten view check marks are cleared first, then each one whose switch is
                    // nonzero is set. A switch value of 2 (numbered variant) therefore also shows
                    // as checked.
                    DDKoushiMenuItem.Checked = false;
                    DDMeshBMenuItem.Checked = false;
                    DDMeshAMenuItem.Checked = false;
                    DDBlockBMenuItem.Checked = false;
                    DDBlockAMenuItem.Checked = false;
                    DDMeshUMenuItem.Checked = false;
                    DDBlockUMenuItem.Checked = false;
                    DDTransSMenuItem.Checked = false;
                    DDTransAMenuItem.Checked = false;
                    DDContMenuItem.Checked = false;

                    if (vdsp.khsw != 0)
                    {
                        DDKoushiMenuItem.Checked = true;
                    }

                    if (vdsp.mvsw != 0)
                    {
                        DDMeshBMenuItem.Checked = true;
                    }

                    if (vdsp.mvvsw != 0)
                    {
                        DDMeshAMenuItem.Checked = true;
                    }

                    if (vdsp.bvsw != 0)
                    {
                        DDBlockBMenuItem.Checked = true;
                    }

                    if (vdsp.bvvsw != 0)
                    {
                        DDBlockAMenuItem.Checked = true;
                    }

                    if (vdsp.mtsw != 0)
                    {
                        DDMeshUMenuItem.Checked = true;
                    }

                    if (vdsp.btsw != 0)
                    {
                        DDBlockUMenuItem.Checked = true;
                    }

                    if (vdsp.stsw != 0)
                    {
                        DDTransSMenuItem.Checked = true;
                    }

                    if (vdsp.atsw != 0)
                    {
                        DDTransAMenuItem.Checked = true;
                    }

                    if (vdsp.c != 0)
                    {
                        DDContMenuItem.Checked = true;
                    }

                    // The transport-group combo is synced only when the DSO option slot in
                    // Protect.vopt is 1 and the combo has items.
                    if (Protect.vopt[(int)Protect.eOptionItem.DSO] == 1 &&
                        ComboUndo.Items.Count > 0)
                    {
                        // Setting SelectedIndex throws ArgumentOutOfRangeException if stgrp is not
                        // a valid index. When the index changes it raises SelectedIndexChanged,
                        // which runs ComboUndo_SelectedIndexChanged.
                        ComboUndo.SelectedIndex = vdsp.stgrp;
                    }

                    // This is set without a guard. ComboKouku starts with the single item "全体" at
                    // index 0, so kno must not exceed the items added since. A change here runs
                    // ComboKouku_SelectedIndexChanged before the redraw below.
                    ComboKouku.SelectedIndex = vdsp.kno;

                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    screen_disp();
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Shows the volume summary dialog with the current paths. Nothing is read back and vdtch
        /// is left unchanged.
        /// </summary>
        private void DTableMenuItem_Click(object sender, EventArgs e)
        {

            using (SumForm form = new SumForm(this))
            {
                form.vpath = venv.vpath;
                form.dpath = venv.dpath;
                form.ShowDialog();
            }

        }

        /// <summary>
        /// Toggles point-number display (pnsw 0 or 1), keeps the item and toolbar button checks in
        /// step, and moves the mesh and block-before switches between 1 and 2.
        /// </summary>
        private void DPointNoMenuItem_Click(object sender, EventArgs e)
        {
            if (vdsp.pnsw == 0)
            {
                venv.vdtch = 1;
                vdsp.pnsw = 1;
                DPointNoMenuItem.Checked = true;
                ButtonNumDisp.Checked = true;

                // Example: mvsw 1 with pnsw 0 becomes mvsw 2 with pnsw 1, so DDMeshBMenuItem_Click
                // then sees its second branch already satisfied and does not reload. A switch at 0
                // stays 0.
                if (vdsp.mvsw != 0)
                    vdsp.mvsw = 2;

                if (vdsp.bvsw != 0)
                    vdsp.bvsw = 2;
                // The redraw here runs without the wait cursor.
                screen_disp();
            }
            else
            {
                venv.vdtch = 1;
                vdsp.pnsw = 0;
                DPointNoMenuItem.Checked = false;
                ButtonNumDisp.Checked = false;

                if (vdsp.mvsw != 0)
                    vdsp.mvsw = 1;

                if (vdsp.bvsw != 0)
                    vdsp.bvsw = 1;
                screen_disp();
            }
            // vdtch is set a second time after either branch, so both paths end with it at 1.
            venv.vdtch = 1;
        }

        /// <summary>
        /// Clears any pending zoom mode, then draws the whole extent through all_disp, then updates
        /// the displayed data with Dsp_Mdata.
        /// </summary>
        private void DAllMenuItem_Click(object sender, EventArgs e)
        {
            Zoom_Clr();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            all_disp();
            this.Cursor = System.Windows.Forms.Cursors.Default;
            Dsp_Mdata();
        }



        /// <summary>
        /// Like the full view, but it redraws at the current scale with screen_disp instead of
        /// all_disp.
        /// </summary>
        private void DRefreshMenuItem_Click(object sender, EventArgs e)
        {
            Zoom_Clr();
            screen_disp();
            Dsp_Mdata();
        }

        /// <summary>
        /// Arms centre zoom-in. Zoom_Clr runs first because it would otherwise wipe out the zoom_sw
        /// value set next.
        /// </summary>
        private void DZinMenuItem_Click(object sender, EventArgs e)
        {

            Zoom_Clr();
            zoom_sw = (int)Zoom_Mode.中心拡大;

            // A smaller vdsp.scl means a closer view, and its floor is bscl × 0.01. Example: bscl
            // 200 gives a floor of 2, and the 1e-7 margin makes 2.00000005 count as already at the
            // limit.
            if (vdsp.scl <= venv.bscl * 0.01d + 0.0000001)
            {
                MsgBox("拡大率は既に最大です。これ以上拡大できません。");
                // Zoom_Clr runs again to drop the zoom mode that was just set, so a refused zoom
                // leaves no mode behind.
                Zoom_Clr();
                return;
            }

            // With no picture-box mode active (vpic_sw < 0), only the label set changes: set 0
            // when khsw or vdsp.c is 1, set 1 otherwise. With a mode active, the view is redrawn
            // instead.
            if (venv.vpic_sw < 0)
            {
                if (vdsp.khsw == 1 || vdsp.c == 1)
                {
                    Lbl_Change(0);
                }
                else
                {
                    Lbl_Change(1);
                }
            }
            else
            {
                screen_disp();
            }

            // img_st2 is reset to 0 in every zoom and drag mode.
            img_st2 = 0;
            mdsp_mnu(1);
            // The magnify cursor marks centre zoom. The click-position modes use Cross, and the
            // edit handlers put the default cursor back.
            pictureBox1.Cursor = magnify;
        }

        /// <summary>
        /// Arms centre zoom-out, refused at the ceiling of bscl × 2. Example: bscl 200 gives a
        /// ceiling of 400, less the 1e-7 margin.
        /// </summary>
        private void DZoutMenuItem_Click(object sender, EventArgs e)
        {

            Zoom_Clr();
            zoom_sw = (int)Zoom_Mode.中心縮小;

            if (vdsp.scl >= venv.bscl * 2.0d - 0.0000001)
            {
                MsgBox("縮小率は既に最大です。これ以上縮小できません。");
                Zoom_Clr();
                return;
            }

            if (venv.vpic_sw < 0)
            {
                if (vdsp.khsw == 1 || vdsp.c == 1)
                {
                    Lbl_Change(0);
                }
                else
                {
                    Lbl_Change(1);
                }
            }
            else
            {
                screen_disp();
            }

            img_st2 = 0;
            mdsp_mnu(1);
            pictureBox1.Cursor = magnify;
        }

        /// <summary>
        /// Click-position zoom-in, with the same floor test as centre zoom-in but a Cross cursor.
        /// </summary>
        private void DABigMenuItem_Click(object sender, EventArgs e)
        {

            Zoom_Clr();
            zoom_sw = (int)Zoom_Mode.クリック位置拡大;

            if (vdsp.scl <= venv.bscl * 0.01d + 0.0000001)
            {
                MsgBox("拡大率は既に最大です。これ以上拡大できません。");
                Zoom_Clr();
                return;
            }

            if (venv.vpic_sw < 0)
            {
                if (vdsp.khsw == 1 || vdsp.c == 1)
                {
                    Lbl_Change(0);
                }
                else
                {
                    Lbl_Change(1);
                }
            }
            else
            {
                screen_disp();
            }

            img_st2 = 0;
            mdsp_mnu(1);
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;
        }

        /// <summary>
        /// Click-position zoom-out, with the same ceiling test as centre zoom-out.
        /// </summary>
        private void DASmallMenuItem_Click(object sender, EventArgs e)
        {
            Zoom_Clr();
            zoom_sw = (int)Zoom_Mode.クリック位置縮小;
            if (vdsp.scl >= venv.bscl * 2.0d - 0.0000001)
            {
                MsgBox("縮小率は既に最大です。これ以上縮小できません。");
                Zoom_Clr();
                return;
            }

            if (venv.vpic_sw < 0)
            {
                if (vdsp.khsw == 1 || vdsp.c == 1)
                {
                    Lbl_Change(0);
                }
                else
                {
                    Lbl_Change(1);
                }
            }
            else
            {
                screen_disp();
            }

            img_st2 = 0;
            mdsp_mnu(1);
            pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;

        }

        /// <summary>
        /// Arms drag-to-move mode. It has no scale limit and always redraws with snapshot_flag set,
        /// the same as the block move handlers.
        /// </summary>
        private void DDragMenuItem_Click(object sender, EventArgs e)
        {
            Zoom_Clr();
            zoom_sw = (int)Zoom_Mode.左右クリック;
            if (venv.vpic_sw < 0)
            {
                if (vdsp.khsw == 1 || vdsp.c == 1)
                {
                    Lbl_Change(0);
                }
                else
                {
                    Lbl_Change(1);
                }
            }
            snapshot_flag = 1;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            screen_disp();
            this.Cursor = System.Windows.Forms.Cursors.Default;
            img_st2 = 0;
            mdsp_mnu(1);
            // ButtonDrag is checked here but not unchecked anywhere in this handler.
            ButtonDrag.Checked = true;
            pictureBox1.Cursor = pHand;
        }

        /// <summary>
        /// One handler for every CSV import item wired to csvIn. The sender decides the CsvType.
        /// The layered grid-point import has its own handler.
        /// </summary>
        private void CSVInMenuItem_Click(object sender, EventArgs e)
        {
            using (CsvReadForm form = new CsvReadForm(this))
            {
                // Types 1 to 14 follow the menu order from grid points to plan boundary lines. An
                // unrecognised sender returns before the dialog is shown, and the using block
                // still disposes the form.
                if (sender == CiKoushiMenuItem)
                    form.CsvType = 1;
                else if (sender == CiMeshJMenuItem)
                    form.CsvType = 2;
                else if (sender == CiMeshKMenuItem)
                    form.CsvType = 3;
                else if (sender == CiBlockJMenuItem)
                    form.CsvType = 4;
                else if (sender == CiBlcokKMenuItem)
                    form.CsvType = 5;
                else if (sender == CiHinMenuItem)
                    form.CsvType = 6;
                else if (sender == CiHoutMenuItem)
                    form.CsvType = 7;
                else if (sender == CiKPointMenuItem)
                    form.CsvType = 8;
                else if (sender == CiKLineMenuItem)
                    form.CsvType = 9;
                else if (sender == CiSPointMenuItem)
                    form.CsvType = 10;
                else if (sender == CiSLineMenuItem)
                    form.CsvType = 11;
                else if (sender == CiUPointMenuItem)
                    form.CsvType = 12;
                else if (sender == CiPPointMenuItem)
                    form.CsvType = 13;
                else if (sender == CiPLineMenuItem)
                    form.CsvType = 14;
                else
                    return;

                form.Owner = this;
                form.dpath = venv.dpath;
                // The dialog works on a new dzinf built from vdz, and vdz is replaced only after
                // ValueChange == 1.
                form.vdz = new VOL4_Win.Misc.dzinf(vdz);


                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    vdz = new VOL4_Win.Misc.dzinf(form.vdz);
                    venv.vdtch = 1;
                    // main_mnu runs after vdz is replaced, so the menu state reflects the imported
                    // data.
                    main_mnu();
                }
            }
        }

        /// <summary>
        /// Layered grid-point import. No vdz object is exchanged; an accepted import only sets
        /// vdtch and refreshes the menus.
        /// </summary>
        private void CiKoushiDMenuItem_Click(object sender, EventArgs e)
        {
            using (CsvKhReadForm form = new CsvKhReadForm(this))
            {
                form.Owner = this;
                form.dpath = venv.dpath;
                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    venv.vdtch = 1;
                    main_mnu();
                }
            }
        }

        /// <summary>
        /// One handler for every CSV export leaf wired to csvOut, including the 24 items built by
        /// JKT in InitializeComponent. The sender is mapped to a Csv_OutSwitch value.
        /// </summary>
        private void CSVOutMenuItem_Click(object sender, EventArgs e)
        {
            // The key check with the HAN scope runs before the sender is looked at, so a failed
            // check blocks every export item. main_mnu still runs before the return.
            if (!Protect.check_key((int)Misc.Protect.eProtectReleaseScope.HAN, Application.StartupPath))
            {
                main_mnu();
                return;
            }

            // sw is assigned on every path that reaches csv_write. An unrecognised sender returns
            // without writing.
            int sw;
            if (sender == CoKoushiMenuItem)
            {
                sw = (int)Csv_OutSwitch.格子点;
            }
            else if (sender == CoHoutMenuItem)
            {
                sw = (int)Csv_OutSwitch.搬出ブロック;
            }
            else if (sender == CoHinMenuItem)
            {
                sw = (int)Csv_OutSwitch.搬入ブロック;
            }
            else if (sender == CoKPointMenuItem)
            {
                sw = (int)Csv_OutSwitch.工区境界点;
            }
            else if (sender == CoKLineMenuItem)
            {
                sw = (int)Csv_OutSwitch.工区境界線;
            }
            else if (sender == CoSPointMenuItem)
            {
                sw = (int)Csv_OutSwitch.障害点;
            }
            else if (sender == CoSLineMenuItem)
            {
                sw = (int)Csv_OutSwitch.障害線;
            }
            else if (sender == CoUPointMenuItem)
            {
                sw = (int)Csv_OutSwitch.迂回点;
            }
            else if (sender == CoPPointMenuItem)
            {
                sw = (int)Csv_OutSwitch.計画境界点;
            }
            else if (sender == CoPLineMenuItem)
            {
                sw = (int)Csv_OutSwitch.計画境界線;
            }
            else if (sender == CoMeshBJMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土前_地山;
            }
            else if (sender == CoMeshBKMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土前_換算;
            }
            else if (sender == CoMeshBTMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土前_運搬中;
            }
            else if (sender == CoMeshAJMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土後_地山;
            }
            else if (sender == CoMeshAKMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土後_換算;
            }
            else if (sender == CoMeshATMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ運土後_運搬中;
            }
            else if (sender == CoMeshTJMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ内運土_地山;
            }
            else if (sender == CoMeshTKMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ内運土_換算;
            }
            else if (sender == CoMeshTTMenuItem)
            {
                sw = (int)Csv_OutSwitch.メッシュ内運土_運搬中;
            }
            else if (sender == CoBlockBJMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土前_地山;
            }
            else if (sender == CoBlockBKMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土前_換算;
            }
            else if (sender == CoBlockBTMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土前_運搬中;
            }
            else if (sender == CoBlockAJMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土後_地山;
            }
            else if (sender == CoBlockAKMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土後_換算;
            }
            else if (sender == CoBlockATMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック運土後_運搬中;
            }
            else if (sender == CoBlockTJMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック内運土_地山;
            }
            else if (sender == CoBlockTKMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック内運土_換算;
            }
            else if (sender == CoBlockTTMenuItem)
            {
                sw = (int)Csv_OutSwitch.ブロック内運土_運搬中;
            }
            else if (sender == CoTransSJMenuItem)
            {
                sw = (int)Csv_OutSwitch.手動運土_地山;
            }
            else if (sender == CoTransSKMenuItem)
            {
                sw = (int)Csv_OutSwitch.手動運土_換算;
            }
            else if (sender == CoTransSTMenuItem)
            {
                sw = (int)Csv_OutSwitch.手動運土_運搬中;
            }
            else if (sender == CoTransAJMenuItem)
            {
                sw = (int)Csv_OutSwitch.自動運土_地山;
            }
            else if (sender == CoTransAKMenuItem)
            {
                sw = (int)Csv_OutSwitch.自動運土_換算;
            }
            else if (sender == CoTransATMenuItem)
            {
                sw = (int)Csv_OutSwitch.自動運土_運搬中;
            }
            else
            {
                return;
            }
            // csv_write receives only the switch value and does the writing for every kind of
            // export.
            csv_write(sw);
        }

        /// <summary>
        /// Toggles vdc.CSVRun_SW and its check mark. Any nonzero value counts as on and is set back
        /// to 0.
        /// </summary>
        private void ExcelSwitchMenuItem_Click(object sender, EventArgs e)
        {
            if (vdc.CSVRun_SW == 0)
            {
                vdc.CSVRun_SW = 1;
                ExcelSwitchMenuItem.Checked = true;
            }
            else
            {
                vdc.CSVRun_SW = 0;
                ExcelSwitchMenuItem.Checked = false;
            }
            venv.vdtch = 1;
        }

        /// <summary>
        /// Soil-condition dialog working on new dsinf and dzinf objects. An accepted change
        /// replaces vds and vdz and sets vdtch, with no menu refresh or redraw.
        /// </summary>
        private void JDosouMenuItem_Click(object sender, EventArgs e)
        {

            using (JDosouForm form = new JDosouForm(this))
            {
                form.Owner = this;
                form.vds = new VOL4_Win.Misc.dsinf(vds);
                form.vdz = new VOL4_Win.Misc.dzinf(vdz);
                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    vds = new VOL4_Win.Misc.dsinf(form.vds);
                    vdz = new VOL4_Win.Misc.dzinf(form.vdz);
                    venv.vdtch = 1;
                }
            }
        }

        /// <summary>
        /// Calculation-condition dialog for vdc and vdz. On acceptance the menus are refreshed
        /// before the redraw.
        /// </summary>
        private void JKentouMenuItem_Click(object sender, EventArgs e)
        {
            using (JKentouForm form = new JKentouForm(this))
            {
                form.Owner = this;
                
                form.vdc = new VOL4_Win.Misc.dcinf(vdc);
                form.vdz = new VOL4_Win.Misc.dzinf(vdz);

                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    vdc = new VOL4_Win.Misc.dcinf(form.vdc);
                    vdz = new VOL4_Win.Misc.dzinf(form.vdz);

                    venv.vdtch = 1;
                    main_mnu();
                    screen_disp();

                }
            }
        }

        /// <summary>
        /// Calculation-method dialog. The two switch items are checked when vdc.mvsw or vdc.bvsw is
        /// 0, so each check mark is the inverse of its flag.
        /// </summary>
        private void JHogoMenuItem_Click(object sender, EventArgs e)
        {
            using (JHogoForm form = new JHogoForm(this))
            {
                form.Owner = this;
                form.vdc = new VOL4_Win.Misc.dcinf(vdc);
                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    vdc = new VOL4_Win.Misc.dcinf(form.vdc);

                    if (vdc.mvsw == 0)
                    {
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

                    venv.vdtch = 1;
                    main_mnu();
                }
            }
        }

        /// <summary>
        /// Classification dialog. Both lists are passed element by element as new brinf objects,
        /// and the form's lists are cleared first so the dialog starts with exactly lb and rb.
        /// </summary>
        private void JBunruiMenuItem_Click(object sender, EventArgs e)
        {
            using (JBunruiForm form = new JBunruiForm(this))
            {
                form.Owner = this;

                form.lb.Clear();
                for (int i = 0; i < lb.Count; i++)
                {
                    form.lb.Add(new VOL4_Win.Misc.brinf(lb[i]));
                }

                form.rb.Clear();
                for (int i = 0; i < rb.Count; i++)
                {
                    form.rb.Add(new VOL4_Win.Misc.brinf(rb[i]));
                }

                form.ShowDialog();

                if (form.ValueChange == 1)
                {
                    // lb and rb are cleared and refilled rather than reassigned, so every
                    // reference to these list objects sees the accepted entries.
                    lb.Clear();
                    for (int i = 0; i < form.lb.Count; i++)
                    {
                        lb.Add(new VOL4_Win.Misc.brinf(form.lb[i]));
                    }

                    rb.Clear();
                    for (int i = 0; i < form.rb.Count; i++)
                    {
                        rb.Add(new VOL4_Win.Misc.brinf(form.rb[i]));
                    }

                    venv.vdtch = 1;
                }
            }
        }

        /// <summary>
        /// Drawing-condition dialog for vdenv. An accepted change redraws at once.
        /// </summary>
        private void JDraw1MenuItem_Click(object sender, EventArgs e)
        {
            using(JDraw1Form form =new JDraw1Form(this))
            {
                form.Owner=this;

                form.vdenv = new VOL4_Win.Misc.drwenv(vdenv);

                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    vdenv = new VOL4_Win.Misc.drwenv(form.vdenv);

                    venv.vdtch = 1;
                    screen_disp();
                }
            }
        }

        private void JDraw2MenuItem_Click(object sender, EventArgs e)
        {
            using (JDraw2Form form = new JDraw2Form(this))
            {
                form.Owner = this;

                // Exactly lyCount entries are copied each way, so form.lydata and lydata must both
                // have at least lyCount slots. An accepted change only sets vdtch and does not
                // redraw.
                for (int i = 0; i < lyCount; i++)
                {
                    form.lydata[i] = new layer_data(lydata[i]);
                }

                form.ShowDialog();
                if (form.ValueChange == 1)
                {
                    for (int i = 0; i < lyCount; i++)
                    {
                        lydata[i] = new layer_data(form.lydata[i]);
                    }
                    venv.vdtch = 1;
                }
            }
        }
    }
}
