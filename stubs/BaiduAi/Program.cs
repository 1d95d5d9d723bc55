// A plain stand-in for Baidu AI's service (access token, VAT invoice OCR, bank receipt iOCR), which
// can't be reached from here. Recognising characters is what no served package does, so it recognises
// nothing itself: the picture it is sent is a UTF-8 JSON text of what the picture shows (for vat_invoice
// the words_result object, for the receipt the ret array), and it answers in the service's shape.
// Start: mono BaiduAi.exe http://127.0.0.1:8090/ APP_KEY SECRET_KEY
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace BaiduAi
{
	public static class Program
	{
		static void Main(string[] args)
		{
			Start(args[0], args[1], args[2]);
			Console.WriteLine("Baidu AI stand-in listening on " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(string prefix, string appKey, string secretKey)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			HashSet<string> tokens = new HashSet<string>();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = listener.GetContext();
					}
					catch (HttpListenerException)
					{
						return;
					}
					Answer(context, appKey, secretKey, tokens);
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		static void Answer(HttpListenerContext context, string appKey, string secretKey, HashSet<string> tokens)
		{
			HttpListenerRequest request = context.Request;
			NameValueCollection query = request.QueryString;
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
			string path = request.Url.AbsolutePath;
			string token = query["access_token"] ?? form["access_token"];
			int status = 200;
			JObject body;
			if (path == "/oauth/2.0/token")
			{
				if (query["client_id"] == appKey && query["client_secret"] == secretKey)
				{
					token = Guid.NewGuid().ToString("N");
					tokens.Add(token);
					body = new JObject { { "access_token", token }, { "expires_in", 2592000 } };
				}
				else
				{
					status = 401;
					body = new JObject { { "error", "invalid_client" }, { "error_description", "unknown client id" } };
				}
			}
			else if (path != "/rest/2.0/ocr/v1/vat_invoice" && path != "/rest/2.0/solution/v1/iocr/recognise/finance")
			{
				status = 404;
				body = Error(3, "Unsupported openapi method");
			}
			else if (!tokens.Contains(token))
			{
				body = Error(110, "Access token invalid or no longer valid");
			}
			else
			{
				JToken words;
				try
				{
					words = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(form["image"])));
				}
				catch (Exception)
				{
					words = null;
				}
				if (path.EndsWith("vat_invoice") && words is JObject)
				{
					body = new JObject { { "log_id", DateTime.Now.Ticks }, { "words_result_num", ((JObject)words).Count }, { "words_result", words } };
				}
				else if (path.EndsWith("finance") && words is JArray)
				{
					body = Error(0, "");
					body["data"] = new JObject { { "ret", words }, { "templateSign", form["templateSign"] } };
				}
				else
				{
					body = Error(216201, "image format error");
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json;charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static JObject Error(int code, string message)
		{
			return new JObject { { "error_code", code }, { "error_msg", message } };
		}
	}
}
