using System.Reflection;

[assembly: AssemblyTitle("VOL4Win")]
[assembly: AssemblyProduct("VOL4Win")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

// MainForm.HaulMos.cs の using VOL4_Win.Properties; の名前空間
namespace VOL4_Win.Properties { }
