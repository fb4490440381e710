using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    // The built site, copied with fresh databases into a temporary web root and started there
    // by host/site.sh on a loopback port; the tests drive it over HTTP as a browser would.
    public class Site : IDisposable
    {
        const string Port = "18080";
        static readonly string Repo = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        readonly string root = Path.Combine(Path.GetTempPath(), "telsavex-tests");
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + Port) };

        public Site()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Run("cp", "-r", Path.Combine(Repo, "src"), root);
            Directory.Delete(Path.Combine(root, "App_Data"), true);
            Run(Path.Combine(Repo, "host/site.sh"), "start", root, Port);
        }

        public void Dispose() => Run(Path.Combine(Repo, "host/site.sh"), "stop", root, Port);

        static string Run(string file, params string[] args)
        {
            var start = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in args) start.ArgumentList.Add(a);
            using var p = Process.Start(start);
            string output = p.StandardOutput.ReadToEnd(), error = p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception(file + " failed: " + error);
            return output.Trim();
        }

        // One value (or rows, a line each, columns split by '|') from the site's database "TM" or "Central".
        public string Sql(string database, string query) =>
            Run("sqlite3", Path.Combine(root, "App_Data", database + ".db"), query);

        public async Task<string> Get(string path)
        {
            var response = await client.GetAsync(path);
            string body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return body;
        }

        // Posts a form and follows its redirect; gives the page it lands on and that page's path.
        public async Task<(string Path, string Body)> Post(string path, Dictionary<string, string> form)
        {
            var response = await client.PostAsync(path, new FormUrlEncodedContent(form));
            string body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return (response.RequestMessage.RequestUri.PathAndQuery, body);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}
