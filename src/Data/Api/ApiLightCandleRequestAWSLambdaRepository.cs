/*
 * Sends the light-candle request for ILightCandleRequestAWSLambdaRepository as one GET to
 * Jeeves.AWSLightCandleUri with both values in the query string. The result is only a yes or no
 * from the status code; the body is never read.
 */
using Garbetec.Data.Interface;
using Garbetec.Utilities;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garbetec.Data.Api
{
    /// <summary>
    /// this class is only use for lighting new candle from mobile only.  App will use API Gateway 
    /// </summary>
    public class ApiLightCandleRequestAWSLambdaRepository : ILightCandleRequestAWSLambdaRepository
    {
        private HttpClient client;

        public ApiLightCandleRequestAWSLambdaRepository()
        {
            client = new HttpClient();
            client.BaseAddress = Jeeves.AWSLightCandleUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// send a request to straight to AWS Lambda
        /// </summary>
        /// <param name="gtname"></param>
        /// <param name="triggertype"></param>
        /// <returns></returns>
        public async Task<bool> SendLightCandleRequest(string gtname, string triggertype)
        {
            // A relative URI starting with "?" keeps the base path and sets the query, e.g. gtname
            // "A1" and trigger "T" give ?gtname=A1&trigger=T; the values are inserted without
            // escaping.
            var response = await client.GetAsync("?gtname="+ gtname + "&trigger="+ triggertype);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                // A non-success status gives false, but connection errors from GetAsync still
                // throw.
                return false;
            }
        }
    }
}
