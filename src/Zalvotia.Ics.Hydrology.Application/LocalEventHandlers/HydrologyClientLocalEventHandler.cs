/*
 * Receives ABP local events raised when a HydrologyClient changes, and passes the changed entity
 * to the repository's SetCacheAsync twice, once under its device number and once under its Id.
 */
using Zalvotia.Ics.Hydrology.Clients;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.Hydrology.Application.LocalEventHandlers
{
    public class HydrologyClientLocalEventHandler : ILocalEventHandler<EntityChangedEventData<HydrologyClient>>, ITransientDependency
    {
        private readonly IHydrologyClientRepository _repository;

        public HydrologyClientLocalEventHandler(IHydrologyClientRepository repository)
        {
            _repository = repository;
        }

        public async Task HandleEventAsync(EntityChangedEventData<HydrologyClient> eventData)
        {
            var entity = eventData.Entity;

            // The two writes run one after the other. If this first call throws, the second call
            // does not run, so the Id entry is not updated.
            await _repository.SetCacheAsync(entity.DeviceNo, entity);
            await _repository.SetCacheAsync(entity.Id, entity);
        }
    }
}
