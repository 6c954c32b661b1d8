/*
 * Builds the CSV conversion window and hands its input controls to a CsvIO instance, which reads
 * them when a conversion runs. Choosing a conversion calls Relabel, which names and enables only
 * the fields that conversion uses. The Run button copies the digit count, coordinate system and
 * layer count into CsvIO, then calls the CsvIO method that matches the selected conversion.
 */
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
        static readonly string[] Options = { "IとJを入れ替え", "Iを反転", "Jを反転", "I / J だけ移動" };   // VolToVol の cb[0]-cb[3]
        static readonly string[] IJ = { "1行目のI / 1列目のJ", "1行目のI / 1列目のJ", "最小のI / J", "格子間隔 I / J", "移動量 I / J" };
        public CsvIO csv = new CsvIO();
        public ComboBox Kind = new ComboBox();
        public NumericUpDown Keta = new NumericUpDown();
        public ComboBox Zahyo = new ComboBox();
        public NumericUpDown Dan = new NumericUpDown();
        public Button RunButton = new Button();
        Label[] lb = new Label[17];
        Label lij = new Label();

        public MainForm()
        {
            Text = "CSV変換";
            ClientSize = new Size(640, 600);
            Kind.DropDownStyle = ComboBoxStyle.DropDownList;
            Kind.Items.AddRange(Kinds);
            Kind.SelectedIndex = 0;
            Add(new Label { Text = "変換" }, 10, 10, 80); Add(Kind, 90, 8, 300);
            Add(new Label { Text = "小数桁数" }, 10, 40, 80); Add(Keta, 90, 38, 60); Keta.Value = 2;
            Add(new Label { Text = "座標系" }, 160, 40, 50); Add(Zahyo, 210, 38, 110);
            Zahyo.DropDownStyle = ComboBoxStyle.DropDownList;
            Zahyo.Items.AddRange(new object[] { "右上", "右下", "左下", "左上", "右上左回り", "右下左回り", "左下左回り", "左上左回り" });
            Zahyo.SelectedIndex = 0;
            // Dan only goes up to 16, one for each entry in Layers, and Relabel enables it only
            // for the bulk conversion.
            Add(new Label { Text = "層数" }, 330, 40, 40); Add(Dan, 370, 38, 50); Dan.Maximum = 16; Dan.Value = 1;
            csv.ti = new TextBox(); csv.tj = new TextBox();
            Add(lij, 10, 530, 130); Add(csv.ti, 140, 528, 80); Add(csv.tj, 230, 528, 80);
            // All 20 slots get a text box and a check box, but only text boxes 0–16 and check
            // boxes 0–15 are placed on the form.
            for (int k = 0; k < 20; k++)
            {
                csv.tx[k] = new TextBox();
                csv.cb[k] = new CheckBox();
                if (k > 16) continue;
                int y = 70 + k * 27;
                Add(lb[k] = new Label(), 10, y + 2, 80);
                Add(csv.tx[k], 90, y, 400);
                if (k < 16) Add(csv.cb[k], 500, y, 130);
            }
            // Relabel reads csv.tx and csv.cb, so it is hooked up and called only after the loop
            // above has filled them.
            Kind.SelectedIndexChanged += (s, e) => Relabel();
            Relabel();
            csv.msgLabel = new Label();
            Add(csv.msgLabel, 10, 562, 500);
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

        /* 選んだ変換が読む欄に CsvIO の読み方どおりの名前を付ける (名前のない欄は使わない) */
        void Relabel()
        {
            int n = Kind.SelectedIndex;
            for (int k = 0; k < 17; k++)
            {
                // For kind 0, boxes 0–15 are layers and 16 is the output. For kind 1, box 0 is
                // input and 16 is output. For kinds 2–4, box 0 is input and 1 is output. With kind
                // 2, boxes 2–16 are left blank and disabled.
                lb[k].Text = n == 0 ? (k < 16 ? Layers[k] : "出力ファイル") : k == 0 ? "入力ファイル" : k == (n == 1 ? 16 : 1) ? "出力ファイル" : "";
                csv.tx[k].Enabled = lb[k].Text != "";
                // Layers has only 16 entries, so the check-box labelling must stop before k
                // reaches 16.
                if (k == 16) break;
                // Kind 4 puts the four options on check boxes 0–3, kinds 2 and 3 put a layer name
                // on every box, and kinds 0 and 1 leave them all blank.
                csv.cb[k].Text = n == 4 ? (k < 4 ? Options[k] : "") : n >= 2 ? Layers[k] : "";
                csv.cb[k].Enabled = csv.cb[k].Text != "";
            }
            lij.Text = IJ[n];
            Dan.Enabled = n == 1;
            Zahyo.Enabled = n < 4;
        }

        /* 選ばれた変換を実行する */
        public bool Run()
        {
            // These values are copied on every run, so a conversion always reads the current
            // controls.
            csv.keta = (int)Keta.Value;
            csv.ZahyoSwitch = Zahyo.SelectedIndex;
            csv.iDan = (int)Dan.Value;
            switch (Kind.SelectedIndex)
            {
                case 0: return csv.CsvToVol1();
                case 1: return csv.CsvToVol2();
                case 2: return csv.VolToCsv();
                case 3: return csv.VolToOdan();
                // Index 4 is the only remaining entry of Kinds.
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
