using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Represents piece extrusion component in a bill of material
    /// </summary>
    [Table(Name = "BOM_PIECE")]
    public class V6BomPiece : V6BomItem
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Quote item id
        /// </summary>
        [Column(Name = "QUOTE_ITEM_ID")]
        private int _quoteItemId;

        /// <summary>
        /// Piece id
        /// </summary>
        [Column(Name = "BOM_PIECE_ID", IsPrimaryKey = true)]
        public override int Id { get; set; }

        /// <summary>
        /// Line item reference
        /// </summary>
        private EntityRef<V6QuoteItem> _quoteItemRef;

        /// <summary>
        /// Piece length (base inch units)
        /// </summary>
        [Column(Name = "PIECE_LENGTH")]
        private decimal _dLength;

        /// <summary>
        /// Extrusion library id
        /// </summary>
        [Column(Name = "EXTN_LIB_ID")]
        private short _extnLibId;

        /// <summary>
        /// Extrusion code id
        /// </summary>
        [Column(Name = "EXTN_ID")]
        private int _extnId;

        /// <summary>
        /// Extrusion reference
        /// </summary>
        private EntityRef<V6Extrusion> _extnRef;

        /// <summary>
        /// Finish colour library id
        /// </summary>
        [Column(Name = "FINCOL_LIB_ID")]
        private short _finColorLibId;

        /// <summary>
        /// Finish code id
        /// </summary>
        [Column(Name = "FINCOL_ID")]
        private int _finColorId;

        /// <summary>
        /// Finish colour reference
        /// </summary>
        private EntityRef<V6FinColor> _finColRef;

        /// <summary>
        /// QuoteGroup id
        /// </summary>
        [Column(Name = "GROUP_ID")]
        private int? _groupId;

        /// <summary>
        /// Group info reference
        /// </summary>
        private EntityRef<V6QuoteGroup> _quoteGroupRef;
        #endregion

        #region Compound Keys

        /// <summary>
        /// Class id
        /// </summary>
        public override int ClassId { get { return 155; } }

        #endregion

        #region DB Relations

        /// <summary>
        /// Quote Item link
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_quoteItemRef", ThisKey = "_quoteItemId")]
        public override V6QuoteItem V6QuoteItem
        {
            // This is the inverse of V6QuoteItem.V6BomPieces, keyed on _quoteItemId.
            get { return _quoteItemRef.Entity; }
            set { _quoteItemRef.Entity = value; }
        }

        /// <summary>
        /// Extrusion reference for reading from database
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_extnRef", ThisKey = "_extnLibId,_extnId")]
        public virtual V6Extrusion V6Extrusion
        {
            // The extrusion is matched on library id and extrusion id together.
            get { return _extnRef.Entity; }
            set { _extnRef.Entity = value; }
        }

        /// <summary>
        /// Finish colour
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_finColRef", ThisKey = "_finColorLibId,_finColorId")]
        public virtual V6FinColor V6FinColor
        {
            // The colour is matched on library id and colour id together.
            get { return _finColRef.Entity; }
            set { _finColRef.Entity = value; }
        }

        /// <summary>
        /// Collection of cutplan piece links for this piece
        /// </summary>
        private readonly EntitySet<V6BomCutplanPieceLink> _cutPlanPieceLinks = new EntitySet<V6BomCutplanPieceLink>();

        /// <summary>
        /// Collection of cutplan piece links for this piece
        /// </summary>
        [Association(Storage = "_cutPlanPieceLinks", OtherKey = "_pieceId", ThisKey = "Id")]
        public System.Collections.Generic.ICollection<V6BomCutplanPieceLink> CutPlanPieceLinks
        {
            // Assign replaces the whole contents of the set rather than swapping the instance, so
            // LINQ to SQL keeps tracking the same EntitySet.
            get { return _cutPlanPieceLinks; }
            set { _cutPlanPieceLinks.Assign(value); }
        }
        #endregion

        /// <summary>
        /// Quote Group reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_quoteGroupRef", ThisKey = "_groupId")]
        public override V6QuoteGroup V6QuoteGroup
        {
            get { return _quoteGroupRef.Entity; }
            set { _quoteGroupRef.Entity = value; }
        }

        #endregion

        #region Computed Properties

        /// <summary>
        /// Length in base units (mm)
        /// </summary>
        public double Length
        {
            // PIECE_LENGTH is in inches and is converted to millimetres. For example, 39.37 inches
            // gives about 1000 mm.
            get { return (25.4 * (double)this._dLength); }
        }

        /// <summary>
        /// Quantity of item
        /// </summary>
        [Column(Name = "PIECE_COUNT")]
        public int Qty { get; set; }

        /// <summary>
        /// Material weight
        /// </summary>
        [Column(Name = "WEIGHT")]
        public decimal? Weight { get; set; }
        
        /// <summary>
        /// Material part code
        /// </summary>
        [Column(Name = "PART_CODE")]
        public string PartCode { get; set; }
        #endregion
    }
}
