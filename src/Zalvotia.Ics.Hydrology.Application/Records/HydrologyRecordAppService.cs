/*
 * Serves hydrology records read-only, filtering them by client and date range and mapping them to
 * DTOs that carry the client name and a water level derived from the client's calibration.
 * GetBaseFilteredQueryAsync holds the shared filter, used by the paged list through
 * CreateFilteredQueryAsync and by both report methods. MapToGetListOutputDtosAsync does the
 * enrichment for every list output. GetDataReportListAsync groups records into ten-minute slots
 * and reports either raw distance or calibrated level, depending on a setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.Records.Dtos;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Settings;

namespace Zalvotia.Ics.Hydrology.Records
{
    public class HydrologyRecordAppService : ReadOnlyAppService<HydrologyRecord, HydrologyRecordDto, Guid, HydrologyRecordPagedAndSortedResultRequestDto>, IHydrologyRecordAppService
    {
        private readonly ISettingProvider _settingProvider;
        private readonly IHydrologyRecordRepository _repository;
        private readonly IHydrologyClientRepository _clientRepository;

        /// <summary>
        /// Single records and lists share one policy name, and the custom report methods check it
        /// themselves through CheckGetListPolicyAsync.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Hydrology.HydrologyRecord";
        protected override string GetListPolicyName { get; set; } = "Hydrology.HydrologyRecord";

        public HydrologyRecordAppService(
            ISettingProvider settingProvider,
            IHydrologyRecordRepository repository,
            IHydrologyClientRepository clientRepository)
            : base(repository)
        {
            _settingProvider = settingProvider;
            _repository = repository;
            _clientRepository = clientRepository;
        }

        protected override async Task<List<HydrologyRecordDto>> MapToGetListOutputDtosAsync(List<HydrologyRecord> entities)
        {
            // All clients are loaded once per call and matched in memory, so the number of client
            // queries does not grow with the page size.
            var clients = await _clientRepository.GetListAsync();
            var dtos = await base.MapToGetListOutputDtosAsync(entities);

            foreach (var dto in dtos)
            {
                // Only DTOs with a non-empty DeviceNo are enriched, and a DTO whose client is not
                // found stays as the base mapping produced it.
                if (!string.IsNullOrEmpty(dto.DeviceNo))
                {
                    var client = clients.FirstOrDefault(x => x.Id == dto.ClientId);
                    if (client == null) continue;
                    dto.ClientName = client.Name;
                    // Level is calibration minus measured distance, so a calibration of 12.5 and a
                    // distance of 3.2 give 9.3.
                    dto.WaterLevel = client.WaterLevelCalibration - dto.WaterDistance;
                }
            }

            return dtos;
        }

        protected override async Task<IQueryable<HydrologyRecord>> CreateFilteredQueryAsync(HydrologyRecordPagedAndSortedResultRequestDto input)
        {
            var query = await base.CreateFilteredQueryAsync(input);
            query = await GetBaseFilteredQueryAsync(query, input);

            return query;
        }

        protected virtual async Task<IQueryable<HydrologyRecord>> GetBaseFilteredQueryAsync(IQueryable<HydrologyRecord> query, IHydrologyRecordRequestDto input)
        {
            query = query
               .WhereIf(input.ClientId.HasValue, x => x.ClientId == input.ClientId)
               .WhereIf(input.BeginDate > DateTime.MinValue, x => x.RecordTime >= input.BeginDate)
               .WhereIf(input.EndDate > DateTime.MinValue, x => x.RecordTime < input.EndDate.AddDays(1));

            return query;
        }

        public virtual async Task<List<HydrologyRecordDto>> GetReportListAsync(HydrologyRecordRequestDto input)
        {
            await CheckGetListPolicyAsync();
            var query = await _repository.GetQueryableAsync();
            query = await GetBaseFilteredQueryAsync(query, input);

            // The whole filtered set is loaded synchronously, with no paging.
            var records = query.ToList();

            return await MapToGetListOutputDtosAsync(records);
        }

        public virtual async Task<List<HydrologyWaterReportDto>> GetDataReportListAsync(HydrologyRecordRequestDto input)
        {
            await CheckGetListPolicyAsync();
            // ClientId is required here, because .Value throws InvalidOperationException when it
            // is null.
            var client = await _clientRepository.GetAsync(input.ClientId.Value);

            Func<double, double> GetWaterFn;
            // 水位帶入校正值
            var viewMode = await _settingProvider.GetAsync<int>("Ics.Hydrology.ViewMode");
            // A setting value of 2 reports the raw distance, and any other value reports
            // calibrated level.
            if (viewMode == 2)
            {
                GetWaterFn = (waterDistance) =>
                {
                    return waterDistance;
                };
            }
            else
            {
                GetWaterFn = (waterDistance) =>
                {
                    return client.WaterLevelCalibration - waterDistance;
                };
            }

            // 資料時間差
            var diffTime = TimeSpan.FromMinutes(10);

            var query = await _repository.GetQueryableAsync();
            query = await GetBaseFilteredQueryAsync(query, input);

            var records = query.ToList();

            var items = new List<HydrologyWaterReportDto>();

            var slotTime = input.BeginDate;
            // With BeginDate and EndDate both at the same midnight, slots run from that midnight
            // through the next one inclusive, giving 145 ten-minute slots.
            while (slotTime <= input.EndDate.AddDays(1))
            {
                // Each slot takes a half-open interval from the in-memory list, so a record on a
                // boundary falls in the later slot.
                var recordItems = records.Where(x => x.RecordTime >= slotTime && x.RecordTime < slotTime.Add(diffTime));

                // Slots with no records still appear, with zero water and temperature, so the
                // series stays evenly spaced.
                if (!recordItems.Any())
                {
                    items.Add(new HydrologyWaterReportDto
                    {
                        Time = slotTime,
                        Water = 0,
                        Temp = 0
                    });
                }
                else
                {
                    // The largest distance is taken and then converted, so in calibrated mode the
                    // slot reports its lowest water level.
                    var maxDistance = recordItems.Max(x => x.WaterDistance);
                    var maxTemp = recordItems.Max(x => x.Temperature);

                    items.Add(new HydrologyWaterReportDto
                    {
                        Time = slotTime,
                        Water = GetWaterFn(maxDistance),
                        Temp = maxTemp
                    });
                }

                slotTime = slotTime.Add(diffTime);
            }

            return items;
        }

        public virtual async Task<List<HydrologyRecordDto>> GetAllListAsync()
        {
            await CheckGetListPolicyAsync();
            // Returns every record, unfiltered and unpaged.
            var entities = await _repository.GetListAsync();
            return await MapToGetListOutputDtosAsync(entities);
        }
    }
}
