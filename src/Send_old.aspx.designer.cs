namespace whatslink
{
    public partial class Send_old
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_userid;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_pid;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_clientid;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_compid;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_parent;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_ufullname;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_timerstop;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_message;

        protected global::System.Web.UI.WebControls.Literal ButtonInfo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl number;

        protected global::System.Web.UI.WebControls.Button Label_phon;

        protected global::System.Web.UI.WebControls.Button Buttonsend;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl senddiv;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor sendbtn;

        protected global::System.Web.UI.WebControls.TextBox TextBox_message;

        protected global::System.Web.UI.Timer Timer1;

        protected global::System.Web.UI.WebControls.TextBox TextBox1;
    }
}
