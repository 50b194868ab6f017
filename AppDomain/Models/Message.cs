/*
 * Builds display messages from MessageApi records. GetMessageList converts a whole list, passing
 * each creation text through Util.SetTimeZoneDateTime and pulling href targets out of the body
 * with ExtractLinks.
 */
using AppDomain.Helpers;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AppDomain.Models
{
    public class Message
    {
        public int MessageId { get; set; }
        public int Order { get; set; }
        public string TimeStampText { get; set; }
        public string MessageText { get; set; }
        public string HeaderText { get; set; }
        public string DetailText { get; set; }
        public DateTime? MessageDate { get; set; }

        /// <summary>
        /// Starts as an empty list, so URLLinks is never null unless a caller assigns null.
        /// </summary>
        private List<string> _urlLinks = new List<string>();
        public List<string> URLLinks
        {
            get => _urlLinks;
            set
            {
                _urlLinks = value;
            }
        }

        public Message() { }

        public Message(string headerText, string messageText, DateTime? timeStamp)
        {
            HeaderText = headerText;
            MessageText = messageText;
            MessageDate = timeStamp;
            if(timeStamp.HasValue)
                TimeStampText = timeStamp.Value.ToString(Constants.DateTimeFormat);
        }

        /// <summary>
        /// Uses no state of the instance it runs on. Any exception, including one from a null input
        /// list, is logged through Log.HandleError and yields null rather than a partial list.
        /// </summary>
        internal List<Message> GetMessageList(List<MessageApi> messagesApi)
        {
            try
            {
                List<Message> messageList = new List<Message>();
                foreach (MessageApi message in messagesApi)
                {
                    DateTime? messageDate = null;
                    // Null or empty creation text skips the conversion, leaving the message
                    // without a date or TimeStampText.
                    if (!string.IsNullOrEmpty(message.DateCreated))
                    {
                        messageDate = Util.SetTimeZoneDateTime(message.DateCreated);
                    }
                    // A null body becomes an empty string, both for the text and for ExtractLinks,
                    // which hands its input straight to Regex and would throw on null.
                    messageList.Add(new Message(message.Subject, message.Message ?? "", messageDate)
                    {
                        MessageId = message.CommunicationId,
                        URLLinks = ExtractLinks(message.Message ?? "")
                    });
                }
                return messageList;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }


        public List<string> ExtractLinks(string html)
        {
            List<string> list = new List<string>();
            // Captures the text after href= up to the first quote, apostrophe, pipe or >; for
            // example, <a href="news"> yields news. Matching is case-sensitive, and no match gives
            // an empty list.
            Regex regex = new Regex(@"(?:href)=[""|']?(.*?)[""|'|>]+", RegexOptions.CultureInvariant | RegexOptions.Singleline);
            if (regex.IsMatch(html))
            {
                foreach (Match match in regex.Matches(html))
                {
                    list.Add(match.Groups[1].Value);
                }
            }
            return list;
        }
    }
}
