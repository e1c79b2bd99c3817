// Part of the ZRetEx stand-in (see CZRetExDoc.cs): the driver program's file ZRetEx.exe, whose
// version the driver check (022) compares with CZRetExDoc.GetVersion. The programs create
// CZRetExDoc directly; started on its own the stand-in has nothing to serve.
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0.0")]
[assembly: AssemblyProduct("ZRetEx")]

namespace ZRetEx
{
    internal static class Program
    {
        private static int Main()
        {
            return 0;
        }
    }
}
