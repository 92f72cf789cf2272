using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>The program as the README starts it (start.sh), on a fresh database, for all the tests.</summary>
    public sealed class Site : IDisposable
    {
        public const int Port = 18080;
        public readonly string Root, Web, Database;
        readonly Process process;

        public Site()
        {
            Root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "start.sh"))) Root = Path.GetDirectoryName(Root);
            Web = Path.Combine(Root, "src");
            // A new file per run, so user names added by the tests never meet rows from an earlier
            // run.
            Database = Path.Combine(Path.GetTempPath(), "whatslink-test-" + Guid.NewGuid().ToString("N") + ".db");
            var start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh")) { RedirectStandardOutput = true };
            start.Environment["PORT"] = Port.ToString();
            // The FastCGI backend takes the port after the HTTP one, so both must be free.
            start.Environment["FASTCGI_PORT"] = (Port + 1).ToString();
            start.Environment["DB_FILE"] = Database;
            process = Process.Start(start);
            // Standard output is drained so the script never blocks on a full pipe.
            process.OutputDataReceived += (_, _) => { };
            process.BeginOutputReadLine();
            var browser = new Browser();
            for (var until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
            {
                try
                {
                    if (browser.Get("Error.aspx").Status == HttpStatusCode.OK) break;
                }
                catch (HttpRequestException) when (DateTime.Now < until) { }
            }
        }

        /// <summary>Runs SQL straight on the fresh database file, to put in place the rows a test needs.</summary>
        public List<object[]> Sql(string sql, params (string, object)[] parameters)
        {
            using var connection = new SqliteConnection("Data Source=" + Database);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            // A null value is bound as SQL NULL.
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var reader = command.ExecuteReader();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Throws when the statement returns no rows.
        /// </summary>
        public object Scalar(string sql, params (string, object)[] parameters) => Sql(sql, parameters)[0][0];

        /// <summary>Adds a user (leader or admin) and returns his id.</summary>
        public long User(string name, string password, int permissions = 2) =>
            (long)Scalar("insert into Users([User Name],[Pass Word],[Full Name],[Permissions]) values(@n,@p,@n,@perm) returning ID",
                ("@n", name), ("@p", password), ("@perm", permissions));

        /// <summary>
        /// The sub user points to his leader both by id (Pid) and by name (User Parent).
        /// </summary>
        public long SubUser(string name, string password, long leader, string leaderName) =>
            (long)Scalar("insert into Users_under([User Name],[Pass Word],[Full Name],[Pid],[User Parent]) values(@n,@p,@n,@pid,@parent) returning ID",
                ("@n", name), ("@p", password), ("@pid", leader), ("@parent", leaderName));

        public void Dispose()
        {
            // TERM first lets start.sh stop what it started; the whole tree is killed after 20
            // seconds.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(20000)) process.Kill(true);
            File.Delete(Database);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    /// <summary>A page as the server answered it.</summary>
    public class Page
    {
        public HttpStatusCode Status;
        public string Html, Location;
        public Uri Address;

        /// <summary>
        /// Inner text of the first element with that id, up to the first closing tag of the same
        /// name, decoded and trimmed; empty when there is none.
        /// </summary>
        public string Text(string id) => WebUtility.HtmlDecode(Regex.Match(Html, $@"<(\w+)[^>]*\bid=""{id}""[^>]*>(.*?)</\1>", RegexOptions.Singleline).Groups[2].Value).Trim();
        public string Value(string id) => WebUtility.HtmlDecode(Regex.Match(
            Regex.Match(Html, $@"<input[^>]*\bid=""{id}""[^>]*>").Value, @"\bvalue=""([^""]*)""").Groups[1].Value);
        public bool Has(string id) => Html.Contains($"id=\"{id}\"");
    }

    /// <summary>Loads pages and posts back a control's event with the page's fields and a cookie jar,
    /// as a browser without script does (full postbacks).</summary>
    public class Browser
    {
        /// <summary>
        /// Redirects are not followed, so tests can read Location; each Browser keeps its own
        /// cookies.
        /// </summary>
        readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri($"http://127.0.0.1:{Site.Port}/"), Timeout = TimeSpan.FromMinutes(2) };

        public Page Get(string path) => Answer(http.GetAsync(path).Result);

        /// <summary>Calls a page method (JSON in, JSON out) with this browser's cookies.</summary>
        public string Json(string path, string body) =>
            http.PostAsync(path, new StringContent(body, System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

        /// <summary>Follows redirects on this site from a page, and returns the page it ends on.</summary>
        public Page Follow(Page page)
        {
            while (page.Location != null && !page.Location.StartsWith("http")) page = Get(page.Location);
            return page;
        }

        /// <summary>Posts the page's form back: target is the control whose event runs (a button's name
        /// is sent as clicked), fields overrides what the page holds (null takes a field out, as an unchecked box), files are uploads (name, file name, bytes).</summary>
        public Page Post(Page page, string target, Dictionary<string, string> fields = null, params (string, string, byte[])[] files)
        {
            var values = Fields(page.Html);
            // Only matches when type comes before name in the tag.
            bool button = Regex.IsMatch(page.Html, $@"<input[^>]*type=""(submit|image)""[^>]*name=""{Regex.Escape(target)}""");
            // A button is posted by its name with an empty __EVENTTARGET; any other control is
            // named in __EVENTTARGET.
            values["__EVENTTARGET"] = button ? "" : target;
            values["__EVENTARGUMENT"] = fields != null && fields.TryGetValue("__EVENTARGUMENT", out var argument) ? argument : "";
            if (button) values[target] = "x";
            foreach (var (key, value) in fields ?? new())
                if (value == null) values.Remove(key); else values[key] = value;
            // The action attribute is HTML-encoded and may be relative, so it is decoded and
            // resolved against the page's address.
            string action = WebUtility.HtmlDecode(Regex.Match(page.Html, @"<form[^>]*action=""([^""]*)""").Groups[1].Value);
            HttpContent body;
            if (files.Length == 0) body = new FormUrlEncodedContent(values);
            else
            {
                var form = new MultipartFormDataContent();
                foreach (var (key, value) in values) form.Add(new StringContent(value), key);
                foreach (var (name, file, bytes) in files)
                {
                    var content = new ByteArrayContent(bytes);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    form.Add(content, name, file);
                }
                body = form;
            }
            return Answer(http.PostAsync(new Uri(page.Address, action), body).Result);
        }

        static Dictionary<string, string> Fields(string html)
        {
            var values = new Dictionary<string, string>();
            string Attr(string tag, string name) => WebUtility.HtmlDecode(Regex.Match(tag, $@"\b{name}=""([^""]*)""").Groups[1].Value);
            foreach (Match input in Regex.Matches(html, @"<input\b[^>]*>"))
            {
                string type = Attr(input.Value, "type"), name = Attr(input.Value, "name");
                if (name == "" || type is "submit" or "image" or "button" or "file") continue;
                // Unchecked boxes are left out; a checked one without a value sends "on".
                if (type is "checkbox" or "radio" && !input.Value.Contains("checked=")) continue;
                values[name] = type is "checkbox" or "radio" && Attr(input.Value, "value") == "" ? "on" : Attr(input.Value, "value");
            }
            foreach (Match area in Regex.Matches(html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                values[Attr(area.Groups[1].Value, "name")] = WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
            foreach (Match select in Regex.Matches(html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(select.Groups[2].Value, @"<option\b[^>]*>");
                // With no option selected the first one is sent.
                var chosen = options.FirstOrDefault(o => o.Value.Contains("selected=")) ?? options.FirstOrDefault();
                if (chosen != null) values[Attr(select.Groups[1].Value, "name")] = Attr(chosen.Value, "value");
            }
            return values;
        }

        static Page Answer(HttpResponseMessage response) => new Page
        {
            Status = response.StatusCode,
            Html = response.Content.ReadAsStringAsync().Result,
            Location = response.Headers.Location?.OriginalString,
            Address = response.RequestMessage.RequestUri,
        };
    }
}
