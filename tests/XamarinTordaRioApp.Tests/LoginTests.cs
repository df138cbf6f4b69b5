using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class LoginTests
    {
        [Fact]
        public void StartShowsTheLoginPageWithTheBackendsLabels()
        {
            var screen = TestApp.Start();
            Assert.Equal("LoginPage", screen.Top.GetType().Name);
            Assert.Contains("[btnStart] (Ingresar)", screen.Render());
        }
    }
}
