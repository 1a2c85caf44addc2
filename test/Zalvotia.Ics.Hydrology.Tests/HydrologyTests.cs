/*
 * Integration tests that boot the hydrology example module against a temporary database file and
 * drive its app services, repositories, cache manager, toolbar contributor and event bus. Each
 * test instance boots its own provider, signs in a user holding the full permission set and opens
 * a service scope; the helpers insert devices, alert settings, alerts and records through that
 * scope. Tests that must observe persisted or refreshed state replace the scope midway. The class
 * also registers itself as the handler for created-record ETOs, so published events collect in a
 * list the last test inspects.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.ObjectMapping;
using Xunit;
using Zalvotia.Ics.Hydrology;
using Zalvotia.Ics.Hydrology.Alerts;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.MessageNumber;
using Zalvotia.Ics.Hydrology.Records;
using Zalvotia.Ics.Hydrology.Records.Etos;

public class HydrologyTests : IDistributedEventHandler<EntityCreatedEto<HydrologyRecordEto>>, IDisposable
{
    /// <summary>
    /// Fixed base day so every time filter and ten-minute slot in the assertions has known values.
    /// </summary>
    private static readonly DateTime Day = new(2026, 3, 1);
    /// <summary>
    /// A new temporary file per test instance, so tests never share data.
    /// </summary>
    private readonly string _database = Path.GetTempFileName();
    /// <summary>
    /// Filled by the event handler below with every created-record ETO the bus delivers.
    /// </summary>
    private readonly List<HydrologyRecordEto> _published = [];
    private readonly ServiceProvider _provider;
    private readonly Guid _userId;
    /// <summary>
    /// Not readonly: tests reassign it to get fresh scoped services, and Get resolves from
    /// whichever scope is current.
    /// </summary>
    private IServiceScope _scope;

    public HydrologyTests()
    {
        // Set before booting so configuration reads it as the Default connection string, because
        // the double underscore maps to the ConnectionStrings:Default key.
        Environment.SetEnvironmentVariable("ConnectionStrings__Default", $"Data Source={_database}");
        // Registers this test instance as the distributed handler for created-record ETOs.
        _provider = HydrologyExampleModule.Boot(s => s.AddSingleton<IDistributedEventHandler<EntityCreatedEto<HydrologyRecordEto>>>(this));
        // The user id is kept so the close test can compare it with the stored closer.
        _userId = HydrologyExampleModule.SignIn(_provider, "keeper", HydrologyExampleModule.Permissions).Id;
        _scope = _provider.CreateScope();
    }

    Task IDistributedEventHandler<EntityCreatedEto<HydrologyRecordEto>>.HandleEventAsync(EntityCreatedEto<HydrologyRecordEto> eventData)
        => Task.Run(() => _published.Add(eventData.Entity));

    public void Dispose()
    {
        // The provider is disposed before the database file is deleted.
        _provider.Dispose();
        File.Delete(_database);
    }

    private T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Calibration 10 is the base for every level the tests expect: a distance of 4 gives level 6.
    /// </summary>
    private async Task<Guid> AddClientAsync(string deviceNo) => (await Get<IHydrologyClientAppService>()
        .CreateAsync(new() { Name = "Gauge " + deviceNo, DeviceNo = deviceNo, WaterLevelCalibration = 10 })).Id;

    private async Task<Guid> AddSettingAsync() => (await Get<IHydrologyAlertSettingAppService>().CreateAsync(new() { WaterDistanceAlert1 = 3 })).Id;

    /// <summary>
    /// Inserted through the repository, bypassing app-service checks. MaxWaterDistance 2 and alert
    /// distance 3 map to levels 8 and 7 under calibration 10.
    /// </summary>
    private Task<HydrologyAlertRecord> AddAlertAsync(Guid clientId, DateTime beginTime, bool isClosed = false) => Get<IHydrologyAlertRecordRepository>()
        .InsertAsync(new() { ClientId = clientId, BeginTime = beginTime, MaxWaterDistance = 2, WaterDistanceAlert1 = 3, IsClosed = isClosed });

    /// <summary>
    /// Temperature is five times the distance, so report temperatures can be traced back to their
    /// source record.
    /// </summary>
    private Task<HydrologyRecord> AddRecordAsync(Guid clientId, DateTime time, double distance, string deviceNo = "A") => Get<IHydrologyRecordRepository>()
        .InsertAsync(new() { ClientId = clientId, DeviceNo = deviceNo, RecordTime = time, WaterDistance = distance, Temperature = distance * 5 });

    /// <summary>
    /// Client A gets open alerts at 08:00 on Day and at 00:00 two days later, plus a closed one at
    /// 23:00 the next day. Client B gets one open alert, and one more points at a client that was
    /// never created.
    /// </summary>
    private async Task<(Guid, HydrologyAlertRecord)> AddAlertsAsync()
    {
        var clientId = await AddClientAsync("A");
        var alert = await AddAlertAsync(clientId, Day.AddHours(8));
        await AddAlertAsync(clientId, Day.AddDays(1).AddHours(23), isClosed: true);
        await AddAlertAsync(clientId, Day.AddDays(2));
        await AddAlertAsync(await AddClientAsync("B"), Day);
        await AddAlertAsync(Guid.NewGuid(), Day);
        return (clientId, alert);
    }

    /// <summary>
    /// Client A gets distances 4 at 10:00 and 3 at 10:05, then 5 at 11:00 with no device number.
    /// Client B gets one record four days later.
    /// </summary>
    private async Task<Guid> AddRecordsAsync()
    {
        var clientId = await AddClientAsync("A");
        await AddRecordAsync(clientId, Day.AddHours(10), 4);
        await AddRecordAsync(clientId, Day.AddHours(10).AddMinutes(5), 3);
        await AddRecordAsync(clientId, Day.AddHours(11), 5, deviceNo: null);
        await AddRecordAsync(await AddClientAsync("B"), Day.AddDays(4), 1);
        return clientId;
    }

    [Fact]
    public void The_mapping_profile_is_valid_at_start() => Assert.NotNull(_provider.GetRequiredService<IObjectMapper>());

    [Fact]
    public async Task Devices_are_created_listed_updated_and_deleted()
    {
        var service = Get<IHydrologyClientAppService>();
        var id = await AddClientAsync("A");
        await AddClientAsync("B");
        // Descending DeviceNo with one item per page returns B first while the total still counts
        // both devices.
        var page = await service.GetListAsync(new() { Sorting = "DeviceNo desc", MaxResultCount = 1 });
        Assert.Equal((2, "B"), (page.TotalCount, page.Items.Single().DeviceNo));
        await service.UpdateAsync(id, new() { Name = "Renamed" });
        Assert.Equal("Renamed", (await service.GetAsync(id)).Name);
        await service.DeleteAsync(id);
        Assert.Single(await service.GetAllListAsync());
        await Assert.ThrowsAsync<EntityNotFoundException>(() => service.GetAsync(id));
    }

    [Fact]
    public async Task Alert_settings_are_created_listed_updated_and_deleted()
    {
        var service = Get<IHydrologyAlertSettingAppService>();
        var id = await AddSettingAsync();
        await service.UpdateAsync(id, new() { WaterDistanceAlert1 = 4 });
        Assert.Equal((4, 1), ((await service.GetAsync(id)).WaterDistanceAlert1, (await service.GetListAsync(new())).TotalCount));
        await service.DeleteAsync(id);
        Assert.Empty(await service.GetAllListAsync());
    }

    [Fact]
    public async Task A_user_without_the_permission_is_refused()
    {
        // The guest holds only the device update permission, so every listed create, read, close
        // and report call must be refused.
        HydrologyExampleModule.SignIn(_provider, "guest", "Hydrology.HydrologyClient.Update");
        var (alerts, records) = (Get<IHydrologyAlertRecordAppService>(), Get<IHydrologyRecordAppService>());
        Func<Task>[] calls = [() => AddClientAsync("A"), () => Get<IHydrologyAlertSettingAppService>().GetAllListAsync(), () => Get<IHydrologyClientAppService>().GetAllListAsync(),
            () => alerts.UpdateCloseAsync(Guid.NewGuid(), true, ""), () => alerts.GetAllListAsync(), () => alerts.GetReportListAsync(new()),
            () => records.GetAllListAsync(), () => records.GetReportListAsync(new()), () => records.GetDataReportListAsync(new())];
        foreach (var call in calls)
            await Assert.ThrowsAsync<AbpAuthorizationException>(call);
        // The toolbar contributor returns null for this user rather than throwing.
        Assert.Null(await Get<HydrologyMessageNumberAppServiceContributor>().GetInfoAsync());
    }

    [Fact]
    public async Task Alert_records_of_known_devices_are_filtered_filled_and_reported()
    {
        var (clientId, alert) = await AddAlertsAsync();
        var service = Get<IHydrologyAlertRecordAppService>();
        // The window from Day to the next day counts A at 08:00, A at 23:00 the next day and B.
        // The unknown client's alert and A's alert two days later are left out, so the end date
        // covers its whole day.
        Assert.Equal(3, (await service.GetListAsync(new() { BeginDate = Day, EndDate = Day.AddDays(1) })).TotalCount);
        var open = (await service.GetListAsync(new() { ClientId = clientId, IsClosed = false })).Items;
        var dto = open.Single(x => x.Id == alert.Id);
        // The open alerts of A are the 08:00 one and the one two days later. Levels are the
        // calibration minus the distance: 10 − 2 = 8 and 10 − 3 = 7.
        Assert.Equal((2, "Gauge A", 8d, 7d), (open.Count, dto.ClientName, dto.MaxWaterLevel, dto.WaterLevelAlert1));
        Assert.Equivalent(dto, await service.GetAsync(alert.Id));
        Assert.Single(await service.GetReportListAsync(new() { IsClosed = true }));
        // Unfiltered listing returns all five, including the alert whose client does not exist.
        Assert.Equal(5, (await service.GetAllListAsync()).Count);
    }

    [Fact]
    public async Task Closing_an_alert_stores_who_when_and_why()
    {
        var (_, alert) = await AddAlertsAsync();
        await Get<IHydrologyAlertRecordAppService>().UpdateCloseAsync(alert.Id, true, "checked");
        // A fresh scope means the assertions read the stored row through new scoped services.
        _scope = _provider.CreateScope();
        var stored = await Get<IHydrologyAlertRecordRepository>().GetAsync(alert.Id);
        Assert.Equal((true, _userId, "keeper", "checked"), (stored.IsClosed, stored.CloseUserId, stored.CloseUserName, stored.CloseContent));
        Assert.True(stored.CloseTime > DateTime.Now.AddMinutes(-1));
    }

    [Fact]
    public async Task Records_are_filtered_reported_and_given_a_level_when_they_have_a_device_number()
    {
        var service = Get<IHydrologyRecordAppService>();
        var items = (await service.GetListAsync(new() { ClientId = await AddRecordsAsync(), BeginDate = Day, EndDate = Day })).Items;
        // Levels are 10 − 4 = 6 and 10 − 3 = 7. The 11:00 record without a device number gets no
        // client name and level 0.
        Assert.Equal([("Gauge A", 6d), ("Gauge A", 7d), (null, 0d)], items.OrderBy(x => x.RecordTime).Select(x => (x.ClientName, x.WaterLevel)));
        Assert.Equal(4, (await service.GetAsync(items.Single(x => x.WaterLevel == 6).Id)).WaterDistance);
        Assert.Equal(3, (await service.GetReportListAsync(new() { ClientId = items[0].ClientId })).Count);
        await AddRecordAsync(Guid.NewGuid(), Day, 1);
        // The all-records listing also includes the record of a client that does not exist.
        Assert.Equal(5, (await service.GetAllListAsync()).Count);
    }

    [Fact]
    public async Task Water_report_takes_the_maximum_of_each_ten_minutes_as_level_or_raw_distance()
    {
        var input = new HydrologyRecordRequestDto { ClientId = await AddRecordsAsync(), BeginDate = Day, EndDate = Day };
        var report = await Get<IHydrologyRecordAppService>().GetDataReportListAsync(input);
        // The report has one entry per ten minutes, and empty slots carry 0. The 10:00 slot takes
        // the record with the larger distance 4, so level 6 and temperature 20. The 11:00 record
        // has no device number, so its raw distance 5 is reported with temperature 25.
        Assert.Equal([(Day.AddHours(10), 6d, 20d), (Day.AddHours(11), 5d, 25d)], report.Where(x => x.Water > 0).Select(x => (x.Time, x.Water, x.Temp)));
        _provider.GetRequiredService<IConfiguration>()["Settings:Ics.Hydrology.ViewMode"] = "2";
        // View mode 2 reports raw distance instead. Slot 60 is 10:00 (600 minutes / 10), where the
        // maximum distance is 4.
        Assert.Equal(4, (await Get<IHydrologyRecordAppService>().GetDataReportListAsync(input))[60].Water);
    }

    [Fact]
    public async Task Cache_manager_reads_through_sets_and_removes()
    {
        var cache = Get<CacheManagerService>();
        var id = await AddClientAsync("A");
        Assert.Equal((id, "A"), ((await cache.GetClientAsync("A")).Id, (await cache.GetClientAsync(id)).DeviceNo));
        Assert.Equal(3, (await cache.GetAlertSettingAsync(await AddSettingAsync())).WaterDistanceAlert1);
        Assert.Equal("keeper", (await cache.GetUserAsync(_userId)).UserName);
        // An end time 9 minutes ago is still served as current. One 11 minutes ago is not.
        await cache.SetCurrentAlertRecord("A", new() { EndTime = DateTime.Now.AddMinutes(-9) });
        Assert.NotNull(await cache.GetCurrentAlertRecordAsync("A"));
        await cache.SetCurrentAlertRecord("A", new() { EndTime = DateTime.Now.AddMinutes(-11) });
        Assert.Null(await cache.GetCurrentAlertRecordAsync("A"));
        await Get<IHydrologyClientAppService>().DeleteAsync(id);
        // After the delete, explicit removal makes the device-number lookup miss.
        await cache.RemoveClientAsync("A");
        Assert.Null(await cache.GetClientAsync("A"));
    }

    [Fact]
    public async Task Saved_devices_and_alert_settings_refresh_the_cache()
    {
        var cache = Get<CacheManagerService>();
        var (id, settingId) = (await AddClientAsync("A"), await AddSettingAsync());
        // These reads put both client keys and the setting in the cache before the updates.
        await cache.GetClientAsync("A");
        await cache.GetClientAsync(id);
        await cache.GetAlertSettingAsync(settingId);
        _scope = _provider.CreateScope();
        await Get<IHydrologyClientAppService>().UpdateAsync(id, new() { Name = "Renamed", DeviceNo = "A" });
        await Get<IHydrologyAlertSettingAppService>().UpdateAsync(settingId, new() { WaterDistanceAlert1 = 4 });
        // No explicit removal happens here: the updates alone must refresh entries keyed by device
        // number and by id.
        Assert.Equal(("Renamed", "Renamed"), ((await cache.GetClientAsync("A")).Name, (await cache.GetClientAsync(id)).Name));
        Assert.Equal(4, (await cache.GetAlertSettingAsync(settingId)).WaterDistanceAlert1);
    }

    [Fact]
    public async Task Toolbar_counts_open_alerts_of_known_devices()
    {
        await AddAlertsAsync();
        var info = await Get<HydrologyMessageNumberAppServiceContributor>().GetInfoAsync();
        // Open alerts of known devices are A's two and B's one. The closed alert and the unknown
        // client's alert are not counted.
        Assert.Equal(("Hydrology", 3), (info.Name, info.Count));
    }

    [Fact]
    public async Task Saved_records_are_published_as_etos()
    {
        // A random client id is enough: the ETO carries the record's own fields, with device
        // number A from the helper default.
        var record = await AddRecordAsync(Guid.NewGuid(), Day, 4);
        var eto = Assert.Single(_published);
        Assert.Equal((record.Id, "A", 4d, Day), (eto.Id, eto.DeviceNo, eto.WaterDistance, eto.RecordTime));
    }
}
