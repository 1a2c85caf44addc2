// Stand-in for the Volo.Abp domain, repository and entity-event members that the module calls; not the ABP framework.
// Distributed entity events go to the registered IDistributedEventHandler<> in process: a stand-in for the message broker.
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus;
using Volo.Abp.EventBus.Distributed;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; protected set; }
    }

    public class EntityNotFoundException(Type entityType, object id)
        : Exception($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}");
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<TEntity> GetAsync(TKey id);
        Task<List<TEntity>> GetListAsync();
        Task<IQueryable<TEntity>> GetQueryableAsync();
        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> UpdateAsync(TEntity entity);
        Task DeleteAsync(TKey id);
    }
}

namespace Volo.Abp.EventBus
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }
}

namespace Volo.Abp.Domain.Entities.Events
{
    public class EntityChangedEventData<TEntity>(TEntity entity)
    {
        public TEntity Entity { get; } = entity;
    }
}

namespace Volo.Abp.Domain.Entities.Events.Distributed
{
    public class EntityCreatedEto<TEntityEto>(TEntityEto entity) { public TEntityEto Entity { get; } = entity; }
    public class EntityUpdatedEto<TEntityEto>(TEntityEto entity) { public TEntityEto Entity { get; } = entity; }
    public class EntityDeletedEto<TEntityEto>(TEntityEto entity) { public TEntityEto Entity { get; } = entity; }

    public class AbpDistributedEntityEventOptions
    {
        public TypeList AutoEventSelectors { get; } = [];
        public EtoMappingDictionary EtoMappings { get; } = [];
    }

    public class TypeList : List<Type>
    {
        public void Add<TEntity>() => Add(typeof(TEntity));
    }

    public class EtoMappingDictionary : Dictionary<Type, Type>
    {
        public void Add<TEntity, TEntityEto>() => this[typeof(TEntity)] = typeof(TEntityEto);
    }
}

namespace System.Linq
{
    public static class AbpQueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
            => condition ? query.Where(predicate) : query;
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext, IServiceProvider serviceProvider)
        : IRepository<TEntity, TKey>, ITransientDependency where TDbContext : DbContext where TEntity : Entity<TKey>
    {
        protected TDbContext DbContext { get; } = dbContext;

        public async Task<TEntity> GetAsync(TKey id)
            => await DbContext.Set<TEntity>().FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public Task<List<TEntity>> GetListAsync() => DbContext.Set<TEntity>().ToListAsync();

        public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbContext.Set<TEntity>());

        /// <summary>
        /// Each insert, update and delete saves at once. ABP repositories save only with autoSave
        /// or when the unit of work completes.
        /// </summary>
        public Task<TEntity> InsertAsync(TEntity entity) => SaveAsync(DbContext.Add(entity).Entity, typeof(EntityCreatedEto<>));

        public Task<TEntity> UpdateAsync(TEntity entity) => SaveAsync(DbContext.Update(entity).Entity, typeof(EntityUpdatedEto<>));

        /// <summary>
        /// A missing id throws EntityNotFoundException here through GetAsync; ABP's DeleteAsync by
        /// id returns without error when nothing is found.
        /// </summary>
        public async Task DeleteAsync(TKey id) => await SaveAsync(DbContext.Remove(await GetAsync(id)).Entity, typeof(EntityDeletedEto<>));

        private async Task<TEntity> SaveAsync(TEntity entity, Type etoEventType)
        {
            await DbContext.SaveChangesAsync();
            // Local handlers get only EntityChangedEventData; ABP also raises the created, updated
            // and deleted variants.
            foreach (var handler in serviceProvider.GetServices<ILocalEventHandler<EntityChangedEventData<TEntity>>>())
            {
                await handler.HandleEventAsync(new EntityChangedEventData<TEntity>(entity));
            }
            var options = serviceProvider.GetRequiredService<IOptions<AbpDistributedEntityEventOptions>>().Value;
            // A selected entity with no Eto mapping publishes nothing here; ABP falls back to a
            // generic EntityEto.
            if (options.AutoEventSelectors.Contains(typeof(TEntity)) && options.EtoMappings.TryGetValue(typeof(TEntity), out var etoType))
            {
                var eto = serviceProvider.GetRequiredService<IMapper>().Map(entity, typeof(TEntity), etoType);
                var eventType = etoEventType.MakeGenericType(etoType);
                var eventData = Activator.CreateInstance(eventType, eto);
                var handlerType = typeof(IDistributedEventHandler<>).MakeGenericType(eventType);
                foreach (var handler in serviceProvider.GetServices(handlerType))
                {
                    await (Task)handlerType.GetMethod("HandleEventAsync").Invoke(handler, [eventData]);
                }
            }
            return entity;
        }
    }
}
