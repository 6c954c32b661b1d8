// 設定ダイアログ: 土層条件（DosoForm）、表示色（ColorForm）、作図条件（DrawForm）、バージョン情報（AboutForm）、
// 作図枠の配置中に枠を見せる窓（WakuForm、モードレスでマウスを素通しする）
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VOL4_Odan
{
    // 土層条件: 土層線 N の下の土 vds[N-1] の名称、計算する/しない、変化率 L（rit1）・C（rit2）
    public class DosoForm : OdanDialog
    {
        DataGridView grid;

        public DosoForm() : base("土層条件", 460)
        {
            grid = Grid(310, "土質名", "計算する", "変化率L", "変化率C");
            grid.Columns.RemoveAt(1);
            grid.Columns.Insert(1, new DataGridViewCheckBoxColumn { HeaderText = "計算する" });
            grid.AllowUserToAddRows = false;
            Buttons();
        }

        protected override void Fill()
        {
            odn_dosou v = mf.vds;
            for (int s = 0; s < DanCalc.NLine - 1; s++)
                grid.Rows[grid.Rows.Add(v.name[s], v.usw[s] != 0, Fmt(v.rit1[s], 2), Fmt(v.rit2[s], 2))].HeaderCell.Value = mf.ComboBox_Dosou.Items[s + 1].ToString();
        }

        protected override bool Accept()
        {
            double[] r = new double[grid.Rows.Count * 2];
            for (int i = 0; i < r.Length; i++)
                if (!ToNum(Convert.ToString(grid.Rows[i / 2].Cells[2 + i % 2].Value), out r[i]))
                    return Refuse(grid, (i / 2 + 1) + "行目の変化率に数値を入力して下さい。");
            for (int s = 0; s < grid.Rows.Count; s++)
            {
                mf.vds.name[s] = Convert.ToString(grid.Rows[s].Cells[0].Value);
                mf.vds.usw[s] = Convert.ToBoolean(grid.Rows[s].Cells[1].Value) ? 1 : 0;
                mf.vds.rit1[s] = r[s * 2];
                mf.vds.rit2[s] = r[s * 2 + 1];
            }
            return true;
        }
    }

    // 表示色: odsp.color（0～11:土層線 12:グリッド 13:作図枠）。色のボタンを押して選ぶ
    public class ColorForm : OdanDialog
    {
        Button[] b = new Button[14];

        public ColorForm() : base("表示色", 300)
        {
            for (int i = 0; i < b.Length; i++)
            {
                Controls.Add(new Label { Name = "L" + i, Left = 12, Top = rowY + 3, Width = 120 });
                Button x = b[i] = new Button { Left = 135, Top = rowY, Width = 80, FlatStyle = FlatStyle.Flat };
                x.Click += (s, e) =>
                {
                    using (ColorDialog d = new ColorDialog { Color = x.BackColor })
                        if (d.ShowDialog(this) == DialogResult.OK) x.BackColor = d.Color;
                };
                Controls.Add(x);
                rowY += 26;
            }
            Buttons();
        }

        protected override void Fill()
        {
            for (int i = 0; i < b.Length; i++)
            {
                Controls["L" + i].Text = i < DanCalc.NLine ? mf.ComboBox_Dosou.Items[i].ToString() : i == 12 ? "グリッド" : "作図枠";
                b[i].BackColor = mf.odsp.color[i];
            }
        }

        protected override bool Accept()
        {
            for (int i = 0; i < b.Length; i++) mf.odsp.color[i] = b[i].BackColor;
            return true;
        }
    }

    // 作図条件: 縮尺・用紙・グリッド・文字・断面名の位置と土層線ごとの線種。OK で新しい ozm を返す（取り消しでは元のまま）
    public class DrawForm : OdanDialog
    {
        public odn_zumen ozm;
        TextBox[] t;
        DataGridView grid;
        static readonly string[] names = { "横縮尺 1/", "縦縮尺 1/", "用紙幅(mm)", "用紙高(mm)", "グリッド横(m)", "グリッド縦(m)",
                                           "断面名文字高(mm)", "数値文字高(mm)", "断面名位置X(mm)", "断面名位置Y(mm)" };

        public DrawForm() : base("作図条件", 320)
        {
            t = names.Select(n => Row(n)).ToArray();
            grid = Grid(200, "線種");
            grid.AllowUserToAddRows = false;
            Buttons();
        }

        double[] Vals(odn_zumen z)
        {
            return new[] { z.SclH, z.SclV, z.SizeH, z.SizeV, z.GridH, z.GridV, z.MojiS, z.MojiH, z.NameX, z.NameY };
        }

        protected override void Fill()
        {
            double[] v = Vals(ozm);
            for (int i = 0; i < t.Length; i++) t[i].Text = v[i].ToString(Inv);
            for (int i = 0; i < DanCalc.NLine; i++)
                grid.Rows[grid.Rows.Add(ozm.LineType[i].ToString())].HeaderCell.Value = mf.ComboBox_Dosou.Items[i].ToString();
        }

        protected override bool Accept()
        {
            double[] v = new double[t.Length];
            for (int i = 0; i < t.Length; i++)
            {
                if (!Num(t[i], out v[i])) return false;
                if (i < 6 && v[i] <= 0) return Refuse(t[i], t[i].Name + "に正の値を入力して下さい。");
            }
            odn_zumen z = new odn_zumen { SclH = v[0], SclV = v[1], SizeH = v[2], SizeV = v[3], GridH = v[4], GridV = v[5],
                                          MojiS = v[6], MojiH = v[7], NameX = v[8], NameY = v[9], WakuX = ozm.WakuX, WakuY = ozm.WakuY };
            Array.Copy(ozm.LineType, z.LineType, z.LineType.Length);
            for (int i = 0; i < grid.Rows.Count; i++)
                if (!int.TryParse(Convert.ToString(grid.Rows[i].Cells[0].Value), out z.LineType[i]))
                    return Refuse(grid, (i + 1) + "行目の線種に整数を入力して下さい。");
            ozm = z;
            return true;
        }
    }

    public class AboutForm : OdanDialog
    {
        public string AppVersion, SerialNum;
        Label l;

        public AboutForm() : base("バージョン情報", 300)
        {
            l = Add(new Label(), 60);
            Buttons(null);
        }

        protected override void Fill()
        {
            l.Text = "平均断面法" + Environment.NewLine + "バージョン " + AppVersion + Environment.NewLine + "シリアル番号 " + SerialNum;
        }
    }

    // 作図枠の配置中、MainForm が格子点へ動かす枠の窓。枠（用紙 × 縮尺）を画面の縮尺で描き、内側は透明。
    // マウスは下の描画域（pictureBox1）へ素通しする
    public class WakuForm : Form
    {
        public Odan_Dan PoDan;
        public odn_cal ocal;
        public odn_zumen ozm;
        public odn_disp odsp;
        public odn_dosou vds;

        public WakuForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = TransparencyKey = Color.Black;
            Load += (s, e) =>
            {
                // 枠の大きさ(m) = 用紙(mm) × 縮尺 / 1000、画素 = m × odsp.scl
                Size = new Size(Math.Max(8, (int)Math.Min(4000, ozm.SizeH * ozm.SclH / 1000.0 * odsp.scl)),
                                Math.Max(8, (int)Math.Min(4000, ozm.SizeV * ozm.SclV / 1000.0 * odsp.scl)));
            };
        }

        protected override bool ShowWithoutActivation { get { return true; } }

        protected override CreateParams CreateParams
        {
            get { CreateParams p = base.CreateParams; p.ExStyle |= 0x20; return p; }   // WS_EX_TRANSPARENT（TransparencyKey で layered になる）
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x84) { m.Result = (IntPtr)(-1); return; }     // WM_NCHITTEST → HTTRANSPARENT
            base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen p = new Pen(odsp.color[13], 2)) e.Graphics.DrawRectangle(p, 1, 1, Width - 3, Height - 3);
            // 断面名の位置（枠左上から mm）
            double k = odsp.scl / 1000.0;
            using (Brush b = new SolidBrush(odsp.color[13]))
                e.Graphics.DrawString(PoDan.dname, Font, b, (float)(ozm.NameX * ozm.SclH * k), (float)(ozm.NameY * ozm.SclV * k));
        }
    }
}
