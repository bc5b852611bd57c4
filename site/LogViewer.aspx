<%@ Page Title="" Language="C#" MasterPageFile="~/_base.master" AutoEventWireup="true" Inherits="LogViewer" %>

<asp:Content ContentPlaceHolderID="sctCSS" runat="server">
	<link href="css/app/LogViewer.css?[CACHE]" rel="stylesheet" />
</asp:Content>

<asp:Content ContentPlaceHolderID="sctJS" runat="server">
	<script src="js/app/LogViewer.js?[CACHE]"></script>
</asp:Content>

<asp:Content ContentPlaceHolderID="sctBody" runat="server">
<asp:Literal ID="htmlContent" runat="server" />
</asp:Content>
