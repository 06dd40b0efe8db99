using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SmartAndroidSln.SmartMISAPI
{
    /// <summary>
    /// The web API's address and the one JSON post that every AppComLogic call makes to it.
    /// </summary>
    public static class SmartMISAPIClient
    {
        /// <summary>
        /// The address of the web API (a setting; the device and the tests point it at their server).
        /// </summary>
        public static string BaseAddress { get; set; } = "http://127.0.0.1:5080/";

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Posts the arguments as a JSON object to api/{method} and returns the reply body; a reply
        /// that is not a success throws.
        /// </summary>
        public static async Task<string> PostAsync(string method, object args)
        {
            var content = new StringContent(JsonConvert.SerializeObject(args), Encoding.UTF8, "application/json");
            var reply = await client.PostAsync(new Uri(new Uri(BaseAddress), "api/" + method), content);
            string body = await reply.Content.ReadAsStringAsync();
            reply.EnsureSuccessStatusCode();
            return body;
        }
    }
}
