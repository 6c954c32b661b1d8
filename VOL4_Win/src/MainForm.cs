/*
 * Holds the main window's shared calculation and display state and runs one pass of a two-stage
 * calculation on a BackgroundWorker. When atcal_switch is 1 or 2, atcal calls uktcal and then
 * at_cal. It totals the wt of every vat entry before and after at_cal, and clears vkt if the two
 * totals differ. It then empties vbvbk, vhoutbk and vhiobk and sets the working arrays (kyori,
 * keiro, cv, bv, r, uktc, uktb, rbk, at_rc, at_rb and others) to null. Finally it reports progress
 * and shows either the elapsed time or a cancel message, so those arrays are left null after each
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace VOL4_Win
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		//変数の定義(public)
		public int atcal_switch = 0;
		/// <summary>
		/// atcal sets this to null at the end of every run that passes its entry check, as it does
		/// keiro, cv, bv, r, uktc, uktb, rbk, at_rc and at_rb, so code reading any of them after a
		/// run finds null.
		/// </summary>
		public double[,] kyori;
		public List<int>[,] keiro;
		/// <summary>
		/// Unlike the arrays around it, atcal neither clears this list nor resets keiCnt, so both
		/// keep their contents from one run to the next.
		/// </summary>
		public List<int> keiyu = new List<int>();
		public int keiCnt = 0;
		public int cvcnt;
		public int bvcnt;
		public block[] cv;
		public block[] bv;
		/// <summary>
		/// cvsum and bvsum start at 0.0 but atcal does not reset them, so any accumulation into
		/// them carries over between runs.
		/// </summary>
		public double cvsum = 0.0;
		public double bvsum = 0.0;    
		public double[,] r;
		public int[,] uktc;
		public int[,] uktb;
		public double[,] at_rc;
		public double[,] at_rb;
		public double[,] rbk;
		/// <summary>
		/// Total of vat[i].wt taken by atcal after uktcal and before at_cal; awt is the same total
		/// taken after at_cal. atcal zeroes both at the start of each run and compares them to
		/// decide whether vkt is cleared.
		/// </summary>
		public double bwt = 0;
		public double awt = 0;
		public int ZeroErr = 0;       //ゼロ流量発生の時のエラー処置: 0:排除 1:そのまま 2:最小値
		public int RevErr = 0;        //負流量発生の時のエラー処置: 0:排除 1:そのまま 2:符合反転

		public const double GOSA = 0.0001;
		/// <summary>
		/// Same digits as Math.PI.
		/// </summary>
		public const double PAI = 3.141592653589793;
		public const int DSO = 24; //土量の分類数 (v[], w[] の大きさ)
		public const int lyCount = 42;
		public const int NMAX = 10000;
    
		public int dsizex;
		public int dsizey;
		public int dcentx;
		public int dcenty;
		public double vsizex;
		public double vsizey;
		public double vcentx;
		public double vcenty;
		public double vxmax;
		public double vxmin;
		public double vymax;
		public double vymin;

		public int n_cut;      //メッシュ数(充填) : k
		public int n_cut_kbn;      //メッシュ数(充填)計算区分
		public int n_bank;     //メッシュ数(オーバーバンク) : j
		public int n_bank_kbn;     //メッシュ数(オーバーバンク)計算区分
		public int n_trs;      //メッシュ数(横ラテ区間) : i

		public int wd_n;    //凡例ウインドウ移動
		public double wd_x;
		public double wd_y;

		public PopUpForm popf;    //xsec4p用

		public int mv6_sw = 0; //MainV6でメニュー改修時追加用
		public int zumen_cnt = 0;   //xsec4p用
		public int cnt_pltsw = 0;    //xsec4p用

		public Cursor pHand;    //トレーサー設置用手カーソルインスタンス
		public Cursor gHand;    //横ラテ配置用手カーソルインスタンス
		public Cursor magnify;    //拡大用虫眼鏡カーソルインスタンス
		public Cursor mCursor;    //メッシュ設置/移動用カーソルインスタンス
		public Cursor pCursor;    //平面図追加/移動用カーソルインスタンス

		//ダブルバッファ用
		public Bitmap buffer_bitmap = null;
		public Graphics buffer_graphics = null;

		//スナップショット撮影用
		public int snapshot_flag = 0;
		public int screen_flag = 0;

		//選択画面座標最小値
		public int ssxmin = 10000;
		public int ssymin = 10000;

		//タイマー定義
		public System.Windows.Forms.Timer timer;

		//ファイル取り扱い用 フラグの定義
		public int firstFlag = 0;
		public int viewFlag = 0;    //垂直図フラグ
		public int bgggsw = 0;      //ビット画像　gg方向
		public int bgkksw = 0;      //ビット画像　kk方向
		public int bgc = 0;         //ビット画像　初期化

		/// <summary>
		/// atcal times itself with a local Stopwatch, not with this field.
		/// </summary>
		public Stopwatch stopwatch;
		public TimeSpan wheelTime;

		private System.ComponentModel.IContainer components;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem FileMenuItem;
		private ToolStripMenuItem FNewMenuItem;
		private ToolStripMenuItem FOpenMenuItem;
		private ToolStripMenuItem FJokenMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem FSaveMenuItem;
		private ToolStripMenuItem FSaveASMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem FRireki1MenuItem;
		private ToolStripMenuItem FRireki2MenuItem;
		private ToolStripMenuItem FRireki3MenuItem;
		private ToolStripMenuItem FRireki4MenuItem;
		private ToolStripMenuItem FRireki5MenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem FEndMenuItem;
		private ToolStripMenuItem EditMenuItem;
		private ToolStripMenuItem EKoushiMenuItem;
		private ToolStripMenuItem EKAddMenuItem;
		private ToolStripMenuItem EKCorrectMenuItem;
		private ToolStripMenuItem EKDeleteMenuItem;
		private ToolStripMenuItem EKAreaDeleteMenuItem;
		private ToolStripMenuItem EKDispMenuItem;
		private ToolStripMenuItem EMeshMenuItem;
		private ToolStripMenuItem EMBeforeJMenuItem;
		private ToolStripMenuItem EMBeforeKMenuItem;
		private ToolStripMenuItem EMAfterKMenuItem;
		private ToolStripMenuItem EMDispMenuItem;
		private ToolStripMenuItem EBlockMenuItem;
		private ToolStripMenuItem EBBeforeJMenuItem;
		private ToolStripMenuItem EBBeforeKMenuItem;
		private ToolStripMenuItem EBAfterKMenuItem;
		private ToolStripMenuItem EBDispJMenuItem1;
		private ToolStripMenuItem EBDispKMenuItem;
		private ToolStripMenuItem EHinMenuItem;
		private ToolStripMenuItem EHiAddMenuItem;
		private ToolStripMenuItem EHiCorrectMenuItem;
		private ToolStripMenuItem EHiDeleteMenuItem;
		private ToolStripMenuItem EHiMoveMenuItem;
		private ToolStripMenuItem EHoutMenuItem;
		private ToolStripMenuItem EHoAddMenuItem;
		private ToolStripMenuItem EHoCorrectMenuItem;
		private ToolStripMenuItem EHoDeleteMenuItem;
		private ToolStripMenuItem EHoMoveMenuItem;
		private ToolStripMenuItem DispMenuItem;
		private ToolStripMenuItem DDataMenuItem;
		private ToolStripMenuItem DDKoushiMenuItem;
		private ToolStripMenuItem DDMeshBMenuItem;
		private ToolStripMenuItem DDMeshUMenuItem;
		private ToolStripMenuItem DDMeshAMenuItem;
		private ToolStripMenuItem DDBlockBMenuItem;
		private ToolStripMenuItem DDBlockUMenuItem;
		private ToolStripMenuItem DDBlockAMenuItem;
		private ToolStripMenuItem DDTransSMenuItem;
		private ToolStripMenuItem DDTransAMenuItem;
		private ToolStripMenuItem DDContMenuItem;
		private ToolStripMenuItem DOptionMenuItem;
		private ToolStripMenuItem DTableMenuItem;
		private ToolStripMenuItem DCheckMenuItem;
		private ToolStripMenuItem DCKoushiMenuItem;
		private ToolStripMenuItem DCMeshJMenuItem;
		private ToolStripMenuItem DCBlockJMenuItem;
		private ToolStripMenuItem DCBlockKMenuItem;
		private ToolStripMenuItem DPointNoMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem DAllMenuItem;
		private ToolStripMenuItem DRefreshMenuItem;
		private ToolStripMenuItem DZinMenuItem;
		private ToolStripMenuItem DZoutMenuItem;
		private ToolStripMenuItem DABigMenuItem;
		private ToolStripMenuItem DASmallMenuItem;
		private ToolStripMenuItem DDragMenuItem;
		private ToolStripMenuItem CSVInMenuItem;
		private ToolStripMenuItem CiKoushiMenuItem;
		private ToolStripMenuItem CiKoushiDMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem CiMeshMenuItem;
		private ToolStripMenuItem CiMeshJMenuItem;
		private ToolStripMenuItem CiMeshKMenuItem;
		private ToolStripMenuItem CiBlockMenuItem;
		private ToolStripMenuItem CiBlockJMenuItem;
		private ToolStripMenuItem CiBlcokKMenuItem;
		private ToolStripMenuItem CiHinMenuItem;
		private ToolStripMenuItem CiHoutMenuItem;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem CiKPointMenuItem;
		private ToolStripMenuItem CiKLineMenuItem;
		private ToolStripMenuItem CiSPointMenuItem;
		private ToolStripMenuItem CiSLineMenuItem;
		private ToolStripMenuItem CiUPointMenuItem;
		private ToolStripMenuItem CiPPointMenuItem;
		private ToolStripMenuItem CiPLineMenuItem;
		private ToolStripMenuItem CSVOutMenuItem;
		private ToolStripMenuItem CoKoushiMenuItem;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem CoMeshBMenuItem;
		private ToolStripMenuItem CoMeshBJMenuItem;
		private ToolStripMenuItem CoMeshBKMenuItem;
		private ToolStripMenuItem CoMeshBTMenuItem;
		private ToolStripMenuItem CoMeshTMenuItem;
		private ToolStripMenuItem CoMeshTJMenuItem;
		private ToolStripMenuItem CoMeshTKMenuItem;
		private ToolStripMenuItem CoMeshTTMenuItem;
		private ToolStripMenuItem CoMeshAMenuItem;
		private ToolStripMenuItem CoMeshAJMenuItem;
		private ToolStripMenuItem CoMeshAKMenuItem;
		private ToolStripMenuItem CoMeshATMenuItem;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem CoBlockBMenuItem;
		private ToolStripMenuItem CoBlockBJMenuItem;
		private ToolStripMenuItem CoBlockBKMenuItem;
		private ToolStripMenuItem CoBlockBTMenuItem;
		private ToolStripMenuItem CoBlockTMenuItem;
		private ToolStripMenuItem CoBlockTJMenuItem;
		private ToolStripMenuItem CoBlockTKMenuItem;
		private ToolStripMenuItem CoBlockTTMenuItem;
		private ToolStripMenuItem CoBlockAMenuItem;
		private ToolStripMenuItem CoBlockAJMenuItem;
		private ToolStripMenuItem CoBlockAKMenuItem;
		private ToolStripMenuItem CoBlockATMenuItem;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripMenuItem CoTransSMenuItem;
		private ToolStripMenuItem CoTransSJMenuItem;
		private ToolStripMenuItem CoTransSKMenuItem;
		private ToolStripMenuItem CoTransSTMenuItem;
		private ToolStripMenuItem CoTransAMenuItem;
		private ToolStripMenuItem CoTransAJMenuItem;
		private ToolStripMenuItem CoTransAKMenuItem;
		private ToolStripMenuItem CoTransATMenuItem;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripMenuItem CoHinMenuItem;
		private ToolStripMenuItem CoHoutMenuItem;
		private ToolStripSeparator toolStripSeparator11;
		private ToolStripMenuItem CoKPointMenuItem;
		private ToolStripMenuItem CoKLineMenuItem;
		private ToolStripMenuItem CoSPointMenuItem;
		private ToolStripMenuItem CoSLineMenuItem;
		private ToolStripMenuItem CoUPointMenuItem;
		private ToolStripMenuItem CoPPointMenuItem;
		private ToolStripMenuItem CoPLineMenuItem;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripMenuItem ExcelSwitchMenuItem;
		private ToolStripMenuItem JokenMenuItem;
		private ToolStripMenuItem JDosouMenuItem;
		private ToolStripMenuItem JKentouMenuItem;
		private ToolStripMenuItem JHogoMenuItem;
		private ToolStripMenuItem JBunruiMenuItem;
		private ToolStripSeparator toolStripSeparator13;
		private ToolStripMenuItem JDraw1MenuItem;
		private ToolStripMenuItem JDraw2MenuItem;
		private ToolStripMenuItem HBImageMenuItem;
		private ToolStripMenuItem CalcuratorMenuItem;
		private ToolStripMenuItem CMeshVMenuItem;
		private ToolStripMenuItem CMeshTMenuItem;
		private ToolStripSeparator toolStripSeparator14;
		private ToolStripMenuItem CBlockVMenuItem;
		private ToolStripMenuItem CBlockTMenuItem;
		private ToolStripSeparator toolStripSeparator15;
		private ToolStripMenuItem CTransSMenuItem;
		private ToolStripMenuItem CTransA1MenuItem;
		private ToolStripMenuItem CTransA2MenuItem;
		private ToolStripSeparator toolStripSeparator16;
		private ToolStripMenuItem MeshSwitchMenuItem;
		private ToolStripMenuItem BlockSwitchMenuItem;
		private ToolStripMenuItem TransMenuItem;
		private ToolStripMenuItem TSPointMenuItem;
		private ToolStripMenuItem TSPAddMenuItem;
		private ToolStripMenuItem TSPMoveMenuItem;
		private ToolStripMenuItem TSPDeleteMenuItem;
		private ToolStripMenuItem TSLineMenuItem;
		private ToolStripMenuItem TSLAddMenuItem;
		private ToolStripMenuItem TSDeleteMenuItem;
		private ToolStripMenuItem TUPointMenuItem;
		private ToolStripMenuItem TUPAddMenuItem;
		private ToolStripMenuItem TUPMoveMenuItem;
		private ToolStripMenuItem TUPDeleteMenuItem;
		private ToolStripSeparator toolStripSeparator17;
		private ToolStripMenuItem TSTGroupMenuItem;
		private ToolStripMenuItem TSTransMenuItem;
		private ToolStripMenuItem TSTAddMenuItem;
		private ToolStripMenuItem TSTCorrectMenuItem;
		private ToolStripMenuItem TSTDeleteMenuItem;
		private ToolStripMenuItem TSTDel1MenuItem;
		private ToolStripMenuItem TSTDel2MenuItem;
		private ToolStripSeparator toolStripSeparator18;
		private ToolStripMenuItem TVLSelectMenuItem;
		private ToolStripMenuItem TVLSAdd1MenuItem;
		private ToolStripMenuItem TVLSAdd2MenuItem;
		private ToolStripMenuItem TVLSDeleteMenuItem;
		private ToolStripMenuItem TVLAllMenuItem;
		private ToolStripMenuItem TVLASertchMenuItem;
		private ToolStripMenuItem TVLASet1MenuItem;
		private ToolStripMenuItem TVLASet2MenuItem;
		private ToolStripMenuItem TVLADeleteMenuItem;
		private ToolStripMenuItem KoukuMenuItem;
		private ToolStripMenuItem KPointMenuItem;
		private ToolStripMenuItem KPointAddMenuItem;
		private ToolStripMenuItem KPointMoveMenuItem;
		private ToolStripMenuItem KPointDelMenuItem;
		private ToolStripMenuItem KLineMenuItem;
		private ToolStripMenuItem KLineAddMenuItem;
		private ToolStripMenuItem KLineDelMenuItem;
		private ToolStripMenuItem KCenterMenuItem;
		private ToolStripMenuItem KCenterAddMenuItem;
		private ToolStripMenuItem KCenterDelMenuItem;
		private ToolStripMenuItem KCenterCheckMenuItem;
		private ToolStripMenuItem PlanMenuItem;
		private ToolStripMenuItem PPointMenuItem;
		private ToolStripMenuItem PPointAddMenuItem;
		private ToolStripMenuItem PPointMoveMenuItem;
		private ToolStripMenuItem PPointDelMenuItem;
		private ToolStripMenuItem PLineMenuItem;
		private ToolStripMenuItem PLineAddMenuItem;
		private ToolStripMenuItem PLineDelMenuItem;
		private ToolStripSeparator toolStripSeparator19;
		private ToolStripMenuItem PSetMenuItem;
		private ToolStripMenuItem PSetType1MenuItem;
		private ToolStripMenuItem PSetType2MenuItem;
		private ToolStripMenuItem PSetType3MenuItem;
		private ToolStripMenuItem PChangeMenuItem;
		private ToolStripMenuItem PChgAbsoluteMenuItem;
		private ToolStripMenuItem PChgRelativeMenuItem;
		private ToolStripMenuItem PrintMenuItem;
		private ToolStripMenuItem PrCheckMenuItem;
		private ToolStripMenuItem PrKoushiMenuItem;
		private ToolStripSeparator toolStripSeparator20;
		private ToolStripMenuItem PrMVolMenuItem;
		private ToolStripMenuItem PrMTransMenuItem;
		private ToolStripSeparator toolStripSeparator21;
		private ToolStripMenuItem PrBVolMenuItem;
		private ToolStripMenuItem PrBTransMenuItem;
		private ToolStripSeparator toolStripSeparator22;
		private ToolStripMenuItem PrATransMenuItem;
		private ToolStripMenuItem PrJConvMenuItem;
		private ToolStripMenuItem DrawMenuItem;
		private ToolStripMenuItem DrWakuMenuItem;
		private ToolStripMenuItem DrWAddMenuItem;
		private ToolStripMenuItem DrWMoveMenuItem;
		private ToolStripMenuItem DrWDelMenuItem;
		private ToolStripMenuItem DrKoushiMenuItem;
		private ToolStripSeparator toolStripSeparator23;
		private ToolStripMenuItem DrMVolMenuItem;
		private ToolStripMenuItem DrMPlotMenuItem;
		private ToolStripMenuItem DrMTransMenuItem;
		private ToolStripSeparator toolStripSeparator24;
		private ToolStripMenuItem DrBVolMenuItem;
		private ToolStripMenuItem DrBPlotMenuItem;
		private ToolStripMenuItem DrBTransMenuItem;
		private ToolStripSeparator toolStripSeparator25;
		private ToolStripMenuItem DrATransMenuItem;
		private ToolStripSeparator toolStripSeparator26;
		private ToolStripMenuItem DrCBHeightMenuItem;
		private ToolStripMenuItem DrVColMenuItem;
		private ToolStripSeparator toolStripSeparator27;
		private ToolStripMenuItem DrPersMenuItem;
		private ToolStripMenuItem DrContMenuItem;
		private ToolStripMenuItem DrAnalysMenuItem;
		private ToolStripMenuItem ContMenuItem;
		private ToolStripMenuItem ContJokenMenuItem;
		private ToolStripMenuItem ContAddMenuItem;
		private ToolStripMenuItem ContDelMenuItem;
		private ToolStripMenuItem ToolsMenuItem;
		private ToolStripMenuItem TlPDelMenuItem;
		private ToolStripMenuItem TlGDelMenuItem;
		private ToolStripSeparator toolStripSeparator28;
		private ToolStripMenuItem TlKDistMenuItem;
		private ToolStripMenuItem TlVChangeMenuItem;
		private ToolStripSeparator toolStripSeparator29;
		private ToolStripMenuItem TlBackReadMenuItem;
		private ToolStripMenuItem HelpMenuItem;
		private ToolStripMenuItem HpManual1MenuItem;
		private ToolStripMenuItem HpManual2MenuItem;
		private ToolStripMenuItem HpManual3MenuItem;
		private ToolStripMenuItem HpVersionMenuItem;
		private ToolStripMenuItem HpOptionMenuItem;
		private ToolStripMenuItem HpRirekiMenuItem;
		private ToolStripMenuItem HpUpdateMenuItem;
		private ToolStripMenuItem HpUpdateChkMenuItem;
		private StatusStrip statusStrip1;
		private ToolStrip toolStrip1;
		private ToolStripButton ButtonNew;
		private ToolStripButton ButtonOpen;
		private ToolStripButton ButtonSave;
		private ToolStripSeparator SeparatorDisp;
		private ToolStripButton ButtonZoomIn;
		private ToolStripButton ButtonZoomOut;
		private ToolStripButton ButtonABig;
		private ToolStripButton ButtonASmall;
		private ToolStripButton ButtonAll;
		private ToolStripSeparator SeparatorMove;
		private ToolStripButton ButtonDrag;
		private ToolStripButton ButtonNumDisp;
		private PictureBox pictureBox1;
		private ToolStripSeparator SeparatorKouku;
		private ToolStripSeparator SeparatorCont;
		private ToolStripSeparator SeparatorUndo;
		private ToolStripComboBox ComboKouku;
		private ToolStripComboBox ComboCont;
		private ToolStripLabel LabelUndo;
		private ToolStripComboBox ComboUndo;
		private ToolStripButton ButtonXY;
		private ToolStripStatusLabel Label_IX;
		private ToolStripStatusLabel IX_Value;
		private ToolStripStatusLabel Label_JY;
		private ToolStripStatusLabel JY_Value;
		private ToolStripStatusLabel Message;
		private ToolStripProgressBar ProgressBar;
		private SaveFileDialog saveFileDialog1;
		private OpenFileDialog openFileDialog1;
		private BackgroundWorker backgroundWorker1;
		private ToolStripMenuItem HpFAQMenuItem;
		private ToolStripSeparator toolStripSeparator30;
		private ToolStripSeparator toolStripSeparator31;
		private ToolStripMenuItem TCrossMenuItem;
		private ToolStripSeparator toolStripSeparator32;
		private ToolStripMenuItem PrKTransMenuItem;
		private ToolStripLabel LabelKouku;
		private ToolStripLabel LabelCont;
		private ToolStripMenuItem HpUserPageMenuItem;
		private ToolStripMenuItem PrMParaMenuItem;
		private ToolStripMenuItem CMeshV6MenuItem;
		private ToolStripMenuItem CalSwitchMenuItem;

		/// <summary>
		/// Runs one calculation pass and returns the number of vat entries left afterwards, or 0
		/// without touching any state when atcal_switch is outside 1..2. A return of 0 can also
		/// mean that vat ended up empty, so the result alone does not tell a skipped run from an
		/// empty one. bgWorker is used for the final progress report and is passed on to uktcal and
		/// at_cal.
		/// </summary>
		public int atcal(BackgroundWorker bgWorker)
		{            
			// The entry guard lets only 1 or 2 through. The field defaults to 0, so atcal does
			// nothing until the switch is set; negatives and values of 3 or more are also
			// rejected.
			if(atcal_switch < 1)
				return 0;

			if(atcal_switch > 2)
				return 0;

			Stopwatch sw = new System.Diagnostics.Stopwatch();
			// Timing starts before uktcal, so the reported time covers both stages plus the list
			// clearing and array release that follow.
			sw.Start();

			// uktcal runs on every accepted call, before the first weight total is taken.
			uktcal(bgWorker);

			// Both totals are zeroed here so sums from a previous run cannot leak into this run's
			// comparison.
			bwt = 0;
			awt = 0;
			// Sums the weights as they stand before at_cal; for example, three entries with wt 10,
			// 20 and 30 give bwt = 60.
			for (int i = 0; i < vat.Count; i++)
			{
				bwt += vat[i].wt;
			}

			// atcal_switch is re-read here rather than assumed. It was 1 or 2 at entry, so at_cal
			// is skipped only if the field dropped to 0 or below while uktcal ran.
			if (atcal_switch > 0)
				at_cal(bgWorker);
            
			// When at_cal was skipped, this sums the same entries in the same order, so awt comes
			// out equal to bwt and vkt is kept.
			for(int i=0; i<vat.Count; i++)
			{
				awt += vat[i].wt;
			}

			// The doubles are compared exactly, so any change in the total, however small, empties
			// vkt. For example, bwt = 60 with awt = 58.5 clears it, while awt = 60 keeps it. Only
			// totals are compared, so entries whose changes cancel out to the same sum leave vkt
			// intact.
			if (bwt != awt)
			{
				vkt.Clear();
			}

			// These three lists are emptied on every accepted run, whether or not at_cal ran and
			// whether or not the weights changed.
			vbvbk.Clear();
			vhoutbk.Clear();
			vhiobk.Clear();

			//メモリ解放
			kyori = null;
			// The release happens after a cancel as well as after a completed run, and nothing
			// later in atcal allocates these arrays again.
			keiro = null;
			cv = null;
			bv = null;
			v = null;
			r = null;
			uktc = null;
			uktb = null;
			rbk = null;
			cn = null;
			bn = null;
			at_rc = null;
			at_rb = null;

			// The watch is stopped before the message box, so the time the box stays open is not
			// counted.
			sw.Stop();

			atcal_msg = "";

			// BackgroundWorker.ReportProgress throws InvalidOperationException unless the worker
			// has WorkerReportsProgress set to true. The percentage passed here comes from rndm,
			// not from any measure of work done.
			bgWorker.ReportProgress(rndm.Next(100));

			// A zero here means the switch was changed to 0 during the run, since the entry guard
			// rejects 0. In that case the cancel message is shown instead of the timing.
			if (atcal_switch == 0)
			{
				MsgBox("処理を中止しました");
			}
			else
			{
				// TimeSpan.Hours excludes whole days, so a run of 25 hours would show as 1 hour.
				// For a run of 3725 seconds, the {0,2}-style fields right-align each part in width
				// 2, giving " 1時間  2分  5秒".
				TimeSpan ts = sw.Elapsed;
				MsgBox(string.Format("計算時間 = {0,2}時間 {1,2}分 {2,2}秒 ", ts.Hours, ts.Minutes, ts.Seconds));
			}

			// vat is returned by count even after a cancel, so callers get the number of entries
			// as uktcal and at_cal left them.
			return vat.Count;
		}
	}
}
