/*
 * The domain and application-contracts layers.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.RoofBolter;

public class RoofBolterDomainModule : AbpModule;

public class RoofBolterApplicationContractsModule : AbpModule;
