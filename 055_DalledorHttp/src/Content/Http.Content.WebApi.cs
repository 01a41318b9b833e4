/*
 * Writes HTTP responses for web API endpoints and reads their request bodies. SendResponse answers
 * 404 for null data and otherwise offers the object to a fixed, ordered list of senders, stopping
 * at the first that accepts it. Streams are copied as they are, XDocument and XmlDocument are
 * saved as XML through the output encoder, and anything else goes through the serializer chosen
 * from the request. SendStream copies a stream directly, and ReadRequestBody picks an input
 * serializer and decoder from the request to deserialize the body into the requested type. Every
 * sending path closes the response itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Dalledor.Http.Content.Serialization;

namespace Dalledor.Http.Content
{
	public static class WebApi
	{
		#region Interfaces

		/// <summary>
		/// A sender returns false without touching the response when it does not handle the object,
		/// and true once it has written and closed the response or rejected the request.
		/// </summary>
		private interface IContentSender
		{
			bool TrySendResponse(
				IHttpListenerContext context,
				IHttpHandlerServices services,
				object responseData,
				HttpStatusCode successStatusCode = HttpStatusCode.OK,
				CacheControl cacheControl = null
			);
		}

		#endregion

		#region Constants and fields

		/// <summary>
		/// Order matters: the type-specific senders are tried first and DefaultContentSender, which
		/// accepts any object, last, so a Stream or XML document never reaches the general
		/// serializer.
		/// </summary>
		private static IReadOnlyList<IContentSender> ContentSenders { get; } = new IContentSender[]
		{
			new StreamContentSender(),
			new XDocumentContentSender(),
			new XmlDocumentContentSender(),
			new DefaultContentSender()
		};

		#endregion

		#region Methods

		/// <summary>
		/// Отправляет данные в ответ на <paramref name="context"/>.
		/// </summary>
		/// <param name="context">Контекст вызова конечной точки.</param>
		/// <param name="services">Поставщик внешних и внутренних параметров.</param>
		/// <param name="responseData">Данные, которые должны быть отправлены в ответ.</param>
		/// <param name="successStatusCode">Код состояния HTTP-запроса, если вызов конечной точки закончен успешно.</param>
		/// <param name="cacheControl">Параметры кэширования HTTP-ответа.</param>
		public static void SendResponse(
			IHttpListenerContext context,
			IHttpHandlerServices services,
			object responseData,
			HttpStatusCode successStatusCode = HttpStatusCode.OK,
			CacheControl cacheControl = null
		)
		{
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(services, nameof(services));

			var response = context.Response;

			// A null result is treated as a missing resource and answered with 404 before any
			// sender is consulted.
			if (responseData == null)
			{
				response.CloseWithHttpStatusCode(HttpStatusCode.NotFound);
				return;
			}

			// Stops at the first sender that reports it handled the object, so a MemoryStream is
			// taken by StreamContentSender and never serialized.
			for (var i = 0; i < ContentSenders.Count; i++)
			{
				if (ContentSenders[i].TrySendResponse(context, services, responseData, successStatusCode, cacheControl))
				{
					return;
				}
			}

			// Fallback for the case where every sender declined the object.
			response.CloseWithHttpStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Отправляет потокове данные в ответ на <paramref name="context"/>.
		/// </summary>
		/// <param name="context">Контекст вызова конечной точки.</param>
		/// <param name="stream">Поток, содержимое которого требуется отправить в ответ.</param>
		/// <param name="successStatusCode">Код состояния HTTP-запроса, если вызов конечной точки закончен успешно.</param>
		public static void SendStream(
			IHttpListenerContext context,
			Stream stream,
			HttpStatusCode successStatusCode = HttpStatusCode.OK
		)
		{
			Verify.Argument.IsNotNull(context, nameof(context));

			var response = context.Response;

			// A null stream is answered with 404, the same as a null result in SendResponse.
			if (stream == null)
			{
				response.CloseWithHttpStatusCode(HttpStatusCode.NotFound);
				return;
			}

			response.StatusCode = (int)successStatusCode;
			response.StatusDescription = successStatusCode.GetDefaultDescription();

			// MemoryStream.WriteTo sends the whole buffer regardless of Position, so a stream left
			// at its end after being filled is still sent in full, while CopyTo below sends only
			// from the current position onward.
			if (stream is MemoryStream memoryStream)
			{
				memoryStream.WriteTo(response.OutputStream);
			}
			else
			{
				stream.CopyTo(response.OutputStream);
			}

			response.Close();
		}

		/// <summary>
		/// Читает данные тела HTTP-запроса.
		/// </summary>
		/// <param name="context">Контекст вызова конечной точки.</param>
		/// <param name="services">Поставщик внешних и внутренних параметров.</param>
		/// <param name="contentType">Тип данных, содержащихся в теле HTTP-запроса.</param>
		/// <returns>Данные, содержащиеся в теле HTTP-запроса.</returns>
		public static object ReadRequestBody(IHttpListenerContext context, IHttpHandlerServices services, Type contentType)
		{
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(services, nameof(services));
			Verify.Argument.IsNotNull(contentType, nameof(contentType));

			var request = context.Request;
			var response = context.Response;

			// Both lookups depend on the request; if either finds nothing, the response is closed
			// with 406 and null is returned.
			var serializer = services.ContentSerializerSelector.SelectForInput(request);
			if (serializer == null)
			{
				response.CloseWithHttpStatusCode(HttpStatusCode.NotAcceptable);
				return null;
			}

			var encoder = services.ContentEncoderSelector.SelectInputDecoder(request);
			if (encoder == null)
			{
				response.CloseWithHttpStatusCode(HttpStatusCode.NotAcceptable);
				return null;
			}

			// The decoder wraps the raw request stream so the serializer reads decoded bytes; the
			// wrapper is disposed once deserialization finishes.
			using (var encodedStream = encoder.WrapInputStream(request.InputStream))
			{
				return serializer.Deserialize(encodedStream, contentType);
			}
		}

		#endregion

		#region Implementations

		/// <summary>
		/// Catch-all sender: it accepts any object and either rejects the request with 406 or
		/// writes the serialized body.
		/// </summary>
		private class DefaultContentSender : IContentSender
		{
			#region Interface implementations

			public bool TrySendResponse(
				IHttpListenerContext context,
				IHttpHandlerServices services,
				object responseData,
				HttpStatusCode successStatusCode = HttpStatusCode.OK,
				CacheControl cacheControl = null
			)
			{
				var request = context.Request;
				var response = context.Response;

				var serializer = services.ContentSerializerSelector.SelectForOutput(request);
				if (serializer == null)
				{
					response.CloseWithHttpStatusCode(HttpStatusCode.NotAcceptable);
					// Returns true even though no body was sent, so SendResponse tries no further
					// sender and the 406 is not replaced with 204.
					return true;
				}

				var encoder = services.ContentEncoderSelector.SelectOutputEncoder(request);

				response.StatusCode = (int)successStatusCode;
				response.StatusDescription = successStatusCode.GetDefaultDescription();
				// Serializer and encoder are both handed the response before the body stream is
				// opened, so whatever they set on it comes before the body.
				serializer.Notify(response);
				encoder.Notify(response);

				if (cacheControl != null)
				{
					response.SetCacheControl(cacheControl);
				}

				// The serializer writes through the encoder's wrapper, and the wrapper is disposed
				// before the response is closed.
				using (var encodedStream = encoder.WrapOutputStream(response.OutputStream))
				{
					serializer.Serialize(encodedStream, responseData);
				}

				response.Close();

				return true;
			}

			#endregion
		}

		/// <summary>
		/// Sends a Stream's bytes unchanged, with no serializer or encoder involved, but still
		/// applies the status code and cache settings.
		/// </summary>
		private class StreamContentSender : IContentSender
		{
			#region Interface implementations

			public bool TrySendResponse(
				IHttpListenerContext context,
				IHttpHandlerServices services,
				object responseData,
				HttpStatusCode successStatusCode = HttpStatusCode.OK,
				CacheControl cacheControl = null
			)
			{
				if (responseData is Stream stream)
				{
					var response = context.Response;

					response.StatusCode = (int)successStatusCode;
					response.StatusDescription = successStatusCode.GetDefaultDescription();

					if (cacheControl != null)
					{
						response.SetCacheControl(cacheControl);
					}

					// As in SendStream, a MemoryStream is written from its start while other
					// streams are copied from their current position.
					if (stream is MemoryStream memoryStream)
					{
						memoryStream.WriteTo(response.OutputStream);
					}
					else
					{
						stream.CopyTo(response.OutputStream);
					}

					response.Close();

					return true;
				}

				return false;
			}

			#endregion
		}

		/// <summary>
		/// Writes an XDocument as XML without consulting the serializer selector, so the XML format
		/// is used whatever serializer the request would select.
		/// </summary>
		private class XDocumentContentSender : IContentSender
		{
			#region Interface implementations

			public bool TrySendResponse(
				IHttpListenerContext context,
				IHttpHandlerServices services,
				object responseData,
				HttpStatusCode successStatusCode = HttpStatusCode.OK,
				CacheControl cacheControl = null
			)
			{
				if (responseData is XDocument xDocument)
				{
					var request = context.Request;
					var response = context.Response;

					var encoder = services.ContentEncoderSelector.SelectOutputEncoder(request);

					response.StatusCode = (int)successStatusCode;
					response.StatusDescription = successStatusCode.GetDefaultDescription();
					// The content type is fixed here rather than taken from a serializer;
					// encoder.Notify runs afterwards with the response.
					response.ContentType = MimeType.Application.Xml;
					encoder.Notify(response);

					if (cacheControl != null)
					{
						response.SetCacheControl(cacheControl);
					}

					// The document is saved through the encoder's wrapper, which is disposed
					// before the response is closed.
					using (var encodedStream = encoder.WrapOutputStream(response.OutputStream))
					{
						xDocument.Save(encodedStream);
					}

					response.Close();

					return true;
				}

				return false;
			}

			#endregion
		}

		/// <summary>
		/// Handles XmlDocument the same way XDocumentContentSender handles XDocument, with the same
		/// fixed content type and encoder wrapping.
		/// </summary>
		private class XmlDocumentContentSender : IContentSender
		{
			#region Interface implementations

			public bool TrySendResponse(
				IHttpListenerContext context,
				IHttpHandlerServices services,
				object responseData,
				HttpStatusCode successStatusCode = HttpStatusCode.OK,
				CacheControl cacheControl = null
			)
			{
				if (responseData is XmlDocument xmlDocument)
				{
					var request = context.Request;
					var response = context.Response;

					var encoder = services.ContentEncoderSelector.SelectOutputEncoder(request);

					response.StatusCode = (int)successStatusCode;
					response.StatusDescription = successStatusCode.GetDefaultDescription();
					response.ContentType = MimeType.Application.Xml;
					encoder.Notify(response);

					if (cacheControl != null)
					{
						response.SetCacheControl(cacheControl);
					}

					using (var encodedStream = encoder.WrapOutputStream(response.OutputStream))
					{
						xmlDocument.Save(encodedStream);
					}

					response.Close();

					return true;
				}

				return false;
			}

			#endregion
		}

		#endregion
	}
}
