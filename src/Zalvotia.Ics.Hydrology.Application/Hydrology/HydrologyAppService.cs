/*
 * Abstract base for hydrology application services, pointing localized text at HydrologyResource
 * and object mapping at this module's AutoMapper maps.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Hydrology.Localization;

namespace Zalvotia.Ics.Hydrology;

/* Inherit your application services from this class.
 */
public abstract class HydrologyAppService : ApplicationService
{
    protected HydrologyAppService()
    {
        LocalizationResource = typeof(HydrologyResource);
        ObjectMapperContext = typeof(HydrologyApplicationModule);
    }
}
