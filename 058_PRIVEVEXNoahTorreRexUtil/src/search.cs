/*
 * Finds text in a RichTextBox, starting just after the current selection, and selects the match it
 * finds. DoSearch gets the match from FindTextInRange, which finds the term in the range's plain
 * text and then walks document positions to turn that offset into a TextRange. When nothing
 * follows the selection, DoSearch asks whether to wrap and then searches once more from the start
 * with searchNext false, so a second miss does not offer another wrap.
 */
using System.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    class search
    {
        public bool DoSearch(RichTextBox richTextBox, string searchText, bool searchNext)
        {
            if (searchText.Equals(""))
            {
                return false;
            }

            // The range runs from the end of the current selection, so repeated clicks step from
            // match to match: a match selected over characters 10 to 14 makes the next search
            // begin at 14.
            TextRange searchRange = searchText.Length == 0 ?
                                        new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd)
                                        : new TextRange(richTextBox.Selection.End, richTextBox.Document.ContentEnd);

            TextRange textRange = FindTextInRange(searchRange, searchText);

            if (textRange != null)
            {
                richTextBox.Selection.Select(textRange.Start, textRange.End);
                richTextBox.Focus();

                GlobalClass.GlobalRange = textRange;

                return true;
            }
            else if (searchRange.Text.Length != richTextBox.Document.ContentStart.GetTextInRun(LogicalDirection.Forward).Length)
            {
                if (searchNext == true)
                {
                    do
                    {
                        switch (MessageBox.Show("End of document was reached. Would you like to start from the begining?", "Search", MessageBoxButton.OKCancel, MessageBoxImage.Question))
                        {
                            case MessageBoxResult.OK:
                                // Collapsing the selection to the document start makes the
                                // recursive call cover the whole document.
                                richTextBox.Selection.Select(richTextBox.Document.ContentStart, richTextBox.Document.ContentStart);
                                return DoSearch(richTextBox, searchText, false);
                            case MessageBoxResult.Cancel:
                                return false;
                        }
                    } while (true);
                }

                return false;
            }
            else
            {
                // The document's Tag holds the file name that logViewerGUI sets when it builds the
                // tab.
                MessageBox.Show(string.Format("Nothing in the file named \"{0}\" matches the search term({1}).", richTextBox.Document.Tag.ToString(), searchText));
                return false;
            }
        }

        public TextRange FindTextInRange(TextRange searchRange, string searchText)
        {
            // Text offsets and TextPointer offsets count differently, because pointers also count
            // element edges. The pointer at this offset can therefore lie before the match, so the
            // loop below steps forward until the text there equals the term.
            int offset = searchRange.Text.IndexOf(searchText, StringComparison.Ordinal);
            if (offset < 0)
                return null; 

            for (TextPointer start = searchRange.Start.GetPositionAtOffset(offset); start.CompareTo(searchRange.End) <= 0; start = start.GetNextInsertionPosition(LogicalDirection.Forward))
            {
                // A null position means fewer than searchText.Length symbols remain, so no match
                // can start here or later.
                if (start.GetPositionAtOffset(searchText.Length) == null)
                    return null;
                
                TextRange trSearchRange = new TextRange(start, start.GetPositionAtOffset(searchText.Length));
                // Ordinal comparison, like the IndexOf above, so the search is case-sensitive.
                if (trSearchRange.Text == searchText)
                    return trSearchRange;
            }

            return null; 
        }

    }
}
