/*
 * Holds two small input dialogs built on DialogBase. Build fills the rows from public fields, and
 * Accept parses the text back, returning false when parsing fails. NoSetForm passes one integer in
 * and out through kno. XYInputForm edits the point at index venv.vreturn in a MainForm collection
 * chosen by venv.vpic_sw, so the caller must set venv before showing it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// 番号の入力 (工区番号・枠番号)。kno を受け取り、OK で入力した番号を kno に返す。
    /// </summary>
    public class NoSetForm : DialogBase
    {
        public envData venv = new envData();
        public int kno = 0;

        TextBox tk;

        public NoSetForm(MainForm o) : base(o, "番号の設定") { }

        protected override void Build()
        {
            tk = Row("番号", kno.ToString());
            Buttons();
        }

        protected override bool Accept()
        {
            // kno is both the value shown at start and the result the caller reads after OK.
            return Int(tk, out kno);
        }
    }

    /// <summary>
    /// 点入力中の座標入力。venv.vpic_sw の点 (55 障害点 vsgt, 60 迂回点 vukt, 50 境界点 vkkt, 80 計画点 vpkt,
    /// 'B' 搬出点 vhout, 'C' 搬入点 vhio) の venv.vreturn 番目に X, Y を入れる。
    /// </summary>
    public class XYInputForm : DialogBase
    {
        public envData venv = new envData();

        TextBox tx, ty;

        public XYInputForm(MainForm o) : base(o, "座標入力") { }

        /// <summary>
        /// Returns null for the 'B' and 'C' codes and for unknown codes. Build and Accept handle
        /// 'B' and 'C' through separate branches.
        /// </summary>
        List<ptdata> Pts()
        {
            switch (venv.vpic_sw)
            {
                case 55: return owner.vsgt;
                case 60: return owner.vukt;
                case 50: return owner.vkkt;
                case 80: return owner.vpkt;
            }
            return null;
        }

        protected override void Build()
        {
            int r = venv.vreturn;
            double x = 0, y = 0;
            // With an unknown vpic_sw both fields start at 0.
            if (Pts() != null) { x = Pts()[r].px; y = Pts()[r].py; }
            else if (venv.vpic_sw == 'B') { x = owner.vhout[r].xh; y = owner.vhout[r].yh; }
            else if (venv.vpic_sw == 'C') { x = owner.vhio[r].xh; y = owner.vhio[r].yh; }
            Info("番号　" + (r + 1));
            tx = Row("Ｘ座標", x.ToString());
            ty = Row("Ｙ座標", y.ToString());
            Buttons();
        }

        protected override bool Accept()
        {
            double x, y;
            if (!Num(tx, out x) || !Num(ty, out y)) return false;
            int r = venv.vreturn;
            // List points also get pn set to venv.vkouku_no. 'B' and 'C' points are written to
            // both arrays, so the two copies stay equal.
            if (Pts() != null) { Pts()[r].px = x; Pts()[r].py = y; Pts()[r].pn = venv.vkouku_no; }
            else if (venv.vpic_sw == 'B') { owner.vhout[r].xh = owner.vhout3[r].xh = x; owner.vhout[r].yh = owner.vhout3[r].yh = y; }
            else if (venv.vpic_sw == 'C') { owner.vhio[r].xh = owner.vhio3[r].xh = x; owner.vhio[r].yh = owner.vhio3[r].yh = y; }
            return true;
        }

        // 追加 (vhensyu 0) の取消: 呼出し側が用意した点の枠を空きに戻す
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only list-backed points are released here. 'B' and 'C' entries stay untouched.
            if (ValueChange == 0 && venv.vhensyu == 0 && Pts() != null) { Pts()[venv.vreturn].pn = -1; owner.screen_disp(); }
            base.OnFormClosed(e);
        }
    }
}
