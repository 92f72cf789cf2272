namespace whatslink
{
    public partial class upload
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuh;
    }
}
