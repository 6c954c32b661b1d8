/*
 * Works out, for one block of a mesh grid, how much of it lies inside the polygon held in gai and
 * what volumes sit in that part, layer by layer. vcal4_2 visits the four corners of the block,
 * clips a small rectangle at each corner that has data against the polygon with cut_mesh, and sums
 * the clipped areas and their area-weighted centroids. It then blends the corner layer values from
 * get_kh with bilinear weights about an interpolation point, multiplies layer values and their
 * differences by the clipped area, and writes volumes and centroids into an mvdata. Alongside, it
 * fills an mvpdata with corner offsets laid out by vdz.ksw and vdz.zsw and may append it to the
 * shared list vmvp. cut_mesh clips the polygon to an axis-aligned rectangle one side at a time and
 * returns the clipped area and its centroid.
 */
using System;
using System.Windows.Forms;
using System.IO.Compression;

namespace VOL4_Win {
	// Form1 の クラス定義
	public partial class MainForm : Form	{

		// vmv[i,j,...] *********************************************
		private int vcal4_2(int i1, int j1, int i2, int j2, int kk, out mvdata vm) {
			// Returns -1 when the block yields no usable area and 1 otherwise. vm is reset first,
			// so its fields are defined on either path. A negative kk makes cut_mesh skip
			// clipping, so each corner then adds its whole rectangle.
			double xc = 0, yc = 0;
			vm = new mvdata();
			vm.i=i1; vm.j=j1;
			vm.xc=0; vm.yc=0; vm.zc=0;
			vm.xb=0; vm.yb=0; vm.zb=0;
			// Clearing matters because most slots below are set only when a layer exceeds the
			// bottom value, and an unset slot must read zero in the totals.
			for(int a=0; a<20; a++){ vm.v[a]=0; }

			mvpdata mvp=new mvpdata();
			mvp.i=i1; mvp.j=j1; mvp.k=kk;
			// mvp.k is never negative; the unclipped case is stored as 0.
			if(kk<0){ mvp.k=0; }

			int ba; 
			int ncut=0;
			double d1, d2, d3, d4;
			double da, del;
			double gx, gy, wsum;
			khdata kd1, kd2, kd3, kd4;
			da=0; d1=0; d2=0;

			// Corner (i1,j1): its rectangle runs from the corner to the point half a mesh unit
			// away in each index. A negative result from get_kh means the corner has no data and
			// adds nothing to area, centroid or ncut.
			ba=get_kh(i1,j1,out kd1);
			if(ba>=0){
				ms_to_xy(i1,j1, out d1, out d2);
				ms_to_xy(i1+0.5, j1+0.5, out d3, out d4);
				del=cut_mesh(kk, d1,d2, d3,d4, out gx, out gy);
				da=da+del;
				xc+=del*gx;
				yc+=del*gy;
				ncut++;
			}
			
			// Same step for corner (i1,j2); here the j offset is -0.5, mirroring the corner's side
			// of the block, and the two later corners mirror i the same way.
			ba=get_kh(i1,j2,out kd2);
			if(ba>=0){
				ms_to_xy(i1, j2-0.5, out d1, out d2);
				ms_to_xy(i1+0.5, j2, out d3, out d4);
				del=cut_mesh(kk, d1,d2, d3,d4, out gx, out gy);
				da=da+del;
				xc+=del*gx;
				yc+=del*gy;
				ncut++;
			}
			
			ba=get_kh(i2,j1,out kd3);
			if(ba>=0){
				ms_to_xy(i2-0.5, j1, out d1, out d2);
				ms_to_xy(i2, j1+0.5, out d3, out d4);
				del=cut_mesh(kk, d1,d2, d3,d4, out gx, out gy);
				da=da+del;
				xc+=del*gx;
				yc+=del*gy;
				ncut++;
			}
			
			ba=get_kh(i2,j2,out kd4);
			if(ba>=0){
				ms_to_xy(i2-0.5, j2-0.5, out d1, out d2);
				ms_to_xy(i2, j2, out d3, out d4);
				del=cut_mesh(kk, d1,d2, d3,d4, out gx, out gy);
				da=da+del;
				xc+=del*gx;
				yc+=del*gy;
				ncut++;
			}
			// vm.aa is the value tested against zero, while mvp.aa keeps the plain sum da.
			vm.aa=marume_spec6(da,1,10);
			mvp.aa=da;
			if(vm.aa<=0){ return -1; }
			if(ncut<1){ return -1; }

			// With mnsw 2 a block counts only when all four corners have data.
			if(vdc.mnsw==2 && ncut<4){ return -1; }
			// mnsw = 0, 1 return せず marume_spec6 で処理

			xc=xc/da; yc=yc/da;
			// Dividing by da turns the sums into the area-weighted centroid of the clipped pieces.
			// Example: area 3 centred at x=1 and area 1 at x=5 give xc = (3*1+1*5)/4 = 2.
			vm.xc=xc; vm.yc=yc;
			vm.xb=xc; vm.yb=yc;

			// The interpolation point (gx,gy): for negative kk it is the centre of the rectangle
			// from (i1,j1) to (i2,j2), taken from cut_mesh's unclipped branch; otherwise it is the
			// clipped centroid just found.
			if(kk<0){ 
				ms_to_xy(i1,j1, out d1, out d2);
				ms_to_xy(i2,j2, out d3, out d4);
				del=cut_mesh(kk, d1,d2, d3,d4, out gx, out gy);
			}else{
				gx=xc;
				gy=yc;
			}

			// From here kd1 is reused as the accumulator and wsum as the total weight. ncut is reset
			// to count corners again.
			ncut=0; wsum=0;
			kd1=new khdata();
			kd1.i=i1; kd1.j=j1;
			for(int a=0; a<20; a++){ kd1.h[a]=0; }

			// Bilinear weighting: each corner's values are weighted by the area of the rectangle
			// between the interpolation point and the opposite corner. Example: in a 10 x 10 block
			// with the point 2 from corner (i1,j1) on both axes, (i1,j1) gets 8*8=64 and (i2,j2)
			// gets 2*2=4, out of wsum=100.
			ba=get_kh(i1,j1,out kd2);
			// Each corner's first DSO values go through marume_spec6 and kh_check before
			// weighting. The opposite corner of (i1,j1) is (i2,j2), hence the ms_to_xy call on
			// i2,j2.
			if (ba >= 0) {
				for (int i = 0; i < DSO; i++) {
					kd2.h[i] = marume_spec6(kd2.h[i], 0, 10);
				}
				kh_check(ref kd2);//koshin

				ms_to_xy(i2,j2, out d1,out d2);
				d3=Math.Abs((gx-d1)*(gy-d2));
				wsum=wsum+d3;
				for(int a=0; a<20; a++){ kd1.h[a]=kd1.h[a]+kd2.h[a]*d3; }
				ncut++;
				// h14 stores per corner h[1] minus h[0] minus h[12], and ij flags which corners
				// had data; indices 0 to 3 follow the order (i1,j1), (i1,j2), (i2,j1), (i2,j2).
				mvp.h14[0]=kd2.h[1]-kd2.h[0]-kd2.h[12];
				mvp.ij[0]=true;
				Math.Abs(gx-d1);
				Math.Abs(gy-d2);
				// The distances from (gx,gy) to the opposite corner go into the slots of x1, x2,
				// y1, y2 chosen by ksw and zsw. A partner slot still at 0 is filled with vdz.mi or
				// vdz.mj minus the distance just stored. Later corners overwrite the slots they
				// set directly but leave partners that are already nonzero alone.
				if(vdz.ksw==1){
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y1==0){ mvp.y1=vdz.mi-mvp.y2; }
						if(mvp.x2==0){ mvp.x2=vdz.mj-mvp.x1; }
					}
				}else if(vdz.ksw==2){
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y1==0){ mvp.y1=vdz.mi-mvp.y2; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}else{		// 1 or 2
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y1==0){ mvp.y1=vdz.mi-mvp.y2; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}
			}
			
			// Corner (i1,j2) is weighted by its distance product to (i2,j1).
			ba=get_kh(i1,j2,out kd2);
			if(ba>=0){
				for(int a = 0; a < DSO; a++) {
					kd2.h[a] = marume_spec6(kd2.h[a], 0, 10);
				}
				kh_check(ref kd2);//koshin

				ms_to_xy(i2,j1, out d1,out d2);
				d3=Math.Abs((gx-d1)*(gy-d2));
				wsum=wsum+d3;
				for(int a=0; a<20; a++){ kd1.h[a]=kd1.h[a]+kd2.h[a]*d3; }
				ncut++;
				mvp.h14[1]=kd2.h[1]-kd2.h[0]-kd2.h[12];
				mvp.ij[1]=true;
				Math.Abs(gx-d1);
				Math.Abs(gy-d2);
				if(vdz.ksw==1){
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x2==0){ mvp.x2=vdz.mj-mvp.x1; }
					}
				}else if(vdz.ksw==2){
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}else{		// 1 or 2
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y2; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x1; }
					}
				}
			}
			
			// Corner (i2,j1) pairs with (i1,j2).
			ba=get_kh(i2,j1,out kd3);
			if(ba>=0){
				for(int a = 0; a < DSO; a++) {
					kd3.h[a] = marume_spec6(kd3.h[a], 0, 10);
				}
				kh_check(ref kd3);//koshin

				ms_to_xy(i1,j2, out d1,out d2);
				d3=Math.Abs((gx-d1)*(gy-d2));
				wsum=wsum+d3;
				for(int a=0; a<20; a++){ kd1.h[a]=kd1.h[a]+kd3.h[a]*d3; }
				ncut++;
				mvp.h14[2]=kd3.h[1]-kd3.h[0]-kd3.h[12];
				mvp.ij[2]=true;
				Math.Abs(gx-d1);
				Math.Abs(gy-d2);
				if(vdz.ksw==1){
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y1==0){ mvp.y1=vdz.mi-mvp.y2; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}else if(vdz.ksw==2){
					if(vdz.zsw==1){
						mvp.x2=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x1==0){ mvp.x1=vdz.mi-mvp.x2; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.y1==0){ mvp.y1=vdz.mi-mvp.y2; }
						if(mvp.x2==0){ mvp.x2=vdz.mj-mvp.x1; }
					}
				}else{		// 1 or 2
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}
			}
			
			// Corner (i2,j2) pairs with (i1,j1), giving the last of the four bilinear terms.
			ba=get_kh(i2,j2,out kd4);
			if(ba>=0){
				for(int a = 0; a < DSO; a++) {
					kd4.h[a] = marume_spec6(kd4.h[a], 0, 10);
				}
				kh_check(ref kd4);//koshin
				ms_to_xy(i1,j1, out d1,out d2);
				d3=Math.Abs((gx-d1)*(gy-d2));
				wsum=wsum+d3;
				for(int a=0; a<20; a++){ kd1.h[a]=kd1.h[a]+kd4.h[a]*d3; }
				ncut++;
				mvp.h14[3]=kd4.h[1]-kd4.h[0]-kd4.h[12];
				mvp.ij[3]=true;
				Math.Abs(gx-d1);
				Math.Abs(gy-d2);
				if(vdz.ksw==1){
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else{
						mvp.x2=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x1==0){ mvp.x1=vdz.mj-mvp.x2; }
					}
				}else if(vdz.ksw==2){
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x2==0){ mvp.x2=vdz.mj-mvp.x1; }
					}
				}else{		// 1 or 2
					if(vdz.zsw==1){
						mvp.x1=Math.Abs(gx-d1);		mvp.y2=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y1==0){ mvp.y1=vdz.mj-mvp.y2; }
					}else if(vdz.zsw==2){
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.x2==0){ mvp.x2=vdz.mi-mvp.x1; }
						if(mvp.y2==0){ mvp.y2=vdz.mj-mvp.y1; }
					}else{
						mvp.x1=Math.Abs(gx-d1);		mvp.y1=Math.Abs(gy-d2);
						if(mvp.y2==0){ mvp.y2=vdz.mi-mvp.y1; }
						if(mvp.x2==0){ mvp.x2=vdz.mj-mvp.x1; }
					}
				}
			}
			
			// Copies are taken first so the reassignments below read the values left by the corner
			// steps, not ones already changed here. Some ksw and zsw cases swap y1 with y2, and
			// others move x values into y slots and back.
			var cpx1=mvp.x1; var cpy1=mvp.y1;
			var cpx2=mvp.x2; var cpy2=mvp.y2;
			if(vdz.ksw==1){
				if(vdz.zsw==1){
					mvp.x1=cpx1; mvp.y1=cpy1; mvp.x2=cpx2; mvp.y2=cpy2;
				}else if(vdz.zsw==2){
					mvp.x1=cpx1; mvp.y1=cpy2; mvp.x2=cpx2; mvp.y2=cpy1;
				}else{
					mvp.x1=cpy1; mvp.y1=cpx2; mvp.x2=cpy2; mvp.y2=cpx1;
				}
			}else if(vdz.ksw==2){
				if(vdz.zsw==1){
					mvp.x1=cpx1; mvp.y1=cpy2; mvp.x2=cpx2; mvp.y2=cpy1;
				}else if(vdz.zsw==2){
					mvp.x1=cpx1; mvp.y1=cpy1; mvp.x2=cpx2; mvp.y2=cpy2;
				}else{
					mvp.x1=cpy1; mvp.y1=cpx1; mvp.x2=cpy2; mvp.y2=cpx2;
				}
			}else{		// 1 or 2
				if(vdz.zsw==1){
					mvp.x1=cpx1; mvp.y1=cpy2; mvp.x2=cpx2; mvp.y2=cpy1;
				}else if(vdz.zsw==2){
					mvp.x1=cpx1; mvp.y1=cpy1; mvp.x2=cpx2; mvp.y2=cpy2;
				}else{
					mvp.x1=cpy1; mvp.y1=cpx1; mvp.x2=cpy2; mvp.y2=cpx2;
				}
			}

			// Dividing by the total weight wsum turns the sums into weighted averages. With all four
			// corners present, wsum equals the full block area.
			for(int a=0; a<20; a++){ kd1.h[a]=kd1.h[a]/wsum; }
			// kbsw picks the block's z: 1 uses h[1], 2 uses h[0], any other value their mean.
			// Example: h[0]=2, h[1]=6 gives 6, 2 or 4; zb below follows the same rule.
			if(vdc.kbsw==1){
				vm.zc+=kd1.h[1];
			}else if(vdc.kbsw==2){
				vm.zc+=kd1.h[0];
			}else{
				vm.zc+=(kd1.h[0]+kd1.h[1])/2;
			}
			if(vdc.kbsw==1){
				vm.zb+=kd1.h[1];
			}else if(vdc.kbsw==2){
				vm.zb+=kd1.h[0];
			}else{
				vm.zb+=(kd1.h[0]+kd1.h[1])/2;
			}
			
			// Each volume is a value or a difference of values times the clipped area da, passed
			// through marume_spec6 with 2.
			d2=(da);
			vm.v[12]=marume_spec6(kd1.h[12]*d2, 2, 10);	//v[12] 直接表層汚染
			vm.v[13]=marume_spec6(kd1.h[13]*d2, 2, 10);	//v[13] 直接深層汚染
			vm.v[16]=marume_spec6(kd1.h[16]*d2, 2, 10);	//v[16] 直接堆積物汚染
			vm.v[17]=marume_spec6(kd1.h[17]*d2, 2, 10);	//v[17] 直接底層水汚染
			kd1.h[1]=kd1.h[1]-kd1.h[12];		//h[1]=深層全体(直接+間接) -> 深層濃度(間接)
			// mvp.h uses the adjusted h[1], so the h[12] part is excluded.
			mvp.h = kd1.h[1] - kd1.h[0];
			
			// When h[0] is above the adjusted h[1], only v[18] is set here and v[1] to v[11] stay
			// zero.
			if (kd1.h[0] > kd1.h[1]) {	//底層の濃度>深層の濃度 -> ks=18,d=v[18]
				vm.v[18] = marume_spec6((kd1.h[0] - kd1.h[1]) * d2, 2, 10);	//採泥底層
			}else{						//上記以外
				if (kd1.h[1] > kd1.h[0]) {
					vm.v[1] = marume_spec6((kd1.h[1] - kd1.h[0]) * d2, 2, 10);	//垂下底層
				}//v[1] 垂下堆積物(速報用)
				// Each h[k] above h[0] sets v[k] to its excess times da and takes that same amount
				// out of v[k-1], so v[k-1] keeps only the slice between h[k-1] and h[k]. Example
				// with da=1: h[0]=1, h[1]=5, h[2]=3 gives v[2]=2 and v[1]=4-2=2.
				if (kd1.h[2] > kd1.h[0]) {
					vm.v[2] = marume_spec6((kd1.h[2] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-推定無酸素水塊
					vm.v[1]=vm.v[1]-marume_spec6((kd1.h[2]-kd1.h[0])*d2, 2, 10);
				}//v[2] 垂下堆積物-推定無酸素水塊
				if (kd1.h[3] > kd1.h[0]) {
					vm.v[3] = marume_spec6((kd1.h[3] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-推定夏季底層水
					vm.v[2]=vm.v[2]-marume_spec6((kd1.h[3]-kd1.h[0])*d2, 2, 10);
				}//v[3] 垂下堆積物-推定夏季底層水
				if (kd1.h[4] > kd1.h[0]) {
					vm.v[4] = marume_spec6((kd1.h[4] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-推定年間底層水
					vm.v[3]=vm.v[3]-marume_spec6((kd1.h[4]-kd1.h[0])*d2, 2, 10);
				}//v[4] 垂下堆積物-推定年間底層水
				if (kd1.h[5] > kd1.h[0]) {
					vm.v[5] = marume_spec6((kd1.h[5] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-流動性堆積物
					vm.v[4]=vm.v[4]-marume_spec6((kd1.h[5]-kd1.h[0])*d2, 2, 10);
				}//v[5] 垂下堆積物-流動性堆積物
				if (kd1.h[6] > kd1.h[0]) {
					vm.v[6] = marume_spec6((kd1.h[6] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-沿岸溶存酸素8
					vm.v[5]=vm.v[5]-marume_spec6((kd1.h[6]-kd1.h[0])*d2, 2, 10);
				}
				if (kd1.h[7] > kd1.h[0]) {
					vm.v[7] = marume_spec6((kd1.h[7] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-始点赤潮
					vm.v[6]=vm.v[6]-marume_spec6((kd1.h[7]-kd1.h[0])*d2, 2, 10);
				}
				if (kd1.h[8] > kd1.h[0]) {
					vm.v[8] = marume_spec6((kd1.h[8] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-推定夏季溶存酸素8
					vm.v[7]=vm.v[7]-marume_spec6((kd1.h[8]-kd1.h[0])*d2, 2, 10);
				}
				if (kd1.h[9] > kd1.h[0]) {
					vm.v[9] = marume_spec6((kd1.h[9] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-推定年間溶存酸素8
					vm.v[8]=vm.v[8]-marume_spec6((kd1.h[9]-kd1.h[0])*d2, 2, 10);
				}
				if (kd1.h[10] > kd1.h[0]) {
					vm.v[10] = marume_spec6((kd1.h[10] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-流動性堆積物8
					vm.v[9]=vm.v[9]-marume_spec6((kd1.h[10]-kd1.h[0])*d2, 2, 10);
				}
				if (kd1.h[11] > kd1.h[0]) {
					vm.v[11] = marume_spec6((kd1.h[11] - kd1.h[0]) * d2, 2, 10);	//垂下堆積物-始点赤潮8
					vm.v[10]=vm.v[10]-marume_spec6((kd1.h[11]-kd1.h[0])*d2, 2, 10);
				}
			}

			// v[15] sums slots 1 to 14, so it also takes in v[12], v[13] and v[14]; v[19] sums 16
			// to 18. A zero total clears the matching centroid, so an empty part reports zeros.
			vm.v[15]=0;							//堆積物総量
			vm.v[19]=0;							//底層水総量
			for(int a=1; a<15; a++){ vm.v[15]=vm.v[15]+vm.v[a]; }
			for(int a=16; a<19; a++){ vm.v[19]=vm.v[19]+vm.v[a]; }
			if(vm.v[15]==0){
				vm.xc=0; vm.yc=0; vm.zc=0;
			}
			if(vm.v[19]==0){
				vm.xb=0; vm.yb=0; vm.zb=0;
			}
			// mvp is appended to vmvp only when some volume is positive or kk is not negative; vm
			// is filled either way and the result is 1.
			if(vm.v[15]>0 || vm.v[19]>0 || kk>=0){ vmvp.Add(mvp); }
			return 1;
		}

		// mesh との交差部分を求める ********************************
		private double cut_mesh(int kn,
			double xmax, double ymax, double xmin, double ymin, 
			out double gx, out double gy)
		{
			// Clips the polygon in gai to the rectangle spanned by the two points and returns the
			// clipped area, with its centroid in gx, gy. Returns -1 when gai has fewer than 3
			// vertices, and 0 with gx, gy zero when a stage leaves under 3 vertices or the area is
			// nearly zero.
			int i, j, k;
			double xg, yg, ss, hh;
			double[] dx, dy, vx, vy;
			gx=0; gy=0;

			// Negative kn skips clipping and returns the whole rectangle and its centre. Example:
			// points (4,2) and (0,0) give area 8 and centre (2,1).
			if(kn<0){
				gx=(xmax+xmin)/2;
				gy=(ymax+ymin)/2;
				return Math.Abs((xmax-xmin)*(ymax-ymin));
			}

			// The points may come in either order; swapping makes xmin <= xmax and ymin <= ymax as
			// the clip tests need.
			if(xmax<xmin){ hh=xmax; xmax=xmin; xmin=hh; }
			if(ymax<ymin){ hh=ymax; ymax=ymin; ymin=hh; }

			if(gai.Count<3){ return -1; }
			j=gai.Count;
			// The buffers hold twice the vertex count because one edge can emit two points in a
			// stage.
			dx=new double[gai.Count*2];
			dy=new double[gai.Count*2];
			vx=new double[gai.Count*2];
			vy=new double[gai.Count*2];

			for(i=0; i<j; i++){ dx[i]=gai[i].px; }
			for(i=0; i<j; i++){ dy[i]=gai[i].py; }
			// The first vertex is copied to index j so that edge i to i+1 also closes the loop.
			dx[j]=dx[0]; dy[j]=dy[0];

			k=0;
			// First stage keeps x >= xmin: an edge leaving the region emits its start and the
			// crossing point, an edge entering emits only the crossing, and an edge fully outside
			// emits nothing. The crossing y is linear interpolation; example: edge (0,0) to (4,8)
			// with xmin=1 gives y = (0*3+8*1)/4 = 2.
			for(i=0; i<j; i++){
				if(dx[i]>=xmin && dx[i+1]>=xmin){
					vx[k]=dx[i];
					vy[k]=dy[i];
					k++;
				}else if (dx[i] >= xmin && dx[i + 1] < xmin) {
					vx[k] = dx[i];
					vy[k] = dy[i];
					k++;
					vx[k] = xmin;
					vy[k] = (dy[i]*(dx[i+1] - xmin) + dy[i+1]*(xmin - dx[i])) / (dx[i+1] - dx[i]);
					k++;
				} else if (dx[i] < xmin && dx[i + 1] >= xmin) {
					vx[k] = xmin;
					vy[k] = (dy[i]*(dx[i+1] - xmin)+dy[i+1]*(xmin-dx[i]))/(dx[i+1]-dx[i]);
					k++;
				}
			}
			// Fewer than 3 points means no area is left inside.
			if(k<3){ gx=0; gy=0; return 0; }
			vx[k]=vx[0];
			vy[k]=vy[0];

			// Second stage keeps y >= ymin, reading vx/vy and writing back into dx/dy; the two
			// buffer pairs alternate stage by stage.
			j=0;
			for(i=0; i<k; i++){
				if(vy[i]>=ymin && vy[i+1]>=ymin){
					dx[j]=vx[i];
					dy[j]=vy[i];
					j++;
				}else if (vy[i] >= ymin && vy[i + 1] < ymin) {
					dx[j] = vx[i];
					dy[j] = vy[i];
					j++;
					dx[j] = (vx[i]*(vy[i+1] - ymin) + vx[i+1]*(ymin - vy[i])) / (vy[i+1] - vy[i]);
					dy[j] = ymin;
					j++;
				} else if (vy[i] < ymin && vy[i + 1] >= ymin) {
					dx[j] = (vx[i]*(vy[i+1] - ymin) + vx[i + 1]*(ymin - vy[i])) / (vy[i+1] - vy[i]);
					dy[j] = ymin;
					j++;
				}
			}
			if(j<3){ gx=0; gy=0; return 0; }
			dx[j]=dx[0];
			dy[j]=dy[0];

			// Third stage keeps x <= xmax.
			k=0;
			for(i=0; i<j; i++){
				if(dx[i]<=xmax && dx[i+1]<=xmax){
					vx[k]=dx[i];
					vy[k]=dy[i];
					k++;
				}else if(dx[i]<=xmax && dx[i+1]>xmax){
					vx[k]=dx[i];
					vy[k]=dy[i];
					k++;
					vx[k]=xmax;
					vy[k]=(dy[i]*(dx[i+1] - xmax) + dy[i+1]*(xmax - dx[i])) / (dx[i+1] - dx[i]);
					k++;
				}else if(dx[i]>xmax && dx[i+1]<=xmax){
					vx[k]=xmax;
					vy[k]=(dy[i]*(dx[i+1] - xmax)+dy[i+1]*(xmax - dx[i])) / (dx[i+1] - dx[i]);
					k++;
				}
			}
			if(k<3){ gx=0; gy=0; return 0; }
			vx[k]=vx[0];
			vy[k]=vy[0];

			j=0;
			// Last stage keeps y <= ymax; the clipped polygon ends in dx/dy with j vertices.
			for(i=0; i<k; i++){
				if(vy[i]<=ymax && vy[i+1]<=ymax){
					dx[j]=vx[i];
					dy[j]=vy[i];
					j++;
				}else if (vy[i] <= ymax && vy[i + 1] > ymax) {
					dx[j] = vx[i];
					dy[j] = vy[i];
					j++;
					dx[j] = (vx[i]*(vy[i+1] - ymax) + vx[i+1]*(ymax - vy[i])) / (vy[i+1] - vy[i]);
					dy[j] = ymax;
					j++;
				} else if (vy[i] > ymax && vy[i + 1] <= ymax) {
					dx[j] = (vx[i]*(vy[i + 1] - ymax) + vx[i + 1]*(ymax - vy[i])) / (vy[i + 1] - vy[i]);
					dy[j] = ymax;
					j++;
				}
			}
			if(j<3){ gx=0; gy=0; return 0; }
			dx[j]=dx[0];
			dy[j]=dy[0];

			// Each edge, together with the horizontal line through the first vertex, bounds a
			// trapezoid split into two triangles whose signed areas hh and centroids are summed;
			// the parts along that line cancel round the loop. Example: square
			// (0,0),(2,0),(2,2),(0,2) gives ss = -4, xg = yg = -4, so the centroid is (1,1) and
			// the area 4.
			xg=0; yg=0; ss=0;
			for(i=0; i<j; i++){
				hh=(dx[i + 1] - dx[i]) * (dy[i] - dy[0]) * 0.5;
				xg=xg+hh*(dx[i]*2 + dx[i + 1])/3;
				yg=yg+hh*(dy[0]*2 + dy[i])/3;
				ss=ss+hh;
				hh=(dx[i + 1] - dx[i]) * (dy[i + 1] - dy[0]) * 0.5;
				xg=xg+hh*(dx[i + 1]*2 + dx[i])/3;
				yg=yg+hh*(dy[0] + dy[i] + dy[i + 1])/3;
				ss=ss+hh;
			}
			if(Math.Abs(ss)<0.000000001){ gx=0; gy=0; return 0; }
			// Dividing by the signed ss cancels the winding sign, so the centroid comes out the
			// same for either vertex order while the returned area is made positive.
			gx=xg/ss;
			gy=yg/ss;

			return Math.Abs(ss);
		}

	}
}
