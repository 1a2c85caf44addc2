/*
 * Wraps ABP distributed caches around the hydrology repositories, so repeated lookups of clients,
 * alert settings, the current alert record for each device, and users skip the database. Get
 * methods read the cache and, on a miss, call the matching repository and store the result. Remove
 * and Set methods are how callers keep the cache in step after changes. Every call except the user
 * methods runs with the multi-tenant filter disabled. The current alert record has no loader, so
 * it exists only after SetCurrentAlertRecord has stored it for that device.
 */
using Zalvotia.Ics.Hydrology.Alerts;
using Zalvotia.Ics.Hydrology.Clients;
using System;
using System.Threading.Tasks;
using Volo.Abp.Caching;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Identity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Zalvotia.Ics.Hydrology
{
    public class CacheManagerService : ITransientDependency
    {
        /// <summary>
        /// One cache holds clients under two kinds of key: the device number and the client id
        /// string. The same client can therefore sit in two entries, and invalidating a changed
        /// client means calling both RemoveClientAsync overloads.
        /// </summary>
        private readonly IDistributedCache<HydrologyClient> _clientCache;
        private readonly IDistributedCache<HydrologyAlertSetting> _alertSettingCache;
        private readonly IDistributedCache<HydrologyAlertRecord> _currentAlertRecordCache;
        private readonly IDistributedCache<IUser> _userCache;
        private readonly IHydrologyClientRepository _clientRepository;
        private readonly IHydrologyAlertSettingRepository _alertSettingRepository;
        private readonly IHydrologyAlertRecordRepository _alertRecordRepository;
        private readonly IIdentityUserRepository _identityUserRepository;
        private readonly IDataFilter _dataFilter;

        public CacheManagerService(IDataFilter dataFilter,
            IDistributedCache<HydrologyClient> clientCache, 
            IDistributedCache<HydrologyAlertSetting> alertSettingCache,
            IDistributedCache<HydrologyAlertRecord> currentAlertRecordCache,
            IDistributedCache<IUser> userCache,
            IHydrologyClientRepository clientRepository,
            IHydrologyAlertSettingRepository alertSettingRepository,
            IHydrologyAlertRecordRepository alertRecordRepository,
            IIdentityUserRepository identityUserRepository)
        {
            _dataFilter = dataFilter;
            _clientCache = clientCache;
            _alertSettingCache = alertSettingCache;
            _currentAlertRecordCache = currentAlertRecordCache;
            _userCache = userCache;
            _clientRepository = clientRepository;
            _alertSettingRepository = alertSettingRepository;
            _alertRecordRepository = alertRecordRepository;
            _identityUserRepository = identityUserRepository;
        }

        public virtual async Task<HydrologyClient> GetClientAsync(string deviceNo)
        {
            // Disabling the IMultiTenant filter lets the repository find a device whatever tenant
            // owns it. The filter comes back on when the using block ends.
            using (_dataFilter.Disable<IMultiTenant>())
            {
                // On a hit the factory is skipped and no query runs. On a miss, the repository
                // result is stored under the device number.
                return await _clientCache.GetOrAddAsync(deviceNo, async () =>
                {
                    using (_dataFilter.Disable<IMultiTenant>())
                    {
                        return await _clientRepository.GetByDeviceNoAsync(deviceNo);
                    }
                });
            }

        }

        public virtual async Task<HydrologyClient?> GetClientAsync(Guid clientId)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                return await _clientCache.GetOrAddAsync(clientId.ToString(), async () =>
                {
                    return await _clientRepository.GetAsync(clientId);
                });
            }

        }

        public virtual async Task RemoveClientAsync(string deviceNo)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                await _clientCache.RemoveAsync(deviceNo);
            }
        }

        public virtual async Task RemoveClientAsync(Guid clientId)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                await _clientCache.RemoveAsync(clientId.ToString());
            }
        }

        public virtual async Task<HydrologyAlertSetting> GetAlertSettingAsync(Guid id)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                return await _alertSettingCache.GetOrAddAsync(id.ToString(), async () =>
                {
                    using (_dataFilter.Disable<IMultiTenant>())
                    {
                        return await _alertSettingRepository.GetAsync(id);
                    }
                });
            }

        }

        public virtual async Task RemoveAlertSettingAsync(Guid id)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                await _alertSettingCache.RemoveAsync(id.ToString());
            }
        }

        public virtual async Task<HydrologyAlertRecord?> GetCurrentAlertRecordAsync(string deviceNo)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                var currentAlertRecord = await _currentAlertRecordCache.GetAsync(deviceNo);
                // 存储10分钟
                if (currentAlertRecord != null && currentAlertRecord.EndTime.AddMinutes(10) < DateTime.Now)
                {
                    currentAlertRecord = null;
                }
                return currentAlertRecord;
            }
        }

        public virtual async Task SetCurrentAlertRecord(string deviceNo, HydrologyAlertRecord input)
        {
            using (_dataFilter.Disable<IMultiTenant>())
            {
                // Overwrites whatever record the device had. This is the only way a current alert
                // record enters this cache.
                await _currentAlertRecordCache.SetAsync(deviceNo, input);
            }
        }

        public virtual async Task<IUser?> GetUserAsync(Guid userId)
        {
            // Unlike the methods above, this runs without disabling the tenant filter. It stores
            // the identity user under its id string.
            return await _userCache.GetOrAddAsync(userId.ToString(), async () =>
            {
                return await _identityUserRepository.GetAsync(userId);
            });
        }

        public virtual async Task SetUserAsync(Guid userId, IUser input)
        {
            // Replaces the cached user, so later GetUserAsync calls return input without touching
            // the repository.
            await _userCache.SetAsync(userId.ToString(), input);
        }

    }
}
