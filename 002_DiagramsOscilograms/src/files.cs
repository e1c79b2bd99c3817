/*
 * Groups string constants for file-type names, device types and the command keys used to
 * recalculate graphics and oscillogram streams, so callers compare against shared values instead
 * of literals.
 */
namespace DiagramsOscilograms
{/// <summary>
 /// Константы для типов файлов
 /// </summary>
  public static class files
    {
        public static string svrgstream = "svrgstream";
        public static string svstream = "svstream";
        /// <summary>
        /// The value "contsin" contains "cont", the substring WebMethodes checks to route a
        /// downloaded file to CallBackConvertCont.
        /// </summary>
        public static string constsin = "contsin";
    }
  public static class type
    {
        public static string oscillograph = "oscillograph";
        public static string registrator = "registrator";
    }
  /// <summary>
  /// Константы для камманд перерасчета размеров графики 
  /// </summary>
  public static class RecalcType
  {
      public static string Xplus = "Xplus";
      public static string Yplus = "Yplus";
      public static string Xminus = "Xminus";
      public static string Yminus = "Yminus";
      public static string Xravno = "Xravno";
      public static string Yravno = "Yravno";
      public static string Resize = "Resize";
      /// <summary>
      /// All four move commands hold "Resize", the same value as Resize, so a handler comparing
      /// strings cannot tell them apart from a resize.
      /// </summary>
      public static string MooveXright = "Resize";
      public static string MooveXleft = "Resize";
      public static string MooveYup = "Resize";
      public static string MooveYdown = "Resize";
      public static string Refresh = "Refresh";
      /// <summary>
      /// The value "RefreshRectangles" differs from the field name, so matching must use the value.
      /// </summary>
      public static string RecalcRectangles = "RefreshRectangles";
  }
  /// <summary>
  /// Константы для камманд перерасчета потоков осциллограмм
  /// </summary>
  public static class PotoksConvertType
  {
      public static string Refresh = "Refresh";
      public static string Remove = "Remove";
      public static string Add = "Add";
  }
}
