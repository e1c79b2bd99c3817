using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Models.SequencerPresentation;
using Xunit;

namespace Ret_LibraryExtended.Tests
{
    public class SequencerTestTests
    {
        // The time and state results are built through the sequencer's view models, whose base holds a
        // WPF ResourceDictionary, and the result units hold WPF protocol blocks: neither loads under
        // Mono. The node's overall result is read from its saved XML without them.
        [Fact]
        public void SequenceResultXmlGivesTheAssessedState()
        {
            foreach (var state in new[] { ResultState.OK, ResultState.NotOK })
            {
                XElement saved = ResultSeqencerBaseTypeConverter.ToXml(new ResultSequencerBase(state));
                Assert.Equal(state, ResultSeqencerBaseTypeConverter.FromXml(saved).ResultState);
            }
            Assert.Equal(ResultState.Empty, ResultSeqencerBaseTypeConverter.FromXml(new XElement("ResultSequencer")).ResultState);
        }
    }
}
