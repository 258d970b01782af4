/*
 * Example host of the error reporter: an unhandled error of GET /fail is mailed as an HTML report to
 * ReportToEmail through the mail web service at MailServiceUrl, and the browser is sent to
 * /error.html. Both settings are in appsettings.json or on the command line.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using RaldeZo;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddPRINOVIOExceptionReporter();

var app = builder.Build();
app.Services.GetRequiredService<PRINOVIOEmailService>().ServiceUrl = app.Configuration["MailServiceUrl"];
app.UsePRINOVIOExceptionReporter("RaldeZo Example", "1.0", app.Configuration["ReportToEmail"], "/error.html");

app.MapGet("/error.html", () => Results.Content("<p>Sorry, something went wrong. The error has been reported.</p>", "text/html"));
app.MapGet("/fail", () =>
{
    throw new InvalidOperationException("The example endpoint failed.");
});

app.Run();
