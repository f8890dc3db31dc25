// Starts the back end: the ABP application, saved files, errors as status codes, routes.
using Volo.Abp;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Modularity;
using Zalvotia.Ics.RoofBolter;
using Zalvotia.Ics.RoofBolter.EntityFrameworkCore;
using Zalvotia.Ics.RoofBolter.Infos;
using Zalvotia.Ics.RoofBolter.Records;

// It has to run before CreateBuilder: the web root file provider is chosen when the builder is
// made, and a folder that does not exist at that moment gives a provider that serves nothing, even
// after files are written there.
Directory.CreateDirectory("wwwroot"); // else no static files are served
var builder = WebApplication.CreateBuilder(args);
// Registers the module tree rooted at RoofBolterHostModule, so its two dependencies and theirs
// configure services first; InitializeAsync must follow Build, because module initialization, such
// as creating the SQLite schema, needs the built provider.
var abpApplication = await builder.Services.AddApplicationAsync<RoofBolterHostModule>();
var app = builder.Build();
await abpApplication.InitializeAsync(app.Services);

// Registered before UseStaticFiles and the endpoints so it wraps them; only the three listed
// exception types become a JSON error body, and any other exception passes on unchanged.
app.Use(async (context, next) =>
{
    try { await next(); }
    catch (Exception e) when (e is EntityNotFoundException or UserFriendlyException or AbpAuthorizationException)
    {
        // Only a missing entity gives 404; a UserFriendlyException, such as a photo for an unknown
        // serial number, gives 403 just like a refused permission.
        context.Response.StatusCode = e is EntityNotFoundException ? 404 : 403;
        await context.Response.WriteAsJsonAsync(new { error = new { message = e.Message } });
    }
});
app.UseStaticFiles();

// The identity lambda fixes TService from its parameter, and its return type, the CRUD interface,
// lets the compiler infer the DTO and input types.
MapCrud("roof-bolter-client", (IRoofBolterClientAppService service) => service);
MapCrud("roof-bolter-test-data", (IRoofBolterTestDataAppService service) => service);
MapCrud("roof-bolter-photo", (IRoofBolterPhotoAppService service) => service);
// Lists every photo of one record in one call, with no paging input.
app.MapGet("/api/app/roof-bolter-photo/all-list/{recordId}", (Guid recordId, IRoofBolterPhotoAppService service) => service.GetAllListAsync(recordId));
app.Run();

// crud gives the service as its CRUD interface, from which the DTO types are inferred.
void MapCrud<TService, TDto, TGetListInput, TCreateUpdateInput>(string name, Func<TService, ICrudAppService<TDto, Guid, TGetListInput, TCreateUpdateInput>> crud)
    where TGetListInput : new()
{
    var routes = app.MapGroup("/api/app/" + name);
    routes.MapGet("/{id}", (Guid id, TService service) => crud(service).GetAsync(id));
    routes.MapGet("/", (HttpRequest request, TService service) =>
    {
        var input = new TGetListInput();
        // Binding goes through a configuration built from the query, so ?Name=Bolt&SkipCount=10
        // sets Name and SkipCount, keys match without regard to case, unknown keys are ignored,
        // and a value that cannot be converted, such as SkipCount=x, throws
        // InvalidOperationException, which the middleware does not catch.
        new ConfigurationBuilder().AddInMemoryCollection(request.Query.ToDictionary(q => q.Key, q => (string)q.Value)).Build().Bind(input);
        return crud(service).GetListAsync(input);
    });
    // The body is read as JSON into the create-update DTO; PUT takes the same DTO with the id from
    // the route.
    routes.MapPost("/", (TCreateUpdateInput input, TService service) => crud(service).CreateAsync(input));
    routes.MapPut("/{id}", (Guid id, TCreateUpdateInput input, TService service) => crud(service).UpdateAsync(id, input));
    routes.MapDelete("/{id}", (Guid id, TService service) => crud(service).DeleteAsync(id));
}

/// <summary>
/// The host module configures nothing itself; ABP loads the application and EF Core modules, and
/// their own dependencies, before it.
/// </summary>
[DependsOn(typeof(RoofBolterApplicationModule), typeof(RoofBolterEntityFrameworkCoreModule))]
public class RoofBolterHostModule : AbpModule;
