namespace Ralvevel
{
    /// <summary>
    /// Extension of the settings tree, found through MEF and chosen per node by its type name.
    /// </summary>
    public interface IStructureExtensionManager
    {
        void SomeMethod();
    }
}
