/*
 * Names the module's localization resource.
 */
namespace Zalvotia.Ics.RoofBolter.Localization;

public class RoofBolterResource;
