/*
 * Base for objects that report property changes. Setters compare the new value with the backing
 * field and store it only when it differs. They then raise PropertyChanged, followed by
 * PropertyChangedAction, with the property name. Lambda overloads first turn an expression such as
 * () => Name into that name string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	/// <summary>
	/// Базовый объект с уведомлением об изменении свойств (по имени или по лямбде).
	/// PropertyChangedAction - дополнительный получатель имён изменённых свойств (владелец объекта).
	/// </summary>
	public abstract class NotificationBaseObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Вызывается после события PropertyChanged с именем изменённого свойства.
		/// </summary>
		public Action<string> PropertyChangedAction { get; set; }

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Event subscribers run before PropertyChangedAction, and either one may be absent.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			PropertyChangedAction?.Invoke(propertyName);
		}

		protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			OnPropertyChanged(GetPropertyName(propertyExpression));
		}

		protected bool SetPropertyValue<T>(string propertyName, T value, ref T field)
		{
			// Uses the type's default equality, so assigning an equal value neither writes the
			// field nor notifies, and the method returns false.
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		protected bool SetPropertyValue<T>(Expression<Func<T>> propertyExpression, T value, ref T field)
		{
			return SetPropertyValue(GetPropertyName(propertyExpression), value, ref field);
		}

		/// <summary>
		/// Same as SetPropertyValue, but the change flag is discarded.
		/// </summary>
		protected void SetProperty<T>(string propertyName, T value, ref T field)
		{
			SetPropertyValue(propertyName, value, ref field);
		}

		protected void SetProperty<T>(Expression<Func<T>> propertyExpression, T value, ref T field)
		{
			SetPropertyValue(GetPropertyName(propertyExpression), value, ref field);
		}

		protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			// Anything other than a plain member access, such as a method call, throws. Fields
			// pass as well as properties, since only MemberExpression is checked.
			var body = propertyExpression.Body as MemberExpression;
			if (body == null)
				throw new ArgumentException("Выражение должно указывать на свойство", "propertyExpression");
			return body.Member.Name;
		}
	}
}
