/*
 * Serves create, read, update, delete and list operations for hydrology clients through ABP's
 * CrudAppService. Before each operation reaches the repository, the base class checks that
 * operation's permission policy, and results are mapped to HydrologyClientDto.
 */
using Zalvotia.Ics.Hydrology.Clients.Dtos;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Caching;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.AspNetCore.Authorization;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology;

namespace Zalvotia.Ics.Hydrology.Clients
{
    public class HydrologyClientAppService : CrudAppService<HydrologyClient, HydrologyClientDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateHydrologyClientDto, CreateUpdateHydrologyClientDto>, IHydrologyClientAppService
    {
        /// <summary>
        /// Reading one client and reading the list share one policy, so granting view rights grants
        /// both. Create, update and delete each need their own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Hydrology.HydrologyClient";
        protected override string GetListPolicyName { get; set; } = "Hydrology.HydrologyClient";
        protected override string CreatePolicyName { get; set; } = "Hydrology.HydrologyClient.Create";
        protected override string UpdatePolicyName { get; set; } = "Hydrology.HydrologyClient.Update";
        protected override string DeletePolicyName { get; set; } = "Hydrology.HydrologyClient.Delete";

        private readonly IHydrologyClientRepository _repository;

        public HydrologyClientAppService(IHydrologyClientRepository repository, CacheManagerService cacheManagerService)
            : base(repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Returns every client with no paging or sorting, unlike the inherited list method. The
        /// list policy is checked first, so a caller without it fails before any query runs.
        /// </summary>
        public virtual async Task<List<HydrologyClientDto>> GetAllListAsync()
        {
            await CheckGetListPolicyAsync();
            var list = await _repository.GetListAsync();
            return await MapToGetListOutputDtosAsync(list);
        }
    }
}
