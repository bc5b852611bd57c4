<%@ Page Title="" Language="C#" MasterPageFile="~/_base.master" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="_Default" %>

<asp:Content ContentPlaceHolderID="sctCSS" runat="server">
	<link href="css/com/tlbar/Toolbar.css?[CACHE]" rel="stylesheet" />
	<link href="css/app/Default.css?[CACHE]" rel="stylesheet" />
</asp:Content>


<asp:Content ContentPlaceHolderID="sctJS" runat="server">
	<script src="js/app/Default.js?[CACHE]"></script>
</asp:Content>

<asp:Content ContentPlaceHolderID="sctBody" runat="server">
<header></header>
<main></main>
<footer></footer>
<asp:Literal ID="htmlData" runat="server" />
</asp:Content>
