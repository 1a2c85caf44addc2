/*
 * Supplies the Hydrology entry for a message-number toolbar: a count of alert records that are not
 * closed and whose client exists. When permitted, it first reads the client repository, then
 * filters alerts against those client ids.
 */
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.Hydrology.Alerts;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.Localization;
using Zalvotia.Ics.MessageNumber.Toolbars;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.Hydrology.MessageNumber;

public class HydrologyMessageNumberAppServiceContributor : IMessageNumberAppServiceContributor, ITransientDependency
{
    private readonly IAuthorizationService AuthorizationService;

    private readonly IStringLocalizer<HydrologyResource> L;

    private readonly IHydrologyAlertRecordRepository _repository;
    private readonly IHydrologyClientRepository _clientRepository;

    public HydrologyMessageNumberAppServiceContributor(
        IAuthorizationService authorizationService,
        IStringLocalizer<HydrologyResource> localizer,
        IHydrologyAlertRecordRepository repository,
        IHydrologyClientRepository clientRepository)
    {
        AuthorizationService = authorizationService;
        L = localizer;
        _repository = repository;
        _clientRepository = clientRepository;
    }

    public virtual async Task<MessageNumberInfo> GetInfoAsync()
    {
        // Without the alert record permission this returns null rather than a zero count, so no
        // Hydrology entry is produced at all.
        if (!await AuthorizationService.IsGrantedAsync("Hydrology.HydrologyAlertRecord"))
        {
            return null;
        }
        var clientEntities = await _clientRepository.GetListAsync();
        // Client ids are loaded into memory first, and Contains on the array filters out alerts
        // whose ClientId matches no client. With no clients the array is empty and Count is 0.
        var clientIds = clientEntities.Select(item => item.Id).ToArray();
        var queryable = await _repository.GetQueryableAsync();
        queryable = queryable.Where(x => clientIds.Contains(x.ClientId)).Where(x => !x.IsClosed);

        return new MessageNumberInfo
        {
            Key = "Hydrology",
            Name = L["Menu:Hydrology"],
            Count = queryable.Count()
        };
    }
}
