using Xunit;

namespace CalveZa.Tests
{
    public class SpeakerDatabaseTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
