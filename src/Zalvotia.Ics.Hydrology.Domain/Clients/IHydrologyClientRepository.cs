/*
 * Client repository with a lookup by device number, and cache writes keyed either by device number
 * or by id.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Hydrology.Clients;

public interface IHydrologyClientRepository : IRepository<HydrologyClient, Guid>
{
    Task<HydrologyClient> GetByDeviceNoAsync(string deviceNo);
    Task SetCacheAsync(string deviceNo, HydrologyClient client);
    Task SetCacheAsync(Guid id, HydrologyClient client);
}
