using System;
using System.Windows;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	/// <summary>
	/// Класс для автоматического формирования представления для переданной ViewModel с помощью ее ViewAttribute атрибута
	/// </summary>
	public static class ViewFactory
	{
		/// <summary>
		/// Возможность автоматического формирования представления для указанного типа ViewModel
		/// </summary>
		public static bool CanCreateView(Type valueType)
		{
			// Only the presence of a ViewAttribute is tested; the view type itself is not checked.
			ViewAttribute viewAttribute = AttributeHelper.GetAttribute<ViewAttribute>(valueType);

			return viewAttribute != null;
		}

		/// <summary>
		/// Формирование представления для указанной ViewModel и указанного типа представления
		/// </summary>
		public static FrameworkElement CreateView(object viewModel, Type viewType)
		{
			try
			{
				// Needs a public parameterless constructor; a type that is not a FrameworkElement
				// gives null and fails on the next line.
				FrameworkElement element = Activator.CreateInstance(viewType) as FrameworkElement;
				// DataContext is set before returning, so bindings in the view resolve against the
				// view model.
				element.DataContext = viewModel;
				return element;
			}
			catch
			{
				// Any creation failure, including a null view type, becomes
				// InvalidOperationException and the original exception is dropped.
				throw new InvalidOperationException("Ошибка создания типа " + viewType + " на основе " + viewModel.GetType());
			}
		}

		/// <summary>
		/// Формирование представления для указанной ViewModel на основе ее ViewAttribute атрибута
		/// </summary>
		public static FrameworkElement CreateView(object viewModel)
		{
			Type valueType = null;

			// A null viewModel throws NullReferenceException here, not InvalidOperationException.
			ViewAttribute viewAttribute = AttributeHelper.GetAttribute<ViewAttribute>(viewModel.GetType());

			// A view model without ViewAttribute cannot get a view and throws.
			if (viewAttribute != null) valueType = viewAttribute.Type;
			else throw new InvalidOperationException("Конвертер типа " + viewModel.GetType() + " не зарегистрирован");

			return CreateView(viewModel, valueType);
		}
	}
}
