using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// File > 上書き保存 / 名前を付けて保存 (vd6_write, once the licence check has passed) and File > 開く (vd6_read).
public class Vd6Tests
{
    // The MainForm fields that vd6_read sets from the file.
    static readonly string[] Saved = ("vdz vdc vds lb rb vdsp vdenv lydata vkh vmv vmv1 vmv2 vmvp vbv vbv1 vbv2 vbv3 vmt vbt vst svld vat avld " +
        "vsgt vsgl vukt vkkt vkkl vkkg vpkt vpkl vhout vhout3 vhio vhio3 vdfrm vlkh vlmv vlmt vlbv vlbt vltr vlhy vdkh vdcb vdv vdmv vdmt vdbv " +
        "vdbt vdtr vdhy vdmp vdbp tki_inf cnt_inf cnt_pos cnt_posc cnt_pltsw cnt_csize cnt_fmsw vdsp2 g2 k2 pvhout pvhio vbplace vdplace vdist vkt").Split(' ');
    /// <summary>
    /// Entries are matched as the declaring type's name, a dot, then the field name, and Fields
    /// drops them, so Fill never sets them and Same never compares them.
    /// </summary>
    static readonly string[] NotInFile = { "hout.vs", "dcinf.vs_dsw", "dcinf.vs_dso" };
    /// <summary>
    /// Only public instance fields are walked, so properties, statics and private fields are
    /// neither filled nor compared.
    /// </summary>
    static FieldInfo[] Fields(Type t) => t.GetFields(BindingFlags.Public | BindingFlags.Instance)
        .Where(f => !NotInFile.Contains(f.DeclaringType.Name + "." + f.Name)).ToArray();

    /// <summary>
    /// Shared by every Fill call, so each filled value differs from the one before.
    /// </summary>
    int c;
    // A different value in every field; ints stay in 1..97 (below the packed flags), lists get 2 rows (ku 70 values).
    object Fill(object o, Type t)
    {
        c++;
        // c = 96 gives 97 and c = 97 gives 1.
        if (t == typeof(int)) return c % 97 + 1;
        // Even counts turn negative, for example c = 4 gives -1.333… and c = 3 gives 1.0.
        if (t == typeof(double)) return (c % 2 == 0 ? -c : c) / 3.0;
        if (t == typeof(bool)) return c % 2 == 0;
        if (t == typeof(string)) return "名" + c;
        // Arrays keep their existing length and are filled element by element, so they must
        // already exist on the object.
        if (t.IsArray) { var a = (Array)o; for (int i = 0; i < a.Length; i++) a.SetValue(Fill(a.GetValue(i), t.GetElementType()), i); return a; }
        // A null object is built with the type's parameterless constructor before its fields are
        // filled.
        o = o ?? Activator.CreateInstance(t);
        // This assumes the list has exactly one generic argument.
        if (o is IList l) { var et = t.GetGenericArguments()[0]; for (int i = 0; i < (et == typeof(int) ? 70 : 2); i++) l.Add(Fill(null, et)); return l; }
        // Any other type is filled recursively through its public fields.
        foreach (var f in Fields(t)) f.SetValue(o, Fill(f.GetValue(o), f.FieldType));
        return o;
    }

    /// <summary>
    /// Builds a path such as vdz.a[1].b so a failing assertion names the exact field.
    /// </summary>
    static void Same(object a, object b, string p)
    {
        // Doubles are compared exactly, so a saved value must read back bit for bit.
        if (a == null || b == null || a is string || a.GetType().IsPrimitive) Assert.True(Equals(a, b), $"{p}: {a} != {b}");
        else if (a is IList la) { var lb = (IList)b; Assert.True(la.Count == lb.Count, p + ".Count"); for (int i = 0; i < la.Count; i++) Same(la[i], lb[i], $"{p}[{i}]"); }
        else foreach (var f in Fields(a.GetType())) Same(f.GetValue(a), f.GetValue(b), p + "." + f.Name);
    }

    /// <summary>
    /// Both forms start from the same defaults before filling or reading.
    /// </summary>
    static MainForm NewForm() { var f = new MainForm(); f.init_param(); return f; }

    [Fact]
    public void SavedProjectReadsBackEqual()
    {
        var src = NewForm();
        foreach (var n in Saved) { var f = typeof(MainForm).GetField(n); f.SetValue(src, Fill(f.GetValue(src), f.FieldType)); }
        src.vdc.CSVRun_SW = 1; src.vdc.Marume_SW = 1; src.vdz.mmm = 1; src.venv.Cal3Switch = 1;   // packed into calsw, zhen, mnsw
        src.vdsp.kno = src.vkkg[0].pn;      // kept only when it is a listed zone number
        var d = src.vdsp;                   // one view at a time, as mdsp_dat leaves it
        d.khsw = 1; d.mvsw = d.mvvsw = d.bvsw = d.bvvsw = d.mtsw = d.btsw = d.stsw = d.atsw = d.c = 0;
        string path = Path.GetTempFileName();
        Assert.True(src.vd6_write(path));
        var dst = NewForm();
        Assert.True(dst.vd6_read(path, 0));
        foreach (var n in Saved) Same(typeof(MainForm).GetField(n).GetValue(src), typeof(MainForm).GetField(n).GetValue(dst), n);
        // venv is not listed in Saved, so its packed switch is checked here.
        Assert.Equal(1, dst.venv.Cal3Switch);
        // Reached only when every assertion above passes.
        File.Delete(path);
    }

    [Fact]
    public void WriteIntoMissingFolderFails()
    {
        var t = new System.Windows.Forms.Timer { Interval = 100 };   // closes the message box
        // Runs on the UI thread and closes every open modal form, so vd6_write cannot block the
        // test.
        t.Tick += (s, e) => { foreach (var m in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToArray()) m.Close(); };
        t.Start();
        // The random folder is never created, so the write must report failure.
        Assert.False(NewForm().vd6_write(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "x.vd6")));
        t.Dispose();
    }
}
