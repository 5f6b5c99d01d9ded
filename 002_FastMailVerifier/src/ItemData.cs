/*
 * Keeps one address's verification state (result, SMTP text, comment, log) and mirrors it onto a
 * ListViewItem row, and optionally onto a second row in another list. Each setter stores its value
 * and writes it to the subitem at the current position of a shared static column header. The
 * result also sets the row background from the static settings. The constructor already runs these
 * setters, so the settings and headers must be assigned and the row placed in a ListView first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FastMailVerifier
{
    public class ItemData
    {
        private string address;
        /// <summary>
        /// Shared by every instance. SetColor reads colours from it, so it must be set before the
        /// first Result assignment, including the one in the constructor.
        /// </summary>
        public static VerifierSettings settings = null;
        public int TaskIndex = -1;
        public int DataIndex = -1;
        public int Col = -1;
        public static bool noId = false;
        /// <summary>
        /// Writing this public field directly skips recolouring. The Result property keeps the row
        /// colour in step.
        /// </summary>
        public ResultsEnum result = ResultsEnum.Unverified;
        private string smtp;
        private string resultString;
        private string comment;
        private string log;
        private string strId;
        private UInt32 numId;
        public ListViewItem Item;
        /// <summary>
        /// These headers mark which column of the main list holds each value. Setters look up the
        /// column's position at each write, so moved or removed columns are followed.
        /// </summary>
        public static ColumnHeader ResultsHeader = null;
        public static ColumnHeader SMTPHeader = null;
        public static ColumnHeader CommentsHeader = null;
        /// <summary>
        /// The Sec headers do the same for the row held in Item2.
        /// </summary>
        public static ColumnHeader SecResultsHeader = null;
        public static ColumnHeader SecSMTPHeader = null;
        public static ColumnHeader SecCommentsHeader = null;
        public static bool DisableVisibility = false;
        private ListViewItem item2;

        public ItemData(ListViewItem item)
        {
            Item = item;
            address = item.Text;
            // Four empty subitems fill positions 1 to 4 after the address text. Log writes to
            // position 4 without checking that it exists.
            Item.SubItems.Add("");
            Item.SubItems.Add("");
            Item.SubItems.Add("");
            Item.SubItems.Add("");
            // These setters touch Item.ListView and settings, so the row must already be in a
            // ListView.
            Result = ResultsEnum.Unverified;
            ResultString = "";
            SMTP = "";
            Comment = "";
            Log = "";
        }

        /// <summary>
        /// Applies a stored ARGB integer from settings to both rows. For example, NoMailbox gets
        /// BadColor and busyMailbox gets GoodColor. Unverified and any unlisted value fall to
        /// UnverifiedColor.
        /// </summary>
        private void SetColor(ResultsEnum res)
        {
            switch (res)
            {
                case ResultsEnum.BadSyntax:
                case ResultsEnum.NoMailbox:
                case ResultsEnum.noSMTPSrv:
                    Item.BackColor = System.Drawing.Color.FromArgb(settings.BadColor);
                    if (Item2 != null)
                        Item2.BackColor = System.Drawing.Color.FromArgb(settings.BadColor);
                    return;
                case ResultsEnum.busyMailbox:
                case ResultsEnum.EddressExists:
                    Item.BackColor = System.Drawing.Color.FromArgb(settings.GoodColor);
                    if (Item2 != null)
                        Item2.BackColor = System.Drawing.Color.FromArgb(settings.GoodColor);
                    return;
                case ResultsEnum.Unknown:
                    Item.BackColor = System.Drawing.Color.FromArgb(settings.UnknownColor);
                    if (Item2 != null)
                        Item2.BackColor = System.Drawing.Color.FromArgb(settings.UnknownColor);
                    return;
                case ResultsEnum.Broken:
                    Item.BackColor = System.Drawing.Color.FromArgb(settings.BrokenColor);
                    if (Item2 != null)
                        Item2.BackColor = System.Drawing.Color.FromArgb(settings.BrokenColor);
                    return;
                default:
                    Item.BackColor = System.Drawing.Color.FromArgb(settings.UnverifiedColor);
                    if (Item2 != null)
                        Item2.BackColor = System.Drawing.Color.FromArgb(settings.UnverifiedColor);
                    return;
            }
        }
        public string Address { get { return address; } set { address = value; Item.Text = address; } }
        public ResultsEnum Result { get { return result; } set { result = value; SetColor(value); } }
        /// <summary>
        /// The column position is used as the subitem index. If the header is absent, IndexOf gives
        /// -1, and the value is stored but not shown.
        /// </summary>
        public string SMTP { get { return smtp; } set { smtp = value; if (Item.ListView.Columns.IndexOf(SMTPHeader) != -1) Item.SubItems[Item.ListView.Columns.IndexOf(SMTPHeader)].Text = smtp; if (Item2 != null && Item2.ListView.Columns.IndexOf(SecSMTPHeader) != -1) Item2.SubItems[Item2.ListView.Columns.IndexOf(SecSMTPHeader)].Text = smtp; } }
        public string ResultString { get { return resultString; } set { resultString = value; if (Item.ListView.Columns.IndexOf(ResultsHeader) != -1) Item.SubItems[Item.ListView.Columns.IndexOf(ResultsHeader)].Text = resultString; if (Item2 != null && Item2.ListView.Columns.IndexOf(SecResultsHeader) != -1) Item2.SubItems[Item2.ListView.Columns.IndexOf(SecResultsHeader)].Text = resultString; } }
        public string Comment { get { return comment; } set { comment = value; if (Item.ListView.Columns.IndexOf(CommentsHeader) != -1) Item.SubItems[Item.ListView.Columns.IndexOf(CommentsHeader)].Text = comment; if (Item2 != null && Item2.ListView.Columns.IndexOf(SecCommentsHeader) != -1) Item2.SubItems[Item2.ListView.Columns.IndexOf(SecCommentsHeader)].Text = comment; } }
        /// <summary>
        /// Log always goes to subitem 4 and is not looked up by header.
        /// </summary>
        public string Log { get { return log; } set { log = value; Item.SubItems[4].Text = log; } }
        /// <summary>
        /// StrId and NumId are only stored here and never displayed.
        /// </summary>
        public string StrId { get { return strId; } set { strId = value; } }
        public UInt32 NumId { get { return numId; } set { numId = value; } }
        //методи для другого списку
        public ListViewItem Item2 {
            get
            {
                return item2;
            }
            set
            {
                
                // Null just unlinks the second row. Otherwise the current comment, result text and
                // SMTP are copied onto the row and it is recoloured, so a row attached later still
                // matches the first.
                item2 = value;
                if (item2 == null) return;
                if (item2.ListView.Columns.IndexOf(SecCommentsHeader) != -1)
                    item2.SubItems[item2.ListView.Columns.IndexOf(SecCommentsHeader)].Text = comment;
                if (item2.ListView.Columns.IndexOf(SecResultsHeader) != -1)
                    item2.SubItems[item2.ListView.Columns.IndexOf(SecResultsHeader)].Text = resultString;
                if (item2.ListView.Columns.IndexOf(SecSMTPHeader) != -1)
                    item2.SubItems[item2.ListView.Columns.IndexOf(SecSMTPHeader)].Text = smtp;
                SetColor(result);
            }
        }

    }
}
