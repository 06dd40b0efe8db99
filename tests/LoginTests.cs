using Xunit;

namespace SmartAndroidSln.Tests
{
    public class LoginTests
    {
        [Fact]
        public void EmptyFieldsAreNamedOneAtATimeAndLoginStays()
        {
            using var app = new TestApp();
            var device = app.Device;
            Assert.IsType<Login>(device.CurrentActivity);

            device.Click("btnLogin");
            Assert.Equal("Please Enter Username", device.Snackbars[^1]);

            device.Type("ETUserName", "emp1");
            device.Click("btnLogin");
            Assert.Equal("Please Enter Password", device.Snackbars[^1]);
            Assert.IsType<Login>(device.CurrentActivity);
            Assert.Empty(device.Errors);
        }
    }
}
