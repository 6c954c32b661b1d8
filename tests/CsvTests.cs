/*
 * Runs VOL4Csv's conversions end to end the way a user would. Each test builds the form with the
 * conversion kind selected and fills its fields with small input files and an output path. It then
 * calls Run and reads the result back. The dir field gives every test its own random temporary
 * folder, because xUnit makes a new instance per test, so the shared names such as out.csv never
 * collide.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The five conversions, each run through VOL4Csv's own form as the user runs it.
public class CsvTests
{
    /// <summary>
    /// Outputs hold Japanese headers such as 格子点標高リスト, so they are read back as Shift_JIS.
    /// </summary>
    static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    string Make(string name, string text)
    {
        string p = Path.Combine(dir, name);
        File.WriteAllText(p, text);
        return p;
    }

    VOL4_Csv.MainForm Form(int kind, string ti, string tj)
    {
        var f = new VOL4_Csv.MainForm();
        f.Kind.SelectedIndex = kind;
        // Keta 2 matches the two-decimal numbers the assertions expect, such as 10.50.
        f.Keta.Value = 2;
        f.csv.ti.Text = ti;
        f.csv.tj.Text = tj;
        return f;
    }

    string[] Out(string p) => File.ReadAllLines(p, Sjis);

    /// <summary>
    /// A title line, a header, then I,J,plan,gen rows. Point (1,1) is absent, so GridToLayerFile
    /// expects an empty cell between 12.00 and 12.50.
    /// </summary>
    const string Grid = "title\nI,J,plan,gen\n0,0,10.0,9.0\n0,1,10.5,9.1\n0,2,11.0,9.2\n1,0,12.0,9.3\n1,2,12.5,9.4\n";

    [Fact]
    public void LayerFilesToGrid()
    {
        var f = Form(0, "5", "10");
        f.csv.tx[0].Text = Make("plan.csv", "10.5,11,12.2\n13,,14\n");
        f.csv.tx[1].Text = Make("gen.csv", "9,9.5,10\n8,8.5\n");
        f.csv.tx[16].Text = Path.Combine(dir, "out.csv");
        Assert.True(f.Run());
        var o = Out(f.csv.tx[16].Text);
        Assert.Equal("格子点標高リスト", o[0]);
        Assert.StartsWith("5,10,10.50,9.00,0.00,", o[2]);
        Assert.StartsWith("6,11,0.00,8.50,", o[6]);
    }

    [Fact]
    public void OneFileToGrid()
    {
        var f = Form(1, "0", "0");
        // With Dan 2, one file alternates the two layers line by line. In the last row, "13,,14"
        // gives plan 14.00 for (1,2), and the short "8,8.5" leaves its gen at 0.00.
        f.Dan.Value = 2;
        f.csv.tx[0].Text = Make("two.csv", "10.5,11,12.2\n9,9.5,10\n13,,14\n8,8.5\n");
        f.csv.tx[16].Text = Path.Combine(dir, "out.csv");
        Assert.True(f.Run());
        var o = Out(f.csv.tx[16].Text);
        Assert.StartsWith("0,0,10.50,9.00,0.00,", o[2]);
        Assert.StartsWith("1,2,14.00,0.00,", o[7]);
    }

    // filled as the window labels the fields for this conversion
    [Fact]
    public void GridToLayerFile()
    {
        var f = Form(2, "", "");
        // This conversion labels its own fields, so the text box is found as the one whose Top is
        // 2 pixels above the label's Top.
        TextBox Field(string label) => f.Controls.OfType<TextBox>().Single(t => t.Top == f.Controls.OfType<Label>().Single(l => l.Text == label).Top - 2);
        Field("入力ファイル").Text = Make("grid.csv", Grid);
        Field("出力ファイル").Text = Path.Combine(dir, "out.csv");
        f.Controls.OfType<CheckBox>().Single(c => c.Text == "計画高").Checked = true;
        Assert.True(f.Run());
        // Only 計画高 is checked, so the output is a plan-only table with one line per I. The missing
        // point (1,1) is left as an empty cell.
        Assert.Equal(new[] { "10.00,10.50,11.00", "12.00,,12.50" }, Out(Field("出力ファイル").Text));
    }

    [Fact]
    public void GridToSections()
    {
        var f = Form(3, "5", "5");
        f.csv.tx[0].Text = Make("grid.csv", Grid);
        f.csv.tx[1].Text = Path.Combine(dir, "out.csv");
        f.csv.cb[1].Checked = true;
        Assert.True(f.Run());
        var o = Out(f.csv.tx[1].Text);
        // The first line carries the section name and 9.00, the gen height of (0,0). The ",9999.9"
        // line after the third point of I=0 closes the section.
        Assert.Equal("\"No.0\",0.00,0.00,9.00,0.00,0,0", o[0]);
        Assert.Equal(",9999.9", o[3]);
    }

    [Fact]
    public void GridToGridSwapsAndShifts()
    {
        var f = Form(4, "100", "200");
        f.csv.tx[0].Text = Make("grid.csv", Grid);
        f.csv.tx[1].Text = Path.Combine(dir, "out.csv");
        f.csv.cb[0].Checked = f.csv.cb[3].Checked = true;
        Assert.True(f.Run());
        var o = Out(f.csv.tx[1].Text);
        Assert.StartsWith("101,200,10.50,9.10,0,", o[3]);
    }

    [Fact]
    public void MissingOutputNameIsRefused()
    {
        var f = Form(3, "", "");
        f.csv.tx[0].Text = Make("grid.csv", Grid);
        // Without an output name, Run returns false and reports on msgLabel instead of writing a
        // file.
        Assert.False(f.Run());
        Assert.Equal("横断CSVファイルのファイル名がありません", f.csv.msgLabel.Text);
    }
}
