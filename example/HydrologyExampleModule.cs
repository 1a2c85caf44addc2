/*
 * Startup module for the example. DependsOn pulls in the application and EF Core modules. Boot
 * builds the provider and creates the database schema. SignIn adds an identity user and sets the
 * thread principal that carries its permission claims. Boot must run first, because SignIn
 * resolves the user repository from the provider Boot returns.
 */
using System.Security.Claims;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Identity;
using Volo.Abp.Modularity;
using Zalvotia.Ics.Hydrology;
using Zalvotia.Ics.Hydrology.EntityFrameworkCore;

[DependsOn(typeof(HydrologyApplicationModule), typeof(HydrologyEntityFrameworkCoreModule))]
public class HydrologyExampleModule : AbpModule
{
    /// <summary>
    /// All the permission names; Program grants every one of them to the signed-in user.
    /// </summary>
    public static readonly string[] Permissions =
    [
        "Hydrology.HydrologyClient", "Hydrology.HydrologyClient.Create", "Hydrology.HydrologyClient.Update", "Hydrology.HydrologyClient.Delete",
        "Hydrology.HydrologyAlertSetting", "Hydrology.HydrologyAlertSetting.Create", "Hydrology.HydrologyAlertSetting.Update",
        "Hydrology.HydrologyAlertSetting.Delete", "Hydrology.HydrologyAlertRecord", "Hydrology.HydrologyRecord"
    ];

    public static ServiceProvider Boot(Action<IServiceCollection> configureServices = null)
    {
        var services = new ServiceCollection().AddApplication<HydrologyExampleModule>();
        // Runs after every module has registered, so the callback's registrations come last and
        // win when a single service is resolved.
        configureServices?.Invoke(services);
        var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        // EnsureCreated builds tables from the model only when the database does not exist yet.
        // The scoped DbContext is taken from a scope that is disposed before Boot returns.
        scope.ServiceProvider.GetRequiredService<HydrologyDbContext>().Database.EnsureCreated();
        return provider;
    }

    public static IdentityUser SignIn(IServiceProvider provider, string userName, params string[] permissions)
    {
        var user = new IdentityUser(Guid.NewGuid(), userName);
        provider.GetRequiredService<IIdentityUserRepository>().InsertAsync(user);
        // Each granted name becomes a claim of type Permission, next to the claims for the user's
        // id and name.
        Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(
            [new(ClaimTypes.NameIdentifier, user.Id.ToString()), new(ClaimTypes.Name, userName), .. permissions.Select(p => new Claim("Permission", p))]));
        return user;
    }
}
