/*
 * Reconciles the manual haul list vst against working copies of the volume lists, and supplies
 * plane-geometry helpers for the line networks. stcal refreshes vbv3, vhout3 and vhio3 from their
 * base lists, then walks vst group by group. For each entry it clamps the volumes to what the
 * source and destination still hold, reapportions the larger side, and calls syudo_add so later
 * entries see only the remainder; syudo_del adds an entry back. Entries that fail validation or
 * end with no volume get ck = -1, are purged, and the rest are renumbered. The utilities compute
 * offset and perpendicular points, point-to-line distances, the nearest live line to a point, and
 * the closed outline around a point, which get_blk and get_kek write into gai.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Text;
using System.IO.Compression;

namespace VOL4_Win
{
	///<summary>
	///メインフォームクラス
	///</summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region "手動運土処理"
		///<summary>
		///手動運土算出
		///</summary>
		///<returns>
		///0:手動運土件数 -1:エラーまたは処理なし
		///</returns>
		private int stcal()
		{
			int k1, k2;
			int i;
			int k, l;
			int n;
			int m1, m2;
			int f;
			int ck;
			double d1, d2;

			stdata wk1;
			// Per-slot volume arrays: slots 1-13 sum into slot 15 and slots 16-18 sum into slot
			// 19. bt holds the limits the current entry may take, and st holds the reapportioned
			// result.
			double[] bt = new double[20];
			double[] st = new double[20];

			// Stays -1 unless some entry is flagged for removal; only then does the purge and
			// renumbering at the end run.
			ck=-1;

			// Returns -1 without touching any list when the switch is off or there are no entries.
			if (vdc.stsw != 1)
			{
				return -1;
			}
			if (vst.Count == 0)
			{
				return -1;
			}
			MessageText("手動運土の計算中です");


			vat.Clear();
			avld.Clear();

			//計算用配点情報リスト
			for (i = 0; i < vbv.Count; i++)
			{
				// Every run restarts from vbv2, vhout and vhio, so deductions made by syudo_add in
				// an earlier run do not pile up. Assigning by index requires vbv3, vhout3 and
				// vhio3 to already have at least as many slots.
				vbv3[i] = new bvdata(vbv2[i]);
			}

			for (i = 0; i < vhout.Count; i++)
			{
				vhout3[i] = new hout(vhout[i]);
			}
			for (i = 0; i < vhio.Count; i++)
			{
				vhio3[i] = new hio(vhio[i]);
			}

			// With no vkkg entries, k1 = -1 gives a single pass that handles group 0 only.
			if (vkkg.Count == 0)
			{
				k1 = -1;
				k2 = 0;
			}
			else
			{
				k1 = 0;
				k2 = vkkg.Count;
			}
			for (k = k1; k < k2; k++)
			{
				//重複しない番号のみ処理する
				if (k >= 0)
				{
					// Skips group numbers that are not positive or that appeared at an earlier
					// index. For example, pn values 3, 5, 3 are processed as groups 3 and 5 only.
					if(vkkg[k].pn <= 0 )	continue;
					m1=vkkg[k].pn;
					for (l = k1; l < k; l++)
					{
						if (m1 == vkkg[l].pn)
						{
							break;
						}
					}
					if (l < k)
					{
						continue;
					}
				}
				else
				{
					m1 = 0;
				}

				//破線情報を順次検索する
				for (l = 0; l < vst.Count; l++)
				{
					// Entries with a zero cut total or zero fill total are skipped but kept in the
					// list.
					if (vst[l].k != m1)	continue;
					if(vst[l].v[15] < 0.0000001)	continue;
					if(vst[l].v[19] < 0.0000001)	continue;

					//対象手動運土情報を作業用配列にコピーする
					wk1 = new stdata(vst[l]);
					//作業用配列を0で初期化
					for (n = 0; n < 20; n++)
					{
						// Slots that nothing writes below stay zero, so the clamp forces the
						// entry's slots 0 and 14 to zero. Slots 16-17 are also forced to zero when
						// bk is not 0.
						bt[n] = 0.0F;
					}

					/*********** CUT *************/
					//切取
					if (wk1.ck == 0)
					{
						// The source index must be in range and belong to the same group. On
						// failure the entry is flagged for removal and skipped, so syudo_add never
						// sees it.
						if (wk1.cn < 0 || wk1.cn >= vbv.Count || vbv3[wk1.cn].k != m1)
						{
							vst[l].ck = -1;
							ck = 1;
							continue;
						}
						for (n = 1; n < 14; n++)
						{
							//配点にある土量を転写
							bt[n] = marume(vbv3[wk1.cn].v[n], 2);
							bt[15] += bt[n];
						}
					}
					//補助線
					else if (wk1.ck == 1)
					{
						// An entry with ck of 1 is always flagged for removal.
						vst[l].ck = -1;
						ck = 1;
						continue;
					}
					/*********** CUT *************/
					//片切
					else
					{
						// Any ck other than 0 or 1 takes its cut limits from the vhio3 entry
						// instead of vbv3.
						if (wk1.cn < 0 || wk1.cn >= vhio.Count || vhio3[wk1.cn].kn != m1)
						{
							vst[l].ck = -1;
							ck = 1;
							continue;
						}
						for (n = 1; n < 14; n++)
						{
							//配点にある土量を転写
							bt[n] = marume(vhio3[wk1.cn].v[n], 2);
							bt[15] += bt[n];
						}
					}


					/*********** FILL *************/
					//盛土
					if (wk1.bk == 0)
					{
						// For bk 0, the fill limits are slots 16-18 of the vbv3 entry, and their
						// sum is the limit on slot 19.
						if (wk1.bn < 0 || wk1.bn >= vbv.Count || vbv3[wk1.bn].k != m1)
						{
							vst[l].ck = -1;
							ck = 1;
							continue;
						}
						for (n = 16; n < 19; n++)
						{
							//配点にある土量を転写
							bt[n] = marume(vbv3[wk1.bn].v[n], 2);
							bt[19] += bt[n];
						}

					}
					/*********** FILL *************/
					//構造物
					else if (wk1.bk == 2)
					{
						if (wk1.bn < 0 || wk1.bn >= vhout.Count || vhout3[wk1.bn].kn != m1)
						{
							vst[l].ck = -1;
							ck = 1;
							continue;
						}
						// For bk 2, the single vhout3 value caps both slot 18 and the fill total.
						bt[18] = marume(vhout3[wk1.bn].v, 2);
						bt[19] = marume(vhout3[wk1.bn].v, 2);
					}
					/*********** FILL *************/
					//片盛
					else
					{
						if (wk1.bn < 0 || wk1.bn >= vhio.Count || vhio3[wk1.bn].kn != m1)
						{
							vst[l].ck = -1;
							ck = 1;
							continue;
						}

						//配点量取得
						bt[18] = 99999999.0;
						bt[19] = 99999999.0;
					}

					f=0;

					//搬入出の何れか少ない方を取り出す
					//運土
					for (n = 0; n < 20; n++)
					{
						// Any slot above its limit is cut down to it, and f records that at least
						// one clamp happened. For example, an entry slot of 40 against a remaining
						// 25 becomes 25.
						if (marume(wk1.v[n], 2) > bt[n])
						{
							wk1.v[n] = bt[n];
							f = -1;
						}
					}
					if (f < 0)
					{
						//搬入
						wk1.v[15] = 0.0F;
						//搬出
						wk1.v[19] = 0.0F;

						//切土
						for (n = 1; n < 14; n++)
						{
							// After a clamp, both totals are rebuilt from the clamped slots, and
							// the haul vt becomes the smaller of the two totals.
							wk1.v[15] += marume(wk1.v[n],2);
						}

						//盛土
						for (n = 16; n < 19; n++)
						{
							wk1.v[19] += marume(wk1.v[n],2);
						}
						if (wk1.v[15] < wk1.v[19])
						{
							wk1.vt = wk1.v[15];
						}
						else
						{
							wk1.vt = wk1.v[19];
						}
						wk1.wt=marume(wk1.vt * wk1.lt,5);
					}


					//値が登録出来ないときは、除去リストに登録
					if (wk1.vt < 0.0000001)
					{
						vst[l].ck = -1;
						ck = 1;
						continue;
					}
					//一方が大きいとき、作業土量と運土量を均す
					if(f<0){
						for (n = 0; n < 20; n++)
						{
							st[n]=0;
						}
						// Scales the larger side down to vt in sequence: d1 is the haul still to
						// place and d2 is the source volume still unvisited. Example: slots 3 and
						// 7 with vt 5 give 3×5/10 = 1.5, then 7×3.5/7 = 3.5. The last nonzero slot
						// takes whatever d1 is left, so the shares add back to vt.
						if (wk1.v[15] > wk1.v[19])
						{
							//按分する運土量
							d1 = wk1.vt;
							//按分元の土量
							d2 = wk1.v[15];
							for(n=1;n<14;n++){
								if(d2>0.0){
									st[n]=marume((wk1.v[n]*d1/d2),2);
								}
								else{
									st[n]=0.0;
								}
								d1 -= st[n];
								d2 -= wk1.v[n];
								st[15]+=st[n];
							}
							// Copies slots 1-15, so slot 14 becomes 0 and slot 15 gets the new cut
							// total.
							for(n=1;n<16;n++){
								wk1.v[n]=st[n];
							}
						}
						else if (wk1.v[15] < wk1.v[19])
						{
							d1 = wk1.vt;
							//按分元の土量
							d2 = wk1.v[19];
							// Same sequential scaling applied to fill slots 16-18 when the fill
							// side is larger.
							for(n=16;n<19;n++){
								if(d2>0.0){
									st[n]=marume((wk1.v[n]*d1/d2),2);
								}
								else{
									st[n]=0.0;
								}
								d1 -= st[n];
								d2 -= wk1.v[n];
								st[19]+=st[n];
							}
							for(n=16;n<20;n++){
								wk1.v[n]=st[n];
							}
						}

						// The w values are recomputed slot by slot with lt, and their totals are
						// summed from those per-slot values.
						for(n=0;n<20;n++){
							wk1.w[n]=marume(wk1.v[n] * wk1.lt,5);
						}

						wk1.w[15]=0;
						for(n=1;n<14;n++){
							wk1.w[15]+=wk1.w[n];
						}
						wk1.w[19]=0;
						for(n=16;n<19;n++){
							wk1.w[19]+=wk1.w[n];
						}

						// The entry is written back only when it changed. Every kept entry then
						// reaches the syudo_add(l) call below, so entries earlier in vst claim
						// volume first.
						vst[l] = new stdata(wk1);
					}

					//配点の土量から運土分を差し引く
					syudo_add( l);
				}
			}

			//除去対象があるときは削除して番号を振り直す
			if (ck > 0)
			{
				// Removes from the end so that indices not yet visited stay valid.
				for(l=vst.Count-1;l >= 0 ;l--){
					if (vst[l].ck < 0)
					{
						vst.RemoveAt(l);
					}
				}
				f=0;
				m2=-1;
				m1=0;
				n=0;

				for (l = 0; l < vst.Count; l++)
				{
					//初検索時の破線型式を保持
					if (m2 < 0)
					{
						// no counts up within a run of equal k and g and restarts at 1 when either
						// changes. For example, (k,g) = (1,A),(1,A),(1,B),(2,B) gets 1,2,1,1.
						// Renumbering runs only after a removal.
						m2 = 1;
						m1 = vst[l].k;
						n = vst[l].g;
					}
					else
					{
						if (m1 != vst[l].k)
						{
							m2 = 1;
							m1 = vst[l].k;
							n = vst[l].g;
						}
						else if (n != vst[l].g)
						{
							m2 = 1;
							n = vst[l].g;
						}
						else
						{
							m2++;
						}
					}
					vst[l].no = m2;
				}
				
			}

			MessageText("");

			// Returns the number of surviving entries, which can be 0.
			return vst.Count;
		}

		///<summary>
		///番号の土量を追加
		///運土を差し引いた土量を配点から差し引く
		///</summary>
		///<param name="no">対象管理番号</param>
		///<returns>
		///0:
		///</returns>
		public int syudo_add(int no)
		{
			int i;


			// Deducts entry vst[no] from the working copies, and each total is re-summed from its
			// slots. The caller must ensure cn and bn are valid, because nothing is checked here.
			// A ck other than 0 falls to the vhio3 branch.
			if (vst[no].ck == 0)
			{

				vbv3[vst[no].cn].v[15] = 0.0;
				for (i = 1; i < 14; i++)
				{
					
					vbv3[vst[no].cn].v[i] = marume(vbv3[vst[no].cn].v[i],2) - marume(vst[no].v[i],2);
					vbv3[vst[no].cn].v[15] += vbv3[vst[no].cn].v[i];
				}
				vbv3[vst[no].cn].vc = vbv3[vst[no].cn].v[15];

			}
			else
			{
				vhio3[vst[no].cn].v[15] = 0.0;
				for (i = 1; i < 14; i++)
				{
					vhio3[vst[no].cn].v[i] = marume(vhio3[vst[no].cn].v[i],2) - marume(vst[no].v[i],2);
					vhio3[vst[no].cn].v[15] += vhio3[vst[no].cn].v[i];
				}
				vhio3[vst[no].cn].vs = vhio3[vst[no].cn].v[15];
			}


			// Fill side: bk 0 reduces the vbv3 fill slots, bk 2 reduces the vhout3 value by vt,
			// and any other bk adds the entry's cut slots 1-13 into the vhio3 entry.
			if (vst[no].bk == 0)
			{

				vbv3[vst[no].bn].v[19] = 0.0;
				for (i = 16; i < 19; i++)
				{
					vbv3[vst[no].bn].v[i] =marume(vbv3[vst[no].bn].v[i],2) - marume(vst[no].v[i],2);
					vbv3[vst[no].bn].v[19] += vbv3[vst[no].bn].v[i];
				}
				vbv3[vst[no].bn].vb = vbv3[vst[no].bn].v[19];
			}
			else if (vst[no].bk == 2)
			{

				// Results can go below zero, because this method does not clamp.
				vhout3[vst[no].bn].v = marume(vhout3[vst[no].bn].v,2) - marume(vst[no].vt,2);
			}
			else
			{

				vhio3[vst[no].bn].v[15] = 0;
				for (i = 1; i < 14; i++)
				{
					vhio3[vst[no].bn].v[i] = marume(vhio3[vst[no].bn].v[i],2) + marume(vst[no].v[i],2);
					vhio3[vst[no].bn].v[15] += vhio3[vst[no].bn].v[i];
				}
				vhio3[vst[no].bn].vs = vhio3[vst[no].bn].v[15];
			}
			return 0;
		}


		///<summary>
		///番号の土量を移動
		///運土を配点土量に加える
		///</summary>
		///<param name="no">対象管理番号</param>
		///<returns>
		///0:
		///</returns>
		public int syudo_del(int no)
		{
			int i;

			// Reverses syudo_add for entry vst[no], and returns -1 without changes when either
			// index is negative.
			if (vst[no].cn < 0)
			{
				return -1;
			}
			if (vst[no].bn < 0)
			{
				return -1;
			}


			if (vst[no].ck == 0)
			{

				vbv3[vst[no].cn].v[15] = 0.0;
				for (i = 1; i < 14; i++)
				{
					vbv3[vst[no].cn].v[i] = marume(vbv3[vst[no].cn].v[i],2) + marume(vst[no].v[i],2);
					vbv3[vst[no].cn].v[15] += vbv3[vst[no].cn].v[i];
				}
				vbv3[vst[no].cn].vc = vbv3[vst[no].cn].v[15];
			}
			else
			{
				vhio3[vst[no].cn].v[15] = 0.0;
				for (i = 1; i < 14; i++)
				{
					vhio3[vst[no].cn].v[i] = marume(vhio3[vst[no].cn].v[i],2) + marume(vst[no].v[i],2);
					vhio3[vst[no].cn].v[15] += vhio3[vst[no].cn].v[i];
				}
				vhio3[vst[no].cn].vs = vhio3[vst[no].cn].v[15];
			}


			if (vst[no].bk == 0)
			{
				vbv3[vst[no].bn].v[19] = 0.0;
				for (i = 16; i < 19; i++)
				{
					vbv3[vst[no].bn].v[i] = marume(vbv3[vst[no].bn].v[i],2) + marume(vst[no].v[i],2);
					vbv3[vst[no].bn].v[19] += vbv3[vst[no].bn].v[i];
				}
				vbv3[vst[no].bn].vb = vbv3[vst[no].bn].v[19];
			}
			else if (vst[no].bk == 2)
			{

				vhout3[vst[no].bn].v = marume(vhout3[vst[no].bn].v,2) + marume(vst[no].vt,2);
			}
			else
			{
				vhio3[vst[no].bn].v[15] = 0;
				for (i = 1; i < 14; i++)
				{
					// Subtracts the cut slots that syudo_add added, and never lets a slot go below
					// zero.
					vhio3[vst[no].bn].v[i] = marume(vhio3[vst[no].bn].v[i],2) - marume(vst[no].v[i],2);
					if (vhio3[vst[no].bn].v[i] < 0)
					{
						vhio3[vst[no].bn].v[i] = 0.0;
					}
					vhio3[vst[no].bn].v[15] += vhio3[vst[no].bn].v[i];
				}
				vhio3[vst[no].bn].vs = vhio3[vst[no].bn].v[15];
			}
			return 0;
		}
		#endregion [EOF]
		#region "ユーティリティ"

		///<summary>
		///2点間を指定距離分長く/短くした座標を返す
		///</summary>
		///<param name="xa">線分の始点X</param>
		///<param name="ya">線分の始点Y</param>
		///<param name="xb">線分の終点X</param>
		///<param name="yb">線分の終点Y</param>
		///<param name="rl">長さ</param>
		///<param name="xk">交点X</param>
		///<param name="yk">交点Y</param>
		///<remarks>延長方向に指定距離を返す</remarks>
		///<returns>
		///0:交点有り
		///-1:交点無し
		///</returns>
		private int jcal_hrz(double xa, double ya, double xb, double yb, double rl, out double xk, out double yk)
		{

			xk = 0;
			yk = 0;


			// Returns a point on line AB at distance kr + rl from A, so a positive rl extends past
			// B and a negative rl shortens the line. Example: A(0,0), B(3,4), rl = 5 gives px = 2
			// and the point (6,8). Returns -1 with (0,0) when A and B coincide.
			double kr=Math.Sqrt((xa-xb)*(xa-xb)+(ya-yb)*(ya-yb));
			if(Math.Abs(kr)<1E-10)	return -1;
			double px=(kr+rl)/kr;

			xk = xa * (1.0 - px) + px * xb;
			yk = ya * (1.0 - px) + px * yb;


			return 0;
		}

		///<summary>
		///垂線と直角方向に指定距離を返します（右回り方向）
		///</summary>
		///<param name="xa">線分の始点X</param>
		///<param name="ya">線分の始点Y</param>
		///<param name="xb">線分の終点X</param>
		///<param name="yb">線分の終点Y</param>
		///<param name="rl">長さ</param>
		///<param name="xk">交点X</param>
		///<param name="yk">交点Y</param>
		///<remarks></remarks>
		///<returns>
		///0:交点有り
		///-1:交点無し
		///</returns>
		private int jcal_vrt(double xa, double ya, double xb, double yb, double rl, out double xk, out double yk)
		{

			xk = 0;
			yk = 0;

			double kr=Math.Sqrt((xa-xb)*(xa-xb)+(ya-yb)*(ya-yb));
			if(Math.Abs(kr)<1E-10)	return -1;

			double px=rl/kr;

			// Equivalent to B + (rl/kr)·(ya−yb, xb−xa), which is the direction A→B turned a
			// quarter turn in Atan2's positive sense. Example: A(0,0), B(1,0), rl = 2 gives (1,2).
			xk = xb * (1.0 - px) + px * ((xb-yb)+ya);
			yk = yb * (1.0 - px) + px * ((yb-xa)+xb);

			return 0;
		}
		///<summary>
		/// 指定幅で平行線を求める
		///</summary>
		///<param name="xa">線分の始点X</param>
		///<param name="ya">線分の始点Y</param>
		///<param name="xb">線分の終点X</param>
		///<param name="yb">線分の終点Y</param>
		///<param name="xc">線分の終点X</param>
		///<param name="yc">線分の終点Y</param>
		///<param name="rr">幅</param>
		///<param name="kx">交点X</param>
		///<param name="ky">交点Y</param>
		///<remarks></remarks>
		///<returns>
		///平行
		///return(0):交点有り
		///
		///交点
		///return(-1):交点無し
		///</returns>
		private int jcal_para(double xa,double ya,double xb ,double yb,double xc ,double yc, double rr,  out double kx,  out double ky)
		{
			double[] xt = new double[4];
			double[] yt = new double[4];
			double w1a, w1b, w2a, w2b;
			double w3a, w3b, w4a, w4b, w5a, w5b, w6a, w6b, w7a, w7b, w8a, w8b;
			double xn, yn;
			int xx;

			for (int n = 0; n < 4; n++)
			{
				xt[n] = 0.0F;
				yt[n] = 0.0F;
			}
			kx = 0.0F;
			ky = 0.0F;
			// w1–w2 is segment AB shifted by rr along its normal, and w3–w4 is AB shifted by −rr.
			// Likewise w5–w6 and w7–w8 are BC shifted by +rr and −rr.
			if (jcal_vrt(xb, yb, xa, ya, -rr, out w1a, out w1b) < 0) return -1;
			if (jcal_vrt(xa, ya, xb, yb, rr, out w2a, out w2b) < 0) return -1;

			//線分1の左線
			if (jcal_vrt(xb, yb, xa, ya, rr, out w3a, out w3b) < 0) return -1;
			//線分1の右線
			if (jcal_vrt(xa, ya, xb, yb, -rr, out w4a, out w4b) < 0) return -1;

			if (jcal_vrt(xc, yc, xb, yb, -rr, out w5a, out w5b) < 0) return -1;
			if (jcal_vrt(xb, yb, xc, yc, rr, out w6a, out w6b) < 0) return -1;
			if (jcal_vrt(xc, yc, xb, yb, rr, out w7a, out w7b) < 0) return -1;
			if (jcal_vrt(xb, yb, xc, yc, -rr, out w8a, out w8b) < 0) return -1;

			xx = 0;
			// The four shifted pairs are tried in the order (+AB,+BC), (+AB,−BC), (−AB,+BC),
			// (−AB,−BC). Only results where jcal_ktn returns 0 are kept, and the first one kept is
			// returned.
			if (jcal_ktn(w1a, w1b, w2a, w2b, w5a, w5b, w6a, w6b, out xn, out yn) == 0)
			{
				xt[xx] = xn;
				yt[xx] = yn;
				xx++;
			}
			if (jcal_ktn(w1a, w1b, w2a, w2b, w7a, w7b, w8a, w8b, out xn, out yn) == 0)
			{
				xt[xx] = xn;
				yt[xx] = yn;
				xx++;
			}
			if (jcal_ktn(w3a, w3b, w4a, w4b, w5a, w5b, w6a, w6b, out xn, out yn) == 0)
			{
				xt[xx] = xn;
				yt[xx] = yn;
				xx++;
			}
			if (jcal_ktn(w3a, w3b, w4a, w4b, w7a, w7b, w8a, w8b, out xn, out yn) == 0)
			{
				xt[xx] = xn;
				yt[xx] = yn;
				xx++;
			}
			//平行が交点無し
			if (xx == 0)
			{
				return -1;
			}

			//最初に見つかった交点を取る
			kx = xt[0];
			ky = yt[0];

			return 0;
		}

		///<summary>
		///直線から点までの符号付き垂直距離
		///</summary>
		///<param name="xa">線分1の始点X</param>
		///<param name="ya">線分1の始点Y</param>
		///<param name="xb">線分1の終点X</param>
		///<param name="yb">線分1の終点Y</param>
		///<param name="xc">点X</param>
		///<param name="yc">点Y</param>
		///<remarks></remarks>
		///<returns>直線からの垂直距離</returns>
		private double jcal_vec3(double xa, double ya, double xb, double yb, double xc, double yc)
		{
			// When A and B coincide, returns the plain distance from A to C, which has no sign.
			// Otherwise it divides jcal_vec2's value by the length of AB.
			double pa=Math.Sqrt((xb-xa)*(xb-xa)+(yb-ya)*(yb-ya));
			if(pa<1E-10)	return Math.Sqrt((xc-xa)*(xc-xa)+(yc-ya)*(yc-ya));

			return jcal_vec2(xa, ya, xb, yb, xa, ya, xc, yc)/pa;
		}
		///<summary>
		///線分から点までの最短距離
		///</summary>
		///<param name="xa">線分の始点X</param>
		///<param name="ya">線分の始点Y</param>
		///<param name="xb">線分の終点X</param>
		///<param name="yb">線分の終点Y</param>
		///<param name="xc">点X</param>
		///<param name="yc">点Y</param>
		///<remarks></remarks>
		///<returns>線分から点までの距離</returns>
		private double jcal_vec4(double xa, double ya, double xb, double yb, double xc, double yc)
		{
			//始点と終点が同じとき
			if (Math.Sqrt((xb - xa) * (xb - xa) + (yb - ya) * (yb - ya)) < 1E-10)
			{
				return Math.Sqrt((xc - xa) * (xc - xa) + (yc - ya) * (yc - ya));
			}

			double w1, w2, w3, w4;

			//垂線交点が線分上にあるとき
			if (jcal_asi(xa, ya, xb, yb, xc, yc, out w3, out w4) == 0)
			{
				// When jcal_asi returns 0, (w3,w4) is taken as the foot point. Otherwise the
				// distance falls back to the nearer endpoint.
				return Math.Sqrt((xc - w3) * (xc - w3) + (yc - w4) * (yc - w4));
			}

			//交点が無いとき
			w1 = Math.Sqrt((xc - xa) * (xc - xa) + (yc - ya) * (yc - ya));
			w2 = Math.Sqrt((xc - xb) * (xc - xb) + (yc - yb) * (yc - yb));
			if (w1 < w2)
			{
				return w1;
			}
			else
			{
				return w2;
			}

		}
		///<summary>
		///指定座標を囲む図形の座標点を求める
		///</summary>
		///<param name="gmx">指定座標X</param>
		///<param name="gmy">指定座標Y</param>
		///<returns>
		///0>の数:個数
		///0:データなし
		///-1:エラー
		///</returns>
		private int get_blk(double gmx,double gmy)
		{
			// Starts from the nearest live line, then orders its two ends by their angles seen
			// from the query point. After the swap, angle(k1) − angle(k2) taken mod 2π lies in [0,
			// π], which fixes the direction of travel.
			gai.Clear();

			double wx1,wy1,wk1,wk2,wk3;
			int sn=selk_sen(gmx,gmy,9999.9);
			if(sn<0)	return -1;

			int k1,k2;

			k1=vkkl[sn].ls;
			k2=vkkl[sn].le;

			wy1=marume(vkkt[k1].py,4) - gmy ;
			wx1=marume(vkkt[k1].px,4) - gmx;
			if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk1=0;
			else 	wk1=Math.Atan2(wy1, wx1);
			wy1=marume(vkkt[k2].py,4) - gmy;
			wx1=marume(vkkt[k2].px,4) - gmx;
			if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk2=0;
			else 	wk2=Math.Atan2(wy1, wx1);

			// Example: angle to k1 = 0.1 and angle to k2 = 1.0 give 2π − 0.9 ≈ 5.38 > π, so the
			// ends are swapped.
			wk3=wk1-wk2;
			if(wk3<0)	wk3+=2.0*PAI;
			if( wk3 > PAI)
			{
				int ww=k1;
				k1=k2;
				k2=ww;
			}
			gai.Add(new ptdata(k1, marume(vkkt[k1].px,4),marume(vkkt[k1].py,4)));
			gai.Add(new ptdata(k2, marume(vkkt[k2].px,4),marume(vkkt[k2].py,4)));

			// Each step looks for another live line that touches k2 and keeps a running outline in
			// gai. The loop ends when it comes back to the first point, which is stored at both
			// ends of gai, and that end point is counted in the returned total.
			for (; ; ) {
				wk3=999.9;
				int s1=-1;
				int m1=0;

				for(int n=0;n<vkkl.Count;n++){
					//削除済み線分は探索しない
					if(vkkl[n].ln<=0)	continue;
					if(vkkl[n].ln>vkkl.Count)	continue;
					if(vkkl[n].ls == vkkl[n].le) continue;
					if(n==sn)	continue;		//同じ線分は対象としない
					int m2=0;

					//同じ点を固定点に持つ線分を探す
					
					if(vkkl[n].ls == k2 ){
						m2=vkkl[n].le;
					}
					else if(vkkl[n].le == k2){
						m2=vkkl[n].ls;
					}
					else{
						continue;
					}

					wy1=marume(vkkt[k1].py,4) - marume(vkkt[k2].py,4);
					wx1=marume(vkkt[k1].px,4) - marume(vkkt[k2].px,4);
					if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk1=0;
					else 	wk1=Math.Atan2(wy1, wx1);
					wy1=marume(vkkt[m2].py,4) - marume(vkkt[k2].py,4);
					wx1=marume(vkkt[m2].px,4) - marume(vkkt[k2].px,4);
					if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk2=0;
					else 	wk2=Math.Atan2(wy1, wx1);

					// Angle from the direction back to k1 round to the candidate end, in [0, 2π).
					// The smallest angle wins, and with >= a later tie replaces an earlier one.
					// Example: back direction π, candidates at 0 and π/2 give π and 3π/2, so the
					// candidate at 0 is chosen.
					wk1=wk2-wk1;
					if(wk1 < 0) 	wk1+=2.0*PAI;
					if(wk3 >= wk1){
						wk3=wk1;
						s1=m2;
						m1=n;
					}

				}

				//次の座標が見つからないとき（正常にループしていたらこの状態は存在しない）
				if(s1<0)	return -1;

				gai.Add(new ptdata(s1, marume(vkkt[s1].px,4),marume(vkkt[s1].py,4)));
				// Returns -1 if no touching line is found at any step.
				if(s1==gai[0].pn)	break;

				k1=k2;
				k2=s1;
				sn=m1;
			}

			return gai.Count;

		}

		///<summary>
		///指定座標を囲む図形の座標点を求める
		///</summary>
		///<param name="gmx">指定座標X</param>
		///<param name="gmy">指定座標Y</param>
		///<returns>
		///0>の数:個数
		///0:データなし
		///-1:エラー
		///</returns>
		private int get_kek(double gmx,double gmy)
		{
			// Same outline walk as get_blk, run over vpkl and vpkt with selp_sen.
			gai.Clear();

			double wx1,wy1,wk1,wk2,wk3;
			int sn=selp_sen(gmx,gmy,9999.9);
			if(sn<0)	return -1;

			int k1,k2;

			k1=vpkl[sn].ls;
			k2=vpkl[sn].le;

			wy1=marume(vpkt[k1].py,4) - gmy ;
			wx1=marume(vpkt[k1].px,4) - gmx;
			if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk1=0;
			else 	wk1=Math.Atan2(wy1, wx1);
			wy1=marume(vpkt[k2].py,4) - gmy;
			wx1=marume(vpkt[k2].px,4) - gmx;
			if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk2=0;
			else 	wk2=Math.Atan2(wy1, wx1);

			wk3=wk1-wk2;
			if(wk3<0)	wk3+=2.0*PAI;
			if( wk3 > PAI)
			{
				int ww=k1;
				k1=k2;
				k2=ww;
			}
			gai.Add(new ptdata(k1, marume(vpkt[k1].px,4),marume(vpkt[k1].py,4)));
			gai.Add(new ptdata(k2, marume(vpkt[k2].px,4),marume(vpkt[k2].py,4)));

			for (; ; ) {
				wk3=999.9;
				int s1=-1;
				int m1=0;

				for(int n=0;n<vpkl.Count;n++){
					//削除済み線分は探索しない
					if(vpkl[n].ln<=0)	continue;
					if(vpkl[n].ln>vpkl.Count)	continue;
					if(vpkl[n].ls == vpkl[n].le) continue;
					if(n==sn)	continue;		//同じ線分は対象としない
					int m2=0;

					//同じ点を固定点に持つ線分を探す
					
					if(vpkl[n].ls == k2 ){
						m2=vpkl[n].le;
					}
					else if(vpkl[n].le == k2){
						m2=vpkl[n].ls;
					}
					else{
						continue;
					}

					wy1=marume(vpkt[k1].py,4) - marume(vpkt[k2].py,4);
					wx1=marume(vpkt[k1].px,4) - marume(vpkt[k2].px,4);
					if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk1=0;
					else 	wk1=Math.Atan2(wy1, wx1);
					wy1=marume(vpkt[m2].py,4) - marume(vpkt[k2].py,4);
					wx1=marume(vpkt[m2].px,4) - marume(vpkt[k2].px,4);
					if(Math.Abs(wy1)<1E-06 && Math.Abs(wx1) < 1E-06) 	wk2=0;
					else 	wk2=Math.Atan2(wy1, wx1);

					wk1=wk2-wk1;
					if(wk1 < 0) 	wk1+=2.0*PAI;
					if(wk3 >= wk1){
						wk3=wk1;
						s1=m2;
						m1=n;
					}

				}

				//次の座標が見つからないとき（正常にループしていたらこの状態は存在しない）
				if(s1<0)	return -1;

				gai.Add(new ptdata(s1, marume(vpkt[s1].px,4),marume(vpkt[s1].py,4)));
				if(s1==gai[0].pn)	break;


				k1=k2;
				k2=s1;
				sn=m1;
			}

			return gai.Count;

		}
		///<summary>
		///対象座標に一番近い線分のID
		///</summary>
		///<param name="kx">対象座標X</param>
		///<param name="ky">対象座標Y</param>
		///<param name="gs">探索範囲</param>
		///<remarks></remarks>
		///<returns>対象線分のID</returns>
		private int selk_sen(double kx, double ky, double gs)
		{
			// Works in coordinates relative to the query point. ww is the best distance so far and
			// starts at gs, and w1 is its square. Returns -1 when no line is closer than gs.
			int r=-1;
			double wx1,wy1,wx2,wy2;
			double ww=gs;
			double w1=ww*ww;


			for (int n = 0; n < vkkl.Count; n++)
			{
				if(vkkl[n].ln<=0)	continue;
				//点とおなじとき無視する
				if(vkkl[n].ls == vkkl[n].le)	continue;
				wx1=marume(vkkt[vkkl[n].ls].px,4) - kx;
				wy1=marume(vkkt[vkkl[n].ls].py,4) - ky;
				wx2=marume(vkkt[vkkl[n].le].px,4) - kx;
				wy2=marume(vkkt[vkkl[n].le].py,4) - ky;

				// Cheap rejection: skips a line when both ends lie beyond ww on the same side in x
				// or in y. This box shrinks as closer lines are found.
				if(wx1>ww && wx2 > ww)	continue;
				if(wx1<-ww && wx2 < -ww)	continue;
				if(wy1>ww && wy2 > ww)	continue;
				if(wy1<-ww && wy2 < -ww)	continue;
				double px=0.0;
				double py=0.0;
				double wl;
				//対象座標から線分への垂線交点
				if (jcal_asi(wx1, wy1,  wx2, wy2, 0.0, 0.0, out px, out py) == 0)
				{
					// Only lines for which jcal_asi returns 0 are compared. A strict < keeps the
					// first of equally near lines.
					wl=px*px+py*py;
					if(wl<w1)
					{
						r= n;
						ww=Math.Sqrt(wl);
						w1=wl;
					}
				}
			}
			return r;

		}

		///<summary>
		///対象座標に一番近い線分のID
		///</summary>
		///<param name="kx">対象座標X</param>
		///<param name="ky">対象座標Y</param>
		///<param name="gs">探索範囲</param>
		///<remarks></remarks>
		///<returns>対象線分のID</returns>
		private int selp_sen(double kx, double ky, double gs)
		{
			// Same nearest-line search as selk_sen, run over vpkl and vpkt.
			int r=-1;
			double wx1,wy1,wx2,wy2;
			double ww=gs;
			double w1=ww*ww;


			for (int n = 0; n < vpkl.Count; n++)
			{
				if(vpkl[n].ln<=0)	continue;
				//点とおなじとき無視する
				if(vpkl[n].ls == vpkl[n].le)	continue;
				wx1=marume(vpkt[vpkl[n].ls].px,4) - kx;
				wy1=marume(vpkt[vpkl[n].ls].py,4) - ky;
				wx2=marume(vpkt[vpkl[n].le].px,4) - kx;
				wy2=marume(vpkt[vpkl[n].le].py,4) - ky;

				if(wx1>ww && wx2 > ww)	continue;
				if(wx1<-ww && wx2 < -ww)	continue;
				if(wy1>ww && wy2 > ww)	continue;
				if(wy1<-ww && wy2 < -ww)	continue;
				double px=0.0;
				double py=0.0;
				double wl;
				//対象座標から線分への垂線交点
				if (jcal_asi(wx1, wy1,  wx2, wy2, 0.0, 0.0, out px, out py) == 0)
				{
					wl=px*px+py*py;
					if(wl<w1)
					{
						r= n;
						ww=Math.Sqrt(wl);
						w1=wl;
					}
				}
			}
			return r;

		}
		#endregion [EOF]

	}
}
