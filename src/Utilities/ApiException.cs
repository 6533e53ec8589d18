/*
 * Exception wrapping a failed HttpResponseMessage; StatusCode reads from it, and Errors lists the
 * Data values, which must all be strings or the cast fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Garbetec.Utilities
{
    public class ApiException : Exception
    {
        public ApiException(HttpResponseMessage response)
        {
            Response = response;
        }

        public HttpResponseMessage Response { get; set; }

        public HttpStatusCode StatusCode => Response.StatusCode;

        public IEnumerable<string> Errors => Data.Values.Cast<string>().ToList();
    }
}
