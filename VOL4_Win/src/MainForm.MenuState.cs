/*
 * Sets which menu items and toolbar buttons are enabled for the current option flags and data, and
 * provides the dialog, status-text, segment-crossing, snapshot and cross-section drawing helpers
 * the form uses. main_mnu works in layers: it first enables everything, then narrows items by the
 * per-option flags in Protect.vopt, then by the vdc switch values, then by which data lists are
 * empty, and finally by Protect.aecpro.venvtype. Each later layer only switches items off, apart
 * from a few switch-driven branches. The snapshot methods share the buffer_bitmap and
 * buffer_graphics fields, so a save must come before snapshot_view and snapshot_dispose releases
 * both. dr_dispall draws a fixed 480-pixel frame and grid, then delegates each item to a
 * mode-specific drawing routine.
 */
using System;
using System.Windows.Forms;
using Basic;
using System.Drawing;
using System.Drawing.Drawing2D;
using static VOL6_Win.DAT;
using static VOL6_Win.CALC;
using static VOL6_Win.EXCEL;
using MPF;
using DMP;

namespace VOL4_Win
{
	///<summary>
	/// MainForm の概要の説明です。
	///</summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		///<summary>
		///main 共通メニュー
		///</summary>
        public void main_mnu()
        {
            int i, j;
            // One enable flag per option number. Index 0 is always true and index 127 is always
            // false, so an item tied to sw[n] follows option n.
            bool[] sw = new bool[128];
		
            // While end_switch is -1 or 1 the method returns before touching any control, so menus
            // keep whatever state they already had.
            switch (venv.end_switch)	/* ﾌｧｲﾙ処理中の条件を調査 */
            {
                case -1:		/* 自動計算中 */
                    return;

                case 1: 		/* 終了ルーチン実行中 */
                    return;
            }
            // The top-level menus are enabled first. The narrowing steps below only ever disable
            // items, so this reset must come before them or an item switched off earlier could
            // never come back.
            pictureBox1.Enabled = true;
			// 1.メニュー制御
            FileMenuItem.Enabled = true;
            EditMenuItem.Enabled = true;
            DispMenuItem.Enabled = true;
            CSVInMenuItem.Enabled = true;
            CSVOutMenuItem.Enabled = true;
            JokenMenuItem.Enabled = true;
            CalcuratorMenuItem.Enabled = true;
            TransMenuItem.Enabled = true;
            KoukuMenuItem.Enabled = true;
            PlanMenuItem.Enabled = true;
            PrintMenuItem.Enabled = true;
            DrawMenuItem.Enabled = true;
            ContMenuItem.Enabled = true;
            ToolsMenuItem.Enabled = true;
            HelpMenuItem.Enabled = true;
            ButtonXY.Visible = false;
            // Without the venvtype 1 branch below, every flag stays true, so option flags limit
            // nothing.
            for (i = 0; i < 128; i++)
            {
                sw[i] = true;
            }
            if (Protect.aecpro.venvtype == 1)
            {
                // Option flags are shifted by one: vopt[i] drives sw[i + 1]. For example, vopt[5]
                // == 0 makes sw[6] false, which turns off the mesh, block and calculation switch
                // items and the S/U point and line items below.
                for (i = 0; i < 127; i++)
                {
                    if (Protect.vopt[i] == 1) sw[i + 1] = true;
                    else sw[i + 1] = false;
                }
                // sw[2] is forced true after loading the flags, so the exit and version items stay
                // enabled whatever vopt holds.
                sw[2] = true;
            }
            sw[0] = true;
            // The loop above can set sw[127] from vopt[126]; this assignment overrides it to
            // false.
            sw[127] = false;
            // File operations, recent-file entries and the New/Open/Save buttons all share option
            // 1.
            FNewMenuItem.Enabled = sw[1];
            FOpenMenuItem.Enabled = sw[1];
            FJokenMenuItem.Enabled = sw[1];
            FSaveMenuItem.Enabled = sw[1];
            FSaveASMenuItem.Enabled = sw[1];
            FRireki1MenuItem.Enabled = sw[1];
            FRireki2MenuItem.Enabled = sw[1];
            FRireki3MenuItem.Enabled = sw[1];
            FRireki4MenuItem.Enabled = sw[1];
            FRireki5MenuItem.Enabled = sw[1];
            FEndMenuItem.Enabled = sw[2];
            ButtonNew.Enabled = sw[1];
            ButtonOpen.Enabled = sw[1];
            ButtonSave.Enabled = sw[1];

            EKoushiMenuItem.Enabled = sw[3];
            EMeshMenuItem.Enabled = sw[34];
            EBlockMenuItem.Enabled = sw[21];
            EHinMenuItem.Enabled = sw[4];
            EHoutMenuItem.Enabled = sw[4];
            DDataMenuItem.Enabled = sw[5];
            DOptionMenuItem.Enabled = sw[5];
            DTableMenuItem.Enabled = sw[5];
            DCheckMenuItem.Enabled = sw[5];
			
            DPointNoMenuItem.Enabled = sw[1];
            DAllMenuItem.Enabled = sw[1];
            DRefreshMenuItem.Enabled = sw[1];
            DZinMenuItem.Enabled = sw[1];
            DZoutMenuItem.Enabled = sw[1];
            DABigMenuItem.Enabled = sw[1];
            DASmallMenuItem.Enabled = sw[1];
            DDragMenuItem.Enabled = sw[1];
            ButtonZoomIn.Enabled = sw[1];
            ButtonZoomOut.Enabled = sw[1];
            ButtonABig.Enabled = sw[1];
            ButtonASmall.Enabled = sw[1];
            ButtonAll.Enabled = sw[1];
            ButtonDrag.Enabled = sw[1];
            ButtonNumDisp.Enabled = sw[1];
            ComboKouku.Enabled = sw[1];

            CiKoushiMenuItem.Enabled = sw[3];
            CiKoushiDMenuItem.Enabled = sw[3];
            CiMeshMenuItem.Enabled = sw[34];
            CiBlockMenuItem.Enabled = sw[21];
            CiHinMenuItem.Enabled = sw[4];
            CiHoutMenuItem.Enabled = sw[4];
            // DSO and lyCount come from the static imports and are used directly as indexes, so
            // they must lie in 0..127 or the lookup throws.
            CiKPointMenuItem.Enabled = sw[DSO];
            CiKLineMenuItem.Enabled = sw[DSO];
            CiSPointMenuItem.Enabled = sw[6];
            CiSLineMenuItem.Enabled = sw[6];
            CiUPointMenuItem.Enabled = sw[6];
            CiPPointMenuItem.Enabled = sw[23];
            CiPLineMenuItem.Enabled = sw[23];

            CoKoushiMenuItem.Enabled = sw[3];
            CoMeshBMenuItem.Enabled = sw[26];
            CoMeshTMenuItem.Enabled = sw[26];
            CoMeshAMenuItem.Enabled = sw[26];
            CoBlockBMenuItem.Enabled = sw[26];
            CoBlockTMenuItem.Enabled = sw[26];
            CoBlockAMenuItem.Enabled = sw[26];
            CoTransSMenuItem.Enabled = sw[26];
            CoTransAMenuItem.Enabled = sw[26];
            CoHinMenuItem.Enabled = sw[4];
            CoHoutMenuItem.Enabled = sw[4];
            CoKPointMenuItem.Enabled = sw[DSO];
            CoKLineMenuItem.Enabled = sw[DSO];
            CoSPointMenuItem.Enabled = sw[6];
            CoSLineMenuItem.Enabled = sw[6];
            CoUPointMenuItem.Enabled = sw[6];
            CoPPointMenuItem.Enabled = sw[23];
            CoPLineMenuItem.Enabled = sw[23];
            ExcelSwitchMenuItem.Enabled = sw[3];

            JDosouMenuItem.Enabled = sw[1];
            JKentouMenuItem.Enabled = sw[1];
            JHogoMenuItem.Enabled = sw[1];
            JBunruiMenuItem.Enabled = sw[1];
            JDraw1MenuItem.Enabled = sw[1];
            JDraw2MenuItem.Enabled = sw[1];

            HBImageMenuItem.Enabled = sw[lyCount];
            CMeshVMenuItem.Enabled = sw[7];
            CMeshV6MenuItem.Enabled = sw[7];
            CMeshTMenuItem.Enabled = sw[6];
            CBlockVMenuItem.Enabled = sw[6];
            CBlockTMenuItem.Enabled = sw[6];
            CTransSMenuItem.Enabled = sw[25];
            CTransA1MenuItem.Enabled = sw[7];
            CTransA2MenuItem.Enabled = sw[7];
            TCrossMenuItem.Enabled = sw[7];

            MeshSwitchMenuItem.Enabled = sw[6];
            BlockSwitchMenuItem.Enabled = sw[6];
            CalSwitchMenuItem.Enabled = sw[6];
            TSPointMenuItem.Enabled = sw[6];
            TSLineMenuItem.Enabled = sw[6];
            TUPointMenuItem.Enabled = sw[6];
            TSTGroupMenuItem.Enabled = sw[25];
            TSTransMenuItem.Enabled = sw[25];
            TVLSelectMenuItem.Enabled = sw[10];
            TVLAllMenuItem.Enabled = sw[10];

            KPointMenuItem.Enabled = sw[DSO];
            KLineMenuItem.Enabled = sw[DSO];
            KCenterMenuItem.Enabled = sw[DSO];

            PPointMenuItem.Enabled = sw[23];
            PLineMenuItem.Enabled = sw[23];
            PSetMenuItem.Enabled = sw[32];
            PChangeMenuItem.Enabled = sw[23];

            PrCheckMenuItem.Enabled = sw[8];
            PrKoushiMenuItem.Enabled = sw[8];
            PrMVolMenuItem.Enabled = sw[8];
            PrMParaMenuItem.Enabled = sw[8];
            PrMTransMenuItem.Enabled = sw[8];
            PrBVolMenuItem.Enabled = sw[8];
            PrBTransMenuItem.Enabled = sw[8];
            PrATransMenuItem.Enabled = sw[8];
            PrKTransMenuItem.Enabled = sw[DSO];
            PrJConvMenuItem.Enabled = sw[8];

            DrWakuMenuItem.Enabled = sw[9];
            DrKoushiMenuItem.Enabled = sw[9];
            DrMVolMenuItem.Enabled = sw[9];
            DrMPlotMenuItem.Enabled = sw[9];
            DrMTransMenuItem.Enabled = sw[9];
            DrBVolMenuItem.Enabled = sw[9];
            DrBPlotMenuItem.Enabled = sw[9];
            DrBTransMenuItem.Enabled = sw[9];
            DrATransMenuItem.Enabled = sw[9];
            DrCBHeightMenuItem.Enabled = sw[27];
            DrVColMenuItem.Enabled = sw[27];
            DrPersMenuItem.Enabled = sw[37];
            DrContMenuItem.Enabled = sw[37];
            DrAnalysMenuItem.Enabled = sw[36];

            ContJokenMenuItem.Enabled = sw[37];
            ContAddMenuItem.Enabled = sw[37];
            ContDelMenuItem.Enabled = sw[37];

            TlPDelMenuItem.Enabled = sw[31];
            TlGDelMenuItem.Enabled = sw[31];
            TlKDistMenuItem.Enabled = sw[33];
            TlVChangeMenuItem.Enabled = sw[22];
            TlBackReadMenuItem.Enabled = sw[43];

            HpManual1MenuItem.Enabled = sw[1];
            HpManual2MenuItem.Enabled = sw[1];
            HpManual3MenuItem.Enabled = sw[1];
            HpVersionMenuItem.Enabled = sw[2];
            HpOptionMenuItem.Enabled = sw[1];
            HpUserPageMenuItem.Enabled = sw[1];
            HpRirekiMenuItem.Enabled = sw[1];
            HpUpdateMenuItem.Enabled = sw[1];
            HpUpdateChkMenuItem.Enabled = sw[1];
			// 2.pann制御
            if (vkkg.Count == 0) // 構造区分データ件数チェック
            {
                // With no vkkg records, vdsp.kno is reset to 0. Otherwise the loop below compares
                // vdsp.kno with the first occurrence of each positive pn and leaves vdsp.kno as it
                // is.
                vdsp.kno = 0;
            }
            else
            {
                for (i = 0; i < vkkg.Count; i++)
                {
                    if (vkkg[i].pn > 0)
                    {
                        for (j = 0; j < i; j++)
                        {
                            if (vkkg[i].pn == vkkg[j].pn) break;
                        }
                        if (j == i)
                        {
                            if (vdsp.kno == vkkg[i].pn) break;
                        }
                    }
                }
            }
            // A zero mvsw shows the switch item checked and disables the three mesh items.
            if (vdc.mvsw == 0)// 暫定メッシュ区分スイッチチェック；off
            {
                MeshSwitchMenuItem.Checked = true;
                CMeshVMenuItem.Enabled = false;
                CMeshV6MenuItem.Enabled = false;
                CMeshTMenuItem.Enabled = false;
            }
            else
            {
                MeshSwitchMenuItem.Checked = false;
                // These else branches assign true directly rather than an sw flag, so the option
                // flags no longer limit these items. Only the checks further down can turn them
                // off again.
                CMeshVMenuItem.Enabled = true;
                CMeshV6MenuItem.Enabled = true;
                CMeshTMenuItem.Enabled = true;
            }
            if (vdc.bvsw == 0) // ブロック区分スイッチチェック；off
            {
                BlockSwitchMenuItem.Checked = true;
                CBlockVMenuItem.Enabled = false;
                CBlockTMenuItem.Enabled = false;
            }
            else
            {
                BlockSwitchMenuItem.Checked = false;
                CBlockVMenuItem.Enabled = true;
                CBlockTMenuItem.Enabled = true;
            }
            // Cal3Switch alone decides CMeshVMenuItem at this point and overrides the value the
            // mvsw branch just gave it.
            if (venv.Cal3Switch == 1) /* 断面力計算 */
            {
                CalSwitchMenuItem.Checked = true;
                CMeshVMenuItem.Enabled = true;
            }
            else
            {
                CalSwitchMenuItem.Checked = false;
                CMeshVMenuItem.Enabled = false;
            }
            // calsw 5 turns off mesh placement and both plan-setting items regardless of the
            // option flags.
            if (vdc.calsw == 5)
            {
                CMeshVMenuItem.Enabled = false;
                CMeshV6MenuItem.Enabled = false;
                PSetMenuItem.Enabled = false;
                PChangeMenuItem.Enabled = false;
            }
            // Each placement or transfer item stays usable only when its vdc switch equals exactly
            // 1; any other value disables it.
            if (vdc.mtsw != 1)// 暫定メッシュ配置区分チェック；有効メッシュ線なし
            {
                CMeshTMenuItem.Enabled = false;
            }
            if (vdc.btsw != 1)// ブロック配置区分チェック；有効メッシュ線なし
            {
                CBlockTMenuItem.Enabled = false;
            }
            if (vdc.stsw != 1)// 横断位置区分チェック；有効横断線なし
            {
                TSTGroupMenuItem.Enabled = false;
                TSTransMenuItem.Enabled = false;
                CTransSMenuItem.Enabled = false;
            }
            if (vdc.atsw != 1)// 横断位置区分チェック；有効横断線なし
            {
                CTransA1MenuItem.Enabled = false;
                CTransA2MenuItem.Enabled = false;
            }
            PLineCheck();
			// 3.データチェック
            if (vkh.Count <= 0) // 構造ﾃﾞｰﾀﾌｧｲﾙ件数チェック
            {
                // From here on, every empty data list disables the items that read it. These
                // checks only set false, so they cannot undo any earlier disabling.
                CoKoushiMenuItem.Enabled = false;            //  座標折線出力
                CMeshVMenuItem.Enabled = false;              //  計算メッシュ配置計算
                CMeshV6MenuItem.Enabled = false;             //  計算メッシュ配置計算
                PrKoushiMenuItem.Enabled = false;            //  座標値計算書作成
                DrKoushiMenuItem.Enabled = false;            //  構造線図
                DrCBHeightMenuItem.Enabled = false;          //  切･盛土高線図
                DrVColMenuItem.Enabled = false;              //  切･盛土高着色図
                DrPersMenuItem.Enabled = false;              //  パースビュー
                DrContMenuItem.Enabled = false;              //  等高線図
                DrAnalysMenuItem.Enabled = false;            //  杭分類 
            }
            if (vmv.Count <= 0) // 暫定ﾒｯｼｭ土量計算書ﾌｧｲﾙ件数チェック
            {
                CoMeshBMenuItem.Enabled = false;             //  暫定ﾒｯｼｭ土量折線出力
                CoMeshAMenuItem.Enabled = false;             //  暫定ﾒｯｼｭ面積折線出力
                CMeshTMenuItem.Enabled = false;              //  計算メッシュ配置計算
                CBlockVMenuItem.Enabled = false;             //  ブロック配置計算
                PrMVolMenuItem.Enabled = false;              //  暫定メッシュ土量計算書作成
                DrMVolMenuItem.Enabled = false;              //  暫定メッシュ土量図
                DrMPlotMenuItem.Enabled = false;             //  暫定メッシュプロット図
            }
            if (vmvp.Count <= 0) // 暫定ﾒｯｼｭ土量計算書ﾌｧｲﾙ件数チェック
            {
                PrMParaMenuItem.Enabled = false;             //  暫定ﾒｯｼｭ土量計算書作成
            }
            if (vmt.Count <= 0) // 暫定ﾒｯｼｭ整理ﾃﾞｰﾀﾌｧｲﾙ件数チェック
            {
                CoMeshTMenuItem.Enabled = false;             //  暫定ﾒｯｼｭ整理計算書作成
                PrMTransMenuItem.Enabled = false;            //  暫定ﾒｯｼｭ整理計算書作成
                DrMTransMenuItem.Enabled = false;            //  配置ﾒｯｼｭ図
            }
            if (vbv.Count <= 0) // ﾌﾞﾛｯｸ分割土量計算書ﾌｧｲﾙ
            {
                CoBlockBMenuItem.Enabled = false;            //  ﾌﾞﾛｯｸ土量折線出力
                CoBlockAMenuItem.Enabled = false;            //  ﾌﾞﾛｯｸ面積折線出力
                CBlockTMenuItem.Enabled = false;             //  離合横断等整理
                CTransSMenuItem.Enabled = false;             //  横断線による区分配置計算
                CTransA1MenuItem.Enabled = false;            //  面積移動按分計算
                CTransA2MenuItem.Enabled = false;            //  面積移動按分計算
                PrBVolMenuItem.Enabled = false;              //  ブロック分割土量計算書作成
                DrBVolMenuItem.Enabled = false;              //  ブロック分割土量図
                DrBPlotMenuItem.Enabled = false;             //  ブロック分割プロット図
            }
            if (vbt.Count <= 0) // ﾌﾞﾛｯｸ整理ﾃﾞｰﾀﾌｧｲﾙ
            {
                CoBlockTMenuItem.Enabled = false;            //  ブロック整理計算書作成
                PrBTransMenuItem.Enabled = false;            //  ブロック整理計算書作成
                DrBTransMenuItem.Enabled = false;            //  ブロック整理図
            }
            if (vst.Count <= 0) // 横断線区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoTransSMenuItem.Enabled = false;            //  横断通過座標出力
            }
            if (vat.Count <= 0) // 面積按分移動ﾃﾞｰﾀｵ件数ﾁｪｯｸ
            {
                CoTransAMenuItem.Enabled = false;            //  土量累積縦断出力
                TCrossMenuItem.Enabled = false;              //  面積移動按分計算書
            }
            // The crossing and volume-point items need at least one of vst or vat to be non-empty.
            // With both empty, for example, TVLSelect and the area-transfer print and draw items
            // go off.
            if (vst.Count <= 0 && vat.Count <= 0) // 横断線区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                PrKTransMenuItem.Enabled = false;            //  単位工事数量整理計算書作成
                TVLSelectMenuItem.Enabled = false;           //  土量点単位表示指定
                TVLAllMenuItem.Enabled = false;              //  土量点単位表示指定
                PrATransMenuItem.Enabled = false;            //  面積按分移動計算書作成
                DrATransMenuItem.Enabled = false;            //  面積按分移動図
            }
            // The count sum is 0 only when all four lists are empty, so one record in any of them
            // keeps the conversion print item available.
            if (vmt.Count + vbt.Count + vst.Count + vat.Count <= 0) // 縦断工事数量区分数
            {
                PrJConvMenuItem.Enabled = false;             //  縦断工事数量整理計算書制御
            }
            if (vhio.Count <= 0) // ﾄﾝﾈﾙ坑口ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoHinMenuItem.Enabled = false;               //  トンネル坑口出力
            }
            if (vhout.Count <= 0) // ﾄﾝﾈﾙ坑口区分出力ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoHoutMenuItem.Enabled = false;              //  トンネル坑口出力
            }
            // PrKTransMenuItem is disabled by any of three independent conditions: vst and vat
            // both empty, vhio and vhout both empty, or vkkg empty.
            if (vhio.Count <= 0 && vhout.Count <= 0) // ﾄﾝﾈﾙ坑口件数則ﾁｪｯｸ
            {
                PrKTransMenuItem.Enabled = false;            //  単位工事数量整理計算書作成
            }
            if (vkkt.Count <= 0) // 構造分類区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoKPointMenuItem.Enabled = false;            //  構造区分点出力
            }
            if (vkkl.Count <= 0) // 構造分類区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoKLineMenuItem.Enabled = false;             //  構造区分線出力
            }
            if (vkkg.Count <= 0) // 構造分類区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                PrKTransMenuItem.Enabled = false;            //  単位工事数量整理計算書作成
            }
            if (vsgt.Count <= 0) // 構造分類区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoSPointMenuItem.Enabled = false;            //  構造区分点出力
            }
            if (vsgl.Count <= 0) // 構造分類区分ﾃﾞｰﾀﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoSLineMenuItem.Enabled = false;             //  構造区分線出力
            }

            if (vukt.Count <= 0) //  ｺ表最適線ﾃｸｽﾄﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoUPointMenuItem.Enabled = false;            //  補助点座標出力
            }
            if (vpkt.Count <= 0) //  中心線最適線ﾃｸｽﾄﾌｧｲﾙ件数ﾁｪｯｸ
            {
                CoPPointMenuItem.Enabled = false;            //  計画線座標出力
            }
            if (vpkl.Count <= 0) //  最適中心線最適線件数ﾁｪｯｸ
            {
                CoPLineMenuItem.Enabled = false;             //  計画線線形出力
            }
			// 暫定計算で計算していない時
            if (vdc.mvsw == 0)
            {
                // mvsw, calsw and bvsw are checked again after the data checks, so these items
                // stay off even if an earlier step set them true.
                CMeshVMenuItem.Enabled = false;
                CMeshV6MenuItem.Enabled = false;
                CMeshTMenuItem.Enabled = false;
            }
            if (vdc.calsw == 5)
            {
                CMeshVMenuItem.Enabled = false;
                CMeshV6MenuItem.Enabled = false;
                CMeshTMenuItem.Enabled = false;
            }
            if (vdc.bvsw == 0)
            {
                CBlockVMenuItem.Enabled = false;
                CBlockTMenuItem.Enabled = false;
            }

            // With any venvtype other than 1, most top-level menus and the file-changing items are
            // switched off. Open, the recent-file entries, End, the display items and the manual
            // and version help items are left as set above.
            if (Protect.aecpro.venvtype != 1)
            {
                FNewMenuItem.Enabled = false;
                FJokenMenuItem.Enabled = false;
                FSaveMenuItem.Enabled = false;
                FSaveASMenuItem.Enabled = false;
                EditMenuItem.Enabled = false;
                CSVInMenuItem.Enabled = false;
                CSVOutMenuItem.Enabled = false;
                JokenMenuItem.Enabled = false;
                CalcuratorMenuItem.Enabled = false;
                TransMenuItem.Enabled = false;
                KoukuMenuItem.Enabled = false;
                PlanMenuItem.Enabled = false;
                PrintMenuItem.Enabled = false;
                DrawMenuItem.Enabled = false;
                ContMenuItem.Enabled = false;
                ToolsMenuItem.Enabled = false;
                HpOptionMenuItem.Enabled = false;
                HpRirekiMenuItem.Enabled = false;
                HpUpdateMenuItem.Enabled = false;
                HpUpdateChkMenuItem.Enabled = false;
                // In this branch sw was never loaded from vopt, so sw[1] is true and both buttons
                // end up enabled.
                ButtonNew.Enabled = sw[1];
                ButtonSave.Enabled = sw[1];
            }
        }

        /// <summary>
        /// メッセージボックスEX
        /// </summary>
        /// <param name="msg">文書</param>
        public static void MsgBox(string msg)
        {
            // The dialog is modal, and the using block disposes it after ShowDialog returns.
            using (MessageBoxEX vform = new MessageBoxEX(msg))
            {
                vform.ShowDialog();
            }
        }

        /// <summary>
        /// メッセージボックスYN
        /// </summary>
        /// <param name="msg">文書</param>
        public static bool MsgBoxYN(string msg)
        {
            using (MessageBoxYN vform = new MessageBoxYN(msg))
            {
                vform.ShowDialog();
                // Only a Result of true gives true; any other value, including a dialog closed
                // without choosing, gives false.
                if (vform.Result == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// メッセージボックスYNC
        /// </summary>
        /// <param name="msg">文書</param>
        public static int MsgBoxYNC(string msg)
        {
            using (MessageBoxYNC vform = new MessageBoxYNC(msg))
            {
                vform.ShowDialog();
                // Yes and No pass through unchanged. Every other Result value, including one that
                // matches neither, is reported as Cancel.
                if (vform.Result == (int)DLG_YNC.Yes)
                {
                    return ((int)DLG_YNC.Yes);
                }
                if (vform.Result == (int)DLG_YNC.No)
                {
                    return ((int)DLG_YNC.No);
                }
                else
                {
                    return ((int)DLG_YNC.Cancel);
                }
            }
        }

        /// <summary>
        /// 現在対象文章の表示
        /// </summary>
        /// <param name="msg">文書</param>
        public void MessageText(string msg)
        {
            Message.Text = msg;
            // Refresh repaints the status strip straight away, so the new text shows even if the
            // caller keeps the UI thread busy afterwards.
            statusStrip1.Refresh();
        }

        /// <summary>
        /// 切違い線他工種との交差問題対応
        /// </summary>
        /// <param name="i">工種番号</param>
        /// <param name="j">比較工種番号</param>
        public bool ATCross(int i, int j)
        {
            // A negative ck or bk on either side makes the method answer false without building
            // any lines.
            if (vat[i].ck < 0) return false; // 切工種 - ライン設定されていない
            if (vat[i].bk < 0) return false; // 盛工種
            if (vat[j].ck < 0) return false; // 切工種 - 比較する対象がライン設定されていない
            if (vat[j].bk < 0) return false; // 盛工種

            // Each polyline holds the start point (xc, yc), one vertex per entry in ku looked up
            // in vukt, then the end point (xb, yb). So ku.Count + 2 points give ku.Count + 1
            // segments; with two ku entries, the four points form three segments.
            double[] ax = new double[vat[i].ku.Count + 2];
            double[] ay = new double[vat[i].ku.Count + 2];
            int k = 0;
            ax[k] = vat[i].xc;
            ay[k] = vat[i].yc;
            k = k + 1;
            for (int l = 0; l < vat[i].ku.Count; l++)
            {
                // Entries of ku are indexes into vukt and must be valid there.
                ax[k] = vukt[vat[i].ku[l]].px;
                ay[k] = vukt[vat[i].ku[l]].py;
                k = k + 1;
            }

            ax[k] = vat[i].xb;
            ay[k] = vat[i].yb;
            k = k + 1;

            double[] bx = new double[vat[j].ku.Count + 2];
            double[] by = new double[vat[j].ku.Count + 2];
            int m = 0;
            bx[m] = vat[j].xc;
            by[m] = vat[j].yc;
            m = m + 1;
            for (int l = 0; l < vat[j].ku.Count; l++)
            {
                bx[m] = vukt[vat[j].ku[l]].px;
                by[m] = vukt[vat[j].ku[l]].py;
                m = m + 1;
            }

            bx[m] = vat[j].xb;
            by[m] = vat[j].yb;
            m = m + 1;

            // xk and yk only receive jcal_ktn's output; their values are never read afterwards.
            double xk = 0.0, yk = 0.0;
            // Every segment of line i is tested against every segment of line j. With 3 and 2
            // segments that makes 6 pairs, unless a shared endpoint skips a pair.
            for (int n = 0; n < k - 1; n++)
            {
                for (int o = 0; o < m - 1; o++)
                {
                    // A pair is skipped when any endpoint of one segment matches an endpoint of
                    // the other within 0.000001 in both X and Y. Lines that only meet at a common
                    // vertex therefore do not count as crossing.
                    if (System.Math.Abs(ax[n] - bx[o]) < 0.000001 && System.Math.Abs(ay[n] - by[o]) < 0.000001)
                    {
                        continue;
                    }
                    if (System.Math.Abs(ax[n] - bx[o + 1]) < 0.000001 && System.Math.Abs(ay[n] - by[o + 1]) < 0.000001)
                    {
                        continue;
                    }
                    if (System.Math.Abs(ax[n + 1] - bx[o]) < 0.000001 && System.Math.Abs(ay[n + 1] - by[o]) < 0.000001)
                    {
                        continue;
                    }
                    if (System.Math.Abs(ax[n + 1] - bx[o + 1]) < 0.000001 && System.Math.Abs(ay[n + 1] - by[o + 1]) < 0.000001)
                    {
                        continue;
                    }
                    // The first pair for which jcal_ktn returns 0 ends the search with true; if no
                    // pair does, the method returns false.
                    if (jcal_ktn(ax[n], ay[n], ax[n + 1], ay[n + 1], bx[o], by[o], bx[o + 1],
                        by[o + 1], out xk, out yk) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// snapshot_save
        /// </summary>
        public void snapshot_save()
        {
            // Copies the current picture into a new bitmap of the picture box's size. The copy
            // becomes buffer_bitmap, and buffer_graphics stays bound to it. pictureBox1.Image must
            // be a Bitmap or the cast throws.
            Bitmap bmp;
            bmp = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            buffer_graphics = Graphics.FromImage(bmp);
            buffer_graphics.DrawImage((Bitmap)pictureBox1.Image, 0, 0);
            buffer_bitmap = bmp;
        }

        /// <summary>
        /// snapshot_save2
        /// </summary>
        public void snapshot_save2(int no, double xx, double yy, Color clr, int sw1, int sw2)
        {
            Bitmap bmp;
            bmp = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            buffer_graphics = Graphics.FromImage(bmp);
            buffer_graphics.DrawImage((Bitmap)pictureBox1.Image, 0, 0);
            // The copy gets a point marker at (xx, yy) in colour clr. The number `no` is drawn
            // next to it only when vdsp.pnsw is 1.
            kpnt_disp(buffer_graphics, xx, yy, clr, sw1);
            if (vdsp.pnsw == 1)
            {
                pntno_disp(buffer_graphics, no, xx, yy, clr, sw2);
            }
            buffer_bitmap = bmp;
        }

        /// <summary>
        /// snapshot_save3
        /// </summary>
        public void snapshot_save3(Graphics g)
        {
            Bitmap bmp;
            bmp = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            buffer_graphics = Graphics.FromImage(bmp);
            // After this line buffer_graphics refers to the caller's g, not to the new blank
            // bitmap, and snapshot_dispose will later dispose g.
            buffer_graphics = g;
            buffer_bitmap = bmp;
        }

        /// <summary>
        /// snapshot_view
        /// </summary>
        public void snapshot_view()
        {
            // Draws buffer_bitmap back over the current picture image at the origin and reassigns
            // it. A snapshot_save call must come first, or buffer_bitmap may be null.
            Graphics g;
            Bitmap bmp;
            bmp = (Bitmap)pictureBox1.Image;
            g = Graphics.FromImage(bmp);
            g.DrawImage(buffer_bitmap, 0, 0);
            pictureBox1.Image = bmp;
        }

        /// <summary>
        /// snapshot_dispose
        /// </summary>
        public void snapshot_dispose()
        {
            // Each buffer is disposed and set to null only if present, so calling this twice, or
            // before any save, does nothing more.
            if (buffer_bitmap != null)
            {
                buffer_bitmap.Dispose();
                buffer_bitmap = null;
            }
            if (buffer_graphics != null)
            {
                buffer_graphics.Dispose();
                buffer_graphics = null;
            }
        }

        /// <summary>
        /// centPosision
        /// </summary>
        /// <param name="xa">起点X座標</param>
        /// <param name="ya">起点Y座標</param>
        /// <param name="xb">終点X座標</param>
        /// <param name="yb">終点Y座標</param>
        /// <param name="width">文字幅</param>
        /// <param name="dl">文字文の左右センタらしい場合は+0.0（プラスを右らしい）</param>
        /// <param name="xk">文字位置X座標</param>
        /// <param name="yk">文字位置Y座標</param>
        /// <param name="rd">角度</param>
        private void centPosision(double xa, double ya, double xb, double yb, double width, double dl, 
            out double xk, out double yk, out double rd)
        {
            double rad = 0.0;
            double alfa;
            double l;

            // l is the straight-line length from (xa, ya) to (xb, yb), and alfa is how far along
            // that line the text starts so that text of the given width is centred.
            l = System.Math.Sqrt((xa - xb) * (xa - xb) + (ya - yb) * (ya - yb));
            alfa = (l - width) / 2.0; // 文字開始位置

            // For coincident points, within 0.001 on both axes, the angle stays 0 and the text
            // lies horizontally.
            if (System.Math.Abs(xa - xb) > 0.001 || System.Math.Abs(ya - yb) > 0.001)
            {
                rad = System.Math.Atan2((yb - ya), (xb - xa));
            }

            // The start point is moved alfa along the line and dl at right angles to it. For
            // example, (0,0) to (10,0) with width 4 and dl 1 gives l = 10, alfa = 3, rad = 0, so
            // xk = 3, yk = 1 and rd = 0.
            xk = xa + alfa * System.Math.Cos(rad) - dl * System.Math.Sin(rad);
            yk = ya + alfa * System.Math.Sin(rad) + dl * System.Math.Cos(rad);
            // rd is rad scaled by 180/PAI, the same scale that g_vkanji expects for its angle
            // argument.
            rd = rad * 180.0 / PAI;
            return;
        }

        ///<summary>
        ///距離用の文字の描画
        ///</summary>
        ///<param name="g">Graphics</param>
        ///<param name="posx">X座標</param>
        ///<param name="posy">Y座標</param>
        ///<param name="size">文字サイズ</param>
        ///<param name="moji">文字列</param>
        ///<param name="rad">傾いた角度（度）</param>
        ///<param name="cl">0:通常の文字,1:選択,2:断面除外</param>
        private void g_vkanji(Graphics g, double posx, double posy, double size, string moji, double rad, int cl)
        {
            // The size is truncated to a whole pixel count, so 12.7 gives a 12-pixel font.
            Font fnt = new Font("ＭＳ ゴシック", (float)(int)size, GraphicsUnit.Pixel);
            // cl values 0 to 4 each pick a fixed colour; any other value, including negatives,
            // uses Bmp_Color.
            SolidBrush sb = new SolidBrush(dClr.CHk_Color);
            if (cl == 0)
            {
                sb.Color = dClr.CHk_Color;
            }
            else if (cl == 1)
            {
                sb.Color = dClr.Sel_Color;
            }
            else if (cl == 2)
            {
                sb.Color = dClr.Ers_Color;
            }
            else if (cl == 3)
            {
                sb.Color = dClr.AMj_Color;
            }
            else if (cl == 4)
            {
                sb.Color = dClr.SMj_Color;
            }
            else
            {
                sb.Color = dClr.Bmp_Color;
            }
            SizeF sz = g.MeasureString(moji, fnt);
            // The transform is saved before translating to the truncated (posx, posy) and rotating
            // by the truncated angle in degrees. Restore below returns g to the caller's
            // transform.
            GraphicsState gs = g.Save();
            g.TranslateTransform((float)(int)posx, (float)(int)posy);
            g.RotateTransform((float)(int)rad);

            //■描画処理
            g.DrawString(moji, fnt, sb, (float)(-(int)sz.Width / 2), (float)(-(int)sz.Height / 2));
            // Drawing at minus half the measured size centres the text on (posx, posy) along the
            // rotated axis.
            g.Restore(gs);
        }

        ///<summary>
        ///横断図 描画（共通部）
        ///</summary>
        ///<param name="g">Graphics</param>
        ///<param name="width">pictureBox1.Width</param>
        ///<param name="height">pictureBox1.Height</param>
        ///<param name="sw">-1:切盛土高線図,0:切盛土高着色図,1:パースビュー(20080422OTA:準備のPICTボタンによる起動時のみ),11:パースビュー(pictボタンによる起動時以外),2:等高線図,12:等高線図(pictボタンによる起動時以外),3:杭分類図,-2:単面プレビュー,-3:断面図,-4:検温図,-5:個別断面図,-6:水路図</param>
        public void dr_dispall(Graphics g, int width, int height, int sw)
        {
            int isw;
            // Only the black fill uses width and height; the frame, grid and legend use fixed
            // pixel positions up to 480.
            g.FillRectangle(Brushes.Black, 0, 0, width, height);
            Pen p = new Pen(dClr.HPn_Color);
            Font fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
            SolidBrush sb = new SolidBrush(dClr.HFn_Color);
            //描画線太さ
            p.Width = 2.0f;
            // The pen is 1 pixel for mode -2, and for mode -3 when calsw is 1 or the TUIKA item's
            // sw is 1; otherwise it stays 2 pixels.
            if (sw == -2)
            {
                p.Width = 1.0f;
            }
            else if (sw == -3)
            {
                if (vdc.calsw == 1)
                {
                    p.Width = 1.0f;
                }
                else if (dw[((int)(DW_Item.TUIKA))].sw == 1)
                {
                    p.Width = 1.0f;
                }
            }
            // Frame lines at 40 and 440 on both axes mark a 400-pixel plotting square inside the
            // 480-pixel area.
            g.DrawLine(p, 0, 40, 480, 40);
            g.DrawLine(p, 0, 440, 480, 440);
            g.DrawLine(p, 40, 0, 40, 480);
            g.DrawLine(p, 440, 0, 440, 480);
            // The same conditions that chose the thin frame pen decide whether a 2-pixel centre
            // cross at 240 is drawn.
            isw = 0;
            if (sw == -2)
            {
                isw = 1;
            }
            else if (sw == -3)
            {
                if (vdc.calsw == 1)
                {
                    isw = 1;
                }
                else if (dw[((int)(DW_Item.TUIKA))].sw == 1)
                {
                    isw = 1;
                }
            }
            if (isw == 1)
            {
                p.Width = 2.0f;
                g.DrawLine(p, 0, 240, 480, 240);
                g.DrawLine(p, 240, 0, 240, 480);
            }
            // The circle at (40, 40), of radius dr_inf.sz * 2, is drawn for mode -1 when calsw is
            // not 1, and for mode -3 when calsw is not 1 and TUIKA's sw is 0.
            isw = 0;
            if (vdc.calsw != 1 && sw == -1)
            {
                isw = 1;
            }
            else if (sw == -3 && vdc.calsw != 1 && dw[((int)(DW_Item.TUIKA))].sw == 0)
            {
                isw = 1;
            }
            if (isw == 1) /* 計画地盤高表示 */
            {
                g.DrawEllipse(p, 40 - dr_inf.sz * 2, 40 - dr_inf.sz * 2, dr_inf.sz * 4, dr_inf.sz * 4);
            }
            p.Width = 1.0f;
            {
                // Solid 1-pixel grid lines run every 40 pixels from 80 to 400, inside the frame.
                for (int n = 80; n < 440; n = n + 40)
                {
                    g.DrawLine(p, 40, n, 440, n);
                    g.DrawLine(p, n, 40, n, 440);
                }
            }
            p.DashStyle = DashStyle.Dot;
            // Dotted lines fall halfway between the solid ones, at 60, 100, and so on up to 420.
            for (int n = 60; n < 440; n = n + 40)
            {
                g.DrawLine(p, 40, n, 440, n);
                g.DrawLine(p, n, 40, n, 440);
            }
            // Only positive modes get a legend. Every positive mode except 3 draws markers at (80,
            // 240) and (400, 240).
            if (sw > 0)
            {
                p.Color = dClr.HYs_Color;
                p.DashStyle = DashStyle.Solid;
                if (sw != 3)
                {
                    g.DrawEllipse(p, 80 - dr_inf.sz * 2, 240 - dr_inf.sz * 2, dr_inf.sz * 4, dr_inf.sz * 4);
                    g.DrawEllipse(p, 80 - dr_inf.sz, 240 - dr_inf.sz, dr_inf.sz * 2, dr_inf.sz * 2);
                    g.DrawEllipse(p, 79, 239, 2, 2);
                    g.DrawEllipse(p, 400 - dr_inf.sz * 2, 240 - dr_inf.sz * 2, dr_inf.sz * 4, dr_inf.sz * 4);
                    g.DrawEllipse(p, 399, 239, 2, 2);
                    // The arrow between the markers is drawn only for modes below 10, so modes 1
                    // and 2 show it and modes 11 and 12 do not.
                    if (sw < 10)
                    {
                        g.DrawLine(p, 80 + dr_inf.sz * 2, 240, 400 - dr_inf.sz * 2, 240);
                        g.DrawLine(p, 400 - dr_inf.sz * 2, 240, 400 - dr_inf.sz * 6, 240 - dr_inf.sz * 2);
                        g.DrawLine(p, 400 - dr_inf.sz * 2, 240, 400 - dr_inf.sz * 6, 240 + dr_inf.sz * 2);
                    }
                    // The two labels appear only when dr_inf.md is 0; the sw != 3 test always
                    // holds inside this branch.
                    if (dr_inf.md == 0 && sw != 3)
                    {
                        sb.Color = dClr.HYs_Color;
                        fnt = new Font("ＭＳ ゴシック", 20, GraphicsUnit.Pixel);
                        g.DrawString("切土", fnt, sb, 60, 220 - dr_inf.sz * 2);
                        g.DrawString("盛土", fnt, sb, 380, 220 - dr_inf.sz * 2);
                    }
                }
                else
                {
                    // Mode 3 draws its legend higher, at y = 160, with an extra centre marker at x
                    // = 240 and an arrow.
                    g.DrawEllipse(p, 100 - dr_inf.sz * 2, 160 - dr_inf.sz * 2, dr_inf.sz * 4, dr_inf.sz * 4);
                    g.DrawEllipse(p, 100 - dr_inf.sz, 160 - dr_inf.sz, dr_inf.sz * 2, dr_inf.sz * 2);
                    g.DrawEllipse(p, 99, 159, 2, 2);
                    g.DrawEllipse(p, 380 - dr_inf.sz * 2, 160 - dr_inf.sz * 2, dr_inf.sz * 4, dr_inf.sz * 4);
                    g.DrawEllipse(p, 379, 159, 2, 2);
                    g.DrawEllipse(p, 240 - dr_inf.sz, 160 - dr_inf.sz, dr_inf.sz * 2, dr_inf.sz * 2);
                    g.DrawLine(p, 100 + dr_inf.sz * 2, 160, 380 - dr_inf.sz * 2, 160);
                    g.DrawLine(p, 380 - dr_inf.sz * 2, 160, 380 - dr_inf.sz * 6, 160 - dr_inf.sz * 2);
                    g.DrawLine(p, 380 - dr_inf.sz * 2, 160, 380 - dr_inf.sz * 6, 160 + dr_inf.sz * 2);
                }
            }
            // Each of the dr_inf.cnt items is drawn with style 0 by the routine for the mode.
            // Modes -1 and 0 share dr_disp, and modes 11 and 12 share dr_yasen11.
            for (int n = 0; n < dr_inf.cnt; n++)
            {
                if (sw == -1)
                {
                    dr_disp(g, n, 0);
                }
                else if (sw == 0)
                {
                    dr_disp(g, n, 0);
                }
                else if (sw == 1)
                {
                    dr_yasen1(g, n, 0);
                }
                else if (sw == 11)
                {
                    dr_yasen11(g, n, 0);
                }
                else if (sw == 2)
                {
                    dr_yasen2(g, n, 0);
                }
                else if (sw == 12)
                {
                    dr_yasen11(g, n, 0);
                }
                else if (sw == 3)
                {
                    dr_yasen3(g, n, 0);
                }
                else if (sw == -2)
                {
                    // In mode -2 the last item gets style 2 when it is at index 1, which means cnt
                    // is 2, and style 1 otherwise; every earlier item gets style 0.
                    if (n == (dr_inf.cnt - 1))
                    {
                        if (n == 1)
                        {
                            dr_disp1(g, n, 2);
                        }
                        else
                        {
                            dr_disp1(g, n, 1);
                        }
                    }
                    else
                    {
                        dr_disp1(g, n, 0);
                    }
                }
                else if (sw == -3)
                {
                    dr_disp2(g, n, 0);
                }
            }
            // A non-negative dr_inf.ps redraws that item with style 1 on top of the others. Modes
            // 3 and -2 have no branch here, so they get no extra redraw.
            if (dr_inf.ps >= 0)
            {
                if (sw == -1)
                {
                    dr_disp(g, dr_inf.ps, 1);
                }
                else if (sw == 0)
                {
                    dr_disp(g, dr_inf.ps, 1);
                }
                else if (sw == 1)
                {
                    dr_yasen1(g, dr_inf.ps, 1);
                }
                else if (sw == 11)
                {
                    dr_yasen11(g, dr_inf.ps, 1);
                }
                else if (sw == 2)
                {
                    dr_yasen2(g, dr_inf.ps, 1);
                }
                else if (sw == 12)
                {
                    dr_yasen11(g, dr_inf.ps, 1);
                }
                else if (sw == -3)
                {
                    dr_disp2(g, dr_inf.ps, 1);
                }
            }
        }
    }
}
