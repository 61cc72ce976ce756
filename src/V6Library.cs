using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace V6
{
    /// <summary>
    /// Library to which an entity belongs
    /// </summary>
    [Table(Name = "Library")]
    public class V6Library
    {
        #region DB Fields
        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "LIB_ID", IsPrimaryKey = true)]
        public short Id { get; set; }

        /// <summary>
        /// Library code
        /// </summary>
        [Column(Name = "LIB_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Library descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        #endregion

        #region DB Relations

        /// <summary>
        /// Collection of finish groups belonging to library
        /// </summary>
        private readonly EntitySet<V6FinishGroup> _v6FinishGroups = new EntitySet<V6FinishGroup>();

        /// <summary>
        /// Collection of finish groups in library
        /// </summary>
        [Association(Storage = "_v6FinishGroups", OtherKey = "_libId", ThisKey = "Id")]
        public ICollection<V6FinishGroup> V6FinishGroups { get { return _v6FinishGroups; } }

        /// <summary>
        /// Collection of finish colours belonging to library
        /// </summary>
        private readonly EntitySet<V6FinColor> _v6FinColors = new EntitySet<V6FinColor>();

        /// <summary>
        /// Collection of finish colours in library
        /// </summary>
        [Association(Storage = "_v6FinColors", OtherKey = "_libId", ThisKey = "Id")]
        public ICollection<V6FinColor> V6FinColors { get { return _v6FinColors; } }

        /// <summary>
        /// Collection of extrusions belonging to library
        /// </summary>
        private readonly EntitySet<V6Extrusion> _v6Extrusions = new EntitySet<V6Extrusion>();

        /// <summary>
        /// Collection of extrusions in library
        /// </summary>
        [Association(Storage = "_v6Extrusions", OtherKey = "_libId", ThisKey = "Id")]
        public ICollection<V6Extrusion> V6Extrusions { get { return _v6Extrusions; } }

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
