using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// A patient list column that knows the patient field it shows (the field ID), which the sort
    /// and the column setup look it up by.
    /// </summary>
    public class SortableGridViewColumn : GridViewColumn
    {
        public string ColumnName { get; set; }
    }
}
