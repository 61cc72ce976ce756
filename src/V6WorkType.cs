using System.Data.Linq.Mapping;

namespace V6
{
    /// <summary>
    /// Represents a work type - like installation or fabrication
    /// </summary>
    [Table(Name = "LAB_TYPE")]
    public class V6WorkType
    {
        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "LAB_TYPE_LIB_ID", IsPrimaryKey = true)]
        public short LibId { get; set; }

        /// <summary>
        /// Work type id
        /// </summary>
        [Column(Name = "LAB_TYPE_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Work type descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        /// <summary>
        /// Library status
        /// </summary>
        [Column(Name = "REC_STATUS")]
        private char _Status { get; set; }

        #region Computed

        /// <summary>
        /// Flag showing whether library item is active
        /// </summary>
        public bool IsActive
        {
            // Only a status of 'A' counts as active. Any other character, including lower case,
            // counts as inactive.
            get
            {
                return _Status == 'A';
            }
        }

        #endregion
    }
}
