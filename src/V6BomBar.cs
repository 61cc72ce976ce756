using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Implementation of the ui_bar query
    /// </summary>
    [Table(Name = "BOM_BAR")]
    public class V6BomBar : V6BomItem
    {
        #region Data

        #region DB Fields

        /// <summary>
        /// Bom Bar id
        /// </summary>
        [Column(Name = "BOM_BAR_ID", IsPrimaryKey = true)]
        public override int Id { get; set; }

        /// <summary>
        /// Cut length in base inch units
        /// </summary>
        [Column(Name = "BAR_LENGTH")]
        private decimal _dLength;

        /// <summary>
        /// Cutplan offcut length in base inch units
        /// </summary>
        [Column(Name = "BAR_OFFCUT")]
        private decimal _dOffcut;

        /// <summary>
        /// Cutplan id
        /// </summary>
        [Column(Name = "BOM_CUTPLAN_ID")]
        private int _cutplanId;

        /// <summary>
        /// Cutplan reference
        /// </summary>
        private EntityRef<V6BomCutPlan> _cutplanRef;

        #endregion

        #region Compound Keys

        /// <summary>
        /// Class id of bar
        /// </summary>
        public override int ClassId { get { return -1; } }

        #endregion
        #region DB Relations

        /// <summary>
        /// Cutplan containing quote item
        /// </summary>
        [Association(IsForeignKey = true, Storage = "_cutplanRef", ThisKey = "_cutplanId")]
        public virtual V6BomCutPlan V6BomCutPlan
        {
            // This is the cutplan this bar was cut under. The extrusion and colour of the bar are
            // read through it.
            get { return _cutplanRef.Entity; }
            set { _cutplanRef.Entity = value; }
        }

        #endregion

        #endregion

        #region Computed Properties

        /// <summary>
        /// Bar length in mm
        /// </summary>
        public double Length
        {
            // The stored length is in inches, and 25.4 turns it into millimetres. For example, 240
            // inches gives 6096 mm.
            get { return (25.4 * (double)_dLength); }
        }

        /// <summary>
        /// Cutplan offcut length in mm
        /// </summary>
        public double Offcut
        {
            // The same inch to millimetre conversion applies here. For example, 2 inches gives
            // 50.8 mm.
            get { return (25.4 * (double)_dOffcut); }
        }

        /// <summary>
        /// Extrusion for cutplan
        /// </summary>
        public V6Extrusion V6Extrusion { get { return this.V6BomCutPlan.V6Extrusion; } }

        /// <summary>
        /// Finish colour for cutplan
        /// </summary>
        public V6FinColor V6FinColor { get { return this.V6BomCutPlan.V6FinColor; } }

        /// <summary>
        /// Description of bar
        /// </summary>
        /// <returns>Description of bar</returns>
        public override string ToString()
        {
            // The length is shown to whole millimetres. This throws if the bar has no cutplan
            // loaded.
            return string.Format("{0} - {1:F0} mm, {2}", this.V6Extrusion, this.Length, this.V6FinColor);
        }

        /// <summary>
        /// Bar weight in kgs
        /// </summary>
        public double? Weight
        {
            get
            {
                // The weight is null when the extrusion has no linear weight, instead of being
                // treated as zero. A bar without a cutplan throws here.
                if (this.V6Extrusion.LinearWeight == null)
                    return null;
                // Dividing by 25.4 turns the millimetre length back into inches, because
                // LinearWeight is per inch. For example, 0.05 times 240 inches gives 12.
                return (double?)this.V6Extrusion.LinearWeight * this.Length / 25.4;
            }
        }

        /// <summary>
        /// Quote item not applicable to leaf component
        /// </summary>
        public override V6QuoteItem V6QuoteItem
        {
            // Bars belong to a cutplan, not to a line item, so this is always null and the setter
            // discards its value.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Group not applicable to leaf components
        /// </summary>
        public override V6QuoteGroup V6QuoteGroup
        {
            // This is always null, and the setter discards its value.
            get { return null; }
            set { }
        }

        #endregion
    }
}
