/*
 * Loads every exported Function type found by CompositionHelper, creates one instance of each with
 * its parameterless constructor and keys the instances by Name. Evaluate looks a name up and
 * delegates to that function, or returns an Out carrying FunctionMissingError.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;

namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	// Фабрика функций
	public class FunctionFactory
	{
		static FunctionFactory _Default;
		Dictionary<string, Function> dictionary;

		public static FunctionFactory Default
		{
			// Created on first access from assemblies in AssemblyHelper.GetDirectory() that match
			// the one pattern given.
			get { return _Default ?? (_Default = new FunctionFactory(new[] { @"Ret_*" })); }
		}

		public FunctionFactory(string[] dllNamePatterns)
		{
			// Two functions with the same Name make ToDictionary throw ArgumentException, so names
			// must be unique.
			dictionary = CompositionHelper
				.GetExportedTypes<Function>(AssemblyHelper.GetDirectory(), dllNamePatterns)
				.Select(x => Activator.CreateInstance(x)).Cast<Function>()
				.ToDictionary(x => x.Name);

			// Sorted by name; lookups use the dictionary, whose default comparer makes names
			// case-sensitive.
			Functions = dictionary.Values.OrderBy(x => x.Name).ToList().AsReadOnly();
		}

		public FunctionFactory(ComposablePartCatalog catalog)
		{
			dictionary = CompositionHelper
				.GetExportedTypes<Function>(catalog)
				.Select(x => Activator.CreateInstance(x)).Cast<Function>()
				.ToDictionary(x => x.Name);

			Functions = dictionary.Values.OrderBy(x => x.Name).ToList().AsReadOnly();
		}

		public IList<Function> Functions { get; private set; }

		public IOut Evaluate(string name, object[] parameters)
		{
			Function function;

			if (dictionary.TryGetValue(name, out function))
			{
				return function.Evaluate(parameters);
			}
			else
			{
				return new Out<object>(null, new FunctionMissingError(name));
			}
		}
	}
}
