/*
 * Holds result units and updates FirstResult to the first item each time the item list changes.
 * GetNodesBaseType names IResultUnit as the base type of its nodes.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
  [Export(typeof(Node))]
  public class ResultsCollectionContainer : UnitContainer
  {
    public ResultsCollectionContainer() : this("Results")
    {
    }

    public ResultsCollectionContainer(string id, LocalString description = null, LocalString descriptionExtended = null) :
      base(id, description ?? BaseLocalization.Containers.ResultsCollection(), descriptionExtended, false, false, null)
    {
      this._IsDescriptionCompactPart = false;
    }

    private IResultUnit _FirstResult;
    public IResultUnit FirstResult
    {
      get { return this._FirstResult; }
    }

    protected override void OnItemsChanged(Node[] oldItems, Node[] newItems)
    {
      // Base handling runs first, and FirstResult is then read from the current items.
      base.OnItemsChanged(oldItems, newItems);

      // FirstResult becomes null when the container is empty, or when item 0 is not an IResultUnit
      // and the as cast fails.
      SetProperty("FirstResult", this.Count > 0 ? this[0] as IResultUnit : null, ref this._FirstResult);
    }

    protected override Type GetNodesBaseType()
    {
      return typeof(IResultUnit);
    }
  }
}
