/*
 * Maps a quote row keyed by Id and Version together, with links to the customer, addresses, option
 * header and child rows. Child sets are joined on Id alone, so they hold rows of every version.
 * Each public collection getter filters them to rows whose inclusive version range covers this
 * Version and returns a new list. Code builds the displayed quote number that ToString pairs with
 * the title, and CutPlans walks the visible items down to their cut plans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    [Table(Name = "Quote")]
    public class V6Quote
    {
        /// <summary>
        /// Id alone names a quote across its versions, while Id plus Version names one row.
        /// </summary>
        [Column(Name = "QUOTE_ID", IsPrimaryKey = true)]
        public int Id { get; set; }
        [Column(Name = "QUOTE_VERS", IsPrimaryKey = true)]
        public int Version { get; set; }

        [Column(Name="QUOTE_NUM_PREF")]
        public string Prefix { get; set; }

        [Column(Name="QUOTE_NUM")]
        public int Num { get; set; }

        [Column(Name="QUOTE_NUM_SUFF")]
        public string Suffix { get; set; }
        [Column(Name = "QUOTE_TITLE")]
        public string Title { get; set; }
        public string Code
        {
            get
            {
                // Prefix " Q ", Num 42 and an empty Suffix give "Q-42"; an empty Prefix with
                // Suffix "B" gives "42-B". A null Prefix or Suffix throws on Trim.
                return string.Concat(
                    Prefix.Trim() != string.Empty ? Prefix.Trim() + "-" : "",
                    Num,
                    Suffix.Trim() != string.Empty ? "-" + Suffix.Trim() : "");
            }
        }
        [Column(Name = "LAST_MODIFY_DATE")]
        public DateTime? ModifyDate { get; set; }
        [Column(Name = "DELIVERY_DATE")]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Private foreign key read from CUST_ID; the Customer association looks up the customer by
        /// it.
        /// </summary>
        [Column(Name = "CUST_ID")]
        private int? _customerId;
        private EntityRef<V6Customer> _customerRef;
        [Association(IsForeignKey=true, Storage="_customerRef", ThisKey="_customerId")]
        public virtual V6Customer Customer
        {
            get
            {
                return _customerRef.Entity;
            }
            set
            {
                _customerRef.Entity = value;
            }
        }
        [Column(Name = "CUST_ADDR_ID")]
        private int? _custAddressId;
        private EntityRef<V6Address> _custAddressRef;
        [Association(IsForeignKey = true, Storage = "_custAddressRef", ThisKey = "_custAddressId")]
        public virtual V6Address CustomerAddress
        {
            get
            {
                return _custAddressRef.Entity;
            }
            set
            {
                _custAddressRef.Entity = value;
            }
        }
        /// <summary>
        /// Customer and delivery addresses are separate keys into the same address table, so they
        /// may name the same row or differ.
        /// </summary>
        [Column(Name="DEL_ADDR_ID")]
        private int? _delAddressId;
        private EntityRef<V6Address> _delAddressRef;
        [Association(IsForeignKey = true, Storage = "_delAddressRef", ThisKey = "_delAddressId")]
        public virtual V6Address DeliveryAddress
        {
            get
            {
                return _delAddressRef.Entity;
            }
            set
            {
                _delAddressRef.Entity = value;
            }
        }

        [Column(Name = "JOB_NUM")]
        public string CustomerPurchaseOrder { get; set; }
        [Column(Name = "COMMENTS")]
        public string Comment { get; set; }
        [Column(Name="NETT_SELL_PRICE")]
        public decimal? PriceMat { get; set; }
        [Column(Name="COST_PRICE")]
        public decimal? CostMat { get; set; }
        /// <summary>
        /// Labour totals have private setters, so only the mapping loads them from the row.
        /// </summary>
        [Column(Name="NETT_SELL_PRC_LAB")]
        public decimal? PriceLab { get; private set; }
        [Column(Name="COST_PRICE_LAB")]
        public decimal? CostLab { get; private set; }

        private readonly EntitySet<V6QuoteItem> _v6QuoteItems = new EntitySet<V6QuoteItem>();
        /// <summary>
        /// OtherKey names the item's private quote-id field; the join ignores version, which leaves
        /// filtering to the getter.
        /// </summary>
        [Association(Storage="_v6QuoteItems", OtherKey="_quoteId", ThisKey="Id")]
        public ICollection<V6QuoteItem> V6QuoteItems
        {
            // Keeps items whose version range covers this quote's Version, drops frames in frames,
            // and orders by position. Returns a new list each call, so adding to it changes
            // nothing.
            get
            {
                return _v6QuoteItems
                    .Where(qi=>qi.QuoteVersionStart <= Version && Version<= qi.QuoteVersionStop && qi.ItemType != V6QuoteItem.V6_FRAME_FRAME)
                    .OrderBy(qi=>qi.QuotePos)
                    .ToList();
            }
        }

        private readonly EntitySet<V6QuoteGroup> _v6QuoteGroups = new EntitySet<V6QuoteGroup>();
        [Association(Storage="_v6QuoteGroups", OtherKey="_quoteId", ThisKey="Id")]
        public ICollection<V6QuoteGroup> V6QuoteGroups
        {
            get
            {
                // Drops the default group as well as groups outside the version range, so the
                // default group never appears here or in BOM group lookups.
                return _v6QuoteGroups
                    .Where(g => g.QuoteVersionStart <= Version && Version <= g.QuoteVersionStop && !g.IsDefault)
                    .ToList();
            }
        }

        private readonly EntitySet<V6QteOptionFinColorLink> _v6OptLinks = new EntitySet<V6QteOptionFinColorLink>();
        [Column(Name="QTE_OPT_HDR_ID")]
        private int? _FinColLinkId{ get; set; }
        
        /// <summary>
        /// Links are joined from the quote's option header id to each link's Id, so every link of
        /// that header loads here.
        /// </summary>
        [Association(Storage="_v6OptLinks", OtherKey="Id", ThisKey="_FinColLinkId")]
        private ICollection<V6QteOptionFinColorLink> _FinColorLinks 
        {
            get { return _v6OptLinks; }
        }

        public V6FinColor FinColor 
        {
            // SingleOrDefault throws if more than one link has logical option 1 and option type 1;
            // none, or no option header on the quote, gives a null colour.
            get
            {
                var link = _FinColLinkId == null ? null : _v6OptLinks.SingleOrDefault(lnk => lnk.LogicalOption == 1 && lnk.OptionType == 1);
                return link==null? null : link.V6FinColor;
            }
        }

        public override string ToString()
        {
            // Pairs Code and Title, as in "Q-42: Front windows".
            return string.Format("{0}: {1}", Code, Title);
        }

        public List<V6BomCutPlan> CutPlans
        {
            get
            {
                // Flattens visible items to pieces, pieces to their cut-plan links, and links to
                // plans. Distinct keeps one entry for a plan reached through several pieces.
                return V6QuoteItems.SelectMany(qi=>qi.V6BomPieces).SelectMany(p=>p.CutPlanPieceLinks).Select(lnk=>lnk.V6BomCutPlan).Distinct().ToList();
            }
        }
        
        private readonly EntitySet<V6QuoteContactLink> _v6QuoteContactLinks = new EntitySet<V6QuoteContactLink>();
        [Association(Storage="_v6QuoteContactLinks", OtherKey="_quoteId", ThisKey="Id")]
        public ICollection<V6QuoteContactLink> V6QuoteContactLinks
        {
            get
            {
                // Filters contacts by version range only; unlike groups, no kind of link is
                // excluded.
                return _v6QuoteContactLinks.Where(lnk => lnk.QuoteVersionStart <= Version && Version <= lnk.QuoteVersionStop).ToList();
            }
        }
    }
}
