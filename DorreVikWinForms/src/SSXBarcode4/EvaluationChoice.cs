namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Specifies how to evaluate your license
    /// </summary>
    public enum EvaluationChoice
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers.
        /// </summary>
        TrialDialog = 0,
        Timeout = 1
    };
}
