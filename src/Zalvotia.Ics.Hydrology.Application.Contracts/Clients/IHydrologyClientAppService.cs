/*
 * Full CRUD service for clients. Program creates a client through it, then prints the unpaged
 * GetAllListAsync result.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Hydrology.Clients.Dtos;

namespace Zalvotia.Ics.Hydrology.Clients;

public interface IHydrologyClientAppService
    : ICrudAppService<HydrologyClientDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateHydrologyClientDto, CreateUpdateHydrologyClientDto>
{
    Task<List<HydrologyClientDto>> GetAllListAsync();
}
