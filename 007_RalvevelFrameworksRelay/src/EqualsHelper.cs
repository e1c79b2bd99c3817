using System;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay
{
	// Оптимизация сравнения словарей со структурами
	// Дополнительные интерфейсы: IEqualsUniversal, IStructure
	public static class EqualsHelper
	{
		// Вариант сравнения с виртуализацией основанный на интерфейсе IEqualsUniversal, где при наследовании сравнивающие
		// функции не теряют базовый функционал при вызове межку производными объектами от одной базы
		// работает если хотя-бы у одного из объектов реализован интерфейс
		public static bool IsEqualsUniversal(object a, object b)
		{
			// Also covers both being null.
			if (object.ReferenceEquals(a, b)) return true;

			IEqualsUniversal ia = a as IEqualsUniversal;
			// Only a's implementation is used when a has one; b is asked only when a lacks the
			// interface.
			if (ia != null) return ia.EqualsUniversal(b);
			
			IEqualsUniversal ib = b as IEqualsUniversal;

			// Neither side implementing the interface means unequal unless they are the same
			// reference.
			return ib != null && ib.EqualsUniversal(a);
		}

		// Вариант сравнения подходящий для списков и словарей, так как не вызывает множественных проверок и минимизирует
		// вызовы обрабатывая только конечные объекты
		public static bool IsEqualsObjects(object a, object b)
		{
			if (object.ReferenceEquals(a, b)) return true;

			// Content comparison applies only when both values are structures; anything else uses
			// ordinary Equals.
			if (a == null || b == null || !a.GetType().IsStructure() || !b.GetType().IsStructure())
			{
				return object.Equals(a, b);
			}
			else
			{
				return EqualsStructureData(a, b);
			}
		}

		static bool EqualsStructureData(object a, object b)
		{
			if (object.ReferenceEquals(a, null) ^ object.ReferenceEquals(b, null)) return false;
			if (object.ReferenceEquals(a, b)) return true;
			if (!a.GetType().Equals(b.GetType())) return false;

			// Structures of the same type are equal when their string forms match.
			return a.ConvertToString() == b.ConvertToString();
		}
	}
}
