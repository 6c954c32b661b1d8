/*
 * Gives the cursor files embedded in the assembly as byte arrays, reading the resource again on
 * each property access.
 */
using System.IO;

namespace VOL4_Win
{
    /// <summary>
    /// 埋め込みカーソル (.cur)。new Cursor(new MemoryStream(...)) で使う。
    /// </summary>
    internal class Resource1
    {
        internal static byte[] hand_p { get { return Read("hand_p.cur"); } }      //  トレーサー設置用手
        internal static byte[] hand_g { get { return Read("hand_g.cur"); } }      //  横ラテ配置用手
        internal static byte[] magnify { get { return Read("magnify.cur"); } }    //  拡大用虫眼鏡

        /// <summary>
        /// Each call copies the whole resource into a new array, so every caller gets its own copy.
        /// </summary>
        private static byte[] Read(string name)
        {
            using (Stream s = typeof(Resource1).Assembly.GetManifestResourceStream(name))
            using (MemoryStream ms = new MemoryStream())
            {
                s.CopyTo(ms);
                // ToArray returns only the bytes written, not the stream's spare buffer capacity.
                return ms.ToArray();
            }
        }
    }
}
