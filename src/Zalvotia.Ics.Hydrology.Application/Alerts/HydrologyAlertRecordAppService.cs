/*
 * Serves hydrology alert records read-only, filtered and enriched with data from their client.
 * Both list paths run through GetBaseFilteredQueryAsync: the paged one via
 * CreateFilteredQueryAsync and the unpaged report via GetReportListAsync. Every list or single
 * result is mapped to DTOs and then filled with the client's name and with water levels derived
 * from that client's calibration. UpdateCloseAsync writes a close state through the repository and
 * returns the record mapped the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.Hydrology.Alerts.Dtos;
using Zalvotia.Ics.Hydrology.Clients;
using Volo.Abp.Application.Services;
using Volo.Abp.Identity;


namespace Zalvotia.Ics.Hydrology.Alerts;

public class HydrologyAlertRecordAppService :
    ReadOnlyAppService<
        HydrologyAlertRecord, //The alert record entity
        HydrologyAlertRecordDto, //Used to show alert records
        Guid, //Primary key of the alert record entity
        HydrologyRecordPagedAndSortedResultRequestDto //Used for paging/sorting
    >, IHydrologyAlertRecordAppService
{
    private readonly IHydrologyAlertRecordRepository _repository;
    private readonly IHydrologyClientRepository _clientRepository;

    /// <summary>
    /// Reading one record and reading lists each require this permission. UpdateCloseAsync also
    /// checks GetPolicyName, so closing a record needs only this permission too.
    /// </summary>
    protected override string? GetPolicyName { get; set; } = "Hydrology.HydrologyAlertRecord";
    protected override string? GetListPolicyName { get; set; }  = "Hydrology.HydrologyAlertRecord";

    public HydrologyAlertRecordAppService(
        IHydrologyAlertRecordRepository repository, IHydrologyClientRepository clientRepository)
        : base(repository)
    {
        _repository = repository;
        _clientRepository = clientRepository;
    }

     /// <summary>
     /// 基础查询条件
     /// </summary>
    protected override async Task<IQueryable<HydrologyAlertRecord>> CreateFilteredQueryAsync(
        HydrologyRecordPagedAndSortedResultRequestDto input)
    {
        var query = await base.CreateFilteredQueryAsync(input);
        query = await GetBaseFilteredQueryAsync(query, input);
        
        return query;
    }

    protected override async Task<List<HydrologyAlertRecordDto>> MapToGetListOutputDtosAsync(
        List<HydrologyAlertRecord> entities)
    {
        // All clients are loaded once per call and matched in memory for each DTO. A DTO whose
        // client is not found keeps its name and levels unset.
        var clients = await _clientRepository.GetListAsync();

        var dtoList = await base.MapToGetListOutputDtosAsync(entities);
        foreach (var dto in dtoList)
        {
            var item = clients.FirstOrDefault(x => x.Id == dto.ClientId);
            if (item != null)
            {
                dto.ClientName = item.Name;
                // A level is the calibration minus the measured distance. For example, a
                // calibration of 12.0 and a distance of 3.5 give a level of 8.5.
                dto.MaxWaterLevel = item.WaterLevelCalibration - dto.MaxWaterDistance;
                dto.WaterLevelAlert1 = item.WaterLevelCalibration - dto.WaterDistanceAlert1;
            }
        }

        return dtoList;
    }

    protected override async Task<HydrologyAlertRecordDto> MapToGetOutputDtoAsync(
        HydrologyAlertRecord entity)
    {
        var dto = await base.MapToGetListOutputDtoAsync(entity);

        var client = await _clientRepository.GetAsync(dto.ClientId);
        if (client != null)
        {
            dto.ClientName = client.Name;
            dto.MaxWaterLevel = client.WaterLevelCalibration - dto.MaxWaterDistance;
            dto.WaterLevelAlert1 = client.WaterLevelCalibration - dto.WaterDistanceAlert1;
        }
        
        return dto;
    }

    public virtual async Task<HydrologyAlertRecordDto> UpdateCloseAsync(Guid id, bool isClosed, string closeContent)
    {
        await CheckPolicyAsync(GetPolicyName);
        // The close state is stored together with the current user's id and name and the local
        // server time.
        var result = 
            await _repository.UpdateCloseAsync(id, isClosed, CurrentUser.Id, CurrentUser.UserName, DateTime.Now, closeContent);

        return await MapToGetOutputDtoAsync(result);
    }

    public virtual async Task<List<HydrologyAlertRecordDto>> GetAllListAsync()
    {
        await CheckGetListPolicyAsync();
        // No base filter applies here, so records of any client are returned, without paging.
        var result =
            await _repository.GetListAsync();
        
        return await MapToGetListOutputDtosAsync(result);
    }
    
    /// <summary>
    /// 查询条件过滤器
    /// </summary>
    protected virtual async Task<IQueryable<HydrologyAlertRecord>> GetBaseFilteredQueryAsync(IQueryable<HydrologyAlertRecord> query,
        IHydrologyAlertRecordRequestDto input)
    {
        var clients = await _clientRepository.GetListAsync();
        var clientIds = clients.Select(item => item.Id).ToArray();
        
        // Only records whose ClientId is among the loaded clients pass. Each optional filter is
        // skipped when unset: BeginDate and EndDate when they equal DateTime.MinValue, and
        // ClientId when it is null or Guid.Empty. EndDate is made inclusive by comparing against
        // the midnight that starts the following day, so an EndDate of day D keeps every record
        // beginning during day D.
        query = query
            .Where(x => clientIds.Contains(x.ClientId))
            .WhereIf(input.IsClosed.HasValue, x => x.IsClosed == input.IsClosed)
            .WhereIf(input.BeginDate > DateTime.MinValue, x => x.BeginTime >= input.BeginDate)
            .WhereIf(input.EndDate > DateTime.MinValue, x => x.BeginTime < input.EndDate.AddDays(1))
            .WhereIf(input.ClientId.HasValue && input.ClientId != Guid.Empty, x => x.ClientId == input.ClientId);
        
        return query;
    }

    public virtual async Task<List<HydrologyAlertRecordDto>> GetReportListAsync(HydrologyAlertRecordRequestDto input)
    {
        await CheckGetListPolicyAsync();
        var query = await _repository.GetQueryableAsync();
        query = await GetBaseFilteredQueryAsync(query, input);
        // The filtered query runs without paging or sorting, so all matching records are returned.
        var result = query.ToList();

        return await MapToGetListOutputDtosAsync(result);
    }

}
