/*
 * Adds a typed Results value to Response and re-declares its chaining methods so calls made on a
 * Response<T> keep returning Response<T>.
 */
namespace WELVIZO.Model.Utilities
{
    public class Response<T> : Response
    {
        public Response()
        {
        }

        public Response(T results)
        {
            Results = results;
        }

        public T Results { get; set; }

        /// <summary>
        /// Hides rather than overrides the base method, so through a plain Response reference the
        /// base version runs and returns Response.
        /// </summary>
        public new Response<T> AddErrorMessage(string errorMessage)
        {
            AddError(errorMessage);
            return this;
        }

        public new Response<T> SetAsFailureResponse()
        {
            base.SetAsFailureResponse();
            return this;
        }
    }
}
