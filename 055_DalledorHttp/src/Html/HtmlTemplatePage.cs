/*
 * Base class for pages rendered from an HTML template on GET. The handler picks a locale and sets
 * the HTML content type, UTF-8 and Content-Language. It then selects and announces a content
 * encoder and composes the template through the encoder's wrapping stream before closing the
 * response. Subclasses can hook in through BeforeCompose and CreateComposeContext.
 */
using System.Net;
using System.Text;
using Dalledor.Http.Content;

namespace Dalledor.Http.Html
{
    public abstract class HtmlTemplatePage : HttpMethodRequestHandler
    {
        protected HtmlTemplatePage(IHttpHandlerServices services, IHtmlComposeContext composeContext, ILocalePicker localePicker, HtmlTemplate template)
            : base(services)
        {
            Verify.Argument.IsNotNull(composeContext, nameof(composeContext));
            Verify.Argument.IsNotNull(localePicker, nameof(localePicker));
            Verify.Argument.IsNotNull(template, nameof(template));

            GlobalHtmlComposeContext = composeContext;
            LocalePicker = localePicker;
            Template = template;
        }

        protected IHtmlComposeContext GlobalHtmlComposeContext { get; }
        protected ILocalePicker LocalePicker { get; }
        protected HtmlTemplate Template { get; }

        /// <summary>
        /// The default hands the per-page context to the template unchanged; an override can wrap
        /// or replace it.
        /// </summary>
        protected virtual IHtmlComposeContext CreateComposeContext(HtmlPageComposeContext composeContext)
            => composeContext;

        /// <summary>
        /// Runs after all headers are set and before any body bytes are written, so an override can
        /// still change headers.
        /// </summary>
        protected virtual void BeforeCompose(IHttpListenerContext context)
        {
        }

        [HttpMethodHandler("GET", HttpStatusCode.OK)]
        protected virtual void HandleGet(IHttpListenerContext context)
        {
            var locale = LocalePicker.PickLocale(context);
            var pageComposeContext = new HtmlPageComposeContext(context, GlobalHtmlComposeContext, locale);

            var response = context.Response;
            response.ContentType = "text/html";
            response.ContentEncoding = Encoding.UTF8;
            // With no locale picked, no Content-Language header is sent.
            if (locale != null)
                response.AddHeader("Content-Language", locale.Id);

            var contentEncoder = Services.ContentEncoderSelector.SelectOutputEncoder(context.Request);
            // The encoding header is added before Compose writes the body to OutputStream.
            contentEncoder.Notify(response);

            BeforeCompose(context);

            // Disposing the wrapper before Close lets the encoder write its remaining output into
            // the response stream.
            using (var outputStream = contentEncoder.WrapOutputStream(response.OutputStream))
                Template.Compose(outputStream, CreateComposeContext(pageComposeContext));

            response.Close();
        }
    }
}
