<%@ Page Title="" Language="C#" MasterPageFile="~/_base.master" AutoEventWireup="false" CodeFile="RestorePwd.aspx.cs" Inherits="RestorePwd" %>

<asp:Content ContentPlaceHolderID="sctCSS" runat="server">
	<link href="css/app/RestorePwd.css?[CACHE]" rel="stylesheet" />
</asp:Content>

<asp:Content ContentPlaceHolderID="sctJS" runat="server">
	<script src="js/app/RestorePwd.js?[CACHE]"></script>
</asp:Content>

<asp:Content ContentPlaceHolderID="sctBody" runat="server">
<asp:Literal ID="htmlRestorePwdBody" runat="server" />
</asp:Content>
