<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<!-- SkyTreeViewControl 的 XSLT 模板：把节点列表的 XML 文档转换为树状列表的 HTML 代码 -->
	<xsl:output method="html" />

	<!-- 根元素：若设置了 RootID 属性（动态加载子节点），则输出显示状态的 {RootID}_table 表格 -->
	<xsl:template match="/*">
		<xsl:choose>
			<xsl:when test="@RootID">
				<xsl:call-template name="ChildTable">
					<xsl:with-param name="id" select="@RootID" />
					<xsl:with-param name="style" select="''" />
				</xsl:call-template>
			</xsl:when>
			<xsl:otherwise>
				<xsl:apply-templates select="Node" />
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<!-- 包含子节点的表格 -->
	<xsl:template name="ChildTable">
		<xsl:param name="id" />
		<xsl:param name="style" select="'display:none'" />
		<table id="{$id}_table" style="{$style}" cellpadding="0" cellspacing="0">
			<tr>
				<td width="16"></td>
				<td><xsl:apply-templates select="Node" /></td>
			</tr>
		</table>
	</xsl:template>

	<!-- 一个节点：展开点图片、图标、文本、“正在加载...”字样和子节点表格 -->
	<xsl:template match="Node">
		<xsl:variable name="id">
			<xsl:choose>
				<xsl:when test="ID"><xsl:value-of select="ID" /></xsl:when>
				<xsl:otherwise><xsl:value-of select="generate-id()" /></xsl:otherwise>
			</xsl:choose>
		</xsl:variable>
		<div style="white-space:nowrap">
			<xsl:choose>
				<xsl:when test="Nodes/Node or XMLSource">
					<img id="{$id}_expend" src="collapsed.bmp" SrcBack="expanded.bmp" onclick="SkyTreeViewContrlExpendNodeByID('{$id}',false)" />
				</xsl:when>
				<xsl:otherwise>
					<span style="display:inline-block;width:16px"></span>
				</xsl:otherwise>
			</xsl:choose>
			<img id="{$id}_icon" src="{Icon}" SrcBack="{Icon}" />
			<span id="{$id}_text" class="SkyTreeViewControl_TreeNode" onclick="SkyTreeViewContrlExpendNodeByID('{$id}',true);{OnClick}">
				<xsl:if test="XMLSource">
					<xsl:attribute name="XMLSource"><xsl:value-of select="XMLSource" /></xsl:attribute>
				</xsl:if>
				<xsl:choose>
					<xsl:when test="Link"><a href="{Link}"><xsl:value-of select="Text" /></a></xsl:when>
					<xsl:otherwise><xsl:value-of select="Text" /></xsl:otherwise>
				</xsl:choose>
			</span>
			<xsl:if test="XMLSource">
				<span id="{$id}_Loading" style="display:none">正在加载...</span>
			</xsl:if>
			<xsl:for-each select="Nodes[Node]">
				<xsl:call-template name="ChildTable">
					<xsl:with-param name="id" select="$id" />
				</xsl:call-template>
			</xsl:for-each>
		</div>
	</xsl:template>
</xsl:stylesheet>
