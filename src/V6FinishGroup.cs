using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Collections.Generic;

namespace V6
{
    /// <summary>
    /// Implementation of the ui_fingrp query
    /// </summary>
    [Table(Name = "FINGRP")]
    public class V6FinishGroup
    {
        #region Data

        #region DB Fields
        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "FINGRP_LIB_ID", IsPrimaryKey = true)]
        private short _libId;

        /// <summary>
        /// Library parent reference
        /// </summary>
        private EntityRef<V6Library> _libraryRef;

        /// <summary>
        /// Library reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_libraryRef", ThisKey = "_libId")]
        public virtual V6Library Library
        {
            // The group's library id is part of its key, so group ids repeat across libraries.
            get { return _libraryRef.Entity; }
            set { _libraryRef.Entity = value; }
        }

        /// <summary>
        /// Group id
        /// </summary>
        [Column(Name = "FINGRP_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Group code
        /// </summary>
        [Column(Name = "FINGRP_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Group descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        #endregion

        #region DB Relations

        /// <summary>
        /// Collection of finish colours belonging to this group
        /// </summary>
        private readonly EntitySet<V6FinColor> _v6FinColors = new EntitySet<V6FinColor>();

        /// <summary>
        /// Collection of finish colours belonging to this group
        /// </summary>
        [Association(Storage = "_v6FinColors", OtherKey = "_libId,_finGrpId", ThisKey = "_libId,Id")]
        public ICollection<V6FinColor> V6FinColors
        {
            // Colours are linked on library id and group id, the reverse of V6FinColor.V6FinishGroup,
            // so a group's set holds only colours of its own library.
            get { return _v6FinColors; }
            // Assign replaces the contents of the set while keeping the tracked EntitySet
            // instance.
            set { _v6FinColors.Assign(value); }
        }

        #endregion

        #endregion
    }
}
