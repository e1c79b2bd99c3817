/*
 * Reflection helpers that test assignability and nullability, create default values and look up
 * type names across all loaded assemblies. They also build cached short names for generic types
 * and find the nearest common base class of several types by intersecting their base-class chains.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay
{
    public static class TypesHelper
    {
        public static bool Is<T>(this Type type)
        {
            return typeof(T).IsAssignableFrom(type);
        }

        public static bool IsNullable(this Type type)
        {
            // Reference types and Nullable<T> can hold null, so int gives false and int? gives
            // true.
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        }

        public static object GetDefault(this Type type)
        {
            // A value type's default is its parameterless instance, which is all zeros.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public static Type GetType(string typeName)
        {
	        var type = Type.GetType(typeName);
	        if (type != null) return type;
	        // Type.GetType searches only the calling assembly and mscorlib for names without an
	        // assembly, so every loaded assembly is tried in turn.
	        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
	        {
		        type = a.GetType(typeName);
		        if (type != null)
			        return type;
	        }
	        return null;
        }

        public static Type[] GetAssignableTypes(this Type type)
        {
            // The result includes the type itself and any abstract or interface types assignable
            // to it.
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(lAssembly => lAssembly.GetTypes(), (lAssembly, lType) => new { lAssembly, lType })
                .Where(a => type.IsAssignableFrom(a.lType))
                .Select(a => a.lType)
                .ToArray();
        }

        private static Dictionary<Type, string> typeInlineNameDic = new Dictionary<Type, string>();

        public static string GetObjectTypedName(object obj)
        {
            return GetInlineName(obj.GetType());
        }

        public static string GetInlineName(Type type)
        {
            string returnString;
            if (typeInlineNameDic.TryGetValue(type, out returnString))
            {
                return returnString;
            }

            returnString = type.Name;
            if (type.IsGenericType)
            {
                // The arity suffix is cut and the argument names are appended, e.g.
                // Dictionary<string,int> has the name "Dictionary`2" and becomes
                // "Dictionary_String_Int32".
                var arityIndex = returnString.IndexOf('`');
                returnString = (arityIndex >= 0 ? returnString.Remove(arityIndex) : returnString)
                + "_"
                + String.Join("_", type.GetGenericArguments().Select(x => x.Name));
            }

            typeInlineNameDic.Add(type, returnString);
            return returnString;
        }

        public static IEnumerable<Type> GetClassHierarchy(this Type type)
        {
            if (type == null)
            {
                yield break;
            }

            var typeInHierarchy = type;
            do
            {
                // The type itself comes first, then each base class up to object. An interface
                // yields only itself because its BaseType is null.
                yield return typeInHierarchy;
                typeInHierarchy = typeInHierarchy.BaseType;
            }
            while (typeInHierarchy != null);
        }

        public static Type GetIntersectionType(IEnumerable<Type> types)
        {
            if (!types.Any())
            {
                return typeof(object);
            }

            var result = types.First().GetClassHierarchy();
            foreach (var type in types.Skip(1))
            {
                // Intersect keeps the order of the first chain, so FirstOrDefault picks the most
                // derived class that every type shares.
                result = result.Intersect(type.GetClassHierarchy());
            }

            return result.FirstOrDefault() ?? typeof(object);
        }
    }
}
