using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Implementation of extrusion query
    /// </summary>
    [Table(Name = "EXTN")]
    public class V6Extrusion
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "EXTN_LIB_ID", IsPrimaryKey = true)]
        private short _libId;

        /// <summary>
        /// Library parent reference
        /// </summary>
        private EntityRef<V6Library> _libraryRef;

        /// <summary>
        /// Supplier library id
        /// </summary>
        [Column(Name = "SUPP_LIB_ID")]
        private short _suppLibId;

        /// <summary>
        /// Supplier id
        /// </summary>
        [Column(Name = "SUPP_ID")]
        private int _suppId;

        /// <summary>
        /// Supplier reference
        /// </summary>
        private EntityRef<V6Supplier> _suppRef;

        /// <summary>
        /// DoNotOrder flag (T/F)
        /// </summary>
        [Column(Name = "DO_NO_ORDER")]
        private char _DoNotOrderChar { get; set; }

        /// <summary>
        /// Library reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_libraryRef", ThisKey = "_libId")]
        public virtual V6Library Library
        {
            // The library key _libId is also part of this extrusion's primary key.
            get { return _libraryRef.Entity; }
            set { _libraryRef.Entity = value; }
        }

        /// <summary>
        /// Extrusion code id
        /// </summary>
        [Column(Name = "EXTN_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Extrusion code
        /// </summary>
        [Column(Name = "EXTN_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Extrusion descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        /// <summary>
        /// Supplier reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_suppRef", ThisKey = "_suppLibId,_suppId")]
        public V6Supplier V6Supplier
        {
            // The supplier is matched on supplier library id and supplier id together, and this
            // may be in a different library than the extrusion.
            get { return _suppRef.Entity; }
            set { _suppRef.Entity = value; }
        }

        /// <summary>
        /// Linear weight (inch units)
        /// </summary>
        [Column(Name = "WEIGHT")]
        public decimal? LinearWeight { get; set; }
       
        #endregion

        #endregion

        #region Computed Properties

        /// <summary>
        /// Description for combo box display
        /// </summary>
        /// <returns>Combo box label</returns>
        public override string ToString()
        {
            return string.Format("{0}: {1}", Code, Descr);
        }

        /// <summary>
        /// Do not order flag
        /// </summary>
        public bool DoNotOrder
        {
            get
            {
                // Only 'T' means do not order. 'F' or any other character allows ordering.
                return _DoNotOrderChar == 'T';
            }
        }
        #endregion
    }
}
