/*
 * Resolves display text from a static string property on a resource type, so an attribute can name
 * a resource entry instead of holding literal text; Description performs the lookup again on every
 * read.
 */
using System;
using System.Reflection;

namespace Ralvevel.Frameworks.Relay
{
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class ResourceDescriptionAttribute : Attribute
  {
    private readonly Type Type;
    private readonly string Name;

    public ResourceDescriptionAttribute(Type resourceType, string resourceName)
    {
      this.Type = resourceType;
      this.Name = resourceName;
    }

    public string Description => ResourceDescriptionAttribute.GetResourceLookup(this.Type, this.Name);

    /// <summary>
    /// A null type or name returns null; a missing property or a non-string property throws
    /// InvalidOperationException, so a bad resource name fails at first read, not at attribute
    /// construction.
    /// </summary>
    public static string GetResourceLookup(Type resourceType, string resourceName)
    {
      if (resourceType == null || resourceName == null)
        return null;
      // Static properties of any visibility are accepted, which lets internal generated resource
      // properties resolve.
      PropertyInfo property = resourceType.GetProperty(resourceName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
      if (property == null)
        throw new InvalidOperationException(string.Format("Resource Type Does Not Have Property"));
      if (property.PropertyType != typeof (string))
        throw new InvalidOperationException(string.Format("Resource Property is Not String Type"));
      return (string) property.GetValue(null, null);
    }
  }
}
