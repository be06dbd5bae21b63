// Stand-in server for WELVIZO: a request the store refuses, with the message the app shows.
using System;

namespace WELVIZO.StubServer.Data
{
    // Answered as {"status":"error","message":...} with StatusCode (200 for a refused action, 400 on
    // a route marked Bare (Http/Api.cs), 404 for an unknown id); on the socket as an "error" reply.
    public class StoreException : Exception
    {
        public StoreException(string message, int statusCode = 200) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public static StoreException NotFound(string what)
        {
            return new StoreException(what + " not found.", 404);
        }
    }
}
