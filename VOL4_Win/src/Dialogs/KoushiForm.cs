/*
 * Dialog that edits one grid point. Build copies the point into text rows, or starts from a blank
 * point when adding. Accept parses the rows into a fresh copy and stores it in the owner's vkh.
 * When adding, it stores through put_kh, after an optional overwrite prompt. When editing, it
 * replaces the vkh[vreturn] slot directly. vreturn must already index vkh whenever vhensyu is not
 * 0.
 */
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// 格子点の追加 (vhensyu 0)・訂正 (1)・確認 (3)。I, J と標高 h[] (計画高, 現況高, 集計対象の土質層)。
    /// 追加・訂正は vkh に直接書き、vreturn に格子点の vkh 番号を返す。
    /// SamePointSW: -1 = 同じ I, J があれば黙って上書き、0 = 上書きしてよいか尋ねる。
    /// </summary>
    public class KoushiForm : DialogBase
    {
        public int SamePointSW = 0;
        public int vreturn = -1;
        public int vhensyu = 0;

        khdata kh;
        TextBox tI, tJ;
        TextBox[] th = new TextBox[24];

        public KoushiForm(MainForm o) : base(o, "格子点") { }

        protected override void Build()
        {
            bool add = vhensyu == 0;
            Text = add ? "格子点の追加" : vhensyu == 1 ? "格子点の訂正" : "格子点の確認";
            kh = add ? new khdata() : new khdata(owner.vkh[vreturn]);
            tI = Row("Ｉ", add ? "" : kh.i.ToString(), !add);
            tJ = Row("Ｊ", add ? "" : kh.j.ToString(), !add);
            th[0] = Row("計画高", kh.h[0].ToString());
            th[1] = Row("現況高", kh.h[1].ToString());
            SoilRows(th, kh.h, 2, 13);
            SoilRows(th, kh.h, 16, 17);
            if (vhensyu >= 2)
            {
                // Any vhensyu of 2 or more makes every height row read-only; th has 24 slots, but
                // only the rows created above are non-null.
                foreach (TextBox t in th) if (t != null) t.ReadOnly = true;
                Buttons(null);
            }
            else Buttons();
        }

        protected override bool Accept()
        {
            int i = kh.i, j = kh.j;
            khdata w = new khdata(kh), old;
            if (vhensyu == 0 && (!Int(tI, out i) || !Int(tJ, out j))) return false;
            if (!ReadRows(th, w.h)) return false;
            if (vhensyu == 0)
            {
                if (owner.get_kh(i, j, out old) >= 0 && SamePointSW == 0 &&
                    !MainForm.MsgBoxYN("同じ格子点が登録されています。上書きしますか？")) return false;
                w.i = i; w.j = j;
                owner.put_kh(w);
                // The index is looked up again after put_kh so that vreturn points at the entry
                // that was stored.
                vreturn = owner.get_kh(i, j, out old);
            }
            else
            {
                owner.vkh[vreturn] = w;
            }
            return true;
        }
    }
}
