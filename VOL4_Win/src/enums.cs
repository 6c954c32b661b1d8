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
        クリック位置拡大 = 1,
        クリック位置縮小 = 2,
        左右クリック = 3,
        中心拡大 = 4,
        中心縮小 = 5
    }

    /// <summary>
    /// csv_write の CsvType。値はファイル種別の番号 (1～3 は未使用)。J = 地山, K = 換算, T = 運搬中。
    /// </summary>
    public enum Csv_OutSwitch
    {
        格子点 = 0,
        搬出ブロック = 4,
        搬入ブロック,
        工区境界点,
        工区境界線,
        障害点,
        障害線,
        迂回点,
        計画境界点,
        計画境界線,
        メッシュ運土前_地山,
        メッシュ運土前_換算,
        メッシュ運土前_運搬中,
        メッシュ運土後_地山,
        メッシュ運土後_換算,
        メッシュ運土後_運搬中,
        メッシュ内運土_地山,
        メッシュ内運土_換算,
        メッシュ内運土_運搬中,
        ブロック運土前_地山,
        ブロック運土前_換算,
        ブロック運土前_運搬中,
        ブロック運土後_地山,
        ブロック運土後_換算,
        ブロック運土後_運搬中,
        ブロック内運土_地山,
        ブロック内運土_換算,
        ブロック内運土_運搬中,
        手動運土_地山,
        手動運土_換算,
        手動運土_運搬中,
        自動運土_地山,
        自動運土_換算,
        自動運土_運搬中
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
