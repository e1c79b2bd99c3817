/*
 * Checks whether the shared Language value is Russian or English; the instance itself serves only
 * for a null check, because Language is read statically.
 */
using System;

namespace DranoVan.Tools
{
  public static class LocalizationClassExpansion
  {
    public static bool IsRu(this LocalizationClass parent)
    {
      if (parent == null)
      {
        return false;
      }
      return LocalizationClass.Language.Equals("ru-RU");
    }

    public static bool IsEn(this LocalizationClass parent)
    {
      if (parent == null)
      {
        return false;
      }
      return LocalizationClass.Language.Equals("en-US");
    }
  }
}
