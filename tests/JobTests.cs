using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    [Collection("screen")]
    public class JobTests
    {
        private ScreenHost _Host;

        public JobTests(ScreenHost host)
        {
            _Host = host;
            _Host.Reset();
        }

        [Fact]
        public void OpeningShowsTheParentsAssignments()
        {
            string html = _Host.Post();
            Assert.Contains("Alice Wong", html);
        }
    }
}
