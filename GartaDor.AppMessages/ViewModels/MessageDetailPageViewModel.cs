/*
 * Prepares one message for a detail page: its title, an optional image loaded from a URL, the sent
 * date shifted to local time and an icon supplied by the caller. Everything is set once in the
 * constructor. The title has no setter and raises no notification.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using System;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    public class MessageDetailPageViewModel : BaseViewModel
    {
        private string _title;
        public override string Title
        {
            get { return _title; }
        }

        private ImageSource _messageImage;
        public ImageSource MessageImage
        {
            get { return _messageImage; }
            set
            {
                if (_messageImage != value)
                {
                    _messageImage = value;
                    NotifyPropertyChanged("MessageImage");
                }
            }
        }

        private HtmlWebViewSource _messageHtml;
        public HtmlWebViewSource MessageHTML
        {
            get { return _messageHtml; }
            set
            {
                if (_messageHtml != value)
                {
                    _messageHtml = value;
                    NotifyPropertyChanged("MessageHTML");
                }
            }
        }

        private DateTime _sentDate;
        public DateTime SentDate
        {
            get { return _sentDate; }
            set
            {
                if (_sentDate != value)
                {
                    _sentDate = value;
                    NotifyPropertyChanged("SentDate");
                }
            }
        }

        private ImageSource _icon;
        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    NotifyPropertyChanged("Icon");
                }
            }
        }

        public MessageDetailPageViewModel(Message message, ImageSource messageTypeIcon)
        {
            _title = message.Title;
            if (message.Image != null)
            {
                // new Uri throws UriFormatException for a string that is not an absolute URI. With
                // caching turned off, the image is not kept in the image cache.
                MessageImage = new UriImageSource() { Uri = new Uri(message.Image), CachingEnabled = false };
            }

            // Adds the device's current UTC offset to the stored date, which treats that date as
            // UTC. Example: with an offset of -03:00, a sent date of 15:00 becomes 12:00.
            var offset = new DateTimeOffset(DateTime.Now);
            SentDate = message.SentDate.Add(offset.Offset);

            Icon = messageTypeIcon;
        }
    }
}
