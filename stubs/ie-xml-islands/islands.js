// 替身：Internet Explorer 的 XML 数据岛（<xml id=...>）在 Chromium 中的替身。
// 只提供 SkyTreeViewControl 的脚本用到的成员：数据岛的 XMLDocument（parseError、
// documentElement、transformNode）、readyState 和 src（异步加载后执行 onreadystatechange 属性）。
(function ()
{
	// IE 从不显示数据岛的内容
	var style = document.createElement('style');
	style.textContent = 'xml { display: none }';
	(document.head || document.documentElement).appendChild(style);

	// Chromium 把数据岛当作 HTML 解析，所以数据岛的文本取自页面的源代码
	var source = null;
	function islandText(id)
	{
		if (source == null)
		{
			var request = new XMLHttpRequest();
			request.open('GET', location.href, false);
			request.send();
			source = request.responseText;
		}
		var pattern = /<xml\b[^>]*?\bid\s*=\s*['"]?([^'"\s>]+)[^>]*>([\s\S]*?)<\/xml>/gi, match;
		while ((match = pattern.exec(source)) != null)
		{
			if (match[1] == id)
				return match[2].trim();
		}
		return '';
	}

	// 给文档加上 parseError；文档为空或有解析错误时 errorCode 不为 0
	function withParseError(doc, reason, url)
	{
		if (doc != null)
		{
			var error = doc.getElementsByTagName('parsererror')[0];
			reason = error == null ? '' : error.textContent;
		}
		else
			doc = document.implementation.createDocument(null, null, null);
		doc.parseError = { errorCode: reason ? 1 : 0, reason: reason, url: url };
		return doc;
	}

	Document.prototype.transformNode = function (xsl)
	{
		var processor = new XSLTProcessor();
		processor.importStylesheet(xsl);
		var div = document.createElement('div');
		div.appendChild(processor.transformToFragment(this, document));
		return div.innerHTML;
	};

	var islands = new WeakMap();
	function island(element)
	{
		if (!islands.has(element))
			islands.set(element, { readyState: 'complete', src: '' });
		return islands.get(element);
	}

	Object.defineProperties(HTMLUnknownElement.prototype,
	{
		XMLDocument:
		{
			get: function ()
			{
				var state = island(this);
				if (state.doc === undefined)
				{
					var text = islandText(this.id);
					state.doc = withParseError(text ? new DOMParser().parseFromString(text, 'text/xml') : null, '数据岛为空', '');
				}
				return state.doc;
			}
		},
		readyState:
		{
			get: function () { return island(this).readyState; }
		},
		src:
		{
			get: function () { return island(this).src; },
			set: function (url)
			{
				var element = this, state = island(this), request = new XMLHttpRequest();
				state.src = url;
				state.readyState = 'loading';
				request.open('GET', url);
				request.onloadend = function ()
				{
					state.doc = withParseError(request.responseXML, request.status + ' ' + request.statusText, url);
					state.readyState = 'complete';
					var handler = element.getAttribute('onreadystatechange');
					if (handler)
						new Function(handler).call(element);
				};
				request.send();
			}
		}
	});
})();
