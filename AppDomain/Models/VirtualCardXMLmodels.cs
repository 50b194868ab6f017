/*
 * XmlSerializer models for a list of card types. A root AppCardTypes element holds repeated
 * CardTypeItem elements, and each is read into an AppCardType.
 */
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppCardTypes
    {
        private List<AppCardType> _cardTypeItems;

        /// <summary>
        /// The attribute removes any wrapper element, so each &lt;CardTypeItem&gt; directly under
        /// the root becomes one list entry, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CardTypeItem")]
        public List<AppCardType> CardTypeItems
        {
            get { return this._cardTypeItems; }
            set
            {
                if (this._cardTypeItems != value)
                {
                    this._cardTypeItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppCardType
    {
        public int Id { get; set; }

        /// <summary>
        /// Number is kept as text, so any leading zeros are preserved.
        /// </summary>
        public string Number { get; set; }

        public string Name { get; set; }
    }
}
