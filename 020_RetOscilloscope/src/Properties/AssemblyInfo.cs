using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RetOscilloscope.Tests")]
