using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Default finish colour for a quote option
    /// </summary>
    [Table(Name = "QTE_OPT_FINCOL")]
    public class V6QteOptionFinColorLink
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "FINCOL_LIB_ID")]
        private short _finColorLibId;

        /// <summary>
        /// Finish colour id
        /// </summary>
        [Column(Name = "FINCOL_ID")]
        private int _finColorId;

        /// <summary>
        /// Finish colour reference
        /// </summary>
        private EntityRef<V6FinColor> _finColRef;
        #endregion

        #region Compound Keys

        /// <summary>
        /// Id for quote associated with option
        /// </summary>
        [Column(Name = "QTE_OPT_HDR_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Logical Option number that this option will be applied to e.g. 1,2,3...
        /// </summary>
        [Column(Name = "LOGICAL_OPTION", IsPrimaryKey = true)]
        public short LogicalOption { get; set; }

        /// <summary>
        /// Type of option. 1- standard system option
        /// </summary>
        [Column(Name = "OPTION_TYPE", IsPrimaryKey = true)]
        public short OptionType { get; set; }
        #endregion

        #region DB Relations

        /// <summary>
        /// finish colour reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_finColRef", ThisKey = "_finColorLibId,_finColorId")]
        public virtual V6FinColor V6FinColor
        {
            // The colour is matched on library id and colour id together. The row key is the
            // header id, logical option and option type, so there is one default colour per
            // option.
            get { return _finColRef.Entity; }
            set { _finColRef.Entity = value; }
        }
        #endregion

        #endregion
    }
}
