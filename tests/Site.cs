using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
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
            if (Directory.Exists(Path.Combine(root, "App_Data"))) Directory.Delete(Path.Combine(root, "App_Data"), true);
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
            Assert.True(response.IsSuccessStatusCode, path + ": " + Regex.Match(body, "<!--\\s*(.*\\n.*)").Groups[1].Value);
            return body;
        }

        // Posts a form and follows its redirect; gives the page it lands on and that page's path.
        public async Task<(string Path, string Body)> Post(string path, IEnumerable<KeyValuePair<string, string>> form)
        {
            var response = await client.PostAsync(path, new FormUrlEncodedContent(form));
            string body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + Regex.Match(body, "<!--\\s*(.*\\n.*)").Groups[1].Value);
            return (response.RequestMessage.RequestUri.PathAndQuery, body);
        }

        // What a browser posts from the page's form: each input but the tick boxes, and each drop-down's chosen option (or its first).
        public static Dictionary<string, string> FormOf(string page)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input(?![^>]*checkbox)[^>]* name=\"([^\"]+)\"[^>]* value=\"([^\"]*)\""))
                form.TryAdd(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value));
            foreach (Match m in Regex.Matches(page, "<select[^>]* name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(m.Groups[2].Value, "<option( selected=\"selected\")? value=\"([^\"]*)\"");
                form[m.Groups[1].Value] = (options.FirstOrDefault(o => o.Groups[1].Success) ?? options.FirstOrDefault())?.Groups[2].Value ?? "";
            }
            return form;
        }

        public static KeyValuePair<string, string>[] Form(params string[] pairs) =>
            Enumerable.Range(0, pairs.Length / 2).Select(i => KeyValuePair.Create(pairs[2 * i], pairs[2 * i + 1])).ToArray();

        // A new class definition of the seeded type "Trailer"; gives its id.
        public async Task<string> NewClass(string description)
        {
            await Post("/ClassDefinitions/Create", Form("CLASS", "C", "CLDESC", description, "TYPEID", "2"));
            return Sql("TM", "SELECT MAX(CLASSID) FROM EQPCLA");
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}
