/*
 * Moves planned-boundary data and calculation results between the program's in-memory lists and
 * Shift_JIS CSV files. The two readers fill vpkt (points) and vpkl (lines). Lines store 0-based
 * indices into vpkt, so points must be loaded first, and reloading points invalidates any line
 * whose endpoints no longer exist. csv_write picks a default file name from a type code, asks for
 * a path and hands it to one writer. Every reader and writer returns a row count, or -1 after
 * showing the exception message.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.IO.Compression;

namespace VOL4_Win
{
	public partial class MainForm : Form
	{
		// 土工情報システム　設計数量計算プログラム

		public double[,] v = new double[500, 20];		// ブロック別土量用、および一時配列

        // 変数

		// テキスト読み込み



		// 計画境界点
		public int csv_pkt_read(string fname, int sw1, int sw2)
		{
			// rd counts rows that pass the filters and is the return value; an exception returns
			// -1 instead.
			int rd = 0;
			int i;
			int no;
			string[] sdata;
			char[] c =
			{
				'"'
			};
			int k = 0;
			double x;
			double y;
			double xx = 0.0, yy = 0.0;
			double z = 0.0, zz = 0.0;
			double px;
			double py;
			double aa;
			double bb;
			int ss;
			bool flag;
			int j;
			// zp = 10^kt5 scales coordinates so that two points count as the same when their
			// scaled values differ by at most 0.5. With kt5 = 3, zp = 1000 and points within
			// 0.0005 of each other match.
			double zp = Math.Pow(10.0, vdc.kt5);
			Math.Sin(vdz.rd * 3.141592653589793 / 180.0);
			Math.Cos(vdz.rd * 3.141592653589793 / 180.0);
			try
			{
				var encoding = Encoding.GetEncoding("Shift_JIS");
				using var reader = new StreamReader(fname, encoding);
				// sw1 == 2 replaces the whole list; any other value merges the file into the
				// existing points.
				if (sw1 == 2)
				{
					vpkt.Clear();
				}
				while (!reader.EndOfStream)
				{
					// Rows with fewer than three fields, or whose first field is not an integer
					// (such as a header), are skipped.
					sdata = reader.ReadLine()!.Split(',');
					if (sdata.Length < 3 || !int.TryParse(sdata[0], out k))
					{
						continue;
					}
					// The first field is the 1-based point number, so the point is stored at index
					// no - 1; xx/yy keep the raw pair unless the conversion below replaces them.
					no = StrToInt(sdata[0]);
					x = StrToDouble(sdata[1]);
					y = StrToDouble(sdata[2]);
					xx = x;
					yy = y;
					if (no < 1)
					{
						continue;
					}
					// An existing live slot (pn >= 0) is kept when sw2 == 1. A number past the end
					// pads the list with unused entries (pn = -1): with Count 3 and no 6, indices
					// 3, 4 and 5 are added, so index 5 exists.
					if (no - 1 < vpkt.Count)
					{
						if (vpkt[no - 1].pn >= 0 && sw2 == 1)
						{
							continue;
						}
					}
					else
					{
						for (int i3 = vpkt.Count; i3 < no; i3++)
						{
							vpkt.Add(new ptdata(-1, 0.0, 0.0));
						}
					}
					// When vdz.zhen is 1, the pair goes through DXF_to_XY2 and then DXF_to_XY3
					// before it is stored.
					if (vdz.zhen == 1)
					{
						DXF_to_XY2(x, y, out xx, out yy);
						DXF_to_XY3(ref xx, ref yy, 1);
					}
					// Looks for another live point, not the row's own slot, that lies within the
					// 0.5 scaled tolerance of the new position.
					j = -1;
					x = marume(xx, 4) * zp;
					y = marume(yy, 4) * zp;
					for (int i2 = 0; i2 < vpkt.Count; i2++)
					{
						if (vpkt[i2].pn >= 0 && i2 != no - 1 && Math.Abs(vpkt[i2].px * zp - x) <= 0.5 && Math.Abs(vpkt[i2].py * zp - y) <= 0.5)
						{
							j = i2;
							break;
						}
					}
					// With no coincident point, the row is stored. A coincident point under sw2 ==
					// 1 keeps the older point and marks this slot unused. Otherwise the older
					// point is marked unused and the new one takes its place.
					if (j < 0)
					{
						vpkt[no - 1].pn = no;
						vpkt[no - 1].px = x / zp;
						vpkt[no - 1].py = y / zp;
					}
					else if (sw2 == 1)
					{
						vpkt[no - 1].pn = -1;
					}
					else
					{
						if (j != no - 1)
						{
							vpkt[j].pn = -1;
						}
						vpkt[no - 1].pn = no;
						vpkt[no - 1].px = x / zp;
						vpkt[no - 1].py = y / zp;
					}
					// Rows rejected as duplicates under sw2 == 1 are still counted here.
					rd++;
				}
				reader.Close();
			}
			catch (Exception ex)
			{
				// A failure partway through leaves vpkt as far as it got (possibly cleared) and
				// skips the line check below.
				MsgBox(ex.Message);
				return -1;
			}
			// Each live boundary line is revalidated against the new points. It is marked unused
			// if it has zero length, if an endpoint index is beyond vpkt, or if an endpoint point
			// is unused.
			for (int i2 = 0; i2 < vpkl.Count; i2++)
			{
				if (vpkl[i2].ln >= 0)
				{
					ss = vpkl[i2].ls;
					i = vpkl[i2].le;
					if (ss == i)
					{
						vpkl[i2].ln = -1;
					}
					else if (ss > vpkt.Count - 1)
					{
						vpkl[i2].ln = -1;
					}
					else if (i > vpkt.Count - 1)
					{
						vpkl[i2].ln = -1;
					}
					else if (vpkt[ss].pn < 0)
					{
						vpkl[i2].ln = -1;
					}
					else if (vpkt[i].pn < 0)
					{
						vpkl[i2].ln = -1;
					}
				}
			}
			return rd;
		}

		// 計画境界線
		// 　計画線CSV取り込み
		public int csv_pkl_read(string fname, int sw1, int sw2)
		{
			// Returns the number of lines stored, or -1 on an exception.
			int rd = 0;
			int i;
			int no;
			string[] sdata;
			char[] c =
			{
				'"'
			};
			int k = 0;
			int px;
			int py;
			int aa;
			int bb;
			try
			{
				var encoding = Encoding.GetEncoding("Shift_JIS");
				using var reader = new StreamReader(fname, encoding);
				// sw1 == 2 clears the existing lines first, as in csv_pkt_read.
				if (sw1 == 2)
				{
					vpkl.Clear();
				}
				while (!reader.EndOfStream)
				{
					sdata = reader.ReadLine()!.Split(',');
					// Header rows, short rows and rows without an integer first field are ignored.
					if (sdata.Length < 3 || !int.TryParse(sdata[0], out k))
					{
						continue;
					}
					// px and py are 0-based vpkt indices of the start and end points, the same
					// indexing kept in ls/le.
					no = StrToInt(sdata[0]);
					px = StrToInt(sdata[1]);
					py = StrToInt(sdata[2]);
					// Rejects a line number below 1, a zero-length line, and an endpoint outside
					// vpkt.
					if (no < 1 || (px == py) || px < 0 || px > vpkt.Count - 1 || py < 0 || py > vpkt.Count - 1)
					{
						continue;
					}
					// Both endpoints must be live points with pn > 0.
					if (vpkt[px].pn <= 0 || vpkt[py].pn <= 0)
					{
						continue;
					}
					// Same slot rule as for points: keep an existing live line when sw2 == 1,
					// otherwise pad with unused entries up to index no - 1.
					if (no - 1 < vpkl.Count)
					{
						if (vpkl[no - 1].ln >= 0 && sw2 == 1)
						{
							continue;
						}
					}
					else
					{
						for (int j = vpkl.Count; j < no; j++)
						{
							vpkl.Add(new lndata(-1, 0, 0));
						}
					}
					i = 0;
					for (int j = 0; j < vpkl.Count; j++)
					{
						if (vpkl[j].ln >= 0)
						{
							if (vpkl[j].ln > vpkl.Count)
							{
								vpkl[j].ln = -1;
							}
							else if (j != no - 1)
							{
								if (vpkl[j].ls == vpkl[j].le)
								{
									vpkl[j].ln = -1;
								}
								else if (px == vpkl[j].ls && py == vpkl[j].le)
								{
									i = 1;
									break;
								}
								else if (px == vpkl[j].le && py == vpkl[j].ls)
								{
									i = 1;
									break;
								}
							}
						}
					}
					// A duplicate line is dropped and not counted; unlike points, it never
					// replaces the existing one.
					if (i != 0)
					{
						continue;
					}
					vpkl[no - 1].ln = no;
					vpkl[no - 1].ls = px;
					vpkl[no - 1].le = py;
					rd++;
				}
				reader.Close();
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return rd;
		}

		// CSVに変換
		private bool csv_write(int CsvType)
		{
			// The dialog opens in venv.dpath with a CSV filter. The default name depends on
			// CsvType, and codes without a case below keep "*.csv".
			saveFileDialog1.InitialDirectory = venv.dpath;
			saveFileDialog1.DefaultExt = "csv";
			saveFileDialog1.Filter = "CSVファイル|*.csv";
			saveFileDialog1.FileName = "*.csv";
			saveFileDialog1.FilterIndex = 1;
			if (CsvType == 0)
			{
				saveFileDialog1.FileName = "Koushi.csv";
			}
			else if (CsvType == 4)
			{
				saveFileDialog1.FileName = "Hansyutu.csv";
			}
			else if (CsvType == 5)
			{
				saveFileDialog1.FileName = "Hannyu.csv";
			}
			else if (CsvType == 6)
			{
				saveFileDialog1.FileName = "Kyokaip.csv";
			}
			else if (CsvType == 7)
			{
				saveFileDialog1.FileName = "Kyokail.csv";
			}
			else if (CsvType == 8)
			{
				saveFileDialog1.FileName = "Syogaip.csv";
			}
			else if (CsvType == 9)
			{
				saveFileDialog1.FileName = "Syogail.csv";
			}
			else if (CsvType == 10)
			{
				saveFileDialog1.FileName = "Ukai.csv";
			}
			else if (CsvType == 11)
			{
				saveFileDialog1.FileName = "Keikakup.csv";
			}
			else if (CsvType == 12)
			{
				saveFileDialog1.FileName = "Keikakul.csv";
			}
			else if (CsvType == 13)
			{
				saveFileDialog1.FileName = "MeshB_2.csv";
			}
			else if (CsvType == 14)
			{
				saveFileDialog1.FileName = "MeshB_3.csv";
			}
			else if (CsvType == 15)
			{
				saveFileDialog1.FileName = "MeshB_4.csv";
			}
			else if (CsvType == 16)
			{
				saveFileDialog1.FileName = "MeshA_2.csv";
			}
			else if (CsvType == 17)
			{
				saveFileDialog1.FileName = "MeshA_3.csv";
			}
			else if (CsvType == 18)
			{
				saveFileDialog1.FileName = "MeshA_4.csv";
			}
			else if (CsvType == 19)
			{
				saveFileDialog1.FileName = "TM_TRA2.csv";
			}
			else if (CsvType == 20)
			{
				saveFileDialog1.FileName = "TM_TRA3.csv";
			}
			else if (CsvType == 21)
			{
				saveFileDialog1.FileName = "TM_TRA4.csv";
			}
			else if (CsvType == 22)
			{
				saveFileDialog1.FileName = "BlockB_2.csv";
			}
			else if (CsvType == 23)
			{
				saveFileDialog1.FileName = "BlockB_3.csv";
			}
			else if (CsvType == DSO)
			{
				saveFileDialog1.FileName = "BlockB_4.csv";
			}
			else if (CsvType == 25)
			{
				saveFileDialog1.FileName = "BlockA_2.csv";
			}
			else if (CsvType == 26)
			{
				saveFileDialog1.FileName = "BlockA_3.csv";
			}
			else if (CsvType == 27)
			{
				saveFileDialog1.FileName = "BlockA_4.csv";
			}
			else if (CsvType == 28)
			{
				saveFileDialog1.FileName = "VB_TRA2.csv";
			}
			else if (CsvType == 29)
			{
				saveFileDialog1.FileName = "VB_TRA3.csv";
			}
			else if (CsvType == 30)
			{
				saveFileDialog1.FileName = "VB_TRA4.csv";
			}
			else if (CsvType == 31)
			{
				saveFileDialog1.FileName = "VS_TRA2.csv";
			}
			else if (CsvType == 32)
			{
				saveFileDialog1.FileName = "VS_TRA3.csv";
			}
			else if (CsvType == 33)
			{
				saveFileDialog1.FileName = "VS_TRA4.csv";
			}
			else if (CsvType == 34)
			{
				saveFileDialog1.FileName = "VU_TRA2.csv";
			}
			else if (CsvType == 35)
			{
				saveFileDialog1.FileName = "VU_TRA3.csv";
			}
			else if (CsvType == 36)
			{
				saveFileDialog1.FileName = "VU_TRA4.csv";
			}
			// Cancelling the dialog writes nothing and returns false.
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			string cs = saveFileDialog1.FileName;
			// Ranges of codes map to one writer, and the offset becomes its variant: 13–18 give
			// sw3 0–5 for csv_mv_write, so 16 writes the after-transport natural-ground table. The
			// single codes 4–12 follow the ranges and do not overlap them.
			if (CsvType == 0)
			{
				if (csv_kh_write(cs) < 0)
				{
					MsgBox("格子点CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 13 && CsvType <= 18)
			{
				if (csv_mv_write(cs, CsvType - 13) < 0)
				{
					MsgBox("メッシュ土量CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 19 && CsvType <= 21)
			{
				if (csv_mt_write(cs, CsvType - 19) < 0)
				{
					MsgBox("メッシュ内運土CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 22 && CsvType <= 27)
			{
				if (csv_bv_write(cs, CsvType - 22) < 0)
				{
					MsgBox("ブロック土量CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 28 && CsvType <= 30)
			{
				if (csv_bt_write(cs, CsvType - 28) < 0)
				{
					MsgBox("ブロック内運土CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 31 && CsvType <= 33)
			{
				if (csv_st_write(cs, CsvType - 31) < 0)
				{
					MsgBox("ブロック間手動運土CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType >= 34 && CsvType <= 36)
			{
				if (csv_at_write(cs, CsvType - 34) < 0)
				{
					MsgBox("ブロック間自動運土CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 4)
			{
				if (csv_hout_write(cs) < 0)
				{
					MsgBox("搬出ブロックCSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 5)
			{
				if (csv_hio_write(cs) < 0)
				{
					MsgBox("搬入ブロックCSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 6)
			{
				if (csv_kkt_write(cs) < 0)
				{
					MsgBox("工区境界点CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 7)
			{
				if (csv_kkl_write(cs) < 0)
				{
					MsgBox("工区境界線CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 8)
			{
				if (csv_sgt_write(cs) < 0)
				{
					MsgBox("障害点CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 9)
			{
				if (csv_sgl_write(cs) < 0)
				{
					MsgBox("障害線CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 10)
			{
				if (csv_ukt_write(cs) < 0)
				{
					MsgBox("迂回点CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 11)
			{
				if (csv_pkt_write(cs) < 0)
				{
					MsgBox("計画境界点CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else if (CsvType == 12)
			{
				if (csv_pkl_write(cs) < 0)
				{
					MsgBox("計画境界線CSVファイルの書き込みができませんでした。");
					MessageText("");
					return false;
				}
			}
			else
			{
				MsgBox("出力するCSVファイルの種類が正しく設定されていません。");
				MessageText("");
				return false;
			}
			// When CSVRun_SW is 1, the finished file is opened through Process.Start. A failure to
			// open only shows a message, and the method still returns true.
			if (vdc.CSVRun_SW == 1)
			{
				try
				{
					Process.Start(cs);
				}
				catch
				{
					MsgBox("Csvファイル(" + cs + ")のオープンに失敗しました");
				}
			}
			MessageText("");
			return true;
		}

		// Csvファイルの書込み
		// 格子点
		private int csv_kh_write(string fname)
		{
			// Returns the number of grid rows written, or -1 on an exception.
			int rd = 0;
			string ss = "";
			try
			{
				var encoding = Encoding.GetEncoding("Shift_JIS");
				using var writer = new StreamWriter(fname, false, encoding);
				MessageText("格子点CSVファイル書出し中");
				writer.WriteLine("\"格子点標高リスト\"");
				// The header has 18 columns: I, J, planned height, existing height, name[2..13],
				// name[16], name[17]. Data rows give h[0..13], h[16] and h[17], so h[0] and h[1]
				// fall under the two height columns.
				ss = "\"Ｉ\",\"Ｊ\"";
				ss += ",\"計 画 高\",\"現 況 高\"";
				for (int i = 2; i < 14; i++)
				{
					ss = ss + ",\"" + vds.name[i] + "\"";
				}
				ss = ss + ",\"" + vds.name[16] + "\"";
				ss = ss + ",\"" + vds.name[17] + "\"";
				writer.WriteLine(ss);
				// vkhc supplies the output order as indices into vkh. Entries with k < 0 are
				// skipped.
				for (int n = 0; n < vkhc.Count; n++)
				{
					int i = vkhc[n];
					if (vkh[i].k >= 0)
					{
						ss = $"{vkh[i].i},{vkh[i].j}";
						for (int j = 0; j < 14; j++)
						{
							ss = ss + "," + num_to_str(vkh[i].h[j], 0);
						}
						ss = ss + "," + num_to_str(vkh[i].h[16], 0);
						ss = ss + "," + num_to_str(vkh[i].h[17], 0);
						writer.WriteLine(ss);
						rd++;
					}
				}
				writer.Close();
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return rd;
		}

		// メッシュ
		private int csv_mv_write(string fname, int sw3)
		{
			int rd = 0;
			string ss = "";
			mvdata m = new mvdata();
			// With no mesh data, the method returns -1 before creating any file, so csv_write
			// reports a write failure.
			if (vmv.Count == 0)
			{
				return -1;
			}
			int q;
			try
			{
				int k;
				int i;
				var encoding = Encoding.GetEncoding("Shift_JIS");
				using var writer = new StreamWriter(fname, false, encoding);
				MessageText("メッシュ土量CSVファイル書出し中");
				// sw3 selects the title and the source. 0 uses vmv as is, 1 uses vmv1, 2 uses vmv
				// × rit2, 3 uses vmv2 ÷ rit1, 4 uses vmv2, and 5 uses vmv2 ÷ rit1 × rit2.
				if (sw3 == 0)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土前－地山）\"");
				}
				if (sw3 == 1)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土前－換算）\"");
				}
				if (sw3 == 2)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土前－運搬中）\"");
				}
				if (sw3 == 3)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土後－地山）\"");
				}
				if (sw3 == 4)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土後－換算）\"");
				}
				if (sw3 == 5)
				{
					writer.WriteLine("\"メッシュ土量一覧表（メッシュ内運土後－運搬中）\"");
				}
				// Column order is group, I, J, area, Xc/Yc/Zc, name[1..13], cut total, Xb/Yb/Zb,
				// name[16..18], fill total.
				ss = "\"工区番号\",\"Ｉ\",\"Ｊ\",\"面\u3000\u3000積\"";
				ss += ",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
				for (int j = 1; j < 14; j++)
				{
					ss = ss + ",\"" + vds.name[j] + "\"";
				}
				ss += ",\"切 土 計\"";
				ss += ",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
				for (int j = 16; j < 19; j++)
				{
					ss = ss + ",\"" + vds.name[j] + "\"";
				}
				ss += ",\"盛 土 計\"";
				writer.WriteLine(ss);
				int i2 = 0;
				int n = 0;
				int l = 0;
				// Rows are grouped by construction-area number. If vkkg is empty, q starts at -1
				// and a single pass writes only meshes with k == 0. Otherwise each positive pn is
				// written once, in first-seen order.
				if (vkkg.Count == 0)
				{
					i2 = -1;
					n = 0;
				}
				else
				{
					i2 = 0;
					n = vkkg.Count;
				}
				q = i2;
				while (q < n)
				{
					if (q >= 0)
					{
						if (vkkg[q].pn <= 0)
						{
							q++;
							continue;
						}
						l = vkkg[q].pn;
						// This scan finds whether pn already appeared earlier in vkkg. For pn list
						// [2,0,2,1], the groups written are 2 then 1; entries with pn 0 are
						// skipped.
						for (i = i2; i < q && l != vkkg[i].pn; i++)
						{
						}
						if (i < q)
						{
							q++;
							continue;
						}
					}
					else
					{
						l = 0;
					}
					// vmvc gives the mesh output order as indices into vmv; the same index k is
					// used into vmv1 and vmv2.
					for (i = 0; i < vmvc.Count; i++)
					{
						k = vmvc[i];
						if (k >= 0 && vmv[k].k >= 0 && vmv[k].k == l)
						{
							if (sw3 == 0)
							{
								m = new mvdata(vmv[k]);
							}
							if (sw3 == 1)
							{
								m = new mvdata(vmv1[k]);
							}
							if (sw3 == 2)
							{
								m = new mvdata(vmv[k]);
								for (int j = 0; j < 20; j++)
								{
									m.v[j] = marume(m.v[j] * vds.rit2[j], 2);
								}
							}
							if (sw3 == 3)
							{
								m = new mvdata(vmv2[k]);
								for (int j = 0; j < 20; j++)
								{
									// Factors below 1E-07 produce 0 instead of dividing.
									if (vds.rit1[j] < 1E-07)
									{
										m.v[j] = 0.0;
									}
									else
									{
										m.v[j] = marume(m.v[j] / vds.rit1[j], 2);
									}
								}
							}
							if (sw3 == 4)
							{
								m = new mvdata(vmv2[k]);
							}
							if (sw3 == 5)
							{
								m = new mvdata(vmv2[k]);
								for (int j = 0; j < 20; j++)
								{
									if (vds.rit1[j] < 1E-07)
									{
										m.v[j] = 0.0;
									}
									else
									{
										m.v[j] = marume(m.v[j] / vds.rit1[j] * vds.rit2[j], 2);
									}
								}
							}
							// Totals are rebuilt from the rounded values. v[1..13] sum to v[15],
							// the cut total, and v[16..18] sum to v[19], the fill total; v[0] and
							// v[14] are not written.
							m.v[15] = 0.0;
							for (int j = 1; j < 14; j++)
							{
								m.v[j] = marume(m.v[j], 2);
								m.v[15] += m.v[j];
							}
							m.vc = m.v[15];
							m.v[19] = 0.0;
							for (int j = 16; j < 19; j++)
							{
								m.v[j] = marume(m.v[j], 2);
								m.v[19] += m.v[j];
							}
							m.vb = m.v[19];
							// Area is written with 1 decimal, coordinates with 4 and volumes with
							// 2.
							ss = $"{m.k},{m.i},{m.j}";
							ss = ss + "," + num_to_str(m.aa, 1);
							ss = ss + "," + num_to_str(m.xc, 4);
							ss = ss + "," + num_to_str(m.yc, 4);
							ss = ss + "," + num_to_str(m.zc, 4);
							for (int j = 1; j < 14; j++)
							{
								ss = ss + "," + num_to_str(m.v[j], 2);
							}
							ss = ss + "," + num_to_str(m.vc, 2);
							ss = ss + "," + num_to_str(m.xb, 4);
							ss = ss + "," + num_to_str(m.yb, 4);
							ss = ss + "," + num_to_str(m.zb, 4);
							for (int j = 16; j < 19; j++)
							{
								ss = ss + "," + num_to_str(m.v[j], 2);
							}
							ss = ss + "," + num_to_str(m.vb, 2);
							writer.WriteLine(ss);
							rd++;
						}
					}
					q++;
				}
				writer.Close();
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return rd;
		}

		// ブロック
		private int csv_bv_write(string fname, int sw3)
		{
			int rd = 0;
			string ss = "";
			bvdata b = new bvdata();
			// An empty block list returns -1 before any file is created.
			if (vbv.Count == 0)
			{
				return -1;
			}
			int q;
			try
			{
				int k;
				int i;
				var encoding = Encoding.GetEncoding("Shift_JIS");
				using var writer = new StreamWriter(fname, false, encoding);
				MessageText("ブロック土量CSVファイル書出し中");
				// The sw3 variants match csv_mv_write, using vbv, vbv1 and vbv2 in place of the
				// mesh lists.
				if (sw3 == 0)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土前－地山）\"");
				}
				if (sw3 == 1)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土前－換算）\"");
				}
				if (sw3 == 2)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土前－運搬中）\"");
				}
				if (sw3 == 3)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土後－地山）\"");
				}
				if (sw3 == 4)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土後－換算）\"");
				}
				if (sw3 == 5)
				{
					writer.WriteLine("\"ブロック土量一覧表（ブロック内運土後－運搬中）\"");
				}
				// Each block row carries the block number and its I/J range (min and max) in place
				// of a single mesh I, J.
				ss = "\"工区番号\",\"B.No\",\"Imin\",\"Jmin\",\"Imax\",\"Jmax\",\"面\u3000\u3000積\"";
				ss += ",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
				for (int j = 1; j < 14; j++)
				{
					ss = ss + ",\"" + vds.name[j] + "\"";
				}
				ss += ",\"切 土 計\"";
				ss += ",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
				for (int j = 16; j < 19; j++)
				{
					ss = ss + ",\"" + vds.name[j] + "\"";
				}
				ss += ",\"盛 土 計\"";
				writer.WriteLine(ss);
				int i2 = 0;
				int n = 0;
				int l = 0;
				// Same grouping as the mesh writer: one pass for k == 0 when vkkg is empty,
				// otherwise each distinct positive pn in first-seen order.
				if (vkkg.Count == 0)
				{
					i2 = -1;
					n = 0;
				}
				else
				{
					i2 = 0;
					n = vkkg.Count;
				}
				q = i2;
				while (q < n)
				{
					if (q >= 0)
					{
						if (vkkg[q].pn <= 0)
						{
							q++;
							continue;
						}
						l = vkkg[q].pn;
						for (i = i2; i < q && l != vkkg[i].pn; i++)
						{
						}
						if (i < q)
						{
							q++;
							continue;
						}
					}
					else
					{
						l = 0;
					}
					// Blocks are visited in vbv order directly, with no separate index list.
					for (i = 0; i < vbv.Count; i++)
					{
						if (vbv[i].k < 0 || vbv[i].k != l)
						{
							continue;
						}
						if (sw3 == 0)
						{
							b = new bvdata(vbv[i]);
						}
						if (sw3 == 1)
						{
							b = new bvdata(vbv1[i]);
						}
						if (sw3 == 2)
						{
							b = new bvdata(vbv[i]);
							for (int j = 0; j < 20; j++)
							{
								b.v[j] = marume(b.v[j] * vds.rit2[j], 2);
							}
						}
						if (sw3 == 3)
						{
							b = new bvdata(vbv2[i]);
							for (int j = 0; j < 20; j++)
							{
								if (vds.rit1[j] < 1E-07)
								{
									b.v[j] = 0.0;
								}
								else
								{
									b.v[j] = marume(b.v[j] / vds.rit1[j], 2);
								}
							}
						}
						if (sw3 == 4)
						{
							b = new bvdata(vbv2[i]);
						}
						if (sw3 == 5)
						{
							b = new bvdata(vbv2[i]);
							for (int j = 0; j < 20; j++)
							{
								if (vds.rit1[j] < 1E-07)
								{
									b.v[j] = 0.0;
								}
								else
								{
									b.v[j] = marume(b.v[j] / vds.rit1[j] * vds.rit2[j], 2);
								}
							}
						}
						// Cut and fill totals are recomputed from the rounded values, exactly as
						// for meshes.
						b.v[15] = 0.0;
						for (int j = 1; j < 14; j++)
						{
							b.v[j] = marume(b.v[j], 2);
							b.v[15] += b.v[j];
						}
						b.vc = b.v[15];
						b.v[19] = 0.0;
						for (int j = 16; j < 19; j++)
						{
							b.v[j] = marume(b.v[j], 2);
							b.v[19] += b.v[j];
						}
						b.vb = b.v[19];
						ss = $"{b.k},{b.no},{b.iS},{b.jS},{b.iE},{b.jE}";
						ss = ss + "," + num_to_str(b.aa, 1);
						ss = ss + "," + num_to_str(b.xc, 4);
						ss = ss + "," + num_to_str(b.yc, 4);
						ss = ss + "," + num_to_str(b.zc, 4);
						for (int j = 1; j < 14; j++)
						{
							ss = ss + "," + num_to_str(b.v[j], 2);
						}
						ss = ss + "," + num_to_str(b.vc, 2);
						ss = ss + "," + num_to_str(b.xb, 4);
						ss = ss + "," + num_to_str(b.yb, 4);
						ss = ss + "," + num_to_str(b.zb, 4);
						for (int j = 16; j < 19; j++)
						{
							ss = ss + "," + num_to_str(b.v[j], 2);
						}
						ss = ss + "," + num_to_str(b.vb, 2);
						writer.WriteLine(ss);
						rd++;
					}
					q++;
				}
				writer.Close();
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return rd;
		}
    }
}
