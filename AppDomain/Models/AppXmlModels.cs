/*
 * Plain data classes that XmlSerializer fills from XML: client settings, country and county lists,
 * two menu lists, intro entries, pages with their items, profile items and filter items. Each
 * class marked XmlRoot can be a document's root element, named after the class because no
 * ElementName is given. Each holds a List whose XmlElement attribute lets repeated child elements
 * sit directly under the root, with no wrapper. The item classes have no XmlRoot and are read only
 * as those children. Properties without attributes map to child elements of the same name, so
 * renaming a property changes which XML element it reads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AppDomain.Models
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppClient
    {
        /// <summary>
        /// Each public property is read from a child element of AppClient with the same name. A
        /// missing element leaves the default: null for strings and 0 for ints.
        /// </summary>
        public string ClientName { get; set; }

        public string OpeningHours { get; set; }

        public string ContactNumber { get; set; }

        public string EmailAddress { get; set; }

        public string Website { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Showpoints and the other int settings below are parsed as integers, so non-numeric text
        /// in one of their elements makes deserialization throw.
        /// </summary>
        public int Showpoints { get; set; }

        public int ShowDonationsFilter { get; set; }

        public int ShowRewardsFilter { get; set; }

        public int MaxCompetitions { get; set; }
        public int ShowBarCodeSwitch { get; set; }

        public int CompetitionTypeId { get; set; }

        public int HomeMenuRows { get; set; }

        public int HomeMenuRowItems { get; set; }

        public int ShowFilterAllText { get; set; }

        /// <summary>
        /// Kept as raw text; nothing in these models splits or parses it.
        /// </summary>
        public string DeviceTypeIds { get; set; }

        /// <summary>
        /// Nullable, so an absent VirtualOn element leaves null rather than false, and null and
        /// false stay distinct.
        /// </summary>
        public bool? VirtualOn { get; set; }

        public int RegistrationTypeId { get; set; }

        public string TAndCLink { get; set; }

        public int CountryId { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppCountries
    {
        /// <summary>
        /// Starts null and is replaced only through the CountryItems setter.
        /// </summary>
        private List<AppCountry> _CountryItems;

        /// <summary>
        /// Each &lt;CountryItem&gt; element directly under &lt;AppCountries&gt; becomes one
        /// AppCountry, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CountryItem")]
        public List<AppCountry> CountryItems
        {
            get
            {
                return this._CountryItems;
            }
            set
            {
                // The reference check only skips reassigning the same list. The list passed in is
                // stored as it is, with no copy or merge.
                if (this._CountryItems != value)
                {
                    this._CountryItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppCountry
    {
        /// <summary>
        /// These backing fields carry no XML attributes. XmlSerializer reads through the public
        /// properties below and ignores private fields.
        /// </summary>
        private int countryIdField;

        private string countryNameField;

        private string countryCodeField;

        public int CountryId
        {
            get
            {
                return this.countryIdField;
            }
            set
            {
                this.countryIdField = value;
            }
        }

        /// <summary>
        /// The XML element read is CountryText, the property name, even though the backing field is
        /// countryNameField.
        /// </summary>
        public string CountryText
        {
            get
            {
                return this.countryNameField;
            }
            set
            {
                this.countryNameField = value;
            }
        }

        /// <summary>
        /// Read as text, so leading zeros or letters in the code are kept.
        /// </summary>
        public string CountryCode
        {
            get { return this.countryCodeField; }
            set
            {
                this.countryCodeField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppCounties
    {
        /// <summary>
        /// Starts null and is filled through CountyItems.
        /// </summary>
        private List<AppCounty> _CountyItems;

        /// <summary>
        /// Each &lt;CountyItem&gt; directly under &lt;AppCounties&gt; becomes one AppCounty, in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CountyItem")]
        public List<AppCounty> CountyItems
        {
            get
            {
                return this._CountyItems;
            }
            set
            {
                // Same reference guard as CountryItems: a plain assignment with no copy.
                if (this._CountyItems != value)
                {
                    this._CountyItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppCounty
    {
        private int countyIdField;

        /// <summary>
        /// Backs CountyText, so the element read is CountyText, not a name taken from this field.
        /// </summary>
        private string countyNameField;

        private int countryIdField;

        public int CountyId
        {
            get
            {
                return this.countyIdField;
            }
            set
            {
                this.countyIdField = value;
            }
        }

        public string CountyText
        {
            get
            {
                return this.countyNameField;
            }
            set
            {
                this.countyNameField = value;
            }
        }

        /// <summary>
        /// Holds the country's id as a plain number, with no reference to an AppCountry object. A
        /// county is related to its country only by comparing this with AppCountry.CountryId.
        /// </summary>
        public int CountryId
        {
            get
            {
                return this.countryIdField;
            }
            set
            {
                this.countryIdField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppHomeMenu
    {
        /// <summary>
        /// Starts null and is filled through HomeMenuItems.
        /// </summary>
        private List<AppHomeMenuItem> _homemenuItems;

        /// <summary>
        /// Uses the same MenuItem element name as AppMenu. The root element, AppHomeMenu or
        /// AppMenu, decides whether items become AppHomeMenuItem or AppMenuItem.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MenuItem")]
        public List<AppHomeMenuItem> HomeMenuItems
        {
            get
            {
                return this._homemenuItems;
            }
            set
            {
                if (this._homemenuItems != value)
                {
                    this._homemenuItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppHomeMenuItem
    {
        private int seqNoField;

        private string menuItemImageField;

        private string menuItemText1Field;

        private string menuItemBgColorField;

        private string targetPageField;

        private string targetUrlField;

        private int isBrowserItemField;

        /// <summary>
        /// SeqNo is only stored. Nothing in this class sorts by it, so the list keeps the XML
        /// order.
        /// </summary>
        public int SeqNo
        {
            get
            {
                return this.seqNoField;
            }
            set
            {
                this.seqNoField = value;
            }
        }

        /// <summary>
        /// MenuItemImage, MenuItemText1 and the other strings are taken as written in the XML, with
        /// no checks.
        /// </summary>
        public string MenuItemImage
        {
            get
            {
                return this.menuItemImageField;
            }
            set
            {
                this.menuItemImageField = value;
            }
        }

        public string MenuItemText1
        {
            get
            {
                return this.menuItemText1Field;
            }
            set
            {
                this.menuItemText1Field = value;
            }
        }

        /// <summary>
        /// Kept as text; this class does not convert it to a colour.
        /// </summary>
        public string MenuItemBgColor
        {
            get
            {
                return this.menuItemBgColorField;
            }
            set
            {
                this.menuItemBgColorField = value;
            }
        }

        /// <summary>
        /// TargetPage and TargetUrl are independent strings. Neither is checked against the other
        /// or against IsBrowserItem.
        /// </summary>
        public string TargetPage
        {
            get
            {
                return this.targetPageField;
            }
            set
            {
                this.targetPageField = value;
            }
        }

        public string TargetUrl
        {
            get
            {
                return this.targetUrlField;
            }
            set
            {
                this.targetUrlField = value;
            }
        }

        /// <summary>
        /// An int rather than a bool, so the XML must hold a number. Text such as "true" fails to
        /// parse.
        /// </summary>
        public int IsBrowserItem
        {
            get
            {
                return this.isBrowserItemField;
            }
            set
            {
                this.isBrowserItemField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppIntros
    {
        /// <summary>
        /// Starts null and is filled through Intros.
        /// </summary>
        private List<AppIntro> _intros;

        /// <summary>
        /// Each &lt;Intro&gt; directly under &lt;AppIntros&gt; becomes one AppIntro, in document
        /// order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Intro")]
        public List<AppIntro> Intros
        {
            get
            {
                return this._intros;
            }
            set
            {
                if (this._intros != value)
                {
                    this._intros = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppIntro
    {
        private int seqNoField;

        private string imageSourceField;

        private int isImageVisibleField;

        private string headerTextField;

        private int isHeaderVisibleField;

        private string detailTextField;

        private int isDetailVisibleField;

        /// <summary>
        /// Stored only, like SeqNo on the menu items. Nothing in this class orders intros by it.
        /// </summary>
        public int SeqNo
        {
            get
            {
                return this.seqNoField;
            }
            set
            {
                this.seqNoField = value;
            }
        }

        public string ImageSource
        {
            get
            {
                return this.imageSourceField;
            }
            set
            {
                this.imageSourceField = value;
            }
        }

        /// <summary>
        /// IsImageVisible, IsHeaderVisible and IsDetailVisible are ints read from numeric text.
        /// Each follows the content property it pairs with: ImageSource, HeaderText and DetailText.
        /// </summary>
        public int IsImageVisible
        {
            get
            {
                return this.isImageVisibleField;
            }
            set
            {
                this.isImageVisibleField = value;
            }
        }

        public string HeaderText
        {
            get
            {
                return this.headerTextField;
            }
            set
            {
                this.headerTextField = value;
            }
        }

        public int IsHeaderVisible
        {
            get
            {
                return this.isHeaderVisibleField;
            }
            set
            {
                this.isHeaderVisibleField = value;
            }
        }

        public string DetailText
        {
            get
            {
                return this.detailTextField;
            }
            set
            {
                this.detailTextField = value;
            }
        }

        public int IsDetailVisible
        {
            get
            {
                return this.isDetailVisibleField;
            }
            set
            {
                this.isDetailVisibleField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppMenu
    {
        /// <summary>
        /// Starts null and is filled through MenuItems.
        /// </summary>
        private List<AppMenuItem> _menuItems;

        /// <summary>
        /// Each &lt;MenuItem&gt; directly under &lt;AppMenu&gt; becomes one AppMenuItem, in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MenuItem")]
        public List<AppMenuItem> MenuItems
        {
            get
            {
                return this._menuItems;
            }
            set
            {
                if (this._menuItems != value)
                {
                    this._menuItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppMenuItem
    {
        private int seqNoField;

        private string menuItemImageField;

        private string menuItemText1Field;

        private string menuItemText2Field;

        private string targetPageField;

        private string targetUrlField;

        private int isBrowserItemField;

        private int isBadgeVisibleField;

        public int SeqNo
        {
            get
            {
                return this.seqNoField;
            }
            set
            {
                this.seqNoField = value;
            }
        }

        public string MenuItemImage
        {
            get
            {
                return this.menuItemImageField;
            }
            set
            {
                this.menuItemImageField = value;
            }
        }

        public string MenuItemText1
        {
            get
            {
                return this.menuItemText1Field;
            }
            set
            {
                this.menuItemText1Field = value;
            }
        }

        /// <summary>
        /// AppMenuItem has a second text line that AppHomeMenuItem lacks, and AppHomeMenuItem has a
        /// background colour string instead.
        /// </summary>
        public string MenuItemText2
        {
            get
            {
                return this.menuItemText2Field;
            }
            set
            {
                this.menuItemText2Field = value;
            }
        }

        public string TargetPage
        {
            get
            {
                return this.targetPageField;
            }
            set
            {
                this.targetPageField = value;
            }
        }

        public string TargetUrl
        {
            get
            {
                return this.targetUrlField;
            }
            set
            {
                this.targetUrlField = value;
            }
        }

        /// <summary>
        /// Numeric, like the home menu's IsBrowserItem, so non-numeric text fails to parse.
        /// </summary>
        public int IsBrowserItem
        {
            get
            {
                return this.isBrowserItemField;
            }
            set
            {
                this.isBrowserItemField = value;
            }
        }

        /// <summary>
        /// Also numeric, and it follows the same parsing rule as IsBrowserItem.
        /// </summary>
        public int IsBadgeVisible
        {
            get { return this.isBadgeVisibleField; }
            set
            {
                this.isBadgeVisibleField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppPages
    {
        /// <summary>
        /// Starts null and is filled through Pages.
        /// </summary>
        private List<AppPage> _pages;

        /// <summary>
        /// Each &lt;Page&gt; directly under &lt;AppPages&gt; becomes one AppPage, and each page
        /// holds its own PageItem list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Page")]
        public List<AppPage> Pages
        {
            get
            {
                return this._pages;
            }
            set
            {
                if (this._pages != value)
                {
                    this._pages = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppPage
    {
        private List<AppPageItem> _pageItems;

        /// <summary>
        /// PageID, PageName and PageTitle are read from child elements of each Page that have the
        /// same names.
        /// </summary>
        public int PageID { get; set; }

        public string PageName { get; set; }

        public string PageTitle { get; set; }

        /// <summary>
        /// Each &lt;PageItem&gt; inside a &lt;Page&gt; becomes one AppPageItem, so items stay
        /// grouped under their own page.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PageItem")]
        public List<AppPageItem> PageItems
        {
            get { return this._pageItems; }
            set
            {
                if (this._pageItems != value)
                {
                    this._pageItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class AppPageItem
    {
        /// <summary>
        /// PageItemID, ItemName and ItemText are read from child elements of each PageItem that
        /// have the same names.
        /// </summary>
        public int PageItemID { get; set; }

        public string ItemName { get; set; }

        public string ItemText { get; set; }

        /// <summary>
        /// Numeric, and paired with BrowserURL, which is kept as the text given.
        /// </summary>
        public int IsBrowserBtn { get; set; }

        public string BrowserURL { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppProfile
    {
        /// <summary>
        /// Starts null and is filled through ProfileItems.
        /// </summary>
        private List<ProItem> _ProItems;

        /// <summary>
        /// The property is named ProfileItems, but the attribute sets the XML element name to
        /// ProItem. The backing field's name has no effect on the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ProItem")]
        public List<ProItem> ProfileItems
        {
            get { return this._ProItems; }
            set
            {
                if (this._ProItems != value)
                {
                    this._ProItems = value;
                }
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class ProItem
    {
        /// <summary>
        /// PageNo, ItemID, IsRequired and Validate are all read as integers, so each needs numeric
        /// text in the XML.
        /// </summary>
        private int pageNoField;

        private int itemIdField;

        private int isRequiredField;

        private int validateField;

        public int PageNo
        {
            get
            {
                return this.pageNoField;
            }
            set
            {
                this.pageNoField = value;
            }
        }

        public int ItemID
        {
            get
            {
                return this.itemIdField;
            }
            set
            {
                this.itemIdField = value;
            }
        }

        public int IsRequired
        {
            get
            {
                return this.isRequiredField;
            }
            set
            {
                this.isRequiredField = value;
            }
        }

        public int Validate
        {
            get
            {
                return this.validateField;
            }
            set
            {
                this.validateField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class AppPtsFilter
    {
        /// <summary>
        /// Starts null and is filled through FilterItems.
        /// </summary>
        private List<FilterItem> _filterItems;

        /// <summary>
        /// Each &lt;FilterItem&gt; directly under &lt;AppPtsFilter&gt; becomes one FilterItem, in
        /// document order, through the same reference-guarded setter as the other lists.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("FilterItem")]
        public List<FilterItem> FilterItems
        {
            get { return this._filterItems; }
            set
            {
                if (this._filterItems != value)
                {
                    this._filterItems = value;
                }
            }
        }
    }
}
