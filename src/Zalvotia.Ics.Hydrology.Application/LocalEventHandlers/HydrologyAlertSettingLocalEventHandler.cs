/*
 * Receives ABP local events raised when a HydrologyAlertSetting entity changes, and hands the
 * changed entity to the repository's SetCacheAsync under its Id. ABP registers the handler as
 * transient, so its repository comes from dependency injection.
 */
using Zalvotia.Ics.Hydrology.Alerts;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.Hydrology.Application.LocalEventHandlers
{
    public class HydrologyAlertSettingLocalEventHandler : ILocalEventHandler<EntityChangedEventData<HydrologyAlertSetting>>, ITransientDependency
    {
        private readonly IHydrologyAlertSettingRepository _repository;

        public HydrologyAlertSettingLocalEventHandler(IHydrologyAlertSettingRepository repository)
        {
            _repository = repository;
        }

        public async Task HandleEventAsync(EntityChangedEventData<HydrologyAlertSetting> eventData)
        {
            var entity = eventData.Entity;

            // Only the Id is used as the key here, while the client handler stores each entity
            // under two keys.
            await _repository.SetCacheAsync(entity.Id, entity);
        }
    }
}
