/*
 * Writes the form's earth-haul results and boundary lists out as Shift_JIS CSV files, one list per
 * call. The four haul writers share one pattern. Each picks a title from sw3 and builds the column
 * header from vds.name. It then walks section numbers taken from vkkg in first-seen order, or
 * section 0 alone when vkkg is empty. For each record it converts the volumes by vds.rit1/rit2,
 * rounds them with marume, rebuilds subtotals and work, and formats them with num_to_str. The
 * remaining writers dump haul-out and haul-in blocks and the section and plan boundary points and
 * lines. Every writer returns the count of data lines written, or -1 when its list is empty or an
 * exception is caught and shown through MsgBox.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace VOL4_Win{
// メイン画面フォームクラス
public partial class MainForm:Form{
	/*
	 *  メッシュ内運土一覧表　CSV　ファイル作成
	 */
    int csv_mt_write(string fname,int sw3){
        // Counts data rows only; the title and header lines are not included, so an
        // empty-but-valid export returns 0.
        int cont=0;// 書出し件数 
        string str="";
        // Placeholder only; a fresh record is built from each matching vmt entry inside the loop.
        mtdata prcd=new mtdata();
        int n=0;int m=0;int ii=0;
        int i0=0;int im=0;int ig=0;
        // Returning before the StreamWriter is created means an existing file at fname is left as
        // it was when there is nothing to write.
        if(vmt.Count==0)return -1;// 対象データ無し
        try{
            // The false argument to StreamWriter truncates any existing file rather than
            // appending.
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                // The status text is set before the first line is written.
                MessageText("メッシュ内運土CSVファイル書出し中");
                // sw3 picks the volume basis: 0 divides by rit1, 2 scales by rit2/rit1, and 1
                // keeps stored values. Any other value writes no title line and applies no
                // conversion, but the rows are still written.
                if (sw3==0) sw.WriteLine("\"メッシュ内運土一覧表（地山）\"");
                if (sw3==1) sw.WriteLine("\"メッシュ内運土一覧表（換算）\"");
                if (sw3==2) sw.WriteLine("\"メッシュ内運土一覧表（運搬中）\"");
                // The header order here must match the order in which each data row is assembled
                // further down; change both together.
                str = "\"工区番号\",\"Ｉ\",\"Ｊ\"";
                str+=",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
                str+=",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
                // Names 1..13 give thirteen cut columns; name 0 and name 14 never appear, and the
                // cut total stands in the slot of index 15.
                for(n=1;n<14;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"切 土 計\"";
                // Names 16..18 give three fill columns, followed by the fill total that
                // corresponds to index 19.
                for(n=16;n<19;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"盛 土 計\"";
                str+=",\"距離(ｍ)\"";
                // Only the label changes with ktsw; the value written under it is rt, unchanged.
                if(vdc.ktsw==1) str+=",\"勾配(度)\"";
                else            str+=",\"勾配(％)\"";
                str+=",\"仕 事 量\"";
                sw.WriteLine(str);
                // These reset values are overwritten by the next if/else, so only its branches
                // matter.
                ii=0;im=0;ig=0;
                // With no vkkg entries, ii=-1 and im=0 make the loop below run exactly once with
                // ig=-1, which selects the records of section 0.
                if(vkkg.Count==0){ii=-1;im=0;}
                else{ii=0;im=vkkg.Count;}
                for(ig=ii;ig<im;ig++){
                    if(ig>=0){
                        // Entries whose pn is zero or negative are not sections and are passed
                        // over.
                        if(vkkg[ig].pn<=0)continue;
                        i0=vkkg[ig].pn;
                        // This scans earlier entries for the same pn; a hit stops n short of ig,
                        // and the group is skipped. For pn values 2,1,2 the sections come out as 2
                        // then 1, each once.
                        for(n=ii;n<ig;n++){if(i0==vkkg[n].pn)break;}
                        if(n<ig)continue;
                    }
                    else{i0=0;}
                    // All records are scanned for each section, so records come out grouped by
                    // section in vkkg order. Records whose k matches no listed section are never
                    // written.
                    for(n=0;n<vmt.Count;n++){
                        // A negative k excludes the record in every case.
                        if(vmt[n].k<0)continue;
                        if(vmt[n].k!=i0)continue;
                        // Both the stored cut total v[15] and fill total v[19] must be at least
                        // 1e-7, checked before any conversion. A record with only cut or only fill
                        // is left out.
                        if(vmt[n].v[15]<1e-7)continue;
                        if(vmt[n].v[19]<1e-7)continue;
                        // Built from the list entry through the mtdata constructor; everything
                        // below works on prcd.
                        prcd=new mtdata(vmt[n]);
                        // Divides every index 0..19 by rit1; a rit1 below 1e-7 zeroes that column
                        // instead of dividing. Example: v=120, rit1=1.2 gives 100.00.
                        if(sw3==0){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]/vds.rit1[m],2);
                            }
                        }
                        // Multiplies by rit2/rit1. Example: v=120, rit1=1.2, rit2=1.5 gives
                        // 150.00; a rit1 below 1e-7 again zeroes the column.
                        if(sw3==2){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]*vds.rit2[m]/vds.rit1[m],2);
                            }
                        }
                        // The cut total is rebuilt from the columns after they are rounded, so the
                        // printed total equals the sum of the printed columns. Example: 10.004 and
                        // 20.004 become 10.00 + 20.00 = 30.00.
                        prcd.v[15]=0;
                        for(m=1;m<14;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[15]+=prcd.v[m];
                        }
                        // The fill total is rebuilt the same way from indexes 16..18.
                        prcd.v[19]=0;
                        for(m=16;m<19;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[19]+=prcd.v[m];
                        }
                        // vt follows the rebuilt cut total.
                        prcd.vt=prcd.v[15];
                        // Distance is rounded to 3 places before the work is computed, so the work
                        // matches the distance shown in the file.
                        prcd.lt=marume(prcd.lt,3);
                        // Work per column is volume times distance, rounded to 5 places. Example:
                        // v=30.00, lt=12.345 gives 370.35.
                        for(m=0;m<20;m++){
                            prcd.w[m]=marume(prcd.v[m]*prcd.lt,5);
                        }
                        // Work totals are resummed from the cut and fill columns only; w[0] and
                        // w[14] are computed but never summed.
                        prcd.w[15]=0;
                        prcd.w[19]=0;
                        for(m=1;m<14;m++){prcd.w[15]+=prcd.w[m];}
                        for(m=16;m<19;m++){prcd.w[19]+=prcd.w[m];}
                        // Only the cut-side work total reaches the file, as the last column.
                        prcd.wt=prcd.w[15];
                        // The section and mesh indices are written as plain integers.
                        str=string.Format("{0},{1},{2}",prcd.k,prcd.i,prcd.j);
                        // Both coordinate triples use 4 decimals.
                        str+=","+num_to_str(prcd.xc,4);
                        str+=","+num_to_str(prcd.yc,4);
                        str+=","+num_to_str(prcd.zc,4);
                        str+=","+num_to_str(prcd.xb,4);
                        str+=","+num_to_str(prcd.yb,4);
                        str+=","+num_to_str(prcd.zb,4);
                        for(m=1;m<14;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[15],2);
                        for(m=16;m<19;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[19],2);
                        str+=","+num_to_str(prcd.lt,3);
                        // rt is written to 6 decimals under the slope heading chosen above.
                        str+=","+num_to_str(prcd.rt,6);
                        str+=","+num_to_str(prcd.wt,5);
                        sw.WriteLine(str);
                        // The count is incremented only after the line is written.
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            // Any exception while opening or writing shows its message and returns -1, the same
            // value as the empty-list case, so callers cannot tell the two apart by the return
            // value.
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  ブロック内運土一覧表　CSV　ファイル作成
	 */
    int csv_bt_write(string fname,int sw3) {
        // The block writer follows the same sequence as the mesh writer, but over vbt; only the
        // identity columns differ.
        int cont=0;// 書出し件数 
        string str="";
        btdata prcd=new btdata();
        int n=0;int m=0;int ii=0;
        int i0=0;int im=0;int ig=0;
        // An empty vbt returns -1 without touching the file.
        if(vbt.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("ブロック内運土CSVファイル書出し中");
                if (sw3==0) sw.WriteLine("\"ブロック内運土一覧表（地山）\"");
                if (sw3==1) sw.WriteLine("\"ブロック内運土一覧表（換算）\"");
                if (sw3==2) sw.WriteLine("\"ブロック内運土一覧表（運搬中）\"");
                str = "\"工区番号\",\"B.No\",\"Imin\",\"Jmin\",\"Imax\",\"Jmax\"";
                str+=",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
                str+=",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
                for(n=1;n<14;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"切 土 計\"";
                for(n=16;n<19;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"盛 土 計\"";
                str+=",\"距離(ｍ)\"";
                if(vdc.ktsw==1) str+=",\"勾配(度)\"";
                else            str+=",\"勾配(％)\"";
                str+=",\"仕 事 量\"";
                sw.WriteLine(str);
                ii=0;im=0;ig=0;
                // Section selection and de-duplication work exactly as in the mesh writer: section
                // 0 alone when vkkg is empty, otherwise each positive pn once in first-seen order.
                if(vkkg.Count==0){ii=-1;im=0;}
                else{ii=0;im=vkkg.Count;}
                for(ig=ii;ig<im;ig++){
                    if(ig>=0){
                        if(vkkg[ig].pn<=0)continue;
                        i0=vkkg[ig].pn;
                        for(n=ii;n<ig;n++){if(i0==vkkg[n].pn)break;}
                        if(n<ig)continue;
                    }
                    else{i0=0;}
                    for(n=0;n<vbt.Count;n++){
                        if(vbt[n].k<0)continue;
                        if(vbt[n].k!=i0)continue;
                        // Blocks without both a positive cut total and a positive fill total are
                        // omitted.
                        if(vbt[n].v[15]<1e-7)continue;
                        if(vbt[n].v[19]<1e-7)continue;
                        prcd=new btdata(vbt[n]);
                        // The volume basis conversion is the same as in the mesh writer, including
                        // zeroing when rit1 is below 1e-7.
                        if(sw3==0){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]/vds.rit1[m],2);
                            }
                        }
                        if(sw3==2){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]*vds.rit2[m]/vds.rit1[m],2);
                            }
                        }
                        // Totals are rebuilt from the rounded columns so that the row sums agree.
                        prcd.v[15]=0;
                        for(m=1;m<14;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[15]+=prcd.v[m];
                        }
                        prcd.v[19]=0;
                        for(m=16;m<19;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[19]+=prcd.v[m];
                        }
                        prcd.vt=prcd.v[15];
                        // Distance is rounded before the work products are formed.
                        prcd.lt=marume(prcd.lt,3);
                        for(m=0;m<20;m++){
                            prcd.w[m]=marume(prcd.v[m]*prcd.lt,5);
                        }
                        prcd.w[15]=0;
                        prcd.w[19]=0;
                        for(m=1;m<14;m++){prcd.w[15]+=prcd.w[m];}
                        for(m=16;m<19;m++){prcd.w[19]+=prcd.w[m];}
                        prcd.wt=prcd.w[15];
                        // The block number and the min/max I,J range come straight from the
                        // record.
                        str=string.Format("{0},{1},{2},{3},{4},{5}",
                            prcd.k,prcd.no,prcd.iS,prcd.jS,prcd.iE,prcd.jE);
                        str+=","+num_to_str(prcd.xc,4);
                        str+=","+num_to_str(prcd.yc,4);
                        str+=","+num_to_str(prcd.zc,4);
                        str+=","+num_to_str(prcd.xb,4);
                        str+=","+num_to_str(prcd.yb,4);
                        str+=","+num_to_str(prcd.zb,4);
                        for(m=1;m<14;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[15],2);
                        for(m=16;m<19;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[19],2);
                        str+=","+num_to_str(prcd.lt,3);
                        // The slope value is written to 6 decimals regardless of whether the
                        // header says degrees or percent.
                        str+=","+num_to_str(prcd.rt,6);
                        str+=","+num_to_str(prcd.wt,5);
                        sw.WriteLine(str);
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  ブロック間自動運土一覧表　CSV　ファイル作成
	 */
    int csv_at_write(string fname,int sw3) {
        // The automatic inter-block writer reads vat, and each row names a cut source and a fill
        // destination.
        int cont=0;// 書出し件数 
        string str="";
        atdata prcd=new atdata();
        int n=0;int m=0;int ii=0;
        int i0=0;int im=0;int ig=0;
        // An empty vat returns -1 before any file is opened.
        if(vat.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("ブロック間自動運土CSVファイル書出し中");
                if (sw3==0) sw.WriteLine("\"ブロック間自動運土一覧表（地山）\"");
                if (sw3==1) sw.WriteLine("\"ブロック間自動運土一覧表（換算）\"");
                if (sw3==2) sw.WriteLine("\"ブロック間自動運土一覧表（運搬中）\"");
                // The cut and fill source columns sit between the section and the coordinate
                // triples, and the header ends with a detour column.
                str = "\"工区番号\",\"切土番号\"";
                str+=",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
                str+=",\"盛土番号\"";
                str+=",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
                for(n=1;n<14;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"切 土 計\"";
                for(n=16;n<19;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"盛 土 計\"";
                str+=",\"距離(ｍ)\"";
                if(vdc.ktsw==1) str+=",\"勾配(度)\"";
                else            str+=",\"勾配(％)\"";
                str+=",\"仕 事 量\",\"迂回経由点\"";
                sw.WriteLine(str);
                ii=0;im=0;ig=0;
                // Sections are chosen as in the other haul writers.
                if(vkkg.Count==0){ii=-1;im=0;}
                else{ii=0;im=vkkg.Count;}
                for(ig=ii;ig<im;ig++){
                    if(ig>=0){
                        if(vkkg[ig].pn<=0)continue;
                        i0=vkkg[ig].pn;
                        for(n=ii;n<ig;n++){if(i0==vkkg[n].pn)break;}
                        if(n<ig)continue;
                    }
                    else{i0=0;}
                    for(n=0;n<vat.Count;n++){
                        if(vat[n].k<0)continue;
                        if(vat[n].k!=i0)continue;
                        // Rows lacking a positive cut or fill total are skipped even though the
                        // source and destination may be placeholders.
                        if(vat[n].v[15]<1e-7)continue;
                        if(vat[n].v[19]<1e-7)continue;
                        prcd=new atdata(vat[n]);
                        // The conversion by basis is identical to the other writers.
                        if(sw3==0){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]/vds.rit1[m],2);
                            }
                        }
                        if(sw3==2){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]*vds.rit2[m]/vds.rit1[m],2);
                            }
                        }
                        // Subtotals are recomputed after rounding.
                        prcd.v[15]=0;
                        for(m=1;m<14;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[15]+=prcd.v[m];
                        }
                        prcd.v[19]=0;
                        for(m=16;m<19;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[19]+=prcd.v[m];
                        }
                        prcd.vt=prcd.v[15];
                        // Distance is rounded to 3 places, then the work is recomputed per column.
                        prcd.lt=marume(prcd.lt,3);
                        for(m=0;m<20;m++){
                            prcd.w[m]=marume(prcd.v[m]*prcd.lt,5);
                        }
                        prcd.w[15]=0;
                        prcd.w[19]=0;
                        for(m=1;m<14;m++){prcd.w[15]+=prcd.w[m];}
                        for(m=16;m<19;m++){prcd.w[19]+=prcd.w[m];}
                        prcd.wt=prcd.w[15];
                        // Each row starts with the section number, not quoted.
                        str=prcd.k.ToString();
                        // A negative ck writes the quoted shortage marker plus three empty fields,
                        // keeping later columns aligned with the header.
                        if(prcd.ck<0){
                            str+=",\"不足\",,,";
                        }
                        else{
                            // ck selects the cut-side label: 0 gives the block number from
                            // vbv[cn], and 1 gives a bare H. Any other value gives S plus the
                            // vhio[cn] number padded to width 3, e.g. 7 becomes "S  7".
                            if(prcd.ck==0){
                                str+=","+vbv[prcd.cn].no.ToString();
                            }
                            else if(prcd.ck==1){
                                str+=",H";
                            }
                            else{
                                str+=",S"+string.Format("{0,3}",vhio[prcd.cn].no);
                            }
                            str+=","+num_to_str(prcd.xc,4);
                            str+=","+num_to_str(prcd.yc,4);
                            str+=","+num_to_str(prcd.zc,4);
                        }
                        // A negative bk writes the quoted surplus-soil marker and three empty
                        // fields in place of the fill number and coordinates.
                        if(prcd.bk<0){
                            str+=",\"残土\",,,";
                        }
                        else{
                            // bk selects the fill-side label: 0 reads vbv[bn], and 2 writes H plus
                            // the vhout[bn] number padded to width 3. Any other value writes S
                            // plus the vhio[bn] number.
                            if(prcd.bk==0){
                                str+=","+vbv[prcd.bn].no.ToString();
                            }
                            else if(prcd.bk==2){
                                str+=",H"+string.Format("{0,3}",vhout[prcd.bn].no);
                            }
                            else{
                                str+=",S"+string.Format("{0,3}",vhio[prcd.bn].no);
                            }
                            str+=","+num_to_str(prcd.xb,4);
                            str+=","+num_to_str(prcd.yb,4);
                            str+=","+num_to_str(prcd.zb,4);
                        }
                        // Volume columns are written for every row, including rows with a shortage
                        // or surplus end.
                        for(m=1;m<14;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[15],2);
                        for(m=16;m<19;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[19],2);
                        // Distance, slope, work and detour points are written only when both ends
                        // exist; otherwise the line ends after the fill total.
                        if((prcd.ck>=0)&&(prcd.bk>=0)){
                            str+=","+num_to_str(prcd.lt,3);
                            str+=","+num_to_str(prcd.rt,6);
                            str+=","+num_to_str(prcd.wt,5);
                            // Each stored detour entry is written plus one, so a stored 0 appears
                            // as 1.
                            for(m=0;m<prcd.ku.Count;m++){
                                str+=","+(prcd.ku[m]+1).ToString();
                            }
                        }
                        sw.WriteLine(str);
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  ブロック間手動運土一覧表　CSV　ファイル作成
	 */
    int csv_st_write(string fname,int sw3) {
        // The manual inter-block writer reads vst and adds a group number; both ends are always
        // written.
        int cont=0;// 書出し件数 
        string str="";
        stdata prcd=new stdata();
        int n=0;int m=0;int ii=0;
        int i0=0;int im=0;int ig=0;
        // An empty vst returns -1 without creating the file.
        if(vst.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("ブロック間手動運土CSVファイル書出し中");
                if (sw3==0) sw.WriteLine("\"ブロック間手動運土一覧表（地山）\"");
                if (sw3==1) sw.WriteLine("\"ブロック間手動運土一覧表（換算）\"");
                if (sw3==2) sw.WriteLine("\"ブロック間手動運土一覧表（運搬中）\"");
                // Compared with the automatic list, this header inserts a group-number column
                // after the section.
                str = "\"工区番号\",\"グループ番号\",\"切土番号\"";
                str+=",\"Ｘｃ\",\"Ｙｃ\",\"Ｚｃ\"";
                str+=",\"盛土番号\"";
                str+=",\"Ｘｂ\",\"Ｙｂ\",\"Ｚｂ\"";
                for(n=1;n<14;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"切 土 計\"";
                for(n=16;n<19;n++){str += ",\"" + vds.name[n] + "\"";}
                str+=",\"盛 土 計\"";
                str+=",\"距離(ｍ)\"";
                if(vdc.ktsw==1) str+=",\"勾配(度)\"";
                else            str+=",\"勾配(％)\"";
                str+=",\"仕 事 量\",\"迂回経由点\"";
                sw.WriteLine(str);
                ii=0;im=0;ig=0;
                // Sections are selected and de-duplicated as in the other haul writers.
                if(vkkg.Count==0){ii=-1;im=0;}
                else{ii=0;im=vkkg.Count;}
                for(ig=ii;ig<im;ig++){
                    if(ig>=0){
                        if(vkkg[ig].pn<=0)continue;
                        i0=vkkg[ig].pn;
                        for(n=ii;n<ig;n++){if(i0==vkkg[n].pn)break;}
                        if(n<ig)continue;
                    }
                    else{i0=0;}
                    for(n=0;n<vst.Count;n++){
                        if(vst[n].k<0)continue;
                        if(vst[n].k!=i0)continue;
                        // Only records with positive cut and fill totals are exported.
                        if(vst[n].v[15]<1e-7)continue;
                        if(vst[n].v[19]<1e-7)continue;
                        prcd=new stdata(vst[n]);
                        // The volume basis conversion is the same as in the other haul writers.
                        if(sw3==0){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]/vds.rit1[m],2);
                            }
                        }
                        if(sw3==2){
                            for(m=0;m<20;m++){
                                if(vds.rit1[m]<1e-7)prcd.v[m]=0;
                                else prcd.v[m]=marume(prcd.v[m]*vds.rit2[m]/vds.rit1[m],2);
                            }
                        }
                        // Totals are rebuilt from the rounded columns.
                        prcd.v[15]=0;
                        for(m=1;m<14;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[15]+=prcd.v[m];
                        }
                        prcd.v[19]=0;
                        for(m=16;m<19;m++){
                            prcd.v[m]=marume(prcd.v[m],2);
                            prcd.v[19]+=prcd.v[m];
                        }
                        prcd.vt=prcd.v[15];
                        // The rounded distance feeds the per-column work values.
                        prcd.lt=marume(prcd.lt,3);
                        for(m=0;m<20;m++){
                            prcd.w[m]=marume(prcd.v[m]*prcd.lt,5);
                        }
                        prcd.w[15]=0;
                        prcd.w[19]=0;
                        for(m=1;m<14;m++){prcd.w[15]+=prcd.w[m];}
                        for(m=16;m<19;m++){prcd.w[19]+=prcd.w[m];}
                        prcd.wt=prcd.w[15];
                        // The section and group number open the row.
                        str=string.Format("{0},{1}",prcd.k,prcd.g);
                        // The cut label uses the same codes as the automatic list (0 block, 1 H,
                        // otherwise S with the vhio number), but with no shortage branch.
                        if(prcd.ck==0){
                            str+=","+vbv[prcd.cn].no.ToString();
                        }
                        else if(prcd.ck==1){
                            str+=",H";
                        }
                        else{
                            str+=",S"+string.Format("{0,3}",vhio[prcd.cn].no);
                        }
                        str+=","+num_to_str(prcd.xc,4);
                        str+=","+num_to_str(prcd.yc,4);
                        str+=","+num_to_str(prcd.zc,4);

                        // The fill label uses the codes 0 block, 2 H with the vhout number,
                        // otherwise S with the vhio number.
                        if(prcd.bk==0){
                            str+=","+vbv[prcd.bn].no.ToString();
                        }
                        else if(prcd.bk==2){
                            str+=",H"+string.Format("{0,3}",vhout[prcd.bn].no);
                        }
                        else{
                            str+=",S"+string.Format("{0,3}",vhio[prcd.bn].no);
                        }

                        // The fill coordinates are written unconditionally here.
                        str+=","+num_to_str(prcd.xb,4);
                        str+=","+num_to_str(prcd.yb,4);
                        str+=","+num_to_str(prcd.zb,4);
                        for(m=1;m<14;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[15],2);
                        for(m=16;m<19;m++){str+=","+num_to_str(prcd.v[m],2);}
                        str+=","+num_to_str(prcd.v[19],2);
                        // Distance, slope and work are always written, because every manual row
                        // has both ends.
                        str+=","+num_to_str(prcd.lt,3);
                        str+=","+num_to_str(prcd.rt,6);
                        str+=","+num_to_str(prcd.wt,5);
                        // Detour points are appended as 1-based numbers, one field each, so rows
                        // can differ in length.
                        for(m=0;m<prcd.ku.Count;m++){
                            str+=","+(prcd.ku[m]+1).ToString();
                        }
                        sw.WriteLine(str);
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  搬出ブロック一覧表　CSV　ファイル作成
	 */
    int csv_hout_write(string fname) {
        // The haul-out writer lists every vhout entry in list order, with no section grouping and
        // no volume filter.
        int cont=0;// 書出し件数 
        string str="";
        int n=0;
        // An empty vhout returns -1 before the file is opened.
        if(vhout.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("搬出ブロックCSVファイル書出し中");
                sw.WriteLine("\"搬出ブロック一覧表\"");
                sw.WriteLine("\"工区番号\",\"ブロック番号\",\"搬出土量\"" +
                    ",\"Ｘ座標値\",\"Ｙ座標値\",\"Ｚ座標値\",\"搬 出 土 名 称\"");
                for(n=0;n<vhout.Count;n++){
                    // The section number and the block number are written as plain integers.
                    str=string.Format("{0},{1}",vhout[n].kn,vhout[n].no);
                    // The volume is written to 2 decimals and the coordinates to 4.
                    str+=","+num_to_str(vhout[n].v,2);
                    str+=","+num_to_str(vhout[n].xh,4);
                    str+=","+num_to_str(vhout[n].yh,4);
                    str+=","+num_to_str(vhout[n].zh,4);
                    // The name is wrapped in double quotes as the last field.
                    str+=",\"" + vhout[n].name + "\"";
                    sw.WriteLine(str);
                    cont++;
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  搬入ブロック一覧表　CSV　ファイル作成
	 */
    int csv_hio_write(string fname) {
        // The haul-in writer lists every vhio entry with its total and its thirteen soil columns.
        int cont=0;// 書出し件数 
        string str="";
        int n=0;int m=0;
        // An empty vhio returns -1 without writing.
        if(vhio.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("搬入ブロックCSVファイル書出し中");
                sw.WriteLine("\"搬入ブロック一覧表\"");
                // The initial-volume total precedes the soil columns named by vds.name 1..13.
                str = "\"工区番号\",\"ブロック番号\",\"初期土量\"";
                for(m=1;m<14;m++){str += ",\"" + vds.name[m] + "\"";}
                str+=",\"Ｘ座標値\",\"Ｙ座標値\",\"Ｚ座標値\"";
                str+=",\"搬 入 土 名 称\"";
                sw.WriteLine(str);
                for(n=0;n<vhio.Count;n++){
                    // This writes back into the vhio entries themselves: v[1..13] are rounded to 2
                    // places, and their sum is stored in v[15] and vs. Calling the export
                    // therefore changes the held data. Example: 1.234 and 2.345 become 1.23 and
                    // 2.35, total 3.58.
                    vhio[n].v[15]=0;
                    for(m=1;m<14;m++){
                        vhio[n].v[m]=marume(vhio[n].v[m],2);
                        vhio[n].v[15]+=vhio[n].v[m];
                    }
                    vhio[n].vs=vhio[n].v[15];
                    str=string.Format("{0},{1}",vhio[n].kn,vhio[n].no);
                    // The written total is the freshly rebuilt sum, so it matches the columns that
                    // follow.
                    str+=","+num_to_str(vhio[n].vs,2);
                    for(m=1;m<14;m++){str+=","+num_to_str(vhio[n].v[m],2);}
                    str+=","+num_to_str(vhio[n].xh,4);
                    str+=","+num_to_str(vhio[n].yh,4);
                    str+=","+num_to_str(vhio[n].zh,4);
                    str+=",\"" + vhio[n].name + "\"";
                    sw.WriteLine(str);
                    cont++;
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  工区境界点リスト　CSV　ファイル作成
	 */
    int csv_kkt_write(string fname) {
        // The section boundary point writer lists vkkt points.
        int cont=0;// 書出し件数 
        int n=0;
        // An empty vkkt returns -1 before any file work.
        if(vkkt.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("工区境界点CSVファイル書出し中");
                sw.WriteLine("\"工区境界点リスト\"");
                sw.WriteLine("\"番号\",\"Ｘ座標値\",\"Ｙ座標値\"");
                for(n=0;n<vkkt.Count;n++){
                    // Only points with a positive number are written, and are counted; others are
                    // skipped silently.
                    if(vkkt[n].pn>0){
                        // The WriteLine overload with a format and arguments builds the row;
                        // coordinates go to 4 decimals.
                        sw.WriteLine("{0},{1},{2}",vkkt[n].pn,num_to_str(vkkt[n].px,4),num_to_str(vkkt[n].py,4)); 
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;

    }
	/*
	 *  工区境界線リスト　CSV　ファイル作成
	 */
    int csv_kkl_write(string fname) {
        // The section boundary line writer lists vkkl lines as number, start and end.
        int cont=0;// 書出し件数 
        int n=0;
        // An empty vkkl returns -1 without touching the file.
        if(vkkl.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("工区境界線CSVファイル書出し中");
                sw.WriteLine("\"工区境界線リスト\"");
                // The header labels the ends as number minus one; ls and le are written exactly as
                // stored.
                sw.WriteLine("\"番号\",\"始点番号－１\",\"終点番号－１\"");
                for(n=0;n<vkkl.Count;n++){
                    // Lines numbered zero or below are left out and not counted.
                    if(vkkl[n].ln>0){
                        sw.WriteLine("{0},{1},{2}",vkkl[n].ln,vkkl[n].ls,vkkl[n].le);
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  計画境界点リスト　CSV　ファイル作成
	 */
    int csv_pkt_write(string fname) {
        // The plan boundary point writer mirrors the section point writer, reading vpkt.
        int cont=0;// 書出し件数 
        int n=0;
        // An empty vpkt returns -1.
        if(vpkt.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("計画境界点CSVファイル書出し中");
                sw.WriteLine("\"計画境界点リスト\"");
                sw.WriteLine("\"番号\",\"Ｘ座標値\",\"Ｙ座標値\"");
                for(n=0;n<vpkt.Count;n++){
                    // Only positively numbered points appear in the file.
                    if(vpkt[n].pn>0){
                        sw.WriteLine("{0},{1},{2}",vpkt[n].pn,num_to_str(vpkt[n].px,4),num_to_str(vpkt[n].py,4)); 
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
	/*
	 *  計画境界線リスト　CSV　ファイル作成
	 */
    int csv_pkl_write(string fname) {
        // The plan boundary line writer mirrors the section line writer, reading vpkl.
        int cont=0;// 書出し件数 
        int n=0;
        // An empty vpkl returns -1 before the file is opened.
        if(vpkl.Count==0)return -1;// 対象データ無し
        try{
            Encoding enc=Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw=new StreamWriter(fname,false,enc)){
                MessageText("計画境界線CSVファイル書出し中");
                sw.WriteLine("\"計画境界線リスト\"");
                sw.WriteLine("\"番号\",\"始点番号－１\",\"終点番号－１\"");
                for(n=0;n<vpkl.Count;n++){
                    // Lines with a non-positive number are skipped; the start and end are written
                    // unchanged.
                    if(vpkl[n].ln>0){
                        sw.WriteLine("{0},{1},{2}",vpkl[n].ln,vpkl[n].ls,vpkl[n].le);
                        cont++;
                    }
                }
                sw.Close();
            }
        }
        catch(Exception e1){
            MsgBox(e1.Message);return -1;
        }
        return cont;
    }
}
}
