/*
 * LINQ to SQL entity classes that map the rows of a quote's bill of materials (components, fills,
 * cut plans and their piece links) and its contacts. Foreign-key columns sit in private fields,
 * and EntityRef or EntitySet members resolve the related rows from those keys. Several decimal or
 * char columns are kept private and exposed through converted read-only properties. V6BomComponent
 * and V6BomFill override the V6BomItem members Id, ClassId, V6QuoteItem and V6QuoteGroup.
 * V6QuoteContactLink chooses, among the quote rows sharing its QUOTE_ID, the highest version
 * inside its version range.
 */
#  region NameSpaces

using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;

#endregion

namespace V6
{
    #region V6BomComponent

    /// <summary>
    /// Maps BOM_COMP rows, each tying a component (library id plus component id) and a finish
    /// colour to a quote item, with an optional group and purchase item.
    /// </summary>
    [Table(Name = "BOM_COMP")]
    public class V6BomComponent : V6BomItem
    {
        #region Fields

        [Column(Name = "QUOTE_ITEM_ID")] private int _quoteItemId;
        /// <summary>
        /// Holds the V6QuoteItem that LINQ to SQL resolves from _quoteItemId through the
        /// association on the V6QuoteItem property.
        /// </summary>
        private EntityRef<V6QuoteItem> _quoteItemRef;
        /// <summary>
        /// Stored as a decimal to match the column, and read only through the truncating Qty
        /// property.
        /// </summary>
        [Column(Name = "COMP_QTY")] private decimal _dQty;
        [Column(Name = "COMP_LIB_ID")] private short _compLibId;
        [Column(Name = "COMP_ID")] private int _compId;
        private EntityRef<V6Component> _compRef;
        [Column(Name = "PURCH_ITEM_ID")] private int? _purchItemId;
        [Column(Name = "FINCOL_LIB_ID")] private short _finColorLibId;
        [Column(Name = "FINCOL_ID")] private int _finColorId;
        private EntityRef<V6FinColor> _finColRef;
        [Column(Name = "GROUP_ID")] private int? _groupId;
        private EntityRef<V6QuoteGroup> _quoteGroupRef;

        #endregion

        #region Properties

        [Column(Name = "BOM_COMP_ID", IsPrimaryKey = true)]
        public override int Id { get; set; }
        /// <summary>
        /// A fixed value that is the same for every row, and differs from the 154 returned by
        /// V6BomFill.
        /// </summary>
        public override int ClassId { get { return 153; } }

        [Association(IsForeignKey = true, Storage = "_quoteItemRef", ThisKey = "_quoteItemId")]
        public override V6QuoteItem V6QuoteItem
        {
            get { return _quoteItemRef.Entity; }
            set { _quoteItemRef.Entity = value; }
        }

        /// <summary>
        /// The explicit cast truncates toward zero, so 2.75 gives 2 and -1.5 gives -1. A value
        /// outside the int range makes the decimal-to-int conversion throw OverflowException.
        /// </summary>
        public int Qty { get { return (int)this._dQty; } }

        [Column(Name = "PART_CODE")]
        public String PartCode { get; set; }

        /// <summary>
        /// No OtherKey is given, so the two key fields are matched in order against V6Component's
        /// primary key (COMP_LIB_ID, then COMP_ID). Reordering either side breaks the join.
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_compRef", ThisKey = "_compLibId,_compId")]
        public virtual V6Component V6Component
        {
            get { return _compRef.Entity; }
            set { _compRef.Entity = value; }
        }

        /// <summary>
        /// Read-only, and null when PURCH_ITEM_ID is NULL in the row.
        /// </summary>
        public int? PurchItemId { get { return this._purchItemId; } }

        [Association(IsForeignKey = true, Storage = "_finColRef", ThisKey = "_finColorLibId,_finColorId")]
        public virtual V6FinColor V6FinColor
        {
            get { return _finColRef.Entity; }
            set { _finColRef.Entity = value; }
        }

        [Column(Name = "WEIGHT")]
        public decimal? Weight { get; set; }

        [Association(IsForeignKey = true, Storage = "_quoteGroupRef", ThisKey = "_groupId")]
        public override V6QuoteGroup V6QuoteGroup
        {
            get { return _quoteGroupRef.Entity; }
            set { _quoteGroupRef.Entity = value; }
        }

        #endregion
    }

    #endregion

    #region V6Component

    /// <summary>
    /// Maps COMPONENTRY rows, keyed by the pair COMP_LIB_ID and COMP_ID, with a supplier found
    /// through its own two-part key.
    /// </summary>
    [Table(Name = "COMPONENTRY")]
    public class V6Component
    {
        #region Fields

        [Column(Name = "COMP_LIB_ID", IsPrimaryKey = true)] private short _libId;
        private EntityRef<V6Library> _libraryRef;
        [Column(Name = "SUPP_LIB_ID")] private short _suppLibId;
        [Column(Name = "SUPP_ID")] private int _suppId;
        private EntityRef<V6Supplier> _suppRef;
        [Column(Name = "UDF1")] private String _udf1;
        [Column(Name = "UDF2")] private String _udf2;

        #endregion

        #region Properties

        [Association(IsForeignKey = true, Storage = "_libraryRef", ThisKey = "_libId")]
        public virtual V6Library Library
        {
            get { return _libraryRef.Entity; }
            set { _libraryRef.Entity = value; }
        }

        [Column(Name = "COMP_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "COMP_CODE")]
        public String Code { get; set; }

        [Column(Name = "DESCR")]
        public String Descr { get; set; }

        [Column(Name = "UNIT")]
        public String Unit { get; set; }

        [Association(IsForeignKey = true, Storage = "_suppRef", ThisKey = "_suppLibId,_suppId")]
        public V6Supplier V6Supplier
        {
            get { return _suppRef.Entity; }
            set { _suppRef.Entity = value; }
        }

        /// <summary>
        /// Mapped to a private char property so callers see only the DoNotOrder flag.
        /// </summary>
        [Column(Name = "DO_NO_ORDER")]
        char _DoNotOrderChar { get; set; }

        /// <summary>
        /// Only an exact uppercase 'T' means true; 'F', 't', a space or any other character reads
        /// as false.
        /// </summary>
        public bool DoNotOrder { get { return (this._DoNotOrderChar == 'T'); } }

        /// <summary>
        /// UDF1 and UDF2 are exposed without setters, so these values can only be changed by
        /// materializing the row again.
        /// </summary>
        public string Udf1 { get { return this._udf1; } }
        public string Udf2 { get { return this._udf2; } }
        #endregion
    }

    #endregion

    #region V6Fill

    /// <summary>
    /// Maps FILL rows the same way V6Component maps components: a two-part primary key, a library
    /// and a supplier reference, and a 'T' do-not-order flag.
    /// </summary>
    [Table(Name = "FILL")]
    public class V6Fill
    {
        #region Fields

        [Column(Name = "FILL_LIB_ID", IsPrimaryKey = true)] private short _libId;
        private EntityRef<V6Library> _libraryRef;
        [Column(Name = "SUPP_LIB_ID")] private short _suppLibId;
        [Column(Name = "SUPP_ID")] private int _suppId;
        private EntityRef<V6Supplier> _suppRef;

        #endregion

        #region Properties

        [Association(IsForeignKey = true, Storage = "_libraryRef", ThisKey = "_libId")]
        public virtual V6Library Library
        {
            get { return _libraryRef.Entity; }
            set { _libraryRef.Entity = value; }
        }

        [Column(Name = "FILL_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "FILL_CODE")]
        public String Code { get; set; }

        [Column(Name = "DESCR")]
        public String Descr { get; set; }

        [Association(IsForeignKey = true, Storage = "_suppRef", ThisKey = "_suppLibId,_suppId")]
        public V6Supplier V6Supplier
        {
            get { return _suppRef.Entity; }
            set { _suppRef.Entity = value; }
        }

        [Column(Name = "DO_NO_ORDER")]
        char _DoNotOrderChar { get; set; }

        public bool DoNotOrder { get { return (this._DoNotOrderChar == 'T'); } }

        #endregion
    }

    #endregion

    #region V6BomFill

    /// <summary>
    /// Maps BOM_FILL rows, each placing a count of one fill, with its size, shape and weight, on a
    /// quote item and optional group.
    /// </summary>
    [Table(Name = "BOM_FILL")]
    public class V6BomFill : V6BomItem
    {
        #region Fields

        [Column(Name = "QUOTE_ITEM_ID")] private int _quoteItemId;
        private EntityRef<V6QuoteItem> _quoteItemRef;
        /// <summary>
        /// The raw height and width columns stay private; Height and Width expose them scaled by
        /// 25.4.
        /// </summary>
        [Column(Name = "FILL_HEIGHT")] private decimal _dHeight;
        [Column(Name = "FILL_WIDTH")] private decimal _dWidth;
        [Column(Name = "FILL_LIB_ID")] private short _fillLibId;
        [Column(Name = "FILL_ID")] private int _fillId;
        private EntityRef<V6Fill> _fillRef;
        [Column(Name = "GROUP_ID")] private int? _groupId;
        private EntityRef<V6QuoteGroup> _quoteGroupRef;

        #endregion

        #region Properties

        [Column(Name = "BOM_FILL_ID", IsPrimaryKey = true)]
        public override int Id { get; set; }

        public override int ClassId { get { return 154; } }

        [Association(IsForeignKey = true, Storage = "_quoteItemRef", ThisKey = "_quoteItemId")]
        public override V6QuoteItem V6QuoteItem
        {
            get { return _quoteItemRef.Entity; }
            set { _quoteItemRef.Entity = value; }
        }

        /// <summary>
        /// Converts to double and multiplies, so a stored 10 becomes 254.0. Width follows the same
        /// rule.
        /// </summary>
        public double Height { get { return 25.4 * (double)_dHeight; } }

        public double Width { get { return 25.4 * (double)_dWidth; } }

        /// <summary>
        /// Unlike V6BomComponent.Qty, this count is a mapped int column, so no truncation happens
        /// and it can be set.
        /// </summary>
        [Column(Name = "FILL_COUNT")]
        public int Qty { get; set; }

        [Association(IsForeignKey = true, Storage = "_fillRef", ThisKey = "_fillLibId,_fillId")]
        public virtual V6Fill V6Fill
        {
            get { return _fillRef.Entity; }
            set { _fillRef.Entity = value; }
        }

        [Column(Name = "PART_CODE")]
        public String PartCode { get; set; }

        /// <summary>
        /// Returned as the raw character with no interpretation.
        /// </summary>
        [Column(Name = "Rectangular")]
        public char RectangularIndicator { get; set; }

        [Column(Name = "SHAPE_SPEC")]
        public String ShapeSpec { get; set; }

        [Column(Name = "CURVE_SPEC")]
        public String CurveSpec { get; set; }

        [Column(Name = "MILLS_AS_STRING")]
        public String MillSpec { get; set; }

        [Column(Name = "FILL_WEIGHT")]
        public decimal? Weight { get; set; }

        /// <summary>
        /// The raw IGU_GLASS character, returned as stored.
        /// </summary>
        [Column(Name = "IGU_GLASS")]
        public Char IGULayer { get; set; }

        [Association(IsForeignKey = true, Storage = "_quoteGroupRef", ThisKey = "_groupId")]
        public override V6QuoteGroup V6QuoteGroup
        {
            get { return _quoteGroupRef.Entity; }
            set { _quoteGroupRef.Entity = value; }
        }

        #endregion
    }

    #endregion

    #region V6BomGroup

    /// <summary>
    /// A plain value type with no table mapping. It pairs a quote group with a quantity, and the
    /// group id is visible only inside the assembly.
    /// </summary>
    public struct V6BomGroup{
        internal int? V6QuoteGroupId;
        public V6QuoteGroup V6QuoteGroup;
        public double Qty;
    }

    #endregion

    #region V6BomCutPlan

    /// <summary>
    /// Maps BOM_CUTPLAN rows: the totals for cutting one extrusion in one finish colour, plus the
    /// piece links that belong to the plan.
    /// </summary>
    [Table(Name = "BOM_CUTPLAN")]
    public class V6BomCutPlan
    {
        #region Fields

        [Column(Name = "EXTN_LIB_ID")] private short _extnLibId;
        [Column(Name = "EXTN_ID")] private int _extnId;
        private EntityRef<V6Extrusion> _extnRef;
        [Column(Name = "FINCOL_LIB_ID")] private short _finColorLibId;
        [Column(Name = "FINCOL_ID")] private int _finColorId;
        private EntityRef<V6FinColor> _finColRef;
        [Column(Name = "TOTAL_PIECE_LENGTH")] private decimal _dTotalPieceLength;
        [Column(Name = "TOTAL_BAR_LENGTH")] private decimal _dTotalBarLength;
        [Column(Name = "WASTE_PERCENT")] private decimal _dWastePercent;
        [Column(Name = "CUTPLAN_TYPE")] private short _iCutplanType;

        /// <summary>
        /// Created once and readonly, so the association always works on this same set instance.
        /// </summary>
        private readonly EntitySet<V6BomCutplanPieceLink> _cutPlanPieceLinks = new EntitySet<V6BomCutplanPieceLink>();

        #endregion

        #region Properties

        [Column(Name = "BOM_CUTPLAN_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Association(IsForeignKey = true, Storage = "_extnRef", ThisKey = "_extnLibId,_extnId")]
        public virtual V6Extrusion V6Extrusion
        {
            get { return _extnRef.Entity; }
            set { _extnRef.Entity = value; }
        }

        [Association(IsForeignKey = true, Storage = "_finColRef", ThisKey = "_finColorLibId,_finColorId")]
        public virtual V6FinColor V6FinColor
        {
            get { return _finColRef.Entity; }
            set { _finColRef.Entity = value; }
        }

        /// <summary>
        /// These getters convert the stored decimals to double, which can drop precision beyond
        /// about 15 to 17 significant digits.
        /// </summary>
        public double TotalPieceLength { get { return (double)_dTotalPieceLength; } }
        public double TotalBarLength { get { return (double)_dTotalBarLength; } }
        public double WastePercent { get { return (double)_dWastePercent; } }
        public short CutplanType { get { return _iCutplanType; } }

        /// <summary>
        /// One-to-many: holds every V6BomCutplanPieceLink whose _cutplanId equals this plan's Id.
        /// The setter copies into the existing set with Assign instead of swapping the instance.
        /// </summary>
        [Association(Storage = "_cutPlanPieceLinks", OtherKey = "_cutplanId", ThisKey = "Id")]
        public ICollection<V6BomCutplanPieceLink> CutPlanPieceLinks
        {
            get { return _cutPlanPieceLinks; }
            set { _cutPlanPieceLinks.Assign(value); }
        }

        #endregion
    }

    #endregion

    #region V6BomCutplanPieceLink

    /// <summary>
    /// Maps BOM_CUTPLAN_PIECE rows, each linking one BOM piece to one cut plan with the length cut
    /// for it.
    /// </summary>
    [Table(Name = "BOM_CUTPLAN_PIECE")]
    public class V6BomCutplanPieceLink
    {
        #region Fields

        [Column(Name = "BOM_PIECE_ID")] private int _pieceId;
        private EntityRef<V6BomPiece> _pieceRef;
        [Column(Name = "BOM_CUTPLAN_ID")] private int _cutplanId;
        private EntityRef<V6BomCutPlan> _cutplanRef;
        [Column(Name = "PIECE_LENGTH")] private decimal _dPieceLength;

        #endregion

        #region Properties

        [Column(Name = "BOM_CUTPLAN_PIECE_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Association(IsForeignKey = true, Storage = "_pieceRef", ThisKey = "_pieceId")]
        public virtual V6BomPiece V6BomPiece
        {
            get { return _pieceRef.Entity; }
            set { _pieceRef.Entity = value; }
        }

        [Association(IsForeignKey = true, Storage = "_cutplanRef", ThisKey = "_cutplanId")]
        public virtual V6BomCutPlan V6BomCutPlan
        {
            get { return _cutplanRef.Entity; }
            set { _cutplanRef.Entity = value; }
        }

        public double PieceLength { get { return (double)_dPieceLength; } }

        #endregion;
    }

    #endregion

    #region V6QuoteContactLink

    /// <summary>
    /// Contact rows are read-only to callers: every setter is private, so values come only from
    /// materialization.
    /// </summary>
    [Table(Name = "CONTACT")]
    public class V6Contact
    {
        /// <summary>
        /// Values 1 to 3 name the contact roles. V6QuoteContactLink.ContactType stores the role as
        /// a plain int, so comparing it with this enum needs a cast.
        /// </summary>
        public enum ContactType
        {
            None = 0,
            SellTo = 1,
            ShipTo = 2,
            ChargeTo = 3
        }

        #region Properties
        [Column(Name = "CONTACT_ID", IsPrimaryKey = true)]
        public int Id { get; private set; }

        [Column(Name = "CONTACT_NAME")]
        public String Name { get; private set; }

        [Column(Name = "TITLE")]
        public String Title { get; private set; }

        [Column(Name = "EMAIL_ADDR")]
        public String Email { get; private set; }

        [Column(Name = "Phone")]
        public String Phone { get; private set; }

        [Column(Name = "FAX")]
        public String Fax { get; private set; }

        [Column(Name = "MOBILE")]
        public String Mobile { get; private set; }

        #endregion
    }

    /// <summary>
    /// Links a contact to a quote over a range of quote versions. The primary key combines quote
    /// id, contact id, both version bounds and contact type.
    /// </summary>
    [Table(Name = "QUOTE_CONTACT")]
    public class V6QuoteContactLink
    {
        #region Fields
        [Column(Name = "QUOTE_ID", IsPrimaryKey = true)] private int _quoteId;
        [Column(Name = "CONTACT_ID", IsPrimaryKey = true)] private int? _contactId;
        private EntityRef<V6Contact> _contactRef;
        #endregion

        #region Properties
        [Column(Name = "QUOTE_VERS_START", IsPrimaryKey = true)]
        public int QuoteVersionStart { get; set; }

        [Column(Name = "QUOTE_VERS_STOP", IsPrimaryKey = true)]
        public int QuoteVersionStop { get; set; }

        #region Properties - Select the V6Quote that is current within the version range

        /// <summary>
        /// Has no OtherKey on a foreign key, so it loads every V6Quote row whose Id equals
        /// _quoteId, which can include several versions.
        /// </summary>
        [Association(Storage = "_v6Quotes", OtherKey = "Id", ThisKey = "_quoteId")]
        ICollection<V6Quote> _V6Quotes { get { return _v6Quotes; } }
        private readonly EntitySet<V6Quote> _v6Quotes = new EntitySet<V6Quote>();
        public V6Quote V6Quote
        {
            get
            {
                // Sorts by version, newest first, and returns the first version inside the
                // inclusive range. With versions 1 to 5 and a range of 2 to 4, it returns version
                // 4. It returns null when no version falls in the range, and it runs again on
                // every read.
                return _V6Quotes.OrderByDescending(q => q.Version).FirstOrDefault(q => QuoteVersionStart <= q.Version && q.Version <= QuoteVersionStop);
            }
        }
        #endregion

        /// <summary>
        /// Part of the key, so the same contact can be linked to one quote once per role.
        /// </summary>
        [Column(Name = "CONTACT_TYPE", IsPrimaryKey = true)]
        public int ContactType { get; private set; }

        /// <summary>
        /// Resolves the V6Contact through _contactId, matched against CONTACT_ID.
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_contactRef", ThisKey = "_contactId")]
        public virtual V6Contact Contact
        {
            get { return _contactRef.Entity; }
            set { _contactRef.Entity = value; }
        }

        #endregion
    }

    #endregion
}
