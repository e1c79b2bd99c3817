namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// A test that is not bound to one protection kind and may be placed in any terminal or group.
    /// </summary>
    public interface IUniversalTestContainer : ITestContainer
    {
    }
}
