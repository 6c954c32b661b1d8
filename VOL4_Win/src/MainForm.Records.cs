/*
 * Keeps the form's record lists: it writes the obstacle-point, obstacle-line and detour-point
 * lists to Shift_JIS CSV files, keeps the kh and mv records searchable by grid key, adds, replaces
 * and removes entries of the other lists by index, and converts between grid and drawing
 * coordinates. The records in vkh and vmv are not reordered here. Their key order lives in the
 * index lists vkhc and vmvc, which put_kh and put_mv keep ordered on insert and sort_kh and
 * sort_mv restore with a comb sort. Deleting a kh or mv record only marks it with k = -999, so
 * stored indices stay valid. Several lists change in pairs: vst with svld, vat with avld, vhio
 * with vhio3 and vhout with vhout3. area_xy merges all these collections into one drawing bounding
 * box, using conversions that depend on the shared vdz settings.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Resources;

namespace VOL4_Win
{
	public partial class MainForm : Form
	{
		// ---- 障害点CSV書出し ----
		private int csv_sgt_write(string fname)
		{
			int i;
			int wk = 0;

			// Writes the vsgt points to fname as CSV and returns how many data rows were written.
			// An empty list, or any exception (shown through MsgBox), gives -1, so callers see -1
			// for both.
			if (vsgt.Count == 0) return -1;
			try
			{
				System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
				// The file is overwritten, not appended, and written in Shift_JIS.
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fname, false, enc))
				{
					MessageText("障害点CSVファイル書出し中");

					sw.WriteLine("\"障害点リスト\"");
					sw.WriteLine("\"番号\",\"Ｘ座標値\",\"Ｙ座標値\"");
					for (i = 0; i < vsgt.Count; i++)
					{
						// Entries whose pn is 0 or below are skipped and not counted; e.g. pn
						// values 3, 0, 5 write two rows and return 2.
						if (vsgt[i].pn > 0)
						{
							sw.WriteLine("{0},{1},{2}", vsgt[i].pn,
								 num_to_str(vsgt[i].px, 4),
								 num_to_str(vsgt[i].py, 4));
							wk += 1;
						}
					}
					sw.Close();
				}
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return wk;
		}

		// ---- 障害線CSV書出し ----
		private int csv_sgl_write(string fname)
		{
			int i;
			int wk = 0;

			// Same layout and return rule as csv_sgt_write, but each row holds ln and the two
			// values ls and le as plain integers, and rows whose ln is 0 or below are skipped.
			if (vsgl.Count == 0) return -1;
			try
			{
				System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fname, false, enc))
				{
					MessageText("障害線CSVファイル書出し中");

					sw.WriteLine("\"障害線リスト\"");
					sw.WriteLine("\"番号\",\"始点番号－１\",\"終点番号－１\"");
					for (i = 0; i < vsgl.Count; i++)
					{
						if (vsgl[i].ln > 0)
						{
							sw.WriteLine("{0},{1},{2}", vsgl[i].ln,
								 vsgl[i].ls, vsgl[i].le);
							wk += 1;
						}
					}
					sw.Close();
				}
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return wk;
		}

		// ---- 迂回設定点CSV書出し ----
		private int csv_ukt_write(string fname)
		{
			int i;
			int wk = 0;

			// Same as csv_sgt_write for vukt: returns the number of rows with pn above 0, or -1
			// for an empty list or an exception.
			if (vukt.Count == 0) return -1;
			try
			{
				System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fname, false, enc))
				{
					MessageText("迂回点CSVファイル書出し中");

					sw.WriteLine("\"迂回点リスト\"");
					sw.WriteLine("\"番号\",\"Ｘ座標値\",\"Ｙ座標値\"");
					for (i = 0; i < vukt.Count; i++)
					{
						if (vukt[i].pn > 0)
						{
							sw.WriteLine("{0},{1},{2}", vukt[i].pn,
								 num_to_str(vukt[i].px, 4),
								 num_to_str(vukt[i].py, 4));
							wk += 1;
						}
					}
					sw.Close();
				}
			}
			catch (Exception ex)
			{
				MsgBox(ex.Message);
				return -1;
			}
			return wk;
		}

		#region 格子点 (kh)・メッシュ土量 (mv) の登録と検索
		//  ----  kh
		public int put_kh(khdata vkhwk)
		{
			int i;
			// find_kh gives a vkhc position on a hit, otherwise a negative code. A hit overwrites
			// that vkh record in place and returns 2; a record that del_kh marked with k = -999
			// takes the new k this way.
			int kk = find_kh(vkhwk.i, vkhwk.j);
			if (kk >= 0)    //≧　--> 同じ場所の電線路あり
			{
				kk = vkhc[kk];
				vkh[kk] = new khdata(vkhwk);
				return (2);
			}

			// 新規のデータ
			vkh.Add(new khdata(vkhwk));        //新データ追加
			vkhc.Add(vkh.Count - 1);              //追加位置へのポインタを最終へ追加
			// Decodes the miss code into a position; an empty list gives -1 and so position 0.
			kk = -kk - 1;

			if (vkh.Count > 1)  //≧　--> すでにデータが存在
			{
				// The decoded position may hold a key lower than the new one, in which case the
				// insert point is one to the right; keys compare by i first, then j.
				if (vkh[vkhc[kk]].i < vkhwk.i)
				{
					kk += 1;
				}
				else if (vkh[vkhc[kk]].i == vkhwk.i)
				{
					if (vkh[vkhc[kk]].j < vkhwk.j)
						kk += 1;
				}
				// Moves entries one slot right, from the end down to kk+1, over the placeholder
				// appended above, then stores the new index at kk. Example: order
				// (1,1),(1,3),(2,0) and new (1,2): find_kh gives -2, so kk = 1; (1,3) is not
				// lower, so the order becomes (1,1),(1,2),(1,3),(2,0) with vkhc[1] = 3.
				for (i = vkhc.Count - 1; i > kk; i--)   //○　--> 新規データをデータ順序でキック
				{
					vkhc[i] = vkhc[i - 1];
				}
			}
			vkhc[kk] = vkh.Count - 1;

			return (1);
		}

		//  ----  kh
		public int get_kh(int i, int j, out khdata vkhwk)
		{
			// Returns the vkh index (not the vkhc position) and a copy of the record. A missing
			// key, or a record whose k is negative, gives -1 and a default khdata.
			int kk = find_kh(i, j);
			if (kk >= 0 && vkh[vkhc[kk]].k >= 0)
			{
				vkhwk = new khdata(vkh[vkhc[kk]]);
				return (vkhc[kk]);
			}

			vkhwk = new khdata();
			return (-1);
		}

		//  ----   kh
		public bool del_kh(int i, int j)
		{
			// Only sets k to -999: the record keeps its slot in vkh and vkhc, and get_kh and
			// area_kh then ignore it. No re-sort is needed because k is not part of the kh key.
			int kk = find_kh(i, j);
			if (kk >= 0)
			{
				vkh[vkhc[kk]].k = -999;
				return true;
			}
			return false;
		}

		//  ----   kh
		public int find_kh(int i, int j)
		{
			// Binary search over vkhc positions, comparing the records they point to by i and then
			// j. vkhc must already be in that order, as put_kh keeps it or sort_kh restores it.
			if (vkh.Count == 0) return -1;
			int m1 = 0;
			int m2 = vkhc.Count - 1;
			int mc;

			while (true)
			{
				mc = (m1 + m2) / 2;
				int mcc = vkhc[mc];

				// ★ i, j が一致
				if (vkh[mcc].i == i && vkh[mcc].j == j)
				{
					return (mc);
				}

				// ★★ 見つからなかったときは、-m1-1 を返す ★★
				if (m1 >= m2)
				{
					break;
				}

				// ★　 mc は 0番から数えて、何番目か
				if (vkh[mcc].i < i)
				{
					// Moving m1 to mc rather than past it keeps the bounds inclusive. When mc
					// already equals m1 it steps past, so the range still shrinks.
					if (m1 == mc)
						m1 = mc + 1;
					else
						m1 = mc;
				}
				if (vkh[mcc].i > i)
				{
					if (m2 == mc)
						m2 = mc - 1;
					else
						m2 = mc;
				}
				if (vkh[mcc].i == i)
				{
					if (vkh[mcc].j < j)
					{
						if (m1 == mc)
							m1 = mc + 1;
						else
							m1 = mc;
					}
					else if (vkh[mcc].j > j)
					{
						if (m2 == mc)
							m2 = mc - 1;
						else
							m2 = mc;
					}
				}
			}

			return (-m1 - 1);

		}

		/// <summary>
		/// Comb sort of vkhc only. The gap starts at the list size divided by 1.3 and shrinks by
		/// 1.3 each pass, and passes repeat until a gap-1 pass makes no swap. The vkh records
		/// themselves never move.
		/// </summary>
		public bool sort_kh()
		{
			int i;
			int idfn;
			int meshr = vkhc.Count;
			do
			{
				meshr = (int)(meshr / 1.3);
				if (meshr < 1)
				{
					meshr = 1;
				}
				else if (meshr == 9 || meshr == 10)
				{
					meshr = 11;
				}
				idfn = 0;
				for (i = 0; i < vkhc.Count - meshr; i++)
				{
					int c1 = vkhc[i];
					int c2 = vkhc[i + meshr];
					// Swaps when the left record's (i, j) is greater than or equal to the right
					// one's.
					if (vkh[c1].i >= vkh[c2].i)
					{
						if (vkh[c1].i != vkh[c2].i ||
							vkh[c1].j >= vkh[c2].j)
						{
							vkhc[i] = c2;
							vkhc[i + meshr] = c1;
							idfn += 1;
						}
					}
				}
			} while (idfn != 0 || meshr != 1);
			return true;
		}
		//  ----   kh
		public bool area_kh(out int imax, out int imin, out int jmax, out int jmin)
		{
			// Scans vkh directly, in storage order, over records whose k is 0 or above. If there
			// are none, or vkh is empty, it returns false with the fallback imax = jmax = 1 and
			// imin = jmin = -1.
			int i;
			int imx = 1;
			int imn = -1;
			int jmx = 1;
			int jmn = -1;
			int ivmax = -99999;
			int ivmin = 99999;
			int jumax = -99999;
			int jumin = 99999;

			if (vkh.Count == 0)
			{
				imax = imx;
				imin = imn;
				jmax = jmx;
				jmin = jmn;
				return false;
			}

			for (i = 0; i < vkh.Count; i++)
			{
				if (vkh[i].k >= 0)
				{
					if (vkh[i].i > ivmax) ivmax = vkh[i].i;
					if (vkh[i].i < ivmin) ivmin = vkh[i].i;
					if (vkh[i].j > jumax) jumax = vkh[i].j;
					if (vkh[i].j < jumin) jumin = vkh[i].j;
				}
			}
			// The ±99999 starting values stay crossed only when no live record was seen.
			if (ivmax < ivmin)
			{
				imax = imx;
				imin = imn;
				jmax = jmx;
				jmin = jmn;
				return false;
			}
			if (jumax < jumin)
			{
				imax = imx;
				imin = imn;
				jmax = jmx;
				jmin = jmn;
				return false;
			}
			imax = ivmax;
			imin = ivmin;
			jmax = jumax;
			jmin = jumin;
			return true;
		}

		//  ----  mv_add
		private int add_mv(mvdata vmvwk)
		{
			// Appends without searching, so the new vmvc entry sits at the end. vmvc is out of key
			// order until sort_mv runs, and find_mv relies on that order.
			int i = vmv.Count;
			vmv.Add(new mvdata(vmvwk));        //新データ追加
			vmvc.Add(i);              //追加位置へのポインタを最終へ追加
			return (1);
		}

		//  ----  mv_put by i,j,k
		public int put_mv(mvdata vmvwk)
		{
			int i;
			// Uses the same insert scheme as put_kh with the key (i, j, k). find_mv reports a miss
			// as -(last probed position)-1, so the decoded m1 is that probe position, and the
			// checks below move it one right when that record sorts below the new one. A negative
			// k is looked up by i and j alone.
			int m1 = find_mv(vmvwk.i, vmvwk.j, vmvwk.k);
			if (m1 >= 0)    //同じ場所の電線路あり
			{
				m1 = vmvc[m1];
				vmv[m1] = new mvdata(vmvwk);
				return (2);
			}

			vmv.Add(new mvdata(vmvwk));        //新データ追加
			vmvc.Add(vmv.Count-1);              //追加位置へのポインタを最終へ追加
			m1 = -m1 - 1;

			if (vmv.Count > 1)
			{
				if (vmv[vmvc[m1]].i < vmvwk.i)
				{
					m1 += 1;
				}
				else if (vmv[vmvc[m1]].i == vmvwk.i)
				{
					if (vmv[vmvc[m1]].j < vmvwk.j)
					{
						m1 += 1;
					}
					else if (vmv[vmvc[m1]].j == vmvwk.j)
					{
						if (vmv[vmvc[m1]].k < vmvwk.k)
							m1 += 1;
					}
				}
				// Opens slot m1 the same way as put_kh, overwriting the placeholder appended at
				// the end.
				for (i = vmvc.Count - 1; i > m1; i--)          //新規データをデータ順序でキック
				{
					vmvc[i] = vmvc[i - 1];
				}
			}
			vmvc[m1] = vmv.Count - 1;

			return (1);
		}

		//  ----  mv_get
		public int get_mv(int i, int j, int k, out mvdata vmvwk)
		{
			int m1 = find_mv(i, j, k);
			// Same contract as get_kh. A negative k argument matches on i and j only, and a hit
			// whose record has negative k is reported as -1.
			if (m1 >= 0 && vmv[vmvc[m1]].k >= 0)
			{
				vmvwk = new mvdata(vmv[vmvc[m1]]);
				return (vmvc[m1]);
			}

			vmvwk = new mvdata();
			return (-1);
		}

		//  ----  mv
		public bool del_mv(int i, int j, int k)
		{
			// Marks the record with k = -999 and then re-sorts, because k is part of the mv key.
			// The marked record now sorts first within its (i, j) group, and vmvc must follow for
			// later binary searches to stay in order.
			int m1 = find_mv(i, j, k);
			if (m1 >= 0)
			{
				vmv[vmvc[m1]].k = -999;
				sort_mv();
				return true;
			}
			return false;
		}

		//  ----  mv
		public int find_mv(int i, int j, int k)
		{
			// An empty list gives -1, which put_mv decodes as position 0; a negative k switches to
			// find_mv1, which ignores k.
			if (vmvc.Count == 0) return -1;
			if (k < 0) return find_mv1(i, j);

			int m1 = 0;
			int m2 = vmvc.Count - 1;
			int mc;

			while (true)
			{
				mc = (m1 + m2) / 2;
				int mcc = vmvc[mc];
				if (vmv[mcc].i == i && vmv[mcc].j == j && vmv[mcc].k == k)
				{
					return (mc);
				}

				// Unlike find_kh, a miss returns -mc-1, built from the last probe position and not
				// from m1.
				if (m1 >= m2)
				{
					break;
				}

				if (vmv[mcc].i < i)
				{
					if (m1 == mc)
						m1 = mc + 1;
					else
						m1 = mc;
				}
				else if (vmv[mcc].i > i)
				{
					if (m2 == mc)
						m2 = mc - 1;
					else
						m2 = mc;
				}
				else if (vmv[mcc].i == i)
				{
					if (vmv[mcc].j < j)
					{
						if (m1 == mc)
							m1 = mc + 1;
						else
							m1 = mc;
					}
					else if (vmv[mcc].j > j)
					{
						if (m2 == mc)
							m2 = mc - 1;
						else
							m2 = mc;
					}
					else if (vmv[mcc].j == j)
					{
						if (vmv[mcc].k < k)
						{
							if (m1 == mc)
								m1 = mc + 1;
							else
								m1 = mc;
						}
						else if (vmv[mcc].k > k)
						{
							if (m2 == mc)
								m2 = mc - 1;
							else
								m2 = mc;
						}

					}
				}
			}

			return (-mc - 1);
		}

		//  ----  find_mv1(int i, int j)
		private int find_mv1(int i, int j)
		{
			// Same search on (i, j) only. Within a group of equal (i, j) it returns whichever
			// member the halving reaches first, which need not be the lowest k.
			int m1 = 0;
			int m2 = vmvc.Count - 1;
			int mc;

			while (true)
			{
				mc = (m1 + m2) / 2;
				int mcc = vmvc[mc];
				if (vmv[mcc].i == i && vmv[mcc].j == j)
				{
					return (mc);
				}

				if (m1 >= m2)
				{
					break;
				}

				if (vmv[mcc].i < i)
				{
					if (m1 == mc)
						m1 = mc + 1;
					else
						m1 = mc;
				}
				else if (vmv[mcc].i > i)
				{
					if (m2 == mc)
						m2 = mc - 1;
					else
						m2 = mc;
				}
				else if (vmv[mcc].i == i)
				{
					if (vmv[mcc].j < j)
					{
						if (m1 == mc)
							m1 = mc + 1;
						else
							m1 = mc;
					}
					else if (vmv[mcc].j > j)
					{
						if (m2 == mc)
							m2 = mc - 1;
						else
							m2 = mc;
					}
				}

			}

			return (-mc - 1);
		}

		//  ----  mvp
		public int find_mvp(int i, int j, int k)
		{
			// Same search as find_mv, but it reads vmvp records through vmvc positions. The vmvc
			// ordering must therefore also hold for the vmvp records at the same indices.
			if (vmvc.Count == 0) return -1;
			if (k < 0) return find_mvp1(i, j);

			int m1 = 0;
			int m2 = vmvc.Count - 1;
			int mc;

			while (true)
			{
				mc = (m1 + m2) / 2;
				int mcc = vmvc[mc];
				if (vmvp[mcc].i == i && vmvp[mcc].j == j && vmvp[mcc].k == k)
				{
					return (mc);
				}

				if (m1 >= m2)
				{
					break;
				}

				if (vmvp[mcc].i < i)
				{
					if (m1 == mc)
						m1 = mc + 1;
					else
						m1 = mc;
				}
				else if (vmvp[mcc].i > i)
				{
					if (m2 == mc)
						m2 = mc - 1;
					else
						m2 = mc;
				}
				else if (vmvp[mcc].i == i)
				{
					if (vmvp[mcc].j < j)
					{
						if (m1 == mc)
							m1 = mc + 1;
						else
							m1 = mc;
					}
					else if (vmvp[mcc].j > j)
					{
						if (m2 == mc)
							m2 = mc - 1;
						else
							m2 = mc;
					}
					else if (vmvp[mcc].j == j)
					{
						if (vmvp[mcc].k < k)
						{
							if (m1 == mc)
								m1 = mc + 1;
							else
								m1 = mc;
						}
						else if (vmvp[mcc].k > k)
						{
							if (m2 == mc)
								m2 = mc - 1;
							else
								m2 = mc;
						}
					}
				}
			}

			return (-mc - 1);
		}

		/// <summary>
		/// The (i, j)-only form of find_mvp, reached when k is negative.
		/// </summary>
		private int find_mvp1(int i, int j)
		{
			int m1 = 0;
			int m2 = vmvc.Count - 1;
			int mc;

			while (true)
			{
				mc = (m1 + m2) / 2;
				int mcc = vmvc[mc];
				if (vmvp[mcc].i == i && vmvp[mcc].j == j)
				{
					return (mc);
				}

				if (m1 >= m2)
				{
					break;
				}

				if (vmvp[mcc].i < i)
				{
					if (m1 == mc)
						m1 = mc + 1;
					else
						m1 = mc;
				}
				else if (vmvp[mcc].i > i)
				{
					if (m2 == mc)
						m2 = mc - 1;
					else
						m2 = mc;
				}
				else if (vmvp[mcc].i == i)
				{
					if (vmvp[mcc].j < j)
					{
						if (m1 == mc)
							m1 = mc + 1;
						else
							m1 = mc;
					}
					else if (vmvp[mcc].j > j)
					{
						if (m2 == mc)
							m2 = mc - 1;
						else
							m2 = mc;
					}
				}
			}

			return (-mc - 1);
		}

		//  ----  mv
		public bool sort_mv()
		{
			// Same comb sort as sort_kh, on vmvc, ordering by i, then j, then k. Records with
			// equal keys are not swapped because the k test is strict.
			int i;
			int idfn;
			int meshr = vmvc.Count;
			do
			{
				meshr = (int)(meshr / 1.3);
				if (meshr < 1)
				{
					meshr = 1;
				}
				else if (meshr == 9 || meshr == 10)
				{
					meshr = 11;
				}
				idfn = 0;
				for (i = 0; i < vmvc.Count - meshr; i++)
				{
					int c1 = vmvc[i];
					int c2 = vmvc[i + meshr];
					if (vmv[c1].i >= vmv[c2].i)
					{
						// Example: (2,5,1) before (2,5,0) swaps because its k is greater, while
						// two equal (2,5,0) entries stay as they are.
						if (vmv[c1].i != vmv[c2].i ||
							(vmv[c1].j >= vmv[c2].j &&
								(vmv[c1].j != vmv[c2].j ||
								vmv[c1].k > vmv[c2].k)))
						{
							vmvc[i] = c2;
							vmvc[i + meshr] = c1;
							idfn += 1;
						}
					}
				}
			} while (idfn != 0 || meshr != 1);
			return true;
		}
		//  ----   mv
		public bool area_mv(int k, out int imax, out int imin, out int jmax, out int jmin)
		{
			// A k of 0 or below takes every live record; a positive k limits the box to records
			// with that k. Deleted records are skipped because their k is negative. If nothing is
			// found, false is returned with the same ±1 fallback as area_kh.
			int i;
			int imx = 1;
			int imn = -1;
			int jmx = 1;
			int jmn = -1;
			int ivmax = -99999;
			int ivmin = 99999;
			int jumax = -99999;
			int jumin = 99999;

			for (i = 0; i < vmv.Count; i++)
			{
				if (vmv[i].k >= 0)
				{
					if (k <= 0 || vmv[i].k == k)
					{
						if (vmv[i].i > ivmax) ivmax = vmv[i].i;
						if (vmv[i].i < ivmin) ivmin = vmv[i].i;
						if (vmv[i].j > jumax) jumax = vmv[i].j;
						if (vmv[i].j < jumin) jumin = vmv[i].j;
					}
				}
			}
			if (ivmax < ivmin)
			{
				imax = imx;
				imin = imn;
				jmax = jmx;
				jmin = jmn;
				return false;
			}
			if (jumax < jumin)
			{
				imax = imx;
				imin = imn;
				jmax = jmx;
				jmin = jmn;
				return false;
			}
			imax = ivmax;
			imin = ivmin;
			jmax = jumax;
			jmin = jumin;
			return true;
		}
		#endregion

		#region ブロック土量 (bv)・メッシュ内運土 (mt)・ブロック内運土 (bt) の登録
		//  ---- bv
		public int put_bv(int no, bvdata vbvwk)
		{
			// A non-negative no replaces the entry at that index, or gives -1 beyond the end; a
			// negative no appends. Success returns 0, not the index.
			if (no >= 0)
			{
				if (no > vbv.Count - 1)
					return -1;
				vbv[no] = new bvdata(vbvwk);
			}
			else
			{
				vbv.Add(new bvdata(vbvwk));
			}
			return 0;
		}

		//  ----  bv
		public int del_bv(int no)
		{
			// RemoveAt moves every later entry down one index.
			if (no < 0) return -1;
			if (no > vbv.Count - 1) return -1;
			vbv.RemoveAt(no);
			return 0;
		}

		//  ---- mt
		private int put_mt(int no, mtdata vmtwk)
		{
			// Same replace-or-append rule and return values as put_bv, for vmt.
			if (no >= 0)
			{
				if (no >= vmt.Count)
					return -1;
				vmt[no] = new mtdata(vmtwk);
			}
			else
			{
				vmt.Add(new mtdata(vmtwk));
			}
			return 0;
		}

		//  ----  mt
		private int del_mt(int no)
		{
			// Same bounds rule as del_bv, for vmt.
			if (no < 0) return -1;
			if (no >= vmt.Count) return -1;
			vmt.RemoveAt(no);
			return 0;
		}

		//  ---- bt
		private int put_bt(int no, btdata vbtwk)
		{
			// Same replace-or-append rule as put_bv, for vbt.
			if (no >= 0)
			{
				if (no >= vbt.Count)
					return -1;
				vbt[no] = new btdata(vbtwk);
			}
			else
			{
				vbt.Add(new btdata(vbtwk));
			}
			return 0;
		}

		//  ----  bt
		private int del_bt(int no)
		{
			if (no < 0) return -1;
			if (no >= vbt.Count) return -1;
			vbt.RemoveAt(no);
			return 0;
		}
		#endregion

		#region 手動運土 (st)・自動運土 (at) の登録
		//  ---- st
		private int put_st(int no, stdata vstwk)
		{
			// Replacing or appending also resets the matching svld entry to a zero ar_drw, so vst
			// and svld keep the same length and index pairing.
			if (no >= 0)
			{
				if (no >= vst.Count) return -1;
				vst[no] = new stdata(vstwk);
				svld[no] = new ar_drw(0, 0, 0, 0, 0); /* for redraw condition */
			}
			else
			{
				vst.Add(new stdata(vstwk));
				svld.Add(new ar_drw(0, 0, 0, 0, 0)); /* for redraw condition */
				// From here, no follows the edited record through the sort below, and its final
				// index is the return value.
				no = vst.Count - 1;
			}
			int i, j;
			// Pairwise exchange sort that orders vst by k, then g, then no, swapping svld in step.
			// Example: k values 1 and 3 plus a new record with k 2 at index 2: the pair (1, 2)
			// swaps, so no moves from 2 to 1 and 1 is returned.
			for (i = 0; i < vst.Count - 1; i++)
			{
				for (j = i + 1; j < vst.Count; j++)
				{
					if (vst[i].k >= vst[j].k)
					{
						if (vst[i].k > vst[j].k)
						{
							stdata vwk;
							vwk = vst[i];
							vst[i] = vst[j];
							vst[j] = vwk;
							/* for redraw condition */
							ar_drw wwk;
							wwk = svld[i];
							svld[i] = svld[j];
							svld[j] = wwk;

							if (no == i) no = j;
							else if (no == j) no = i;
						}
						else if (vst[i].g >= vst[j].g)
						{
							if (vst[i].g > vst[j].g)
							{
								stdata vwk;
								vwk = vst[i];
								vst[i] = vst[j];
								vst[j] = vwk;
								/* for redraw condition */
								ar_drw wwk;
								wwk = svld[i];
								svld[i] = svld[j];
								svld[j] = wwk;

								if (no == i) no = j;
								else if (no == j) no = i;
							}
							else if (vst[i].no > vst[j].no)
							{
								stdata vwk;
								vwk = vst[i];
								vst[i] = vst[j];
								vst[j] = vwk;
								/* for redraw condition */
								ar_drw wwk;
								wwk = svld[i];
								svld[i] = svld[j];
								svld[j] = wwk;

								if (no == i) no = j;
								else if (no == j) no = i;
							}
						}
					}
				}
			}
			return (no);
		}

		//  ----  st
		public int del_st(int no)
		{
			// Removes the same index from vst and svld and keeps venv.vreturn on the same record.
			// A larger index drops by one (5 becomes 4 when 2 is removed), and the removed index
			// itself becomes -1.
			if (no < 0) return -1;
			if (no >= vst.Count) return -1;
			vst.RemoveAt(no);
			/* for redraw condition */
			svld.RemoveAt(no);

			if (venv.vreturn > no) venv.vreturn -= 1;
			else if (venv.vreturn == no) venv.vreturn = -1;

			return 0;
		}

		//  ---- at
		private int put_at(int no, atdata vatwk)
		{
			// Unlike put_st, there is no reordering and 0 is returned; avld is reset and kept
			// paired with vat.
			if (no >= 0)
			{
				if (no >= vat.Count) return -1;
				vat[no] = new atdata(vatwk);
				avld[no] = new ar_drw(0, 0, 0, 0, 0); /* for redraw condition */
			}
			else
			{
				vat.Add(new atdata(vatwk));
				avld.Add(new ar_drw(0, 0, 0, 0, 0)); /* for redraw condition */
			}
			return 0;
		}

		//  ----  at
		private int del_at(int no)
		{
			// Removes the matching avld entry too, so the two lists stay paired.
			if (no < 0) return -1;
			if (no >= vat.Count) return -1;
			vat.RemoveAt(no);
			/* for redraw condition */
			avld.RemoveAt(no);
			return 0;
		}
		#endregion

		#region 搬入出点 (hio, hout) の登録
		// ---- 電力開閉器、無停電通線開閉器、避雷器設定
		public int put_hio(int no, hio hiowk)
		{
			// Each entry's no is its 1-based position: a replacement at index 2 gets no 3, and an
			// append gets Count+1. The data goes into vhio and vhio3 as separate copies, and the
			// 1-based number is returned; an index past the end gives -1.
			if (no >= 0)
			{
				if (no > vhio.Count - 1) return -1;
				hiowk.no = no + 1;
				vhio[no] = new hio(hiowk);
				vhio3[no] = new hio(hiowk);
			}
			else
			{
				hiowk.no = vhio.Count + 1;
				vhio.Add(new hio(hiowk));
				vhio3.Add(new hio(hiowk));
				no = vhio.Count - 1;
			}
			return hiowk.no;
		}
		// ---- 電力開閉器、無停電通線開閉器、避雷器削除
		public int del_hio(int no)
		{
			// After removal both lists are renumbered from the removed index on, so no stays
			// position+1; e.g. numbers 1, 2, 3, 4 with index 1 removed become 1, 2, 3.
			if (no < 0) return -1;
			if (no > vhio.Count - 1) return -1;
			vhio.RemoveAt(no);
			vhio3.RemoveAt(no);
			int i;
			for (i = no; i < vhio.Count; i++)
				vhio[i].no = i + 1;
			for (i = no; i < vhio3.Count; i++)
				vhio3[i].no = i + 1;
			return 0;
		}
		// ---- 電力引出口設定
		public int put_hout(int no, hout houtwk)
		{
			// Same numbering and twin-copy rule as put_hio, for vhout and vhout3.
			if (no >= 0)
			{
				if (no > vhout.Count - 1) return -1;
				houtwk.no = no + 1;
				vhout[no] = new hout(houtwk);
				vhout3[no] = new hout(houtwk);
			}
			else
			{
				houtwk.no = vhout.Count + 1;
				vhout.Add(new hout(houtwk));
				vhout3.Add(new hout(houtwk));
				no = vhout.Count - 1;
			}
			return houtwk.no;
		}
		// ---- 電力引出口削除
		public int del_hout(int no)
		{
			// Same removal and renumbering as del_hio, for vhout and vhout3.
			if (no < 0) return -1;
			if (no > vhout.Count - 1) return -1;
			vhout.RemoveAt(no);
			vhout3.RemoveAt(no);
			int i;
			for (i = no; i < vhout.Count; i++)
				vhout[i].no = i + 1;
			for (i = no; i < vhout3.Count; i++)
				vhout3[i].no = i + 1;
			return 0;
		}
		#endregion

		#region 描画エリア算定と座標変換
		// ---- ワーク上のx,y範囲取得
		private bool area_xy(out double xmin, out double ymin, out double xmax, out double ymax)
		{
			// Builds the x, y bounding box over every drawable collection. The ±20 box comes back
			// with false only when nothing contributed, since the ±99999999 starting values stay
			// crossed until then.
			double xmx = 20;
			double ymx = 20;
			double xmn = -20;
			double ymn = -20;
			double xvmax = -99999999;
			double yvmax = -99999999;
			double xvmin = 99999999;
			double yvmin = 99999999;
			int i;

			// ★ 障害発生点
			for (i = 0; i < vsgt.Count; i++)
			{
				// Only points with pn above 0 count; the vhio and vhout entries below are taken
				// without such a filter.
				if (vsgt[i].pn > 0)
				{
					if (vsgt[i].px < xvmin) xvmin = vsgt[i].px;
					if (vsgt[i].px > xvmax) xvmax = vsgt[i].px;
					if (vsgt[i].py < yvmin) yvmin = vsgt[i].py;
					if (vsgt[i].py > yvmax) yvmax = vsgt[i].py;
				}
			}
			// ★ 迂回設定点
			for (i = 0; i < vukt.Count; i++)
			{
				if (vukt[i].pn > 0)
				{
					if (vukt[i].px < xvmin) xvmin = vukt[i].px;
					if (vukt[i].px > xvmax) xvmax = vukt[i].px;
					if (vukt[i].py < yvmin) yvmin = vukt[i].py;
					if (vukt[i].py > yvmax) yvmax = vukt[i].py;
				}
			}
			// ★ Ｋ通し番号点
			for (i = 0; i < vkkt.Count; i++)
			{
				if (vkkt[i].pn > 0)
				{
					if (vkkt[i].px < xvmin) xvmin = vkkt[i].px;
					if (vkkt[i].px > xvmax) xvmax = vkkt[i].px;
					if (vkkt[i].py < yvmin) yvmin = vkkt[i].py;
					if (vkkt[i].py > yvmax) yvmax = vkkt[i].py;
				}
			}
			// ★ 配線用適当点
			for (i = 0; i < vpkt.Count; i++)
			{
				if (vpkt[i].pn > 0)
				{
					if (vpkt[i].px < xvmin) xvmin = vpkt[i].px;
					if (vpkt[i].px > xvmax) xvmax = vpkt[i].px;
					if (vpkt[i].py < yvmin) yvmin = vpkt[i].py;
					if (vpkt[i].py > yvmax) yvmax = vpkt[i].py;
				}
			}
			// ★ 電力開閉器・引出口
			for (i = 0; i < vhio.Count; i++)
			{
				if (vhio[i].xh < xvmin) xvmin = vhio[i].xh;
				if (vhio[i].xh > xvmax) xvmax = vhio[i].xh;
				if (vhio[i].yh < yvmin) yvmin = vhio[i].yh;
				if (vhio[i].yh > yvmax) yvmax = vhio[i].yh;
			}
			for (i = 0; i < vhout.Count; i++)
			{
				if (vhout[i].xh < xvmin) xvmin = vhout[i].xh;
				if (vhout[i].xh > xvmax) xvmax = vhout[i].xh;
				if (vhout[i].yh < yvmin) yvmin = vhout[i].yh;
				if (vhout[i].yh > yvmax) yvmax = vhout[i].yh;
			}

			// ★ 電線範囲計算
			int imax, jmax, imin, jmin;
			// Grid bounds start crossed so they stay unused unless area_mv or a vbv record
			// supplies them; area_mv's fallback values are not copied when it returns false.
			imax = -9999;
			imin = 9999;
			jmax = -9999;
			jmin = 9999;
			int mvimax, mvimin, mvjmax, mvjmin;
			if (area_mv(0, out mvimax, out mvimin, out mvjmax, out mvjmin))
			{
				imax = mvimax;
				imin = mvimin;
				jmax = mvjmax;
				jmin = mvjmin;
			}

			// ★ 建柱設定点範囲計算
			for (i = 0; i < vmv.Count; i++)
			{
				if (vmv[i].k >= 0)          // 建柱設定
				{
					// Each x, y pair of a live record counts only when its paired value, vc or vb,
					// exceeds 1e-7.
					if (vmv[i].vc > 1e-7)
					{
						if (vmv[i].xc < xvmin) xvmin = vmv[i].xc;
						if (vmv[i].xc > xvmax) xvmax = vmv[i].xc;
						if (vmv[i].yc < yvmin) yvmin = vmv[i].yc;
						if (vmv[i].yc > yvmax) yvmax = vmv[i].yc;
					}
					if (vmv[i].vb > 1e-7)
					{
						if (vmv[i].xb < xvmin) xvmin = vmv[i].xb;
						if (vmv[i].xb > xvmax) xvmax = vmv[i].xb;
						if (vmv[i].yb < yvmin) yvmin = vmv[i].yb;
						if (vmv[i].yb > yvmax) yvmax = vmv[i].yb;
					}
				}
			}

			// ★ 部材線建柱設定範囲計算
			for (i = 0; i < vbv.Count; i++)
			{
				if (vbv[i].k >= 0)          // 建柱設定
				{
					// Both ends of each live vbv record widen the grid range, which is converted
					// to x, y once below.
					if (vbv[i].iS > imax) imax = vbv[i].iS;
					if (vbv[i].iS < imin) imin = vbv[i].iS;
					if (vbv[i].iE > imax) imax = vbv[i].iE;
					if (vbv[i].iE < imin) imin = vbv[i].iE;
					if (vbv[i].jS > jmax) jmax = vbv[i].jS;
					if (vbv[i].jS < jmin) jmin = vbv[i].jS;
					if (vbv[i].jE > jmax) jmax = vbv[i].jE;
					if (vbv[i].jE < jmin) jmin = vbv[i].jE;

					if (vbv[i].vc > 1e-7)
					{
						if (vbv[i].xc < xvmin) xvmin = vbv[i].xc;
						if (vbv[i].xc > xvmax) xvmax = vbv[i].xc;
						if (vbv[i].yc < yvmin) yvmin = vbv[i].yc;
						if (vbv[i].yc > yvmax) yvmax = vbv[i].yc;
					}
					if (vbv[i].vb > 1e-7)
					{
						if (vbv[i].xb < xvmin) xvmin = vbv[i].xb;
						if (vbv[i].xb > xvmax) xvmax = vbv[i].xb;
						if (vbv[i].yb < yvmin) yvmin = vbv[i].yb;
						if (vbv[i].yb > yvmax) yvmax = vbv[i].yb;
					}
				}
			}
			// ★ 布設済ルート範囲計算
			if (imax >= imin && jmax >= jmin)
			{
				// Only two opposite grid corners are converted. ms_to_xy only shifts, scales,
				// swaps and flips axes, so they span the whole grid rectangle, and Min/Max handle
				// axes that a negative sign reverses.
				double vvmax, vhmax;
				double vvmin, vhmin;
				ms_to_xy(imax, jmax, out vvmax, out vhmax);
				ms_to_xy(imin, jmin, out vvmin, out vhmin);
				if (Math.Min(vvmax, vvmin) < xvmin) xvmin = Math.Min(vvmax, vvmin);
				if (Math.Max(vvmax, vvmin) > xvmax) xvmax = Math.Max(vvmax, vvmin);
				if (Math.Min(vhmax, vhmin) < yvmin) yvmin = Math.Min(vhmax, vhmin);
				if (Math.Max(vhmax, vhmin) > yvmax) yvmax = Math.Max(vhmax, vhmin);
			}

			// ★ 背景図範囲計算
			for (i = 0; i < g2.Count; i++)
			{
				// Background (g2) and route (k2) segments count with both end points.
				if (Math.Min(g2[i].sx, g2[i].ex) < xvmin) xvmin = Math.Min(g2[i].sx, g2[i].ex);
				if (Math.Max(g2[i].sx, g2[i].ex) > xvmax) xvmax = Math.Max(g2[i].sx, g2[i].ex);
				if (Math.Min(g2[i].sy, g2[i].ey) < yvmin) yvmin = Math.Min(g2[i].sy, g2[i].ey);
				if (Math.Max(g2[i].sy, g2[i].ey) > yvmax) yvmax = Math.Max(g2[i].sy, g2[i].ey);
			}

			// ★ 計画路線図範囲計算
			for (i = 0; i < k2.Count; i++)
			{
				if (Math.Min(k2[i].sx, k2[i].ex) < xvmin) xvmin = Math.Min(k2[i].sx, k2[i].ex);
				if (Math.Max(k2[i].sx, k2[i].ex) > xvmax) xvmax = Math.Max(k2[i].sx, k2[i].ex);
				if (Math.Min(k2[i].sy, k2[i].ey) < yvmin) yvmin = Math.Min(k2[i].sy, k2[i].ey);
				if (Math.Max(k2[i].sy, k2[i].ey) > yvmax) yvmax = Math.Max(k2[i].sy, k2[i].ey);
			}

			// ★ 範囲設定
			if (xvmax < xvmin)
			{
				xmax = xmx;
				ymax = ymx;
				xmin = xmn;
				ymin = ymn;
				return false;
			}
			if (yvmax < yvmin)
			{
				xmax = xmx;
				ymax = ymx;
				xmin = xmn;
				ymin = ymn;
				return false;
			}
			xmax = xvmax;
			ymax = yvmax;
			xmin = xvmin;
			ymin = yvmin;
			return true;

		}

		// vdzからzvとzhへの変換
		private void ms_to_vh(double ki, double kj, out double zv, out double zh)
		{
			// Shifts a grid position by the origin vdz.ki, vdz.kj without scaling. ksw 1 and 2 put
			// j on zh and i on zv (negated for 1); any other ksw puts i on zh and j on zv.
			// vh_to_ms below undoes it exactly.
			if (vdz.ksw == 1)
			{
				zh = kj - vdz.kj;
				zv = -(ki - vdz.ki);
			}
			else if (vdz.ksw == 2)
			{
				zh = kj - vdz.kj;
				zv = (ki - vdz.ki);
			}
			else
			{
				zh = ki - vdz.ki;
				zv = kj - vdz.kj;
			}
		}

		// zvとzhからvdzへの変換
		private void vh_to_ms(double zv, double zh, out double ki, out double kj)
		{
			// Example with ksw 1 and vdz.ki = 10: ki = 12 gives zv = -2 above, and here -(-2) + 10
			// gives 12 back.
			if (vdz.ksw == 1)
			{
				ki = -zv + vdz.ki;
				kj = zh + vdz.kj;
			}
			else if (vdz.ksw == 2)
			{
				ki = zv + vdz.ki;
				kj = zh + vdz.kj;
			}
			else
			{
				ki = zh + vdz.ki;
				kj = zv + vdz.kj;
			}
		}

		// xyからzvとzhへの変換
		private void xy_to_vh(double zx, double zy, out double zv, out double zh)
		{
			// Shifts x, y by the origin vdz.zx, vdz.zy. zsw 1 and 2 put y on zv (negated for 1)
			// and x on zh; any other zsw puts x on zv and y on zh.
			if (vdz.zsw == 1)
			{
				zv = -(zy - vdz.zy);
				zh = zx - vdz.zx;
			}
			else if (vdz.zsw == 2)
			{
				zv = (zy - vdz.zy);
				zh = zx - vdz.zx;
			}
			else
			{
				zv = zx - vdz.zx;
				zh = zy - vdz.zy;
			}
		}
		public void ms_to_xy(double ki, double kj, out double zx, out double zy)
		{
			double vv, vh;
			// First step: the grid offset from vdz.ki, vdz.kj is scaled by mi per i step and mj
			// per j step, with axes chosen and signed by ksw as in ms_to_vh. The second step
			// places the result around vdz.zx, vdz.zy according to zsw.
			if (vdz.ksw == 1)
			{
				vv = (kj - vdz.kj) * vdz.mj;
				vh = -(ki - vdz.ki) * vdz.mi;
			}
			else if (vdz.ksw == 2)
			{
				vv = (kj - vdz.kj) * vdz.mj;
				vh = (ki - vdz.ki) * vdz.mi;
			}
			else
			{
				vv = (ki - vdz.ki) * vdz.mi;
				vh = (kj - vdz.kj) * vdz.mj;
			}

			// Example with ksw and zsw outside 1 and 2, origin ki = kj = 0, mi = mj = 10, zx =
			// 100, zy = 200: grid (2, 3) gives vv = 20 and vh = 30, so x = 130 and y = 220.
			if (vdz.zsw == 1)
			{
				zx = vdz.zx + vv;
				zy = vdz.zy - vh;
			}
			else if (vdz.zsw == 2)
			{
				zx = vdz.zx + vv;
				zy = vdz.zy + vh;
			}
			else
			{
				zx = vdz.zx + vh;
				zy = vdz.zy + vv;
			}
		}
		// xyからvdzへの変換
		private void xy_to_ms(double zx, double zy, out double ki, out double kj)
		{
			// Exact inverse of ms_to_xy for every ksw/zsw pair, provided mi and mj are not zero.
			// Here vv equals ms_to_xy's vh and the reverse, which the divisions below account for.
			// Example: (130, 220) with the settings above gives vv = 30 and vh = 20, so ki = 20/10
			// = 2 and kj = 30/10 = 3.
			double vv, vh;
			if (vdz.zsw == 1)
			{
				vv = -(zy - vdz.zy);
				vh = zx - vdz.zx;
			}
			else if (vdz.zsw == 2)
			{
				vv = (zy - vdz.zy);
				vh = zx - vdz.zx;
			}
			else
			{
				vv = zx - vdz.zx;
				vh = zy - vdz.zy;
			}

			if (vdz.ksw == 1)
			{
				ki = vdz.ki - vv / vdz.mi;
				kj = vdz.kj + vh / vdz.mj;
			}
			else if (vdz.ksw == 2)
			{
				ki = vdz.ki + vv / vdz.mi;
				kj = vdz.kj + vh / vdz.mj;
			}
			else
			{
				ki = vdz.ki + vh / vdz.mi;
				kj = vdz.kj + vv / vdz.mj;
			}
		}
		#endregion
	}
}
