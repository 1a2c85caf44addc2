/*
 * Exposes create, read, update, delete and paged listing of hydrology alert settings through the
 * framework's CRUD base, which maps entities to DTOs and checks a permission policy per operation.
 * Create and update share one input DTO, and an extra method returns every setting unpaged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Hydrology.Alerts.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts
{
    public class HydrologyAlertSettingAppService :
        CrudAppService<
            HydrologyAlertSetting,
            HydrologyAlertSettingDto,
            Guid,
            PagedAndSortedResultRequestDto,
            CreateUpdateHydrologyAlertSettingDto,
            CreateUpdateHydrologyAlertSettingDto>,
        IHydrologyAlertSettingAppService
    {
        private readonly IHydrologyAlertSettingRepository _repository;

        /// <summary>
        /// Reads and listings share one policy, while create, update and delete each require their
        /// own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Hydrology.HydrologyAlertSetting";
        protected override string GetListPolicyName { get; set; } = "Hydrology.HydrologyAlertSetting";
        protected override string CreatePolicyName { get; set; } = "Hydrology.HydrologyAlertSetting.Create";
        protected override string UpdatePolicyName { get; set; } = "Hydrology.HydrologyAlertSetting.Update";
        protected override string DeletePolicyName { get; set; } = "Hydrology.HydrologyAlertSetting.Delete";

        public HydrologyAlertSettingAppService(IHydrologyAlertSettingRepository repository)
            : base(repository)
        {
            _repository = repository;
        }

        public virtual async Task<List<HydrologyAlertSettingDto>> GetAllListAsync()
        {
            // Checked before querying, so a caller without list permission triggers no read.
            await CheckGetListPolicyAsync();

            // No paging, sorting or filter, so the result grows with the table.
            var settings = await _repository.GetListAsync();
            // Uses the base list mapping, so items match those of the paged listing.
            return await MapToGetListOutputDtosAsync(settings);
        }
    }
}
