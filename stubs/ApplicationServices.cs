// Stand-in for the Volo.Abp application-service members that the module calls; not the ABP framework.
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Users;

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationException(string message) : Exception(message);
}

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; }
    }

    public class PagedAndSortedResultRequestDto
    {
        public string Sorting { get; set; }
        public int SkipCount { get; set; }
        /// <summary>
        /// Only the default of 10 matches ABP. There is no range check here, while ABP's validation
        /// rejects a MaxResultCount above MaxMaxResultCount (1000 by default).
        /// </summary>
        public int MaxResultCount { get; set; } = 10;
    }

    public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items)
    {
        public long TotalCount { get; } = totalCount;
        public IReadOnlyList<T> Items { get; } = items;
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService : ITransientDependency;

    public interface IReadOnlyAppService<TEntityDto, TKey, TGetListInput> : IApplicationService
    {
        Task<TEntityDto> GetAsync(TKey id);
        Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input);
    }

    public interface ICrudAppService<TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput> : IReadOnlyAppService<TEntityDto, TKey, TGetListInput>
    {
        Task<TEntityDto> CreateAsync(TCreateInput input);
        Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input);
        Task DeleteAsync(TKey id);
    }

    public abstract class ApplicationService : IApplicationService
    {
        public IServiceProvider LazyServiceProvider { get; set; }
        /// <summary>
        /// Never read in this stub; in ABP it selects the resource used by the L localizer.
        /// </summary>
        protected Type LocalizationResource { get; set; }
        /// <summary>
        /// Never read here, so ObjectMapper always resolves the plain IObjectMapper; in ABP,
        /// setting it selects the context-specific mapper.
        /// </summary>
        protected Type ObjectMapperContext { get; set; }
        protected ICurrentUser CurrentUser => LazyServiceProvider.GetRequiredService<ICurrentUser>();
        protected IObjectMapper ObjectMapper => LazyServiceProvider.GetRequiredService<IObjectMapper>();

        protected async Task CheckPolicyAsync(string policyName)
        {
            if (!string.IsNullOrEmpty(policyName) && !await LazyServiceProvider.GetRequiredService<IAuthorizationService>().IsGrantedAsync(policyName))
            {
                throw new AbpAuthorizationException($"Authorization failed: {policyName}");
            }
        }
    }

    public abstract class ReadOnlyAppService<TEntity, TEntityDto, TKey, TGetListInput>(IRepository<TEntity, TKey> repository)
        : ApplicationService, IReadOnlyAppService<TEntityDto, TKey, TGetListInput> where TEntity : Entity<TKey>
    {
        protected IRepository<TEntity, TKey> Repository { get; } = repository;
        protected virtual string GetPolicyName { get; set; }
        protected virtual string GetListPolicyName { get; set; }

        public virtual async Task<TEntityDto> GetAsync(TKey id)
        {
            await CheckPolicyAsync(GetPolicyName);
            return await MapToGetOutputDtoAsync(await Repository.GetAsync(id));
        }

        public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
        {
            await CheckGetListPolicyAsync();
            var query = await CreateFilteredQueryAsync(input);
            var totalCount = query.Count();
            if (input is PagedAndSortedResultRequestDto paged)
            {
                query = (string.IsNullOrWhiteSpace(paged.Sorting) ? query.OrderBy(e => e.Id) : query.OrderBy(paged.Sorting))
                    .Skip(paged.SkipCount).Take(paged.MaxResultCount);
            }
            return new PagedResultDto<TEntityDto>(totalCount, await MapToGetListOutputDtosAsync(query.ToList()));
        }

        protected virtual Task CheckGetListPolicyAsync() => CheckPolicyAsync(GetListPolicyName);

        protected virtual Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => Repository.GetQueryableAsync();

        protected virtual Task<TEntityDto> MapToGetOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TEntityDto>(entity));

        protected virtual Task<TEntityDto> MapToGetListOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TEntityDto>(entity));

        protected virtual async Task<List<TEntityDto>> MapToGetListOutputDtosAsync(List<TEntity> entities)
            => [.. await Task.WhenAll(entities.Select(MapToGetListOutputDtoAsync))];
    }

    public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
        : ReadOnlyAppService<TEntity, TEntityDto, TKey, TGetListInput>(repository),
            ICrudAppService<TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput> where TEntity : Entity<TKey>
    {
        protected virtual string CreatePolicyName { get; set; }
        protected virtual string UpdatePolicyName { get; set; }
        protected virtual string DeletePolicyName { get; set; }

        public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
        {
            await CheckPolicyAsync(CreatePolicyName);
            // Unlike ABP's CrudAppService, this stub does not give a new Guid to an entity whose
            // key is empty before inserting it.
            var entity = await Repository.InsertAsync(ObjectMapper.Map<TCreateInput, TEntity>(input));
            return await MapToGetOutputDtoAsync(entity);
        }

        public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            await CheckPolicyAsync(UpdatePolicyName);
            var entity = await Repository.GetAsync(id);
            ObjectMapper.Map(input, entity);
            return await MapToGetOutputDtoAsync(await Repository.UpdateAsync(entity));
        }

        public virtual async Task DeleteAsync(TKey id)
        {
            await CheckPolicyAsync(DeletePolicyName);
            await Repository.DeleteAsync(id);
        }
    }
}
