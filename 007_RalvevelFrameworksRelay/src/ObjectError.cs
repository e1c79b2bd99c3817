/*
 * Error value that forms a chain through InnerError, with data items that fill a localized
 * template for Description. Equality compares the concrete type, the data and the inner chain,
 * while Target and the template are not compared.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay
{
	public class ObjectError
	{
		readonly object[] _Data;
		readonly ObjectError _InnerError;
		readonly object _Target;
		protected LocalString template;
		bool? _IsRelative;
		protected readonly Type _Type;

		/// <summary>
		/// Yields this error first, then each inner error down to the innermost.
		/// </summary>
		public static IEnumerable<ObjectError> GetErrors(ObjectError error)
		{
			while (error != null)
			{
				yield return error;
				error = error.InnerError;
			}
		}

		public ObjectError(object[] data = null, ObjectError innerError = null, LocalString text = null, object target = null)
		{
			_InnerError = innerError;
			_Data = data ?? new object[0];
			template = text;
			_Target = target;
			// Caching the runtime type makes instances of different derived error classes unequal
			// even when their data is identical.
			_Type = GetType();
		}

		public static readonly ObjectError Empty = new ObjectError(null, null, null, null);

		public object[] Data { get { return _Data; } }

		public string Description { get { return (template ?? ErrorLocalization.Default()).GetValue(null, false).Format(Data); } }

		public ObjectError InnerError { get { return _InnerError; } }

		public object Target { get { return _Target; } }

		public bool IsRelative
		{
			get
			{
				if (_IsRelative == null)
				{
					// Takes the leading run of errors that have a target and compares the deepest
					// one to this error: targets X, then a different object Y, then null give Y,
					// so the result is true; a null Target here gives false. The result is
					// computed once and cached.
					ObjectError error = GetErrors(this).TakeWhile(x => x.Target != null).LastOrDefault();
					_IsRelative = error != null && !object.ReferenceEquals(Target, error.Target);
				}
				return _IsRelative.Value;
			}
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(obj, this)) return true;

			ObjectError error = obj as ObjectError;

			if (object.ReferenceEquals(error, null)) return false;
			if (error._Type != _Type) return false;
			if (!CollectionHelper.ArraysEqual(_Data, error._Data)) return false;
			if (!object.Equals(error._InnerError, _InnerError)) return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Hashes the type and inner chain, which Equals always compares.
			int hash = _Type.GetHashCode();
			if (_InnerError != null) hash = hash * 31 + _InnerError.GetHashCode();
			return hash;
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
