// Stand-in for ABP's Volo.Abp.AutoMapper and .Json (not served).
using System.Text.Json;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperModule : AbpModule;

    public class AbpAutoMapperOptions
    {
        public List<Action<AbpAutoMapperConfigurationContext>> Configurators { get; } = [];
    }

    public record AbpAutoMapperConfigurationContext(IMapperConfigurationExpression MapperConfiguration, IServiceProvider ServiceProvider);

    public static class AbpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        {
            // TContext is ignored: one singleton IMapper is built from all configurators, where
            // ABP registers an object mapper for that context.
            return services.AddSingleton(provider => new MapperConfiguration(expression =>
            {
                foreach (var configurator in provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value.Configurators)
                    configurator(new AbpAutoMapperConfigurationContext(expression, provider));
            }).CreateMapper());
        }
    }
}

namespace Volo.Abp.Json
{
    public interface IJsonSerializer
    {
        string Serialize(object obj);
        T Deserialize<T>(string jsonString);
    }

    public class SystemTextJsonSerializer : IJsonSerializer, ITransientDependency
    {
        public string Serialize(object obj) => JsonSerializer.Serialize(obj);
        public T Deserialize<T>(string jsonString) => JsonSerializer.Deserialize<T>(jsonString);
    }
}
