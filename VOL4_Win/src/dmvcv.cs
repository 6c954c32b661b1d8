/*
 * Defines plain data records that other code fills and reads directly, for values kept per line,
 * per section number and per station. Each class has public fields, a constructor that sets every
 * number to zero and every string to empty, and a copy constructor that duplicates another
 * instance field by field. Most array fields have a fixed length of 24, and laykh's has 32. The
 * copy constructors walk exactly that many elements, so any replacement array must be at least
 * that long. Copies get their own arrays and lists, except mvpdata, whose copy shares its arrays
 * with the source.
 */
using System.Collections.Generic;

namespace VOL4_Win
{
    /// <summary>
    /// Holds kno and thirteen 24-slot arrays of totals. The default constructor starts every slot
    /// at 0. The copy constructor gives the new object its own arrays filled with the source's
    /// values.
    /// </summary>
    public class sumvol
    {
        public int kno;
        public double[] mv = new double[24];        //縦断面積
        public double[] mt = new double[24];        //縦断土積
        public double[] bv = new double[24];        //終点面積
        public double[] bt = new double[24];        //終点土積
        public double[] hv = new double[24];        //高標
        public double[] st = new double[24];        //法長サイドアップ
        public double[] at = new double[24];        //法長断面積アップ
        public double[] hs = new double[24];        //幅の差
        public double[] zf = new double[24];        //法の勾配
        public double[] mw = new double[24];        //重心移動距離
        public double[] bw = new double[24];        //重心移動距離
        public double[] sw = new double[24];        //勾配毎拡幅量
        public double[] aw = new double[24];        //勾配毎拡幅面積

        /// <summary>
        /// Sets kno and every element of all thirteen arrays to 0, so a new instance starts as an
        /// empty total that callers can add into.
        /// </summary>
        public sumvol()
        {
            kno = 0;
            for (int a = 0; a < 24; a ++)
            {
                mv[a] = 0;
            }

            for (int a = 0; a < 24; a ++)
            {
                mt[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                bv[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                bt[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                hv[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                st[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                at[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                hs[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                zf[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                mw[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                bw[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                sw[a] = 0;
            }

            for (int a = 0; a < 24; a++)
            {
                aw[a] = 0;
            }
        }



        /// <summary>
        /// Copies kno and each of the 24 elements of all thirteen arrays into this object's own
        /// arrays, so later edits to either object do not show up in the other. A null sum throws
        /// NullReferenceException. Any of sum's arrays replaced by one shorter than 24 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public sumvol(sumvol sum)
        {
            kno = sum.kno;
            // Each loop below copies indices 0 to 23 of one array. The loops do not depend on one
            // another, so their order does not matter.
            for(int a = 0 ; a < 24 ; a ++)
            {
                mv[a] = sum.mv[a];
            }
            for (int a = 0; a < 24; a++)
            {
                mt[a] = sum.mt[a];
            }
            for (int a = 0; a < 24; a++)
            {
                bv[a] = sum.bv[a];
            }
            for (int a = 0; a < 24; a++)
            {
                bt[a] = sum.bt[a];
            }
            for (int a = 0; a < 24; a++)
            {
                hv[a] = sum.hv[a];
            }
            for (int a = 0; a < 24; a++)
            {
                st[a] = sum.st[a];
            }
            for (int a = 0; a < 24; a++)
            {
                at[a] = sum.at[a];
            }
            for (int a = 0; a < 24; a++)
            {
                hs[a] = sum.hs[a];
            }
            for (int a = 0; a < 24; a++)
            {
                zf[a] = sum.zf[a];
            }
            for (int a = 0; a < 24; a++)
            {
                mw[a] = sum.mw[a];
            }
            for (int a = 0; a < 24; a++)
            {
                bw[a] = sum.bw[a];
            }
            for (int a = 0; a < 24; a++)
            {
                sw[a] = sum.sw[a];
            }
            for (int a = 0; a < 24; a++)
            {
                aw[a] = sum.aw[a];
            }

        }


    }

    /// <summary>
    /// Ties 24 values in h to a line number, a section number and a station number. The copy
    /// constructor duplicates the array, so a copy can be changed without touching the source.
    /// </summary>
    public class khdata
    {                 //  標高
        public int i;                               //  線番号
        public int j;                               //  工区番号
        public int k;                               //  測点番号
        public double[] h = new double[24];         //  標高

        public khdata()                           //  khdata クラスのコンストラクタ
        {
            i = 0;
            j = 0;
            k = 0;
            for (int a = 0; a < 24; a ++)
            {
                h[a] = 0;
            }
        }
        /// <summary>
        /// kh must not be null, and its h must hold at least 24 elements, or the loop throws.
        /// </summary>
        public khdata(khdata kh)                  //  khdata クラスのコンストラクタ
        {
            i = kh.i;
            j = kh.j;
            k = kh.k;
            for (int a = 0; a < 24; a++)
            {
                h[a] = kh.h[a];
            }
        }
    }

    /// <summary>
    /// Holds a centre point and an end point, each with a height and x, y and z, plus a cut area
    /// and a 24-slot value array, for one line, section and station.
    /// </summary>
    public class mvdata
    {                //  中心高,勾配,V,

        public int i;                               //  線番号
        public int j;                               //  工区番号
        public int k;                               //  測点番号
        public double vc;                           //  中心高
        public double xc;                           //  中心ｘ
        public double yc;                           //  中心ｙ
        public double zc;                           //  中心ｚ
        public double vb;                           //  終点高
        public double xb;                           //  終点ｘ
        public double yb;                           //  終点ｙ
        public double zb;                           //  終点ｚ
        public double aa;                           //  切土面積

        public double[] v = new double[24];         //  土砂、岩、表土、盛土


        /// <summary>
        /// Starts every scalar and all 24 slots of v at 0.
        /// </summary>
        public mvdata()                           //  mvdata クラスのコンストラクタ
        {
            i = 0;
            j = 0;
            k = 0;
            vc = 0;
            xc = 0;
            yc = 0;
            zc = 0;
            vb = 0;
            xb = 0;
            yb = 0;
            zb = 0;
            aa = 0;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = 0;
            }
        }

        /// <summary>
        /// Here mv is the source record, not a sumvol array. Every scalar is copied, and the 24
        /// values go into this instance's own v array.
        /// </summary>
        public mvdata(mvdata mv)                  //  mvdata クラスのコンストラクタ
        {
            i = mv.i;
            j = mv.j;
            k = mv.k;
            vc = mv.vc;
            xc = mv.xc;
            yc = mv.yc;
            zc = mv.zc;
            vb = mv.vb;
            xb = mv.xb;
            yb = mv.yb;
            zb = mv.zb;
            aa = mv.aa;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = mv.v[a];
            }
        }
    }
    
    /// <summary>
    /// Unlike the other records in this file, its arrays are not field initializers. The default
    /// constructor creates them with small fixed lengths.
    /// </summary>
    public class mvpdata
    {                  // mvp mvl mvr共通

        public int i;
        public int j;
        public int k;

        public double aa;                            // 法Ａｔサイドアップ型
        public double[] aa14;                        // 法Ａｔ斜ライン型

        public double h;                             // 法垂直最短型
        public double[] h14;                         // 法垂直斜L分割型
        public double[] hh05;                        // 法垂直水平分割型

        public double x1;                            // 残土一層目高さ
        public double y1;                            // 残土一層目長さ
        public double x2;                            // 残土二層目高さ
        public double y2;                            // 残土二層目長さ

        /// <summary>
        /// Four flags, all false after the default constructor.
        /// </summary>
        public bool[] ij;

        /// <summary>
        /// aa14, h14 and ij get four elements and hh05 gets five. Nothing resizes them later, so
        /// code that indexes them must stay within those lengths.
        /// </summary>
        public mvpdata()
        {
            i = 0;
            j = 0;
            k = 0;
            aa = 0;
            aa14 = new double[4];
            h = 0;
            h14 = new double[4];
            hh05 = new double[5];
            x1 = 0;
            y1 = 0;
            x2 = 0;
            y2 = 0;
            ij = new bool[4];
        }

        /// <summary>
        /// Assigns the source's array references instead of copying elements. aa14, h14, hh05 and
        /// ij are therefore the same array objects in both instances, and a change to an element
        /// through one is seen through the other. The scalar fields stay independent.
        /// </summary>
        public mvpdata(mvpdata mvp)
        {
            i = mvp.i;
            j = mvp.j;
            k = mvp.k;
            aa = mvp.aa;
            aa14 = mvp.aa14;
            h = mvp.h;
            h14 = mvp.h14;
            hh05 = mvp.hh05;
            x1 = mvp.x1;
            y1 = mvp.y1;
            x2 = mvp.x2;
            y2 = mvp.y2;
            ij =mvp.ij;
        }
    }

    /// <summary>
    /// Holds centre and end coordinates, cut and fill widths, cut and fill slope lengths, and two
    /// 24-slot arrays v and w, for one line, section and station.
    /// </summary>
    public class mtdata
    {        //  中心高,勾配,V,

        public int i;                               //  線番号
        public int j;                               //  工区番号
        public int k;                               //  測点番号
        public double xc;                           //  中心ｘ
        public double yc;                           //  中心ｙ
        public double zc;                           //  中心ｚ
        public double xb;                           //  終点ｘ
        public double yb;                           //  終点ｙ
        public double zb;                           //  終点ｚ
        public double vt;                           //  切土幅
        public double wt;                           //  盛土幅
        public double lt;                           //  切土法長
        public double rt;                           //  盛土法長
        public double[] v = new double[24];         //  土砂、岩、表土、盛土
        public double[] w = new double[24];         //  土砂、岩、表土、盛土

        public mtdata()                           //  mtdata クラスのコンストラクタ
        {
            i = 0;
            j = 0;
            k = 0;
            xc = 0;
            yc = 0;
            zc = 0;
            xb = 0;
            yb = 0;
            zb = 0;
            vt = 0;
            wt = 0;
            lt = 0;
            rt = 0;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = 0;
            }
            for (int a = 0; a < 24; a ++)
            {
                w[a] = 0;
            }
        }
        /// <summary>
        /// Copies every scalar and both 24-slot arrays element by element, so the copy's v and w
        /// are separate arrays from mt's.
        /// </summary>
        public mtdata(mtdata mt)                  //  mtdata クラスのコンストラクタ
        {
            i = mt.i;
            j = mt.j;
            k = mt.k;
            xc = mt.xc;
            yc = mt.yc;
            zc = mt.zc;
            xb = mt.xb;
            yb = mt.yb;
            zb = mt.zb;
            vt = mt.vt;
            wt = mt.wt;
            lt = mt.lt;
            rt = mt.rt;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = mt.v[a];
            }
            for (int a = 0; a < 24; a ++)
            {
                w[a] = mt.w[a];
            }
        }
    }

    /// <summary>
    /// Keyed by the line fields ck, cn, bk and bn and the station k. It adds a status code g, a
    /// deletion code no and a list of section numbers ku to the same geometry and 24-slot arrays as
    /// mtdata.
    /// </summary>
    public class stdata
    {        //  中心高,勾配,V,

        public int ck;                               //  切開線
        public int cn;                               //  切線番号
        public int bk;                               //  終点切線
        public int bn;                               //  終点線番号
        public int k;                                //  測点番号

        public int g;                                //  保有要素　０：切盛両天　１：切土片天　２：盛土片天　３：施工区間外

        public int no;                               // ２００７年 ０：有り １：削除データ ２：番号飛びアラーム無し

        public double xc;                            //  中心ｘ
        public double yc;                            //  中心ｙ
        public double zc;                            //  中心ｚ
        public double xb;                            //  終点ｘ
        public double yb;                            //  終点ｙ
        public double zb;                            //  終点ｚ
        public double vt;                            //  切土幅
        public double wt;                            //  盛土幅
        public double lt;                            //  切土法長
        public double rt;                            //  盛土法長
        public double[] v = new double[24];          //  土砂、岩、表土、盛土
        public double[] w = new double[24];          //  土砂、岩、表土、盛土

        /// <summary>
        /// Starts empty and can hold any number of entries, duplicates included.
        /// </summary>
        public List<int> ku = new List<int>();       // 工区

        public stdata()                              //  stdata クラスのコンストラクタ
        {
            ck = 0;
            cn = 0;
            bk = 0;
            bn = 0;
            k = 0;

            g = 0;

            no = 0;

            xc = 0;
            yc = 0;
            zc = 0;
            xb = 0;
            yb = 0;
            zb = 0;
            vt = 0;
            wt = 0;
            lt = 0;
            rt = 0;
            for (int a = 0; a < 24; a++)
            {
                v[a] = 0;
            }
            for (int a = 0; a < 24; a++)
            {
                w[a] = 0;
            }
            ku.Clear();
        }
        /// <summary>
        /// Copies all scalars and both 24-slot arrays, then rebuilds ku from st.ku.
        /// </summary>
        public stdata(stdata st)                      //  stdata クラスのコンストラクタ
        {
            ck = st.ck;
            cn = st.cn;
            bk = st.bk;
            bn = st.bn;
            k = st.k;
            g = st.g;
            no = st.no;
            xc = st.xc;
            yc = st.yc;
            zc = st.zc;
            xb = st.xb;
            yb = st.yb;
            zb = st.zb;
            vt = st.vt;
            wt = st.wt;
            lt = st.lt;
            rt = st.rt;
            for (int a = 0; a < 24; a++)
            {
                v[a] = st.v[a];
            }
            for (int a = 0; a < 24; a++)
            {
                w[a] = st.w[a];
            }
            // Adds st.ku's entries in order into this object's own list, keeping any duplicates.
            // An empty st.ku gives an empty ku, and later changes to either list do not affect the
            // other.
            ku.Clear();
            for(int a = 0 ; a < st.ku.Count ; a ++)
            {
                ku.Add( st.ku[a] );
            }
        }
    }

    /// <summary>
    /// The five-argument constructor takes sw, x, y, r and vt in that order. The copy constructor
    /// duplicates all five.
    /// </summary>
    public class ar_drw
    {  // 系統識別情報
        public int sw;                               // 0:置かない 1:置く
        public double x;                             // 系統の左下
        public double y;                             // 系統の左下
        public double r;                             // 行幅
        public double vt;                            // 文字サイズ

        public ar_drw()
        {
            sw = 0;
            x = 0;
            y = 0;
            r = 0;
            vt = 0;
        }

        public ar_drw(int sw,double x,double y,double r,double vt)
        {
            this.sw = sw;
            this.x = x;
            this.y = y;
            this.r = r;
            this.vt = vt;
        }

        public ar_drw(ar_drw ad)
        {
            sw = ad.sw;
            x = ad.x;
            y = ad.y;
            r = ad.r;
            vt = ad.vt;
        }
    }


    /// <summary>
    /// Uses the same line and station keys as stdata, with cut width, fill width, cut slope length
    /// and two 24-slot arrays, but has no coordinates, status or section list. Copies get their own
    /// arrays.
    /// </summary>
    public class ktdata
    {        //  切土S

        public int ck;                               //  切開線
        public int cn;                               //  切線番号
        public int bk;                               //  終点切線
        public int bn;                               //  終点線番号
        public int k;                                //  測点番号

        public double vt;                            //  切土幅
        public double wt;                            //  盛土幅
        public double lt;                            //  切土法長
        public double[] v = new double[24];          //  土砂、岩、表土、盛土
        public double[] w = new double[24];          //  土砂、岩、表土、盛土

        public ktdata()                           //  ktdata クラスのコンストラクタ
        {
            ck = 0;
            cn = 0;
            bk = 0;
            bn = 0;
            k = 0;
            vt = 0;
            wt = 0;
            lt = 0;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = 0;
            }
            for (int a = 0; a < 24; a ++)
            {
                w[a] = 0;
            }
        }
        /// <summary>
        /// kt must not be null, and both of its arrays must hold at least 24 elements.
        /// </summary>
        public ktdata(ktdata kt)                  //  ktdata クラスのコンストラクタ
        {
            ck = kt.ck;
            cn = kt.cn;
            bk = kt.bk;
            bn = kt.bn;
            k = kt.k;
            vt = kt.vt;
            wt = kt.wt;
            lt = kt.lt;
            for (int a = 0; a < 24; a ++)
            {
                v[a] = kt.v[a];
            }
            for (int a = 0; a < 24; a ++)
            {
                w[a] = kt.w[a];
            }
        }
    }

    /// <summary>
    /// A point with two coordinates and the integer pn. The three-argument constructor takes pn, px
    /// and py in that order.
    /// </summary>
    public class ptdata
    {        //  地盤ksdata

        public int pn;                               //  線番号
        public double px;                            //  地盤X
        public double py;                            //  地盤Y

        public ptdata()                           //  ptdata クラスのコンストラクタ
        {
            pn = 0;
            px = 0;
            py = 0;
        }
        public ptdata(int pn,double px,double py)   //  ptdata クラスのコンストラクタ
        {
            this.pn = pn;
            this.px = px;
            this.py = py;
        }
        public ptdata(ptdata pd)                  //  ptdata クラスのコンストラクタ
        {
            pn = pd.pn;
            px = pd.px;
            py = pd.py;
        }
    }

    /// <summary>
    /// Three integers: a kind ln and a start and end, ls and le. The three-argument constructor
    /// takes them in the order ln, ls, le.
    /// </summary>
    public class lndata
    {        //  地盤ksdata

        public int ln;                               //  種別
        public int ls;                               //  始点
        public int le;                               //  終点

        public lndata()                           //  lndata クラスのコンストラクタ
        {
            ln = 0;
            ls = 0;
            le = 0;
        }
        public lndata(int ln,int ls,int le)
        {
            this.ln = ln;
            this.ls = ls;
            this.le = le;
        }
        public lndata(lndata ld)                  //  lndata クラスのコンストラクタ
        {
            ln = ld.ln;
            ls = ld.ls;
            le = ld.le;
        }
    }

    /// <summary>
    /// A named point record with a section number, a three-coordinate position and 24 values.
    /// </summary>
    public class hio
    {

        public int no;                               //  番号
        public int kn;                               //  工区番号
        public double vs;                            //  ダミー
        public double[] v = new double[24];          //  土砂、岩、表土
        public double xh;                            //  ｘ座標
        public double yh;                            //  ｙ座標
        public double zh;                            //  ｚ標高
        public string name;                          //  名前

        public hio()                              //  hio クラスのコンストラクタ
        {
            no = 0;
            kn = 0;
            vs = 0;
            for (int a = 0; a < 24; a++)
            {
                v[a] = 0;
            }
            xh = 0;
            yh = 0;
            zh = 0;
            name = "";
        }

        /// <summary>
        /// Gives the copy its own v array. name is shared by reference, and because .NET strings
        /// are immutable, neither object can change the other's name in place.
        /// </summary>
        public hio(hio h)                          //  hio クラスのコンストラクタ
        {
            no = h.no;
            kn = h.kn;
            vs = h.vs;
            for (int a = 0; a < 24; a++)
            {
                v[a] = h.v[a];
            }
            xh = h.xh;
            yh = h.yh;
            zh = h.zh;
            name = h.name;
        }
    }

    /// <summary>
    /// Same shape as hio, but with a single value v instead of a 24-slot array, so its copy
    /// constructor needs no loop.
    /// </summary>
    public class hout
    {

        public int no;                               //  番号
        public int kn;                               //  工区番号
        public double vs;                            //  ダミー
        public double v;
        public double xh;                            //  ｘ座標
        public double yh;                            //  ｙ座標
        public double zh;                            //  ｚ標高
        public string name;  

        public hout()                              //  hout クラスのコンストラクタ
        {
            no = 0;
            kn = 0;
            vs = 0;
            v = 0;
            xh = 0;
            yh = 0;
            zh = 0;
            name = "";
        }

        public hout(hout h)                          //  hout クラスのコンストラクタ
        {
            no = h.no;
            kn = h.kn;
            vs = h.vs;
            v = h.v;
            xh = h.xh;
            yh = h.yh;
            zh = h.zh;
            name = h.name;
        }
    }

    /// <summary>
    /// Holds the mode dl and 32 integer switches in dwsw. Both constructors cover indices 0 to 31,
    /// and the copy gets its own array.
    /// </summary>
    public class laykh
    {  // 地盤高さレイヤ　

        public int dl;                              // system 識別 0:系統値 1:特定値
        public int[] dwsw = new int[32];
        public laykh()
        {
            for(int a = 0 ; a < 32 ; a ++)
            {
                dwsw[a] = 0;
            }
            dl = 0;
        }
        public laykh(laykh lkh)
        {
            for (int a = 0; a < 32; a++)
            {
                dwsw[a] = lkh.dwsw[a];
            }
            dl = lkh.dl;
        }
    }

}
