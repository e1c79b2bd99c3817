/*
 * Marks classes or properties with a boolean Value and combines it with one static LoadValue
 * switch shared by the whole process. IsLoadValue is true for a property only when that public
 * instance property carries the attribute, its Value is true and LoadValue is on. Each instance
 * takes the next number from a static counter as its hash code, and equality is by reference, so
 * two instances with the same Value are not equal.
 */
using System;
using System.Linq;

namespace QuaneDor.Info.Base
{
  [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
  public class ValueAttribute : System.Attribute
  {
    public static readonly ValueAttribute Default = new ValueAttribute();

    private static int _counter;
    private static bool _loadValue = false;
    private readonly int _hashCode;
    private bool _value = true;

    public ValueAttribute()
    {
      this._hashCode = _counter++;
    }

    [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
    public ValueAttribute(bool value)
    {
      this._value = value;
      this._hashCode = _counter++;
    }

    public virtual bool Value
    {
      get { return this._value; }
    }

    protected bool ValueValue
    {
      get { return this._value; }
      set { this._value = value; }
    }

    public static bool LoadValue
    {
      get { return _loadValue; }
      set { _loadValue = value; }
    }

    public override bool Equals(object other)
    {
      return ReferenceEquals(this, other);
    }

    public override int GetHashCode()
    {
      return this._hashCode;
    }

    /// <summary>
    /// Only the shared Default instance counts as default; a separate instance with the same Value
    /// does not.
    /// </summary>
    public override bool IsDefaultAttribute()
    {
      return (this == Default);
    }
  }

  public static class ValueAttributeExtensions
  {
    public static ValueAttribute GetValueAttribute(this object obj, string propertyName)
    {
      Type objType = obj.GetType();
      // A missing property, or a property without the attribute, yields null.
      var pInfo = objType.GetProperty(propertyName,
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

      if (pInfo == null)
        return null;

      var valueAttr = pInfo.GetCustomAttributes(typeof(ValueAttribute), false).FirstOrDefault() as ValueAttribute;

      if (valueAttr == null)
        return null;

      return valueAttr;
    }

    public static bool IsLoadValue(this object obj, string propertyName)
    {
      var valueAttr = GetValueAttribute(obj, propertyName);

      if (valueAttr == null) return false;

      return valueAttr.Value && ValueAttribute.LoadValue;
    }
  }
}
