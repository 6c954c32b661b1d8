namespace VOL4_Win
{
    /// <summary>
    /// MessageBoxYNC の結果。呼出し側は 0 = はい(保存), 1 = いいえ, 2 以上 = キャンセル として扱う。
    /// </summary>
    public enum DLG_YNC { Yes = 0, No = 1, Cancel = 2 }

    /// <summary>
    /// dw[] の項目番号。dw[31] (TUIKA) は追加表示 (円の代わりに中心十字) の切替。
    /// </summary>
    public enum DW_Item { TUIKA = 31 }

    /// <summary>
    /// zoom_sw の値。1, 2 は範囲指定 (screen_zoom)、3 は移動、3 より大きいものはクリックのみ。
    /// </summary>
    public enum Zoom_Mode
    {
        帳票密度調整＿クリック位置拡大 = 1,
        帳票密度調整＿クリック位置縮小 = 2,
        帳票密度調整＿左右クリック = 3,
        帳票密度調整＿中心拡大 = 4,
        帳票密度調整＿中心縮小 = 5
    }

    /// <summary>
    /// csv_write の CsvType。値はファイル種別の番号 (1～3 は未使用)。J = 地山, K = 換算, T = 運搬中。
    /// </summary>
    public enum Csv_OutSwitch
    {
        施工帳票 = 0,
        その他搬出帳票 = 4,
        その他搬入帳票,
        巡回帳票対地点数,
        巡回帳票対線数,
        横持帳票対地点数,
        横持帳票対線数,
        運土ｺﾝﾊﾟｲﾙ対地点数,
        バーチャート帳票対地点数,
        バーチャート帳票対線数,
        メッシュ別帳票別地区別,
        メッシュ別帳票対線数,
        メッシュ別帳票対地点数,
        メッシュ後帳票別地区別,
        メッシュ後帳票対線数,
        メッシュ後帳票対地点数,
        メッシュ土量帳票別地区別,
        メッシュ土量帳票対線数,
        メッシュ土量帳票対地点数,
        ブロック前帳票別地区別,
        ブロック別帳票対線数,
        ブロック前帳票対線数,
        ブロック後帳票別地区別,
        ブロック後帳票対線数,
        ブロック後帳票対地点数,
        ブロック土量別地区別,
        ブロック土量別対線数,
        ブロック土量別対地点数,
        空間別帳票別地区別,
        空間別帳票対線数,
        空間別帳票対地点数,
        空間後帳票別地区別,
        空間後帳票対線数,
        空間後帳票対地点数
    }
}

// MainForm.MenuState.cs の using が参照する名前空間 (中身は使われていない)
namespace Basic { }
namespace MPF { }
namespace DMP { }
namespace VOL6_Win
{
    public static class DAT { }
    public static class CALC { }
    public static class EXCEL { }
}
