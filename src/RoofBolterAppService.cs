/*
 * Base class for the module's application services. It points localization at RoofBolterResource
 * and ObjectMapper at the RoofBolterApplicationModule mappings.
 */
using Zalvotia.Ics.RoofBolter.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.RoofBolter;

/* Inherit your application services from this class.
 */
public abstract class RoofBolterAppService : ApplicationService
{
    protected RoofBolterAppService()
    {
        LocalizationResource = typeof(RoofBolterResource);
        ObjectMapperContext = typeof(RoofBolterApplicationModule);
    }
}
