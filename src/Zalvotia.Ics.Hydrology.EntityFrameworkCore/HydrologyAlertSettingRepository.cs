/*
 * EF Core repository for alert settings that can also cache a setting. SetCacheAsync keys the
 * entry by id.ToString(), the hyphenated Guid form, so readers must build the key the same way to
 * find it.
 */
using Volo.Abp.Caching;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.Hydrology.Alerts;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

public class HydrologyAlertSettingRepository(HydrologyDbContext dbContext, IServiceProvider serviceProvider, IDistributedCache<HydrologyAlertSetting> cache)
    : EfCoreRepository<HydrologyDbContext, HydrologyAlertSetting, Guid>(dbContext, serviceProvider), IHydrologyAlertSettingRepository
{
    public Task SetCacheAsync(Guid id, HydrologyAlertSetting setting) => cache.SetAsync(id.ToString(), setting);
}
