using System.IO;

namespace VOL4_Odan
{
    // カーソル（002_VOL4Win/src/Resources の .cur ファイルをそのまま埋め込んでいる）
    internal static class Resource1
    {
        static byte[] cur(string name)
        {
            using (Stream s = typeof(Resource1).Assembly.GetManifestResourceStream(name + ".cur"))
            using (MemoryStream m = new MemoryStream())
            {
                s.CopyTo(m);
                return m.ToArray();
            }
        }
        internal static byte[] hand_p { get { return cur("hand_p"); } }
        internal static byte[] hand_g { get { return cur("hand_g"); } }
        internal static byte[] magnify { get { return cur("magnify"); } }
    }
}
