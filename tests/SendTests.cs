using System.Text.RegularExpressions;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>Send.aspx, Send_old.aspx and the older sender of default.aspx.</summary>
    [Collection("site")]
    public class SendTests
    {
        readonly Site site;
        public SendTests(Site site) => this.site = site;

        /// <summary>A fresh campaign of a client assigned to the leader, with its unsent phones; returns the client.</summary>
        long Campaign(long leader, params string[] phones)
        {
            // Empties the shared campaign and phone tables and zeroes every user's count. All of
            // this test's phones are in campaign 7, unsent, unbound and not existing.
            site.Sql("delete from tb_temb; delete from PhonesMs; update Users set [Messages sent]=0");
            long client = (long)site.Scalar("insert into clients([Name]) values('sendclient') returning Id");
            site.Sql("insert into tb_temb([User id],[Campaign ID],[Client ID]) values(@l, 7, @c)", ("@l", leader), ("@c", client));
            foreach (string phone in phones)
                site.Sql("insert into PhonesMs([Phones],[Client ID],[User ID],[User under id],[Sent],[Message],[Campaign ID],[Bind],[Exist]) values(@p,@c,0,0,0,'Hello there',7,0,0)",
                    ("@p", phone), ("@c", client));
            return client;
        }

        /// <summary>Signs in as a person does (default.aspx first), then opens the sending page.</summary>
        static (Browser, Page) Open(string query)
        {
            var browser = new Browser();
            browser.Follow(browser.Get("?" + query));
            return (browser, browser.Get("Send.aspx/?" + query));
        }

        /// <summary>
        /// The next phone, as digits only.
        /// </summary>
        static string Shown(Page page) => page.Value("Label_phon");

        [Fact]
        public void OnlyTheUserNamedAdminMaySend()
        {
            long leader = site.User("sender" + Guid.NewGuid().ToString("N").Substring(0, 6), "pw");
            string name = (string)site.Scalar("select [User Name] from Users where ID=@l", ("@l", leader));
            // A sub-user named "admin", so the pid decides whether the name is looked up among
            // users or sub-users.
            site.SubUser("admin", "subpw", leader, name);
            var browser = new Browser();
            Assert.True(browser.Get("Send.aspx/?user=admin&password=admin").Has("Label_phon"));
            Assert.True(browser.Get($"Send.aspx/?user=admin&password=subpw&pid={leader}").Has("Label_phon"));
            // A leader signing in under his own name is refused sending.
            Assert.Contains("You don't have a permission", browser.Follow(browser.Get($"Send.aspx/?user={name}&password=pw")).Text("Label_Error"));
            Assert.Contains("User not Found", browser.Follow(browser.Get("Send.aspx/?user=admin&password=wrong")).Text("Label_Error"));
            // With a pid the admin's password is checked against the sub-user, and it fails.
            Assert.Contains("User not Found", browser.Follow(browser.Get($"Send.aspx/?user=admin&password=admin&pid={leader}")).Text("Label_Error"));
        }

        [Fact]
        public void NextNumberIsBoundOrAllIsDoneWithThePrice()
        {
            // The same phone twice, written with "+" and spaces. It is shown as digits, and only
            // one row gets bound.
            Campaign(1, "+20 111 222", "+20 111 222");
            var (_, page) = Open("user=admin&password=admin");
            Assert.Equal("20111222", Shown(page));
            Assert.Equal(1L, site.Scalar("select [Bind] from PhonesMs where [int]=@i", ("@i", page.Value("HiddenField1"))));
            Assert.Equal(1L, site.Scalar("select sum([Bind]) from PhonesMs"));

            Campaign(1);
            // a number another sender holds in another campaign stays his
            site.Sql("insert into PhonesMs([Phones],[Campaign ID],[Bind]) values('20999',8,1)");
            site.Sql("update Users set [Messages sent]=10 where ID=1");
            (_, page) = Open("user=admin&password=admin");
            Assert.Equal("All number done", Shown(page));
            // 10 messages at 0.035 give 0.35.
            Assert.Contains("Messages Count: 10\nPrice: 0.35 EGP", page.Html);
            Assert.Equal(1L, site.Scalar("select [Bind] from PhonesMs where [Campaign ID]=8"));
        }

        [Fact]
        public void SendOpensWhatsAppAndYesCountsTheMessage()
        {
            long client = Campaign(1, "+20 100", "+20 200");
            var (browser, page) = Open("user=admin&password=admin");
            string first = Shown(page), id = page.Value("HiddenField1");

            // HiddenField_w_h is "left,top" in pixels for the send box.
            page = browser.Post(page, "Label_phon", new() { ["HiddenField_w_h"] = "40,60" });
            Assert.Matches(@"id=""send"" style=""[^""]*display:\s*block[^""]*left:\s*40px;\s*top:\s*60px", page.Html);
            var sent = browser.Post(page, "Button1");
            // The text is the sender's leader id (1 for admin), a space, then the message
            // URL-encoded.
            Assert.Equal($"https://api.whatsapp.com/send/?phone={first}&text=1 Hello%20there", sent.Location);

            // Returning from WhatsApp shows the did-it-send box for the phone just opened.
            page = browser.Get("Send.aspx/?user=admin&password=admin");
            Assert.Matches(@"id=""issent"" style=""display:\s*block", page.Html);
            Assert.Equal(id, page.Text("Label_number"));
            // the send is the signed-in user's, whatever the posted hidden field says
            page = browser.Post(page, "Button_yes", new() { ["HiddenField_userid"] = "999" });
            // Yes marks it sent and existing for user 1, no sub-user, and releases the binding.
            Assert.Equal(new object[] { 1L, 1L, 1L, 0L, 0L }, site.Sql("select [Sent],[Exist],[User ID],[User under id],[Bind] from PhonesMs where [int]=@i", ("@i", id))[0]);
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3}$", (string)site.Scalar("select [Sent Time] from PhonesMs where [int]=@i", ("@i", id)));
            Assert.Equal(1L, site.Scalar("select [Total Messages sent] from clients where Id=@c", ("@c", client)));
            Assert.Equal(1L, site.Scalar("select [Messages sent] from Users where ID=1"));
            // Which of the two phones comes first is not fixed.
            Assert.Equal(first == "20100" ? "20200" : "20100", Shown(page));
        }

        [Fact]
        public void NoMarksTheNumberWithoutCounting()
        {
            long client = Campaign(1, "+20 300", "+20 400");
            var (browser, page) = Open("user=admin&password=admin");
            string id = page.Value("HiddenField1");
            page = browser.Post(page, "Label_phon", new() { ["HiddenField_w_h"] = "1,2" });
            browser.Post(page, "Button1");
            // No marks the phone sent but not existing, and counts nothing.
            page = browser.Post(browser.Get("Send.aspx/?user=admin&password=admin"), "Button_no");
            Assert.Equal(new object[] { 1L, 0L }, site.Sql("select [Sent],[Exist] from PhonesMs where [int]=@i", ("@i", id))[0]);
            Assert.Equal(0L, site.Scalar("select [Total Messages sent] from clients where Id=@c", ("@c", client)));
            Assert.Equal(0L, site.Scalar("select [Messages sent] from Users where ID=1"));
        }

        [Fact]
        public void SubUserSendsFromHisLeadersCampaigns()
        {
            string name = "lead" + Guid.NewGuid().ToString("N").Substring(0, 6);
            long leader = site.User(name, "pw");
            // The sub-user is called "admin", so only the pid and password tell him from the admin
            // user.
            long sub = site.SubUser("admin", "sub" + name, leader, name);
            Campaign(leader, "+20 500");
            string query = $"user=admin&password=sub{name}&pid={leader}";
            var (browser, page) = Open(query);
            Assert.Equal("20500", Shown(page));
            string id = page.Value("HiddenField1");
            page = browser.Post(page, "Label_phon", new() { ["HiddenField_w_h"] = "1,2" });
            // The text starts with the leader's id, not the sub-user's.
            Assert.Equal($"https://api.whatsapp.com/send/?phone=20500&text={leader} Hello%20there", browser.Post(page, "Button1").Location);

            page = browser.Post(browser.Get("Send.aspx/?" + query), "Button_yes");
            Assert.Equal(new object[] { leader, sub }, site.Sql("select [User ID],[User under id] from PhonesMs where [int]=@i", ("@i", id))[0]);
            Assert.Equal(1L, site.Scalar("select [Messages sent] from Users where ID=@l", ("@l", leader)));
            Assert.Equal(1L, site.Scalar("select [Messages sent] from Users_under where ID=@s", ("@s", sub)));
            Assert.Equal("All number done", Shown(page));
            Assert.Contains($"Parent Id: {leader}\nParent User: {name}\nUser Id: {sub}", page.Html);
            // One sub-user message shows 0.03, from 0.0285.
            Assert.Contains("Messages Count: 1\nPrice: 0.03 EGP", page.Html);
        }

        /// <summary>
        /// ASP.NET page methods wrap their result in a "d" property, here an array of strings.
        /// </summary>
        static string[] PageMethod(Browser browser, string page, string body) => System.Text.Json.JsonDocument.Parse(browser.Json(page, body))
            .RootElement.GetProperty("d").EnumerateArray().Select(e => e.GetString()).ToArray();

        [Fact]
        public void OldSenderPageMethodMarksAndGivesTheNext()
        {
            var old = new Browser().Get("Send_old.aspx");
            // Without a signed-in session the old sender redirects to the error page.
            Assert.StartsWith("/Error.aspx", old.Location);
            Assert.False(old.Has("Label_phon"));

            long client = Campaign(1, "+20 600", "+20 700");
            long first = (long)site.Scalar("select min([int]) from PhonesMs");
            string call = $"{{\"idhm1\":\"{first}\",\"userid\":\"1\",\"pid\":\"0\",\"clientid\":\"{client}\",\"compidss\":\"7\"}}";
            // only the signed-in user sends as himself
            Assert.DoesNotContain("\"d\"", new Browser().Json("Send_old.aspx/Getnextnumber", call));
            Assert.Equal(0L, site.Scalar("select [Sent] from PhonesMs where [int]=@i", ("@i", first)));
            var browser = new Browser();
            browser.Get("?user=admin&password=admin");
            var next = PageMethod(browser, "Send_old.aspx/Getnextnumber", $"{{\"idhm1\":\"{first}\",\"userid\":\"1\",\"pid\":\"0\",\"clientid\":\"{client}\",\"compidss\":\"7\"}}");
            // Returned are the next [int], its phone, its message, its link and the client. The
            // next is first+1 because Campaign inserts the phones one after another.
            Assert.Equal(new[] { (first + 1).ToString(), "20700", "Hello there", "https://api.whatsapp.com/send/?phone=20700&text=1 Hello%20there", client.ToString() }, next);
            Assert.Equal(new object[] { 1L, 1L }, site.Sql("select [Sent],[User ID] from PhonesMs where [int]=@i", ("@i", first))[0]);
            Assert.Equal(1L, site.Scalar("select [Total Messages sent] from clients where Id=@c", ("@c", client)));
            Assert.Equal(1L, site.Scalar("select [Messages sent] from Users where ID=1"));

            var done = PageMethod(browser, "Send_old.aspx/Getnextnumber", $"{{\"idhm1\":\"{first + 1}\",\"userid\":\"1\",\"pid\":\"0\",\"clientid\":\"{client}\",\"compidss\":\"7\"}}");
            // The "all done" answer uses "none", "#" and "0" in place of a phone.
            Assert.Equal(new[] { "none", "All number done", "none", "#", "0" }, done);
            Assert.Equal(new[] { "1", "2", "3" }, PageMethod(browser, "default.aspx/Getnextnumber", "{}"));
        }

        [Fact]
        public void DefaultPagesOlderSenderShowsAndMarksTheSignedInUsersPhones()
        {
            long leader = site.User("older" + Guid.NewGuid().ToString("N").Substring(0, 6), "pw");
            string name = (string)site.Scalar("select [User Name] from Users where ID=@l", ("@l", leader));
            // Users 5 and 6 own the first and last phones. The signed-in user's sender must skip
            // them and pick +20800 first. The "&" and "#" in m2 test encoding in the link.
            site.Sql("delete from PhonesMs; insert into PhonesMs([Phones],[User ID],[Sent],[Message],[Campaign ID]) values('+20700',5,0,'m0',1),('+20800',@l,0,'m1',1),('+20900',@l,0,'m2 & more #x',1),('+20950',@l,0,'m3',1),('+20999',6,0,'m4',1)", ("@l", leader));
            var browser = new Browser();
            var page = browser.Get($"?user={name}&password=pw");
            // Each timer tick loads the signed-in user's next unsent phone.
            page = browser.Post(page, "Timer1");
            Assert.Equal("20800", page.Text("Label_phon"));
            Assert.Equal("m1", page.Text("TextBox_message"));
            // the link opens from the browser, and the click posts back to mark the phone
            Assert.Contains("window.open(", page.Html);
            Assert.Matches(@"__doPostBack\((&#39;|')LinkButton1", Regex.Match(page.Html, @"<a[^>]*id=""LinkButton1""[^>]*>").Value);
            page = browser.Post(page, "LinkButton1");
            Assert.Equal(1L, site.Scalar("select [Sent] from PhonesMs where [Phones]='+20800'"));

            page = browser.Post(page, "Timer1");
            Assert.Equal("20900", page.Text("Label_phon"));
            var sent = browser.Post(page, "Button1");
            // Mono indents a text area's content inside an UpdatePanel, so the message comes back after a tab
            Assert.Matches(@"^https://api\.whatsapp\.com/send/\?phone=20900&text=(%09)?m2%20%26%20more%20%23x$", sent.Location);
            // Opening WhatsApp through Button1 also marks the phone sent.
            Assert.Equal(1L, site.Scalar("select [Sent] from PhonesMs where [Phones]='+20900'"));
            // +20950 is still unsent, and the other users' phones were never touched.
            Assert.Equal(0L, site.Scalar("select sum([Sent]) from PhonesMs where [Phones] in ('+20700','+20950','+20999')"));
        }
    }
}
