using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("IECForm.Tests")]
