using System.Text.RegularExpressions;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>control.aspx: users, clients, reports and exports.</summary>
    [Collection("site")]
    public class ControlDataTests
    {
        readonly Site site;
        public ControlDataTests(Site site) => this.site = site;

        record Seeded(long Client, string ClientName, long Leader, string LeaderName, long Sub, string SubName, long Campaign, string CampaignName);

        /// <summary>A client with a campaign of a leader and his sub-user: two phones sent by the sub-user
        /// (one exists, one not), one by the leader himself, one unsent.</summary>
        Seeded Seed()
        {
            // Six hex characters keep names unique, since every test in the "site" collection
            // shares one database.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            long client = (long)site.Scalar("insert into clients([Name]) values(@n) returning Id", ("@n", "client" + tag));
            long leader = site.User("lead" + tag, "pw");
            long sub = site.SubUser("sub" + tag, "pw", leader, "lead" + tag);
            // The campaign id is one past the highest in tb_temb and PhonesMs, or 101 when both
            // are empty, so no other test's rows share it.
            long campaign = (long)site.Scalar("select coalesce(max([Campaign ID]),100)+1 from (select [Campaign ID] from tb_temb union all select [Campaign ID] from PhonesMs)");
            site.Sql("insert into tb_temb([User id],[User name],[Campaign ID],[Campaign Name],[Client ID]) values(@l,@ln,@c,@cn,@cl)",
                ("@l", leader), ("@ln", "lead" + tag), ("@c", campaign), ("@cn", "camp" + tag), ("@cl", client));
            // The leader is recorded as sender only on a sent phone. An unsent phone carries User
            // ID 0, which the unsent export and the leader's unsent count rely on.
            void Phone(string phone, long under, int sent, int exist) => site.Sql(
                "insert into PhonesMs([Phones],[Client ID],[User ID],[User under id],[Sent Time],[Sent],[Message],[Campaign ID],[Exist]) values(@p,@cl,@u,@s,'12/01/2026 10:20:30.2030',@sent,'hi',@c,@e)",
                ("@p", phone), ("@cl", client), ("@u", sent == 1 ? leader : 0), ("@s", under), ("@sent", sent), ("@c", campaign), ("@e", exist));
            // Resulting counts for the client: sent and existing 2 (2011, 2013), sent and not
            // existing 1 (2012). 2014 is unsent and is counted in neither.
            Phone("2011" + tag, sub, 1, 1);
            Phone("2012" + tag, sub, 1, 0);
            Phone("2013" + tag, 0, 1, 1);
            Phone("2014" + tag, 0, 0, 0);
            return new Seeded(client, "client" + tag, leader, "lead" + tag, sub, "sub" + tag, campaign, "camp" + tag);
        }

        /// <summary>
        /// Signs in as admin through the query string. Each call starts from a freshly loaded page.
        /// </summary>
        Page Admin(Browser browser) => browser.Get("control.aspx/?user=admin&password=admin");

        /// <summary>
        /// Takes the grid's markup up to the first closing table tag.
        /// </summary>
        static string Grid(Page page, string id) => Regex.Match(page.Html, $@"<table[^>]*id=""{id}"".*?</table>", RegexOptions.Singleline).Value;

        /// <summary>The data rows of a grid: all its rows less the header and, where it pages, the pager's two.</summary>
        static int Rows(Page page, string id) => Regex.Matches(Grid(page, id), "<tr").Count - 1 - (Grid(page, id).Contains("colspan=") ? 2 : 0);

        /// <summary>The name of the control in the grid's row (0 = first data row) that a LinkButton posts as.</summary>
        static string RowButton(Page page, string grid, int row, string button) =>
            Regex.Matches(Grid(page, grid), $@"__doPostBack\((?:&#39;|')([^&']*\${button})")[row].Groups[1].Value;

        [Fact]
        public void PhoneSearchAndRandomSample()
        {
            var s = Seed();
            var browser = new Browser();
            // "2012" matches only the not-existing sub-user phone among the four.
            var page = browser.Post(Admin(browser), "Button_SearcPhone", new() { ["DropDownList5"] = s.Client.ToString(), ["TextBox_phoneSearch"] = "2012" });
            Assert.Equal(1, Rows(page, "GridView6"));
            Assert.Contains("2012", Grid(page, "GridView6"));
            // With the text emptied and the client still selected, all four seeded phones list,
            // sent or not.
            page = browser.Post(page, "Button_SearcPhone", new() { ["TextBox_phoneSearch"] = "" });
            Assert.Equal(4, Rows(page, "GridView6"));

            // The client now has 14 sent phones (3 seeded plus these 11).
            for (int i = 0; i < 11; i++)
                site.Sql("insert into PhonesMs([Phones],[Client ID],[User ID],[User under id],[Sent],[Campaign ID]) values(@p,@c,@l,@s,1,@cp)",
                    ("@p", "3000" + i), ("@c", s.Client), ("@l", s.Leader), ("@s", s.Sub), ("@cp", s.Campaign));
            // A sample of 12 at ten rows a page gives 10 on page one and 2 on page two.
            page = browser.Post(page, "Button_SearcPhone0", new() { ["TextBox_RandomNumber"] = "12" });
            Assert.Equal(10, Rows(page, "GridView7"));
            // All 11 added rows carry both the leader and the sub-user, so any sample shows both
            // names.
            Assert.Contains(s.LeaderName, Grid(page, "GridView7"));
            Assert.Contains(s.SubName, Grid(page, "GridView7"));
            page = browser.Post(page, "GridView7", new() { ["__EVENTARGUMENT"] = "Page$2" });
            Assert.Equal(2, Rows(page, "GridView7"));
        }

        [Fact]
        public void SubUsersOfALeaderAreListedSearchedAndReset()
        {
            var s = Seed();
            // Two sub-users under the seeded leader, and one under admin (ID 1) that the leader's
            // reset must leave alone.
            long other = site.SubUser("x" + s.SubName, "pw", s.Leader, s.LeaderName);
            long elsewhere = site.SubUser("y" + s.SubName, "pw", 1, "admin");
            site.Sql("update Users_under set [Messages sent]=5 where ID in (@a,@b,@c)", ("@a", s.Sub), ("@b", other), ("@c", elsewhere));
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "DropDownList4", new() { ["DropDownList4"] = s.Leader.ToString() });
            Assert.Equal(2, Rows(page, "GridView5"));
            page = browser.Post(page, "textBox_search_userp", new() { ["textBox_search_userp"] = "x" + s.SubName });
            Assert.Equal(1, Rows(page, "GridView5"));

            // Zeroes only the selected leader's sub-users. Button_Reset01 below zeroes every
            // sub-user.
            browser.Post(page, "Button_Reset0");
            Assert.Equal(0L, site.Scalar("select sum([Messages sent]) from Users_under where Pid=@l", ("@l", s.Leader)));
            Assert.Equal(5L, site.Scalar("select [Messages sent] from Users_under where ID=@e", ("@e", elsewhere)));
            browser.Post(page, "Button_Reset01");
            Assert.Equal(0L, site.Scalar("select sum([Messages sent]) from Users_under"));
        }

        [Fact]
        public void UsersArePagedInsertedEditedPricedAndReset()
        {
            // 100 messages give "Price: 3.5", consistent with 0.035 a message (10 messages show
            // 0.35 on the sending page).
            site.Sql("update Users set [Messages sent]=100 where ID=1");
            var browser = new Browser();
            var page = Admin(browser);
            Assert.Equal("Price: 3.5", page.Text("LabelPrice"));
            // FormView pages in ID order, so page 2 is the second user.
            page = browser.Post(page, "FormView1", new() { ["__EVENTARGUMENT"] = "Page$2" });
            Assert.Equal(site.Scalar("select [User Name] from Users order by ID limit 1 offset 1"), page.Text("FormView1_User_NameLabel"));

            string name = "new" + Guid.NewGuid().ToString("N").Substring(0, 6);
            page = browser.Post(page, "FormView1$NewButton");
            page = browser.Post(page, "FormView1$InsertButton", new()
            {
                ["FormView1$User_NameTextBox"] = name, ["FormView1$Pass_WordTextBox"] = "pw", ["FormView1$Full_NameTextBox"] = "New One",
                ["FormView1$Login_DateTextBox"] = "1-1-2026", ["FormView1$PermissionsTextBox"] = "2", ["FormView1$Messages_sentTextBox"] = "40",
            });
            // Permissions and Messages sent are posted as text and stored as integers.
            Assert.Equal(new object[] { "pw", 2L, 40L }, site.Sql("select [Pass Word],[Permissions],[Messages sent] from Users where [User Name]=@n", ("@n", name))[0]);

            // A fresh admin page puts the FormView back on page 1, the admin's own row, so the
            // edit hits ID 1.
            page = browser.Post(Admin(browser), "FormView1$EditButton");
            page = browser.Post(page, "FormView1$UpdateButton", new() { ["FormView1$Full_NameTextBox"] = "The Admin" });
            Assert.Equal("The Admin", site.Scalar("select [Full Name] from Users where ID=1"));

            browser.Post(page, "Button_Reset");
            Assert.Equal(0L, site.Scalar("select sum([Messages sent]) from Users"));
        }

        [Fact]
        public void SelectedUserGetsHisSignInLink()
        {
            var s = Seed();
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "TextBox_search_user", new() { ["TextBox_search_user"] = s.LeaderName });
            Assert.Equal(1, Rows(page, "GridView4"));
            page = browser.Post(page, "GridView4", new() { ["__EVENTARGUMENT"] = "Select$0" });
            // The link carries the selected user's name and password in its query.
            Assert.Equal($"https://messaging-panel.example/user.aspx?user={s.LeaderName}&password=pw", page.Value("TextBox_link"));
            page = browser.Post(page, "TextBox_search_user", new() { ["TextBox_search_user"] = "admin" });
            page = browser.Post(page, "GridView4", new() { ["__EVENTARGUMENT"] = "Select$0" });
            // For admin the link points at the site root, not user.aspx.
            Assert.Equal("https://messaging-panel.example/?user=admin&password=admin", page.Value("TextBox_link"));
        }

        [Fact]
        public void ClientsArePagedInsertedEditedAndDeleted()
        {
            // Tests in one xUnit collection run one at a time, so wiping the shared clients table
            // cannot race another test.
            site.Sql("delete from clients; insert into clients([Name]) values('first'),('second')");
            var browser = new Browser();
            var page = Admin(browser);
            Assert.Equal("first", page.Text("FormView2_NameLabel"));
            page = browser.Post(page, "FormView2", new() { ["__EVENTARGUMENT"] = "Page$2" });
            Assert.Equal("second", page.Text("FormView2_NameLabel"));
            page = browser.Post(page, "FormView2$NewButton");
            page = browser.Post(page, "FormView2$InsertButton", new() { ["FormView2$NameTextBox"] = "third" });
            // After the insert the FormView stays on page 2, so this edit renames "second", not
            // the new row.
            page = browser.Post(page, "FormView2$EditButton");
            browser.Post(page, "FormView2$UpdateButton", new() { ["FormView2$NameTextBox"] = "second!" });
            Assert.Equal(new[] { "first", "second!", "third" }, site.Sql("select [Name] from clients order by Id").Select(r => (string)r[0]));

            page = browser.Post(page, "btn_DeleteAllClients");
            Assert.Equal(0L, site.Scalar("select count(*) from clients"));
            // Inserting still works with the table empty.
            page = browser.Post(page, "FormView2$NewButton");
            browser.Post(page, "FormView2$InsertButton", new() { ["FormView2$NameTextBox"] = "again" });
            Assert.Equal("again", site.Scalar("select [Name] from clients"));
        }

        [Fact]
        public void ClientReportsAreWrittenDownloadedAndDeleted()
        {
            // Emptied so the two report rows below are the only ones.
            site.Sql("delete from Reports");
            var s = Seed();
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "DropDownListC", new() { ["DropDownListC"] = s.Client.ToString() });
            // The not-exist count takes only sent phones. The unsent 2014 would make it 2.
            Assert.Contains("Total Exist Count = 2 - Not Exist Count = 1", page.Text("Label_clientid"));

            page = browser.Post(page, "btn_Getreport");
            var reports = site.Sql("select [Id],[Report Name],[RecordCount] from Reports order by Id");
            // One report for the existing phones, then one for the not-existing.
            Assert.Equal(2, reports.Count);
            Assert.Matches($@"^Report{s.ClientName}\d\d-\d\d-\d{{4}} \d\d\.\d\d\.\d\d\.txt$", (string)reports[0][1]);
            Assert.EndsWith("NotExist.txt", (string)reports[1][1]);
            Assert.Equal(2L, reports[0][2]);
            string report = File.ReadAllText(Path.Combine(site.Web, "Report", (string)reports[0][1]));
            // The report line is the phone, a tab and the sent time with its first two date fields
            // swapped and the fraction cut to three digits. SubName less its "sub" is the seed's
            // tag.
            Assert.Contains($"2011{s.SubName.Substring(3)}\t01/12/2026 10:20:30.203\n", report);
            Assert.Matches(@"\.\d{3}$", (string)site.Scalar("select [Report date] from Reports where Id=@i", ("@i", reports[0][0])));
            Assert.Equal("Exist count: 2,\t Not Exist count: 1", page.Text("Label_existandnotCount"));

            var download = browser.Post(page, RowButton(page, "GridView3", 0, "LinkButton_download"));
            Assert.Equal(report, download.Html);
            // Row 1 of the grid is the NotExist report, which assumes the grid lists reports in Id
            // order. Both its file and its row go.
            browser.Post(page, RowButton(page, "GridView3", 1, "LinkButton_delete"));
            Assert.False(File.Exists(Path.Combine(site.Web, "Report", (string)reports[1][1])));
            Assert.Equal(1L, site.Scalar("select count(*) from Reports"));

            site.Sql("update clients set [Total Messages sent]=3 where Id=@c", ("@c", s.Client));
            // Deletes only the client's sent phones, leaving the unsent 2014, and zeroes the
            // client's total.
            browser.Post(page, "btn_delete");
            Assert.Equal(1L, site.Scalar("select count(*) from PhonesMs where [Client ID]=@c", ("@c", s.Client)));
            Assert.Equal(0L, site.Scalar("select [Total Messages sent] from clients where Id=@c", ("@c", s.Client)));

            // a client whose sent phones all do not exist still gets his not-exist report and the totals
            long other = (long)site.Scalar("insert into clients([Name]) values('nobody') returning Id");
            site.Sql("insert into PhonesMs([Phones],[Client ID],[Sent],[Campaign ID],[Exist]) values('2050',@c,1,1,0)", ("@c", other));
            page = browser.Post(browser.Post(Admin(browser), "DropDownListC", new() { ["DropDownListC"] = other.ToString() }), "btn_Getreport");
            Assert.Equal(1L, site.Scalar("select count(*) from Reports where [Report Name] like 'Reportnobody%NotExist.txt'"));
            Assert.Equal("Exist count: 2,\t Not Exist count: 1", page.Text("Label_existandnotCount"));
        }

        [Fact]
        public void SentDataExportFollowsTheCheckBoxes()
        {
            var s = Seed();
            // Same leader and sub-user in another campaign, so only the all-campaigns exports
            // include it.
            site.Sql("insert into PhonesMs([Phones],[Client ID],[User ID],[User under id],[Sent Time],[Sent],[Campaign ID],[Exist]) values('2099',@c,@l,@s,'12/01/2026 10:20:30.2030',1,@cp,1)",
                ("@c", s.Client), ("@l", s.Leader), ("@s", s.Sub), ("@cp", s.Campaign + 1000));
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "DropDownList_Campaign_ID", new()
            {
                ["DropDownList_Campaign_ID"] = s.Campaign.ToString(), ["DropDownList_users"] = s.Leader.ToString(), ["DropDownList_Users_under"] = s.Sub.ToString(),
            });
            // The counts are of sent phones that exist: the leader has 2011 and 2013, the sub-user
            // only 2011.
            Assert.Equal($"Id: {s.Leader} - Name: {s.LeaderName} - Count: 2", page.Text("Label4"));
            Assert.Equal($"Id: {s.Sub} - Name: {s.SubName} - Count: 1", page.Text("Label5"));

            // Each call sets both boxes, so one export's choice does not carry into the next. It
            // also reassigns the shared page, so later grid reads see the last post.
            string Export(bool all, bool leader, string prefix)
            {
                var fields = new Dictionary<string, string>();
                fields["CheckBox_GetAllCampaign"] = all ? "on" : null;
                fields["CheckBox_UserLeader"] = leader ? "on" : null;
                long before = (long)site.Scalar("select count(*) from DataSent");
                page = browser.Post(page, "Button_GetSentFile", fields);
                string name = (string)site.Scalar("select [FileName] from DataSent order by Id desc limit 1");
                Assert.Equal(before + 1, site.Scalar("select count(*) from DataSent"));
                Assert.StartsWith(prefix, name);
                return File.ReadAllText(Path.Combine(site.Web, "DataSent", name));
            }
            // Expected lines: campaign and sub-user 1 (2011), campaign and leader 2, all and
            // sub-user 2 (plus 2099), all and leader 3.
            Assert.Single(Export(false, false, $"DataSentCampaign{s.CampaignName}{s.SubName}").Trim().Split('\n'));
            Assert.Equal(2, Export(false, true, $"DataSentCampaign{s.CampaignName}{s.LeaderName}").Trim().Split('\n').Length);
            Assert.Equal(2, Export(true, false, $"DataSentAll{s.SubName}").Trim().Split('\n').Length);
            Assert.Equal(3, Export(true, true, $"DataSentAll{s.LeaderName}").Trim().Split('\n').Length);

            // The last row is the newest export, the all-campaigns leader file.
            int last = Rows(page, "GridView8") - 1;
            string file = (string)site.Scalar("select [FileName] from DataSent order by Id desc limit 1");
            Assert.Equal(File.ReadAllText(Path.Combine(site.Web, "DataSent", file)), browser.Post(page, RowButton(page, "GridView8", last, "LinkButton_download")).Html);
            browser.Post(page, RowButton(page, "GridView8", last, "LinkButton_delete"));
            Assert.False(File.Exists(Path.Combine(site.Web, "DataSent", file)));
            Assert.Equal(0L, site.Scalar("select count(*) from DataSent where [FileName]=@f", ("@f", file)));
        }

        [Fact]
        public void NotSentExportIsWrittenDownloadedAndDeleted()
        {
            var s = Seed();
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "Button_GetNotSentFile", new() { ["DropDownList_Campaign_ID"] = s.Campaign.ToString() });
            // The only unsent phone of the campaign is 2014.
            Assert.Equal("Count: 1", page.Text("Label6"));
            string file = (string)site.Scalar("select [FileName] from DataNotSent order by Id desc limit 1");
            Assert.StartsWith($"DataNotSent Campaign{s.CampaignName} ", file);
            Assert.Equal($"2014{s.SubName.Substring(3)}", File.ReadAllText(Path.Combine(site.Web, "DataNotSent", file)).Trim());

            int last = Rows(page, "GridView9") - 1;
            Assert.Contains("2014", browser.Post(page, RowButton(page, "GridView9", last, "LinkButton_download")).Html);
            browser.Post(page, RowButton(page, "GridView9", last, "LinkButton_delete"));
            Assert.False(File.Exists(Path.Combine(site.Web, "DataNotSent", file)));
        }

        [Fact]
        public void SendButtonKeepsTheCredentials()
        {
            var browser = new Browser();
            // The credentials of the query string are carried on to Send.aspx.
            Assert.Equal("/Send.aspx/?user=admin&password=admin", browser.Post(Admin(browser), "btn_send").Location);
        }
    }
}
