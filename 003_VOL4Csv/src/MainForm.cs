using System;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Csv
{
    /* CSV変換の画面: CsvIO に入力欄を渡し、選んだ変換を実行する */
    public class MainForm : Form
    {
        public static readonly string[] Kinds = { "2次元CSV(層別) → 格子点CSV", "2次元CSV(一括) → 格子点CSV",
            "格子点CSV → 2次元CSV", "格子点CSV → 横断CSV", "格子点CSV → 格子点CSV" };
        static readonly string[] Layers = { "計画高", "現況高", "軟岩Ⅰ", "軟岩Ⅱ", "中硬岩", "硬岩", "予備1", "予備2",
            "予備3", "予備4", "予備5", "予備6", "表土", "構造残土", "踏込沈下", "圧密沈下" };
        public CsvIO csv = new CsvIO();
        public ComboBox Kind = new ComboBox();
        public NumericUpDown Keta = new NumericUpDown();
        public NumericUpDown Zahyo = new NumericUpDown();
        public NumericUpDown Dan = new NumericUpDown();
        public Button RunButton = new Button();

        public MainForm()
        {
            Text = "CSV変換";
            ClientSize = new Size(640, 600);
            Kind.DropDownStyle = ComboBoxStyle.DropDownList;
            Kind.Items.AddRange(Kinds);
            Kind.SelectedIndex = 0;
            Add(new Label { Text = "変換" }, 10, 10, 80); Add(Kind, 90, 8, 300);
            Add(new Label { Text = "小数桁数" }, 10, 40, 80); Add(Keta, 90, 38, 60); Keta.Value = 2;
            Add(new Label { Text = "座標系" }, 160, 40, 60); Add(Zahyo, 220, 38, 60); Zahyo.Maximum = 7;
            Add(new Label { Text = "層数" }, 290, 40, 50); Add(Dan, 340, 38, 60); Dan.Maximum = 16; Dan.Value = 1;
            csv.ti = new TextBox(); csv.tj = new TextBox();
            Add(new Label { Text = "I / J" }, 410, 40, 40); Add(csv.ti, 450, 38, 80); Add(csv.tj, 540, 38, 80);
            for (int k = 0; k < 20; k++)
            {
                csv.tx[k] = new TextBox();
                csv.cb[k] = new CheckBox();
                if (k > 16) continue;
                int y = 70 + k * 27;
                Add(new Label { Text = k < 16 ? "ファイル" + (k + 1) : "出力ファイル" }, 10, y + 2, 80);
                Add(csv.tx[k], 90, y, 400);
                if (k < 16) { csv.cb[k].Text = Layers[k]; Add(csv.cb[k], 500, y, 120); }
            }
            csv.msgLabel = new Label();
            Add(csv.msgLabel, 10, 535, 500);
            RunButton.Text = "実行";
            RunButton.Click += (s, e) => Run();
            Add(RunButton, 530, 560, 90);
        }

        void Add(Control c, int x, int y, int w)
        {
            c.Location = new Point(x, y);
            c.Width = w;
            Controls.Add(c);
        }

        /* 選ばれた変換を実行する */
        public bool Run()
        {
            csv.keta = (int)Keta.Value;
            csv.ZahyoSwitch = (int)Zahyo.Value;
            csv.iDan = (int)Dan.Value;
            switch (Kind.SelectedIndex)
            {
                case 0: return csv.CsvToVol1();
                case 1: return csv.CsvToVol2();
                case 2: return csv.VolToCsv();
                case 3: return csv.VolToOdan();
                default: return csv.VolToVol();
            }
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
