<%@ Page Title="" Language="C#" MasterPageFile="~/_base.master" AutoEventWireup="false" Inherits="Login" %>

<asp:Content ContentPlaceHolderID="sctCSS" runat="server">
	<link href="css/app/Login.css?[CACHE]" rel="stylesheet" />
</asp:Content>

<asp:Content ContentPlaceHolderID="sctJS" runat="server">
	<script src="js/app/Login.js?[CACHE]"></script>
</asp:Content>

<asp:Content ContentPlaceHolderID="sctBody" runat="server">
<asp:Literal ID="htmlBody" runat="server" />
</asp:Content>
