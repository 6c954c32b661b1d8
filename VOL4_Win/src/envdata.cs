/*
 * Holds settings as plain classes with public fields. envData keeps session state: exit codes,
 * paths, the last file name for each of five file types, and view switches. dzinf, dsinf, dspinf
 * and haiinf keep job, per-slot, display and file settings. The namespace is reopened several
 * times, so dzinf, dsinf, dspinf and haiinf land in VOL4_Win.Misc, while envData, layer_data and
 * haikeizu land in VOL4_Win. Each class has a default constructor that sets its starting values
 * and a copy constructor that duplicates every field. Arrays are copied element by element into
 * the new object's own arrays.
 */
namespace VOL4_Win
{
    public class envData
    {
        public int vdtch;                      //DRAWデフォルト終了コード(0:VOLテキスト　1:VOL開く　2:VOL保存　3:DXF変換）
        public int mstch;                      //終了コード
        /// <summary>
        /// Five slots, one per listed file type. Both constructors touch exactly indices 0 to 4, so
        /// a sixth file type needs a larger array and both loops changed to match.
        /// </summary>
        public string[] dfile = new string[5];  //直前のファイルデータ名　0:*.vol 1:*.vls 2:*.vst 3:*.vpn 4:*.vfs
        public string vpath;                   //データ初期パス
        public string dpath;                   //環境設定パス
        public string fname;                   //印刷データファイル名
        public int vreturn;                    //エラーリターン
        public int vhensyu;                    //編集状態フラグ　0:未編集　1:=編集状態
        public int vpic_sw;                    // VOLPICTURE 描画状態 -1: 無し 0:複断面 1:点測量 3:数量計算表 4:横断計算書 5:横断図 7:縦断図 9:路線コード設定 10:3次元平面図
        public int vkouku_no;                  //印刷する工区
        public double bscl;                    //平面図の描画スケール1/scalで200x200mm程度
        public int end_switch;                 // 横断で最後までいったらスイッチ
        public int DoubleBufferedSW;           //DoubleBufferedスイッチ　設定ファイルに保存
        public int Cal3Switch;                 //３次元計算　計算しない(0)　計算する(1)
        public int VerCheckSW;                 //ファイル選択した時にバージョンチェックする
        public int SamePointSW;                //点測量で同じNo.の点を登録した時　-1:ワーニング無し　0:ワーニング表示　(0:上書き　1:キャンセル)
        public int vctch;                      //拡大を連続して押した時にジャンプする測点の数

        /// <summary>
        /// vpic_sw starts at -1, the no-drawing state listed on its field, and bscl and
        /// DoubleBufferedSW start at 1. Every other number starts at 0, and every string, dfile's
        /// included, starts empty.
        /// </summary>
        public envData()
        {
            vdtch = 0; mstch = 0;
            vpath = ""; dpath = "";fname = "";
            vreturn = 0; vhensyu = 0;
            vpic_sw = -1; vkouku_no = 0; bscl = 1;
            end_switch = 0;
            for(int a = 0 ; a < 5 ; a ++)
            {
                dfile[a] = "";
            }
            DoubleBufferedSW = 1;
            Cal3Switch = 0;
            VerCheckSW = 0;
            SamePointSW = 0;
            vctch = 0;
        }

        /// <summary>
        /// The string fields refer to the same objects as ev's, which cannot be changed in place.
        /// dfile gets a new array, so replacing a slot in the copy leaves ev's slots untouched.
        /// </summary>
        public envData(envData ev)
        {
            vdtch = ev.vdtch; mstch = ev.mstch;
            vpath = ev.vpath; dpath = ev.dpath; fname = ev.fname;
            vreturn = ev.vreturn; vhensyu = ev.vhensyu;
            vpic_sw = ev.vpic_sw; vkouku_no = ev.vkouku_no; bscl = ev.bscl;
            end_switch = ev.end_switch;
            for (int a = 0; a < 5; a++)
            {
                dfile[a] = ev.dfile[a];
            }
            DoubleBufferedSW = ev.DoubleBufferedSW;
            Cal3Switch = ev.Cal3Switch;
            VerCheckSW = ev.VerCheckSW;
            SamePointSW = ev.SamePointSW;
            vctch = ev.vctch;
        }
    }

} namespace VOL4_Win.Misc {
    /// <summary>
    /// Job-level drawing settings: a name, a remark, plan scales, sheet counts and ranges, switches
    /// and mark offsets.
    /// </summary>
    public class dzinf
    {
        public string gyome;                  //業務名
        public string bikou;                  //業務備考
        public double mi;                     //平面図の描画スケール（横）
        public double mj;                     //平面図の描画スケール（縦）
        public int bi;                        //横断図用紙横枚数
        public int bj;                        //横断図用紙縦枚数
        public int bis;                       //横断図用紙横最初用紙
        public int bjs;                       //横断図用紙縦最初用紙
        public int bie;                       //横断図用紙横最終用紙
        public int bje;                       //横断図用紙縦最終用紙
        public int bsw;                       //横断面図　0: 計画高のみ表示　1:表示する
        public int ksw;                       //横断面図　0: 地盤高のみ表示　1:表示する
        public int zsw;                       //横断の縮尺　0: 1.0　1:1/100　2:1/50　3:1/200 縦横シミュレーション:6
        public int ki;                        //１枚　横スケール　0-(4-x)
        public int kj;                        //１枚　縦スケール　0-(3-x)
        public double zx;                     //　任意　横スケール
        public double zy;                     //　任意　縦スケール
        public int zhen;                      //縮尺メッセージ表示　０：しない　１：する
        public double rd;                     //横断計算書半径Rの標記　度分秒　０　ｒａｄ
        public double kx;                     //横断測点　X　マーク表示位置　中心からｍｍ
        public double ky;                     //横断測点　Y　マーク表示位置　基線から上にｍｍ
        public double vx;                     //横断測点　X　標高表示位置　中心からｍｍ
        public double vy;                     //横断測点　Y　標高表示位置　基線から上にｍｍ
        public int mmm;                       //標高値の各角打　0：マークの上に表示　1：マークの下に表示

        /// <summary>
        /// A new job gets placeholder name and remark text, a plan scale of 20 both ways, a 3 by 3
        /// sheet grid with first and last sheet indices at 0, and both display switches on. zsw is
        /// 1, which its field comment maps to 1/100. Every offset and custom scale starts at 0.
        /// </summary>
        public dzinf()
        {
            gyome = "新規業務";
            bikou = "新規備考";
            mi = 20;
            mj = 20;
            bi = 3;
            bj = 3;
            bis = 0;
            bjs = 0;
            bie = 0;
            bje = 0;
            bsw = 1;
            ksw = 1;
            zsw = 1;
            ki = 0;
            kj = 0;
            zx = 0;
            zy = 0;
            zhen = 0;

            rd = 0;  //ラジアン単位
            kx = 0;
            ky = 0;
            vx = 0;
            vy = 0;
            mmm = 0;
        }

        /// <summary>
        /// Copies all 24 fields one to one. A field added to the class must also be added here, or
        /// copies will hold its default value instead.
        /// </summary>
        public dzinf(dzinf dz)
        {
            gyome = dz.gyome;
            bikou = dz.bikou;
            mi = dz.mi;
            mj = dz.mj;
            bi = dz.bi;
            bj = dz.bj;
            bis = dz.bis;
            bjs = dz.bjs;
            bie = dz.bie;
            bje = dz.bje;
            bsw = dz.bsw;
            ksw = dz.ksw;
            zsw = dz.zsw;
            ki = dz.ki;
            kj = dz.kj;
            zx = dz.zx;
            zy = dz.zy;
            zhen = dz.zhen;
            rd = dz.rd;
            kx = dz.kx;
            ky = dz.ky;
            vx = dz.vx;
            vy = dz.vy;
            mmm = dz.mmm;
        }
    }

    /// <summary>
    /// Per-slot settings for 24 slots: a display name, whether the slot is totalled, whether it is
    /// shown, and cut and fill multipliers. Index a in each array refers to the same slot.
    /// </summary>
    public class dsinf
    {
        public string[] name = new string[24];       //土種の名前
        public int[] usw = new int[24];              //集計対象のスイッチ 0:集計しない 1:集計する
        public int[] isw = new int[24];              //展開図の表示スイッチ 0:表示しない 1:表示する
        public double[] rit1 = new double[24];       //切土の場合の割増係数
        public double[] rit2 = new double[24];       //盛土の場合の割増係数

        public dsinf()
        {
            // All names start empty, so slots 14 and 20 through 23 stay blank after the named
            // assignments below.
            for(int a = 0 ; a < 24 ; a ++)
            {
                name[a] = "";
            }
            name[0] = "計 画 高";
            name[1] = "土　　砂";       name[2] = "軟 岩 Ⅰ";
            name[3] = "軟 岩 Ⅱ";       name[4] = "中 硬 岩";
            name[5] = "硬　　岩";       name[6] = "予 備 １";
            name[7] = "予 備 ２";       name[8] = "予 備 ３";
            name[9] = "予 備 ４";       name[10] = "予 備 ５";
            name[11] = "予 備 ６";      name[12] = "表　　土";
            name[13] = "構造残土";      name[15] = "切 土 計";
            name[16] = "踏込沈下";      name[17] = "圧密沈下";
            name[18] = "盛　　土";      name[19] = "盛 土 計";

            for (int a = 0; a < 24; a ++)
            {
                usw[a] = 0;
            }
            // Only slots 1 and 18 are totalled by default; every other usw entry stays 0.
            usw[1] = 1;  usw[18] = 1;

            // Every slot is shown except 12, 13, 16 and 17, which are switched off right after.
            for (int a = 0; a < 24; a++)
            {
                isw[a] = 1;
            }
            isw[12] = 0;  isw[13] = 0;  isw[16] = 0;  isw[17] = 0;

            // A multiplier of 1 leaves a cut or fill value unchanged, so a new setup applies no
            // extra factor.
            for (int a = 0; a < 24; a++)
            {
                rit1[a] = 1;
            }
            for (int a = 0; a < 24; a++)
            {
                rit2[a] = 1;
            }

        }

        /// <summary>
        /// Copies all five arrays element by element into this object's own arrays. ds must not be
        /// null, and each of its arrays needs at least 24 elements.
        /// </summary>
        public dsinf(dsinf ds)
        {
            for (int a = 0; a < 24; a++)
            {
                name[a] = ds.name[a];
            }
            for (int a = 0; a < 24; a++)
            {
                usw[a] = ds.usw[a];
            }
            for (int a = 0; a < 24; a++)
            {
                isw[a] = ds.isw[a];
            }
            for (int a = 0; a < 24; a++)
            {
                rit1[a] = ds.rit1[a];
            }
            for (int a = 0; a < 24; a++)
            {
                rit2[a] = ds.rit2[a];
            }
        }

    }


    /// <summary>
    /// Display and aggregation switches plus the section kno, the scale fine-tune scl and the frame
    /// code drwfrm.
    /// </summary>
    public class dspinf
    {
        public int khsw;                   //地盤の種別の入力 0：全線地盤同じ １：ライン毎に入力
        public int mvsw;                   //XYZ集計
        public int mvvsw;                  //XYZ保存
        public int bvsw;                   //TXT集計
        public int bvvsw;                  //TXT保存
        public int mtsw;                   //上り下り別集計
        public int btsw;                   //TXT鉛直切り刻み
        public int stsw;                   //最頻値集計
        public int atsw;                   //TXT傾斜切り刻み
        public int c;                      //法長調整
        public int stgrp;                  //最頻値集計群数
        public double scl;                 //細かい縮尺調整
        public int kno;                    //工区番号
        public int pnsw;                   //測点単独表示スイッチ
        public int ksline;                 //測線描画開始
        public int kkline;                 //計線描画開始
        public int sgline;                 //下水描画開始
        public int ukpnt;                  //空白行 工区数＊
        public int mvline;                 //終了ライン行 ライン数
        public int bvline;                 //空白行 ライン数＊
        public int drwfrm;                 //0:点測量 1:複断面 3:数量計算表 4:横断計算書 5:横断図 7:縦断図 9:路線コード
        public int pkline;                 //PKの描点測線種類
        public int autosw;                 //縦断自動割振り

        /// <summary>
        /// khsw, pnsw, ksline and autosw start at 1, and scl is 1.0. Every other field starts at 0,
        /// including drwfrm, which its field comment maps to the point survey view.
        /// </summary>
        public dspinf()
        {
            khsw = 1;  mvsw = 0;  mvvsw = 0;  bvsw = 0;  bvvsw = 0;  mtsw = 0;  btsw = 0;
            stsw = 0;  atsw = 0;  c = 0;      stgrp = 0; scl = 1;    kno = 0;  pnsw = 1;
            ksline = 1;kkline = 0;sgline = 0; ukpnt = 0; mvline = 0; bvline = 0;
            drwfrm = 0;
            pkline = 0;
            autosw = 1;
        }

        /// <summary>
        /// Copies all 23 fields one to one. A field added to the class must also be added here, or
        /// copies will hold its default value.
        /// </summary>
        public dspinf(dspinf dsp)
        {
            khsw = dsp.khsw;     mvsw = dsp.mvsw;     mvvsw = dsp.mvvsw;
            bvsw = dsp.bvsw;     bvvsw = dsp.bvvsw;   mtsw = dsp.mtsw;
            btsw = dsp.btsw;     stsw = dsp.stsw;     atsw = dsp.atsw;
            c = dsp.c;           stgrp = dsp.stgrp;   scl = dsp.scl;
            kno = dsp.kno;       pnsw = dsp.pnsw;     ksline = dsp.ksline;
            kkline = dsp.kkline; sgline = dsp.sgline; ukpnt = dsp.ukpnt;
            mvline = dsp.mvline; bvline = dsp.bvline;
            drwfrm = dsp.drwfrm;
            pkline = dsp.pkline;
            autosw = dsp.autosw;
        }
    }


} namespace VOL4_Win {
    /// <summary>
    /// Four integers lno, lwd, clno and pno. The four-argument constructor takes them in that
    /// order, the default constructor zeroes them, and the copy constructor duplicates them.
    /// </summary>
    public class layer_data
    {
        public int lno;
        public int lwd;
        public int clno;
        public int pno;

        public layer_data()
        {
            lno = 0;
            lwd = 0;
            clno = 0;
            pno = 0;
        }

        public layer_data(layer_data ly)
        {
            lno = ly.lno;
            lwd = ly.lwd;
            clno = ly.clno;
            pno = ly.pno;
        }

        public layer_data(int lno, int lwd, int clno, int pno)
        {
            this.lno = lno;
            this.lwd = lwd;
            this.clno = clno;
            this.pno = pno;
        }

    }

} namespace VOL4_Win.Misc {
    /// <summary>
    /// Holds two file names, each with a display switch, plus numeric rule settings and two
    /// insertion switches.
    /// </summary>
    public class haiinf
    {
        public string ggf;                   //下水部ファイル名
        public int ggsw;                     //表示
        public string kkf;                   //計計線部ファイル名
        public int kksw;                     //表示
        public int hsetgk;                   //配筋言語
        public int dosounog;                 //配筋最大延長
        public int hsetrule;                 //配筋用ルール 0:あおり 1:基礎
        public int bunkatu_N;                //分割数
        public double lenzero;               //ゼロ延長判定値
        public int ExtSw;                    //展開図挿入
        public int EntitiesSw;               //特定線挿入

        /// <summary>
        /// File names start empty with both display switches off. ExtSw and EntitiesSw start at 1
        /// and bunkatu_N starts at 8.
        /// </summary>
        public haiinf()
        {
            ggf = "";
            ggsw = 0;
            kkf = "";
            kksw = 0;
            hsetgk = 0;
            dosounog = 1;                  //１㍍
            hsetrule = 0;
            bunkatu_N = 8;
            lenzero = 10000;               //１ｍｍ
            ExtSw = 1;
            EntitiesSw = 1;
        }

        /// <summary>
        /// Copies all eleven fields; the two file name strings are shared with hi.
        /// </summary>
        public haiinf(haiinf hi)
        {
            ggf = hi.ggf;
            ggsw = hi.ggsw;
            kkf = hi.kkf;
            kksw = hi.kksw;
            hsetgk = hi.hsetgk;
            dosounog = hi.dosounog;
            hsetrule = hi.hsetrule;
            bunkatu_N = hi.bunkatu_N;
            lenzero = hi.lenzero;
            ExtSw = hi.ExtSw;
            EntitiesSw = hi.EntitiesSw;
        }
    }

} namespace VOL4_Win {
    /// <summary>
    /// Six doubles, all zero by default. The six-argument constructor takes them in the order sx,
    /// sy, sz, ex, ey, ez, and the copy constructor duplicates them.
    /// </summary>
    public class haikeizu
    {
        public double sx;
        public double sy;
        public double sz;
        public double ex;
        public double ey;
        public double ez;

        public haikeizu()
        {
            sx = 0;
            sy = 0;
            sz = 0;
            ex = 0;
            ey = 0;
            ez = 0;
        }

        public haikeizu(haikeizu hz)
        {
            sx = hz.sx;
            sy = hz.sy;
            sz = hz.sz;
            ex = hz.ex;
            ey = hz.ey;
            ez = hz.ez;
        }

        public haikeizu(double sx,double sy,double sz,double ex,double ey,double ez)
        {
            this.sx = sx;
            this.sy = sy;
            this.sz = sz;
            this.ex = ex;
            this.ey = ey;
            this.ez = ez;
        }
    }

}
