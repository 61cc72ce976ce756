using System.Data.Linq.Mapping;
using System.Data.Linq;
using System;

namespace V6
{
    /// <summary>
    /// Represents labour components in a bill of material
    /// </summary>
    [Table(Name = "BOM_Labour")]
    public class V6LabourItem : V6BomItem
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Labour item id
        /// </summary>
        [Column(Name = "BOM_LABOUR_ID", IsPrimaryKey = true)]
        public override int Id { get; set; }

        /// <summary>
        /// Quote item id
        /// </summary>
        [Column(Name = "QUOTE_ITEM_ID")]
        private int? _quoteItemId;

        /// <summary>
        /// Task library id
        /// </summary>
        [Column(Name = "LAB_AREA_LIB_ID")]
        private short _workAreaLibId;

        /// <summary>
        /// Task id
        /// </summary>
        [Column(Name = "LAB_AREA_ID")]
        private int _workAreaId;

        /// <summary>
        /// Task reference
        /// </summary>
        private EntityRef<V6WorkArea> _workAreaRef;

        /// <summary>
        /// Work Type library id
        /// </summary>
        [Column(Name = "LAB_TYPE_LIB_ID")]
        private short _workTypeLibId;

        /// <summary>
        /// Work Type id
        /// </summary>
        [Column(Name = "LAB_TYPE_ID")]
        private int _workTypeId;

        /// <summary>
        /// Work Type reference
        /// </summary>
        private EntityRef<V6WorkType> _workTypeRef;

        /// <summary>
        /// Duration (hours)
        /// </summary>
        [Column(Name = "LAB_TIME")]
        private decimal? _durationHours;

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
        public override int ClassId { get { return 157; } }

        #endregion

        #region DB Relations

        /// <summary>
        /// V6WorkArea reference for reading from database
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_workAreaRef", ThisKey = "_workAreaLibId,_workAreaId")]
        public virtual V6WorkArea V6WorkArea
        {
            // The work area is matched on both library id and area id, because an area id alone is
            // not unique across libraries.
            get { return _workAreaRef.Entity; }
            set { _workAreaRef.Entity = value; }
        }

        /// <summary>
        /// V6WorkType reference for reading from database
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_workTypeRef", ThisKey = "_workTypeLibId,_workTypeId")]
        public virtual V6WorkType V6WorkType
        {
            // The work type is matched on both library id and type id together.
            get { return _workTypeRef.Entity; }
            set { _workTypeRef.Entity = value; }
        }

        /// <summary>
        /// Quote group information
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_quoteGroupRef", ThisKey = "_groupId")]
        public override V6QuoteGroup V6QuoteGroup
        {
            get { return _quoteGroupRef.Entity; }
            set { _quoteGroupRef.Entity = value; }
        }

        #endregion

        #endregion

        #region Computed Properties

        /// <summary>
        /// Duration in minutes
        /// </summary>
        public int Duration
        {
            get 
            {
                // A null labour time counts as zero minutes rather than failing.
                if (_durationHours == null)
                    return 0;
                // LAB_TIME is stored in hours and is converted here to minutes. Math.Round on a
                // decimal uses banker's rounding, so 0.025 hours (1.5 minutes) gives 2, and 0.0416
                // hours (about 2.5 minutes) gives 2.
                return (int)Math.Round(60M * _durationHours.Value); 
            }
        }

        /// <summary>
        /// Line item associated with labour item. Can't set a value
        /// </summary>
        public override V6QuoteItem V6QuoteItem
        {
            // Labour items reach their quote item through the quote item's V6LabourItems set
            // instead. The setter discards any value it is given.
            get { return null; }
            set { }
        }

        #endregion
    }
}
