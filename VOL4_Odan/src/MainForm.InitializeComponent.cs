/*
 * Builds the main window's menus, toolbar, drawing panel, status bar and three context menus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public partial class MainForm : Form
    {
        #region コンポーネントの初期化
        /// <summary>
        /// Toolbar buttons and context items reuse the menu handlers, so changing one changes every
        /// entry point.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new global::System.Windows.Forms.MenuStrip();
            this.FileMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.NewFileMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.OpenFileMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.JokenReadMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.OverWriteMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.SaveAsNameMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new global::System.Windows.Forms.ToolStripSeparator();
            this.CsvReadMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CsvWriteMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new global::System.Windows.Forms.ToolStripSeparator();
            this.Rereki1MenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.Rereki2MenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.Rereki3MenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.Rereki4MenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.Rereki5MenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new global::System.Windows.Forms.ToolStripSeparator();
            this.EndMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DispMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.AllDispMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.ZoomInMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.ZoomOutMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.AreaInMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.AreaOutMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.AreaMoveMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanmenMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanAddMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanEditMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanDeleteMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanCheckMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new global::System.Windows.Forms.ToolStripSeparator();
            this.MouseModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DrawModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.MouseEditModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.PointAddMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.PointMoveMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.PointDeleteMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new global::System.Windows.Forms.ToolStripSeparator();
            this.VerticalPointMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CrossPointMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanCopyMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new global::System.Windows.Forms.ToolStripSeparator();
            this.MouseModeEndMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanDrawModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DrawJokenMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DrawWakuMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.DanDrawMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new global::System.Windows.Forms.ToolStripSeparator();
            this.DanDrawEndMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.SetModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.SetDosouMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.SetDispMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new global::System.Windows.Forms.ToolStripSeparator();
            this.DataConvMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new global::System.Windows.Forms.ToolStripSeparator();
            this.PrintSheetMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.ExcelSheetMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.ManualMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.VersionMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new global::System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new global::System.Windows.Forms.ToolStripLabel();
            this.ComboBox_Name = new global::System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator10 = new global::System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new global::System.Windows.Forms.ToolStripLabel();
            this.ComboBox_Dosou = new global::System.Windows.Forms.ToolStripComboBox();
            this.NewButton = new global::System.Windows.Forms.ToolStripButton();
            this.OpenButton = new global::System.Windows.Forms.ToolStripButton();
            this.SaveButton = new global::System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new global::System.Windows.Forms.ToolStripSeparator();
            this.CsvInButton = new global::System.Windows.Forms.ToolStripButton();
            this.CsvOutButton = new global::System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new global::System.Windows.Forms.ToolStripSeparator();
            this.AllDispButton = new global::System.Windows.Forms.ToolStripButton();
            this.ZoomInButton = new global::System.Windows.Forms.ToolStripButton();
            this.ZoomOutButton = new global::System.Windows.Forms.ToolStripButton();
            this.AreaInButton = new global::System.Windows.Forms.ToolStripButton();
            this.AreaOutButton = new global::System.Windows.Forms.ToolStripButton();
            this.AreaMoveButton = new global::System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new global::System.Windows.Forms.ToolStripSeparator();
            this.DispSetButton = new global::System.Windows.Forms.ToolStripButton();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
            this.statusStrip1 = new global::System.Windows.Forms.StatusStrip();
            this.StatusLabel = new global::System.Windows.Forms.ToolStripStatusLabel();
            this.XYStatusLabel = new global::System.Windows.Forms.ToolStripStatusLabel();
            this.openFileDialog1 = new global::System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new global::System.Windows.Forms.SaveFileDialog();
            this.contextMenuStrip1 = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.CDanAddMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDanEditMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDanDeketeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CMouseModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDrawModeMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.CPointAddMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CPointMoveMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CPointDeleteMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CVerticalPointMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CCrossPointMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDanCopyMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CMouseModeEndMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip3 = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.CDrawJokenMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDrawWakuMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDanDrawMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.CDanDrawEndMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog1 = new global::System.Windows.Forms.ColorDialog();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.contextMenuStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new global::System.Drawing.Font("Yu Gothic UI", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.menuStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.FileMenuItem,
            this.DispMenuItem,
            this.DanmenMenuItem,
            this.MouseEditModeMenuItem,
            this.DanDrawModeMenuItem,
            this.SetModeMenuItem,
            this.HelpMenuItem});
            this.menuStrip1.Location = new global::System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new global::System.Drawing.Size(1008, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileMenuItem
            // 
            this.FileMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.NewFileMenuItem,
            this.OpenFileMenuItem,
            this.JokenReadMenuItem,
            this.OverWriteMenuItem,
            this.SaveAsNameMenuItem,
            this.toolStripSeparator1,
            this.CsvReadMenuItem,
            this.CsvWriteMenuItem,
            this.toolStripSeparator2,
            this.Rereki1MenuItem,
            this.Rereki2MenuItem,
            this.Rereki3MenuItem,
            this.Rereki4MenuItem,
            this.Rereki5MenuItem,
            this.toolStripSeparator3,
            this.EndMenuItem});
            this.FileMenuItem.Name = "FileMenuItem";
            this.FileMenuItem.Size = new global::System.Drawing.Size(67, 20);
            this.FileMenuItem.Text = "ファイル(&F)";
            // 
            // NewFileMenuItem
            // 
            this.NewFileMenuItem.Name = "NewFileMenuItem";
            this.NewFileMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.NewFileMenuItem.Text = "新規(&N)";
            this.NewFileMenuItem.Click += new global::System.EventHandler(this.NewFileMenuItem_Click);
            // 
            // OpenFileMenuItem
            // 
            this.OpenFileMenuItem.Name = "OpenFileMenuItem";
            this.OpenFileMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.OpenFileMenuItem.Text = "開く(&O)";
            this.OpenFileMenuItem.Click += new global::System.EventHandler(this.OpenFileMenuItem_Click);
            // 
            // JokenReadMenuItem
            // 
            this.JokenReadMenuItem.Name = "JokenReadMenuItem";
            this.JokenReadMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.JokenReadMenuItem.Text = "条件読込(&J)";
            this.JokenReadMenuItem.Click += new global::System.EventHandler(this.JokenReadMenuItem_Click);
            // 
            // OverWriteMenuItem
            // 
            this.OverWriteMenuItem.Name = "OverWriteMenuItem";
            this.OverWriteMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.OverWriteMenuItem.Text = "上書保存(&R)";
            this.OverWriteMenuItem.Click += new global::System.EventHandler(this.OverWriteMenuItem_Click);
            // 
            // SaveAsNameMenuItem
            // 
            this.SaveAsNameMenuItem.Name = "SaveAsNameMenuItem";
            this.SaveAsNameMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.SaveAsNameMenuItem.Text = "名前を付けて保存(&W)";
            this.SaveAsNameMenuItem.Click += new global::System.EventHandler(this.SaveAsNameMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new global::System.Drawing.Size(177, 6);
            // 
            // CsvReadMenuItem
            // 
            this.CsvReadMenuItem.Name = "CsvReadMenuItem";
            this.CsvReadMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.CsvReadMenuItem.Text = "CSV読み込み(&I)";
            this.CsvReadMenuItem.Click += new global::System.EventHandler(this.CsvReadMenuItem_Click);
            // 
            // CsvWriteMenuItem
            // 
            this.CsvWriteMenuItem.Name = "CsvWriteMenuItem";
            this.CsvWriteMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.CsvWriteMenuItem.Text = "CSV書き出し(&O)";
            this.CsvWriteMenuItem.Click += new global::System.EventHandler(this.CsvWriteMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new global::System.Drawing.Size(177, 6);
            // 
            // Rereki1MenuItem
            // 
            this.Rereki1MenuItem.Name = "Rereki1MenuItem";
            this.Rereki1MenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.Rereki1MenuItem.Text = "履歴１(&1)";
            this.Rereki1MenuItem.Visible = false;
            this.Rereki1MenuItem.Click += new global::System.EventHandler(this.RerekiMenuItem_Click);
            // 
            // Rereki2MenuItem
            // 
            this.Rereki2MenuItem.Name = "Rereki2MenuItem";
            this.Rereki2MenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.Rereki2MenuItem.Text = "履歴２(&2)";
            this.Rereki2MenuItem.Visible = false;
            this.Rereki2MenuItem.Click += new global::System.EventHandler(this.RerekiMenuItem_Click);
            // 
            // Rereki3MenuItem
            // 
            this.Rereki3MenuItem.Name = "Rereki3MenuItem";
            this.Rereki3MenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.Rereki3MenuItem.Text = "履歴３(&3)";
            this.Rereki3MenuItem.Visible = false;
            this.Rereki3MenuItem.Click += new global::System.EventHandler(this.RerekiMenuItem_Click);
            // 
            // Rereki4MenuItem
            // 
            this.Rereki4MenuItem.Name = "Rereki4MenuItem";
            this.Rereki4MenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.Rereki4MenuItem.Text = "履歴４(&4)";
            this.Rereki4MenuItem.Visible = false;
            this.Rereki4MenuItem.Click += new global::System.EventHandler(this.RerekiMenuItem_Click);
            // 
            // Rereki5MenuItem
            // 
            this.Rereki5MenuItem.Name = "Rereki5MenuItem";
            this.Rereki5MenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.Rereki5MenuItem.Text = "履歴５(&5)";
            this.Rereki5MenuItem.Visible = false;
            this.Rereki5MenuItem.Click += new global::System.EventHandler(this.RerekiMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new global::System.Drawing.Size(177, 6);
            this.toolStripSeparator3.Visible = false;
            // 
            // EndMenuItem
            // 
            this.EndMenuItem.Name = "EndMenuItem";
            this.EndMenuItem.Size = new global::System.Drawing.Size(180, 22);
            this.EndMenuItem.Text = "終了(&X)";
            this.EndMenuItem.Click += new global::System.EventHandler(this.EndMenuItem_Click);
            // 
            // DispMenuItem
            // 
            this.DispMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.AllDispMenuItem,
            this.ZoomInMenuItem,
            this.ZoomOutMenuItem,
            this.AreaInMenuItem,
            this.AreaOutMenuItem,
            this.AreaMoveMenuItem});
            this.DispMenuItem.Name = "DispMenuItem";
            this.DispMenuItem.Size = new global::System.Drawing.Size(59, 20);
            this.DispMenuItem.Text = "表示(&D)";
            // 
            // AllDispMenuItem
            // 
            this.AllDispMenuItem.Name = "AllDispMenuItem";
            this.AllDispMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.AllDispMenuItem.Text = "全表示(&A)";
            this.AllDispMenuItem.Click += new global::System.EventHandler(this.AllDispMenuItem_Click);
            // 
            // ZoomInMenuItem
            // 
            this.ZoomInMenuItem.Name = "ZoomInMenuItem";
            this.ZoomInMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.ZoomInMenuItem.Text = "ズームイン(&I)";
            this.ZoomInMenuItem.Click += new global::System.EventHandler(this.ZoomInMenuItem_Click);
            // 
            // ZoomOutMenuItem
            // 
            this.ZoomOutMenuItem.Name = "ZoomOutMenuItem";
            this.ZoomOutMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.ZoomOutMenuItem.Text = "ズームアウト(&O)";
            this.ZoomOutMenuItem.Click += new global::System.EventHandler(this.ZoomOutMenuItem_Click);
            // 
            // AreaInMenuItem
            // 
            this.AreaInMenuItem.Name = "AreaInMenuItem";
            this.AreaInMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.AreaInMenuItem.Text = "領域拡大(&B)";
            this.AreaInMenuItem.Click += new global::System.EventHandler(this.AreaInMenuItem_Click);
            // 
            // AreaOutMenuItem
            // 
            this.AreaOutMenuItem.Name = "AreaOutMenuItem";
            this.AreaOutMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.AreaOutMenuItem.Text = "領域縮小(&S)";
            this.AreaOutMenuItem.Click += new global::System.EventHandler(this.AreaOutMenuItem_Click);
            // 
            // AreaMoveMenuItem
            // 
            this.AreaMoveMenuItem.Name = "AreaMoveMenuItem";
            this.AreaMoveMenuItem.Size = new global::System.Drawing.Size(143, 22);
            this.AreaMoveMenuItem.Text = "画面移動(&M)";
            this.AreaMoveMenuItem.Click += new global::System.EventHandler(this.AreaMoveMenuItem_Click);
            // 
            // DanmenMenuItem
            // 
            this.DanmenMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.DanAddMenuItem,
            this.DanEditMenuItem,
            this.DanDeleteMenuItem,
            this.DanCheckMenuItem,
            this.toolStripSeparator4,
            this.MouseModeMenuItem,
            this.DrawModeMenuItem});
            this.DanmenMenuItem.Name = "DanmenMenuItem";
            this.DanmenMenuItem.Size = new global::System.Drawing.Size(57, 20);
            this.DanmenMenuItem.Text = "断面(&E)";
            // 
            // DanAddMenuItem
            // 
            this.DanAddMenuItem.Name = "DanAddMenuItem";
            this.DanAddMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.DanAddMenuItem.Text = "断面追加(&A)";
            this.DanAddMenuItem.Click += new global::System.EventHandler(this.DanAddMenuItem_Click);
            // 
            // DanEditMenuItem
            // 
            this.DanEditMenuItem.Name = "DanEditMenuItem";
            this.DanEditMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.DanEditMenuItem.Text = "断面編集(&E)";
            this.DanEditMenuItem.Click += new global::System.EventHandler(this.DanEditMenuItem_Click);
            // 
            // DanDeleteMenuItem
            // 
            this.DanDeleteMenuItem.Name = "DanDeleteMenuItem";
            this.DanDeleteMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.DanDeleteMenuItem.Text = "断面削除(&D)";
            this.DanDeleteMenuItem.Click += new global::System.EventHandler(this.DanDeleteMenuItem_Click);
            // 
            // DanCheckMenuItem
            // 
            this.DanCheckMenuItem.Name = "DanCheckMenuItem";
            this.DanCheckMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.DanCheckMenuItem.Text = "断面チェック(&C)";
            this.DanCheckMenuItem.Click += new global::System.EventHandler(this.DanCheckMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new global::System.Drawing.Size(143, 6);
            // 
            // MouseModeMenuItem
            // 
            this.MouseModeMenuItem.Name = "MouseModeMenuItem";
            this.MouseModeMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.MouseModeMenuItem.Text = "マウス編集(&M)";
            this.MouseModeMenuItem.Click += new global::System.EventHandler(this.MouseModeMenuItem_Click);
            // 
            // DrawModeMenuItem
            // 
            this.DrawModeMenuItem.Name = "DrawModeMenuItem";
            this.DrawModeMenuItem.Size = new global::System.Drawing.Size(146, 22);
            this.DrawModeMenuItem.Text = "横断作図(&Z)";
            this.DrawModeMenuItem.Click += new global::System.EventHandler(this.DrawModeMenuItem_Click);
            // 
            // MouseEditModeMenuItem
            // 
            this.MouseEditModeMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.PointAddMenuItem,
            this.PointMoveMenuItem,
            this.PointDeleteMenuItem,
            this.toolStripSeparator5,
            this.VerticalPointMenuItem,
            this.CrossPointMenuItem,
            this.DanCopyMenuItem,
            this.toolStripSeparator6,
            this.MouseModeEndMenuItem});
            this.MouseEditModeMenuItem.Name = "MouseEditModeMenuItem";
            this.MouseEditModeMenuItem.Size = new global::System.Drawing.Size(89, 20);
            this.MouseEditModeMenuItem.Text = "マウス編集(&M)";
            // 
            // PointAddMenuItem
            // 
            this.PointAddMenuItem.Name = "PointAddMenuItem";
            this.PointAddMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.PointAddMenuItem.Text = "点の追加(&A)";
            this.PointAddMenuItem.Click += new global::System.EventHandler(this.PointAddMenuItem_Click);
            // 
            // PointMoveMenuItem
            // 
            this.PointMoveMenuItem.Name = "PointMoveMenuItem";
            this.PointMoveMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.PointMoveMenuItem.Text = "点の移動(&M)";
            this.PointMoveMenuItem.Click += new global::System.EventHandler(this.PointMoveMenuItem_Click);
            // 
            // PointDeleteMenuItem
            // 
            this.PointDeleteMenuItem.Name = "PointDeleteMenuItem";
            this.PointDeleteMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.PointDeleteMenuItem.Text = "点の削除(&D)";
            this.PointDeleteMenuItem.Click += new global::System.EventHandler(this.PointDeleteMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new global::System.Drawing.Size(160, 6);
            // 
            // VerticalPointMenuItem
            // 
            this.VerticalPointMenuItem.Name = "VerticalPointMenuItem";
            this.VerticalPointMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.VerticalPointMenuItem.Text = "鉛直点追加(&P)";
            this.VerticalPointMenuItem.Click += new global::System.EventHandler(this.VerticalPointMenuItem_Click);
            // 
            // CrossPointMenuItem
            // 
            this.CrossPointMenuItem.Name = "CrossPointMenuItem";
            this.CrossPointMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CrossPointMenuItem.Text = "交点へ移動(&K)";
            this.CrossPointMenuItem.Click += new global::System.EventHandler(this.CrossPointMenuItem_Click);
            // 
            // DanCopyMenuItem
            // 
            this.DanCopyMenuItem.Name = "DanCopyMenuItem";
            this.DanCopyMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.DanCopyMenuItem.Text = "断面のコピー(&C)";
            this.DanCopyMenuItem.Click += new global::System.EventHandler(this.DanCopyMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new global::System.Drawing.Size(160, 6);
            // 
            // MouseModeEndMenuItem
            // 
            this.MouseModeEndMenuItem.Name = "MouseModeEndMenuItem";
            this.MouseModeEndMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.MouseModeEndMenuItem.Text = "マウス編集終了(&E)";
            this.MouseModeEndMenuItem.Click += new global::System.EventHandler(this.MouseModeEndMenuItem_Click);
            // 
            // DanDrawModeMenuItem
            // 
            this.DanDrawModeMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.DrawJokenMenuItem,
            this.DrawWakuMenuItem,
            this.DanDrawMenuItem,
            this.toolStripSeparator7,
            this.DanDrawEndMenuItem});
            this.DanDrawModeMenuItem.Name = "DanDrawModeMenuItem";
            this.DanDrawModeMenuItem.Size = new global::System.Drawing.Size(82, 20);
            this.DanDrawModeMenuItem.Text = "横断作図(&Z)";
            // 
            // DrawJokenMenuItem
            // 
            this.DrawJokenMenuItem.Name = "DrawJokenMenuItem";
            this.DrawJokenMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.DrawJokenMenuItem.Text = "作図条件(&J)";
            this.DrawJokenMenuItem.Click += new global::System.EventHandler(this.DrawJokenMenuItem_Click);
            // 
            // DrawWakuMenuItem
            // 
            this.DrawWakuMenuItem.Name = "DrawWakuMenuItem";
            this.DrawWakuMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.DrawWakuMenuItem.Text = "作図枠配置(&W)";
            this.DrawWakuMenuItem.Click += new global::System.EventHandler(this.DrawWakuMenuItem_Click);
            // 
            // DanDrawMenuItem
            // 
            this.DanDrawMenuItem.Name = "DanDrawMenuItem";
            this.DanDrawMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.DanDrawMenuItem.Text = "横断図作図(&D)";
            this.DanDrawMenuItem.Click += new global::System.EventHandler(this.DanDrawMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new global::System.Drawing.Size(157, 6);
            // 
            // DanDrawEndMenuItem
            // 
            this.DanDrawEndMenuItem.Name = "DanDrawEndMenuItem";
            this.DanDrawEndMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.DanDrawEndMenuItem.Text = "横断作図終了(&E)";
            this.DanDrawEndMenuItem.Click += new global::System.EventHandler(this.DanDrawEndMenuItem_Click);
            // 
            // SetModeMenuItem
            // 
            this.SetModeMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.SetDosouMenuItem,
            this.SetDispMenuItem,
            this.toolStripSeparator8,
            this.DataConvMenuItem,
            this.toolStripSeparator9,
            this.PrintSheetMenuItem,
            this.ExcelSheetMenuItem});
            this.SetModeMenuItem.Name = "SetModeMenuItem";
            this.SetModeMenuItem.Size = new global::System.Drawing.Size(57, 20);
            this.SetModeMenuItem.Text = "設定(&S)";
            // 
            // SetDosouMenuItem
            // 
            this.SetDosouMenuItem.Name = "SetDosouMenuItem";
            this.SetDosouMenuItem.Size = new global::System.Drawing.Size(141, 22);
            this.SetDosouMenuItem.Text = "土層条件(&D)";
            this.SetDosouMenuItem.Click += new global::System.EventHandler(this.SetDosouMenuItem_Click);
            // 
            // SetDispMenuItem
            // 
            this.SetDispMenuItem.Name = "SetDispMenuItem";
            this.SetDispMenuItem.Size = new global::System.Drawing.Size(141, 22);
            this.SetDispMenuItem.Text = "画面設定(&C)";
            this.SetDispMenuItem.Click += new global::System.EventHandler(this.SetDispMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new global::System.Drawing.Size(138, 6);
            // 
            // DataConvMenuItem
            // 
            this.DataConvMenuItem.Name = "DataConvMenuItem";
            this.DataConvMenuItem.Size = new global::System.Drawing.Size(141, 22);
            this.DataConvMenuItem.Text = "データ変換(&H)";
            this.DataConvMenuItem.Click += new global::System.EventHandler(this.DataConvMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new global::System.Drawing.Size(138, 6);
            // 
            // PrintSheetMenuItem
            // 
            this.PrintSheetMenuItem.Name = "PrintSheetMenuItem";
            this.PrintSheetMenuItem.Size = new global::System.Drawing.Size(141, 22);
            this.PrintSheetMenuItem.Text = "帳票印刷(&P)";
            this.PrintSheetMenuItem.Click += new global::System.EventHandler(this.PrintSheetMenuItem_Click);
            // 
            // ExcelSheetMenuItem
            // 
            this.ExcelSheetMenuItem.Name = "ExcelSheetMenuItem";
            this.ExcelSheetMenuItem.Size = new global::System.Drawing.Size(141, 22);
            this.ExcelSheetMenuItem.Text = "Excel出力(&E)";
            this.ExcelSheetMenuItem.Click += new global::System.EventHandler(this.ExcelSheetMenuItem_Click);
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.ManualMenuItem,
            this.VersionMenuItem});
            this.HelpMenuItem.Name = "HelpMenuItem";
            this.HelpMenuItem.Size = new global::System.Drawing.Size(65, 20);
            this.HelpMenuItem.Text = "ヘルプ(&H)";
            // 
            // ManualMenuItem
            // 
            this.ManualMenuItem.Name = "ManualMenuItem";
            this.ManualMenuItem.Size = new global::System.Drawing.Size(157, 22);
            this.ManualMenuItem.Text = "操作説明書(&H)";
            this.ManualMenuItem.Click += new global::System.EventHandler(this.ManualMenuItem_Click);
            // 
            // VersionMenuItem
            // 
            this.VersionMenuItem.Name = "VersionMenuItem";
            this.VersionMenuItem.Size = new global::System.Drawing.Size(157, 22);
            this.VersionMenuItem.Text = "バージョン情報(&V)";
            this.VersionMenuItem.Click += new global::System.EventHandler(this.VersionMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new global::System.Drawing.Size(32, 28);
            this.toolStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.ComboBox_Name,
            this.toolStripSeparator10,
            this.toolStripLabel2,
            this.ComboBox_Dosou,
            this.NewButton,
            this.OpenButton,
            this.SaveButton,
            this.toolStripSeparator11,
            this.CsvInButton,
            this.CsvOutButton,
            this.toolStripSeparator12,
            this.AllDispButton,
            this.ZoomInButton,
            this.ZoomOutButton,
            this.AreaInButton,
            this.AreaOutButton,
            this.AreaMoveButton,
            this.toolStripSeparator13,
            this.DispSetButton});
            this.toolStrip1.Location = new global::System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new global::System.Drawing.Size(1008, 35);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new global::System.Drawing.Font("Yu Gothic UI", 10F);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new global::System.Drawing.Size(65, 32);
            this.toolStripLabel1.Text = "断面名称";
            // 
            // ComboBox_Name
            // 
            this.ComboBox_Name.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_Name.FlatStyle = global::System.Windows.Forms.FlatStyle.Standard;
            this.ComboBox_Name.Font = new global::System.Drawing.Font("Yu Gothic UI", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ComboBox_Name.Name = "ComboBox_Name";
            this.ComboBox_Name.Size = new global::System.Drawing.Size(121, 35);
            this.ComboBox_Name.SelectedIndexChanged += new global::System.EventHandler(this.ComboBox_Name_SelectedIndexChanged);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new global::System.Drawing.Size(6, 35);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Font = new global::System.Drawing.Font("Yu Gothic UI", 10F);
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new global::System.Drawing.Size(79, 32);
            this.toolStripLabel2.Text = "　土層名称";
            // 
            // ComboBox_Dosou
            // 
            this.ComboBox_Dosou.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_Dosou.FlatStyle = global::System.Windows.Forms.FlatStyle.Standard;
            this.ComboBox_Dosou.Font = new global::System.Drawing.Font("Yu Gothic UI", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ComboBox_Dosou.Items.AddRange(new global::System.Object[] {
            "計 画 高",
            "現 況 高",
            "軟 岩 Ⅰ",
            "軟 岩 Ⅱ",
            "中 硬 岩",
            "硬    岩",
            "予 備 １",
            "予 備 ２",
            "予 備 ３",
            "予 備 ４",
            "予 備 ５",
            "予 備 ６"});
            this.ComboBox_Dosou.Name = "ComboBox_Dosou";
            this.ComboBox_Dosou.Size = new global::System.Drawing.Size(121, 35);
            this.ComboBox_Dosou.SelectedIndexChanged += new global::System.EventHandler(this.ComboBox_Dosou_SelectedIndexChanged);
            // 
            // NewButton
            // 
            this.NewButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.NewButton.Image = ((global::System.Drawing.Image)(resources.GetObject("NewButton.Image")));
            this.NewButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.NewButton.Name = "NewButton";
            this.NewButton.Size = new global::System.Drawing.Size(36, 32);
            this.NewButton.Click += new global::System.EventHandler(this.NewFileMenuItem_Click);
            // 
            // OpenButton
            // 
            this.OpenButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OpenButton.Image = ((global::System.Drawing.Image)(resources.GetObject("OpenButton.Image")));
            this.OpenButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Size = new global::System.Drawing.Size(36, 32);
            this.OpenButton.Click += new global::System.EventHandler(this.OpenFileMenuItem_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveButton.Image = ((global::System.Drawing.Image)(resources.GetObject("SaveButton.Image")));
            this.SaveButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new global::System.Drawing.Size(36, 32);
            this.SaveButton.Click += new global::System.EventHandler(this.OverWriteMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new global::System.Drawing.Size(6, 35);
            // 
            // CsvInButton
            // 
            this.CsvInButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CsvInButton.Image = ((global::System.Drawing.Image)(resources.GetObject("CsvInButton.Image")));
            this.CsvInButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.CsvInButton.Name = "CsvInButton";
            this.CsvInButton.Size = new global::System.Drawing.Size(36, 32);
            this.CsvInButton.Click += new global::System.EventHandler(this.CsvReadMenuItem_Click);
            // 
            // CsvOutButton
            // 
            this.CsvOutButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CsvOutButton.Image = ((global::System.Drawing.Image)(resources.GetObject("CsvOutButton.Image")));
            this.CsvOutButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.CsvOutButton.Name = "CsvOutButton";
            this.CsvOutButton.Size = new global::System.Drawing.Size(36, 32);
            this.CsvOutButton.Click += new global::System.EventHandler(this.CsvWriteMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new global::System.Drawing.Size(6, 35);
            // 
            // AllDispButton
            // 
            this.AllDispButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AllDispButton.Image = ((global::System.Drawing.Image)(resources.GetObject("AllDispButton.Image")));
            this.AllDispButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.AllDispButton.Name = "AllDispButton";
            this.AllDispButton.Size = new global::System.Drawing.Size(36, 32);
            this.AllDispButton.Click += new global::System.EventHandler(this.AllDispMenuItem_Click);
            // 
            // ZoomInButton
            // 
            this.ZoomInButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomInButton.Image = ((global::System.Drawing.Image)(resources.GetObject("ZoomInButton.Image")));
            this.ZoomInButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.ZoomInButton.Name = "ZoomInButton";
            this.ZoomInButton.Size = new global::System.Drawing.Size(36, 32);
            this.ZoomInButton.Click += new global::System.EventHandler(this.ZoomInMenuItem_Click);
            // 
            // ZoomOutButton
            // 
            this.ZoomOutButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomOutButton.Image = ((global::System.Drawing.Image)(resources.GetObject("ZoomOutButton.Image")));
            this.ZoomOutButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.ZoomOutButton.Name = "ZoomOutButton";
            this.ZoomOutButton.Size = new global::System.Drawing.Size(36, 32);
            this.ZoomOutButton.Click += new global::System.EventHandler(this.ZoomOutMenuItem_Click);
            // 
            // AreaInButton
            // 
            this.AreaInButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AreaInButton.Image = ((global::System.Drawing.Image)(resources.GetObject("AreaInButton.Image")));
            this.AreaInButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.AreaInButton.Name = "AreaInButton";
            this.AreaInButton.Size = new global::System.Drawing.Size(36, 32);
            this.AreaInButton.Click += new global::System.EventHandler(this.AreaInMenuItem_Click);
            // 
            // AreaOutButton
            // 
            this.AreaOutButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AreaOutButton.Image = ((global::System.Drawing.Image)(resources.GetObject("AreaOutButton.Image")));
            this.AreaOutButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.AreaOutButton.Name = "AreaOutButton";
            this.AreaOutButton.Size = new global::System.Drawing.Size(36, 32);
            this.AreaOutButton.Click += new global::System.EventHandler(this.AreaOutMenuItem_Click);
            // 
            // AreaMoveButton
            // 
            this.AreaMoveButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AreaMoveButton.Image = ((global::System.Drawing.Image)(resources.GetObject("AreaMoveButton.Image")));
            this.AreaMoveButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.AreaMoveButton.Name = "AreaMoveButton";
            this.AreaMoveButton.Size = new global::System.Drawing.Size(36, 32);
            this.AreaMoveButton.Click += new global::System.EventHandler(this.AreaMoveMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new global::System.Drawing.Size(6, 35);
            // 
            // DispSetButton
            // 
            this.DispSetButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DispSetButton.Image = ((global::System.Drawing.Image)(resources.GetObject("DispSetButton.Image")));
            this.DispSetButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.DispSetButton.Name = "DispSetButton";
            this.DispSetButton.Size = new global::System.Drawing.Size(36, 32);
            this.DispSetButton.Click += new global::System.EventHandler(this.SetDispMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
            | global::System.Windows.Forms.AnchorStyles.Left)
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = global::System.Drawing.Color.Black;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new global::System.Drawing.Point(0, 60);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(1008, 650);
            this.panel1.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = global::System.Drawing.Color.Black;
            this.pictureBox1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new global::System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new global::System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new global::System.Drawing.Size(1008, 650);
            this.pictureBox1.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseClick += new global::System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            this.pictureBox1.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new global::System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new global::System.Drawing.Font("Yu Gothic UI", 9F, global::System.Drawing.FontStyle.Bold);
            this.statusStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel,
            this.XYStatusLabel});
            this.statusStrip1.Location = new global::System.Drawing.Point(0, 707);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new global::System.Drawing.Size(1008, 22);
            this.statusStrip1.TabIndex = 3;
            // 
            // StatusLabel
            // 
            this.StatusLabel.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusLabel.ForeColor = global::System.Drawing.Color.Red;
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new global::System.Drawing.Size(225, 17);
            this.StatusLabel.Text = "マウス(右)でポップアップメニューが表示されます";
            this.StatusLabel.TextAlign = global::System.Drawing.ContentAlignment.BottomCenter;
            // 
            // XYStatusLabel
            // 
            this.XYStatusLabel.Name = "XYStatusLabel";
            this.XYStatusLabel.Size = new global::System.Drawing.Size(0, 17);
            this.XYStatusLabel.Visible = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.CDanAddMenuItem,
            this.CDanEditMenuItem,
            this.CDanDeketeMenuItem,
            this.CMouseModeMenuItem,
            this.CDrawModeMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new global::System.Drawing.Size(150, 114);
            // 
            // CDanAddMenuItem
            // 
            this.CDanAddMenuItem.Name = "CDanAddMenuItem";
            this.CDanAddMenuItem.Size = new global::System.Drawing.Size(149, 22);
            this.CDanAddMenuItem.Text = "断面追加(&A)";
            this.CDanAddMenuItem.Click += new global::System.EventHandler(this.DanAddMenuItem_Click);
            // 
            // CDanEditMenuItem
            // 
            this.CDanEditMenuItem.Name = "CDanEditMenuItem";
            this.CDanEditMenuItem.Size = new global::System.Drawing.Size(149, 22);
            this.CDanEditMenuItem.Text = "断面編集(&E)";
            this.CDanEditMenuItem.Click += new global::System.EventHandler(this.DanEditMenuItem_Click);
            // 
            // CDanDeketeMenuItem
            // 
            this.CDanDeketeMenuItem.Name = "CDanDeketeMenuItem";
            this.CDanDeketeMenuItem.Size = new global::System.Drawing.Size(149, 22);
            this.CDanDeketeMenuItem.Text = "断面削除(D)";
            this.CDanDeketeMenuItem.Click += new global::System.EventHandler(this.DanDeleteMenuItem_Click);
            // 
            // CMouseModeMenuItem
            // 
            this.CMouseModeMenuItem.Name = "CMouseModeMenuItem";
            this.CMouseModeMenuItem.Size = new global::System.Drawing.Size(149, 22);
            this.CMouseModeMenuItem.Text = "マウス編集(&M)";
            this.CMouseModeMenuItem.Click += new global::System.EventHandler(this.MouseModeMenuItem_Click);
            // 
            // CDrawModeMenuItem
            // 
            this.CDrawModeMenuItem.Name = "CDrawModeMenuItem";
            this.CDrawModeMenuItem.Size = new global::System.Drawing.Size(149, 22);
            this.CDrawModeMenuItem.Text = "横断図作図(&Z)";
            this.CDrawModeMenuItem.Click += new global::System.EventHandler(this.DrawModeMenuItem_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.CPointAddMenuItem,
            this.CPointMoveMenuItem,
            this.CPointDeleteMenuItem,
            this.CVerticalPointMenuItem,
            this.CCrossPointMenuItem,
            this.CDanCopyMenuItem,
            this.CMouseModeEndMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new global::System.Drawing.Size(164, 158);
            // 
            // CPointAddMenuItem
            // 
            this.CPointAddMenuItem.Name = "CPointAddMenuItem";
            this.CPointAddMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CPointAddMenuItem.Text = "点の追加(&A)";
            this.CPointAddMenuItem.Click += new global::System.EventHandler(this.PointAddMenuItem_Click);
            // 
            // CPointMoveMenuItem
            // 
            this.CPointMoveMenuItem.Name = "CPointMoveMenuItem";
            this.CPointMoveMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CPointMoveMenuItem.Text = "点の移動(&M)";
            this.CPointMoveMenuItem.Click += new global::System.EventHandler(this.PointMoveMenuItem_Click);
            // 
            // CPointDeleteMenuItem
            // 
            this.CPointDeleteMenuItem.Name = "CPointDeleteMenuItem";
            this.CPointDeleteMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CPointDeleteMenuItem.Text = "点の削除(&D)";
            this.CPointDeleteMenuItem.Click += new global::System.EventHandler(this.PointDeleteMenuItem_Click);
            // 
            // CVerticalPointMenuItem
            // 
            this.CVerticalPointMenuItem.Name = "CVerticalPointMenuItem";
            this.CVerticalPointMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CVerticalPointMenuItem.Text = "鉛直点挿入(&P)";
            this.CVerticalPointMenuItem.Click += new global::System.EventHandler(this.VerticalPointMenuItem_Click);
            // 
            // CCrossPointMenuItem
            // 
            this.CCrossPointMenuItem.Name = "CCrossPointMenuItem";
            this.CCrossPointMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CCrossPointMenuItem.Text = "交点へ移動(&K)";
            this.CCrossPointMenuItem.Click += new global::System.EventHandler(this.CrossPointMenuItem_Click);
            // 
            // CDanCopyMenuItem
            // 
            this.CDanCopyMenuItem.Name = "CDanCopyMenuItem";
            this.CDanCopyMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CDanCopyMenuItem.Text = "断面のコピー(&C)";
            this.CDanCopyMenuItem.Click += new global::System.EventHandler(this.DanCopyMenuItem_Click);
            // 
            // CMouseModeEndMenuItem
            // 
            this.CMouseModeEndMenuItem.Name = "CMouseModeEndMenuItem";
            this.CMouseModeEndMenuItem.Size = new global::System.Drawing.Size(163, 22);
            this.CMouseModeEndMenuItem.Text = "マウス編集終了(&E)";
            this.CMouseModeEndMenuItem.Click += new global::System.EventHandler(this.MouseModeEndMenuItem_Click);
            // 
            // contextMenuStrip3
            // 
            this.contextMenuStrip3.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.CDrawJokenMenuItem,
            this.CDrawWakuMenuItem,
            this.CDanDrawMenuItem,
            this.CDanDrawEndMenuItem});
            this.contextMenuStrip3.Name = "contextMenuStrip3";
            this.contextMenuStrip3.Size = new global::System.Drawing.Size(161, 92);
            // 
            // CDrawJokenMenuItem
            // 
            this.CDrawJokenMenuItem.Name = "CDrawJokenMenuItem";
            this.CDrawJokenMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.CDrawJokenMenuItem.Text = "作図条件(&J)";
            this.CDrawJokenMenuItem.Click += new global::System.EventHandler(this.DrawJokenMenuItem_Click);
            // 
            // CDrawWakuMenuItem
            // 
            this.CDrawWakuMenuItem.Name = "CDrawWakuMenuItem";
            this.CDrawWakuMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.CDrawWakuMenuItem.Text = "作図枠配置(&W)";
            this.CDrawWakuMenuItem.Click += new global::System.EventHandler(this.DrawWakuMenuItem_Click);
            // 
            // CDanDrawMenuItem
            // 
            this.CDanDrawMenuItem.Name = "CDanDrawMenuItem";
            this.CDanDrawMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.CDanDrawMenuItem.Text = "横断図作図(&D)";
            this.CDanDrawMenuItem.Click += new global::System.EventHandler(this.DanDrawMenuItem_Click);
            // 
            // CDanDrawEndMenuItem
            // 
            this.CDanDrawEndMenuItem.Name = "CDanDrawEndMenuItem";
            this.CDanDrawEndMenuItem.Size = new global::System.Drawing.Size(160, 22);
            this.CDanDrawEndMenuItem.Text = "横断作図終了(&E)";
            this.CDanDrawEndMenuItem.Click += new global::System.EventHandler(this.DanDrawEndMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(1008, 729);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Font = new global::System.Drawing.Font("MS UI Gothic", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new global::System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.Text = "造成計画計算システム６　平均断面法";
            this.WindowState = global::System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new global::System.EventHandler(this.MainForm_Load);
            this.Shown += new global::System.EventHandler(this.MainForm_Shown);
            this.Resize += new global::System.EventHandler(this.MainForm_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.contextMenuStrip3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
