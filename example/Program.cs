/*
 * Runs the example from start to finish: boot, sign in as admin with all permissions, create one
 * client, print every listed client, then print the message-number contributor's name and count.
 * The device number is WL- plus the current HHmmss, so runs in different seconds get distinct
 * numbers.
 */
using Microsoft.Extensions.DependencyInjection;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.Clients.Dtos;
using Zalvotia.Ics.Hydrology.MessageNumber;

using var provider = HydrologyExampleModule.Boot();
HydrologyExampleModule.SignIn(provider, "admin", HydrologyExampleModule.Permissions);
using var scope = provider.CreateScope();

var clients = scope.ServiceProvider.GetRequiredService<IHydrologyClientAppService>();
await clients.CreateAsync(new CreateUpdateHydrologyClientDto { Name = "River gauge", DeviceNo = $"WL-{DateTime.Now:HHmmss}", WaterLevelCalibration = 12.5 });
foreach (var client in await clients.GetAllListAsync())
{
    Console.WriteLine($"{client.DeviceNo}  {client.Name}  calibration {client.WaterLevelCalibration}");
}

var info = await scope.ServiceProvider.GetRequiredService<HydrologyMessageNumberAppServiceContributor>().GetInfoAsync();
Console.WriteLine($"{info.Name}: {info.Count} open alert(s)");
