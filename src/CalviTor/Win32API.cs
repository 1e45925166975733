using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CalviTor
{
	/// <summary>
	/// Helpers for the rich text box and the toolbar, called with the control's handle. They
	/// work on the managed controls, so they run where the Windows messages are not there.
	/// </summary>
	public class Win32API
	{
		/// <summary>
		/// Modifier key of the hot key, as the options store it
		/// </summary>
		public enum KeyModifiers
		{
			Control = 2
		}

		public static void SetRichTextSelectionBold(IntPtr hWnd, bool bold)
		{
			SetRichTextSelectionStyle(hWnd, FontStyle.Bold, bold);
		}

		public static void SetRichTextSelectionItalic(IntPtr hWnd, bool italic)
		{
			SetRichTextSelectionStyle(hWnd, FontStyle.Italic, italic);
		}

		public static void SetRichTextSelectionUdLine(IntPtr hWnd, bool underline)
		{
			SetRichTextSelectionStyle(hWnd, FontStyle.Underline, underline);
		}

		public static void SetRichTextSelectionFontFace(IntPtr hWnd, string face)
		{
			ChangeSelectionFont(hWnd, delegate(Font f) { return new Font(face, f.Size, f.Style); });
		}

		public static void SetRichTextSelectionFontSize(IntPtr hWnd, float size)
		{
			// No font has such a size: the selection stays as it is
			if (size <= 0)
				return;
			ChangeSelectionFont(hWnd, delegate(Font f) { return new Font(f.FontFamily, size, f.Style); });
		}

		private static void SetRichTextSelectionStyle(IntPtr hWnd, FontStyle style, bool on)
		{
			ChangeSelectionFont(hWnd, delegate(Font f)
			{
				return new Font(f, on ? (f.Style | style) : (f.Style & ~style));
			});
		}

		private class FontRun
		{
			public int start;
			public int length = 1;
			public Font font;
		}

		/// <summary>
		/// Gives each run of one font in the selection the font made from it, so a selection
		/// of mixed fonts keeps its other attributes.
		/// </summary>
		private static void ChangeSelectionFont(IntPtr hWnd, Converter<Font, Font> change)
		{
			RichTextBox box = (RichTextBox)Control.FromHandle(hWnd);
			int start = box.SelectionStart;
			int length = box.SelectionLength;
			// Windows changes the font without a SelectionChanged. Selecting each run raises one
			// here, so its handlers are taken out meanwhile: they would follow the runs' old fonts.
			EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box, null);
			object key = typeof(RichTextBox).GetField("SelectionChangedEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Delegate handlers = events[key];
			events.RemoveHandler(key, handlers);
			try
			{
				if (length == 0)
				{
					box.SelectionFont = change(box.SelectionFont ?? box.Font);
					return;
				}
				ArrayList runs = new ArrayList();
				FontRun last = null;
				for (int i = start; i < start + length; ++i)
				{
					box.Select(i, 1);
					// A line end has no font of its own
					if (box.SelectedText.Trim('\r', '\n') == "")
						continue;
					Font font = i == start + length - 1 ? GetLastCharFont(box, i) : box.SelectionFont;
					if (last != null && last.start + last.length == i && font.Equals(last.font))
					{
						last.length++;
						continue;
					}
					last = new FontRun();
					last.start = i;
					last.font = font;
					runs.Add(last);
				}
				foreach (FontRun run in runs)
				{
					box.Select(run.start, run.length);
					box.SelectionFont = change(run.font);
				}
				box.Select(start, length);
			}
			finally
			{
				// Mono's RichTextBox keeps the length of the last Select for SelectionFont even
				// after the mouse moves the caret; it then fails at the end of a line.
				FieldInfo kept = typeof(TextBoxBase).GetField("selection_length", BindingFlags.Instance | BindingFlags.NonPublic);
				if (kept != null)
					kept.SetValue(box, -1);
				events.AddHandler(key, handlers);
			}
		}

		/// <summary>
		/// Mono's RichTextBox gives the last character of the text the font of the one before
		/// it; that character's own font is read from its RTF.
		/// </summary>
		private static Font GetLastCharFont(RichTextBox box, int index)
		{
			box.Select(index, 2);
			bool atEnd = box.SelectionLength < 2;
			box.Select(index, 1);
			if (!atEnd)
				return box.SelectionFont;
			using (RichTextBox one = new RichTextBox())
			{
				one.Rtf = box.SelectedRtf;
				one.Select(0, 1);
				return one.SelectionFont;
			}
		}

		/// <summary>
		/// Sets the width of a toolbar button's slot; the buttons after it on its row move by
		/// the change.
		/// </summary>
		public static void SetTBButtonLength(IntPtr hWnd, int button, int length)
		{
			ToolBar bar = (ToolBar)Control.FromHandle(hWnd);
			object[] items = GetToolBarItems(bar);
			Rectangle rect = GetItemRectangle(items[button]);
			int delta = length - rect.Width;
			for (int i = button + 1; i < items.Length; ++i)
			{
				Rectangle next = GetItemRectangle(items[i]);
				if (next.Y == rect.Y)
					SetItemRectangle(items[i], new Rectangle(next.X + delta, next.Y, next.Width, next.Height));
			}
			SetItemRectangle(items[button], new Rectangle(rect.X, rect.Y, length, rect.Height));
			bar.Invalidate();
		}

		public static int GetTBButtonLength(IntPtr hWnd, int button)
		{
			return GetItemRectangle(GetToolBarItems((ToolBar)Control.FromHandle(hWnd))[button]).Width;
		}

		// The toolbar keeps one laid-out item per button, and lays them out anew when it changes.
		private static object[] GetToolBarItems(ToolBar bar)
		{
			return (object[])typeof(ToolBar).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);
		}

		private static Rectangle GetItemRectangle(object item)
		{
			return (Rectangle)item.GetType().GetProperty("Rectangle").GetValue(item, null);
		}

		private static void SetItemRectangle(object item, Rectangle rect)
		{
			item.GetType().GetProperty("Rectangle").SetValue(item, rect, null);
		}
	}
}
