using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Linq;

namespace V6
{
    /// <summary>
    /// Line item for a quote
    /// </summary>
    [Table(Name = "Quote_Item")]
    public class V6QuoteItem
    {
        #region Constants
        /// <summary>
        /// Class id for a Frame
        /// </summary>
        public const int V6_FRAME = 7;

        /// <summary>
        /// Class id for a frame in a frame (door or window shape line item)
        /// </summary>
        public const int V6_FRAME_FRAME = 107;
        #endregion

        #region Data

        #region DB Fields

        /// <summary>
        /// Quote id
        /// </summary>
        [Column(Name = "QUOTE_ID")]
        private int? _quoteId;

        /// <summary>
        /// Line item id
        /// </summary>
        [Column(Name = "QUOTE_ITEM_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// First quote version in which quote item is applicable
        /// </summary>
        [Column(Name = "QUOTE_VERS_START")]
        public int QuoteVersionStart { get; set; }

        /// <summary>
        /// Last quote version in which quote item is applicable
        /// </summary>
        [Column(Name = "QUOTE_VERS_STOP")]
        public int QuoteVersionStop { get; set; }

        /// <summary>
        /// Class id
        /// </summary>
        [Column(Name = "ITEM_TYPE")]
        public int ItemType { get; set; }

        /// <summary>
        /// Position of line item in quote
        /// </summary>
        [Column(Name = "QTE_POS")]
        public int? QuotePos { get; set; }

        /// <summary>
        /// Line item description
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        [Column(Name = "QUANTITY")]
        public decimal? Quantity { get; set; }

        /// <summary>
        /// Comments
        /// </summary>
        [Column(Name = "COMMENTS")]
        public string Comment { get; set; }

        /// <summary>
        /// Calculated mat sell price
        /// </summary>
        [Column(Name = "NETT_SELL_PRICE")]
        public decimal? PriceMat { get; set; }

        /// <summary>
        /// Calculated mat cost price
        /// </summary>
        [Column(Name = "COST")]
        public decimal? CostMat { get; set; }

        /// <summary>
        /// Calculated labour sell price
        /// </summary>
        [Column(Name = "NETT_SELL_PRC_LAB")]
        public decimal? PriceLab { get; private set; }

        /// <summary>
        /// Calculated labour cost price
        /// </summary>
        [Column(Name = "COST_LAB")]
        public decimal? CostLab { get; private set; }

        /// <summary>
        /// Id of the original line item that this item is a revision of
        /// </summary>
        [Column(Name = "Ori_Quote_Item_ID")]
        public int? OrigId { get; set; }

        /// <summary>
        /// Id of the quote item that this item was converted from
        /// </summary>
        [Column(Name = "PREV_QUOTE_ITEM_ID")]
        public int? PrevQuoteItemId { get; set; }
        #endregion

        #region DB Relations

        /// <summary>
        /// Collection of quotes containing this line item
        /// </summary>
        private readonly EntitySet<V6Quote> _v6Quotes = new EntitySet<V6Quote>();
        /// <summary>
        /// Collection of quotes containing this line item
        /// </summary>
        [Association(Storage = "_v6Quotes", OtherKey = "Id", ThisKey = "_quoteId")]
        private ICollection<V6Quote> _V6Quotes { get { return _v6Quotes; } }

        /// <summary>
        /// Latest quote containing this line item
        /// </summary>
        public V6Quote V6Quote
        {
            // A line item spans a range of quote versions, so only quotes whose version falls
            // between QuoteVersionStart and QuoteVersionStop inclusive count. Ordering by version
            // descending first makes FirstOrDefault pick the newest matching quote. Null is
            // returned when no loaded quote falls in the range.
            get
            {
                // The association is keyed on the private _quoteId and can load several quote
                // rows, one per version, so the in-range filter is what picks a single quote out
                // of them.
                return _V6Quotes.OrderByDescending(q => q.Version).FirstOrDefault(q => QuoteVersionStart <= q.Version && q.Version <= QuoteVersionStop);
            }
        }

        /// <summary>
        /// Collection of labour items for this quote item
        /// </summary>
        private readonly EntitySet<V6LabourItem> _v6LabourItems = new EntitySet<V6LabourItem>();

        /// <summary>
        /// Collection of labour items for this quote item
        /// </summary>
        [Association(Storage = "_v6LabourItems", OtherKey = "_quoteItemId", ThisKey = "Id")]
        public ICollection<V6LabourItem> V6LabourItems { get { return _v6LabourItems; } }

        /// <summary>
        /// Collection of material pieces for this quote item
        /// </summary>
        private readonly EntitySet<V6BomPiece> _v6BomPieces = new EntitySet<V6BomPiece>();

        /// <summary>
        /// Collection of material pieces for this quote item
        /// </summary>
        [Association(Storage = "_v6BomPieces", OtherKey = "_quoteItemId", ThisKey = "Id")]
        public ICollection<V6BomPiece> V6BomPieces
        {
            // This is an EntitySet filled from BOM_PIECE rows whose QUOTE_ITEM_ID matches this Id.
            get { return _v6BomPieces; }
        }

        /// <summary>
        /// Collection of material components for this quote item
        /// </summary>
        private readonly EntitySet<V6BomComponent> _v6BomComponents = new EntitySet<V6BomComponent>();

        /// <summary>
        /// Collection of material components for this quote item
        /// </summary>
        [Association(Storage = "_v6BomComponents", OtherKey = "_quoteItemId", ThisKey = "Id")]
        public ICollection<V6BomComponent> V6BomComponents
        {
            get { return _v6BomComponents; }
        }

        /// <summary>
        /// Collection of fills for this quote item
        /// </summary>
        private readonly EntitySet<V6BomFill> _v6BomFills = new EntitySet<V6BomFill>();

        /// <summary>
        /// Collection of fills for this quote item
        /// </summary>
        [Association(Storage = "_v6BomFills", OtherKey = "_quoteItemId", ThisKey = "Id")]
        public ICollection<V6BomFill> V6BomFills
        {
            get { return _v6BomFills; }
        }

        /// <summary>
        /// Extrusion details if this line item is an extrusion
        /// </summary>
        private EntityRef<QuoteItemExtrusion> _quoteItemExtrusion = default(EntityRef<QuoteItemExtrusion>);
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Flag to show that this line item involves a production process
        /// </summary>
        /// <returns>Whether the line item involves a production process</returns>
        public bool IsProductionItem
        {
            // Frames and frames in frames always count as production items, even with no labour
            // rows. Any other item type counts only when it has at least one labour item. Reading
            // Count loads the labour set.
            get
            {
                return this.ItemType == V6_FRAME
                    || this.ItemType == V6_FRAME_FRAME
                    || V6LabourItems.Count > 0;
            }
        }

        /// <summary>
        /// Description of this line item
        /// </summary>
        /// <returns>Line item description</returns>
        public override string ToString()
        {
            return this.Descr;
        }

        /// <summary>
        /// Total production time calculated for this line item
        /// </summary>
        /// <returns>Calculated production time in minutes</returns>
        public int Duration
        {
            // This is the sum of each labour item's rounded minutes, so rounding happens per item,
            // not on the total. For example, two items of 0.01 hours give 1 + 1 = 2 minutes, not
            // 1. The result is 0 when there are no labour items.
            get
            {
                return this.V6LabourItems.Sum(li => li.Duration);
            }
        }

        /// <summary>
        /// Extrusion details if this line item is an extrusion. Result will be null for any line item other than extrusions
        /// </summary>
        /// <returns>Details for extrusion item or null</returns>
        [Association(Storage = "_quoteItemExtrusion", OtherKey = "QuoteItemId", ThisKey = "Id")]
        public QuoteItemExtrusion quoteItemExtrusion
        {
            // This is null for line items that have no extrusion row, so callers must check it
            // before use.
            get { return _quoteItemExtrusion.Entity; }
        }

        /// <summary>
        /// Flag to determine whether extrusion item has been optimised
        /// </summary>
        /// <returns>Whether optimised</returns>
        public bool IsOptimised
        {
            // This dereferences quoteItemExtrusion without a null check, so it throws for
            // non-extrusion items. Only the exact string "T" counts as optimised.
            get { return this.quoteItemExtrusion.Optimised == "T"; }
        }

        /// <summary>
        /// Flag used indirectly to determine if items are selected in a grid. 
        /// Grid item property should actually be used to prevent possibility of selection errors
        /// Never save this value!!. Always use Grid to ensure correct selection state is maintained.
        /// </summary>
        public bool Selected { get; set; }

        #endregion
    }
}
