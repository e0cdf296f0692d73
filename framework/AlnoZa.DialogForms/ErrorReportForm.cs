namespace AlnoZa.DialogForms
{
    /// <summary>Reports the error that stopped a program at its start (an internal error; see ShowRetCodeForm).</summary>
    public class ErrorReportForm : ShowRetCodeForm
    {
        public ErrorReportForm(string programName, string message)
            : base(programName, message, Mode.InternalError)
        {
        }
    }
}
