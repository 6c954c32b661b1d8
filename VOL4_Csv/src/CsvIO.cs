/*
 * Converts layered elevation data on a grid between three CSV layouts: per-layer 2D tables whose
 * rows and columns are grid lines, a grid-point list with I, J and sixteen layer values per line,
 * and cross-section records. Each public method is one conversion driven by the public fields,
 * which the caller fills in first: file names in tx, origin or spacing in ti and tj, orientation
 * in ZahyoSwitch, decimal places in keta, and layer or option choices in cb. Inputs are read line
 * by line, and grid-point inputs are first collected into a list of KsData before any output is
 * written. Every output is written in Shift_JIS while msgLabel reports progress, and each method
 * returns false after setting a message when a file name is empty or a file cannot be opened. A
 * stored value of -99999.9 marks an absent layer value, and tests compare against -99999.0 so the
 * sentinel is never taken for data.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace VOL4_Csv
{
    /// <summary>
    /// The caller sets the fields before any conversion, and each method reads them at its start.
    /// Apart from status text, the exception messages CsvToVol1 puts into tx, and the origin
    /// VolToCsv writes back to ti and tj, the methods leave the fields unchanged, so several
    /// conversions can run in turn with the same settings.
    /// </summary>
    public class CsvIO
    {
        /// <summary>
        /// In CsvToVol1 and CsvToVol2 any value outside 0 to 7 maps like 0. In VolToCsv and
        /// VolToOdan such a value matches no grid point, so their rows come out empty or are not
        /// written at all.
        /// </summary>
        public int ZahyoSwitch; /* 座標系切替え整数 0…右上,1右下,2…左下,3左上,4右上左回り,5右下左回り,6左下左回り,7左上左回り   */
        /// <summary>
        /// Used as the precision of an "F" format string, so keta 2 turns 3.14159 into "3.14". It
        /// applies to the layer values and cross-section numbers written by every method.
        /// </summary>
        public int keta; /* 小数以下の桁数 */
        public TextBox ti; /*  最小X座標入力制御番号  */
        /// <summary>
        /// Counterpart of ti for J: the J origin, the J shift, or the J spacing, depending on the
        /// method. VolToCsv overwrites it with the smallest J read.
        /// </summary>
        public TextBox tj; /*  最小Y座標入力制御番号  */
        /// <summary>
        /// CsvToVol1 reads entries 0 to 15 as input names and entry 16 as the output name.
        /// CsvToVol2 reads entry 0 and writes entry 16. VolToCsv, VolToOdan and VolToVol read entry
        /// 0 and write entry 1.
        /// </summary>
        public TextBox[] tx=new TextBox[20]; /* ファイル名入力制御番号  */
        public CheckBox[] cb=new CheckBox[20];  /*  地層入力チェックボックス番号  */
        /// <summary>
        /// Number of consecutive lines CsvToVol2 reads as one grid row. Each line in the group
        /// fills one layer slot, from 0 to iDan-1.
        /// </summary>
        public int iDan; /*　横断CSV出力用各地層数値セット数　　*/
        public Label msgLabel; /*  メッセージ出力制御  */

        /* 2次元CSVファイルから格子点CSVファイルを作成  */
        public bool CsvToVol1()
        {
            //格子点CSVデータ出力用
            int i, j;
            //対面するX座標
            int ii;
            //対面するY座標
            int jj;
            // Holds one input line per layer as h[layer, column], with room for KMax columns. It
            // is refilled with the sentinel on every pass, so a layer whose file has ended, or
            // whose field is empty or not numeric, gives no value for that column.
            double[,] h=new double[16, KMax];
            // The sixteen values for one output line, with 0.0 in place of any absent layer.
            double[] kk=new double[16];
            int jtext;
            int j2;
            int k;
            double f=0;
            int tn;

            jtext = 0;
            if(int.TryParse(ti.Text,out k)==true)
            {
                jtext=k;
            }
            else
            {
                jtext=0;
            }

            j2 = 0;
            if (int.TryParse(tj.Text, out k) == true)
            {
                j2 = k;
            }
            else
            {
                j2 = 0;
            }

            //入力ファイル
            msgLabel.Text="2次元CSVファイルを開いています";
            System.IO.StreamReader[] tr=new StreamReader[16];
            tn=0;
           
            // Each of the sixteen slots is opened on its own. An empty name leaves the slot null.
            // A failed open writes the exception message into that text box and also leaves the
            // slot null, so the conversion goes on with whichever files did open. tn counts the
            // opened files.
            for (int k1=0;k1<16;k1++)
            {
                tr[k1] = null;
                if(tx[k1].Text!="")
                {
                    try
                    {
                        tr[k1] = new StreamReader(tx[k1].Text);
                        tn++;
                    }
                    catch (Exception e)
                    {
                        tx[k1].Text = e.Message;
                        tr[k1] = null;
                    }
                }
            }
            // At least one input must have opened; otherwise no output file is created.
            if (tn == 0)
            {
                msgLabel.Text = "2次元CSVファイルのファイル名が１つもありません";
                return false;
            }

            // Entry 16 names the output file.
            if (tx[16].Text == "")
            {
                msgLabel.Text = "格子点CSVファイルのファイル名がありません";
                return false;
            }
            
            //出力ファイル
            System.IO.StreamWriter tw;
            try
            {          
                // The output is overwritten rather than appended. It starts with a title line and
                // a header naming I, J and the sixteen layer columns, in the same order as kk.
                tw = new StreamWriter(tx[16].Text, false, Encoding.GetEncoding("Shift_JIS"));
                tw.WriteLine("格子点標高リスト");
                tw.WriteLine("\"Ｉ\",\"Ｊ\",\"計 画 高\",\"現 況 高\",\"軟 岩 Ⅰ\",\"軟 岩 Ⅱ\",\"中 硬 岩\",\"硬    岩\",\"予 備 １\",\"予 備 ２\",\"予 備 ３\",\"予 備 ４\",\"予 備 ５\",\"予 備 ６\",\"表    土\",\"構造残土\",\"踏込沈下\",\"圧密沈下\"");
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                // Readers opened above are closed before returning so the input files are
                // released.
                for (int k1=0;k1<16;k1++)
                {
                    if (tr[k1] != null)
                    {
                        tr[k1].Close();
                        tr[k1].Dispose();
                    }
                }
                msgLabel.Text = "格子点CSVファイルを作成できません";
                return false;
            }

            //小数点以下の桁の数
            string t2;
            // For example, keta 3 gives "F3", so 12.5 is written as "12.500".
            t2 = "F" + keta.ToString();

            //部屋のi,j座標
            i = 0;
            // i counts passes of the read loop, which is the grid row. j is the column position
            // within a line.
            j = 0;
            //ライン数
            k = 0;
          
            f = 0f;
           
            // Each pass reads one line from every open input and treats line number i as the same
            // grid row in all files. The loop ends on the first pass in which no input yields a
            // line.
            while (true)
            {
                //計画高,現況高
                for (int k1=0;k1<16;k1++)
                {
                    for (int i1 = 0; i1 < KMax; i1++)
                    {
                        h[k1, i1] = -99999.9;
                    }
                }
                msgLabel.Text = "2次元CSVファイルを読み込んでいます";
                // k becomes the widest line among the inputs on this pass. Shorter lines leave
                // their trailing columns absent rather than ending the row.
                k = 0;
                for (int k1=0;k1<16;k1++)
                {
                    if (tr[k1] != null)
                    {
                        // A reader at end of stream is closed and set to null, so later passes
                        // skip it while other files may still have lines.
                        if (tr[k1].EndOfStream == true)
                        {
                            tr[k1].Close();
                            tr[k1].Dispose();
                            tr[k1] = null;
                        }
                        else
                        {
                            //データ読み込み
                            string[] text = tr[k1].ReadLine().Split(',');
                            // Fields are counted by position, including empty or non-numeric ones,
                            // so a blank field keeps later values in their own columns.
                            j = 0;
                            //計画高,現況高取得
                            foreach (string t in text)
                            {
                                if (double.TryParse(t, out f) == true)
                                {
                                    h[k1, j] = f;
                                }
                                j++;
                            }
                            if (k < j)
                            {
                                k = j;
                            }
                        }
                    }
                }
                //終了判定
                if (k == 0)
                {
                    // k stays 0 only when every reader was null or at its end, because even an
                    // empty line splits into one field and counts as a column.
                    break;
                }


                //格子点CSVファイルのデータ作成
                msgLabel.Text = "格子点CSVファイルを書き込んでいます";
                string r="";

                for (j = 0; j < k; j++)
                {
                    // f1 records whether any layer has a value in this column. Columns with no
                    // value in any layer produce no output line.
                    int f1 = 0;
                    

                    for (int k1=0;k1<16; k1++)
                    {
                        // Sentinel test. Any real elevation is far above -99999.0, while the
                        // -99999.9 fill value is below it.
                        if (h[k1, j]>-99999.0)
                        {
                            kk[k1]=h[k1, j];
                            f1=1;
                        }
                        else
                        {
                            kk[k1]=0.0;
                        }
                    }


                    if (f1==1)
                    {
                            if (ZahyoSwitch == 0)
                            {
                                ii = jtext + i;
                                jj = j2 + j;
                                r=ii.ToString()+","+ jj.ToString();
                            }
                            else if (ZahyoSwitch == 1)
                            {
                                ii = j2 + j;
                                jj = jtext - i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 2)
                            {
                                ii = jtext  - i;
                                jj = j2 - j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 3)
                            {
                                ii = j2  - j;
                                jj = jtext + i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 4)
                            {
                                ii = jtext - i;
                                jj = j2 + j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 5)
                            {
                                ii = j2 - j;
                                jj = jtext - i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 6)
                            {
                                ii = jtext + i;
                                jj = j2 - j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else  if (ZahyoSwitch == 7)
                            {
                              ii = j2 + j;
                              jj = jtext + i;
                              r=ii.ToString()+","+jj.ToString();
                            }
                            else
                            {
                                // Any other switch value is handled the same as 0.
                                ii = jtext + i;
                                jj = j2 + j;
                                r = ii.ToString() + "," + jj.ToString();
                            }

                            // All sixteen values are appended in header order, each with keta
                            // decimals.
                            for (int k1=0;k1<16;k1++)
                            {
                              r = r + "," + kk[k1].ToString(t2);
                            }


                            tw.WriteLine(r);
                        
                    }
                    
                }
                 // The row counter advances even when no line was written, so an all-empty row
                 // still takes up one grid line.
                 i++;
            }

            // Closing the writer flushes the buffered lines. The readers were already closed as
            // each reached end of stream.
            tw.Close();
            tw.Dispose();
            msgLabel.Text = "格子点CSVファイルを作成しました";

            return true;
        }

        /* 2次元CSVファイルから格子点CSVファイルを作成(1テーブル用)  */
        public bool CsvToVol2()
        {
            //格子点CSVデータ出力用
            int i, j;
            //対面するX座標
            int ii;
            //対面するY座標
            int jj;
            // Same buffers as CsvToVol1, but here the layer index in h is the line's position
            // within a group of iDan lines from one file, not the file it came from.
            double[,] h=new double[16, KMax];
            double[] kk=new double[16];
            int jtext;
            int j2;
            int k;
            double f=0;
            int tn;

            // Origins come from ti and tj exactly as in CsvToVol1, with 0 for text that is not an
            // integer.
            jtext = 0;
            if(int.TryParse(ti.Text,out k)==true)
            {
                jtext=k;
            }
            else
            {
                jtext=0;
            }

            j2 = 0;
            if (int.TryParse(tj.Text, out k) == true)
            {
                j2 = k;
            }
            else
            {
                j2 = 0;
            }

            //入力ファイル
            msgLabel.Text="2次元CSVファイルを開いています";
            System.IO.StreamReader tr;
            tn=0;
           
            // Only tx[0] is read, and the output still goes to tx[16], the same output slot the
            // multi-file conversion uses.
            if(tx[0].Text=="")
            {
                msgLabel.Text="2次元CSVファイルのファイル名がありません";
                return false;
            }
            try
            {
                tr = new StreamReader(tx[0].Text);
                tn++;
            }
            catch (Exception e)
            {
                // Here a failed open is shown in a message box and stops the conversion.
                MessageBox.Show(e.Message);
                msgLabel.Text = "2次元CSVファイルをオープンできません";
                return false;
            }
               
            if (tx[16].Text == "")
            {
                msgLabel.Text = "格子点CSVファイルのファイル名がありません";
                return false;
            }
            
            //出力ファイル
            System.IO.StreamWriter tw;
            try
            {          
                // Same title and header as CsvToVol1, so both conversions produce the same file
                // layout.
                tw = new StreamWriter(tx[16].Text, false, Encoding.GetEncoding("Shift_JIS"));
                tw.WriteLine("格子点標高リスト");
                tw.WriteLine("\"Ｉ\",\"Ｊ\",\"計 画 高\",\"現 況 高\",\"軟 岩 Ⅰ\",\"軟 岩 Ⅱ\",\"中 硬 岩\",\"硬    岩\",\"予 備 １\",\"予 備 ２\",\"予 備 ３\",\"予 備 ４\",\"予 備 ５\",\"予 備 ６\",\"表    土\",\"構造残土\",\"踏込沈下\",\"圧密沈下\"");
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                tr.Close();
                tr.Dispose();
                msgLabel.Text = "格子点CSVファイルを作成できません";
                return false;
            }


            //小数点以下の桁の数
            string t2;
            t2 = "F" + keta.ToString();

            //部屋のi,j座標
            i = 0;
            j = 0;
            //ライン数
            k = 0;
          
            f = 0f;
           
            while (true)
            {
                //地層データ
                for (int k1=0;k1<16;k1++)
                {
                    for (int i1 = 0; i1 < KMax; i1++)
                    {
                        h[k1, i1] = -99999.9;
                    }
                }
                msgLabel.Text = "2次元CSVファイルを読み込んでいます";
                k = 0;
                for (int k1=0;k1<iDan;k1++)
                {
                    if (tr != null)
                    {
                        // Reaching the end in the middle of a group closes the reader and leaves
                        // the rest of that group absent. The partial group is still written, and
                        // the next pass finds tr null and ends the loop.
                        if (tr.EndOfStream == true)
                        {
                            tr.Close();
                            tr.Dispose();
                            tr = null;
                        }
                        else
                        {
                            //データ読み込み
                            string[] text = tr.ReadLine().Split(',');
                            j = 0;
                            //計画高,現況高取得
                            foreach (string t in text)
                            {
                                if (double.TryParse(t, out f) == true)
                                {
                                    h[k1, j] = f;
                                }
                                j++;
                            }
                            if (k < j)
                            {
                                k = j;
                            }
                        }
                    }
                }
                //終了判定
                if (k == 0)
                {
                    // Ends once a whole group yielded no line.
                    break;
                }


                //格子点CSVファイルのデータ作成
                msgLabel.Text = "格子点CSVファイルを書き込んでいます";
                string r="";

                // From here the output step is the same as in CsvToVol1: one line per column that
                // has any value, coordinates from ZahyoSwitch and the origin, then sixteen
                // formatted values.
                for (j = 0; j < k; j++)
                {
                    int f1 = 0;
                    

                    for (int k1=0;k1<16; k1++)
                    {
                        if (h[k1, j]>-99999.0)
                        {
                            kk[k1]=h[k1, j];
                            f1=1;
                        }
                        else
                        {
                            kk[k1]=0.0;
                        }
                    }


                    if (f1==1)
                    {
                            if (ZahyoSwitch == 0)
                            {
                                ii = jtext + i;
                                jj = j2 + j;
                                r=ii.ToString()+","+ jj.ToString();
                            }
                            else if (ZahyoSwitch == 1)
                            {
                                ii = j2 + j;
                                jj = jtext - i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 2)
                            {
                                ii = jtext  - i;
                                jj = j2 - j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 3)
                            {
                                ii = j2  - j;
                                jj = jtext + i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 4)
                            {
                                ii = jtext - i;
                                jj = j2 + j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 5)
                            {
                                ii = j2 - j;
                                jj = jtext - i;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else if (ZahyoSwitch == 6)
                            {
                                ii = jtext + i;
                                jj = j2 - j;
                                r=ii.ToString()+","+jj.ToString();
                            }
                            else  if (ZahyoSwitch == 7)
                            {
                              ii = j2 + j;
                              jj = jtext + i;
                              r=ii.ToString()+","+jj.ToString();
                            }
                            else
                            {
                                ii = jtext + i;
                                jj = j2 + j;
                                r = ii.ToString() + "," + jj.ToString();
                            }

                            for (int k1=0;k1<16;k1++)
                            {
                              r = r + "," + kk[k1].ToString(t2);
                            }


                            tw.WriteLine(r);
                        
                    }
                    
                }
                 // i counts groups, not lines, so each group of iDan lines becomes one grid row.
                 i++;
            }

            // Closing flushes the output. The reader was already closed when it reached its end.
            tw.Close();
            tw.Dispose();
            msgLabel.Text = "格子点CSVファイルを作成しました";

            return true;
        }

        /* 格子点CSVファイルから2次元CSVファイルを作成  */
        public bool VolToCsv()
        {
            // lk collects every parsed grid point. The output step searches it for each cell, so
            // the whole input is held in memory before anything is written.
            System.Collections.Generic.List<KsData> lk = new List<KsData>();
            // One buffer is reused for each line. KsData copies it, so overwriting it on the next
            // line does not change points already stored.
            double[] h=new double[16];

            //入力ファイル
            msgLabel.Text = "格子点CSVファイルを開いています";
            System.IO.StreamReader tr;
            int tn = 0;

            // The grid-point file comes from tx[0] and the 2D table goes to tx[1].
            if (tx[0].Text == "")
            {
                msgLabel.Text = "格子点CSVファイルのファイル名がありません";
                return false;
            }
            try
            {
                tr = new StreamReader(tx[0].Text);
                tn++;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                msgLabel.Text = "格子点CSVファイルをオープンできません";
                return false;
            }

            //出力ファイル
            System.IO.StreamWriter tw;
            if (tx[1].Text == "")
            {
                msgLabel.Text = "2次元CSVファイルのファイル名がありません";
                return false;
            }
            try
            {
                // No title or header is written. The output holds only value lines.
                tw = new StreamWriter(tx[1].Text, false, Encoding.GetEncoding("Shift_JIS"));

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                tr.Close();
                tr.Dispose();
                msgLabel.Text = "2次元CSVファイルを作成できません";
                return false;
            }

            //小数点以下の桁の数
            string t;
            t = "F" + keta.ToString();

            int i;
            i = 0;
            //部屋のi,j座標
            int j;
            int k;
            int l;
            j = 0;
            k = 0;
            // l counts the fields parsed so far on the current line. It starts at -99999 only
            // until the first line is read.
            l = -99999;

            int i1, j1, k1, l1;
            // i1 and k1 track the smallest and largest I, and j1 and l1 the smallest and largest
            // J. They start at 99999 and -99999 so the first point replaces them.
            i1 = 99999;
            j1 = 99999;
            k1 = -99999;
            l1 = -99999;

            double f;
            f = 0;


            msgLabel.Text = "格子点CSVファイルを読み込んでいます";
            //格子点の総数を集計
            while (true)
            {
                // The loop reads the whole file once. At end of stream the reader is closed and
                // set to null, and the next pass breaks out.
                if (tr != null)
                {
                    if (tr.EndOfStream == true)
                    {
                        tr.Close();
                        tr.Dispose();
                        tr = null;
                    }
                    else
                    {
                        // Reset to the sentinel so layers missing from a short line stay absent
                        // instead of carrying over the previous line's values.
                        for (int ll = 0; ll < 16; ll++)
                        {
                            h[ll] = -99999.9;
                        }
                        //データ読み込み
                        string[] text = tr.ReadLine().Split(',');
                        l = 0;
                        //格子点i,j取得
                        foreach (string t1 in text)
                        {

                            if (l == 0)
                            {
                                if (int.TryParse(t1, out k) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    i = k;
                                    l++;
                                }
                            }
                            else if (l == 1)
                            {
                                if (int.TryParse(t1, out k) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    j = k;
                                    l++;
                                }
                            }
                            else
                            {
                                if (l > 1)
                                {
                                    if (double.TryParse(t1, out f) == true)
                                    {
                                        h[l - 2] = f;
                                        l++;
                                    }
                                }
                             }
                        }

                        // A line counts as a grid point only if it has I, J and at least one
                        // numeric value.
                        if (l > 2)
                        {
                            if (k1 < i)
                            {
                                k1 = i;
                            }
                            if (i1 > i)
                            {
                                i1 = i;
                            }

                            if (l1 < j)
                            {
                                l1 = j;
                            }
                            if (j1 > j)
                            {
                                j1 = j;
                            }
                            lk.Add(new KsData(i, j, h));
                        }
                    }
                }
                else
                {
                    break;
                }
            }


            ti.Text = i1.ToString();
            tj.Text = j1.ToString();

            msgLabel.Text = "2次元CSVファイルを書き込んでいます";
            //2次元CSVファイルのデータ作成
            string me;
            me = "";


            // Even switches write one block per I, from i1 to k1, with one line per checked layer
            // whose fields run over J from j1 to l1. Odd switches swap the roles, so the fields
            // run over I. The switch also chooses which end of each axis is read first.
            if (ZahyoSwitch == 0 || ZahyoSwitch == 2 || ZahyoSwitch == 4 || ZahyoSwitch == 6)
            {
                for (int ii = i1; ii <= k1; ii++)
                {
                    for (int jj = 0; jj < 16; jj++)
                    {
                        if (cb[jj].Checked == true)
                        {
                            me = "";
                            for (int jk = j1; jk <= l1; jk++)
                            {
                                //格子点判定
                                for (int jl = 0; jl < lk.Count; jl++)
                                {

                                    if ((ZahyoSwitch == 0 && lk[jl].i == ii && lk[jl].j == jk)
                                        || (ZahyoSwitch == 2 && lk[jl].i == i1 - ii + k1 && lk[jl].j == j1 - jk + l1)
                                        || (ZahyoSwitch == 4 && lk[jl].i == i1 - ii + k1 && lk[jl].j == jk)
                                        || (ZahyoSwitch == 6 && lk[jl].i == ii && lk[jl].j == j1 - jk + l1))
                                    {

                                        // An absent value writes nothing and leaves an empty
                                        // field. The break stops at the first point with these
                                        // coordinates, so later duplicates in the file are
                                        // ignored.
                                        if (lk[jl].h[jj] > -99999.0)
                                        {
                                            me = me + lk[jl].h[jj].ToString(t);
                                        }
                                        break;
                                    }

                                }

                                // Commas go only between fields, so every line has l1 - j1 + 1
                                // fields whether or not points exist there.
                                if (jk < l1)
                                {
                                    me = me + ",";
                                }
                            }

                            tw.WriteLine(me);
                        }
                    }

                }
            }
            else
            {
                for (int jj = j1; jj <= l1; jj++)
                {
                    for (int jk = 0; jk < 16; jk++)
                    {
                        if (cb[jk].Checked == true)
                        {
                            me = "";
                            for (int ii = i1; ii <= k1; ii++)
                            {
                                //格子点判定
                                for (int jl = 0; jl < lk.Count; jl++)
                                {

                                    // Switch 1 reflects J, 3 reflects I, 5 both and 7 neither,
                                    // using the same reflection as the even branch.
                                    if ((ZahyoSwitch == 1 && lk[jl].i == ii && lk[jl].j == j1 - jj + l1)
                                        || (ZahyoSwitch == 3 && lk[jl].i == i1 - ii + k1 && lk[jl].j == jj)
                                        || (ZahyoSwitch == 5 && lk[jl].i == i1 - ii + k1 && lk[jl].j == j1 - jj + l1)
                                        || (ZahyoSwitch == 7 && lk[jl].i == ii && lk[jl].j == jj))
                                    {

                                        if (lk[jl].h[jk] > -99999.0)
                                        {
                                            me = me + lk[jl].h[jk].ToString(t);
                                        }
                                        break;
                                    }

                                }

                                // Here each line has k1 - i1 + 1 fields.
                                if (ii < k1)
                                {
                                    me = me + ",";
                                }
                            }

                            tw.WriteLine(me);
                        }
                    }

                }
            }


            // The collected points are released and the writer is closed, which flushes the table.
            // The reader was closed when it reached its end.
            lk.Clear();
            tw.Close();
            tw.Dispose();
            msgLabel.Text = "2次元CSVファイルを作成しました";
 
           
            return true;
            

        }

        /* 格子点CSVファイルから横断CSVファイルを作成 */
        public bool VolToOdan()
        {
            // lk holds every parsed point and hk is the per-line buffer that KsData copies, as in
            // VolToCsv.
            System.Collections.Generic.List<KsData> lk = new List<KsData>();
            double[] hk=new double[16];

            //格子間隔
            double di;
            double dj;
            double dv;
            if (double.TryParse(ti.Text, out dv) == true)
            {
                di = dv;
            }
            else
            {
                di = 20.0;
            }

            if (double.TryParse(tj.Text, out dv) == true)
            {
                dj = dv;
            }
            else
            {
                dj = 20.0;
            }

            //入力ファイル
            msgLabel.Text = "格子点CSVファイルを開いています";
            System.IO.StreamReader tr;
            int tn = 0;

            if (tx[0].Text == "")
            {
                msgLabel.Text = "格子点CSVファイルのファイル名がありません";
                return false;
            }
            try
            {
                // The grid-point file comes from tx[0] and the cross-section file goes to tx[1].
                tr = new StreamReader(tx[0].Text);
                tn++;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                msgLabel.Text = "格子点CSVファイルをオープンできません";
                return false;
            }

            //出力ファイル
            System.IO.StreamWriter tw;
            if (tx[1].Text == "")
            {
                msgLabel.Text = "横断CSVファイルのファイル名がありません";
                return false;
            }
            try
            {
                tw = new StreamWriter(tx[1].Text, false, Encoding.GetEncoding("Shift_JIS"));

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                tr.Close();
                tr.Dispose();
                msgLabel.Text = "横断CSVファイルを作成できません";
                return false;
            }

            //小数点以下の桁の数
            string t;
            t = "F" + keta.ToString();

            int i;
            //部屋のi,j座標
            int j;
            int k;
            int l;
            int m;
            i = 0;
            j = 0;
            k = 0;
            l = -99999;
            m = 99999;

            int j1, k1, l1;
            j1 = 99999;
            k1 = -99999;
            l1 = -99999;

            double f;
            f = 0;


            msgLabel.Text = "格子点CSVファイルを読み込んでいます";
            //格子点の総数を集計
            while (true)
            {
                if (tr != null)
                {
                    if (tr.EndOfStream == true)
                    {
                        tr.Close();
                        tr.Dispose();
                        tr = null;
                    }
                    else
                    {
                        for (int ll = 0; ll < 16; ll++)
                        {
                            hk[ll] = -99999.9;
                        }
                        //データ読み込み
                        string[] text = tr.ReadLine().Split(',');
                        l = 0;
                        //格子点i,j取得
                        foreach (string t1 in text)
                        {

                            if (l == 0)
                            {
                                if (int.TryParse(t1, out k) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    i = k;
                                    l++;
                                }
                            }
                            else if (l == 1)
                            {
                                if (int.TryParse(t1, out k) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    j = k;
                                    l++;
                                }
                            }
                            else
                            {
                                if (l > 1)
                                {
                                    if (double.TryParse(t1, out f) == true)
                                    {
                                        hk[l - 2] = f;
                                        l++;
                                    }
                                }
                            }
                        }

                        if (l > 2)
                        {
                            if (k1 < i)
                            {
                                k1 = i;
                            }
                            if (m > i)
                            {
                                m = i;
                            }

                            if (l1 < j)
                            {
                                l1 = j;
                            }
                            if (j1 > j)
                            {
                                j1 = j;
                            }
                            lk.Add(new KsData(i, j, hk));
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            msgLabel.Text = "横断CSVファイルを書き込んでいます";

            string me;
            me = "";
            int lj;
            // lj is 0 until the current section has written its first record, which decides
            // between the labelled first record and the continuation records.
            lj = 0;
            // ap is the distance along the section, h1 the distance from the previous record, k2
            // the elevation and r1 the change from the previous elevation. ki and hi keep the
            // distance and elevation of the previous record.
            double ap, h1, r1, k2;
            ap = 0;
            h1 = 0;
            r1 = 0;
            k2 = 0;
            int ii2, jj2;
            ii2 = m;
            jj2 = j1;
            double ki, hi;
            ki = 0f;
            hi = 0f;

            //横断CSVファイルのデータ作成
            if (ZahyoSwitch <= 3)
            {
                for (int ii = m; ii <= k1; ii++)
                {
                    lj = 0;
                    h1 = 0;
                    r1 = 0;
                    for (int jj = 0; jj < 16; jj++)
                    {
                        if (cb[jj].Checked == true)
                        {
                            me = "";
                            for (int jk = j1; jk <= l1; jk++)
                            {
                                //格子点判定
                                for (int jl = 0; jl < lk.Count; jl++)
                                {

                                    if ((ZahyoSwitch == 0 && lk[jl].i == ii && lk[jl].j == jk)
                                        || (ZahyoSwitch == 1 && lk[jl].i == ii && lk[jl].j == j1 - jk + l1)
                                        || (ZahyoSwitch == 2 && lk[jl].i == m - ii + k1 && lk[jl].j == jk)
                                        || (ZahyoSwitch == 3 && lk[jl].i == m - ii + k1 && lk[jl].j == j1 - jk + l1))
                                    {
                                        // Distance comes from the loop position jk rather than the
                                        // point's stored J, so a reflected section still starts at
                                        // 0 on its first line.
                                        ap = dj * (jk - j1);
                                        if (lk[jl].h[jj] > -99999.0)
                                        {
                                            // A section's first record is the quoted "No." label
                                            // with the point's I, then distance, 0, elevation, 0
                                            // and two trailing zeros. Later records leave the
                                            // first field empty.
                                            if (lj == 0)
                                            {
                                                k2 = lk[jl].h[jj];
                                                h1 = 0f;
                                                r1 = 0f;
                                                me = "\"No." + lk[jl].i.ToString() + "\",";
                                                me = me + ap.ToString(t) + ",";
                                                me = me + h1.ToString(t) + ",";
                                                me = me + k2.ToString(t) + ",";
                                                me = me + r1.ToString(t) + ",0,0";
                                                tw.WriteLine(me);
                                            }
                                            else
                                            {
                                                if (jj2 != jk - 1)
                                                {
                                                    k2 = 9999.9;
                                                    h1 = ap - ki;
                                                    r1 = k2 - hi;

                                                    me = ",";
                                                    me = me + ap.ToString(t) + ",";
                                                    me = me + h1.ToString(t) + ",";
                                                    me = me + k2.ToString(t) + ",";
                                                    me = me + r1.ToString(t) + ",0,0";
                                                    tw.WriteLine(me);
                                                    ki = ap;
                                                    hi = k2;
                                                }
                                                k2 = lk[jl].h[jj];
                                                h1 = ap - ki;
                                                r1 = k2 - hi;

                                                me = ",";
                                                me = me + ap.ToString(t) + ",";
                                                me = me + h1.ToString(t) + ",";
                                                me = me + k2.ToString(t) + ",";
                                                me = me + r1.ToString(t) + ",0,0";
                                                tw.WriteLine(me);
                                            }

                                            // Updated after every written point so the next
                                            // record's increments are measured from it.
                                            ki = ap;
                                            hi = k2;
                                            ii2 = ii;
                                            jj2 = jk;
                                            lj = 1;
                                        }
                                        // The first matching point ends the search whether or not
                                        // it has a value, so later duplicates are ignored.
                                        break;
                                    }

                                }

                            }
                            break;
                        }
                    }
                    // A section with at least one record ends with a ",9999.9" line. A section
                    // with none writes nothing at all.
                    if (lj == 1)
                    {
                        tw.WriteLine(",9999.9");
                    }
                }
            }
            else
            {
                for (int jj = j1; jj <= l1; jj++)
                {
                    lj = 0;
                    h1 = 0;
                    r1 = 0;
                    for (int jk = 0; jk < 16; jk++)
                    {
                        if (cb[jk].Checked == true)
                        {
                            me = "";
                            for (int ii = m; ii <= k1; ii++)
                            {
                                //格子点判定
                                for (int jl = 0; jl < lk.Count; jl++)
                                {

                                    // Switch 5 reflects I, 6 reflects J and 7 reflects both.
                                    if ((ZahyoSwitch == 4 && lk[jl].i == ii && lk[jl].j == jj)
                                        || (ZahyoSwitch == 5 && lk[jl].i == m - ii + k1 && lk[jl].j == jj)
                                        || (ZahyoSwitch == 6 && lk[jl].i == ii && lk[jl].j == j1 - jj + l1)
                                        || (ZahyoSwitch == 7 && lk[jl].i == m - ii + k1 && lk[jl].j == j1 - jj + l1))
                                    {
                                        ap = di * (ii - m);
                                        if (lk[jl].h[jk] > -99999.0)
                                        {
                                            if (lj == 0)
                                            {
                                                k2 = lk[jl].h[jk];
                                                h1 = 0f;
                                                r1 = 0f;
                                                me = "\"No." + lk[jl].j.ToString() + "\",";
                                                me = me + ap.ToString(t) + ",";
                                                me = me + h1.ToString(t) + ",";
                                                me = me + k2.ToString(t) + ",";
                                                me = me + r1.ToString(t) + ",0,0";
                                                tw.WriteLine(me);
                                            }
                                            else
                                            {
                                                if (ii2 != ii - 1)
                                                {
                                                    k2 = 9999.9;
                                                    h1 = ap - ki;
                                                    r1 = k2 - hi;

                                                    me = ",";
                                                    me = me + ap.ToString(t) + ",";
                                                    me = me + h1.ToString(t) + ",";
                                                    me = me + k2.ToString(t) + ",";
                                                    me = me + r1.ToString(t) + ",0,0";
                                                    tw.WriteLine(me);

                                                    ki = ap;
                                                    hi = k2;
                                                }
                                                k2 = lk[jl].h[jk];
                                                h1 = ap - ki;
                                                r1 = k2 - hi;

                                                me = ",";
                                                me = me + ap.ToString(t) + ",";
                                                me = me + h1.ToString(t) + ",";
                                                me = me + k2.ToString(t) + ",";
                                                me = me + r1.ToString(t) + ",0,0";
                                                tw.WriteLine(me);
                                            }

                                            ki = ap;
                                            hi = k2;
                                            ii2 = ii;
                                            jj2 = jj;
                                            lj = 1;
                                        }
                                        break;
                                    }

                                }

                            }
                            break;
                        }
                    }
                    if (lj == 1)
                    {
                        tw.WriteLine(",9999.9");
                    }
                }

            }


            // The point list is released and the writer is closed, flushing every section.
            lk.Clear();
            tw.Close();
            tw.Dispose();
            msgLabel.Text = "横断CSVファイルを作成しました";

            return true;

            
        }
        
        /* 格子点CSVファイルの座標交換・反転処理 */
        public bool VolToVol()
        {
            System.Collections.Generic.List<KsData> lk = new List<KsData>();
            double[] h=new double[16];
            int jtext;
            int j2;
            int k;
            jtext = 0;
            if (int.TryParse(ti.Text, out k) == true)
            {
                jtext = k;
            }
            else
            {
                jtext = 0;
            }

            j2 = 0;
            if (int.TryParse(tj.Text, out k) == true)
            {
                j2 = k;
            }
            else
            {
                j2 = 0;
            }

            //入力ファイル
            msgLabel.Text = "格子点CSVファイル(変換元)を開いています";
            System.IO.StreamReader tr;
            int tn = 0;

            if (tx[0].Text == "")
            {
                msgLabel.Text = "格子点CSVファイル(変換元)のファイル名がありません";
                return false;
            }
            try
            {
                tr = new StreamReader(tx[0].Text);
                tn++;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                msgLabel.Text = "格子点CSVファイル(変換元)をオープンできません";
                return false;
            }

            //出力ファイル
            System.IO.StreamWriter tw;
            if (tx[1].Text == "")
            {
                msgLabel.Text = "格子点CSVファイル(変換先)のファイル名がありません";
                return false;
            }
            try
            {
                tw = new StreamWriter(tx[1].Text, false, Encoding.GetEncoding("Shift_JIS"));
                // The output gets the same title and header as CsvToVol1. Those lines fail the
                // integer parse in the readers here, so the result can be read again by VolToCsv,
                // VolToOdan or this method.
                tw.WriteLine("格子点標高リスト");
                tw.WriteLine("\"Ｉ\",\"Ｊ\",\"計 画 高\",\"現 況 高\",\"軟 岩 Ⅰ\",\"軟 岩 Ⅱ\",\"中 硬 岩\",\"硬    岩\",\"予 備 １\",\"予 備 ２\",\"予 備 ３\",\"予 備 ４\",\"予 備 ５\",\"予 備 ６\",\"表    土\",\"構造残土\",\"踏込沈下\",\"圧密沈下\"");

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                tr.Close();
                tr.Dispose();
                msgLabel.Text = "格子点CSVファイル(変換先)を作成できません";
                return false;
            }

            //小数点以下の桁の数
            string t;
            t = "F" + keta.ToString();

            int i;
            i = 0;

            //部屋のi,j座標
            int j;
            j = 0;
          
            k = 0;

            int i1, j1, k1, l1;
            i1 = 99999;
            j1 = 99999;
            k1 = -99999;
            l1 = -99999;

            double f;
            f = 0;

            msgLabel.Text = "格子点CSVファイル(変換元)を読み込んでいます";
            //格子点の総数を集計
            while (true)
            {
                if (tr != null)
                {
                    if (tr.EndOfStream == true)
                    {
                        tr.Close();
                        tr.Dispose();
                        tr = null;
                    }
                    else
                    {

                        for (int ll = 0; ll < 16; ll++)
                        {
                            h[ll] = -99999.9;
                        }
                        //データ読み込み
                        string[] text = tr.ReadLine().Split(',');
                        // Here k counts the parsed fields and j is the parse target. After the
                        // second field j holds J, and layer values go into f, so j is still J when
                        // the point is stored.
                        k = 0;
                        //格子点i,j取得
                        foreach (string t1 in text)
                        {

                            if (k == 0)
                            {
                                if (int.TryParse(t1, out j) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    i = j;
                                    k++;
                                }
                            }
                            else if (k == 1)
                            {
                                if (int.TryParse(t1, out j) == false)
                                {
                                    break;
                                }
                                else
                                {
                                    k++;
                                }
                            }
                            else
                            {
                                if (k > 1)
                                {
                                    if (double.TryParse(t1, out f) == true)
                                    {
                                        h[k - 2] = f;
                                        k++;
                                    }
                                }
                            }
                        }

                        // A point needs I, J and at least one numeric value, as in the other
                        // readers.
                        if (k > 2)
                        {
                            if (k1 < i)
                            {
                                k1 = i;
                            }
                            if (i1 > i)
                            {
                                i1 = i;
                            }

                            if (l1 < j)
                            {
                                l1 = j;
                            }
                            if (j1 > j)
                            {
                                j1 = j;
                            }
                            lk.Add(new KsData(i, j, h));
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            // With no grid points the method stops here and returns false.
            if (lk.Count == 0)
            {
                msgLabel.Text = "格子点CSVファイル(変換元)に格子点がありません";
                return false;
            }

            //座標交換フラグ
            int fxy;
            fxy = 0;
            if (cb[0].Checked == true)
            {
                fxy = 1;
            }

            //座標反転フラグ
            int fx;
            fx = 0;
            if (cb[1].Checked == true)
            {
                fx = 1;
            }

            //座標反転フラグ
            int fy;
            fy = 0;
            if (cb[2].Checked == true)
            {
                fy = 1;
            }

            //座標移動フラグ
            int fm;
            fm = 0;
            if (cb[3].Checked == true)
            {
                fm = 1;
            }

            msgLabel.Text = "格子点CSVファイル(変換先)を書き込んでいます";
            //格子点CSVファイルのデータ作成
            string me;
            me = "";

            int ii;
            int jj;
            ii = 0;
            jj = 0;
            for (int jk=0;jk<lk.Count;jk++)
            {
                if (fxy == 0)
                {
                    ii = lk[jk].i;
                    jj = lk[jk].j;
                }
                else
                {
                    ii = lk[jk].j;
                    jj = lk[jk].i;
                }

                if (fx == 1)
                {
                    ii = -ii;
                }

                if (fy == 1)
                {
                    jj = -jj;
                }

                if (fm == 1)
                {
                    ii += jtext;
                    jj += j2;
                }

                me = ii.ToString() + "," + jj.ToString();

                for (int kh=0;kh<16;kh++)
                {
                    // An absent value is written as a bare 0 without keta formatting. A present
                    // value uses keta decimals.
                    if (lk[jk].h[kh] > -99999.0)
                    {
                        me = me + "," + lk[jk].h[kh].ToString(t);
                    }
                    else
                    {
                        me = me + ",0";
                    }
                }

                tw.WriteLine(me);
               
            }
            // Closing flushes the output. The reader was already closed at its end.
            tw.Close();
            tw.Dispose();
            msgLabel.Text = "格子点CSVファイル(変換先)を作成しました";

            return true;

            
        }

        /// <summary>
        /// Column capacity for one input line in CsvToVol1 and CsvToVol2. It is a mutable static,
        /// so changing it affects the buffers allocated by later calls.
        /// </summary>
        public static int KMax = 4096;

        private class KsData
        {
            public int i;
            public int j;
            public double[] h=new double[16];
            public KsData(int i,int j,double[] h)
            {
                this.i = i;
                this.j = j;
                // Copies the first sixteen entries rather than keeping the reference, because
                // every caller reuses one buffer for all lines.
                for (int k = 0; k <16; k++)
                {
                    this.h[k] = h[k];
                }
            }
        }

     }
}
