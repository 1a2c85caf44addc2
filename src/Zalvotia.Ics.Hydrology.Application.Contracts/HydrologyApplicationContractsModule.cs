/*
 * Module type for the contracts assembly. It overrides nothing, so it configures no services.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Hydrology;

public class HydrologyApplicationContractsModule : AbpModule;
