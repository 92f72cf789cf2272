using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>control.aspx: sign-in, phone lists, campaigns, the date check and the picture upload; and the upload pages.</summary>
    [Collection("site")]
    public class ControlCampaignTests
    {
        readonly Site site;
        public ControlCampaignTests(Site site) => this.site = site;

        Page Admin(Browser browser)
        {
            var page = browser.Get("control.aspx/?user=admin&password=admin");
            Assert.True(page.Has("btn_send"), page.Html);
            return page;
        }

        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>The position among the data rows of a grid of the row that holds text.</summary>
        static int RowOf(Page page, string grid, string text)
        {
            string table = Regex.Match(page.Html, $@"<table[^>]*id=""{grid}"".*?</table>", RegexOptions.Singleline).Value;
            var rows = Regex.Matches(table, @"<tr.*?</tr>", RegexOptions.Singleline).Skip(1).ToList();
            return rows.FindIndex(r => r.Value.Contains(text));
        }

        [Fact]
        public void OnlyAdminsOpenThePanel()
        {
            long leader = site.User(Unique("lead"), "pw");
            string name = (string)site.Scalar("select [User Name] from Users where ID=@id", ("@id", leader));
            site.SubUser("panel-sub", "p&w", leader, name);
            var browser = new Browser();
            var page = Admin(browser);
            Assert.Contains("User not Found", browser.Follow(browser.Get($"control.aspx/?user={name}&password=pw")).Text("Label_Error"));
            Assert.Equal($"/Send.aspx/?pid={leader}&user=panel-sub&password=p%26w", browser.Get($"control.aspx/?user=panel-sub&password=p%26w&pid={leader}").Location);

            // a postback of the panel with no admin signed in does nothing
            site.Sql("insert into clients([Name]) values('kept')");
            var refused = new Browser().Post(page, "btn_DeleteAllClients");
            Assert.StartsWith("/Error.aspx", refused.Location);
            Assert.Equal(1L, site.Scalar("select count(*) from clients where [Name]='kept'"));
        }

        [Fact]
        public void PhoneListUploadsAndIsListedCountedAndDeleted()
        {
            var browser = new Browser();
            var page = Admin(browser);
            string file = Unique("list") + ".txt";
            var upload = browser.Get("upload.aspx");
            browser.Post(upload, "", null, ("files", file, Encoding.UTF8.GetBytes("201000000001\n201000000002\n\n201000000003\n")));
            Assert.True(File.Exists(Path.Combine(site.Web, "upload", file)));
            Assert.Matches(@"\.\d{3}$", (string)site.Scalar("select [Uploaded date] from UploadedFile where [File Name]=@f", ("@f", file)));

            page = browser.Post(page, "btn_loadfiles");
            Assert.Contains($">{file}</option>", page.Html);
            page = browser.Post(page, "DropDownList1", new() { ["DropDownList1"] = file });
            Assert.Equal("4", page.Text("Label_rowcount"));

            page = browser.Post(page, "btn_refresh");
            int row = RowOf(page, "gridview1", file);
            Assert.True(row >= 0);
            page = browser.Post(page, "gridview1", new() { ["__EVENTARGUMENT"] = "Delete$" + row });
            Assert.Equal(0L, site.Scalar("select count(*) from UploadedFile where [File Name]=@f", ("@f", file)));
            Assert.False(File.Exists(Path.Combine(site.Web, "upload", file)));
            Assert.Equal(-1, RowOf(page, "gridview1", file));
        }

        [Fact]
        public void UploadRefusesAnythingButText()
        {
            var browser = new Browser();
            Admin(browser);
            string file = Unique("list") + ".csv";
            var page = browser.Post(browser.Get("upload.aspx"), "", null, ("files", file, Encoding.UTF8.GetBytes("1\n")));
            Assert.Contains("alert('File not support')", page.Html);
            Assert.False(File.Exists(Path.Combine(site.Web, "upload", file)));

            // no admin signed in (none, or a leader): nothing is saved
            var form = browser.Get("upload.aspx");
            var leader = new Browser();
            site.User("uploader", "pw");
            leader.Get("?user=uploader&password=pw");
            foreach (var other in new[] { new Browser(), leader })
            {
                file = Unique("list") + ".txt";
                other.Post(form, "", null, ("files", file, Encoding.UTF8.GetBytes("1\n")));
                Assert.False(File.Exists(Path.Combine(site.Web, "upload", file)));
            }
        }

        [Fact]
        public void UploadsTellWhenTheirRecordFails()
        {
            var browser = new Browser();
            Admin(browser);
            site.Sql("alter table UploadedFile rename to UploadedFileAway; alter table tb_files rename to tb_filesAway");
            try
            {
                Assert.StartsWith("/Error.aspx", browser.Post(browser.Get("upload.aspx"), "", null, ("files", Unique("list") + ".txt", Encoding.UTF8.GetBytes("1\n"))).Location);
                Assert.StartsWith("/Error.aspx", browser.Post(browser.Get("UplaoadFiles.aspx?type=picture"), "", null, ("file", "photo.png", new byte[] { 1 })).Location);
            }
            finally
            {
                site.Sql("alter table UploadedFileAway rename to UploadedFile; alter table tb_filesAway rename to tb_files");
            }
        }

        [Fact]
        public void MediaUploadKeepsOneRowOfUrls()
        {
            site.Sql("delete from tb_files");
            var browser = new Browser();
            Admin(browser);
            browser.Post(browser.Get("UplaoadFiles.aspx?type=picture"), "", null, ("file", "photo.png", new byte[] { 1, 2, 3 }));
            var picture = site.Sql("select [Picture],[Video],[File] from tb_files");
            Assert.Single(picture);
            string url = (string)picture[0][0];
            Assert.Matches(@"/uploadFiles/HM\d+\.png$", url);
            Assert.True(File.Exists(Path.Combine(site.Web, "uploadFiles", Path.GetFileName(url))));

            // a second picture within the second is a file of its own; a page is not kept
            int files = Directory.GetFiles(Path.Combine(site.Web, "uploadFiles")).Length;
            browser.Post(browser.Get("UplaoadFiles.aspx?type=picture"), "", null, ("file", "photo2.png", new byte[] { 9 }));
            Assert.Equal(files + 1, Directory.GetFiles(Path.Combine(site.Web, "uploadFiles")).Length);
            url = (string)site.Scalar("select [Picture] from tb_files");
            Assert.Contains("alert('File not support')", browser.Post(browser.Get("UplaoadFiles.aspx?type=file"), "", null, ("file", "run.aspx", new byte[] { 1 })).Html);
            Assert.Equal(files + 1, Directory.GetFiles(Path.Combine(site.Web, "uploadFiles")).Length);

            Thread.Sleep(1100);
            browser.Post(browser.Get("UplaoadFiles.aspx?type=video"), "", null, ("file", "clip.mp4", new byte[] { 4, 5 }));
            var both = site.Sql("select [Picture],[Video],[File] from tb_files");
            Assert.Single(both);
            Assert.Equal(url, both[0][0]);
            Assert.Matches(@"/uploadFiles/HM\d+\.mp4$", (string)both[0][1]);
        }

        [Fact]
        public void CampaignIsSetUpLoadedRefusedAgainAndDeleted()
        {
            site.Sql("delete from clients; delete from tb_temb; delete from PhonesMs; delete from tb_files");
            string client = Unique("client");
            long clientId = (long)site.Scalar("insert into clients([Name],[Total Messages sent]) values(@n,0) returning Id", ("@n", client));
            string leaderName = Unique("lead");
            long leader = site.User(leaderName, "pw");
            string list = Unique("phones") + ".txt";
            File.WriteAllText(Path.Combine(site.Web, "upload", list), "+20 100 000 0001\n\n201000000002\n");
            string media = Unique("HM") + ".jpg";
            File.WriteAllBytes(Path.Combine(site.Web, "uploadFiles", media), new byte[] { 1 });
            site.Sql("insert into tb_files([Picture],[Video],[File]) values(@p,'','')", ("@p", "http://uploads.example/uploadFiles/" + media));
            site.Sql("insert into PhonesMs([Phones],[Campaign ID],[Client ID]) values('1', 41, @c)", ("@c", clientId));

            var browser = new Browser();
            var page = Admin(browser);
            page = browser.Post(page, "btn_refreshclient");
            Assert.Equal("42", page.Value("TextBox_from"));
            Assert.Equal(client + "_42", page.Value("TextBox_to"));

            page = browser.Post(page, "btn_loadfiles");
            page = browser.Post(page, "DropDownList1", new() { ["DropDownList1"] = list });
            page = browser.Post(page, "btn_AddUser", new() { ["DropDownList3"] = leader.ToString() });
            Assert.True(RowOf(page, "GridView2", leaderName) >= 0);
            page = browser.Post(page, "btn_AddUser0");
            long users = (long)site.Scalar("select count(*) from Users");
            Assert.Equal(users + 1, site.Scalar("select count(*) from tb_temb where [Campaign ID]=42"));

            page = browser.Post(page, "btn_Addcomp", new() { ["TextBox_message"] = "Hello there" });
            Assert.Equal("Loaded Count: 2", page.Text("Label_Loaded_count"));
            var phones = site.Sql("select [Phones],[Message],[Client ID],[Sent],[Bind],[Picture] from PhonesMs where [Campaign ID]=42 order by [int]");
            Assert.Equal(2, phones.Count);
            Assert.Equal(new object[] { "+20 100 000 0001", "Hello there", clientId, 0L, 0L, "http://uploads.example/uploadFiles/" + media }, phones[0]);
            Assert.Equal(0L, site.Scalar("select count(*) from tb_files"));

            // the same campaign id again: nothing is loaded
            browser.Post(page, "btn_Addcomp", new() { ["TextBox_message"] = "Again" });
            Assert.Equal(2L, site.Scalar("select count(*) from PhonesMs where [Campaign ID]=42"));

            page = browser.Post(page, "btn_DeleteCampaign");
            Assert.Equal(0L, site.Scalar("select count(*) from PhonesMs where [Campaign ID]=42"));
            Assert.Equal(0L, site.Scalar("select count(*) from tb_temb where [Campaign ID]=42"));
            Assert.False(File.Exists(Path.Combine(site.Web, "uploadFiles", media)));
            Assert.Equal(1L, site.Scalar("select count(*) from PhonesMs"));
            // a campaign with no leader yet loads under the id entered
            Assert.Equal("Loaded Count: 2", browser.Post(page, "btn_Addcomp", new() { ["TextBox_from"] = "44", ["TextBox_message"] = "Later" }).Text("Label_Loaded_count"));
            Assert.Equal(2L, site.Scalar("select count(*) from PhonesMs where [Campaign ID]=44"));

            site.Sql("insert into tb_temb([User id],[Campaign ID]) values(@u, 43)", ("@u", leader));
            browser.Post(page, "btn_DeleteAllCampaign");
            Assert.Equal(0L, site.Scalar("select count(*) from PhonesMs"));
            Assert.Equal(0L, site.Scalar("select count(*) from tb_temb"));
        }

        [Fact]
        public void DateCheckAndPictureUpload()
        {
            var browser = new Browser();
            var page = browser.Post(Admin(browser), "Button1");
            string dates = page.Text("TextBox_message0");
            Assert.Contains("now dat :" + DateTime.Now.ToString("MM/dd/yyyy"), dates);
            var hijri = new System.Globalization.HijriCalendar();
            Assert.Contains($"Hijricalender date :{hijri.GetDayOfMonth(DateTime.Now)}/{hijri.GetMonth(DateTime.Now)}/{hijri.GetYear(DateTime.Now)} ", dates);

            var before = Directory.GetFiles(Path.Combine(site.Web, "upload"), "HM*.jpg").ToHashSet();
            browser.Post(page, "Button_Uplaod", null, ("FileUpload_Picture", "me.jpg", new byte[] { 0xFF, 0xD8, 0xFF }));
            var added = Directory.GetFiles(Path.Combine(site.Web, "upload"), "HM*.jpg").Where(f => !before.Contains(f)).ToList();
            Assert.Single(added);
            Assert.StartsWith("HM" + DateTime.Now.ToString("yyyyMMddHH"), Path.GetFileName(added[0]));
            Assert.Matches(@"HM\d{14}\.jpg$", added[0]);
            File.Delete(added[0]);
        }
    }
}
