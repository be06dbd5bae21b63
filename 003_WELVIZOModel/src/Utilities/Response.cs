/*
 * Records whether an operation failed and why, with fluent methods that mark failure or add
 * messages and return the same instance. Success needs both: no failure flagged and a message list
 * that is null or empty.
 */
using System;
using System.Collections.Generic;

namespace WELVIZO.Model.Utilities
{
    /// <summary>
    /// Outcome of an operation: a success, or a failure with its error messages.
    /// </summary>
    public class Response
    {
        private bool _hasFailed;

        public List<string> ErrorMessages { get; set; } = new List<string>();

        /// <summary>
        /// Also false when ErrorMessages was filled directly through its setter, without AddError
        /// setting the flag.
        /// </summary>
        public bool IsSuccess => !_hasFailed && (ErrorMessages == null || ErrorMessages.Count == 0);

        public string FormattedErrorMessages => ErrorMessages == null ? string.Empty : string.Join(Environment.NewLine, ErrorMessages);

        public Response AddErrorMessage(string errorMessage)
        {
            AddError(errorMessage);
            return this;
        }

        public Response SetAsFailureResponse()
        {
            _hasFailed = true;
            return this;
        }

        public Response<TOther> CloneFailedResponse<TOther>()
        {
            // Copies the messages into a new list, so later changes to either response leave the
            // other alone, and marks the clone failed even when there are no messages.
            var clone = new Response<TOther> { ErrorMessages = new List<string>(ErrorMessages ?? new List<string>()) };
            clone.SetAsFailureResponse();
            return clone;
        }

        /// <summary>
        /// Exactly one callback runs; onFailure receives the messages joined by newlines, or an
        /// empty string when ErrorMessages is null.
        /// </summary>
        public void Handle(Action onSuccess, Action<string> onFailure)
        {
            if (IsSuccess)
            {
                onSuccess?.Invoke();
            }
            else
            {
                onFailure?.Invoke(FormattedErrorMessages);
            }
        }

        protected void AddError(string errorMessage)
        {
            _hasFailed = true;
            (ErrorMessages ??= new List<string>()).Add(errorMessage);
        }
    }
}
