/*
 * Contract for sending a candle request named by gtname and triggertype, answered with true or
 * false.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garbetec.Data.Interface
{
    public interface ILightCandleRequestAWSLambdaRepository
    {
        Task<bool> SendLightCandleRequest(string gtname, string triggertype);
    }
}
