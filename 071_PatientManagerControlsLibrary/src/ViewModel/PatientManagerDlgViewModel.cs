using System.Windows;

namespace PatientManagerControlsLibrary.ViewModel
{
    #region delegates
    /// <summary>
    /// A delegate for putting a thread in the message queue that updates the UI after a category is added or chosen.
    /// </summary>
    public delegate void CategoryFieldsChanged(object sender);
    /// <summary>
    /// A delegate for putting a thread in the message queue that updates the UI after a group is added or chosen.
    /// </summary>
    public delegate void GroupFieldsChanged(object sender);
    /// <summary>
    /// A delegate for putting a thread in the message queue that updates the UI after a patient is added or chosen.
    /// </summary>
    public delegate void PatientFieldsChanged(object sender);
    #endregion

}
