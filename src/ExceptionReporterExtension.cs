/*
 * Registers the reporter and mail services for dependency injection and installs middleware that,
 * when an unhandled error occurs, mails an HTML report of it and redirects the browser to a given
 * URL. An exception extension formats up to two levels of inner exceptions as indented text.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.Reflection;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Diagnostics;

namespace RaldeZo
{
    public static class ExceptionReporterExtension
    {
        /// <summary>
        /// Empty when there is no inner exception. Otherwise it writes one tab-indented line with
        /// the type and message, plus a two-tab line for the next level; deeper levels are dropped.
        /// </summary>
        public static string GetAdditionalMessage(this Exception ex)
        {
            StringBuilder str = new StringBuilder();
            Exception inner = ex.InnerException;
            if (inner != null)
            {
                str.AppendLine(string.Format("\t{0}{1}", inner.GetType(), inner.Message));

                Exception lastInner = inner.InnerException;
                if (lastInner != null)
                {
                    str.AppendLine(string.Format("\t\t{0}{1}", lastInner.GetType(), lastInner.Message));
                }
            }
            return str.ToString();
        }

        public static IServiceCollection AddPRINOVIOExceptionReporter(this IServiceCollection service)
        {
            // As a singleton, one reporter instance serves every request.
            service.AddSingleton<PRINOVIOExceptionReporter>();
            service.AddSingleton<PRINOVIOEmailService>();
            return service;
        }

        public static IApplicationBuilder UsePRINOVIOExceptionReporter(this IApplicationBuilder app, string appName, string version, string reportToEmail, string redirectToUrl)
        {
            // Only exceptions from middleware added after this call reach the handler.
            app.UseExceptionHandler(new ExceptionHandlerOptions
            {
                ExceptionHandler = new RequestDelegate(async context =>
                {
                    var error = context.Features.Get<IExceptionHandlerFeature>();
                    PRINOVIOExceptionReporter exceptionReporter = context.RequestServices.GetService<PRINOVIOExceptionReporter>();
                    PRINOVIOEmailService emailService = context.RequestServices.GetService<PRINOVIOEmailService>();

                    Exception exception = error.Error.GetBaseException();
                    string body = await exceptionReporter.CreateExceptionMessage(appName, version, exception, context.Request, Assembly.GetEntryAssembly(), context.User?.Identity?.Name);
                    await emailService.SendMailAsync(reportToEmail, reportToEmail, null, null, string.Format("{0} {1}: {2}", appName, version, exception.Message), body);
                    // Responds with a redirect to redirectToUrl instead of an error body.
                    context.Response.Redirect(redirectToUrl);
                })
            });
            return app;
        }
    }
}
