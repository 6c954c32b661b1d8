using System.Windows.Forms;

namespace VOL4_Odan
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();

            // MouseWheelイベントハンドラを追加
            this.pictureBox1.MouseWheel += new MouseEventHandler(pictureBox1_MouseWheel);
        }

        private System.ComponentModel.IContainer components = null;
        public MenuStrip menuStrip1;
        public ToolStripMenuItem FileMenuItem, NewFileMenuItem, OpenFileMenuItem, JokenReadMenuItem, OverWriteMenuItem, SaveAsNameMenuItem,
            CsvReadMenuItem, CsvWriteMenuItem, Rereki1MenuItem, Rereki2MenuItem, Rereki3MenuItem, Rereki4MenuItem, Rereki5MenuItem, EndMenuItem;
        public ToolStripMenuItem DispMenuItem, AllDispMenuItem, ZoomInMenuItem, ZoomOutMenuItem, AreaInMenuItem, AreaOutMenuItem, AreaMoveMenuItem;
        public ToolStripMenuItem DanmenMenuItem, DanAddMenuItem, DanEditMenuItem, DanDeleteMenuItem, DanCheckMenuItem, MouseModeMenuItem, DrawModeMenuItem;
        public ToolStripMenuItem MouseEditModeMenuItem, PointAddMenuItem, PointMoveMenuItem, PointDeleteMenuItem, VerticalPointMenuItem,
            CrossPointMenuItem, DanCopyMenuItem, MouseModeEndMenuItem;
        public ToolStripMenuItem DanDrawModeMenuItem, DrawJokenMenuItem, DrawWakuMenuItem, DanDrawMenuItem, DanDrawEndMenuItem;
        public ToolStripMenuItem SetModeMenuItem, SetDosouMenuItem, SetDispMenuItem, DataConvMenuItem, PrintSheetMenuItem, ExcelSheetMenuItem;
        public ToolStripMenuItem HelpMenuItem, ManualMenuItem, VersionMenuItem;
        public ToolStripMenuItem CDanAddMenuItem, CDanEditMenuItem, CDanDeketeMenuItem, CMouseModeMenuItem, CDrawModeMenuItem;
        public ToolStripMenuItem CPointAddMenuItem, CPointMoveMenuItem, CPointDeleteMenuItem, CVerticalPointMenuItem, CCrossPointMenuItem,
            CDanCopyMenuItem, CMouseModeEndMenuItem;
        public ToolStripMenuItem CDrawJokenMenuItem, CDrawWakuMenuItem, CDanDrawMenuItem, CDanDrawEndMenuItem;
        public ToolStripSeparator toolStripSeparator1, toolStripSeparator2, toolStripSeparator3, toolStripSeparator4, toolStripSeparator5,
            toolStripSeparator6, toolStripSeparator7, toolStripSeparator8, toolStripSeparator9, toolStripSeparator10, toolStripSeparator11,
            toolStripSeparator12, toolStripSeparator13;
        public ToolStrip toolStrip1;
        public ToolStripLabel toolStripLabel1, toolStripLabel2;
        public ToolStripComboBox ComboBox_Name, ComboBox_Dosou;
        public ToolStripButton NewButton, OpenButton, SaveButton, CsvInButton, CsvOutButton, AllDispButton, ZoomInButton, ZoomOutButton,
            AreaInButton, AreaOutButton, AreaMoveButton, DispSetButton;
        public Panel panel1;
        public PictureBox pictureBox1;
        public StatusStrip statusStrip1;
        public ToolStripStatusLabel StatusLabel, XYStatusLabel;
        public OpenFileDialog openFileDialog1;
        public SaveFileDialog saveFileDialog1;
        public ColorDialog colorDialog1;
        public ContextMenuStrip contextMenuStrip1, contextMenuStrip2, contextMenuStrip3;
    }
}
