namespace WELVIZO.Model.AddForm
{
    /// <summary>
    /// Form fields that are not sent among the plain fields but as their own request values.
    /// </summary>
    public enum SpecialFormFieldId
    {
        Dept = -1,
        View = -2,
        Tags = -3,
        CallStatus = -4,
        AssignOperator = -5,
        Duration = -6,
        Private = -7,
        Status = -8
    }
}
