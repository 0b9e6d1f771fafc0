/*
 * Holds one pending item for a quote, with its text, links, priority, status and layout widths.
 * Only Response raises a change notification when set, so bound views refresh just that value.
 * LastComment is rebuilt from CommentDate on every read.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace GARVADEX.BrokerApp.Models
{
    public class PendingItemModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string, so Response reads as empty rather than null until something
        /// is assigned.
        /// </summary>
        private string _response = "";
        public int Index { get; set; }
        public long Id { get; set; }
        public string EmployeeName { get; set; }
        public int QuoteId { get; set; }
        public string Heading { get; set; }
        public string IsGroupItem { get; set; }
        public string Item { get; set; }
        public string Priority { get; set; }
        public string SharefileURLBroker { get; set; }
        public string SharefileURLUW { get; set; }
        public string Comment { get; set; }
        public DateTime? CommentDate { get; set; }
        public string LastComment
        {
            get
            {
                // With no comment date, the property yields empty text instead of a sentence.
                if (CommentDate == null)
                {
                    return "";
                }
                // Uses a two-digit month and day and a four-digit year, then a 12-hour time with
                // an AM/PM marker; the current culture supplies the separators and marker.
                string date = Convert.ToDateTime(CommentDate).ToString("MM/dd/yyyy");
                string time = Convert.ToDateTime(CommentDate).ToString("hh:mm tt");
                return string.Format("Your Last comment on {0} at {1}", date, time);
            }
        }
        public string Status { get; set; }
        public string PendingItemId { get; set; }
        public int ColumnWidth { get; set; }
        public int Sec1Width { get; set; }
        public int Sec2Width { get; set; }
        public int Sec3Width { get; set; }
        public string Response
        {
            get
            {
                return _response;
            }
            set
            {
                // The notification fires on every assignment, even when the new value equals the
                // old one.
                _response = value; OnPropertyChanged("Response");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call means raising the event with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
