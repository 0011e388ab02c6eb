<%@ Page language="c#" AutoEventWireup="true" Inherits="CS_Discovery._Default" %>
<%@ Register TagPrefix="sky" Namespace="CS_Discovery" Assembly="CS_Discovery" %>
<html>
	<head runat="server">
		<meta charset="utf-8" />
		<title>SkyTreeViewControl 演示</title>
	</head>
	<body>
		<form id="Form1" method="post" runat="server">
			<asp:Label id="lblInfo" runat="server" />
			<sky:SkyTreeViewControl id="myTreeView" runat="server" AutoScroll="True" Height="300px" />
			<asp:Label id="lblInfo2" runat="server" />
			<sky:SkyTreeViewControl id="myTreeView2" runat="server" DynamicLoadChildNodes="True" />
		</form>
	</body>
</html>
