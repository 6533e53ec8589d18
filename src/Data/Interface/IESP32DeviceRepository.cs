/*
 * Contract for listing a church's ESP32 devices and sending a device or a counter update back.
 */
using Garbetec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garbetec.Data.Interface
{
    public interface IESP32DeviceRepository
    {
        Task<List<ESP32Device>> getESP32DevicesByChurch(int id);
        Task UpdateESP32Device(ESP32Device eSP32DeviceToUpdate);
        Task UpdateCounter(int id, Counter counter);
    }
}
