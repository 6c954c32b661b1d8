/*
 * Plain record types for the earthwork volume and haul calculation and for drawing settings:
 * per-block volumes, per-block and automatic haul entries, working arrays, places, distances,
 * contour data and plot options. Most types have a parameterless constructor that sets every field
 * to 0 and a copy constructor that copies every field. The copy constructor fills the new object's
 * own arrays and list element by element, so a copy never shares an array or list with its source.
 * The global using makes the Misc types (brinf, dcinf, drwenv) visible in every file of the
 * project without a using line. A field added to a type must be set in both constructors, or
 * copies silently drop it.
 */
global using VOL4_Win.Misc;

using System.Collections.Generic;

namespace VOL4_Win
{
    /// <summary>
    /// ブロック別土量。mvdata の i, j をブロック番号とメッシュ範囲に置き換えたもの。
    /// v は土質行 (0..23)、v[15] = 切土計、v[19] = 盛土計。
    /// </summary>
    public class bvdata
    {
        public int no;                              //  B.No
        public int iS;                              //  Imin
        public int iE;                              //  Imax
        public int jS;                              //  Jmin
        public int jE;                              //  Jmax
        public int k;                               //  工区番号
        public double aa;                           //  面積
        public double vc;                           //  切土量
        public double xc;                           //  切土重心ｘ
        public double yc;                           //  切土重心ｙ
        public double zc;                           //  切土重心ｚ
        public double vb;                           //  盛土量
        public double xb;                           //  盛土重心ｘ
        public double yb;                           //  盛土重心ｙ
        public double zb;                           //  盛土重心ｚ
        /// <summary>
        /// Fixed at 24 entries; both constructors loop exactly 24 times and rely on this length,
        /// which is also what makes v[15] and v[19] valid indexes.
        /// </summary>
        public double[] v = new double[24];         //  土質別土量

        /// <summary>
        /// Gives an empty block: every number and all 24 soil entries are 0.
        /// </summary>
        public bvdata()
        {
            no = 0; iS = 0; iE = 0; jS = 0; jE = 0; k = 0;
            aa = 0; vc = 0; xc = 0; yc = 0; zc = 0; vb = 0; xb = 0; yb = 0; zb = 0;
            for (int a = 0; a < 24; a++)
            {
                v[a] = 0;
            }
        }

        /// <summary>
        /// v is already the fresh array from the field initializer and is only filled from bv.v, so
        /// changing the copy's soil volumes leaves bv unchanged. A null bv throws
        /// NullReferenceException on the first read.
        /// </summary>
        public bvdata(bvdata bv)
        {
            no = bv.no; iS = bv.iS; iE = bv.iE; jS = bv.jS; jE = bv.jE; k = bv.k;
            aa = bv.aa; vc = bv.vc; xc = bv.xc; yc = bv.yc; zc = bv.zc;
            vb = bv.vb; xb = bv.xb; yb = bv.yb; zb = bv.zb;
            for (int a = 0; a < 24; a++)
            {
                v[a] = bv.v[a];
            }
        }
    }

    /// <summary>
    /// ブロック内運土。mtdata の i, j をブロック番号とメッシュ範囲に置き換えたもの。
    /// </summary>
    public class btdata
    {
        public int no;                              //  B.No
        public int iS;
        public int jS;
        public int iE;
        public int jE;
        public int k;                               //  工区番号
        public double xc;                           //  切土重心
        public double yc;
        public double zc;
        public double xb;                           //  盛土重心
        public double yb;
        public double zb;
        public double vt;                           //  運土量
        public double wt;                           //  仕事量
        public double lt;                           //  距離
        public double rt;                           //  勾配
        public double[] v = new double[24];         //  土質別土量
        /// <summary>
        /// Parallel to v: index a is the same soil row in both arrays, so both constructors handle
        /// the two arrays in one loop.
        /// </summary>
        public double[] w = new double[24];         //  土質別仕事量

        public btdata()
        {
            no = 0; iS = 0; jS = 0; iE = 0; jE = 0; k = 0;
            xc = 0; yc = 0; zc = 0; xb = 0; yb = 0; zb = 0;
            vt = 0; wt = 0; lt = 0; rt = 0;
            for (int a = 0; a < 24; a++)
            {
                v[a] = 0;
                w[a] = 0;
            }
        }

        /// <summary>
        /// Copies both 24-entry arrays into this object's own arrays rather than taking bt's
        /// arrays.
        /// </summary>
        public btdata(btdata bt)
        {
            no = bt.no; iS = bt.iS; jS = bt.jS; iE = bt.iE; jE = bt.jE; k = bt.k;
            xc = bt.xc; yc = bt.yc; zc = bt.zc; xb = bt.xb; yb = bt.yb; zb = bt.zb;
            vt = bt.vt; wt = bt.wt; lt = bt.lt; rt = bt.rt;
            for (int a = 0; a < 24; a++)
            {
                v[a] = bt.v[a];
                w[a] = bt.w[a];
            }
        }
    }

    /// <summary>
    /// 自動運土データ。stdata から g と no を除いたもの。
    /// 種別 ck/bk: 0 = ブロック(vbv), 2 = 搬出(vhout), 3 = 搬入(vhio)。ku は迂回経由点 (vukt の番号)。
    /// </summary>
    public class atdata
    {
        public int ck;                              //  切土側種別
        public int cn;                              //  切土側番号
        public int bk;                              //  盛土側種別
        public int bn;                              //  盛土側番号
        public int k;                               //  工区番号
        public double xc;
        public double yc;
        public double zc;
        public double xb;
        public double yb;
        public double zb;
        public double vt;                           //  運土量
        public double wt;                           //  仕事量
        public double lt;                           //  距離
        public double rt;                           //  勾配
        public double[] v = new double[24];
        public double[] w = new double[24];
        /// <summary>
        /// Starts empty. The copy constructor adds each entry to this new list rather than taking
        /// at.ku, so detour points added to a copy do not appear in the source.
        /// </summary>
        public List<int> ku = new List<int>();      //  迂回経由点

        public atdata()
        {
            ck = 0; cn = 0; bk = 0; bn = 0; k = 0;
            xc = 0; yc = 0; zc = 0; xb = 0; yb = 0; zb = 0;
            vt = 0; wt = 0; lt = 0; rt = 0;
            for (int a = 0; a < 24; a++)
            {
                v[a] = 0;
                w[a] = 0;
            }
        }

        public atdata(atdata at)
        {
            ck = at.ck; cn = at.cn; bk = at.bk; bn = at.bn; k = at.k;
            xc = at.xc; yc = at.yc; zc = at.zc; xb = at.xb; yb = at.yb; zb = at.zb;
            vt = at.vt; wt = at.wt; lt = at.lt; rt = at.rt;
            for (int a = 0; a < 24; a++)
            {
                v[a] = at.v[a];
                w[a] = at.w[a];
            }
            // Runs to at.ku.Count, so an empty detour list gives an empty copy.
            for (int a = 0; a < at.ku.Count; a++)
            {
                ku.Add(at.ku[a]);
            }
        }
    }

    /// <summary>
    /// 自動運土計算の作業配列 (cv, bv)。kind はデータ種別、pn はそのリスト内の番号、uk は迂回点。
    /// </summary>
    public class block
    {
        /// <summary>
        /// There is no constructor, so a new block has every number at 0.
        /// </summary>
        public int kind;
        public int pn;
        public int uk;
        public double v;
        public double x;
        public double y;
    }

    /// <summary>
    /// 土量の置場 (vbplace)。
    /// </summary>
    public class bplace
    {
        public int no;
        public double v;
        /// <summary>
        /// Starts as the empty string rather than null, so name is never null on a new object.
        /// </summary>
        public string name = "";
    }

    /// <summary>
    /// 土量の行先 (vdplace)。bplace と同じ形。
    /// </summary>
    public class dplace : bplace
    {
    }

    /// <summary>
    /// 運土距離 (vdist)。
    /// </summary>
    public class dist
    {
        /// <summary>
        /// All fields start at 0; the class declares no constructors of its own.
        /// </summary>
        public int ck;
        public int cn;
        public int bk;
        public int bn;
        public int srow;
        public int hcol;
        public double dis;
        public int flag;
    }

    /// <summary>
    /// 等高線条件。Msh2 は割り算に使うので 0 にしない。
    /// </summary>
    public class cont_info
    {
        public double Size;
        public double Msh1;                         //  計曲線間隔
        public double Msh2;                         //  等高線間隔
        public double From;
        public double To;

        /// <summary>
        /// Msh1 and Msh2 start at 1.0, so a default object never divides by zero. The copy
        /// constructor copies whatever ci holds, including 0.
        /// </summary>
        public cont_info()
        {
            Size = 0; Msh1 = 1.0; Msh2 = 1.0; From = 0; To = 0;
        }

        public cont_info(cont_info ci)
        {
            Size = ci.Size; Msh1 = ci.Msh1; Msh2 = ci.Msh2; From = ci.From; To = ci.To;
        }
    }

    /// <summary>
    /// 等高線ラベル位置 (cnt_pos)。
    /// </summary>
    public class cont_posi
    {
        public double hv;                           //  標高
        public int hi;
        public int hj;
        public int sw;
    }

    /// <summary>
    /// 等高線計算用の格子点位置 (cnt_posc)。
    /// </summary>
    public class cont_post
    {
        public int hi;
        public int hj;
    }

    /// <summary>
    /// 等高線の交点 (cnt_dat)。k は辺コード 1..6、s は追跡済みフラグ。
    /// </summary>
    public class cont_data
    {
        public int i;
        public int j;
        public int k;
        public double x;
        public double y;
        public int s;

        /// <summary>
        /// The arguments map one to one onto the fields, in declaration order.
        /// </summary>
        public cont_data(int i, int j, int k, double x, double y, int s)
        {
            this.i = i; this.j = j; this.k = k; this.x = x; this.y = y; this.s = s;
        }
    }

    /// <summary>
    /// 作図中のラベル書式 (dr_inf)。ps = 選択項目 (-1 = 無し)。
    /// </summary>
    public class draw_info
    {
        public int cnt;                             //  項目数
        public int sz;                              //  文字サイズ
        public int dl;                              //  桁数
        public int ps = -1;                         //  選択項目
        public int md;
    }

    /// <summary>
    /// 作図ラベル項目 (dw[32])。xx, yy は 1/100 メッシュ単位のずれ。
    /// </summary>
    public class draw_work
    {
        public int sw;
        public int xx;
        public int yy;
        public string nm = "";
    }

    /// <summary>
    /// drwmv から tsw を除いたもの (vdbt, vdmp, vdbp)。
    /// </summary>
    public class drwbt
    {
        public int sz;
        public int dl;
        public int rsw;
        /// <summary>
        /// dwsw, xx and yy are parallel 32-entry arrays: index a refers to the same label item in
        /// all three.
        /// </summary>
        public int[] dwsw = new int[32];
        public int[] xx = new int[32];
        public int[] yy = new int[32];
        public int[] fmsw = new int[3];

        public drwbt()
        {
            sz = 0; dl = 0; rsw = 0;
            for (int a = 0; a < 32; a++)
            {
                dwsw[a] = 0; xx[a] = 0; yy[a] = 0;
            }
            // fmsw has only 3 entries, so it is reset outside the 32-entry loop.
            fmsw[0] = 0; fmsw[1] = 0; fmsw[2] = 0;
        }

        /// <summary>
        /// Copies all three 32-entry arrays and the 3 fmsw entries into this object's own arrays.
        /// </summary>
        public drwbt(drwbt dbt)
        {
            sz = dbt.sz; dl = dbt.dl; rsw = dbt.rsw;
            for (int a = 0; a < 32; a++)
            {
                dwsw[a] = dbt.dwsw[a]; xx[a] = dbt.xx[a]; yy[a] = dbt.yy[a];
            }
            fmsw[0] = dbt.fmsw[0]; fmsw[1] = dbt.fmsw[1]; fmsw[2] = dbt.fmsw[2];
        }
    }

    /// <summary>
    /// 切盛土高線図の作図設定 (vdcb)。
    /// </summary>
    public class drwcb
    {
        public int sz;
        public int dl;
        public int dsw;
        public int[] fmsw = new int[3];

        public drwcb()
        {
            sz = 0; dl = 0; dsw = 0;
            fmsw[0] = 0; fmsw[1] = 0; fmsw[2] = 0;
        }

        /// <summary>
        /// Copies the three scalars and the 3 fmsw entries; this object's fmsw stays its own array,
        /// not dcb.fmsw.
        /// </summary>
        public drwcb(drwcb dcb)
        {
            sz = dcb.sz; dl = dcb.dl; dsw = dcb.dsw;
            fmsw[0] = dcb.fmsw[0]; fmsw[1] = dcb.fmsw[1]; fmsw[2] = dcb.fmsw[2];
        }
    }
}

namespace VOL4_Win.Misc
{
    /// <summary>
    /// 距離・勾配の区分 (lb, rb)。bs ≦ 値 ＜ be で係数 bw。
    /// </summary>
    public class brinf
    {
        /// <summary>
        /// bs and be bound the half-open range that selects bw. For example, with bs 100 and be
        /// 200, a value of 100 picks bw and a value of 200 does not.
        /// </summary>
        public double bs;
        public double be;
        public double bw;

        public brinf()
        {
            // With both bounds at 0 the range is empty, since no value is both ≥ 0 and < 0.
            bs = 0; be = 0; bw = 0;
        }

        public brinf(brinf br)
        {
            bs = br.bs; be = br.be; bw = br.bw;
        }
    }

    /// <summary>
    /// 土工情報 (計算条件)。kt1..kt7 は小数桁数。CSVRun_SW, Marume_SW はファイル上 calsw に詰めて保存。
    /// </summary>
    public class dcinf
    {
        public int calsw;
        public int mnsw;
        public int kbsw;
        public int ktsw;
        public int mvsw;
        public int bvsw;
        public int mtsw;
        public int btsw;
        public int stsw;
        public int atsw;
        public int dkbn;
        public int ukbn;
        public int ftsw;
        public int hdsw;
        public int kt1;
        public int kt2;
        public int kt3;
        public int kt4;
        public int kt5;
        public int kt6;
        public int kt7;
        public int atinka;
        public int ftinka;
        public int hyodo;
        public double trans;                        //  mm
        public int CSVRun_SW;                       //  Excel連携起動
        public int Marume_SW;
        public int vs_dsw;
        public int[] vs_dso = new int[24];

        public dcinf()
        {
            calsw = 0; mnsw = 0; kbsw = 0; ktsw = 0; mvsw = 0; bvsw = 0; mtsw = 0; btsw = 0; stsw = 0; atsw = 0;
            dkbn = 0; ukbn = 0; ftsw = 0; hdsw = 0;
            kt1 = 0; kt2 = 0; kt3 = 0; kt4 = 0; kt5 = 0; kt6 = 0; kt7 = 0;
            atinka = 0; ftinka = 0; hyodo = 0; trans = 0;
            CSVRun_SW = 0; Marume_SW = 0; vs_dsw = 0;
            for (int a = 0; a < 24; a++)
            {
                vs_dso[a] = 0;
            }
        }

        /// <summary>
        /// Copies all 28 scalar settings and the 24 vs_dso entries. CSVRun_SW and Marume_SW are
        /// copied as separate fields here, whatever packing into calsw the file uses.
        /// </summary>
        public dcinf(dcinf dc)
        {
            calsw = dc.calsw; mnsw = dc.mnsw; kbsw = dc.kbsw; ktsw = dc.ktsw; mvsw = dc.mvsw;
            bvsw = dc.bvsw; mtsw = dc.mtsw; btsw = dc.btsw; stsw = dc.stsw; atsw = dc.atsw;
            dkbn = dc.dkbn; ukbn = dc.ukbn; ftsw = dc.ftsw; hdsw = dc.hdsw;
            kt1 = dc.kt1; kt2 = dc.kt2; kt3 = dc.kt3; kt4 = dc.kt4; kt5 = dc.kt5; kt6 = dc.kt6; kt7 = dc.kt7;
            atinka = dc.atinka; ftinka = dc.ftinka; hyodo = dc.hyodo; trans = dc.trans;
            CSVRun_SW = dc.CSVRun_SW; Marume_SW = dc.Marume_SW; vs_dsw = dc.vs_dsw;
            for (int a = 0; a < 24; a++)
            {
                vs_dso[a] = dc.vs_dso[a];
            }
        }
    }

    /// <summary>
    /// 作図環境。scl は縮尺 1/scl で割り算に使うので 0 にしない。hougan 3 = 枠無し。
    /// </summary>
    public class drwenv
    {
        public int scl;                             //  縮尺
        public double msize;                        //  メッシュ番号文字サイズ
        public int icnt;                            //  図枠メッシュ数
        public int jcnt;
        public int hnrei;                           //  凡例位置 0..3
        public int hanare;                          //  凡例離れ
        public int hougan;                          //  図枠種類

        public drwenv()
        {
            // scl starts at 500, a non-zero scale, so a default object never divides by zero;
            // every other setting starts at 0.
            scl = 500; msize = 0; icnt = 0; jcnt = 0; hnrei = 0; hanare = 0; hougan = 0;
        }

        /// <summary>
        /// Copies scl as it is, so copying an object whose scl is 0 keeps 0.
        /// </summary>
        public drwenv(drwenv de)
        {
            scl = de.scl; msize = de.msize; icnt = de.icnt; jcnt = de.jcnt;
            hnrei = de.hnrei; hanare = de.hanare; hougan = de.hougan;
        }
    }
}
