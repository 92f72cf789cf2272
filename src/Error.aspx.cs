/*
 * Shows the error query value on the page as HTML-encoded text, and leaves the label unchanged
 * when the query string has no keys.
 */
namespace whatslink
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class Error : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString.Count >= 1)
            {
                Label_Error.Text = HttpUtility.HtmlEncode(Request.QueryString["error"]);
            }
        }
    }
}
