<%@ Page language="c#" AutoEventWireup="true" Inherits="CS_Discovery.TreeViewNodeXml" %>
