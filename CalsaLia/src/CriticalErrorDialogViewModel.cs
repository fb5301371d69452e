using System;

namespace CalsaLia
{
    // The fatal error shown to the user before the application shuts down.
    public class CriticalErrorDialogViewModel
    {
        public CriticalErrorDialogViewModel(Exception exception)
        {
            Message = exception.Message;
            Details = exception.ToString();
        }

        public string Message { get; }

        public string Details { get; }
    }
}
