using System.Net;
using Xunit;

namespace whatslink.Tests
{
    /// <summary>The sign-in router of default.aspx, and the error page.</summary>
    [Collection("site")]
    public class SignInTests
    {
        readonly Site site;
        public SignInTests(Site site) => this.site = site;

        [Fact]
        public void RouterSendsEachKindOfUserToHisPage()
        {
            long leader = site.User("router-leader", "pw1");
            site.SubUser("admin", "pw2", leader, "router-leader");
            var browser = new Browser();

            // No admin leader row is added here, yet with password admin and no pid the router
            // answers control.aspx.
            Assert.Equal("/control.aspx/?user=admin&password=admin", browser.Get("?user=admin&password=admin").Location);
            Assert.Equal("/Send.aspx/?user=router-leader&password=pw1", browser.Get("?user=router-leader&password=pw1").Location);
            var sub = browser.Get($"?user=admin&password=pw2&pid={leader}");
            // With a pid the sub user goes to Send.aspx, and pid comes first in the link's query.
            Assert.Equal($"/Send.aspx/?pid={leader}&user=admin&password=pw2", sub.Location);
            // Following that link, the page keeps the leader's id in its hidden field.
            Assert.Equal(leader.ToString(), browser.Get(sub.Location).Value("HiddenField_pid"));

            // values are encoded in the links, and the page they lead to reads them back
            site.User("router-boss", "a&b c#", 1);
            var boss = browser.Get("?user=router-boss&password=" + WebUtility.UrlEncode("a&b c#"));
            // The password's &, space and # come back percent-encoded in the link.
            Assert.Equal("/control.aspx/?user=router-boss&password=a%26b%20c%23", boss.Location);
            Assert.True(browser.Get(boss.Location).Has("btn_send"));

            var refused = browser.Follow(browser.Get("?user=admin&password=wrong"));
            Assert.Contains("User not Found", refused.Text("Label_Error"));
            // A pid with no leader behind it refuses the right password too.
            Assert.Contains("User not Found", browser.Follow(browser.Get($"?user=admin&password=pw2&pid={leader + 100}")).Text("Label_Error"));
        }

        [Fact]
        public void ErrorPageShowsTheMessageEncoded()
        {
            var page = new Browser().Get("Error.aspx?error=" + WebUtility.UrlEncode("Tom & \"Jerry\" < 3"));
            Assert.Contains("<span id=\"Label_Error\">Tom &amp; &quot;Jerry&quot; &lt; 3</span>", page.Html);
        }
    }
}
