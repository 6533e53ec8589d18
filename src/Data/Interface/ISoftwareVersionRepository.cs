/*
 * Contract for getting one SoftwareVersion object as one asynchronous call.
 */
using Garbetec.Models;
using System.Threading.Tasks;

namespace Garbetec.Data.Interface
{
    public interface ISoftwareVersionRepository
    {
        Task<SoftwareVersion> GetSoftwareVersion();
    }
}
