/*
 * Two read-only help dialogs built on JDlgBase with ok=false, so they have only a 閉じる button and
 * never set ValueChange. Their labels and grid are filled once from Protect.aecpro and
 * Protect.vopt when the dialog loads.
 */
using System.Windows.Forms;

namespace VOL4_Win
{
    //--------------------------------------------------
    // バージョン情報（Protect.aecpro のバージョンとシリアル番号）
    //--------------------------------------------------
    public class HlpVersionForm : JDlgBase
    {
        public HlpVersionForm(MainForm owner) : base(owner, "バージョン情報", false)
        {
            Group("");
            Info("AppVersion", "バージョン", () => Protect.aecpro.AppVersion);
            Info("SerialNum", "シリアル番号", () => Protect.aecpro.SerialNum);
        }
    }

    //--------------------------------------------------
    // オプション（ライセンスで使える機能 Protect.vopt、表示のみ）
    //--------------------------------------------------
    public class HlpOptionForm : JDlgBase
    {
        public HlpOptionForm(MainForm owner) : base(owner, "オプション", false)
        {
            Group("");
            // Only venvtype 1 reads 確認済み; any other value shows 未確認.
            Info("venvtype", "ライセンス", () => Protect.aecpro.venvtype == 1 ? "確認済み" : "未確認");
            var g = Grid("vopt", "オプション", 240, 400, false, "機能番号", "状態");
            g.ReadOnly = true;
            // main_mnu は vopt[i] を機能 i + 1 のスイッチにする
            Bind(() =>
            {
                // Rows come from a loader with no check or store, so they are filled once at load;
                // only vopt[i] == 1 shows 有効.
                for (int i = 0; i < 127; i++) g.Rows.Add((i + 1).ToString(), Protect.vopt[i] == 1 ? "有効" : "無効");
            }, null, null);
        }
    }
}
