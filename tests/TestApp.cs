using System;
using System.IO;
using System.Linq;
using AndroidDevice;
using Microsoft.AspNetCore.Builder;
using SmartAndroidSln;
using SmartAndroidSln.SmartMISAPI;
using SmartMISApiStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartAndroidSln.Tests
{
    /// <summary>
    /// The app on a fresh device, launched as the launcher does, against the web API stand-in
    /// started in-process on a free loopback port.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        readonly WebApplication server;
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "smartmis-test-" + Guid.NewGuid().ToString("N"));
        public ApiStore Store { get; } = ApiStore.LoadDefault();
        public Device Device { get; }

        public TestApp()
        {
            server = ApiServer.Create("http://127.0.0.1:0", Store);
            server.StartAsync().Wait();
            SmartMISAPIClient.BaseAddress = server.Urls.First() + "/";
            Device = new Device(dataDir);
            Device.Launch(typeof(Login).Assembly);
        }

        public void SignIn(string user, string password)
        {
            Device.Type("ETUserName", user);
            Device.Type("ETPassword", password);
            Device.Click("btnLogin");
        }

        public void Dispose()
        {
            Device.Dispose();
            server.StopAsync().Wait();
            Directory.Delete(dataDir, true);
        }
    }
}
