using System.Collections.ObjectModel;

namespace DranoVan.RetomConfig.Base
{
    /// <summary>
    /// Cells of a channel mapping table.
    /// </summary>
    public class MappedValueCollection : ObservableCollection<MappedValue>
    {
    }
}
