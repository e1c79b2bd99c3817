/*
 * Extension helpers for IStructure values: a type test, copying, reference-based lookup in lists,
 * and replacing a stored structure while moving a StructureChanged subscription from the old
 * instance to the new one.
 */
using System;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public static class StructureHelper
	{
		static Type IStructureType = typeof(IStructure);

		public static bool IsStructure(this Type type)
		{
			return IStructureType.IsAssignableFrom(type);
		}

		public static IStructure Copy(this IStructure obj)
		{
			object result;
			// Prefers ICloneable; otherwise the value is round-tripped through its string form,
			// and FormatException is thrown if that conversion fails.
			ICloneable cloneable = obj as ICloneable;
			if (cloneable != null)
			{
				return cloneable.Clone() as IStructure;
			}
			else if (ConvertionHelper.TryConvertType(obj.GetType(), obj.ConvertToString(), out result, null))
			{
				return result as IStructure;
			}
			else
			{
				throw new FormatException();
			}
		}

		// Позиция в коллекции может быть определена ТОЛЬКО на основе сравнения ссылок
		// это позволяет сперва проверять объект по ссылке внутри коллекции, и только
		// после если не найдено в коллекции искать по всей его структуре.
		public static int GetIndex<T>(this IList<T> collection, T item)
		{
			// Tests the runtime item, so a structure in an IList<object> still gets reference
			// search; a null item falls through to IndexOf.
			if (item is IStructure)
			{
				for (int i = 0; i < collection.Count; i++)
				{
					if (object.ReferenceEquals(item, collection[i])) return i;
				}
				return -1;
			}
			else
			{
				return collection.IndexOf(item);
			}
		}

		public static void SetValue<T>(ref T target, EventHandler handler, T value, Func<T, T> setter = null) where T : IStructure
		{
			// Unsubscribing before assignment keeps the handler off the replaced object; passing
			// the same instance again just removes and re-adds the handler.
			if (target != null)
			{
				target.StructureChanged -= handler;
			}
			target = setter == null ? value : setter(value);
			if (target != null)
			{
				target.StructureChanged += handler;
			}
		}

		public static void SetNewValue<T>(ref T target, EventHandler handler, T value) where T : IStructure
		{
			// Unlike SetValue, an equal value leaves both the target and its subscriptions
			// untouched.
			if (!object.Equals(target, value))
			{
				if (target != null)
				{
					target.StructureChanged -= handler;
				}
				target = value;
				if (target != null)
				{
					target.StructureChanged += handler;
				}
			}
		}
	}
}
