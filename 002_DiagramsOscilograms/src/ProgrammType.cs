/*
 * Defines two public static strings naming the program types.
 */
namespace DiagramsOscilograms
{
    public static class ProgrammType
    {
        public static string Oscillograph = "oscillograph";
        public static string Graphik = "graphik";
    }
}
