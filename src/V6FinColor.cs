using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Finish colour from finish library
    /// </summary>
    [Table(Name = "FINCOL")]
    public class V6FinColor
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "FINCOL_LIB_ID", IsPrimaryKey = true)]
        private short _libId;

        /// <summary>
        /// Library parent reference
        /// </summary>
        private EntityRef<V6Library> _libraryRef;

        /// <summary>
        /// Finish group id
        /// </summary>
        [Column(Name = "FINGRP_ID")]
        private int _finGrpId;

        /// <summary>
        /// Finish group reference
        /// </summary>
        private EntityRef<V6FinishGroup> _finGrpRef;

        #endregion

        #region DB Relations

        /// <summary>
        /// Library reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_libraryRef", ThisKey = "_libId")]
        public virtual V6Library Library
        {
            // A colour belongs to a library through _libId, which is also part of its primary key
            // together with Id.
            get { return _libraryRef.Entity; }
            set { _libraryRef.Entity = value; }
        }

        /// <summary>
        /// Colour id
        /// </summary>
        [Column(Name = "FINCOL_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Colour code
        /// </summary>
        [Column(Name = "FINCOL_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Colour descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        /// <summary>
        /// Red colour component (0-255)
        /// </summary>
        [Column(Name = "RED")]
        public short Red { get; set; }

        /// <summary>
        /// Green colour component (0-255)
        /// </summary>
        [Column(Name = "GREEN")]
        public short Green { get; set; }

        /// <summary>
        /// Blue colour component (0-255)
        /// </summary>
        [Column(Name = "BLUE")]
        public short Blue { get; set; }

        /// <summary>
        /// Library status
        /// </summary>
        [Column(Name = "REC_STATUS")]
        private char _Status { get; set; }

        /// <summary>
        /// Finish group reference
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_finGrpRef", ThisKey = "_libId,_finGrpId")]
        public virtual V6FinishGroup V6FinishGroup
        {
            // The finish group is matched on this colour's own library id plus group id, so a
            // colour can only belong to a group in the same library.
            get { return _finGrpRef.Entity; }
            set { _finGrpRef.Entity = value; }
        }

        #endregion

        #endregion

        #region Computed Properties

        /// <summary>
        /// Flag showing whether library item is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Only a status of 'A' counts as active. Any other character, including lower
                // case, counts as inactive.
                return _Status == 'A';
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Label to display in combo boxes
        /// </summary>
        /// <returns>Combo box label</returns>
        public override string ToString()
        {
            // The label reads "Code: Descr". String.Format writes null fields as empty text.
            return string.Format("{0}: {1}", Code, Descr);
        }

        #endregion
    }
}
