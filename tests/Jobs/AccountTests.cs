using DeviceStandIn;
using Xunit;

namespace MobileTAv4.Tests.Jobs
{
    [Collection("App static state")]
    public class AccountTests
    {
        [Fact]
        public void LogInAndOut()
        {
            var screen = AppSession.LogInAs("alice", "alice123");
            Assert.Contains("Alice Smith | Engineer", screen.Text);
            screen = AppSession.LogOut();
            Assert.Contains("Guest User | Tap to sign in", screen.Text);
        }
    }
}
