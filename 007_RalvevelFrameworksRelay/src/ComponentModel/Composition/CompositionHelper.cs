/*
 * Finds, loads and instantiates classes from DLLs that are marked with MEF exports for a given
 * contract type. GetCatalog builds one DirectoryCatalog per file-name pattern and aggregates them.
 * GetExportedTypes scans each part's export definitions for an "ExportTypeIdentity" metadata value
 * equal to typeof(T).FullName. GetExportedInstances creates an instance of each matching type with
 * Activator.CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using System.Linq.Expressions;
namespace Ralvevel.Frameworks.Relay.ComponentModel.Composition
{
    public static class CompositionHelper
    {
        public static ComposablePartCatalog GetCatalog(string directory, params string[] dllNamePatterns)
        {
            // ".dll" is appended to each pattern, so "Plugins*" searches for "Plugins*.dll" in the
            // directory.
            var catalogs = from x in dllNamePatterns
                           select new DirectoryCatalog(directory, x + ".dll");
            return new AggregateCatalog(catalogs);
        }

        public static IEnumerable<T> GetExportedInstances<T>(string directory, params string[] dllNamePatterns)
        {
            return GetExportedInstances<T>(GetCatalog(directory, dllNamePatterns));
        }

        public static IEnumerable<T> GetExportedInstances<T>(this ComposablePartCatalog catalog)
        {
            // The query is deferred, so every enumeration creates new instances, and each type
            // needs a public parameterless constructor.
            return from Type type in GetExportedTypes<T>(catalog)
                   select (T)Activator.CreateInstance(type);
        }

        public static IEnumerable<Type> GetExportedTypes<T>(string directory, params string[] dllNamePatterns)
        {
            return GetExportedTypes<T>(GetCatalog(directory, dllNamePatterns));
        }

        public static IEnumerable<Type> GetExportedTypes<T>(this ComposablePartCatalog catalog)
        {
            return catalog.Parts.Select(part => ComposablePartExportType<T>(part))
                .Where(t => t != null);
        }


        private static Type ComposablePartExportType<T>(ComposablePartDefinition part)
        {
            var contractName = typeof(T).FullName;

            object identity;
            foreach (var def in part.ExportDefinitions)
            {
                if (def.Metadata.TryGetValue("ExportTypeIdentity", out identity) && object.Equals(contractName, identity))
                {
                    // The first matching export decides, so a part yields its type once even if it
                    // has several matching exports.
                    return ReflectionModelServices.GetPartType(part).Value;
                }
            }
            return null;
        }
    }
}
