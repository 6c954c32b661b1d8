global using static VOL4_Jcal;
using System;

///<summary>
///図形計算（VOL4Win と VOL4Odan の両方でコンパイルする）
///</summary>
internal static class VOL4_Jcal
{
		///<summary>
		///2直線の交点を求める
		///</summary>
		///<param name="xa">線分1の始点X</param>
		///<param name="ya">線分1の始点Y</param>
		///<param name="xb">線分1の終点X</param>
		///<param name="yb">線分1の終点Y</param>
		///<param name="xc">線分2の始点X</param>
		///<param name="yc">線分2の始点Y</param>
		///<param name="xd">線分2の終点X</param>
		///<param name="yd">線分2の終点Y</param>
		///<param name="xk">交点X</param>
		///<param name="yk">交点Y</param>
		///<remarks></remarks>
		///<returns>
		///0:交点あり
		///-1:交点無し（平行）
		///1:交点が線分1上に無い
		///2:交点が線分2上に無い
		///3:交点が両線分上に無い
		///</returns>
		public static int jcal_ktn(double xa, double ya, double xb, double yb, double xc, double yc, double xd, double yd, out double xk, out double yk)
		{
			xk = 0;
			yk = 0;

			//2直線の平行判定
			double ca=jcal_vec2(xa, ya, xb, yb, xc, yc, xd, yd);
			double cb=jcal_vec2(xc, yc, xd, yd, xa, ya, xb, yb);
			double ka=jcal_vec2(xa, ya, xc, yc, xc, yc, xd, yd);
			double kb=jcal_vec2(xc, yc, xa, ya, xa, ya, xb, yb);
			if(Math.Abs(ca)<1E-10)	return -1;

			double ra,rb;
			// ra is the position along AB and rb the position along CD, where 0 is the start and 1
			// is the end of the segment.
			ra=ka/ca;
			rb=kb/cb;

			//比率の小さいほうの線分から交点座標を求める
			if (Math.Abs(ra) <= Math.Abs(rb))
			{
				xk = xa * (1.0 - ra) + ra * xb;
				yk = ya * (1.0 - ra) + ra * yb;
			}
			else
			{
				xk = xc * (1.0 - rb) + rb * xd;
				yk = yc * (1.0 - rb) + rb * yd;
			}

			//処理の結果を返します
			int ck=0;

			//線分1上に交差点が見当たらない
			if (ra < -1E-09 || ra > 1.000000001)
			{
				ck++;
			}
			//線分2上に交差点が見当たらない
			if (rb < -1E-09 || rb > 1.000000001)
			{
				ck +=2;
			}

			return ck;
		}

		///<summary>
		///線分と座標点の垂線交点を求める
		///</summary>
		///<param name="xa">線分の始点X</param>
		///<param name="ya">線分の始点Y</param>
		///<param name="xb">線分の終点X</param>
		///<param name="yb">線分の終点Y</param>
		///<param name="xc">点X</param>
		///<param name="yc">点Y</param>
		///<param name="xk">交点X</param>
		///<param name="yk">交点Y</param>
		///<remarks></remarks>
		///<returns>
		///0:交点あり
		///1:交点無し（垂線交点が線分上に無い）
		///-1:線分の長さが0
		///</returns>
		public static int jcal_asi(double xa, double ya, double xb, double yb, double xc, double yc, out double xk, out double yk)
		{
			// kr is the projection of AC onto AB, divided by |AB|². The foot is computed even when
			// it falls outside the segment, and the code 1 tells the caller it did.
			double kr=jcal_vec1(xa, ya, xb, yb, xa, ya, xc, yc);
			double rr=(xa-xb)*(xa-xb)+(ya-yb)*(ya-yb);
			xk = 0;
			yk = 0;

			if(Math.Abs(rr)<1E-10)	return -1;

			kr=kr/rr;

			xk=xa*(1.0-kr)+kr*xb;
			yk=ya*(1.0-kr)+kr*yb;
			if(kr<=1.0 && kr>=0.0){
				return 0;
			}

			return 1;
		}

		///<summary>
		///2線のベクトルの内積
		///</summary>
		///<param name="xa">線分1の始点X</param>
		///<param name="ya">線分1の始点Y</param>
		///<param name="xb">線分1の終点X</param>
		///<param name="yb">線分1の終点Y</param>
		///<param name="xc">線分2の始点X</param>
		///<param name="yc">線分2の始点Y</param>
		///<param name="xd">線分2の終点X</param>
		///<param name="yd">線分2の終点Y</param>
		///<remarks></remarks>
		///<returns>2線のベクトルの内積</returns>
		public static double jcal_vec1(double xa, double ya, double xb, double yb, double xc, double yc, double xd,double yd)
		{
			// Dot product of AB and CD.
			return (xb-xa)*(xd-xc)+(yb-ya)*(yd-yc);
		}
		///<summary>
		///2線のベクトルの外積
		///</summary>
		///<param name="xa">線分1の始点X</param>
		///<param name="ya">線分1の始点Y</param>
		///<param name="xb">線分1の終点X</param>
		///<param name="yb">線分1の終点Y</param>
		///<param name="xc">線分2の始点X</param>
		///<param name="yc">線分2の始点Y</param>
		///<param name="xd">線分2の終点X</param>
		///<param name="yd">線分2の終点Y</param>
		///<remarks></remarks>
		///<returns>2線のベクトルの外積</returns>
		public static double jcal_vec2(double xa, double ya, double xb, double yb, double xc, double yc, double xd,double yd)
		{
			// Cross product of AB and CD. It is positive when CD turns counter-clockwise from AB.
			return (xb-xa)*(yd-yc)-(yb-ya)*(xd-xc);
		}
}
