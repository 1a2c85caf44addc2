/*
 * EF Core repository for clients. It adds a device-number lookup and two cache writes into one
 * IDistributedCache of HydrologyClient: one keyed by device number, the other by the id's string
 * form.
 */
using Volo.Abp.Caching;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.Hydrology.Clients;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

public class HydrologyClientRepository(HydrologyDbContext dbContext, IServiceProvider serviceProvider, IDistributedCache<HydrologyClient> cache)
    : EfCoreRepository<HydrologyDbContext, HydrologyClient, Guid>(dbContext, serviceProvider), IHydrologyClientRepository
{
    /// <summary>
    /// The query runs synchronously and is wrapped in a finished task. It gives null when no client
    /// has that number, and the first row returned when several share it.
    /// </summary>
    public Task<HydrologyClient> GetByDeviceNoAsync(string deviceNo)
        => Task.FromResult(DbContext.HydrologyClients.FirstOrDefault(x => x.DeviceNo == deviceNo));

    public Task SetCacheAsync(string deviceNo, HydrologyClient client) => cache.SetAsync(deviceNo, client);

    public Task SetCacheAsync(Guid id, HydrologyClient client) => cache.SetAsync(id.ToString(), client);
}
