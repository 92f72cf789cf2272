namespace whatslink
{
    public partial class user
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField_userid;
        protected global::System.Web.UI.WebControls.Button btn_send;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource4;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList2;
        protected global::System.Web.UI.WebControls.Button btn_refreshclient;
        protected global::System.Web.UI.WebControls.Label Label_clientvalue;
        protected global::System.Web.UI.WebControls.Label Label_clientfromto;
        protected global::System.Web.UI.UpdatePanel UpdatePanel6;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource5;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList3;
        protected global::System.Web.UI.WebControls.Button btn_refreshusers;
        protected global::System.Web.UI.WebControls.Label Label_uservalue;
        protected global::System.Web.UI.WebControls.Button btn_AddUser;
        protected global::System.Web.UI.WebControls.TextBox TextBox_from;
        protected global::System.Web.UI.WebControls.TextBox TextBox_to;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource6;
        protected global::System.Web.UI.WebControls.GridView GridView2;
        protected global::System.Web.UI.WebControls.Button btn_Addcomp;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.WebControls.Label LabelPrice;
        protected global::System.Web.UI.UpdatePanel UpdatePanel7;
        protected global::System.Web.UI.WebControls.TextBox TextBox_link;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField_link;
        protected global::System.Web.UI.WebControls.TextBox TextBox_search_user;
        protected global::System.Web.UI.WebControls.GridView GridView4;
    }
}
