using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>control.aspx, part one (J4–J11) and the upload pages (J34, J35).</summary>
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
            site.SubUser("panel-sub", "pw", leader, name);
            var browser = new Browser();
            Admin(browser);
            Assert.Contains("User not Found", browser.Follow(browser.Get($"control.aspx/?user={name}&password=pw")).Text("Label_Error"));
            Assert.Equal($"/Send.aspx/?pid={leader}&user=panel-sub&password=pw", browser.Get($"control.aspx/?user=panel-sub&password=pw&pid={leader}").Location);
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
            Assert.Equal(1L, site.Scalar("select count(*) from UploadedFile where [File Name]=@f", ("@f", file)));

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
            Assert.Contains("Hijricalender date :", dates);

            var before = Directory.GetFiles(Path.Combine(site.Web, "upload"), "HM*.jpg").ToHashSet();
            browser.Post(page, "Button_Uplaod", null, ("FileUpload_Picture", "me.jpg", new byte[] { 0xFF, 0xD8, 0xFF }));
            var added = Directory.GetFiles(Path.Combine(site.Web, "upload"), "HM*.jpg").Where(f => !before.Contains(f)).ToList();
            Assert.Single(added);
            Assert.Matches(@"HM\d{14}\.jpg$", added[0]);
            File.Delete(added[0]);
        }
    }
}
