using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Win
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        // メニュー・ツールバー・ステータスバー・描画領域の作成と結合
        private void InitializeComponent()
        {
            // 項目作成: 表示文字, Clickハンドラ, 下位項目
            ToolStripMenuItem M(string text, EventHandler h, params ToolStripItem[] subs)
            {
                ToolStripMenuItem m = new ToolStripMenuItem(text);
                if (h != null) m.Click += h;
                m.DropDownItems.AddRange(subs);
                return m;
            }
            ToolStripSeparator S() => new ToolStripSeparator();
            ToolStripButton B(string text, EventHandler h)
            {
                ToolStripButton b = new ToolStripButton(text);
                b.DisplayStyle = ToolStripItemDisplayStyle.Text;
                b.Click += h;
                return b;
            }
            ToolStripComboBox C(EventHandler h)
            {
                ToolStripComboBox c = new ToolStripComboBox();
                c.DropDownStyle = ComboBoxStyle.DropDownList;
                c.SelectedIndexChanged += h;
                return c;
            }
            ToolStripStatusLabel L() => new ToolStripStatusLabel("");
            EventHandler csvIn = CSVInMenuItem_Click, csvOut = CSVOutMenuItem_Click;
            // 運搬区分(地山/換算/運搬中)の３項目
            ToolStripMenuItem[] JKT(out ToolStripMenuItem j, out ToolStripMenuItem k, out ToolStripMenuItem t) =>
                new[] { j = M("地山", csvOut), k = M("換算", csvOut), t = M("運搬中", csvOut) };

            components = new Container();
            SuspendLayout();

            menuStrip1 = new MenuStrip();
            menuStrip1.Items.AddRange(new ToolStripItem[] {
                FileMenuItem = M("ファイル(&F)", null,
                    FNewMenuItem = M("新規作成(&N)", FNewMenuItem_Click),
                    FOpenMenuItem = M("開く(&O)...", FOpenMenuItem_Click),
                    FJokenMenuItem = M("条件の読込(&J)...", FJokenMenuItem_Click),
                    toolStripSeparator1 = S(),
                    FSaveMenuItem = M("上書き保存(&S)", FSaveMenuItem_Click),
                    FSaveASMenuItem = M("名前を付けて保存(&A)...", FSaveASMenuItem_Click),
                    toolStripSeparator2 = S(),
                    FRireki1MenuItem = M("(&1)", FRirekiMenuItem_Click),
                    FRireki2MenuItem = M("(&2)", FRirekiMenuItem_Click),
                    FRireki3MenuItem = M("(&3)", FRirekiMenuItem_Click),
                    FRireki4MenuItem = M("(&4)", FRirekiMenuItem_Click),
                    FRireki5MenuItem = M("(&5)", FRirekiMenuItem_Click),
                    toolStripSeparator3 = S(),
                    FEndMenuItem = M("終了(&X)", FEndMenuItem_Click)),
                EditMenuItem = M("編集(&E)", null,
                    EKoushiMenuItem = M("格子点", null,
                        EKAddMenuItem = M("追加...", EKAddMenuItem_Click),
                        EKCorrectMenuItem = M("訂正", EKCorrectMenuItem_Click),
                        EKDeleteMenuItem = M("削除", EKDeleteMenuItem_Click),
                        EKAreaDeleteMenuItem = M("範囲指定削除", EKAreaDeleteMenuItem_Click),
                        EKDispMenuItem = M("情報表示(確認)", EKDispMenuItem_Click)),
                    EMeshMenuItem = M("メッシュ土量", null,
                        EMBeforeJMenuItem = M("運土前(地山)の訂正", EMBeforeJMenuItem_Click),
                        EMBeforeKMenuItem = M("運土前(換算)の訂正", EMBeforeKMenuItem_Click),
                        EMAfterKMenuItem = M("運土後(換算)の訂正", EMAfterKMenuItem_Click),
                        EMDispMenuItem = M("確認", EMDispMenuItem_Click)),
                    EBlockMenuItem = M("ブロック土量", null,
                        EBBeforeJMenuItem = M("運土前(地山)の訂正", EBBeforeJMenuItem_Click),
                        EBBeforeKMenuItem = M("運土前(換算)の訂正", EBBeforeKMenuItem_Click),
                        EBAfterKMenuItem = M("運土後(換算)の訂正", EBAfterKMenuItem_Click),
                        EBDispJMenuItem1 = M("確認(地山)", EBDispJMenuItem1_Click),
                        EBDispKMenuItem = M("確認(換算)", EBDispKMenuItem_Click)),
                    EHinMenuItem = M("搬入ブロック", null,
                        EHiAddMenuItem = M("追加", EHiAddMenuItem_Click),
                        EHiCorrectMenuItem = M("訂正", EHiCorrectMenuItem_Click),
                        EHiDeleteMenuItem = M("削除", EHiDeleteMenuItem_Click),
                        EHiMoveMenuItem = M("移動", EHiMoveMenuItem_Click)),
                    EHoutMenuItem = M("搬出ブロック", null,
                        EHoAddMenuItem = M("追加", EHoAddMenuItem_Click),
                        EHoCorrectMenuItem = M("訂正", EHoCorrectMenuItem_Click),
                        EHoDeleteMenuItem = M("削除", EHoDeleteMenuItem_Click),
                        EHoMoveMenuItem = M("移動", EHoMoveMenuItem_Click))),
                DispMenuItem = M("表示(&V)", null,
                    DDataMenuItem = M("表示データ", null,
                        DDKoushiMenuItem = M("格子点", DDKoushiMenuItem_Click),
                        DDMeshBMenuItem = M("メッシュ土量(運土前)", DDMeshBMenuItem_Click),
                        DDMeshUMenuItem = M("メッシュ内運土", DDMeshUMenuItem_Click),
                        DDMeshAMenuItem = M("メッシュ土量(運土後)", DDMeshAMenuItem_Click),
                        DDBlockBMenuItem = M("ブロック土量(運土前)", DDBlockBMenuItem_Click),
                        DDBlockUMenuItem = M("ブロック内運土", DDBlockUMenuItem_Click),
                        DDBlockAMenuItem = M("ブロック土量(運土後)", DDBlockAMenuItem_Click),
                        DDTransSMenuItem = M("手動運土", DDTransSMenuItem_Click),
                        DDTransAMenuItem = M("自動運土", DDTransAMenuItem_Click),
                        DDContMenuItem = M("コンター図", DDContMenuItem_Click)),
                    DOptionMenuItem = M("表示設定...", DOptionMenuItem_Click),
                    DTableMenuItem = M("土量集計表...", DTableMenuItem_Click),
                    // データチェックの４項目には処理がない
                    DCheckMenuItem = M("データチェック", null,
                        DCKoushiMenuItem = M("格子点", null),
                        DCMeshJMenuItem = M("メッシュ土量(地山)", null),
                        DCBlockJMenuItem = M("ブロック土量(地山)", null),
                        DCBlockKMenuItem = M("ブロック土量(換算)", null)),
                    DPointNoMenuItem = M("番号表示", DPointNoMenuItem_Click),
                    toolStripSeparator4 = S(),
                    DAllMenuItem = M("全体表示", DAllMenuItem_Click),
                    DRefreshMenuItem = M("再表示", DRefreshMenuItem_Click),
                    DZinMenuItem = M("拡大", DZinMenuItem_Click),
                    DZoutMenuItem = M("縮小", DZoutMenuItem_Click),
                    DABigMenuItem = M("指定位置拡大", DABigMenuItem_Click),
                    DASmallMenuItem = M("指定位置縮小", DASmallMenuItem_Click),
                    DDragMenuItem = M("画面移動", DDragMenuItem_Click)),
                CSVInMenuItem = M("CSV入力(&I)", null,
                    CiKoushiMenuItem = M("格子点...", csvIn),
                    CiKoushiDMenuItem = M("格子点(層別ファイル)...", CiKoushiDMenuItem_Click),
                    toolStripSeparator5 = S(),
                    CiMeshMenuItem = M("メッシュ土量", null,
                        CiMeshJMenuItem = M("地山", csvIn),
                        CiMeshKMenuItem = M("換算", csvIn)),
                    CiBlockMenuItem = M("ブロック土量", null,
                        CiBlockJMenuItem = M("地山", csvIn),
                        CiBlcokKMenuItem = M("換算", csvIn)),
                    CiHinMenuItem = M("搬入ブロック", csvIn),
                    CiHoutMenuItem = M("搬出ブロック", csvIn),
                    toolStripSeparator6 = S(),
                    CiKPointMenuItem = M("工区境界点", csvIn),
                    CiKLineMenuItem = M("工区境界線", csvIn),
                    CiSPointMenuItem = M("障害点", csvIn),
                    CiSLineMenuItem = M("障害線", csvIn),
                    CiUPointMenuItem = M("迂回点", csvIn),
                    CiPPointMenuItem = M("計画境界点", csvIn),
                    CiPLineMenuItem = M("計画境界線", csvIn)),
                CSVOutMenuItem = M("CSV出力(&O)", null,
                    CoKoushiMenuItem = M("格子点...", csvOut),
                    toolStripSeparator7 = S(),
                    CoMeshBMenuItem = M("メッシュ土量(運土前)", null, JKT(out CoMeshBJMenuItem, out CoMeshBKMenuItem, out CoMeshBTMenuItem)),
                    CoMeshTMenuItem = M("メッシュ内運土", null, JKT(out CoMeshTJMenuItem, out CoMeshTKMenuItem, out CoMeshTTMenuItem)),
                    CoMeshAMenuItem = M("メッシュ土量(運土後)", null, JKT(out CoMeshAJMenuItem, out CoMeshAKMenuItem, out CoMeshATMenuItem)),
                    toolStripSeparator8 = S(),
                    CoBlockBMenuItem = M("ブロック土量(運土前)", null, JKT(out CoBlockBJMenuItem, out CoBlockBKMenuItem, out CoBlockBTMenuItem)),
                    CoBlockTMenuItem = M("ブロック内運土", null, JKT(out CoBlockTJMenuItem, out CoBlockTKMenuItem, out CoBlockTTMenuItem)),
                    CoBlockAMenuItem = M("ブロック土量(運土後)", null, JKT(out CoBlockAJMenuItem, out CoBlockAKMenuItem, out CoBlockATMenuItem)),
                    toolStripSeparator9 = S(),
                    CoTransSMenuItem = M("手動運土(ブロック間)", null, JKT(out CoTransSJMenuItem, out CoTransSKMenuItem, out CoTransSTMenuItem)),
                    CoTransAMenuItem = M("自動運土(ブロック間)", null, JKT(out CoTransAJMenuItem, out CoTransAKMenuItem, out CoTransATMenuItem)),
                    toolStripSeparator10 = S(),
                    CoHinMenuItem = M("搬入ブロック", csvOut),
                    CoHoutMenuItem = M("搬出ブロック", csvOut),
                    toolStripSeparator11 = S(),
                    CoKPointMenuItem = M("工区境界点", csvOut),
                    CoKLineMenuItem = M("工区境界線", csvOut),
                    CoSPointMenuItem = M("障害点", csvOut),
                    CoSLineMenuItem = M("障害線", csvOut),
                    CoUPointMenuItem = M("迂回点", csvOut),
                    CoPPointMenuItem = M("計画境界点", csvOut),
                    CoPLineMenuItem = M("計画境界線", csvOut),
                    toolStripSeparator12 = S(),
                    ExcelSwitchMenuItem = M("CSV出力後にExcelで開く", ExcelSwitchMenuItem_Click)),
                JokenMenuItem = M("条件(&J)", null,
                    JDosouMenuItem = M("土質条件...", JDosouMenuItem_Click),
                    JKentouMenuItem = M("計算条件...", JKentouMenuItem_Click),
                    JHogoMenuItem = M("計算方法...", JHogoMenuItem_Click),
                    JBunruiMenuItem = M("分類条件...", JBunruiMenuItem_Click),
                    toolStripSeparator13 = S(),
                    JDraw1MenuItem = M("図面条件...", JDraw1MenuItem_Click),
                    JDraw2MenuItem = M("レイヤ設定...", JDraw2MenuItem_Click),
                    HBImageMenuItem = M("背景図読込...", HBImageMenuItem_Click)),
                CalcuratorMenuItem = M("計算(&C)", null,
                    CMeshV6MenuItem = M("メッシュ土量計算", CMeshV6MenuItem_Click),
                    CMeshVMenuItem = M("メッシュ土量計算(従来方式)", CMeshVMenuItem_Click),
                    CMeshTMenuItem = M("メッシュ内運土計算", CMeshTMenuItem_Click),
                    toolStripSeparator14 = S(),
                    CBlockVMenuItem = M("ブロック土量計算", CBlockVMenuItem_Click),
                    CBlockTMenuItem = M("ブロック内運土計算", CBlockTMenuItem_Click),
                    toolStripSeparator15 = S(),
                    CTransSMenuItem = M("手動運土計算", CTransSMenuItem_Click),
                    CTransA1MenuItem = M("自動運土計算(1)", CTransAMenuItem_Click),
                    CTransA2MenuItem = M("自動運土計算(2)", CTransAMenuItem_Click),
                    toolStripSeparator32 = S(),
                    TCrossMenuItem = M("自動運土の交差チェック", TCrossMenuItem_Click),
                    toolStripSeparator16 = S(),
                    MeshSwitchMenuItem = M("メッシュ計算を行わない", MeshSwitchMenuItem_Click),
                    BlockSwitchMenuItem = M("ブロック計算を行わない", BlockSwitchMenuItem_Click),
                    CalSwitchMenuItem = M("従来方式で計算", CalSwitchMenuItem_Click)),
                TransMenuItem = M("運土(&T)", null,
                    TSPointMenuItem = M("障害点", null,
                        TSPAddMenuItem = M("追加", TSPAddMenuItem_Click),
                        TSPMoveMenuItem = M("移動", TSPMoveMenuItem_Click),
                        TSPDeleteMenuItem = M("削除", TSPDeleteMenuItem_Click)),
                    TSLineMenuItem = M("障害線", null,
                        TSLAddMenuItem = M("追加", TSLAddMenuItem_Click),
                        TSDeleteMenuItem = M("削除", TSDeleteMenuItem_Click)),
                    TUPointMenuItem = M("迂回点", null,
                        TUPAddMenuItem = M("追加", TUPAddMenuItem_Click),
                        TUPMoveMenuItem = M("移動", TUPMoveMenuItem_Click),
                        TUPDeleteMenuItem = M("削除", TUPDeleteMenuItem_Click)),
                    toolStripSeparator17 = S(),
                    TSTGroupMenuItem = M("運土グループ", TSTGroupMenuItem_Click),
                    TSTransMenuItem = M("手動運土", null,
                        TSTAddMenuItem = M("追加", TSTAddMenuItem_Click),
                        TSTCorrectMenuItem = M("訂正", TSTCorrectMenuItem_Click),
                        TSTDeleteMenuItem = M("削除", null,
                            TSTDel1MenuItem = M("個別", TSTDel1MenuItem_Click),
                            TSTDel2MenuItem = M("一括(グループ)", TSTDel2MenuItem_Click))),
                    toolStripSeparator18 = S(),
                    TVLSelectMenuItem = M("運土量記入(個別)", null,
                        TVLSAdd1MenuItem = M("自動運土", TVLSAdd1MenuItem_Click),
                        TVLSAdd2MenuItem = M("手動運土", TVLSAdd2MenuItem_Click),
                        TVLSDeleteMenuItem = M("削除", TVLSDeleteMenuItem_Click)),
                    // 運土量記入(一括)の４項目には処理がない
                    TVLAllMenuItem = M("運土量記入(一括)", null,
                        TVLASertchMenuItem = M("自動配置", null),
                        TVLASet1MenuItem = M("自動運土", null),
                        TVLASet2MenuItem = M("手動運土", null),
                        TVLADeleteMenuItem = M("全削除", null))),
                KoukuMenuItem = M("工区(&K)", null,
                    KPointMenuItem = M("工区境界点", null,
                        KPointAddMenuItem = M("追加", KPointAddMenuItem_Click),
                        KPointMoveMenuItem = M("移動", KPointMoveMenuItem_Click),
                        KPointDelMenuItem = M("削除", KPointDelMenuItem_Click)),
                    KLineMenuItem = M("工区境界線", null,
                        KLineAddMenuItem = M("追加", KLineAddMenuItem_Click),
                        KLineDelMenuItem = M("削除", KLineDelMenuItem_Click)),
                    KCenterMenuItem = M("工区", null,
                        KCenterAddMenuItem = M("追加", KCenterAddMenuItem_Click),
                        KCenterDelMenuItem = M("削除", KCenterDelMenuItem_Click),
                        KCenterCheckMenuItem = M("確認", KCenterCheckMenuItem_Click))),
                PlanMenuItem = M("計画(&P)", null,
                    PPointMenuItem = M("計画境界点", null,
                        PPointAddMenuItem = M("追加", PPointAddMenuItem_Click),
                        PPointMoveMenuItem = M("移動", PPointMoveMenuItem_Click),
                        PPointDelMenuItem = M("削除", PPointDelMenuItem_Click)),
                    PLineMenuItem = M("計画境界線", null,
                        PLineAddMenuItem = M("追加", PLineAddMenuItem_Click),
                        PLineDelMenuItem = M("削除", PLineDelMenuItem_Click)),
                    toolStripSeparator19 = S(),
                    PSetMenuItem = M("計画高設定", null,
                        PSetType1MenuItem = M("方法1", PSetType1MenuItem_Click),
                        PSetType2MenuItem = M("方法2", PSetType2MenuItem_Click),
                        PSetType3MenuItem = M("方法3", PSetType3MenuItem_Click)),
                    PChangeMenuItem = M("計画高変更", null,
                        PChgAbsoluteMenuItem = M("絶対値", PChgAbsoluteMenuItem_Click),
                        PChgRelativeMenuItem = M("相対値", PChgRelativeMenuItem_Click))),
                // 計算書のチェックリストは処理なし (様式がない)
                PrintMenuItem = M("計算書(&R)", null,
                    PrCheckMenuItem = M("チェックリスト", null),
                    PrKoushiMenuItem = M("格子点計算書", PrKoushiMenuItem_Click),
                    toolStripSeparator20 = S(),
                    PrMVolMenuItem = M("メッシュ土量計算書", PrMVolMenuItem_Click),
                    PrMParaMenuItem = M("メッシュ土量計算書(詳細)", PrMParaMenuItem_Click),
                    PrMTransMenuItem = M("メッシュ内運土計算書", PrMTransMenuItem_Click),
                    toolStripSeparator21 = S(),
                    PrBVolMenuItem = M("ブロック土量計算書", PrBVolMenuItem_Click),
                    PrBTransMenuItem = M("ブロック内運土計算書", PrBTransMenuItem_Click),
                    toolStripSeparator22 = S(),
                    PrATransMenuItem = M("ブロック間運土計算書", PrATransMenuItem_Click),
                    PrKTransMenuItem = M("工区別運土集計", PrKTransMenuItem_Click),
                    PrJConvMenuItem = M("土量換算表", PrJConvMenuItem_Click)),
                DrawMenuItem = M("図面(&D)", null,
                    DrWakuMenuItem = M("図面枠", null,
                        DrWAddMenuItem = M("配置", DrWAddMenuItem_Click),
                        DrWMoveMenuItem = M("移動", DrWMoveMenuItem_Click),
                        DrWDelMenuItem = M("削除", DrWDelMenuItem_Click)),
                    DrKoushiMenuItem = M("格子点図...", DrKoushiMenuItem_Click),
                    toolStripSeparator23 = S(),
                    DrMVolMenuItem = M("メッシュ土量図...", DrMVolMenuItem_Click),
                    DrMPlotMenuItem = M("メッシュ土量プロット図...", DrMPlotMenuItem_Click),
                    DrMTransMenuItem = M("メッシュ内運土図...", DrMTransMenuItem_Click),
                    toolStripSeparator24 = S(),
                    DrBVolMenuItem = M("ブロック土量図...", DrBVolMenuItem_Click),
                    DrBPlotMenuItem = M("ブロック土量プロット図...", DrBPlotMenuItem_Click),
                    DrBTransMenuItem = M("ブロック内運土図...", DrBTransMenuItem_Click),
                    toolStripSeparator25 = S(),
                    DrATransMenuItem = M("ブロック間運土図...", DrATransMenuItem_Click),
                    toolStripSeparator26 = S(),
                    DrCBHeightMenuItem = M("切盛高線図...", DrCBHeightMenuItem_Click),
                    DrVColMenuItem = M("切盛高着色図...", DrVColMenuItem_Click),
                    toolStripSeparator27 = S(),
                    DrPersMenuItem = M("パースビュー", DrPersMenuItem_Click),
                    DrContMenuItem = M("等高線図(コンター図)...", DrContMenuItem_Click),
                    DrAnalysMenuItem = M("地形解析図...", DrAnalysMenuItem_Click)),
                ContMenuItem = M("コンター(&N)", null,
                    ContJokenMenuItem = M("コンター条件...", ContJokenMenuItem_Click),
                    ContAddMenuItem = M("標高記入位置の追加/削除", ContAddMenuItem_Click),
                    ContDelMenuItem = M("標高記入位置の全削除", ContDelMenuItem_Click)),
                ToolsMenuItem = M("ツール(&U)", null,
                    TlPDelMenuItem = M("計画高=0の格子点削除", TlPDelMenuItem_Click),
                    TlGDelMenuItem = M("現況高=0の格子点削除", TlGDelMenuItem_Click),
                    toolStripSeparator28 = S(),
                    TlKDistMenuItem = M("格子間隔の変更...", TlKDistMenuItem_Click),
                    TlVChangeMenuItem = M("土量の一括変更...", TlVChangeMenuItem_Click),
                    toolStripSeparator29 = S(),
                    TlBackReadMenuItem = M("背景図から標高取得...", TlBackReadMenuItem_Click)),
                HelpMenuItem = M("ヘルプ(&H)", null,
                    HpManual1MenuItem = M("商品概説書", HpManual1MenuItem_Click),
                    HpManual2MenuItem = M("操作説明書", HpManual2MenuItem_Click),
                    HpManual3MenuItem = M("入力操作手順書", HpManual3MenuItem_Click),
                    toolStripSeparator30 = S(),
                    HpFAQMenuItem = M("よくあるご質問(&F)...", HpFAQMenuItem_Click),
                    HpUserPageMenuItem = M("ライセンス認証ユーザーページ...", HpUserPageMenuItem_Click),
                    toolStripSeparator31 = S(),
                    HpVersionMenuItem = M("バージョン情報...", HpVersionMenuItem_Click),
                    HpOptionMenuItem = M("オプション...", HpOptionMenuItem_Click),
                    HpRirekiMenuItem = M("更新履歴...", HpRirekiMenuItem_Click),
                    HpUpdateMenuItem = M("更新(&D)", HpUpdateMenuItem_Click),
                    HpUpdateChkMenuItem = M("更新チェック(&U)", HpUpdateChkMenuItem_Click)) });

            toolStrip1 = new ToolStrip();
            toolStrip1.Items.AddRange(new ToolStripItem[] {
                ButtonNew = B("新規作成", FNewMenuItem_Click),
                ButtonOpen = B("開く", FOpenMenuItem_Click),
                ButtonSave = B("上書き保存", FSaveMenuItem_Click),
                SeparatorDisp = S(),
                ButtonZoomIn = B("拡大", DZinMenuItem_Click),
                ButtonZoomOut = B("縮小", DZoutMenuItem_Click),
                ButtonABig = B("指定位置拡大", DABigMenuItem_Click),
                ButtonASmall = B("指定位置縮小", DASmallMenuItem_Click),
                ButtonAll = B("全体表示", DAllMenuItem_Click),
                SeparatorMove = S(),
                ButtonDrag = B("画面移動", DDragMenuItem_Click),
                ButtonNumDisp = B("番号表示", DPointNoMenuItem_Click),
                SeparatorKouku = S(),
                LabelKouku = new ToolStripLabel("工区:"),
                ComboKouku = C(ComboKouku_SelectedIndexChanged),
                SeparatorCont = S(),
                LabelCont = new ToolStripLabel("標高:"),
                ComboCont = C(ComboCont_SelectedIndexChanged),
                SeparatorUndo = S(),
                LabelUndo = new ToolStripLabel("運土グループ:"),
                ComboUndo = C(ComboUndo_SelectedIndexChanged),
                ButtonXY = B("座標入力", ButtonXY_Click) });
            ComboKouku.Items.Add("全体");
            SeparatorCont.Visible = LabelCont.Visible = ComboCont.Visible = false;
            SeparatorUndo.Visible = LabelUndo.Visible = ComboUndo.Visible = false;
            ButtonXY.Visible = false;

            statusStrip1 = new StatusStrip();
            statusStrip1.Items.AddRange(new ToolStripItem[] {
                Label_IX = L(), IX_Value = L(), Label_JY = L(), JY_Value = L(),
                Message = L(), ProgressBar = new ToolStripProgressBar() });
            Message.Spring = true;
            Message.TextAlign = ContentAlignment.MiddleLeft;

            pictureBox1 = new PictureBox();
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.BackColor = Color.Black;
            pictureBox1.MouseDown += pictureBox1_MouseDown;
            pictureBox1.MouseUp += pictureBox1_MouseUp;
            pictureBox1.MouseMove += pictureBox1_MouseMove;
            pictureBox1.MouseEnter += pictureBox1_MouseEnter;
            pictureBox1.MouseLeave += pictureBox1_MouseLeave;

            saveFileDialog1 = new SaveFileDialog();
            openFileDialog1 = new OpenFileDialog();
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;

            ClientSize = new Size(1024, 720);
            Controls.Add(pictureBox1);
            Controls.Add(statusStrip1);
            Controls.Add(toolStrip1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Text = "造成計画計算６ - 無題";
            Load += MainForm_Load;
            FormClosing += MainForm_FormClosing;
            Resize += MainForm_Resize;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
