/*
 * Immutable pair of an enabled flag and a nullable evaluated flag, whose null acts as a third
 * state.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
  public class TestManagerData
  {
    public readonly bool IsEnabled;
    public readonly bool? IsEvaluated;

    public TestManagerData(bool isEnabled, bool? isEvaluated)
    {
      this.IsEnabled = isEnabled;
      this.IsEvaluated = isEvaluated;
    }
  }
}
