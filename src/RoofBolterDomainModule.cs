/*
 * The domain and application-contracts layers; their classes are registered by convention.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.RoofBolter;

public class RoofBolterDomainModule : AbpModule;

public class RoofBolterApplicationContractsModule : AbpModule;
