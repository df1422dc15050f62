/*
 * Edits grid cells and column captions in place, records rejected edits per node, and starts row
 * drag-and-drop. BeginEdit checks that the cell can be edited and has a rectangle. Boolean columns
 * toggle at once through Commit; other cells get a control from CreateEditor, hosted by
 * ShowEditor. At most one editor is open at a time: its control and completion callback sit in
 * editor and editDone, and EndEdit clears both before running the callback. Commit turns a failed
 * write into a message for that node, which ShowMessage stores or shows and MessageOf reads back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
	public partial class FlyGrid
	{
		/// <summary>
		/// The open in-place editor control, or null; editDone is its completion callback, which
		/// takes true to commit and false to cancel.
		/// </summary>
		private Control editor;
		private Action<bool> editDone;

		/// <summary>True when a cell of the column may be edited: the grid's Editable option or the rows' CanEditRows allows it.</summary>
		internal bool CanEdit(Column col)
		{
			return !col.ReadOnly && ((options & (GridOptions.Editable | GridOptions.AlwaysEditMode)) != 0
				|| (rows.Options & RowsOptions.CanEditRows) != 0);
		}

		/// <summary>Starts an in-place editor on a cell; Enter or leaving commits, Esc cancels.</summary>
		internal void BeginEdit(FlyGridViewPort port, NodeBase node, Column col, string typed)
		{
			if (!CanEdit(col) || node is ISeparatorNode)
				return;
			EnsureVisible(node);
			// The origin is the port's top-left shifted back by its scroll offsets; an empty
			// rectangle means there is nothing to edit, so the method stops.
			Rectangle r = col.GetEditableCellRect(new Point(port.bounds.X - port.scrollX, port.bounds.Y - port.scrollY), ActivePort, port, node);
			if (r.IsEmpty)
				return;
			// Boolean cells toggle without an editor: a true value becomes false, and anything
			// else, including null or a non-bool value, becomes true.
			if (col is BooleanColumn)
			{
				object v = col.GetValue(node);
				Commit(node, col, () => !(v is bool && (bool)v));
				return;
			}
			Control ctl = CreateEditor(col, col.GetValue(node), typed);
			// Commit runs only when the editor closes with commit true, and EditorValue reads the
			// control's text at that moment.
			ShowEditor(ctl, r, delegate(bool commit)
			{
				if (commit)
					Commit(node, col, () => EditorValue(ctl));
			});
		}

		/// <summary>An editor that suits the value: a list for enums, colours and booleans, a text box otherwise.</summary>
		private Control CreateEditor(Column col, object value, string typed)
		{
			// A null value has no type, so it always gets a text box.
			Type type = value != null ? value.GetType() : null;
			if (type != null && (type.IsEnum || type == typeof(Color) || type == typeof(bool)))
			{
				ComboBox combo = new ComboBox();
				// Flags enums get an editable drop-down so combined names can be typed; other list
				// types only accept a listed item.
				combo.DropDownStyle = type.IsEnum && type.IsDefined(typeof(FlagsAttribute), false) ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
				TypeConverter conv = TypeDescriptor.GetConverter(type);
				// Colours list every KnownColor name instead of the converter's standard values.
				if (type == typeof(Color))
					foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
						combo.Items.Add(k.ToString());
				else
					foreach (object v in conv.GetStandardValues())
						combo.Items.Add(conv.ConvertToString(v));
				combo.Text = conv.ConvertToString(value);
				// The Tag tells EditorValue to convert the chosen text back to this type.
				combo.Tag = type;
				return combo;
			}
			TextBox box = new TextBox();
			box.BorderStyle = BorderStyle.None;
			// A typed keystroke replaces the current value; null and DBNull show as empty text.
			box.Text = typed ?? (value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value));
			// Maps the column's alignment onto the text box: Far gives Right, Center gives Center,
			// and anything else gives Left.
			box.TextAlign = DrawManager.TranslateAlignment(col.TextAlign) == StringAlignment.Far ? HorizontalAlignment.Right : DrawManager.TranslateAlignment(col.TextAlign) == StringAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
			return box;
		}

		private static object EditorValue(Control ctl)
		{
			Type type = ctl.Tag as Type;
			// Only combo boxes from CreateEditor carry a Type tag; a text box hands back its raw
			// text.
			return type != null ? TypeDescriptor.GetConverter(type).ConvertFromString(ctl.Text) : ctl.Text;
		}

		/// <summary>
		/// The value is passed as a delegate so that a conversion failure is raised inside the try
		/// and reported like a failed SetValue.
		/// </summary>
		private void Commit(NodeBase node, Column col, Func<object> value)
		{
			try
			{
				col.SetValue(node, value());
				// A successful write clears any earlier rejection shown for this node.
				messages.Remove(node);
			}
			catch (Exception ex)
			{
				// Calls made through reflection wrap the real error, so the inner exception's
				// message is shown instead.
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
					ex = ex.InnerException;
				ShowMessage(node, ex.Message);
			}
			Invalidate();
		}

		/// <summary>Shows an edit's rejection: in the row header with ShowedMessages, else in a message box.</summary>
		private void ShowMessage(NodeBase node, string message)
		{
			if ((options & GridOptions.ShowedMessages) != 0)
			{
				// Each node keeps one message; a new failure replaces it and a successful commit
				// removes it.
				messages[node] = message;
				Invalidate();
			}
			else
				MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Rejection messages by node; UpdateCursor shows them as a tooltip over the row header.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<NodeBase, string> messages = new System.Collections.Generic.Dictionary<NodeBase, string>();
		private ToolTip messageTip;

		internal string MessageOf(NodeBase node)
		{
			string m;
			return node != null && messages.TryGetValue(node, out m) ? m : null;
		}

		/// <summary>Starts dragging the selected rows: one node under typeof(NodeBase), several under typeof(NodeBase[]), with a picture of the rows.</summary>
		private void StartDrag()
		{
			NodeBase[] nodes = dragHit.port.Rows.SelectedNodes;
			if (nodes.Length == 0)
				nodes = new NodeBase[] { dragNode };
			DataObject data = new DataObject();
			if (nodes.Length == 1)
				data.SetData(typeof(NodeBase), nodes[0]);
			else
				data.SetData(typeof(NodeBase[]), nodes);
			// Unions the rectangles of the nodes that have a row (RowOf >= 0) and clips the result
			// to the client area; if none is visible, no picture is added.
			Rectangle r = Rectangle.Empty;
			foreach (NodeBase node in nodes)
			{
				int row = dragHit.port.Rows.RowOf(node);
				if (row >= 0)
					r = r.IsEmpty ? dragHit.port.GetRectangle(Point.Empty, dragHit.port.bounds, 0, row) : Rectangle.Union(r, dragHit.port.GetRectangle(Point.Empty, dragHit.port.bounds, 0, row));
			}
			r.Intersect(ClientRectangle);
			if (r.Width > 0 && r.Height > 0)
			{
				Bitmap picture = new Bitmap(r.Width, r.Height);
				using (Bitmap all = new Bitmap(Width, Height))
				{
					// DrawToBitmap renders the whole control, so it is drawn in full and then
					// cropped to the rows' rectangle.
					DrawToBitmap(all, new Rectangle(0, 0, Width, Height));
					using (Graphics g = Graphics.FromImage(picture))
						g.DrawImage(all, new Rectangle(0, 0, r.Width, r.Height), r, GraphicsUnit.Pixel);
				}
				data.SetData(typeof(Bitmap), picture);
			}
			DoDragDrop(data, DragDropEffects.Move | DragDropEffects.Copy);
		}

		/// <summary>Edits a column's caption in place.</summary>
		internal void EditCaption(FlyGridViewPort port, Column col)
		{
			// Looks up the header by the column's index among the visible columns; an empty
			// rectangle means no editor is shown.
			Rectangle r = port.GetHeaderRectangle(Array.IndexOf(port.Columns.VisibleColumns, col));
			if (r.IsEmpty)
				return;
			TextBox box = new TextBox();
			box.Text = col.Caption;
			ShowEditor(box, r, delegate(bool commit)
			{
				if (commit)
					col.Caption = box.Text;
			});
		}

		private void ShowEditor(Control ctl, Rectangle r, Action<bool> done)
		{
			// Commits any open editor first, so only one exists at a time.
			EndEdit(true);
			editor = ctl;
			editDone = done;
			ctl.Font = Font;
			ctl.RightToLeft = RightToLeft;
			ctl.Bounds = r;
			// Enter commits and Esc cancels; SuppressKeyPress keeps the key from reaching the
			// editor, and focus returns to the grid.
			ctl.KeyDown += delegate(object s, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				{
					e.Handled = e.SuppressKeyPress = true;
					EndEdit(e.KeyCode == Keys.Enter);
					Focus();
				}
			};
			// Leaving the editor also commits; if EndEdit has already run, this call finds editor
			// null and does nothing.
			ctl.Leave += delegate { EndEdit(true); };
			Controls.Add(ctl);
			ctl.Focus();
			TextBox box = ctl as TextBox;
			if (box != null)
				box.SelectionStart = box.Text.Length;
		}

		/// <summary>Closes the open editor, committing or cancelling its value.</summary>
		internal void EndEdit(bool commit)
		{
			Control ctl = editor;
			Action<bool> done = editDone;
			if (ctl == null)
				return;
			// The fields are cleared before the callback runs and the control is removed, so a
			// nested EndEdit (for example from Leave) returns at the null check and the callback
			// runs only once.
			editor = null;
			editDone = null;
			done(commit);
			Controls.Remove(ctl);
			ctl.Dispose();
		}
	}
}
