/*
 * Adds a StructureChanged event to NotificationBaseObject, raised whenever SetStructureProperty
 * changes a value, so owners subscribed through StructureHelper see any edit.
 */
using System;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public abstract class NotificationBaseStructure : NotificationBaseObject, IStructure
	{
		public event EventHandler StructureChanged;

		/// <summary>
		/// Returns false and raises nothing when SetPropertyValue reports no change.
		/// </summary>
		protected bool SetStructureProperty<T>(string propertyExpression, T value, ref T field)
		{
			if (this.SetPropertyValue(propertyExpression, value, ref field))
			{
				OnStructureChanged();
				return true;
			}
			return false;
		}

		protected virtual void OnStructureChanged()
		{
			if (StructureChanged != null)
			{
				StructureChanged(this, new EventArgs());
			}
		}
	}
}
