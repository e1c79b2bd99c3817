using System.Reflection;
using System.Runtime.CompilerServices;

// Версия оболочки сравнивается с версией GaltaNex.exe на сервере обновлений.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("GaltaNex.Tests")]
