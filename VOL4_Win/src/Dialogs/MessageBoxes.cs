/*
 * Small modal message boxes built from one base form. The base lays out a wrapped label and a
 * right-aligned row of buttons. Each button records its index in Pressed before closing, and the
 * derived classes turn that index into a bool or a three-way result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// メッセージボックスの共通部分。押されたボタンの番号を Pressed に入れて閉じる (閉じるボタンでは -1 のまま)。
    /// </summary>
    public class MessageBoxBase : Form
    {
        protected int Pressed = -1;

        public MessageBoxBase(string msg, string title, params string[] buttons)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            var lbl = new Label { Text = msg, AutoSize = true, MaximumSize = new Size(400, 0), Left = 16, Top = 16 };
            Controls.Add(lbl);
            int h = lbl.PreferredHeight;
            // Width fits the wider of the label plus margins and 90 px per button; e.g. two
            // buttons and a 100 px label give max(132, 200) = 200, placing the buttons at left 20
            // and 110.
            int w = System.Math.Max(lbl.PreferredWidth + 32, buttons.Length * 90 + 20);
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copying i gives each click handler its own index; the for variable is shared by
                // all the lambdas and would read buttons.Length once the loop has finished.
                int n = i;
                var b = new Button { Text = buttons[i], Width = 80, Top = h + 32, Left = w - (buttons.Length - i) * 90 };
                b.Click += (s, e) => { Pressed = n; Close(); };
                Controls.Add(b);
                if (i == 0) AcceptButton = b;
                CancelButton = b;                   // Esc は最後のボタン
            }
            ClientSize = new Size(w, h + 70);
        }
    }

    public class MessageBoxEX : MessageBoxBase
    {
        public MessageBoxEX(string msg) : base(msg, "メッセージ", "OK") { }
    }

    public class MessageBoxYN : MessageBoxBase
    {
        public MessageBoxYN(string msg) : base(msg, "確認", "はい", "いいえ") { }

        public bool Result { get { return Pressed == 0; } }
    }

    public class MessageBoxYNC : MessageBoxBase
    {
        public MessageBoxYNC(string msg) : base(msg, "確認", "はい", "いいえ", "キャンセル") { }

        // はい 0 / いいえ 1 / キャンセル・閉じる 2 (DLG_YNC)
        public int Result { get { return Pressed < 0 ? (int)DLG_YNC.Cancel : Pressed; } }
    }
}
