/*
 * Contract for getting the list of churches as one asynchronous call.
 */
using Garbetec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garbetec.Data.Interface
{
    public interface IChurchRepository
    {
        Task<List<Church>> GetChurches();
    }
}
