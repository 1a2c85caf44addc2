// Stand-in for the Volo.Abp caching, data-filter, settings, sign-in, identity and authorization members
// that the module calls; not the ABP framework. The signed-in user is the current ClaimsPrincipal.
using System.Security.Claims;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Users;

namespace Volo.Abp.DependencyInjection
{
    public interface ITransientDependency;
}

namespace Volo.Abp.Caching
{
    public interface IDistributedCache<T> where T : class
    {
        Task<T> GetAsync(string key);
        Task SetAsync(string key, T value);
        Task<T> GetOrAddAsync(string key, Func<Task<T>> factory);
        Task RemoveAsync(string key);
    }

    public class DistributedCache<T>(IMemoryCache cache) : IDistributedCache<T> where T : class
    {
        private static string CacheKey(string key) => $"{typeof(T).FullName}:{key}";

        public Task<T> GetAsync(string key) => Task.FromResult(cache.Get<T>(CacheKey(key)));

        public Task SetAsync(string key, T value) => Task.FromResult(cache.Set(CacheKey(key), value));

        public async Task<T> GetOrAddAsync(string key, Func<Task<T>> factory)
            => await GetAsync(key) ?? cache.Set(CacheKey(key), await factory());

        public Task RemoveAsync(string key)
        {
            cache.Remove(CacheKey(key));
            return Task.CompletedTask;
        }
    }
}

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant;
}

namespace Volo.Abp.Data
{
    public interface IDataFilter
    {
        IDisposable Disable<TFilter>() where TFilter : class;
    }

    public class DataFilter : IDataFilter
    {
        private readonly HashSet<Type> _disabled = [];

        /// <summary>
        /// Disabled filters sit in one set shared by every caller of this instance; in ABP the
        /// state follows the current async flow, so separate requests don't see each other's
        /// changes.
        /// </summary>
        public IDisposable Disable<TFilter>() where TFilter : class
            => new EnableOnDispose(_disabled.Add(typeof(TFilter)) ? _disabled : null, typeof(TFilter));

        private sealed class EnableOnDispose(HashSet<Type> disabled, Type filter) : IDisposable
        {
            public void Dispose() => disabled?.Remove(filter);
        }
    }
}

namespace Volo.Abp.Settings
{
    public interface ISettingProvider
    {
        Task<T> GetAsync<T>(string name);
    }

    public class ConfigurationSettingProvider(IConfiguration configuration) : ISettingProvider
    {
        /// <summary>
        /// Only the Settings section of configuration is read here, whereas ABP also looks at user,
        /// tenant, global and default values.
        /// </summary>
        public Task<T> GetAsync<T>(string name) => Task.FromResult(configuration.GetValue<T>($"Settings:{name}"));
    }
}

namespace Volo.Abp.Users
{
    public interface IUser
    {
        Guid Id { get; }
        string UserName { get; }
    }

    public interface ICurrentUser
    {
        Guid? Id { get; }
        string UserName { get; }
    }

    public class CurrentPrincipalUser : ICurrentUser
    {
        private static ClaimsPrincipal Principal => Thread.CurrentPrincipal as ClaimsPrincipal;
        public Guid? Id => Guid.TryParse(Principal?.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var id) ? id : null;
        public string UserName => Principal?.FindFirst(ClaimTypes.Name)?.Value;
    }
}

namespace Volo.Abp.Identity
{
    public class IdentityUser(Guid id, string userName) : IUser
    {
        public Guid Id { get; } = id;
        public string UserName { get; } = userName;
    }

    public interface IIdentityUserRepository
    {
        Task<IdentityUser> GetAsync(Guid id);
        Task<IdentityUser> InsertAsync(IdentityUser user);
    }

    public class InMemoryIdentityUserRepository : IIdentityUserRepository
    {
        private readonly Dictionary<Guid, IdentityUser> _users = [];

        /// <summary>
        /// An unknown id throws KeyNotFoundException, unlike ABP, which throws
        /// EntityNotFoundException.
        /// </summary>
        public Task<IdentityUser> GetAsync(Guid id) => Task.FromResult(_users[id]);

        public Task<IdentityUser> InsertAsync(IdentityUser user) => Task.FromResult(_users[user.Id] = user);
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    using Microsoft.AspNetCore.Authorization.Infrastructure;

    public static class AbpAuthorizationServiceExtensions
    {
        public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string name)
            => (await authorizationService.AuthorizeAsync(Thread.CurrentPrincipal as ClaimsPrincipal ?? new ClaimsPrincipal(), null,
                new ClaimsAuthorizationRequirement("Permission", [name]))).Succeeded;
    }
}
