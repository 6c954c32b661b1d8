/*
 * Computes automatic earth-moving records for each distinct intersection-angle group. blk_list
 * gathers cut sources into cv and fill destinations into bv, and balances their totals with a
 * virtual block. dist_set fills the cvcnt×bvcnt distance matrix r with direct lines or with
 * waypoint detours built from kyori and keiro, which uktcal must have produced beforehand. After
 * dist_hosei, vol_set and work_min1 or work_min2, at_cal turns each nonzero cell of v into an
 * atdata record, splitting its volume across soil layers and drawing down working copies of the
 * block lists. sgt_crs decides whether a straight segment is blocked, and blocked legs get the
 * 9999999 sentinel distance. Every step shares form fields and stops, returning 1, once
 * atcal_switch becomes 0.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;


namespace VOL4_Win
{
public partial class MainForm : Form
{

# region [ AUTOCAL ]

	//-----------------------------------------------------------------------------
	// 自動運土計算
	//	return	>=0	自動運土データ件数
	//			<0	エラー
	//-----------------------------------------------------------------------------
	int at_cal( BackgroundWorker bgWorker ) {
		// at is one record reused for every cell. Its layer slots, work slots, route list and
		// coordinates are all rewritten before each put_at call.
		atdata at = new atdata( );

		// Returns -1 without touching any list unless vdc.atsw is 1 and atcal_switch is nonzero.
		if ( vdc.atsw != 1 ) return -1;
		if ( atcal_switch == 0 ) return -1;

		atcal_msg = "自動運土の計算を開始します　　　";
		bgWorker.ReportProgress ( rndm.Next(100) );

		// Result lists are emptied first, so the count returned at the end starts from zero for
		// this run.
		vat.Clear( );
		avld.Clear( );

		// Working copies keep the same order as vbv3, vhout3 and vhio3, so the pn indexes blk_list
		// stores in cv and bv also address vbvbk, vhoutbk and vhiobk. The registration loop
		// subtracts allocated volumes from these copies.
		vbvbk.Clear( );
		vhoutbk.Clear( );
		vhiobk.Clear( );

		for ( int i=0 ; i<vbv3.Count ; i++ ) {
			vbvbk.Add( new bvdata( vbv3[i] ) );
		}
		for ( int i=0 ; i<vhout3.Count ; i++ ) {
			vhoutbk.Add( new hout( vhout3[i] ) );
		}
		for ( int i=0 ; i<vhio3.Count ; i++ ) {
			vhiobk.Add( new hio( vhio3[i] ) );
		}
		// atcal_switch 0 means the run was stopped; here and at every later stop the method
		// returns 1.
		if ( atcal_switch == 0 ) return 1;

		int kk1, kk2;
		// With vkkg empty the loop runs once with kk=-1 and kn=0. With three entries it runs for
		// kk=0, 1 and 2.
		if ( vkkg.Count == 0) {
			kk1 = -1;
			kk2 = 0;					//交角がない場合は工種０のみを計算する
		}
		else {
			kk1 = 0;
			kk2 = vkkg.Count;			//交角がある場合は交角ごとに計算する
		}

		double z, za, zb, wa;

		//------------------------------------------------
		// １．迂回点間の自動運土計算										kk:交角番号
		//------------------------------------------------
		for ( int kk=kk1 ; kk<kk2 ; kk++) {
			int kn;
			if ( kk >= 0 ) {
				// Entries whose pn is not positive are skipped, and a pn already met at a lower
				// index is computed only once. For example, pn values 4, 4, 7 give one pass for 4
				// and one for 7.
				if ( vkkg[kk].pn <= 0 ) continue;
				kn = vkkg[kk].pn;
				int i;
				for ( i=0 ; i<kk ; i++) {
					if ( kn == vkkg[i].pn ) break;		//同じ交角の次以降の交角はスキップ
				}
				if ( i < kk ) continue;
			}
			else {
				kn = 0;
			}

			//------------------------------------------------
			// １－１．ブロック集計
			//------------------------------------------------
			int rt = blk_list ( bgWorker, kn );
			// blk_list returns -1 when the group has no cut or no fill block, which skips the
			// group, and 1 when stopped.
			if ( rt >= 0 ) {
				if ( rt > 0 ) return 1;
				if ( atcal_switch == 0 ) return 1;

				try {			//横に長いデータ配列を用意
					// The matrices are sized after blk_list, whose cvcnt and bvcnt already include
					// a virtual balancing block when one was added. An allocation failure clears
					// the switch so the run ends.
					r = new double[cvcnt,bvcnt];
					v = new double[cvcnt,bvcnt];
					uktc = new int[cvcnt,bvcnt];
					uktb = new int[cvcnt,bvcnt];
					rbk = new double[cvcnt,bvcnt];
				}
				catch {
					MsgBox( "ブロック数が多すぎてメモリが確保できません" );
					atcal_switch = 0;
					return 1;
				}

				//------------------------------------------------
				// 迂回運搬距離設定
				//------------------------------------------------
				if ( dist_set ( bgWorker ) != 0 ) return 1;

				//------------------------------------------------
				// クリアして距離補正
				//------------------------------------------------
				for ( int i=0 ; i<cvcnt ; i++ ) {
					// rbk keeps dist_set's distances while dist_hosei may change r for the
					// allocation step. Restoring them afterwards means registered lt values are
					// the unadjusted route lengths.
					for ( int j=0 ; j<bvcnt ; j++ ) {
						rbk[i,j] = r[i,j];
					}
				}

				dist_hosei ( bgWorker );

				if ( atcal_switch == 0 ) return 1;

				//------------------------------------------------
				// 土量チェック
				//------------------------------------------------

				if ( vol_set ( bgWorker ) != 0 ) return 1;

				if ( atcal_switch == 0 ) return 1;

				//------------------------------------------------
				// 仮配分
				//------------------------------------------------
				if ( atcal_switch == 2 ) {
					// atcal_switch doubles as a mode: 2 selects work_min1 and 1 selects work_min2.
					if ( work_min1 ( bgWorker ) != 0 ) return 1;
				}
				if ( atcal_switch == 1 ) {
					if ( work_min2 ( bgWorker ) != 0 ) return 1;
				}

				if ( atcal_switch == 0 ) return 1;

				//------------------------------
				// ワークの距離を戻す
				//------------------------------
				for ( int i=0 ; i<cvcnt ; i++ ) {
					for ( int j=0 ; j<bvcnt ; j++ ) {
						r[i,j] = rbk[i,j];
					}
				}

				if ( atcal_switch == 0 ) return 1;

				//------------------------------------------------
				// 自動運土登録
				//------------------------------------------------
				atcal_msg = "自動運土データを登録しています　　";
				bgWorker.ReportProgress ( rndm.Next(100) );

				// blk_list multiplied volumes by this factor before allocation, so dividing v by
				// zk returns record volumes to the plan unit. For example, kt3=1 gives zk=10 and a
				// cell of 124 becomes 12.4.
				double zk = Math.Pow ( 10, vdc.kt3 );

				int h = 0;
				int j1 = 0;

				//-----------------------------
				// 残土運搬先優先は計上３桁になる
				// 盛土運搬先優先は計上１桁になる
				//-----------------------------
				int i2 = cvcnt/100+1;
				for ( int i=0 ; i<cvcnt ; i++ ) {
					if ( atcal_switch == 0 ) return 1;
					if ( i % i2 == 0 ) {
						atcal_msg = String.Format("自動運土データを登録しています　　　{0:F0}%",i/i2);
						bgWorker.ReportProgress ( rndm.Next(100) );
					}
					for ( int j=0 ; j<bvcnt ; j++ ) {
						if ( atcal_switch == 0 ) return 1;
						// Cells at or below 0.00001 carry no allocated volume and produce no
						// record.
						if ( v[i,j] > 0.00001 ) {
							// h and j1 make each warning appear once per group pass. An r above
							// 9000000 is dist_set's no-route sentinel. Virtual blocks (kind -1)
							// are excluded because they always carry that sentinel.
							if ( h == 0 && cv[i].kind >= 0 && bv[j].kind >= 0 && r[i,j] > 9000000.0 ) {
								MsgBox( "運搬経路のない運土が見つかりました。仮に直線で結びます。" );
								h = 1;
							}
							if ( j1 == 0 && cv[i].kind >= 0 && bv[j].kind >= 0 &&  r[i,j] < 0.000001) {
								MsgBox( "運搬距離が０の運土が見つかりました。このまま計算を続けます。" );
								j1 = 1;
							}
							at.ck = cv[i].kind;
							at.cn = cv[i].pn;
							at.bk = bv[j].kind;
							at.bn = bv[j].pn;
							at.k = kn;
							at.vt = marume(v[i,j]/zk, 2);

							at.lt = marume(r[i,j], 3);
							at.wt = marume(at.vt*at.lt, 5);
							// za is the source elevation: zc for a kind 0 block, zh for a kind 3
							// point, and 0 for a virtual source.
							if ( at.ck == 0 )
								za = vbvbk[at.cn].zc;
							else if ( at.ck == 3 )
								za = marume( vhiobk[at.cn].zh, 4 );
							else
								za = 0.0F;
							// zb is the destination elevation for kinds 0, 2 and 3, and 0 for a
							// virtual destination.
							if ( at.bk == 0 )
								zb = vbvbk[at.bn].zb;
							else if ( at.bk == 2 )
								zb = marume( vhoutbk[at.bn].zh, 4 );
							else if ( at.bk == 3 )
								zb = marume( vhiobk[at.bn].zh, 4 );
							else
								zb = 0.0F;
							// wa is the slope. When vdc.ktsw is 1 it is atan2(rise, distance)
							// converted with 180/PAI; otherwise it is a percent grade, e.g. za=10,
							// zb=12, lt=200 gives 1.0. A zero length gives 0, which avoids
							// dividing by zero.
							if ( at.lt < 1E-7 )
								wa = 0;
							else {
								if ( vdc.ktsw == 1 ) {
									double wb = zb - za;
									double wc = at.lt;
									double wd;
									if ( Math.Abs(wb) < 0.000001 && Math.Abs(wc) < 0.000001 )
										wd = 0.0;
									else
										wd = Math.Atan2( wb, wc );
									wa = (wd*180.0/PAI);
								}
								else {
									wa = (zb-za)*100.0 / at.lt;
								}
							}
							at.rt = marume( wa, 6 );

							// All 20 layer slots are cleared because at still holds the previous
							// cell's values.
							for ( int k=0 ; k<20 ; k++ ) at.v[k] = 0.0F;

							//--------------------------
							// 切土設定
							//--------------------------
							if ( at.ck == 0 ) {
								// vt is spread over layers 1 to 13 in proportion to what the
								// source still holds. Each layer takes its share of the remaining
								// amount z out of the remaining total zb, so rounding carries into
								// later layers. For example, vt=30 and vc=100 with v[1]=60 and
								// v[2]=40 give v[1]=18, leaving z=12 and zb=40, so v[2]=12 and the
								// shares sum to 30.
								z = at.vt;
								zb = vbvbk[at.cn].vc;
								at.xc = vbvbk[at.cn].xc;
								at.yc = vbvbk[at.cn].yc;
								at.zc = vbvbk[at.cn].zc;
								// 層別土量の設定
								for ( int k=1 ; k<14 ; k++ ) {
									if ( zb > 0.0000001 && z > 0.0000001 ) {
										at.v[k] = marume( vbvbk[at.cn].v[k]*z/zb, 2 );	//沈下土量１−６
										z -= at.v[k];
										zb -= vbvbk[at.cn].v[k];
									}
									else {
										at.v[k] = 0.0;
									}
								}
								//-----------------------
								// 切土単位地積を求める
								//-----------------------
								at.v[15] = 0.0;
								for ( int k=1 ; k<14 ; k++ ) {
									at.v[15] += at.v[k];				//沈下土量１−６
								}
								//-----------------------
								// 切土地積を減らす
								//-----------------------
								for ( int k=1 ; k<14 ; k++ ) {
									// The allocated layers come out of the working copy, and its
									// v[15] and vc are rebuilt, so the next cell using this source
									// divides by what is left.
									vbvbk[at.cn].v[k] -= at.v[k];
								}
								//-----------------------
								// 切土単位地積を求める
								//-----------------------
								vbvbk[at.cn].v[15] = 0.0;
								for ( int k=1 ; k<14 ; k++ ) {
									vbvbk[at.cn].v[15] += vbvbk[at.cn].v[k];
								}
								vbvbk[at.cn].vc = vbvbk[at.cn].v[15];
							}
							//--------------------------
							// 切盛設定
							//--------------------------
							else if ( at.ck == 3 ) {
								// This is the same layer split for an in/out cut source, taking
								// the remaining total from vs and passing values through marume.
								z = at.vt;
								zb = marume( vhiobk[at.cn].vs, 2 );	//沈下土量１−６
								at.xc = marume( vhiobk[at.cn].xh, 4 );
								at.yc = marume( vhiobk[at.cn].yh, 4 );
								at.zc = marume( vhiobk[at.cn].zh, 4 );
								// 層別土量の設定
								for ( int k=1 ; k<14 ; k++ ) {
									if ( zb > 0.0000001 && z > 0.0000001 ) {
										at.v[k] = marume( marume( vhiobk[at.cn].v[k],2) *z/zb, 2 );
										z -= at.v[k];
										zb -= marume( vhiobk[at.cn].v[k], 2 );
									}
									else {
										at.v[k] = 0.0;
									}
								}
								//-----------------------
								// 切土単位地積を求める
								//-----------------------
								at.v[15] = 0.0;
								for ( int k=1 ; k<14 ; k++ ) {
									at.v[15] += at.v[k];				//沈下土量１−６
								}
								//-----------------------
								// 切土地積を減らす
								//-----------------------
								for ( int k=1 ; k<14 ; k++ ) {
									vhiobk[at.cn].v[k] -= at.v[k];
								}
								//-----------------------
								// 切土単位地積を求める
								//-----------------------
								vhiobk[at.cn].v[15] = 0.0;
								for ( int k=1 ; k<14 ; k++ ) {
									vhiobk[at.cn].v[15] += vhiobk[at.cn].v[k];
								}
								vhiobk[at.cn].vs = vhiobk[at.cn].v[15];
							}
							else {
								// A virtual source has no location or layers, so its whole volume
								// goes into layer 1 and the total slot 15.
								at.xc = 0.0;
								at.yc = 0.0;
								at.zc = 0.0;
								for ( int k=0 ; k<16 ; k++ ) at.v[k] = 0.0F;
								at.v[1] = marume( at.vt, 2 );
								at.v[15] = marume( at.vt, 2 );
							}

							//--------------------------
							// 盛土設定
							//--------------------------
							if ( at.bk == 0 ) {
								// The fill side mirrors the cut split over layers 16 to 18, with
								// the total in v[19], drawn from the destination's remaining vb.
								z = at.vt;
								zb = vbvbk[at.bn].vb;
								at.xb = vbvbk[at.bn].xb;
								at.yb = vbvbk[at.bn].yb;
								at.zb = vbvbk[at.bn].zb;
								// 層別土量の設定
								for ( int k=16 ; k<19 ; k++ ) {
									if ( zb > 0.0000001 && z > 0.0000001 ) {
										at.v[k] = marume( vbvbk[at.bn].v[k]*z/zb, 2 );	//沈下土量１−６
										z -= at.v[k];
										zb -= vbvbk[at.bn].v[k];
									}
									else {
										at.v[k] = 0.0;
									}
								}
								//-----------------------
								// 盛土単位地積を求める
								//-----------------------
								at.v[19] = 0.0;
								for ( int k=16 ; k<19 ; k++ ) {
									at.v[19] += at.v[k];				//沈下土量１−６
								}
								//-----------------------
								// 盛土地積を減らす
								//-----------------------
								for ( int k=16 ; k<19 ; k++ ) {
									vbvbk[at.bn].v[k] -= at.v[k];
								}
								//-----------------------
								// 盛土単位地積を求める
								//-----------------------
								vbvbk[at.bn].v[19] = 0.0;
								for ( int k=16 ; k<19 ; k++ ) {
									vbvbk[at.bn].v[19] += vbvbk[at.bn].v[k];
								}
								vbvbk[at.bn].vb = vbvbk[at.bn].v[19];
							}
							else if ( at.bk == 2 ) {
								// An outflow destination holds a single volume, so all of vt goes
								// to layer 18 and total 19 and is subtracted from the copy's v.
								at.xb = marume( vhoutbk[at.bn].xh, 4 );
								at.yb = marume( vhoutbk[at.bn].yh, 4 );
								at.zb = marume( vhoutbk[at.bn].zh, 4 );
								for ( int k=16 ; k<20 ; k++ ) at.v[k] = 0.0;
								at.v[18] = marume( at.vt, 2 );		//沈下土量１−６
								at.v[19] = marume( at.vt, 2 );
								vhoutbk[at.bn].v -= at.v[18];
							}
							else if ( at.bk == 3 ) {
								z = at.vt;
								// An in/out destination uses its v[19] as the remaining total, and
								// that v[19] is recomputed after the layers are drawn down.
								zb = marume( vhiobk[at.bn].v[19], 2 );
								at.xb = marume( vhiobk[at.bn].xh, 4 );
								at.yb = marume( vhiobk[at.bn].yh, 4 );
								at.zb = marume( vhiobk[at.bn].zh, 4 );
								// 層別土量の設定
								for ( int k=16 ; k<19 ; k++ ) {
									if ( zb > 0.0000001 && z > 0.0000001 ) {
										at.v[k] = marume( marume( vhiobk[at.bn].v[k],2) *z/zb, 2 );
										z -= at.v[k];
										zb -= marume( vhiobk[at.bn].v[k], 2 );
									}
									else {
										at.v[k] = 0.0;
									}
								}
								at.v[19] = 0.0;
								for ( int k=16 ; k<19 ; k++ ) {
									at.v[19] += at.v[k];
								}
								for ( int k=16 ; k<19 ; k++ ) {
									vhiobk[at.bn].v[k] -= at.v[k];
								}
								vhiobk[at.bn].v[19] = 0.0;
								for ( int k=16 ; k<19 ; k++ ) {
									vhiobk[at.bn].v[19] += vhiobk[at.bn].v[k];
								}
							}
							else {
								// A virtual destination gets its whole volume in layer 18 and
								// total 19, with no location.
								at.xb = 0.0;
								at.yb = 0.0;
								at.zb = 0.0;
								for ( int k=16 ; k<20 ; k++ ) at.v[k] = 0.0F;
								at.v[18] = marume( at.vt, 2 );		//沈下土量１−６
								at.v[19] = marume( at.vt, 2 );
							}

							//------------------------------------
							// 以下は自動運土登録作業終盤
							//------------------------------------

							if ( uktc[i,j] < 0 || uktb[i,j] < 0 ) {
								at.ku.Clear( );
							}
							else {
								at.ku.Clear( );
								int ukc = uktc[i,j];
								int ukb = uktb[i,j];
								if ( ukc == ukb ) {
									at.ku.Add( ukc );
								}
								else {
									at.ku.Add( ukc );
									for ( int k=0 ; k<keiro[ukc,ukb].Count ; k++ ) {
										at.ku.Add( keiro[ukc,ukb][k] );
									}
									at.ku.Add( ukb );
								}
							}

							// w holds volume times distance per slot. w[15] and w[19] are then
							// rebuilt as sums of their layers, so each total equals its rounded
							// parts.
							for ( int k=0 ; k<20 ; k++ )	at.w[k] = marume(at.v[k]*at.lt, 5);
							at.w[15] = 0.0;		//沈下土量１−６
							for ( int k=1 ; k<14 ; k++ )	at.w[15] += at.w[k];		//沈下土量１−６
							at.w[19] = 0.0;		//沈下土量１−６
							for ( int k=16 ; k<19 ; k++ )	at.w[19] += at.w[k];		//沈下土量１−６

							put_at( -1, at );
						}
					}
				}
			}
		}

		// Record count after every group pass.
		return vat.Count;
	}

	//-----------------------------------------------
	//	距離計算
	//-----------------------------------------------
	int uktcal( BackgroundWorker bgWorker ) {
		// Builds all-pairs shortest distances kyori and routes keiro among the waypoints in vukt.
		// keiro[i,j] holds only the intermediate waypoint indexes, not i or j. dist_set and at_cal
		// read both, so this must run first. Returns 1 when stopped, 0 otherwise.
		atcal_msg = String.Format("迂回点間距離の計算中です [loop:{0,3}回]",0);
		bgWorker.ReportProgress ( rndm.Next(100) );

		keiro = new List<int>[vukt.Count, vukt.Count];
		kyori = new double[vukt.Count, vukt.Count];

		keiyu = new List<int> { };
		keiyu.Clear( );
		keiCnt = 0;
		int flag, rcnt;
		// Every pair starts at distance 0 with an empty route. The diagonal stays 0, which
		// dist_set relies on when the entry and exit waypoints coincide.
		for ( int i=0 ; i<vukt.Count ; i++ ) {
			for ( int j=0 ; j<vukt.Count ; j++ ) {
				keiro[i,j] = new List<int> { };
				keiro[i,j].Clear( );
				kyori[i,j] = 0.0;
			}
		}
		if ( atcal_switch == 0 ) return 1;

		//-----------------------
		//	迂回点間の直線距離
		//-----------------------
		if ( atcal_switch == 0 ) return 1;
		// Only i<j is computed and then mirrored. A pair whose straight segment crosses a line
		// gets the 9999999 sentinel, and pairs involving a waypoint with pn < 0 stay at 0.
		for ( int i=0 ; i<vukt.Count-1 ; i++ ) {
			if ( vukt[i].pn < 0 ) continue;
			double xa = vukt[i].px;
			double ya = vukt[i].py;
			for ( int j=i+1 ; j<vukt.Count ; j++ ) {
				if ( vukt[j].pn < 0 ) continue;
				if ( i == j ) kyori[i,j] = 0.0;
				double xb = vukt[j].px;
				double yb = vukt[j].py;
				if ( sgt_crs( xa, ya, xb, yb ) == 0 )
					kyori[i,j] = Math.Sqrt( (xa-xb)*(xa-xb) + (ya-yb)*(ya-yb) );
				else
					kyori[i,j] = 9999999.0;
				kyori[j,i] = kyori[i,j];
			}
		}

		//-----------------------------
		// 迂回点間の最小距離を求める
		//-----------------------------
		if ( atcal_switch == 0 ) return 1;
		flag = 1;
		rcnt = 0;
		// Repeated relaxation through every intermediate waypoint k until a full pass changes
		// nothing, so each pass can only shorten a distance. Waypoints with pn < 0 are skipped
		// here, as in the straight-line pass above. The 0.01 margin keeps
		// float noise from looping forever.
		while ( flag > 0 ) {
			if ( bgWorker.CancellationPending == true ) {
				return 1;
			}
			rcnt++;
			atcal_msg = String.Format("迂回点間距離の計算中です [loop:{0,3}回]",rcnt);
			bgWorker.ReportProgress ( rndm.Next(100) );

			if ( atcal_switch == 0 ) return 1;
			flag = 0;
			// Only the upper triangle is relaxed, so during this loop keiro holds routes only for
			// i<j and lower entries are still empty.
			for ( int i=0 ; i<vukt.Count-1 ; i++ ) {
				if ( atcal_switch == 0 ) return 1;
				if ( vukt[i].pn < 0 ) continue;
				for ( int j=i+1 ; j<vukt.Count ; j++ ) {
					if ( atcal_switch == 0 ) return 1;
					if ( vukt[j].pn < 0 ) continue;
					for ( int k=0 ; k<vukt.Count ; k++ ) {
						if ( atcal_switch == 0 ) return 1;
						if ( i == k || j == k ) continue;
						if ( vukt[k].pn < 0 ) continue;
						if ( kyori[i,j] - 0.01 > kyori[i,k] + kyori[k,j] ) {
							flag++;
							kyori[i,j] = kyori[i,k] + kyori[k,j];
							// The clamp keeps any sum that contains a sentinel leg at exactly
							// 9999999.
							if ( kyori[i,j] > 9000000.0 ) {
								kyori[i,j] = 9999999.0;
							}
							kyori[j,i] = kyori[i,j];
							// The new route is route(i,k), then k, then route(k,j), with a leg
							// stored the other way read backwards. For example, i=0, j=5, k=7
							// takes keiro[0,7] forward, then 7, then keiro[5,7] reversed. keiyu is
							// a scratch buffer and keiCnt its length.
							keiyu.Clear( );
							keiCnt = 0;
							if ( i < k ) {
								for ( int l=0 ; l<keiro[i,k].Count ; l++ ) {
									keiyu.Add( keiro[i,k][l] );
									keiCnt++;
								}
							}
							else {
								for ( int l=keiro[k,i].Count-1 ; l>=0 ; l-- ) {
									keiyu.Add( keiro[k,i][l] );
									keiCnt++;
								}
							}
							keiyu.Add( k );
							keiCnt++;
							if ( k < j ) {
								for ( int l=0 ; l<keiro[k,j].Count ; l++ ) {
									keiyu.Add( keiro[k,j][l] );
									keiCnt++;
								}
							}
							else {
								for ( int l=keiro[j,k].Count-1 ; l>=0 ; l-- ) {
									keiyu.Add( keiro[j,k][l] );
									keiCnt++;
								}
							}
							keiro[i,j].Clear( );
							for ( int l=0 ; l<keiCnt ; l++ ) {
								keiro[i,j].Add( keiyu[l] );
							}
						}
					}
				}
			}
		}

		//-----------------------------
		//	距離を保管
		//-----------------------------
		for ( int i=0 ; i<vukt.Count-1 ; i++ ) {
			// After convergence each lower-triangle route is set to the reverse of its upper
			// partner, so keiro[a,b] reads from a towards b for either order of a and b.
			if ( atcal_switch == 0 ) return 1;
			for ( int j=i+1 ; j<vukt.Count ; j++ ) {
				for ( int k=0 ; k<vukt.Count ; k++ ) {
					keiro[j,i].Clear( );
					for ( int l=keiro[i,j].Count-1 ; l>=0 ; l-- ) {
						keiro[j,i].Add( keiro[i,j][l] );
					}
				}
			}
		}

		return 0;
	}

	//-----------------------------------------------
	//	線形交点判定計算（交差なし：0, 交差あり：1）
	//-----------------------------------------------
	int sgt_crs ( double xa, double ya, double xb, double yb ) {
		// Tests segment A–B against each usable line in vsgl: one with positive ln, both endpoint
		// indexes set, and both vsgt endpoints with pn > 0. jcal_ktn returning 0 counts as a
		// crossing and returns 1 at the first hit. With no usable line, including an empty vsgl,
		// the result is 0.
		for ( int i=0 ; i<vsgl.Count ; i++ ) {
			if ( vsgl[i].ln > 0 && vsgl[i].ls >= 0 && vsgl[i].le >= 0 && vsgt[vsgl[i].ls].pn > 0 && vsgt[vsgl[i].le].pn > 0 ) {
				double xc = marume(vsgt[vsgl[i].ls].px, 4);
				double yc = marume(vsgt[vsgl[i].ls].py, 4);
				double xd = marume(vsgt[vsgl[i].le].px, 4);
				double yd = marume(vsgt[vsgl[i].le].py, 4);
				double xcr, ycr;

				if ( jcal_ktn( xa, ya, xb, yb, xc, yc, xd, yd, out xcr, out ycr ) == 0 ) {
					return 1;
				}
			}
		}
		return 0;
	}

	//-----------------------------------------------
	//	運土用ブロック集計
	//-----------------------------------------------
	int blk_list ( BackgroundWorker bgWorker, int k ) {
		// For group k, fills cv with cut sources and bv with fill destinations, storing each
		// source-list index in pn. Cut sources are kind 0 from vbv3 with v[15] > 0, then kind 3
		// from vhio3. Fill destinations are kind 0 from vbv3 with v[19] > 0, kind 2 from vhout3,
		// then kind 3 from vhio3. Returns -1 if either side is empty, 1 when stopped, 0 otherwise.
		atcal_msg = "切盛土量の確認と仮想ブロックの追加　　　";
		bgWorker.ReportProgress ( rndm.Next(100) );

		if ( atcal_switch == 0 ) return 1;
		//--------------------------
		//	切土と切盛の個数申告
		//--------------------------
		cvcnt = 0;
		for ( int i=0 ; i<vbv3.Count ; i++ ) {
			if ( vbv3[i].k == k && vbv3[i].v[15] > 0.0 ) {
				cvcnt++;
			}
		}
		for ( int i=0 ; i<vhio3.Count ; i++ ) {
			if ( vhio3[i].kn == k && marume(vhio3[i].v[15], 2) > 0.0 ) {
				cvcnt++;
			}
		}
		if ( cvcnt == 0) 	return -1; // ブロックなし

		// ブロック切土切盛用ブロック配列申告
		cv = new block[cvcnt+1];
		// One slot beyond cvcnt is kept for the virtual balancing block that may be added at the
		// end; bv gets the same spare slot.
		for ( int i=0 ; i<cv.Length ; i++ )	cv[i] = new block {};

		//--------------------------
		//	盛土と盛切の個数申告
		//--------------------------
		bvcnt = 0;
		for ( int i=0 ; i<vbv3.Count ; i++ ) {
			if ( vbv3[i].k == k && vbv3[i].v[19] > 0 ) {
				bvcnt++;
			}
		}
		for ( int i=0 ; i<vhout3.Count ; i++ ) {
			if ( vhout3[i].kn == k && marume(vhout3[i].v, 2) > 0 ) {
				bvcnt++;
			}
		}
		for ( int i=0 ; i<vhio3.Count ; i++ ) {
			if ( vhio3[i].kn == k && marume(vhio3[i].v[19], 2) > 0 ) {
				bvcnt++;
			}
		}

		if ( bvcnt == 0) 	return -1; // ブロックなし

		// ブロック盛土盛切用ブロック配列申告
		bv = new block[bvcnt+1];
		for ( int i=0 ; i<bv.Length ; i++ ) 	bv[i] = new block( );

		if ( atcal_switch == 0 ) return 1;

		//--------------------------
		//	残土ブロック配列作成
		//--------------------------
		int j = 0;
		// The filters here must match the counting loops above, or j would run past the counted
		// slots or leave some empty.
		for ( int i=0 ; i<vbv3.Count ; i++ ) {
			if ( vbv3[i].k == k && vbv3[i].v[15] > 0 ) {	// 考慮すべき残土ブロック
				cv[j].kind = 0;
				cv[j].pn = i;
				cv[j].uk = -1;
				cv[j].v = vbv3[i].v[15];
				cv[j].x = vbv3[i].xc;
				cv[j].y = vbv3[i].yc;
				j++;
			}
		}
		for ( int i=0 ; i<vhio3.Count ; i++ ) {
			if ( vhio3[i].kn == k && marume(vhio3[i].v[15],2) > 0 ) {
				cv[j].kind = 3;
				cv[j].pn = i;
				cv[j].uk = -1;
				cv[j].v = marume(vhio3[i].v[15],2);
				cv[j].x = marume(vhio3[i].xh,4);
				cv[j].y = marume(vhio3[i].yh,4);
				j++;
			}
		}
		if ( atcal_switch == 0 ) return 1;

		j = 0;
		for ( int i=0 ; i<vbv3.Count ; i++ ) {
			if ( vbv3[i].k == k && vbv3[i].v[19] > 0 ) {	// 考慮すべき盛土ブロック
				bv[j].kind = 0;
				bv[j].pn = i;
				bv[j].uk = -1;
				bv[j].v = vbv3[i].v[19];
				bv[j].x = vbv3[i].xb;
				bv[j].y = vbv3[i].yb;
				j++;
			}
		}
		for ( int i=0 ; i<vhout3.Count ; i++ ) {
			if ( vhout3[i].kn == k && marume(vhout3[i].v,2) > 0 ) {
				bv[j].kind = 2;
				bv[j].pn = i;
				bv[j].uk = -1;
				bv[j].v = marume(vhout3[i].v,2);
				bv[j].x = marume(vhout3[i].xh,4);
				bv[j].y = marume(vhout3[i].yh,4);
				j++;
			}
		}
		for ( int i=0 ; i<vhio3.Count ; i++ ) {
			if ( vhio3[i].kn == k && marume(vhio3[i].v[19],2) > 0 ) {
				bv[j].kind = 3;
				bv[j].pn = i;
				bv[j].uk = -1;
				bv[j].v = marume(vhio3[i].v[19],2);
				bv[j].x = marume(vhio3[i].xh,4);
				bv[j].y = marume(vhio3[i].yh,4);
				j++;
			}
		}
		if ( atcal_switch == 0 ) return 1;

		//--------------------------
		// 土量を丸める
		//--------------------------
		double z = Math.Pow ( 10, vdc.kt3 );	//計画書計上桁数
		// After scaling by z, volumes round up to whole units, except that an excess of at most
		// 0.1 unit is dropped. With kt3=0, 12.05 gives ceil(11.95)=12 while 12.2 gives
		// ceil(12.1)=13.
		for ( int i=0 ; i<cvcnt ; i++ ) {
			cv[i].v = Math.Ceiling(marume(cv[i].v, 2)*z - 0.1);
		}
		for ( int i=0 ; i<bvcnt ; i++ ) {
			bv[i].v = Math.Ceiling(marume(bv[i].v, 2)*z - 0.1);
		}
		//--------------------------
		//	土量調整
		//--------------------------
		cvsum = 0;
		for ( int i=0 ; i<cvcnt ; i++ ) {
			cvsum += cv[i].v;
		}
		bvsum = 0;
		for ( int i=0 ; i<bvcnt ; i++ ) {
			bvsum += bv[i].v;
		}
		//--------------------------
		//	仮想ブロック追加
		//--------------------------
		if ( bvsum - 0.000001 > cvsum ) {
			cv[cvcnt].kind = -1;
			cv[cvcnt].pn = 0;
			cv[cvcnt].v = bvsum - cvsum;
			cv[cvcnt].x = 0.0;
			cv[cvcnt].y = 0.0;
			cvcnt++;
			cvsum = bvsum;
		}
		else if ( cvsum - 0.000001 > bvsum ) {
			bv[bvcnt].kind = -1;
			bv[bvcnt].pn = 0;
			bv[bvcnt].v = cvsum - bvsum;
			bv[bvcnt].x = 0.0;
			bv[bvcnt].y = 0.0;
			bvcnt++;
			bvsum = cvsum;
		}

		return 0;
	}

	//-----------------------------------------------
	//	ブロック間の運搬距離を設定
	//-----------------------------------------------
	int dist_set(BackgroundWorker bgWorker) {

		//--------------------------
		//	迂回点と切土の距離
		//--------------------------
		atcal_msg = "ブロック間の運搬距離を設定しています(1)　　　";
		bgWorker.ReportProgress ( rndm.Next(100) );
		// Needs cv and bv from blk_list, r, uktc and uktb from at_cal, and kyori from uktcal.
		// at_rc[i,j] is the straight distance from cut block i to waypoint j, or 9999999 when that
		// waypoint has pn <= 0 or the segment crosses a line. at_rb does the same for fill blocks.
		at_rc = new double[cvcnt,vukt.Count];
		for ( int i=0 ; i<cvcnt ; i++ ) {
			if ( atcal_switch == 0 ) return 1;
			for ( int j=0 ; j<vukt.Count ; j++ ) {
				if ( vukt[j].pn <= 0 ) {		//多角迂回点
					at_rc[i,j] = 9999999.0;	//このままでは使わないので
					continue;
				}
				else if ( sgt_crs( cv[i].x,cv[i].y, marume(vukt[j].px, 4),marume(vukt[j].py, 4) ) != 0 ) {
					at_rc[i,j] = 9999999.0;	//このままでは使わないので
					continue;
				}
				else {
					at_rc[i,j] = Math.Sqrt( (cv[i].x-marume(vukt[j].px, 4))*(cv[i].x-marume(vukt[j].px, 4))
									+ (cv[i].y-marume(vukt[j].py, 4))*(cv[i].y-marume(vukt[j].py, 4)) );
				}
			}
		}

		//--------------------------
		//	迂回点と盛土の距離
		//--------------------------
		atcal_msg = "ブロック間の運搬距離を設定しています(2)　　　";
		bgWorker.ReportProgress ( rndm.Next(100) );
		at_rb = new double[bvcnt,vukt.Count];
		for ( int i=0 ; i<bvcnt ; i++ ) {
			if ( atcal_switch == 0 ) return 1;
			for ( int j=0 ; j<vukt.Count ; j++ ) {
				if ( vukt[j].pn <= 0 ) {		//多角迂回点
					at_rb[i,j] = 9999999.0;	//このままでは使わないので
					continue;
				}
				else if ( sgt_crs( bv[i].x,bv[i].y, marume(vukt[j].px, 4),marume(vukt[j].py, 4) ) != 0 ) {
					at_rb[i,j] = 9999999.0;	//このままでは使わないので
					continue;
				}
				else {
					at_rb[i,j] = Math.Sqrt( (bv[i].x-marume(vukt[j].px, 4))*(bv[i].x-marume(vukt[j].px, 4))
									+ (bv[i].y-marume(vukt[j].py, 4))*(bv[i].y-marume(vukt[j].py, 4)) );
				}
			}
		}

		//--------------------------
		//	ブロック間の距離
		//--------------------------
		int i2 = cvcnt/100+1;
		for ( int i=0 ; i<cvcnt ; i++ ) {
			if ( i % i2 == 0 ) {
				atcal_msg = String.Format("ブロック間の運搬距離を設定しています(3)　{0:F0}%",i/i2);
				bgWorker.ReportProgress ( rndm.Next(100) );
			}
			if ( atcal_switch == 0 ) return 1;
			for ( int j=0 ; j<bvcnt ; j++ ) {
				// A virtual block on either side never gets a route.
				if ( cv[i].kind < 0 ) {				//仮想土は考えない
					r[i,j] = 9999999.0;		//考えられない場合は９９９９９９９．９
					uktc[i,j] = -1;
					uktb[i,j] = -1;
					continue;
				}
				if ( bv[j].kind < 0 ) {				//仮想土は考えない
					r[i,j] = 9999999.0;		//考えられない場合は９９９９９９９．９
					uktc[i,j] = -1;
					uktb[i,j] = -1;
					continue;
				}
				// An unblocked direct segment is used as is with no waypoints, and only blocked
				// pairs search for detours.
				if ( sgt_crs( cv[i].x,cv[i].y, bv[j].x,bv[j].y ) == 0 ) {	//直接行ける場合
					r[i,j] = Math.Sqrt( (cv[i].x-bv[j].x)*(cv[i].x-bv[j].x) + (cv[i].y-bv[j].y)*(cv[i].y-bv[j].y) );
					uktc[i,j] = -1;
					uktb[i,j] = -1;
					continue;
				}
				// The best detour goes from cut block to waypoint k, along kyori[k,l], then from
				// waypoint l to the fill block, e.g. 30 + 50 + 20 = 100. A leg already at least
				// the current best is skipped, since the other terms are not negative. If nothing
				// beats 9999999, uktc and uktb stay -1.
				uktc[i,j] = -1;
				uktb[i,j] = -1;
				r[i,j] = 9999999.0;		//考えられない場合は９９９９９９９．９
				for ( int k=0 ; k<vukt.Count ; k++ ) {
					if ( vukt[k].pn <= 0 )	continue;	//多角点の場合
					if ( at_rc[i,k] >= r[i,j] ) continue;		// １〜ｋの距離が長いので除外する。
					for ( int l=0 ; l<vukt.Count ; l++ ) {
						if ( vukt[l].pn <= 0 )	continue;	//多角点の場合
						if ( at_rb[j,l] >= r[i,j] ) continue;	// 1〜ｋの距離＋ｊ〜ｌの距離が長いので除外する
						double w = at_rc[i,k] + at_rb[j,l] + kyori[k,l];
						if ( r[i,j] > w ) {
							r[i,j] = w;
							uktc[i,j] = k;
							uktb[i,j] = l;
						}
					}
				}
			}
		}
		// Reaching here returns 0; a stop part way returns 1 instead.
		atcal_msg = "ブロック間の運搬距離を設定しています(4)　　　";
		bgWorker.ReportProgress ( rndm.Next(100) );
		return 0;
	}
# endregion [ AUTOCAL ]
}
}
