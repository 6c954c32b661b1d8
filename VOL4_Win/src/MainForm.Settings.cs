using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;
using System.Text;


using System.Drawing.Drawing2D;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        //
        public bool init_param() {
            // Both paths start at the executable's folder; only dpath can later be replaced by
            // env_read.
            venv.vdtch = 0;
            venv.mstch = 0;
            venv.vpath = Application.StartupPath;
            venv.dpath = Application.StartupPath;
            venv.fname = "";
            venv.vreturn = 0;
            venv.vhensyu = 0;
            venv.vpic_sw = -1;
            venv.vkouku_no = 0;
            venv.bscl = 1;
            venv.end_switch = 0;
            // Clears the five history slots that Set_Dfile shows as five menu items.
            for(int i = 0; i < 5; i++) {
	    	    venv.dfile[i] = "";
	        }
            venv.DoubleBufferedSW = 1;
            venv.Cal3Switch = 0;
            venv.VerCheckSW = 0;
            venv.SamePointSW = 0;
            // Indices 0 to 41 are filled in order, with the fourth argument counting up from 1.
            // Entry 23 passes DSO and entry 41 passes lyCount in that position, and entry DSO is
            // assigned between entries 23 and 25. Only entries 2, 23 and DSO have a non-zero first
            // argument. The second argument is 25 for entries 0, 10, 20, 40 and 41, 18 for entries
            // 3 and 31, and 13 for the rest.
            lydata[0]  = new layer_data( 0,25, 7, 1);
            lydata[1]  = new layer_data( 0,13, 7, 2);
            lydata[2]  = new layer_data( 2,13, 7, 3);
            lydata[3]  = new layer_data( 0,18, 7, 4);
            lydata[4]  = new layer_data( 0,13, 7, 5);
            lydata[5]  = new layer_data( 0,13, 7, 6);
            lydata[6]  = new layer_data( 0,13, 7, 7);
            lydata[7]  = new layer_data( 0,13, 7, 8);
            lydata[8]  = new layer_data( 0,13, 7, 9);
            lydata[9]  = new layer_data( 0,13, 7, 10);
            lydata[10] = new layer_data( 0,25, 7, 11);
            lydata[11] = new layer_data( 0,13, 7, 12);
            lydata[12] = new layer_data( 0,13, 7, 13);
            lydata[13] = new layer_data( 0,13, 7, 14);
            lydata[14] = new layer_data( 0,13, 7, 15);
            lydata[15] = new layer_data( 0,13, 7, 16);
            lydata[16] = new layer_data( 0,13, 7, 17);
            lydata[17] = new layer_data( 0,13, 7, 18);
            lydata[18] = new layer_data( 0,13, 7, 19);
            lydata[19] = new layer_data( 0,13, 7, 20);
            lydata[20] = new layer_data( 0,25, 7, 21);
            lydata[21] = new layer_data( 0,13, 7, 22);
            lydata[22] = new layer_data( 0,13, 7, 23);
            lydata[23] = new layer_data( 3,13, 7, DSO);
            lydata[DSO] = new layer_data( 4,13, 7, 25);
            lydata[25] = new layer_data( 0,13, 7, 26);
            lydata[26] = new layer_data( 0,13, 7, 27);
            lydata[27] = new layer_data( 0,13, 7, 28);
            lydata[28] = new layer_data( 0,13, 7, 29);
            lydata[29] = new layer_data( 0,13, 7, 30);
            lydata[30] = new layer_data( 0,13, 7, 31);
            lydata[31] = new layer_data( 0,18, 7, 32);
            lydata[32] = new layer_data( 0,13, 7, 33);
            lydata[33] = new layer_data( 0,13, 7, 34);
            lydata[34] = new layer_data( 0,13, 7, 35);
            lydata[35] = new layer_data( 0,13, 7, 36);
            lydata[36] = new layer_data( 0,13, 7, 37);
            lydata[37] = new layer_data( 0,13, 7, 38);
            lydata[38] = new layer_data( 0,13, 7, 39);
            lydata[39] = new layer_data( 0,13, 7, 40);
            lydata[40] = new layer_data( 0,25, 7, 41);
            lydata[41] = new layer_data( 0,25, 7, lyCount);
            
            // Creates 32 fresh work objects, so dw must hold at least 32 slots.
            for(int i = 0; i < 32; i++) {
                dw[i] = new draw_work();
            }
            // Both contour position lists start empty.
            cnt_pos[0] = new List<cont_posi>();
            cnt_pos[1] = new List<cont_posi>();
            Lbl_Change(2);
            return true;
        }
        //
        //*****************************************
        //環境変数読込み処理
        public bool env_read() {
            // Runs first so that any line absent from the file keeps its default. A missing or
            // unreadable file also leaves these defaults in place.
            init_param();
	        int Status = 0;
            try
            {
                Encoding encode = Encoding.GetEncoding("Shift_JIS");
                using (StreamReader fp1 = new StreamReader(Path.Combine(venv.vpath,"FilePath.env"),encode)) {
                    int r_count = 0;
                    while (!fp1.EndOfStream) {
                        string text = fp1.ReadLine();
                        // Each value is chosen by its line position, counted from 0.
                        if(r_count == 0) {
                            venv.dpath = text;
                        } else if(r_count == 1) {
                            venv.fname = "";
                        } else if(r_count == 7) {
                            venv.DoubleBufferedSW = StrToInt(text);
                        } else if(r_count == 8) {
                            venv.VerCheckSW = StrToInt(text);
                        } else if(r_count == 9) {
                            venv.SamePointSW = StrToInt(text);
                        } else if(r_count >= 2) {
                            venv.dfile[r_count - 2] = text;
                        }
                	    r_count++;
                    }
                    fp1.Close();
                }
            }
            catch(Exception)
            {
                // Any exception returns false. Values already read before the failure stay set.
                Status = 1;
            }
	        if(Status == 1)
                return false;
	        else
                return true;
        }
        //
        //*******************************************
        //環境変数書き込み処理
        public bool env_write() {
	   
	        int Status = 0;
            // When no file name is set and vctch is not 1, nothing is written and the method still
            // returns true.
            if (venv.fname != "" || venv.vctch == 1)
            {
	            try
                {
                    Encoding encode = Encoding.GetEncoding("Shift_JIS");
                    string vpath1 = Path.Combine(venv.vpath,"FilePath.env");
                    using (StreamWriter fp2 = new StreamWriter(vpath1,false,encode))
                    {
		                fp2.WriteLine("{0}", venv.dpath);
		                // Only the name part is stored, and env_read ignores this line anyway.
		                fp2.WriteLine("{0}",Path.GetFileName(venv.fname));
		                fp2.WriteLine("{0}", venv.dfile[0]);
		                fp2.WriteLine("{0}", venv.dfile[1]);
		                fp2.WriteLine("{0}", venv.dfile[2]);
		                fp2.WriteLine("{0}", venv.dfile[3]);
                        fp2.WriteLine("{0}", venv.dfile[4]);
                        fp2.WriteLine("{0}", venv.DoubleBufferedSW);
                        fp2.WriteLine("{0}", venv.VerCheckSW);
                        fp2.WriteLine("{0}", venv.SamePointSW);
                        fp2.Close();
                    }
                }
                catch(Exception ex)
                {
                    // The error is shown to the user before false is returned.
                    MsgBox(ex.Message);
                    Status = 1;
		        }
            }
            if(Status == 1)
                return false;
            else
                return true;
        }
        //
        //***************************************************
        //開いたファイルパスを保存
        //ファイルパスを上に上げる
        public bool Set_Dfile(string Dfile)
        {
            // All five items are hidden first; only non-empty slots are shown again below.
            FRireki1MenuItem.Visible = false;
            FRireki2MenuItem.Visible = false;
            FRireki3MenuItem.Visible = false;
            FRireki4MenuItem.Visible = false;
            FRireki5MenuItem.Visible = false;
            // An empty path leaves the list unchanged and only refreshes the menu.
            if (Dfile != "")
            {
                // i defaults to 4, so a new path pushes out the last entry. If the path is already
                // listed, only the entries above it shift down, which removes the duplicate.
                // Example: A,B,C,D,E with C gives i=2 and the list C,A,B,D,E. Adding a new X gives
                // X,A,B,C,D, and E is dropped.
                int i = 4;
                for(int j = 0; j < 5; j++)
                {
                    if (venv.dfile[j] == Dfile)
                    {
                        i = j;
                        break;
                    }
                }
                for (int j = i - 1; j >= 0; j--)
                {
                    venv.dfile[j + 1] = venv.dfile[j];   
                }
                venv.dfile[0] = Dfile;
            }
            if (venv.dfile[0] != "")
            {
                // The separator is only ever turned on here; this method never hides it again.
                toolStripSeparator3.Visible = true;
                FRireki1MenuItem.Visible = true;
                // "(&1)" makes 1 the item's keyboard access key; the other items use 2 to 5.
                FRireki1MenuItem.Text = venv.dfile[0] + "(&1)";
            }
            if (venv.dfile[1] != "")
            {
                toolStripSeparator3.Visible = true;
                FRireki2MenuItem.Visible = true;
                FRireki2MenuItem.Text = venv.dfile[1] + "(&2)";
            }
            if (venv.dfile[2] != "")
            {
                toolStripSeparator3.Visible = true;
                FRireki3MenuItem.Visible = true;
                FRireki3MenuItem.Text = venv.dfile[2] + "(&3)";
            }
            if (venv.dfile[3] != "")
            {
                toolStripSeparator3.Visible = true;
                FRireki4MenuItem.Visible = true;
                FRireki4MenuItem.Text = venv.dfile[3] + "(&4)";
            }
            if (venv.dfile[4] != "")
            {
                toolStripSeparator3.Visible = true;
                FRireki5MenuItem.Visible = true;
                FRireki5MenuItem.Text = venv.dfile[4] + "(&5)";
            }
            return true;
        }


    }
}
