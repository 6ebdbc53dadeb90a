// Part of the stand-in for the API server: wires JWT auth, the in-memory store, mail and the endpoints.
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Stubs.Server;

var builder = WebApplication.CreateBuilder(args);
// Serve the referenced client's files from the build output in every environment, not only Development.
builder.WebHost.UseStaticWebAssets();
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["Jwt:Key"]!));
builder.Services.AddSingleton(signingKey);
builder.Services.AddSingleton<Store>();
builder.Services.AddSingleton<Mailer>();
builder.Services.AddAuthentication().AddJwtBearer(o => o.TokenValidationParameters = new()
{
    ValidateIssuerSigningKey = true,
    IssuerSigningKey = signingKey,
    ValidateIssuer = false,
    ValidateAudience = false,
});
builder.Services.AddAuthorization();

var app = builder.Build();
app.Services.GetRequiredService<Mailer>(); // creates the pickup folder at start
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();
app.MapAuth();
app.MapGe();
app.MapFallbackToFile("index.html");
app.Run();

public partial class Program;
