/*
 * A dialog for choosing, writing, saving and deleting report comments before printing. Comments
 * are Comment objects serialized with BinaryFormatter and stored as manufacturer 1's data, each
 * under its own key. LoadAllComments reads the key list and keeps the entries that deserialize as
 * Comment. In the list it builds, it replaces CommentText with the key, so later reads and writes
 * can find the data. After construction the combo box shows that list with a blank entry at index
 * 0. Print copies the rich text into _Comment, saves it first when asked, and closes with
 * DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Privevex.Noah;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.InternalComponents;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for ReportComments.xaml
    /// </summary>
    public partial class ReportComments : Window
    {
        #region Class Members

        BusinessAPI _businessServer;
        List<Comment> _comments;
        /// <summary>
        /// The rich text box's text at the moment Print was clicked; null until then.
        /// </summary>
        public string _Comment;

        #endregion Class Members

        #region Constructors
        public ReportComments(ref BusinessAPI businessServer)
        {
            InitializeComponent();
            _businessServer = businessServer;
            // The index 1 chosen here is overridden right after, when InsertDefaultComment adds
            // the blank entry and selects index 0.
            this.LoadAllComments(1);
            this.InsertDefaultComment();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        #endregion Constructors

        #region Event Handler

        private void cmbAvailableComments_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.btnDeleteComment.Visibility = Visibility.Visible;
            // A right click shows the delete button, but it is enabled only from index 2 onward.
            if (this.cmbAvailableComments.SelectedIndex < 2)
            {
                this.btnDeleteComment.IsEnabled = false;
            }
            else
            {
                this.btnDeleteComment.IsEnabled = true;
            }
        }

        private void btnDeleteComment_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteComments();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            this._Comment = this.GetText(this.tbText);
            // Saving needs the box ticked and a name that is not blank after trimming. The text is
            // captured before saving in either case.
            if (this.chkSaveComment.IsChecked == true && this.tbSaveComment.Text.Trim().Length > 0)
            {
                this.SaveComment();
            }
            this.DialogResult = true;
        }

        private void OnAvailableCommentsChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDeleteComment.Visibility = Visibility.Hidden;
            // The delete button was just hidden. If it had focus, focus moves to Print below so it
            // does not stay on a hidden control.
            bool removeFocus = false;
            if (this.btnDeleteComment.IsFocused)
            {
                removeFocus = true;
            }
            if (sender.Equals(cmbAvailableComments))
            {
                // Selecting the blank entry clears both the name and the text. Selecting a stored
                // entry fills in its name and its stored text.
                if (this.cmbAvailableComments.SelectedIndex == 0)
                {
                    this.tbSaveComment.Text = string.Empty;
                    TextRange text = new TextRange(this.tbText.Document.ContentStart, this.tbText.Document.ContentEnd);
                    text.Text = string.Empty;
                }
                else if (this.cmbAvailableComments.SelectedItem != null)
                {
                    this.tbSaveComment.Text = ((Comment)this.cmbAvailableComments.SelectedItem).CommentName;
                    // A listed entry's CommentText holds its key, not its text, so the stored
                    // object is read again to get the text. Unreadable data shows an empty text.
                    Comment stored = this.ReadComment(((Comment)this.cmbAvailableComments.SelectedItem).CommentText);
                    new TextRange(this.tbText.Document.ContentStart, this.tbText.Document.ContentEnd).Text = stored == null ? string.Empty : stored.CommentText;
                }

                if (removeFocus.Equals(true))
                {
                    this.btnPrint.Focus();
                    FocusManager.SetFocusedElement(this, this.btnPrint);
                }
            }
        }

        private void OnSaveCommentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender.Equals(chkSaveComment))
            {
                // Ticking the box clears the name and moves focus to the name box; unticking only
                // clears the name.
                if (this.chkSaveComment.IsChecked.Equals(true))
                {
                    this.tbSaveComment.Text = string.Empty;
                    this.tbSaveComment.Focus();
                }
                else
                {
                    this.tbSaveComment.Text = string.Empty;
                }
            }
        }
        private void OnTextBoxSaveGotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the name box ticks the save box, so typing a name means the comment will be
            // saved.
            if (sender.Equals(tbSaveComment))
                this.chkSaveComment.IsChecked = true;
        }

        #endregion Event Handler

        #region Implementation Methods
        byte[] ObjectToByteArray(object obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        object ByteArrayToObject(byte[] arrBytes)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            binForm.Binder = new CommentSerializationBinder();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            // Write leaves the position at the end of the stream. Without this rewind, Deserialize
            // would start reading at the end.
            memStream.Seek(0, SeekOrigin.Begin);
            return binForm.Deserialize(memStream);
        }

        private void InsertDefaultComment()
        {
            // The blank Comment at index 0 has an empty name and text; selecting it clears the
            // editor.
            this._comments.Insert(0, new Comment());
            this.cmbAvailableComments.ItemsSource = _comments;
            this.cmbAvailableComments.SelectedIndex = 0;
            this.btnDeleteComment.IsEnabled = false;
        }

        /// <summary>
        /// Rebuilds the list from manufacturer 1's data keys: one entry per stored comment, with
        /// its key stored in CommentText so it can be looked up later.
        /// </summary>
        private void LoadAllComments(int selectedIndex)
        {
            this._comments = new List<Comment>();

            // The key list itself comes back as a serialized string array.
            byte[] bytes = _businessServer.GetManufacturerFactory(1).GetDataKeys();
            string[] keys = (string[])this.ByteArrayToObject(bytes);
            for (int i = 0; i < keys.Length; i++)
            {
                Comment comment = this.ReadComment(keys[i]);
                if (comment == null)
                {
                    continue;
                }
                // id is the position in the key list, so skipped keys leave gaps: keys [print
                // settings, comment A] give one entry with id 1.
                comment.id = i;
                // From here on, CommentText holds the key, which SaveComment and DeleteComments
                // pass to the store.
                comment.CommentText = keys[i];
                this._comments.Add(comment);
            }

            this.cmbAvailableComments.ItemsSource = this._comments;
            this.cmbAvailableComments.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// The comment stored under the key; null for a key without data or with data of another
        /// kind (manufacturer 1 also keeps the print settings and signatures).
        /// </summary>
        private Comment ReadComment(string key)
        {
            byte[] data = _businessServer.GetManufacturerFactory(1).GetData(key);
            // Only SerializationException is caught, and the binder throws it for every type it
            // does not allow. Other exceptions reach the caller.
            try
            {
                return data == null ? null : this.ByteArrayToObject(data) as Comment;
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        private void SaveComment()
        {
            Comment comment;
            byte[] data;

            // Starts at 1, skipping the entry at index 0, and compares names through ToUpper, so
            // "Memo" and "MEMO" are the same comment.
            for (int i = 1; i < this.cmbAvailableComments.Items.Count; i++)
            {
                if (((Comment)cmbAvailableComments.Items[i]).CommentName.ToUpper().Equals(this.tbSaveComment.Text.ToUpper()))
                {

                    // An existing name keeps its key. The stored object is read, given the new
                    // name, text and date, and written back under the same key; the list is then
                    // reloaded with that entry selected.
                    data = _businessServer.GetManufacturerFactory(1).GetData((string)((Comment)cmbAvailableComments.Items[i]).CommentText);
                    comment = (Comment)this.ByteArrayToObject(data);
                    comment.CommentName = this.tbSaveComment.Text;
                    comment.CommentText = this.GetText(this.tbText);
                    comment.lastModifiedDate = DateTime.Now;
                    string name = (string)((Comment)cmbAvailableComments.Items[i]).CommentText;
                    _businessServer.GetManufacturerFactory(1).PutData(name, this.ObjectToByteArray(comment));
                    this.LoadAllComments(i);
                    return;
                }
            }

            comment = new Comment();
            comment.CommentName = this.tbSaveComment.Text;
            comment.CommentText = this.GetText(this.tbText);
            comment.lastModifiedDate = DateTime.Now;

            // A new comment's key is the current time as text, in the current culture's default
            // format.
            string key = DateTime.Now.ToString();
            _businessServer.GetManufacturerFactory(1).PutData(key, this.ObjectToByteArray(comment));

            this.LoadAllComments(1);
        }

        private void DeleteComments()
        {
            // Unlike in SaveComment, the name match here is case sensitive.
            string selectedCommentName = ((Comment)cmbAvailableComments.SelectedItem).CommentName;
            for (int i = 1; i < this.cmbAvailableComments.Items.Count; i++)
            {
                if (((Comment)cmbAvailableComments.Items[i]).CommentName.Equals(selectedCommentName))
                {
                    string comName = (string)((Comment)cmbAvailableComments.Items[i]).CommentText;
                    _businessServer.GetManufacturerFactory(1).DeleteData(comName);
                    // Items and _comments are the same list through ItemsSource, so index i
                    // matches. A List raises no change events, hence the Refresh.
                    this._comments.RemoveAt(i);
                    this.cmbAvailableComments.Items.Refresh();
                    // Selects the entry before the removed one, so deleting index 1 selects index
                    // 0.
                    this.cmbAvailableComments.SelectedIndex = i - 1;
                    return;
                }
            }
        }

        private string GetText(RichTextBox richTextBox)
        {
            // The range covers the whole document, so paragraph breaks come back as line breaks in
            // the string.
            return new TextRange(richTextBox.Document.ContentStart,
                                 richTextBox.Document.ContentEnd).Text;
        }

        #endregion Implementation Methods

        #region Serialization Binder
        sealed class CommentSerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // false makes an unknown type return null instead of throwing, and null matches
                // none of the allowed types.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // Only Comment, string[], string and DateTime resolve. Any other type throws a
                // SerializationException, which ReadComment turns into null.
                if (type == typeof(Comment) || type == typeof(string[]) || type == typeof(string) || type == typeof(DateTime))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in stored comment data: " + typeName);
            }
        }
        #endregion Serialization Binder
    }
}
