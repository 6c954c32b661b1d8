/*
 * Edits one 搬入 entry of owner.vhio or one 搬出 entry of owner.vhout in a dialog. HanBaseForm builds
 * the shared rows and decides on close whether to undo an add and redraw. Each subclass loads the
 * entry at vreturn in Build, checks it and stores it through put_hio/put_hout in Accept, and
 * removes it with del_hio/del_hout. vreturn must be set before Build runs, since -1 is not an
 * index.
 */
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// 搬入/集積点 (vhio) と搬出点 (vhout) の共通部分。vhensyu 0 = 追加 (呼出し側が追加済みの点、キャンセルで取り消す)、
    /// 1 = 訂正、2 = 削除 (確認して削除)。番号は put_hio/put_hout が振るので表示だけ。
    /// </summary>
    public abstract class HanBaseForm : DialogBase
    {
        /// <summary>
        /// Index of the entry in owner.vhio or owner.vhout that Build reads and that Accept writes
        /// or deletes.
        /// </summary>
        public int vreturn = -1;
        public int vpic_sw = 0;
        public int vhensyu = 0;

        protected TextBox tz, tn;

        protected HanBaseForm(MainForm o, string title) : base(o, title) { }

        // 番号・(土量行)・標高・名前 の行を作る
        protected void Rows(int no, double zh, string name, System.Action volumeRows)
        {
            // Appends the mode to the title passed to the base constructor, so 搬入ブロック becomes
            // 搬入ブロックの訂正.
            Text += vhensyu == 0 ? "の追加" : vhensyu == 1 ? "の訂正" : "の削除";
            Info("番号　" + no);
            volumeRows();
            tz = Row("標高", zh.ToString());
            tn = Row("名前", name);
            // In delete mode every TextBox among the form's controls turns read-only, so the
            // values are only shown before 削除 is pressed.
            if (vhensyu == 2) foreach (Control c in Controls) if (c is TextBox) ((TextBox)c).ReadOnly = true;
            Buttons(vhensyu == 2 ? "削除" : "OK");
        }

        protected abstract void Remove();

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // An add that closes without being accepted (ValueChange still 0) undoes the entry the
            // caller inserted. That case and an accepted delete redraw the screen; an edit does
            // not redraw here.
            bool add0 = vhensyu == 0 && ValueChange == 0;
            if (add0) Remove();                             // 追加の取消
            if (add0 || vhensyu == 2 && ValueChange == 1) owner.screen_disp();
            base.OnFormClosed(e);
        }
    }

    public class HanIOForm : HanBaseForm
    {
        TextBox[] tv = new TextBox[24];
        hio h;

        public HanIOForm(MainForm o) : base(o, "搬入ブロック") { }

        protected override void Build()
        {
            h = new hio(owner.vhio[vreturn]);
            Rows(h.no, h.zh, h.name, () => SoilRows(tv, h.v, 1, 13));
        }

        protected override bool Accept()
        {
            if (vhensyu == 2)
            {
                owner.del_hio(vreturn);
                return true;
            }
            if (!ReadRows(tv, h.v) || !Num(tz, out h.zh)) return false;
            // v[15] is reset before v[1]..v[13] are summed, otherwise the old total would be added
            // in. For example, v[1]=100, v[2]=50 and the rest 0 give v[15]=vs=150.
            h.v[15] = 0;
            for (int n = 1; n < 14; n++) h.v[15] += h.v[n];
            h.vs = h.v[15];
            h.name = tn.Text;
            owner.put_hio(vreturn, h);
            return true;
        }

        protected override void Remove() { owner.del_hio(vreturn); }
    }

    public class HanOutForm : HanBaseForm
    {
        TextBox tv;
        hout h;

        public HanOutForm(MainForm o) : base(o, "搬出ブロック") { }

        protected override void Build()
        {
            h = new hout(owner.vhout[vreturn]);
            // The lambda assigns tv while Rows runs, so tv is set before Accept reads it.
            Rows(h.no, h.zh, h.name, () => tv = Row("搬出土量", h.v.ToString()));
        }

        protected override bool Accept()
        {
            if (vhensyu == 2)
            {
                owner.del_hout(vreturn);
                return true;
            }
            if (!Num(tv, out h.v) || !Num(tz, out h.zh)) return false;
            h.name = tn.Text;
            owner.put_hout(vreturn, h);
            return true;
        }

        protected override void Remove() { owner.del_hout(vreturn); }
    }
}
