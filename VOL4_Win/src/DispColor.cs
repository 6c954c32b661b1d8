/*
 * Holds the colours used for screen drawing as plain public fields with fixed defaults, one per
 * kind of drawn item, so drawing code reads the one it needs and any field can be reassigned.
 */
using System.Drawing;

namespace VOL4_Win
{
    /// <summary>
    /// 画面表示色。背景は黒 (Ers_Color)、Bmp_Color は移動前の図形の消去に使う。
    /// </summary>
    public class DispColor
    {
        /// <summary>
        /// Both erase colours equal the black background; erasing works by painting in these, so
        /// they must match the background to leave no trace.
        /// </summary>
        public Color Ers_Color = Color.Black;           //  背景・消去
        public Color Bmp_Color = Color.Black;           //  移動前の消去
        public Color Sel_Color = Color.Yellow;          //  選択
        public Color Grd_Color = Color.Gray;            //  格子・メッシュ・ブロック枠
        public Color Mem_Color = Color.Silver;          //  メッシュ番号・目盛
        public Color Kst_Color = Color.LightGreen;      //  格子点
        public Color KKi_Color = Color.Magenta;         //  境界点・境界線
        public Color PKi_Color = Color.Turquoise;       //  計画点・計画線
        public Color Sgi_Color = Color.HotPink;         //  障害点・障害線
        public Color Uki_Color = Color.SpringGreen;     //  迂回点
        public Color BSk_Color = Color.Lime;            //  工区中心
        public Color BCu_Color = Color.OrangeRed;       //  ブロック切土・搬入
        public Color BBa_Color = Color.DeepSkyBlue;     //  ブロック盛土・搬出
        public Color BUn_Color = Color.LightSkyBlue;    //  ブロック運土
        public Color MCu_Color = Color.Red;             //  メッシュ切土
        public Color MBa_Color = Color.DodgerBlue;      //  メッシュ盛土
        public Color MUn_Color = Color.Khaki;           //  メッシュ運土
        public Color AMj_Color = Color.Orange;          //  自動運土
        public Color AUn_Color = Color.Tan;             //  自動運土 (非表示線)
        public Color SMj_Color = Color.Violet;          //  手動運土
        public Color Chs_Color = Color.SandyBrown;      //  等高線
        public Color CFt_Color = Color.Gold;            //  計曲線
        public Color CHk_Color = Color.White;           //  等高線・図の文字
        public Color HPn_Color = Color.LightGray;       //  プレビュー線
        public Color HFn_Color = Color.White;           //  プレビュー文字
        public Color HYs_Color = Color.Cyan;            //  プレビュー凡例
    }
}
