/*
 * Stand-in host for the outside servers that RaldeZo calls: the SOAP mail web service, the report
 * server and the SRM server, each mapped from its own file. Start it with
 * dotnet run --project stubs --urls http://127.0.0.1:PORT
 */
using Microsoft.AspNetCore.Builder;
using RaldeZo.Stubs;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
app.MapMailService();
app.MapReportServer();
app.MapSrmServer();
app.Run();
