/*
 * Help menu handlers and window upkeep for the main form. Two handlers open web pages or a file
 * path with Process.Start and show a message box when that throws. One runs the updater, and one
 * toggles the version-check setting, which marks the settings as changed. The resize handler keeps
 * the window at least 1024×768, releases the old display image and redraws through InitDisp and
 * screen_disp using shared flags.
 */
using System;
using System.Diagnostics;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.IO;
using Microsoft.Win32;


namespace VOL4_Win
{
    /// <summary>
    /// Application Main Form
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form
    {
		//---------------------------------
		/// <summary>
		/// HpUserPageMenuItemがクリックされたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		
        //---------------------------------
		// [HELP(H)]-[ﾗｲｾﾝｽ認証ﾕｰｻﾞｰﾍﾟｰｼﾞ...]
		//---------------------------------
		private void HpUserPageMenuItem_Click(object sender, System.EventArgs e)
		{
			string page;
			
			// The stored user ID and password are passed in the query string so the login page can
			// sign in directly.
			page = "?imp_Login_ID=" + Protect.aecpro.UserID + "&imp_PassWord=" + Protect.aecpro.PassWord + "&auto";
			
			// If either value is empty, the bare login page is opened instead.
			if (Protect.aecpro.UserID == "" || Protect.aecpro.PassWord == "")
			{
				page = "";
			}
			
			try
			{
				Process.Start("https://license.vendor.example/user/login.jsp" + page);
			}
			catch
			{
				MsgBox("[ライセンス認証ユーザーページ]を開けません");
			}
			
			return;
		}


        //---------------------------------
        /// <summary>
        /// HpRirekiMenuItemがクリックされたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        //---------------------------------
        // [HELP(H)]-[更新履歴...]
        //---------------------------------
        private void HpRirekiMenuItem_Click(object sender, System.EventArgs e)
        {
            // The path stays empty if the file can't be read, and then Process.Start throws and
            // the error message appears.
            string path = "";

            try
            {
                // The file is decoded as Shift_JIS, so non-ASCII text in it is read correctly.
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                using (StreamReader sr = new StreamReader(Path.Combine(venv.vpath, "AutoVerUp.inf"), enc))
                {
                    // No７行を読みとる
                    for (int i = 0; i < 7; i++)
                    {
                        // Only the seventh line is kept. If the file has fewer lines, ReadLine
                        // returns null at the end and path becomes null.
                        path = sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch
            {
            }

            try
            {
                Process.Start(path);                // ソフトの更新履歴を表示
            }
            catch
            {
                MsgBox("更新履歴を開けません");		// 更新履歴を開けません
            }
        }


        //-----------------------------------
        /// <summary>
        /// HpUpdateMenuItemがクリックされたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        //-----------------------------------
        // [HELP(H)]-[更新(&D)]
        //-----------------------------------
        private void HpUpdateMenuItem_Click(object sender, System.EventArgs e)
        {
            // A vdtch value of 1 blocks the update until the data is saved.
            if (venv.vdtch == 1)
            {
                MsgBox("データが保存されていません" + Environment.NewLine + "保存してから実行してください");
                return;
            }
            // Only a return value of 3 from PStart closes the form. Any other value leaves it
            // open.
            if (Protect.PStart("AutoVerUp.exe", "") == 3)
            {
                Close(); 
            }
        }

		//---------------------------------
		/// <summary>
		/// HpUpdateChkMenuItemがクリックされたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		
		//---------------------------------
		// [HELP(H)]-[更新ﾁｪｯｸ(&U)]
		//---------------------------------
		private void HpUpdateChkMenuItem_Click(object sender, System.EventArgs e)
		{
			// Only 0 turns the check on. Any other value, not just 1, turns it off and resets it
			// to 0.
			if (venv.VerCheckSW == 0)
			{
				HpUpdateChkMenuItem.Checked = true;
				venv.VerCheckSW = 1;
				// Both branches set vctch so the changed setting is recorded.
				venv.vctch = 1;
			}
			else
			{
				HpUpdateChkMenuItem.Checked = false;
				venv.VerCheckSW = 0;
				venv.vctch = 1;
			}
		}
		
		//---------------------------------
		/// <summary>
		/// HpFAQMenuItemがクリックされたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		
		//---------------------------------
		// [HELP(H)]-[よくあるご質問(F)...]
		//---------------------------------
		private void HpFAQMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("https://www.vendor.example/products/z04/faq.htm");
			}
			catch
			{
				MsgBox("[よくあるご質問]を開けません");
			}
		}
		
		
		//---------------------------------------------
		// MainForm Resize
		//---------------------------------------------
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			// MainFormのサイズを表示１幅Ｘ表示２高さ
            // 最小WindowSizeサイズ(横1024 写真2個縦768＋コントロールブロック分＋スクロールバー表示分
            if (this.Height < 768)
            {
                // Setting Height or Width here raises Resize again. The nested call finds the size
                // valid and redraws.
                this.Height = 768;
            }
            if (this.Width < 1024)
            {
                this.Width = 1024;
            }

			//****************************
            // 以下表示ｴﾘｱRESIZE時の画面更新処理
            //****************************
            if (pictureBox1.Image != null)
            {
                // The old image is disposed before the redraw so its memory is released, not left
                // for the garbage collector.
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }

            // 初回描画時はpictureBoxのサイズが取れないため、ここで取る
            if (pictureBox1.Width == 0 || pictureBox1.Height == 0)
            {
                //During initial program loading
                return;
            }
			//--------------------
			// InitDisp
			//--------------------
			InitDisp();
			
			// snapshot規格変更時は実行
            if (venv.vpic_sw != -1)
            {
                // snapshot_flag is set only when vpic_sw isn't -1.
                snapshot_flag = 1;		//ｽﾅｯﾌﾟｼｮｯﾄのときは実施
            }
			//WindowResize時は実行
			screen_flag = 1;
			
			//----------------
			//	windowsizeが変更になった時はscreen_dispを呼び出す.
			//----------------
			screen_disp();
		}
        /// <summary>
        /// components is disposed only on an explicit Dispose, not during finalization, and the
        /// base class then releases the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }	
}
