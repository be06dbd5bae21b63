namespace WELVIZO.Model.AddForm
{
    /// <summary>
    /// Form fields that are not sent among the plain fields but as their own request values.
    /// </summary>
    public enum SpecialFormFieldId
    {
        // The ids the add-ticket and add-callback forms give these fields (as SelectItemForm's
        // constants; both forms put their status at -3).
        Dept = -2,
        View = -1,
        Tags = -5,
        CallStatus = -3,
        AssignOperator = -6,
        Duration = -8,
        Private = -4,
        Status = -3
    }
}
