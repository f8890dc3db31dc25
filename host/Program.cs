/*
 * Starts the back end: the ABP application of the host module, the saved files, errors as status
 * codes, and a route for each service operation.
 */
using Volo.Abp;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Modularity;
using Zalvotia.Ics.RoofBolter;
using Zalvotia.Ics.RoofBolter.EntityFrameworkCore;
using Zalvotia.Ics.RoofBolter.Infos;
using Zalvotia.Ics.RoofBolter.Infos.Dtos;
using Zalvotia.Ics.RoofBolter.Records;
using Zalvotia.Ics.RoofBolter.Records.Dtos;

Directory.CreateDirectory("wwwroot"); // static files come only from a web root that exists at start
var builder = WebApplication.CreateBuilder(args);
var abpApplication = await builder.Services.AddApplicationAsync<RoofBolterHostModule>();
var app = builder.Build();
await abpApplication.InitializeAsync(app.Services);

app.Use(async (context, next) =>
{
    try
    {
        await next();
    }
    catch (Exception e) when (e is EntityNotFoundException or UserFriendlyException or AbpAuthorizationException)
    {
        context.Response.StatusCode = e is EntityNotFoundException ? 404 : 403;
        await context.Response.WriteAsJsonAsync(new { error = new { message = e.Message } });
    }
});
app.UseStaticFiles();

MapCrud<IRoofBolterClientAppService, RoofBolterClientDto, RoofBolterClientGetListInput, CreateUpdateRoofBolterClientDto>("roof-bolter-client");
MapCrud<IRoofBolterTestDataAppService, RoofBolterTestDataDto, RoofBolterTestDataGetListInput, CreateUpdateRoofBolterTestDataDto>("roof-bolter-test-data");
MapCrud<IRoofBolterPhotoAppService, RoofBolterPhotoDto, RoofBolterPhotoGetListInput, CreateUpdateRoofBolterPhotoDto>("roof-bolter-photo");
app.MapGet("/api/app/roof-bolter-photo/all-list/{recordId}", (Guid recordId, IRoofBolterPhotoAppService service) => service.GetAllListAsync(recordId));
app.Run();

void MapCrud<TService, TDto, TGetListInput, TCreateUpdateInput>(string name)
    where TService : ICrudAppService<TDto, Guid, TGetListInput, TCreateUpdateInput>
    where TGetListInput : new()
{
    var routes = app.MapGroup("/api/app/" + name);
    routes.MapGet("/{id}", (Guid id, TService service) => service.GetAsync(id));
    // Every field of the list input is optional: it is bound from the query string as configuration.
    routes.MapGet("/", (HttpRequest request, TService service) =>
    {
        var input = new TGetListInput();
        new ConfigurationBuilder().AddInMemoryCollection(request.Query.ToDictionary(q => q.Key, q => (string)q.Value)).Build().Bind(input);
        return service.GetListAsync(input);
    });
    routes.MapPost("/", (TCreateUpdateInput input, TService service) => service.CreateAsync(input));
    routes.MapPut("/{id}", (Guid id, TCreateUpdateInput input, TService service) => service.UpdateAsync(id, input));
    routes.MapDelete("/{id}", (Guid id, TService service) => service.DeleteAsync(id));
}

[DependsOn(typeof(RoofBolterApplicationModule), typeof(RoofBolterEntityFrameworkCoreModule))]
public class RoofBolterHostModule : AbpModule;
