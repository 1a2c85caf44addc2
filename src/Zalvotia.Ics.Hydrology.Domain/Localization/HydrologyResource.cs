/*
 * Empty class with no members; only the type itself can be referred to.
 */
namespace Zalvotia.Ics.Hydrology.Localization;

public class HydrologyResource;
