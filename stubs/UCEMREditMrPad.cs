// Stand-in for the hospital's structured record editor control (ELBEREX.EmrSysUserCtl.UCEMREditMrPad),
// which can't be had here: a UserControl over a RichTextBox with only the members the component calls.
// Its markings in the document's text:
//   text field    {名称:内容}
//   table field   a line "[[名称", one line a row, then a line "]]"
//   keyword button <<名称>>   (double-click puts the caret before it and raises PadKeywordButtonClick)
//   micro field   {@名称}     (PadUpdateMicroField writes the recorded value in its place)
// F2 raises PadKeywordSelected with the selected text; a right click raises PadRightClick.
// A character offset counts from the start of its row (the line of the caret).
namespace ELBEREX.EmrSysUserCtl
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	public class UCEMREditMrPad : UserControl
	{
		private RichTextBox rtbDocument = new RichTextBox();
		private Dictionary<string, string> m_dictMicroField = new Dictionary<string, string>();
		private int m_nDocumentMode;
		private int m_nPasteMode = 1;

		public event Action<string> PadKeywordButtonClick;
		public event Action<string> PadKeywordSelected;
		public event EventHandler PadRightClick;

		public UCEMREditMrPad()
		{
			this.rtbDocument.Dock = DockStyle.Fill;
			this.rtbDocument.HideSelection = false;
			this.rtbDocument.MouseUp += delegate(object sender, MouseEventArgs e) { if (e.Button == MouseButtons.Right) this.PerformRightClick(); };
			this.rtbDocument.DoubleClick += new EventHandler(this.rtbDocument_DoubleClick);
			this.rtbDocument.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.F2 && this.rtbDocument.SelectionLength > 0) this.PerformKeywordSelect(this.rtbDocument.SelectedText); };
			this.Controls.Add(this.rtbDocument);
		}

		/// <summary>the document's text</summary>
		public override string Text
		{
			get { return this.rtbDocument.Text; }
			set { this.rtbDocument.Text = value; }
		}

		public void PerformKeywordButtonClick(string strName) { if (this.PadKeywordButtonClick != null) this.PadKeywordButtonClick(strName); }
		public void PerformKeywordSelect(string strText) { if (this.PadKeywordSelected != null) this.PadKeywordSelected(strText); }
		public void PerformRightClick() { if (this.PadRightClick != null) this.PadRightClick(this, EventArgs.Empty); }

		private void rtbDocument_DoubleClick(object sender, EventArgs e)
		{
			int nClicked = this.rtbDocument.GetCharIndexFromPosition(this.rtbDocument.PointToClient(Control.MousePosition));
			foreach (Match m in Regex.Matches(this.rtbDocument.Text, "<<([^<>\n]+)>>"))
			{
				if (m.Index <= nClicked && nClicked < m.Index + m.Length)
				{
					this.rtbDocument.Select(m.Index, 0);
					this.PerformKeywordButtonClick(m.Groups[1].Value);
				}
			}
		}

		/// <summary>0 new, 1 editing, past 1 signed or finished</summary>
		public int PadGetDocumentMode() { return this.m_nDocumentMode; }
		public void PadSetDocumentMode(int nDocumentMode) { this.m_nDocumentMode = nDocumentMode; }

		public void PadGetCurCursorPos(ref int nRow, ref int nCol, ref int nX, ref int nY, ref int nCharOffset, bool bFlag)
		{
			int nCaret = this.rtbDocument.SelectionStart;
			nRow = this.rtbDocument.GetLineFromCharIndex(nCaret);
			nCol = nCaret - this.rtbDocument.GetFirstCharIndexFromLine(nRow);
			nCharOffset = nCol;
			System.Drawing.Point ptCaret = this.rtbDocument.GetPositionFromCharIndex(nCaret);
			nX = ptCaret.X;
			nY = ptCaret.Y;
		}

		public void PadSetSel(int nStartRow, int nStartCol, int nStartX, int nStartY, int nStartOffset, int nEndRow, int nEndCol, int nEndX, int nEndY, int nEndOffset)
		{
			int nStart = this.getCharIndex(nStartRow, nStartOffset);
			this.rtbDocument.Select(nStart, Math.Max(0, this.getCharIndex(nEndRow, nEndOffset) - nStart));
		}

		private int getCharIndex(int nRow, int nCharOffset)
		{
			int nRowStart = this.rtbDocument.GetFirstCharIndexFromLine(nRow);
			return Math.Max(nRowStart, Math.Min(nRowStart + nCharOffset, this.rtbDocument.TextLength));
		}

		public void PadSetFocus() { this.rtbDocument.Focus(); }

		/// <summary>type 1 a text field, type 2 a table field; any name where strName is null</summary>
		private static string getFieldPattern(int nType, string strName)
		{
			if (nType == 2)
			{
				return @"\[\[" + (strName ?? @"[^\n]+") + @"\n(?<c>(?:[^\n]*\n)*?)\]\]";
			}
			return @"\{" + (strName ?? @"[^{}:@\n]+") + @":(?<c>[^{}]*)\}";
		}

		/// <summary>the content of the field of that type around the caret, or null</summary>
		private Group getCurField(int nType)
		{
			int nCaret = this.rtbDocument.SelectionStart;
			foreach (Match m in Regex.Matches(this.rtbDocument.Text, getFieldPattern(nType, null)))
			{
				Group g = m.Groups["c"];
				if (g.Index <= nCaret && nCaret <= g.Index + g.Length)
				{
					return g;
				}
			}
			return null;
		}

		/// <summary>type 1 a text field (caret at its content's end), type 2 a table field (caret in its last row)</summary>
		public bool PadFindField(string strName, int nStart, int nType, bool bFlag)
		{
			Match m = Regex.Match(this.rtbDocument.Text, getFieldPattern(nType, Regex.Escape(strName)));
			if (!m.Success)
			{
				return false;
			}
			Group g = m.Groups["c"];
			int nCaret = g.Index + g.Length;
			if (nType == 2)
			{
				nCaret = g.Index + g.Value.TrimEnd('\n').LastIndexOf('\n') + 1;
			}
			this.rtbDocument.Select(nCaret, 0);
			return true;
		}

		public string PadGetXmlNodeContent(string strNode)
		{
			Group g = this.getCurField(1);
			return g == null ? "" : g.Value;
		}

		public int PadGetCurFieldCharCount()
		{
			Group g = this.getCurField(1);
			return g == null ? 0 : g.Length;
		}

		public void PadInsertNewRowCloneLastRow(int nRow)
		{
			Group g = this.getCurField(2);
			if (g != null && g.Length > 0)
			{
				string strRows = g.Value.TrimEnd('\n');
				string strLastRow = strRows.Substring(strRows.LastIndexOf('\n') + 1);
				this.rtbDocument.Select(g.Index + g.Length, 0);
				this.rtbDocument.SelectedText = strLastRow + "\n";
				this.rtbDocument.Invalidate();
			}
		}

		public void PadInsertText(string strText) { this.rtbDocument.SelectedText = strText; this.rtbDocument.Invalidate(); }

		public void PadSetPasteMode(int nPasteMode) { this.m_nPasteMode = nPasteMode; }

		public void PadEditPaste() { this.rtbDocument.SelectedText = Clipboard.GetText(); this.rtbDocument.Invalidate(); }

		public void PadFileInsert(string strFileName, int nFlag)
		{
			this.rtbDocument.SelectedText = File.ReadAllText(strFileName).Replace("\r\n", "\n");
			this.rtbDocument.Invalidate();
		}

		public void PadEditReplaceInternal(string strFind, string strReplace, int nFlag)
		{
			this.rtbDocument.Text = this.rtbDocument.Text.Replace(strFind, strReplace);
		}

		public void PadSetMicroField(string strName, string strValue) { this.m_dictMicroField[strName] = strValue; }

		public void PadUpdateMicroField(bool bFlag)
		{
			string strText = this.rtbDocument.Text;
			foreach (KeyValuePair<string, string> kv in this.m_dictMicroField)
			{
				strText = strText.Replace("{@" + kv.Key + "}", kv.Value);
			}
			this.rtbDocument.Text = strText;
		}
	}
}
