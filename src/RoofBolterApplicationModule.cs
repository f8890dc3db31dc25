/*
 * Registers the application layer's object mapper and adds the mapping profile to the AutoMapper
 * configuration. The profile needs the JSON serializer to convert waveform data.
 */
using Zalvotia.Abp.Upload;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.RoofBolter;

[DependsOn(
    typeof(RoofBolterDomainModule),
    typeof(RoofBolterApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule)
    )]
[DependsOn(typeof(UploadApplicationContractsModule))]
public class RoofBolterApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<RoofBolterApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // The profile is built here rather than found by assembly scanning because its
            // constructor needs IJsonSerializer. The configurator's service provider supplies that
            // serializer when the mapper configuration is built.
            options.Configurators.Add(context =>
            {
                var jsonSerializer = context.ServiceProvider.GetRequiredService<Volo.Abp.Json.IJsonSerializer>();
                context.MapperConfiguration.AddProfile(new RoofBolterApplicationAutoMapperProfile(jsonSerializer));
            });
        });
    }
}
