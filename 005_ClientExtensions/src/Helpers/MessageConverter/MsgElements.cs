using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ClientExtensions.Models;

namespace ClientExtensions.Helpers.MessageConverter
{
	/// <summary>
	/// Table built from markup (&lt;table&gt;); it keeps the markup it came from in Code, which
	/// FlowDocumentToTALDANEXSyntax gives back unchanged.
	/// </summary>
	public class MsgTable : Table, IMsgItem
	{
		public string Code { get; set; }
		public bool IsReadOnly => true;
	}

	/// <summary>
	/// Quote (&lt;quote&gt; or the old &lt;q&gt;): a one-column table with a header row and a body row.
	/// </summary>
	public class MsgQuote : MsgTable
	{
	}

	/// <summary>
	/// Code block (&lt;code&gt;): a one-cell table holding the highlighted code.
	/// </summary>
	public class MsgCode : MsgTable
	{
	}

	public class MsgTableCell : TableCell
	{
	}

	public class MsgQuoteHeaderCell : TableCell
	{
	}

	public class MsgQuoteCell : TableCell
	{
	}

	public class MsgCodeCell : TableCell
	{
	}

	/// <summary>
	/// Link built from &lt;url&gt;; Code keeps its markup.
	/// </summary>
	public class MsgHyperlink : Hyperlink, IMsgItem
	{
		public string Code { get; set; }
		public bool IsReadOnly => true;
	}

	/// <summary>
	/// Link in the header of a quote, leading to the quoted message.
	/// </summary>
	public class MsgQuoteHyperlink : Hyperlink
	{
	}

	/// <summary>
	/// Image of a message (&lt;img&gt;id&lt;/img&gt;). Text holds the image id as written in the
	/// markup; the picture is shown once SetSource gives it the image model of that id. Size,
	/// when above 0, bounds the shown picture; a click runs the model's show command.
	/// </summary>
	public class MsgInlineUiContainer : InlineUIContainer, IMsgItem
	{
		private readonly int size;
		private IModelImage model_image;

		public string Code { get; set; }
		public bool IsReadOnly => true;
		public string Text { get; }

		public MsgInlineUiContainer(string code, IModelImage model_image, string text, int size, ContextMenu context_menu)
		{
			Code = code;
			Text = text;
			this.size = size;
			BaselineAlignment = BaselineAlignment.Center;
			Child = new Image() { ContextMenu = context_menu, Cursor = Cursors.Hand };
			Child.MouseLeftButtonUp += (sender, args) => this.model_image?.ShowImageCommand?.Execute(null);
			if (model_image != null)
				SetSource(model_image);
		}

		/// <summary>
		/// The id written between the tags, or -1 when it is not a number.
		/// </summary>
		public int TryGetId() => int.TryParse(Text?.Trim(), out var id) ? id : -1;

		public void SetSource(IModelImage model_image)
		{
			this.model_image = model_image;
			if (Child is Image image && model_image != null)
			{
				image.Source = model_image.Source;
				var max = size > 0 ? size : model_image.MaxSize;
				if (max > 0)
				{
					image.MaxWidth = max;
					image.MaxHeight = max;
				}
			}
		}
	}
}
