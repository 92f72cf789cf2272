using System.Text.RegularExpressions;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>user.aspx, the leader's panel.</summary>
    [Collection("site")]
    public class LeaderPanelTests
    {
        readonly Site site;
        public LeaderPanelTests(Site site) => this.site = site;

        (long id, string name, Browser browser, Page page) Leader()
        {
            string name = "lead" + Guid.NewGuid().ToString("N").Substring(0, 6);
            long id = site.User(name, "pw");
            var browser = new Browser();
            // The panel is opened with credentials in the query string alone.
            var page = browser.Get($"user.aspx?user={name}&password=pw");
            // Passes the page's markup as the failure message.
            Assert.True(page.Has("btn_send"), page.Html);
            return (id, name, browser, page);
        }

        [Fact]
        public void SignInOpensThePanelOrSendsOn()
        {
            var (id, name, browser, _) = Leader();
            // A password holding "&" checks that it is escaped as %26 when sent on.
            site.SubUser("s" + name, "s&pw", id, name);
            // A sub-user signing in with his leader's pid is sent on to Send.aspx with pid first.
            Assert.Equal($"/Send.aspx/?pid={id}&user=s{name}&password=s%26pw", browser.Get($"user.aspx?user=s{name}&password=s%26pw&pid={id}").Location);
            Assert.Contains("User not Found", browser.Follow(browser.Get($"user.aspx?user={name}&password=bad")).Text("Label_Error"));
            // Neither a wrong password nor a pid other than the sub-user's own leader signs in.
            Assert.Contains("User not Found", browser.Follow(browser.Get($"user.aspx?user=s{name}&password=spw&pid={id + 1}")).Text("Label_Error"));
        }

        [Fact]
        public void LeaderInsertsAndEditsHisSubUsers()
        {
            var (id, name, browser, page) = Leader();
            page = browser.Post(page, "FormView1$NewButton");
            // New mode fills the leader's id, his name and a zero count. The insert below posts
            // none of them, yet 302 finds them stored.
            Assert.Equal(id.ToString(), page.Value("FormView1_PidTextBox"));
            Assert.Equal(name, page.Value("FormView1_User_ParentTextBox"));
            Assert.Equal("0", page.Value("FormView1_Messages_sentTextBox"));
            page = browser.Post(page, "FormView1$InsertButton", new()
            {
                ["FormView1$User_NameTextBox"] = "one", ["FormView1$Pass_WordTextBox"] = "p1", ["FormView1$Full_NameTextBox"] = "Sub One",
                ["FormView1$Login_DateTextBox"] = "1-1-2026"
            });
            Assert.Equal(new object[] { "p1", id, name, 0L }, site.Sql("select [Pass Word],[Pid],[User Parent],[Messages sent] from Users_under where [User Name]='one' and Pid=@p", ("@p", id))[0]);

            // 200 sub-user messages show "Price: 5.7", 0.0285 each. On the sending page one such
            // message shows 0.03, which is 0.0285 rounded.
            site.Sql("update Users_under set [Messages sent]=200 where Pid=@p", ("@p", id));
            // Reloaded so the price is read after the counts change.
            page = browser.Get($"user.aspx?user={name}&password=pw");
            Assert.Equal("Price: 5.7", page.Text("LabelPrice"));
            page = browser.Post(page, "FormView1$EditButton");
            browser.Post(page, "FormView1$UpdateButton", new() { ["FormView1$Full_NameTextBox"] = "First Sub" });
            // Only the name was posted; Pid and the count of 200 are kept.
            Assert.Equal(new object[] { "First Sub", id, 200L }, site.Sql("select [Full Name],[Pid],[Messages sent] from Users_under where Pid=@p", ("@p", id))[0]);
        }

        [Fact]
        public void SelectedSubUserGetsHisSendLink()
        {
            var (id, name, browser, page) = Leader();
            site.SubUser("a" + name, "pa", id, name);
            site.SubUser("b" + name, "p&b", id, name);
            // Admin's sub-user must not appear in this leader's grid.
            site.SubUser("c" + name, "pc", 1, "admin");
            page = browser.Get($"user.aspx?user={name}&password=pw");
            // One Select$ link per row, so two rows.
            Assert.Equal(2, Regex.Matches(page.Html, "Select\\$").Count);
            page = browser.Post(page, "TextBox_search_user", new() { ["TextBox_search_user"] = "b" + name });
            Assert.Single(Regex.Matches(page.Html, "Select\\$"));
            page = browser.Post(page, "GridView4", new() { ["__EVENTARGUMENT"] = "Select$0" });
            // The sub-user's link escapes "&" in the password as %26.
            Assert.Equal($"https://app-site.example/send.aspx?pid={id}&user=b{name}&password=p%26b", page.Value("TextBox_link"));
        }

        [Fact]
        public void UnsentCountOfTheLeaderForAClient()
        {
            var (id, _, browser, page) = Leader();
            // An earlier client keeps the counted one from being the list's first entry.
            site.Sql("insert into clients([Name]) values('first')");
            long client = (long)site.Scalar("insert into clients([Name]) values('counted') returning Id");
            // Only the leader's own unsent rows count, giving 2. His sent row and another user's
            // unsent row are left out.
            foreach (var (user, sent) in new[] { (id, 0), (id, 0), (id, 1), (id + 1000, 0) })
                site.Sql("insert into PhonesMs([Phones],[Client ID],[User ID],[Sent],[Campaign ID]) values('1',@c,@u,@s,1)", ("@c", client), ("@u", user), ("@s", sent));
            // Reloaded so the dropdown holds the clients just added.
            page = browser.Post(browser.Get(page.Address.PathAndQuery), "DropDownList2", new() { ["DropDownList2"] = client.ToString() });
            Assert.Equal("Your all count for this client is 2", page.Text("Label_clientfromto"));
        }

        [Fact]
        public void SubUserIsAssigned()
        {
            var (id, name, browser, page) = Leader();
            long sub = site.SubUser("t" + name, "pt", id, name);
            page = browser.Get(page.Address.PathAndQuery);
            page = browser.Post(page, "btn_AddUser", new() { ["DropDownList3"] = sub.ToString(), ["TextBox_from"] = "15" });
            // From is taken from the form, and To is stored as 0.
            Assert.Equal(new object[] { "t" + name, 15L, 0L }, site.Sql("select [User name],[From],[To] from tb_tembu where [User id]=@s", ("@s", sub))[0]);
            Assert.Contains("t" + name, Regex.Match(page.Html, "<table[^>]*id=\"GridView2\".*?</table>", RegexOptions.Singleline).Value);
        }

        [Fact]
        public void SendButtonKeepsTheCredentials()
        {
            var (_, name, browser, page) = Leader();
            Assert.Equal($"/Send.aspx/?user={name}&password=pw", browser.Post(page, "btn_send").Location);
            site.User("x" + name, "p&w");
            page = browser.Get($"user.aspx?user=x{name}&password=p%26w");
            Assert.Equal($"/Send.aspx/?user=x{name}&password=p%26w", browser.Post(page, "btn_send").Location);
        }
    }
}
